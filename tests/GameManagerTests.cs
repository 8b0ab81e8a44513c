using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class GameManagerTests
{
    [Fact]
    public void MainSceneStartsTheOfflineTokenAtTutorialDashboardStep1()
    {
        Host.Reset();
        // What the splash leaves on a first launch.
        PlayerPrefs.SetString("auth_token", "offline");
        Application.internetReachability = NetworkReachability.NotReachable;
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        GameManager game_manager = Scenes.buildMainScene();

        Host.RunFrames(2);

        Assert.Same(game_manager, GameManager.instance);
        Assert.True(game_manager.is_offline_ftue);
        Assert.True(game_manager.is_on_dashboard);
        OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
        Assert.True(ortho_map.is_ftue);
        Assert.Equal(1, ortho_map.ftue_step);
        // Step 1 opens with Natasha's welcome, on the tutorial overlay.
        Assert.True(game_manager.tutorial_canvas.gameObject.activeSelf);
        Assert.StartsWith("Welcome to the World", game_manager.tutorial_canvas.Find("CharacterTutorial/TextBox/Text").GetComponent<Text>().text);
        Assert.NotNull(game_manager.parent_panel.Find("PageLayout(Clone)"));
    }

    [Fact]
    public void BackFromTutorialMatch1TheTutorialGoesOnAtDashboardStep3()
    {
        Host.Reset();
        PlayerPrefs.SetString("auth_token", "offline");
        Application.internetReachability = NetworkReachability.NotReachable;
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        GameManager game_manager = Scenes.buildMainScene();
        Host.RunFrames(2);

        Bundle match_data = new Bundle();
        match_data.setBool("is_ftue", true);
        match_data.setInt("ftue_match_step", 1);
        game_manager.loadMatchScene(match_data);
        Host.RunFrames(1);
        Assert.Equal("MatchScene", SceneManager.GetActiveScene().name);
        Assert.False(game_manager.ortho_map.gameObject.activeInHierarchy);

        // What MatchUIController sends at the end of tutorial match 1.
        game_manager.loadMainScene("", "", true, 1);
        Host.RunFrames(1);

        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.True(game_manager.ortho_map.gameObject.activeInHierarchy);
        OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
        Assert.True(ortho_map.is_ftue);
        Assert.Equal(3, ortho_map.ftue_step);
    }

    [Fact]
    public void HexToColorReadsTheFormsItsCallersPass()
    {
        Host.Reset();
        GameManager game_manager = new GameObject("GameManager").AddComponent<GameManager>();

        Color white = game_manager.hexToColor("#FFFFFF");
        Assert.Equal(1f, white.r);
        Assert.Equal(1f, white.g);
        Assert.Equal(1f, white.b);
        Assert.Equal(1f, white.a);

        Color yellow = game_manager.hexToColor("F0D64A");
        Assert.Equal(240 / 255f, yellow.r, 5);
        Assert.Equal(214 / 255f, yellow.g, 5);
        Assert.Equal(74 / 255f, yellow.b, 5);
        Assert.Equal(1f, yellow.a);

        Color red = game_manager.hexToColor("#A30D21FF");
        Assert.Equal(163 / 255f, red.r, 5);
        Assert.Equal(13 / 255f, red.g, 5);
        Assert.Equal(33 / 255f, red.b, 5);
        Assert.Equal(1f, red.a);

        Assert.Equal(0x93 / 255f, game_manager.hexToColor("#00000093").a, 5);
    }
}
