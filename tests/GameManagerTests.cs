/*
 * Covers GameManager's scene flow: the offline first-launch tutorial, the trip to tutorial match 1
 * and back, the network error dialog, and a tracked tap sent to analytics. Offline cases set the
 * "offline" token and an unreachable network before Scenes.buildMainScene. Online cases reuse
 * DashboardTests.dashboard with TestServer replies. Host.buildScene is set to a callback that
 * creates the MatchClient, so the test can read what GameManager hands to the match.
 */
using Newtonsoft.Json.Linq;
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

        // The built GameManager must be the static instance; 50000 finance and ftue_step 1 are the
        // expected offline first-launch values.
        Assert.Same(game_manager, GameManager.instance);
        Assert.True(game_manager.is_offline_ftue);
        Assert.Equal(50000, game_manager.current_user_data.finance);
        Assert.True(game_manager.is_on_dashboard);
        OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
        Assert.True(ortho_map.is_ftue);
        Assert.Equal(1, ortho_map.ftue_step);
        // Step 1 opens with Natasha's welcome, on the tutorial overlay.
        Assert.True(game_manager.tutorial_canvas.gameObject.activeSelf);
        Assert.StartsWith("Welcome to the World", game_manager.tutorial_canvas.Find("CharacterTutorial/TextBox/Text").GetComponent<Text>().text);
        // Unity names an instantiated copy with "(Clone)", so this confirms the page layout was
        // instantiated under parent_panel.
        Assert.NotNull(game_manager.parent_panel.Find("PageLayout(Clone)"));
    }

    [Fact]
    public void BackFromTutorialMatch1TheTutorialGoesOnAtDashboardStep3()
    {
        Host.Reset();
        PlayerPrefs.SetString("auth_token", "offline");
        // The stored name becomes the first home player in the tutorial match.
        PlayerPrefs.SetString("player_1_name", "Arjun Mehta");
        Application.internetReachability = NetworkReachability.NotReachable;
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        GameManager game_manager = Scenes.buildMainScene();
        // MatchScene as far as GameManager reaches it: the match client (no match screen).
        MatchClient match_client = null;
        // Only MatchScene creates a MatchClient, so the later MainScene loads build nothing extra.
        Host.buildScene = name =>
        {
            if (name == "MatchScene")
            {
                match_client = new GameObject("match_client").AddComponent<MatchClient>();
            }
        };
        Host.RunFrames(2);

        // Rivals VS at tutorial step 0, with the World Tour's teams: Play starts tutorial match 1.
        Transform rivals_page_object = Scenes.node(game_manager.main_container, "RivalsVsPage");
        rivals_page_object.gameObject.SetActive(false);
        RivalsVsPageController rivals_page = rivals_page_object.gameObject.AddComponent<RivalsVsPageController>();
        WorldTourData world_tour = WorldTourData.createFromJSON(OfflineServer.getWorldTourData(0));
        rivals_page.self_wt_team = world_tour.home_team;
        rivals_page.opp_wt_team = world_tour.campaigns[0].opponents[0];
        // The coroutine runs on game_manager with the opponent's id and CAMPAIGN; two frames let
        // it load MatchScene.
        game_manager.StartCoroutine(game_manager.getMatchIdForQuickMatch(rivals_page.opp_wt_team.team.id, "CAMPAIGN", null, true, 0));
        Host.RunFrames(2);

        Assert.Equal("MatchScene", SceneManager.GetActiveScene().name);
        // The map is hidden while the match scene is active and is expected to be back after the
        // return.
        Assert.False(game_manager.ortho_map.gameObject.activeInHierarchy);
        // The offline tutorial match, with no server: the player's team against the opponent,
        // who bats first at once.
        Assert.Equal(1, match_client.ftue_match_step);
        Match match = match_client.match_data.match;
        Assert.Equal("Arjun Mehta", match.home_team_players[0].name);
        Assert.Equal(game_manager.current_user_data.team_id, match.home_team_id);
        Assert.Equal(rivals_page.opp_wt_team.team.id, match.away_team_id);
        // The away side bats first, so first_innings.batting_team_id must equal away_team_id.
        Assert.Equal(match.away_team_id, match.first_innings.batting_team_id);

        // What MatchUIController sends at the end of tutorial match 1.
        game_manager.loadMainScene("", "", true, 1);
        Host.RunFrames(1);

        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.True(game_manager.ortho_map.gameObject.activeInHierarchy);
        OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
        Assert.True(ortho_map.is_ftue);
        Assert.Equal(3, ortho_map.ftue_step);

        // The batting tutorial goes back by BattingControlls.loadMainScene, to the dashboard. A later
        // load that opens a page leaves that page open.
        new GameObject("BattingControlls").AddComponent<BattingControlls>().loadMainScene();
        Host.RunFrames(1);
        Assert.True(game_manager.is_on_dashboard);
        Transform quick_match_page = Scenes.node(game_manager.main_container, "QuickMatchPage");
        quick_match_page.gameObject.SetActive(false);
        // A page name as the first argument opens that page and clears is_on_dashboard.
        game_manager.loadMainScene("quick_match_page");
        Host.RunFrames(1);
        Assert.True(quick_match_page.gameObject.activeSelf);
        Assert.False(game_manager.is_on_dashboard);
    }

    [Fact]
    public void TheNetworkErrorDialogToastsWhileOfflineAndItsRetryOnlineLoadsTheDashboard()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            // is_ftue_ended is set and the network is unreachable, so the dashboard is expected to
            // show the NetworkError dialog rather than the offline tutorial.
            PlayerPrefs.SetInt("is_ftue_ended", 1);
            Application.internetReachability = NetworkReachability.NotReachable;
            GameManager game_manager = DashboardTests.dashboard();
            Transform dialog = Scenes.node(game_manager.popup_canvas, "NetworkError");
            dialog.gameObject.SetActive(false);
            Button retry = Scenes.add<Button>(dialog, "Dialog/Button");
            // NetwrokError is added while the dialog is inactive; one frame later the dialog must
            // be showing.
            dialog.gameObject.AddComponent<NetwrokError>();
            Host.RunFrames(1);
            Assert.True(dialog.gameObject.activeSelf);

            // A retry while unreachable only shows the toast and leaves the dialog open; once the
            // network is reachable, retry closes the dialog and the dashboard request fills
            // team_name from the reply.
            retry.onClick.Invoke();
            Assert.Equal("Please Connect To Internet", game_manager.toast_panel.Find("Toast/Text").GetComponent<Text>().text);
            Assert.True(dialog.gameObject.activeSelf);

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            retry.onClick.Invoke();
            Assert.False(dialog.gameObject.activeSelf);
            Assert.True(Host.RunUntil(() => game_manager.current_user_data.team_name == "Mumbai Tigers", 600));
        }
    }

    [Fact]
    public void ATrackedTapReachesTheTrackerWithItsPageElementAndAction()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            GameManager game_manager = DashboardTests.dashboard();
            // The test waits for the dashboard to load first, so the tap lands on a loaded
            // dashboard.
            Assert.True(Host.RunUntil(() => game_manager.current_user_data.team_name == "Mumbai Tigers", 600));

            game_manager.page_layout.Find("BottomMenu/Chat").GetComponent<Button>().onClick.Invoke();
            string body = null;
            // The body stored under analytics/ must mention CHAT, so an earlier analytics body
            // does not end the wait; its page, element and action fields are then parsed and
            // compared.
            Assert.True(Host.RunUntil(() => server.bodies.TryGetValue("analytics/", out body) && body.Contains("CHAT"), 600));

            JObject tracked = JObject.Parse(body);
            Assert.Equal(new string[] { "BOTTOM_MENU", "CHAT", "CLICKED" }, new string[] { (string)tracked["page"], (string)tracked["element"], (string)tracked["action"] });
        }
    }
}
