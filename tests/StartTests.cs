/*
 * Runs the splash from a reset host in two settings. On a first launch with no server, it must
 * reach MainScene with the literal token offline, two distinct non-empty player names and the
 * offline tutorial flag on the GameManager. A returning player with a token is run once per gate
 * against GameServerStandIn, which is fed from a folder named after the gate under the test's
 * server data. Maintenance must leave the splash on the maintenance box with no scene loaded.
 * Proceed must load MainScene with a filled catalogue.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class StartTests
{
    [Fact]
    public void FirstLaunchStoresTheOfflineTokenAndTwoNamesThenLoadsMainScene()
    {
        Host.Reset();
        // Host calls this with the name of each scene it loads, and only MainScene needs its
        // objects built here.
        Host.buildScene = name =>
        {
            if (name == "MainScene")
            {
                Scenes.buildMainScene();
            }
        };
        OnBoardingController on_boarding = Scenes.buildSplash();

        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 60 * 20));

        // No TestServer is running in this test, and the token stored is the literal offline.
        Assert.Equal("offline", PlayerPrefs.GetString("auth_token", ""));
        string player_1_name = PlayerPrefs.GetString("player_1_name", "");
        string player_2_name = PlayerPrefs.GetString("player_2_name", "");
        Assert.NotEqual("", player_1_name);
        Assert.NotEqual("", player_2_name);
        Assert.NotEqual(player_1_name, player_2_name);
        // A few frames pass so MainScene's GameManager is set up before its flag is read.
        Host.RunFrames(3);
        Assert.True(GameManager.instance.is_offline_ftue);
    }

    [Fact]
    public void AReturningPlayerMeetsTheServerGateOnEachAnswer()
    {
        TcpListener free_port = new TcpListener(IPAddress.Loopback, 0);
        free_port.Start();
        string local = "http://127.0.0.1:" + ((IPEndPoint)free_port.LocalEndpoint).Port;
        free_port.Stop();
        // The redirect variable is process-wide, so its previous value is kept here and restored
        // in finally.
        string redirect = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "https://game-server.example=" + local + ",https://tracker.game-server.example=" + local);
        string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server");
        try
        {
            foreach (string gate in new string[] { "maintenance", "proceed" })
            {
                // The reset and both prefs are redone for each gate, so the second run does not
                // start from the first one's state.
                Host.Reset();
                PlayerPrefs.SetInt("is_ftue_ended", 1);
                PlayerPrefs.SetString("auth_token", "token");
                using (new GameServerStandIn(local + "/", "/api/", Path.Combine(data, gate), data))
                {
                    OnBoardingController on_boarding = Scenes.buildSplash();
                    // The result is not asserted. The wait ends on either outcome, and the branch
                    // below checks which one happened.
                    Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene" || on_boarding.server_mnt.gameObject.activeSelf, 60 * 20);
                    if (gate == "maintenance")
                    {
                        Assert.True(on_boarding.server_mnt.gameObject.activeSelf);
                        Assert.Equal("Under maintenance", on_boarding.server_mnt.Find("Box/Header/Text").GetComponent<Text>().text);
                        // An empty active scene name means no scene was loaded after the splash
                        // was built.
                        Assert.Equal("", SceneManager.GetActiveScene().name);
                    }
                    else
                    {
                        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
                        // Also checks that the catalogue helper was filled with five cities along
                        // the way.
                        Assert.Equal(5, CatalougeHelper.instance.catalouge_data.cities.Count);
                    }
                }
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", redirect);
        }
    }
}
