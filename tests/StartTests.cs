using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class StartTests
{
    [Fact]
    public void FirstLaunchStoresTheOfflineTokenAndTwoNamesThenLoadsMainScene()
    {
        Host.Reset();
        Host.buildScene = name =>
        {
            if (name == "MainScene")
            {
                Scenes.buildMainScene();
            }
        };
        OnBoardingController on_boarding = Scenes.buildSplash();

        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 60 * 20));

        Assert.Equal("offline", PlayerPrefs.GetString("auth_token", ""));
        string player_1_name = PlayerPrefs.GetString("player_1_name", "");
        string player_2_name = PlayerPrefs.GetString("player_2_name", "");
        Assert.NotEqual("", player_1_name);
        Assert.NotEqual("", player_2_name);
        Assert.NotEqual(player_1_name, player_2_name);
        Host.RunFrames(3);
        Assert.True(GameManager.instance.is_offline_ftue);
    }
}
