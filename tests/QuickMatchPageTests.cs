/*
 * Plays through the quick match page's ladder of bot teams and the World Tour rivals page. The
 * test builds the page, its kits, two ladder rows and a hidden clash template, then opens the page
 * from the dashboard. The first match request fails: its clash goes away and a toast is shown. The
 * retry shows the clash and loads MatchScene. After the scene reloads with the first team marked
 * conquered, no clash is left and the second team can be played. The rivals page is then opened
 * for sides of three and of one. GameManager.instance is cleared at the end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// The quick match page in MainScene, whose objects are kept across the scene loads of its
/// matches: its ladder of bot teams and the clash each match opens with; and the rivals page of the
/// World Tour's matches.
[Collection("engine")]
public class QuickMatchPageTests
{
    /// <summary>
    /// Builds one bot team's JSON. state is a raw field fragment spliced in before the closing
    /// brace. For example, team(2, "\"open_to_challenge\":false") gives id "bot2", name "Bot Team
    /// 2" and team_strength 200.
    /// </summary>
    static string team(int number, string state)
    {
        return "{\"id\":\"bot" + number + "\",\"name\":\"Bot Team " + number + "\",\"team_strength\":" + (100 * number)
            + ",\"top_players\":[{\"name\":\"Star " + number + "\",\"image_id\":1}]," + state + "}";
    }

    /// <summary>
    /// users/quickMatchPage: the ladder's first two teams in the given states, no kit.
    /// </summary>
    static string page(string first, string second)
    {
        // Wraps exactly two teams with an empty chest_data list, one home star and a home ability
        // of 150.
        return "{\"bot_teams\":[" + team(1, first) + "," + team(2, second) + "],\"chest_data\":[],"
            + "\"home_team_star_players\":[{\"name\":\"My Star\",\"image_id\":2}],\"home_team_ability\":150}";
    }

    /// <summary>
    /// The clash shown over the pages, if any; never more than one.
    /// </summary>
    static Transform shownClash(GameManager game_manager)
    {
        // The loop checks every active child with a RivalsClashController. Assert.Null fails as
        // soon as a second one is found.
        Transform shown = null;
        foreach (Transform part in game_manager.page_layout)
        {
            if (part.gameObject.activeSelf && part.GetComponent<RivalsClashController>() != null)
            {
                Assert.Null(shown);
                shown = part;
            }
        }
        return shown;
    }

    [Fact]
    public void EachMatchShowsItsOwnClashAndRivalsAndTheTeamAWinOpensCanBePlayed()
    {
        Host.Reset();
        try
        {
            using (TestServer server = new TestServer())
            {
                server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
                server.replies["users/quickMatchPage"] = page("\"open_to_challenge\":true", "\"open_to_challenge\":false");
                server.replies["matches/createQuickMatch/bot2"] = "{\"match\":{\"id\":\"m2\"}}";
                GameManager game_manager = DashboardTests.dashboard("QuickMatchPage", "RivalsVsPage");
                // When MatchScene is loaded, this hook adds a MatchClient object to it.
                Host.buildScene = name =>
                {
                    if (name == "MatchScene")
                    {
                        new GameObject("MatchClient").AddComponent<MatchClient>();
                    }
                };
                // The quick match page with its kits, its ladder of two rows and the clash template.
                Transform page_object = game_manager.main_container.Find("QuickMatchPage");
                page_object.gameObject.AddComponent<Animator>();
                QuickMatchController quick_match = page_object.gameObject.AddComponent<QuickMatchController>();
                Scenes.node(page_object, "Header");
                Scenes.add<CanvasGroup>(page_object, "Body");
                Scenes.node(game_manager.page_layout, "Bg");
                game_manager.kit_anim_panel = Scenes.node(page_object, "KitAnim");
                quick_match.top_panel = Scenes.node(page_object, "Body/TopPanel");
                // Four kits, each with a StartButton and a ClaimButton under KitActive.
                for (int i = 1; i <= 4; i++)
                {
                    Scenes.add<Button>(quick_match.top_panel, "Kit" + i);
                    Scenes.add<Button>(quick_match.top_panel, "Kit" + i + "/KitActive/StartButton");
                    Scenes.add<Button>(quick_match.top_panel, "Kit" + i + "/KitActive/ClaimButton");
                }
                quick_match.mid_panel = Scenes.node(page_object, "Body/MidPanel");
                foreach (string text in new string[] { "TeamName", "WinStreak", "SquadStrength", "Stars" })
                {
                    Scenes.add<Text>(quick_match.mid_panel, text);
                }
                Scenes.add<Image>(quick_match.mid_panel, "LogoPH/Logo");
                Scenes.add<Button>(quick_match.mid_panel, "EditLineup");
                quick_match.bot_panel = Scenes.node(page_object, "Body/BotPanel");
                Scenes.add<Button>(quick_match.bot_panel, "MatchStart");
                Scenes.add<CanvasGroup>(quick_match.bot_panel, "MatchStart");
                Scenes.add<CanvasGroup>(quick_match.bot_panel, "Text");
                Scenes.add<ScrollRect>(quick_match.bot_panel, "WorldTour");
                quick_match.world_tour_panel = Scenes.node(quick_match.bot_panel, "WorldTour/Viewport/Content");
                // The two rows Team1 and Team2 are filled from the reply's two bot teams, in
                // order.
                for (int i = 1; i <= 2; i++)
                {
                    Transform row = Scenes.node(quick_match.world_tour_panel, "Team" + i);
                    foreach (string text in new string[] { "Info/Text", "TeamName", "Strength" })
                    {
                        Scenes.add<Text>(row, text);
                    }
                    Scenes.add<Image>(row, "LogoPH/Logo");
                    Scenes.add<Button>(row, "Locked");
                    Scenes.add<Button>(row, "Play");
                    Scenes.node(row, "Completed");
                }
                // The clash template starts hidden. shownClash only counts active ones, so the
                // template alone does not count as shown.
                Transform clash = Scenes.node(game_manager.page_layout, "RivalsClashAnimation");
                clash.gameObject.SetActive(false);
                clash.gameObject.AddComponent<Animator>();
                clash.gameObject.AddComponent<RivalsClashController>();
                foreach (string side in new string[] { "TopBlue", "BottomBlue" })
                {
                    Scenes.add<Text>(clash, side + "/Name");
                    Scenes.add<Text>(clash, side + "/Orange/Power");
                }
                for (int i = 1; i <= 3; i++)
                {
                    foreach (string team in new string[] { "Team1", "Team2" })
                    {
                        Scenes.add<Text>(clash, team + "/Player" + i + "/NameBox/Text");
                        Scenes.add<Image>(clash, team + "/Player" + i + "/PlayerImageMask/PlayerImage");
                        Scenes.add<Image>(clash, team + "Players/Mask/P" + i);
                    }
                }
                game_manager.rivals_clash = clash;
                // The dashboard, from where the player opens the page.
                Assert.True(Host.RunUntil(() => game_manager.ortho_map.GetComponent<OrthoMapController>().background_sound_source != null, 600));
                Transform first = quick_match.world_tour_panel.GetChild(0);
                Transform second = quick_match.world_tour_panel.GetChild(1);

                game_manager.gotoQuickMatchPage();
                // Waits until the second row is filled. Its Play stays hidden because that team is
                // not open_to_challenge.
                Assert.True(Host.RunUntil(() => second.Find("TeamName").GetComponent<Text>().text == "Bot Team 2", 600));
                Assert.False(second.Find("Play").gameObject.activeSelf);
                // The first Play's match request fails (404) and its clash goes; the second is served.
                first.Find("Play").GetComponent<Button>().onClick.Invoke();
                Host.RunFrames(1);
                // The clash is shown within one frame, before any reply comes back.
                Assert.NotNull(shownClash(game_manager));
                Assert.True(Host.RunUntil(() => server.requests.Any(request => request.StartsWith("PUT matches/createQuickMatch/bot1")), 600));
                Assert.True(Host.RunUntil(() => shownClash(game_manager) == null, 600));
                Assert.Equal("Something went wrong, please check your Internet connection", game_manager.toast_panel.Find("Toast/Text").GetComponent<Text>().text);
                server.replies["matches/createQuickMatch/bot1"] = "{\"match\":{\"id\":\"m1\"}}";
                first.Find("Play").GetComponent<Button>().onClick.Invoke();
                Host.RunFrames(1);

                // The clash shows the rival's name upper-cased: "Bot Team 1" becomes "BOT TEAM 1".
                Assert.Equal("BOT TEAM 1", shownClash(game_manager).Find("TopBlue/Name").GetComponent<Text>().text);
                Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MatchScene", 600));

                // The match is won; back from it, the page comes with the second team open.
                server.replies["users/quickMatchPage"] = page("\"already_conquered\":true", "\"open_to_challenge\":true");
                // Returns to the quick match page with the new reply: bot1 is conquered and bot2
                // is open.
                game_manager.loadMainScene("quick_match_page");
                Assert.True(Host.RunUntil(() => first.Find("Completed").gameObject.activeSelf, 600));

                // The clash from the match before is gone after the reload.
                Assert.Null(shownClash(game_manager));
                Assert.True(second.Find("Play").gameObject.activeSelf);
                second.Find("Play").GetComponent<Button>().onClick.Invoke();
                Host.RunFrames(1);
                Assert.Equal("BOT TEAM 2", shownClash(game_manager).Find("TopBlue/Name").GetComponent<Text>().text);

                // The World Tour's rivals page, opened for a side of three and then for a side of one.
                RivalsVsPageController rivals_page = WorldTourTests.rivalsPage(game_manager);
                // The page is opened first with three players, then with one. Player2 must be
                // hidden afterwards, so a row shown for the larger side has to be hidden again.
                foreach (string players in new string[] { "{},{},{}", "{}" })
                {
                    // The same team is used for both sides.
                    rivals_page.self_wt_team = rivals_page.opp_wt_team = JsonUtility.FromJson<WorldTourTeam>("{\"team\":{\"city_name\":\"delhi\"},\"players\":[" + players + "]}");
                    game_manager.gotoRivalsVsPage(null);
                }
                Assert.True(rivals_page.home_panel.Find("Player1").gameObject.activeSelf);
                Assert.False(rivals_page.home_panel.Find("Player2").gameObject.activeSelf);
            }
        }
        finally
        {
            // The manager's objects live on across scene loads, so the instance is cleared even
            // when an assertion fails. This keeps later tests from reaching this test's manager.
            GameManager.instance = null;
        }
    }
}
