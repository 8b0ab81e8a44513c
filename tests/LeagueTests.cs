/*
 * Drives the league and leaderboard pages of a signed-in MainScene against a local TestServer
 * whose replies are set per path before anything asks for them. Each test builds the page's
 * children by hand under the page object the scene already has and attaches the page's controller.
 * It then starts a fetch, by tapping the bottom bar's League button or by activating the
 * leaderboard page, and waits with Host.RunUntil for a sign that the reply was drawn before
 * checking texts and sprites. Each test then changes the server's reply (a not-joined league, or
 * no leaderboard reply at all) and fetches again to check the fallback the page shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The league page from the bottom bar (its table and its two caps) and the leaderboard page (its
/// medals and the user's own row).
[Collection("engine")]
public class LeagueTests
{
    /// <summary>
    /// A signed-in player's MainScene with its dashboard shown.
    /// </summary>
    static GameManager dashboardShown(TestServer server, params string[] pages)
    {
        // The dashboard reply has to be in place before the scene is built, since loading the
        // dashboard asks for it; the shared DASHBOARD text is closed here with a brace and gains
        // no fields.
        server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
        GameManager game_manager = DashboardTests.dashboard(pages);
        // The ortho map's background sound source being set is taken as the sign that the
        // dashboard finished loading; the returned manager is only used once this holds within the
        // limit of 600.
        Assert.True(Host.RunUntil(() => game_manager.ortho_map.GetComponent<OrthoMapController>().background_sound_source != null, 600));
        return game_manager;
    }

    [Fact]
    public void TheLeagueTableShowsItsRowsAndCapsAndARowOpensThatTeamsProfile()
    {
        // Host.Reset runs first so nothing from an earlier test in the "engine" collection is left
        // in the host.
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // The reply's user team is t1, which is the second row's team, so that row is the
            // user's own; run rates 1.234 and -0.5 check the two-decimal format.
            server.replies["league/show"] = CityPageTests.json("{'league_joined_yet':true,'current_user_data':{'team_id':'t1'},'league_rows_data':["
                + "{'position':'1','team_name':'Delhi Dynamos','team':'t2','matches_played':4,'wins':3,'ties':0,'loss':1,'points':6,'run_rate':1.234},"
                + "{'position':'2','team_name':'Mumbai Tigers','team':'t1','matches_played':4,'wins':2,'ties':1,'loss':1,'points':5,'run_rate':-0.5}]}");
            // The cap reply is served from its own path, so the caps are filled by a second
            // request made alongside the table's.
            server.replies["league/orangeAndPurpleCap"] = CityPageTests.json("{'orange_cap_player_data':{'id':'p1','name':'Virat','team_name':'Delhi Dynamos'},"
                + "'purple_cap_player_data':{'id':'p2','name':'Bumrah','team_name':'Mumbai Tigers'},"
                + "'orange_cap_stats_data':{'matches':4,'runs_scored':210},'purple_cap_stats_data':{'matches':4,'wickets':9}}");
            // Only t2's profile has a reply, so the profile page can only fill if tapping the
            // first row asks for that row's team id.
            server.replies["users/profilePage/t2"] = CityPageTests.json("{'user_name':'vik','team_name':'Delhi Dynamos','city_name':'Delhi'}");
            GameManager game_manager = dashboardShown(server, "LeaguePage");
            // The profile page is built before any tap so a tapped row has a page to open into.
            Transform profile = ProfileTests.profilePage(game_manager);
            // The page: its header, the rows panel with two rows, the caps and the empty text.
            Transform page = game_manager.main_container.Find("LeaguePage");
            page.gameObject.AddComponent<Animator>();
            LeaguePageController league = page.gameObject.AddComponent<LeaguePageController>();
            // A fresh sprite whose identity is checked later: only the user's row should carry it.
            league.user_league_row = new Sprite();
            Scenes.node(page, "Header");
            Scenes.add<Text>(page, "EmptyText");
            Scenes.add<CanvasGroup>(page, "LeagueRowsPanel");
            league.league_rows_container = Scenes.node(page, "LeagueRowsPanel/Rows");
            for (int i = 1; i <= 2; i++)
            {
                Transform row = Scenes.add<Button>(league.league_rows_container, "Row" + i).transform;
                row.gameObject.AddComponent<Image>();
                foreach (string figure in new string[] { "Pos", "TeamName", "Mp", "Wins", "Ties", "Losses", "Points", "Nrr" })
                {
                    Scenes.add<Text>(row, figure);
                }
            }
            league.orange_purple_cap = Scenes.node(page, "Caps");
            // The caps start hidden; their becoming active is what the wait after the tap looks
            // for.
            league.orange_purple_cap.gameObject.SetActive(false);
            foreach (string cap in new string[] { "Batsman/PlayerName", "Batsman/Matches", "Batsman/Runs", "Batsman/TeamName",
                "Bowler/PlayerName", "Bowler/Matches", "Bowler/Wickets", "Bowler/TeamName" })
            {
                Scenes.add<Text>(league.orange_purple_cap, cap);
            }
            Scenes.add<Image>(league.orange_purple_cap, "Batsman/Player");
            Scenes.add<Image>(league.orange_purple_cap, "Bowler/Player");
            // The League button sits in the instantiated page layout's bottom panel, not under the
            // page itself.
            Transform league_button = game_manager.parent_panel.Find("PageLayout(Clone)/MainContainerWithTopMenu/BottomPanel/League");

            // Invoking onClick directly stands in for a tap and starts the fetch of both replies.
            league_button.GetComponent<Button>().onClick.Invoke();

            // Waiting on the caps, not on the rows, means both the table and the cap reply have
            // been applied before the checks below.
            Assert.True(Host.RunUntil(() => league.orange_purple_cap.gameObject.activeSelf, 600));
            Transform first = league.league_rows_container.GetChild(0);
            Transform second = league.league_rows_container.GetChild(1);
            Assert.Equal("Delhi Dynamos", CityPageTests.text(first, "TeamName"));
            Assert.Equal("6", CityPageTests.text(first, "Points"));
            // The test expects 1.234 to show as "1.23" and, on the second row, -0.5 as "-0.50".
            Assert.Equal("1.23", CityPageTests.text(first, "Nrr"));
            Assert.Equal("1", CityPageTests.text(second, "Ties"));
            Assert.Equal("-0.50", CityPageTests.text(second, "Nrr"));
            // The second row's team t1 equals current_user_data.team_id, so it gets
            // user_league_row; the first row's Image keeps a null sprite.
            Assert.Same(league.user_league_row, second.GetComponent<Image>().sprite);
            Assert.Null(first.GetComponent<Image>().sprite);
            // The cap texts are expected in upper case, with the figures followed by RUNS or
            // WICKETS.
            Assert.Equal("VIRAT", CityPageTests.text(league.orange_purple_cap, "Batsman/PlayerName"));
            Assert.Equal("210 RUNS", CityPageTests.text(league.orange_purple_cap, "Batsman/Runs"));
            Assert.Equal("9 WICKETS", CityPageTests.text(league.orange_purple_cap, "Bowler/Wickets"));
            first.GetComponent<Button>().onClick.Invoke();
            // Tapping the first row (team t2) should request users/profilePage/t2, whose team name
            // then appears on the profile page.
            Assert.True(Host.RunUntil(() => CityPageTests.text(profile, "Content/TopPanel/TeamName/Name") == "Delhi Dynamos", 600));

            // A user not in a league gets the reason in place of the table.
            server.replies["league/show"] = CityPageTests.json("{'league_joined_yet':false,'league_not_joined_reason':'Win 3 quick matches to join the league','league_rows_data':[]}");
            // The same button is tapped again after the league/show reply was replaced, so the
            // page refetches rather than keeping the first table.
            league_button.GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => page.Find("EmptyText").gameObject.activeSelf, 600));
            Assert.Equal("Win 3 quick matches to join the league", CityPageTests.text(page, "EmptyText"));
            // With league_joined_yet false the rows panel is hidden and the reply's reason is put
            // in EmptyText instead.
            Assert.False(page.Find("LeagueRowsPanel").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheLeaderboardShowsTheTopThreeOnTheirMedalsAndMarksTheUsersOwnRow()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // The user's rank is 5, so the user's row should be Row2 (the second row after the
            // three medals) and Row8, kept for a rank below tenth, should stay hidden.
            server.replies["users/leaderBoard"] = CityPageTests.json("{'user_rank':5,'current_user_data':{'net_worth':45999},'teams_data':["
                + "{'rank':1,'team_name':'Delhi Dynamos','strength':900},{'rank':2,'team_name':'Pune Panthers','strength':850},"
                + "{'rank':3,'team_name':'Goa Gulls','strength':800},{'rank':4,'team_name':'Kochi Kings','strength':700},"
                + "{'rank':5,'team_name':'Someone','strength':650}]}");
            // No page name is tapped here; the leaderboard fetch is started later by activating
            // the page.
            GameManager game_manager = dashboardShown(server, "LeaderboardPage");
            // The page: the three medals over the table's rows (Row1 for rank 4, Row2 for rank 5
            // and Row8 for a user below the tenth).
            Transform page = game_manager.main_container.Find("LeaderboardPage");
            page.gameObject.AddComponent<Animator>();
            LeaderboardPageController leaderboard = page.gameObject.AddComponent<LeaderboardPageController>();
            leaderboard.blue_row = new Sprite();
            leaderboard.yellow_row = new Sprite();
            Scenes.node(page, "Header");
            Scenes.add<CanvasGroup>(page, "MainPanel");
            Scenes.add<CanvasGroup>(page, "Table");
            page.Find("Table").gameObject.AddComponent<Animator>();
            foreach (string medal in new string[] { "Gold", "Silver", "Bronze" })
            {
                // The medals start inactive; Bronze turning active is the wait condition, so all
                // three medals are filled by then.
                Scenes.add<Animator>(page, "MainPanel/" + medal).gameObject.SetActive(false);
                Scenes.add<Text>(page, "MainPanel/" + medal + "/Name");
                Scenes.add<Text>(page, "MainPanel/" + medal + "/Points");
                Scenes.add<Image>(page, "MainPanel/" + medal + "/Mask/Image");
            }
            Transform rows = Scenes.node(page, "Table/Scroll View/Viewport/Content");
            foreach (string row in new string[] { "Row1", "Row2", "Row8" })
            {
                Scenes.add<Image>(rows, row);
                Scenes.add<Image>(rows, row + "/Mask/Image");
                foreach (string figure in new string[] { "Rank", "Name", "Points" })
                {
                    Scenes.add<Text>(rows, row + "/" + figure);
                }
            }

            // Activating the page is what starts the users/leaderBoard request.
            page.gameObject.SetActive(true);

            // The limit here is 60 * 10, the same 600 as the other waits.
            Assert.True(Host.RunUntil(() => page.Find("MainPanel/Bronze").gameObject.activeSelf, 60 * 10));
            Assert.Equal("Delhi Dynamos", CityPageTests.text(page, "MainPanel/Gold/Name"));
            Assert.Equal("850", CityPageTests.text(page, "MainPanel/Silver/Points"));
            Assert.Equal("Goa Gulls", CityPageTests.text(page, "MainPanel/Bronze/Name"));
            Assert.Equal("Kochi Kings", CityPageTests.text(rows, "Row1/Name"));
            // Rank 4's row is a plain row and gets blue_row.
            Assert.Same(leaderboard.blue_row, rows.Find("Row1").GetComponent<Image>().sprite);
            Assert.Equal("Mumbai Tigers", CityPageTests.text(rows, "Row2/Name"));
            // The user's row shows the user's own team name, not the reply's fifth entry, and the
            // test expects the net worth 45999 to show as "45"; it gets yellow_row.
            Assert.Equal("45", CityPageTests.text(rows, "Row2/Points"));
            Assert.Same(leaderboard.yellow_row, rows.Find("Row2").GetComponent<Image>().sprite);
            Assert.False(rows.Find("Row8").gameObject.activeSelf);

            // With no reply the page says so.
            string reply;
            // Removing the reply leaves the server with nothing for users/leaderBoard, so the next
            // fetch fails.
            server.replies.TryRemove("users/leaderBoard", out reply);
            page.gameObject.SetActive(false);
            // Turning the page off and on again starts a second fetch, which now meets no reply.
            page.gameObject.SetActive(true);
            Assert.True(Host.RunUntil(() => game_manager.toast_panel.gameObject.activeSelf, 600));
            // On the failed fetch the game manager's toast panel is shown with this text.
            Assert.Equal("Cannot fetch rankings at this moment!", CityPageTests.text(game_manager.toast_panel, "Toast/Text"));
        }
    }
}
