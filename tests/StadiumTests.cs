using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The stadium on the dashboard map (OrthoMapController): its two-hour build, shown with the time
/// left and the construction stage, and the inauguration once the build is over.
[Collection("engine")]
public class StadiumTests
{
    /// <summary>
    /// Stores a build started the given number of seconds ago, as the Build button stores it.
    /// </summary>
    static void buildStartedSecondsAgo(int seconds)
    {
        int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        PlayerPrefs.SetInt("construction_start_time", now - seconds);
        PlayerPrefs.SetInt("show_timer", 1);
    }

    [Fact]
    public void PartWayThroughTheBuildTheTimerShowsTheTimeLeftAndTheNextStage()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            buildStartedSecondsAgo(30 * 60);
            Transform stadium = DashboardTests.dashboard().ortho_map.Find("Viewport/Content/Map/Stadium");
            Text timer = stadium.Find("Timer/Text").GetComponent<Text>();

            Assert.True(Host.RunUntil(() => timer.text.StartsWith("01:"), 600));

            // A second may turn between the test's clock and the map's.
            Assert.Contains(timer.text, new string[] { "01:30:00", "01:29:59" });
            Assert.True(stadium.Find("Timer").gameObject.activeSelf);
            Assert.True(stadium.Find("Construction2").gameObject.activeSelf);
            Assert.False(stadium.Find("Construction1").gameObject.activeSelf);
        }
    }

    [Fact]
    public void PastTheBuildTheInaugurationIsStoredAndTheTutorialStepMarked()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            server.replies["users/markFtueStep"] = "{\"status\":\"success\"}";
            PlayerPrefs.SetInt("is_ftue_ended", 1);
            buildStartedSecondsAgo(2 * 60 * 60 + 60);
            GameManager game_manager = DashboardTests.dashboard();
            Transform stadium = game_manager.ortho_map.Find("Viewport/Content/Map/Stadium");
            Scenes.add<Animator>(stadium, "Inaugration").enabled = false;
            Scenes.node(stadium, "Image2");
            Transform tutorial = game_manager.tutorial_canvas;
            Scenes.add<Animator>(tutorial, "HandPointer/ArrowPanel/Arrow");
            Scenes.node(tutorial, "HandPointer/BackupArrowPanel/Arrow");
            Scenes.node(tutorial, "HandPointer/TrainingArrow");
            Text message = tutorial.Find("CharacterTutorial/TextBox/Text").GetComponent<Text>();

            // Natasha announces the stadium; tapping her, then the stadium she points at, opens it.
            Assert.True(Host.RunUntil(() => message.text == "Great news! Our stadium is ready for inauguration", 600));
            tutorial.Find("CharacterTutorial").GetComponent<Button>().onClick.Invoke();
            tutorial.Find("HandPointer").GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => message.text.StartsWith("What a lovely Stadium"), 600));
            tutorial.Find("CharacterTutorial").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => server.bodies.ContainsKey("users/markFtueStep"), 600));

            Assert.Equal(1, PlayerPrefs.GetInt("construction_completed", 0));
            Assert.Equal(1, PlayerPrefs.GetInt("stadium_inaugration", 0));
            Assert.Contains("\"ftue_step\":1", server.bodies["users/markFtueStep"]);
            Assert.True(stadium.Find("Lock").gameObject.activeSelf);
        }
    }
}
