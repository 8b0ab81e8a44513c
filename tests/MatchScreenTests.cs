/*
 * Plays MatchScene as the host builds it against a local TestServer: openMatchScene makes a new
 * GameManager whose user team is HOME, builds the scene and hands the match client a Bundle with
 * the match id and type. Quick and tutorial matches are fetched from matches/quickMatchData and
 * played by the client, with tap answering whichever prompt the screen shows on each frame. League
 * matches are fetched from matches/view and then played event by event: playLeagueMatch serves
 * matches/getNextEvent keyed by the previous event's id and checks the figures the events add up
 * to. Each test clears GameManager.instance in finally, and the error-log tests restore
 * Console.Error there, so later tests start clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

/// MatchScene as the host builds it (Scenes.buildMatchScene), its match client handed the bundle
/// GameManager.loadMatchScene gives it, the match from a game server on this machine.
[Collection("engine")]
public class MatchScreenTests
{
    /// <summary>
    /// Team ids shared by the match replies, the league events and the user's team id.
    /// </summary>
    const string HOME = "home-team";
    const string AWAY = "away-team";

    static string player(string id, int index)
    {
        // The first six players (index 0 to 5) are batsmen and the rest bowlers; strength falls
        // from 60 by one per index, and all players share the same abilities.
        return "{\"id\":\"" + id + "\",\"name\":\"Player " + id + "\",\"type\":\"LOCAL\",\"classification\":\"" + (index < 6 ? "BATSMAN" : "BOWLER")
            + "\",\"strength\":" + (60 - index) + ",\"batting_style\":\"RHB\",\"bowling_style\":\"Spin\",\"persona\":{\"name\":\"BALANCED\"},"
            + "\"player_abilities\":{\"batting\":{\"attack_vs_fast_bowlers\":5200,\"attack_vs_spin_bowlers\":5000,\"defence_vs_fast_bowlers\":4500,"
            + "\"defence_vs_spin_bowlers\":4600,\"pressure_threshold\":-3,\"confidence_start\":100,\"confidence_rate_per_run\":1,"
            + "\"confidence_rate_per_boundary\":1,\"confidence_max\":150},\"bowling\":{\"attack_vs_lhb\":5000,\"attack_vs_rhb\":5000,"
            + "\"defence_vs_lhb\":5000,\"defence_vs_rhb\":5000,\"pressure_threshold\":-3}}}";
    }

    /// The reply of matches/quickMatchData or matches/view: two elevens, their batting orders and a
    /// bowler for each of the 10 overs.
    static string matchReply(string id, string match_type)
    {
        // Builds two elevens, h0 to h10 and a0 to a10, each batting in index order.
        List<string> home = new List<string>(), away = new List<string>(), home_order = new List<string>(), away_order = new List<string>();
        for (int i = 0; i < 11; i++)
        {
            home.Add(player("h" + i, i));
            away.Add(player("a" + i, i));
            home_order.Add("{\"position\":" + (i + 1) + ",\"player_id\":\"h" + i + "\"}");
            away_order.Add("{\"position\":" + (i + 1) + ",\"player_id\":\"a" + i + "\"}");
        }
        // The bowling order gives over n to player 6 + n % 5: over 1 to h7, 4 to h10, 5 to h6, 6
        // to h7 again, so five bowlers each take two of the 10 overs.
        IEnumerable<int> overs = Enumerable.Range(1, 10);
        // The second innings is numbered 1 for LEAGUE and 2 otherwise; the under-way league test
        // replaces exactly this innings text.
        return "{\"match\":{\"id\":\"" + id + "\",\"match_type\":\"" + match_type + "\",\"home_team_id\":\"" + HOME + "\",\"away_team_id\":\"" + AWAY
            + "\",\"home_team_name\":\"Home XI\",\"away_team_name\":\"Away XI\",\"home_team_players\":[" + string.Join(",", home)
            + "],\"away_team_players\":[" + string.Join(",", away) + "],"
            + "\"home_team_match_order\":{\"batting_order\":[" + string.Join(",", home_order) + "],\"bowling_order\":["
            + string.Join(",", overs.Select(over => "{\"over\":" + over + ",\"player_id\":\"h" + (6 + over % 5) + "\"}")) + "]},"
            + "\"away_team_match_order\":{\"batting_order\":[" + string.Join(",", away_order) + "],\"bowling_order\":["
            + string.Join(",", overs.Select(over => "{\"over\":" + over + ",\"player_id\":\"a" + (6 + over % 5) + "\"}")) + "]},"
            + "\"first_innings\":{\"number\":1},\"second_innings\":{\"number\":" + (match_type == "LEAGUE" ? 1 : 2) + "}}}";
    }

    static MatchClient openMatchScene(string id, string match_type)
    {
        // A fresh GameManager is set as the instance before the scene is built, with the user on
        // the home team; tests may overwrite team_id afterwards.
        GameManager.instance = new GameManager();
        GameManager.instance.current_user_data.team_id = HOME;
        MatchClient match_client = Scenes.buildMatchScene();
        Bundle bundle = new Bundle();
        bundle.setString("id", id);
        bundle.setString("match_type", match_type);
        // The bundle is set only after the scene exists, so the client has its match id and type
        // before it fetches.
        match_client.setBundle(bundle);
        return match_client;
    }

    static bool shown(Transform part)
    {
        // activeInHierarchy, so a part under a hidden parent counts as not shown.
        return part.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Taps what the match screen asks for: the tutorial's dialogue or the button it points at,
    /// the toss call, the next batsman or bowler.
    /// </summary>
    static void tap(MatchUIController match_ui)
    {
        // Only one prompt is answered per call, in this order: the tutorial's dialogue, then the
        // button under the hand pointer, then the toss's Heads while it can be pressed, then the
        // first batsman of the next-player panel.
        Transform tutorial = match_ui.tutorial_canvas;
        Button heads = match_ui.toss_panel.Find("Choice/Heads").GetComponent<Button>();
        if (shown(tutorial.Find("CharacterTutorial")))
        {
            tutorial.Find("CharacterTutorial").GetComponent<Button>().onClick.Invoke();
        }
        else if (shown(tutorial.Find("HandPointer")))
        {
            tutorial.Find("HandPointer").GetChild(0).GetComponent<Button>().onClick.Invoke();
        }
        else if (shown(heads.transform) && heads.interactable)
        {
            heads.onClick.Invoke();
        }
        else if (shown(match_ui.next_player_panel))
        {
            match_ui.next_player_panel.Find("Batsmen/Batsman1").GetComponent<Button>().onClick.Invoke();
        }
    }

    [Fact]
    public void AMatchPastTheTutorialsPlaysToItsSummaryWithTheXPOfTheEndReply()
    {
        Host.Reset();
        try
        {
            using (TestServer server = new TestServer())
            {
                server.replies["matches/quickMatchData/match-1"] = matchReply("match-1", "QUICK_MATCH");
                server.replies["matches/endQuickMatch"] = "{\"status\":\"success\",\"rewards\":{\"points\":35}}";
                server.replies["matches/loadInnings/match-1"] = "{}";
                // MatchScene is loaded and one tick run so the scene change has happened before
                // the match scene is built.
                SceneManager.LoadScene("MatchScene");
                Host.Tick();
                MatchClient match_client = openMatchScene("match-1", "QUICK_MATCH");
                MatchUIController match_ui = match_client.match_panel.GetComponent<MatchUIController>();
                Transform toss = match_ui.toss_panel;

                // The third argument, 0.05f, is passed on every wait in this file except the
                // under-way league test, which uses 0.001f.
                Assert.True(Host.RunUntil(() => shown(toss.Find("Choice")), 600, 0.05f));
                toss.Find("Choice/Heads").GetComponent<Button>().onClick.Invoke();
                // Choosing Heads then Bat means the user's team bats first if it wins the toss,
                // which the assert on batting_team_id below confirms.
                Assert.True(Host.RunUntil(() => shown(toss.Find("Choice/Heads/Bat")), 600, 0.05f));
                toss.Find("Choice/Heads/Bat").GetComponent<Button>().onClick.Invoke();
                Assert.True(Host.RunUntil(() => shown(toss.Find("SimulationPage/Simulate")), 600, 0.05f));
                toss.Find("SimulationPage/Simulate").GetComponent<Button>().onClick.Invoke();

                // The user batted first: the simulation shows the innings the match client played.
                Assert.True(Host.RunUntil(() => shown(toss.Find("SimulationPage/FirstInnings/Continue")), 600, 0.05f));
                MatchInning first_innings = match_client.match_data.match.first_innings;
                Assert.Equal(HOME, first_innings.batting_team_id);
                // The chase panel shows the first innings as runs/wickets to chase, and its overs
                // through the UI's own oversFromBalls.
                Assert.Equal(first_innings.total_runs + "/" + first_innings.total_wickets, toss.Find("SimulationPage/Teams/Team2/ToChase").GetComponent<Text>().text);
                Assert.Equal(match_ui.oversFromBalls(first_innings.total_balls) + " OVERS", toss.Find("SimulationPage/Teams/Team2/Overs").GetComponent<Text>().text);

                toss.Find("SimulationPage/FirstInnings/Continue").GetComponent<Button>().onClick.Invoke();
                MatchInning chase = match_client.match_data.match.second_innings;
                // The run waits for two balls of the chase so the target text has been set.
                Assert.True(Host.RunUntil(() => chase.total_balls == 2, 2000, 0.05f));
                Assert.Equal(AWAY, chase.batting_team_id);
                // The target is one more than the first innings' runs: 11 runs would show
                // "TARGET\n12".
                Assert.Equal("TARGET\n" + (first_innings.total_runs + 1), match_ui.transform.Find("Scores/Target").GetComponent<Text>().text);

                // The user picks each next bowler until the result, whose Continue opens the
                // summary that the game server gives of this match.
                Transform victory = match_ui.victory_loss_panel;
                // tap is called on each frame so every prompt is answered until the result's
                // Continue button is fully shown; the limit here is 20000.
                Assert.True(Host.RunUntil(() => { tap(match_ui); return victory.Find("Button").GetComponent<CanvasGroup>().alpha == 1; }, 20000, 0.05f));
                // One side's summary entry: the first two batting score-card rows of the innings
                // it batted and the first two bowling rows of the innings it bowled in, serialised
                // with JsonUtility.
                Func<MatchInning, MatchInning, string> side = (batted, bowled) => "{\"batsman\":[" + JsonUtility.ToJson(batted.batting_score_card[0]) + ","
                    + JsonUtility.ToJson(batted.batting_score_card[1]) + "],\"bowlers\":[" + JsonUtility.ToJson(bowled.bowling_score_card[0]) + ","
                    + JsonUtility.ToJson(bowled.bowling_score_card[1]) + "]}";
                // The summary reply is set only after the match ends, because it is built from the
                // innings figures the client actually produced.
                server.replies["matches/matchSummary/match-1"] = "{\"match\":{\"id\":\"match-1\",\"type\":\"QUICK_MATCH\",\"home_team_id\":\"" + HOME
                    + "\",\"first_batting_team_id\":\"" + HOME + "\",\"result_message\":\"RESULT\",\"home_team_performance\":\"" + first_innings.total_runs + "/"
                    + first_innings.total_wickets + "\"},\"match_summary_data\":[" + side(first_innings, chase) + "," + side(chase, first_innings) + "],\"chest_data\":[]}";
                victory.Find("Button").GetComponent<Button>().onClick.Invoke();
                Transform summary = match_ui.match_summary_popup.Find("MainPanel");
                Assert.True(Host.RunUntil(() => summary.Find("Heading").GetComponent<Text>().text == "RESULT", 600, 0.05f));

                // The XP shown is the 35 points from the endQuickMatch reply's rewards.
                Assert.Equal("35", summary.Find("KitPanel/XP/Text").GetComponent<Text>().text);
            }
        }
        finally
        {
            GameManager.instance = null;
        }
    }

    [Fact]
    public void TheFirstAndThirdTutorialMatchesStartTheirChaseWithNoError()
    {
        // Console.Error is saved so each pass can capture errors and the original can be restored
        // in finally.
        TextWriter error_output = Console.Error;
        try
        {
            // Tutorial match 1 is the offline one (OfflineServer's data); match 3 comes from the server.
            foreach (int ftue_match_step in new[] { 1, 3 })
            {
                // Each tutorial step gets its own reset host and server.
                Host.Reset();
                using (TestServer server = new TestServer())
                {
                    // Only step 3 has a server reply; step 1 uses offline data instead.
                    server.replies["matches/quickMatchData/tutorial-3"] = matchReply("tutorial-3", "CAMPAIGN");
                    SceneManager.LoadScene("MatchScene");
                    Host.Tick();
                    MatchClient match_client = openMatchScene("tutorial-" + ftue_match_step, "CAMPAIGN");
                    // The step is set on the client right after the bundle, before any frame runs.
                    match_client.ftue_match_step = ftue_match_step;
                    if (ftue_match_step == 1)
                    {
                        GameManager.instance.is_offline_ftue = true;
                        // Step 1 runs as the offline tutorial, with the user's team id changed to
                        // match the offline data.
                        GameManager.instance.current_user_data.team_id = "ftue_home_team";
                    }
                    MatchUIController match_ui = match_client.match_panel.GetComponent<MatchUIController>();
                    StringWriter errors = new StringWriter();
                    // Errors are captured only from here on, after the scene and client are set
                    // up.
                    Console.SetError(errors);

                    // Until the chase's first ball has been bowled.
                    Assert.True(Host.RunUntil(() =>
                    {
                        tap(match_ui);
                        // match_data is null until the match is loaded, so it is checked first.
                        return match_client.match_data != null && match_client.match_data.match.second_innings.total_balls == 1;
                    }, 6000, 0.05f));
                    // Forty more frames after the chase's first ball let errors that follow that
                    // ball be caught too.
                    Host.RunFrames(40, 0.05f);
                    Console.SetError(error_output);

                    // Nothing may have been written to the error output during the pass.
                    Assert.Equal("", errors.ToString());
                }
            }
        }
        finally
        {
            Console.SetError(error_output);
            GameManager.instance = null;
        }
    }

    /// A league match's events, ids from 100: the home side wins the toss and bats, 11 off an over
    /// with a wicket, then the away side makes 7 off its over.
    static List<MatchEvent> leagueEvents()
    {
        // The expected totals count the runs of RUN_EVENTs only: 4 + 1 + 6 = 11 for the home side
        // and 6 + 1 = 7 for the away side, each losing one wicket.
        List<MatchEvent> events = new List<MatchEvent>
        {
            new MatchEvent { type = "COIN_TOSS_EVENT", toss_winner = HOME, toss_winner_selection = "0" },
            new MatchEvent { type = "PRE_INNINGS_EVENT", on_strike_batsman = "h0", off_strike_batsman = "h1" },
            new MatchEvent { type = "PRE_OVER_EVENT", bowler = "a7" },
            new MatchEvent { type = "RUN_EVENT", batsman = "h0", runs_scored = 4 },
            new MatchEvent { type = "WICKET_EVENT", batsman = "h0", runs_scored = 7, wicket_type = "CAUGHT" },
            new MatchEvent { type = "NEW_BATSMAN_EVENT", batsman = "h2" },
            new MatchEvent { type = "RUN_EVENT", batsman = "h2", runs_scored = 1 },
            new MatchEvent { type = "RUN_EVENT", batsman = "h1", runs_scored = 6 },
            new MatchEvent { type = "POST_INNINGS_EVENT" },
            new MatchEvent { type = "PRE_INNINGS_EVENT", on_strike_batsman = "a0", off_strike_batsman = "a1" },
            new MatchEvent { type = "PRE_OVER_EVENT", bowler = "h7" },
            new MatchEvent { type = "RUN_EVENT", batsman = "a0", runs_scored = 6 },
            new MatchEvent { type = "WICKET_EVENT", batsman = "a0", runs_scored = 6, wicket_type = "BOWLED" },
            new MatchEvent { type = "NEW_BATSMAN_EVENT", batsman = "a2" },
            new MatchEvent { type = "RUN_EVENT", batsman = "a2", runs_scored = 1 },
            new MatchEvent { type = "POST_INNINGS_EVENT" },
            new MatchEvent { type = "END_MATCH_EVENT", winner = HOME, description = "HOME XI WON BY 4 RUNS" },
        };
        for (int i = 0; i < events.Count; i++)
        {
            // The 17 events get ids 100 to 116, so END_MATCH_EVENT is 116.
            events[i].id = 100 + i;
        }
        return events;
    }

    /// Serves matches/getNextEvent for the events from the given one on, each after the one before
    /// it (0 before the first), runs the match to its popup and checks the figures the events make.
    static MatchUIController playLeagueMatch(TestServer server, MatchClient match_client, List<MatchEvent> events, int from)
    {
        for (int i = from; i < events.Count; i++)
        {
            // Each event is served under the id of the event before it, and the first under 0, so
            // the client walks the list by asking for what follows the last event it has.
            server.replies["matches/getNextEvent/" + (i == 0 ? 0 : events[i - 1].id)] = JsonUtility.ToJson(events[i]);
        }
        MatchUIController match_ui = match_client.match_panel.GetComponent<MatchUIController>();
        // The result text is empty until the end event is shown, so its being set marks the end of
        // play.
        Assert.True(Host.RunUntil(() => match_ui.victory_loss_panel.Find("Result").GetComponent<Text>().text != "", 5000, 0.05f));
        Assert.Equal("HOME XI WON BY 4 RUNS", match_ui.victory_loss_panel.Find("Result").GetComponent<Text>().text);
        // The last request is for the event after 115, the end event itself; nothing is asked for
        // after the match ends.
        Assert.Equal("GET matches/getNextEvent/115", server.requests.Last().Split('?')[0]);
        Match match = match_client.league_match_data.match_data;
        Assert.Equal(HOME, match.first_innings.batting_team_id);
        Assert.Equal(11, match.first_innings.total_runs);
        Assert.Equal(1, match.first_innings.total_wickets);
        Assert.Equal(AWAY, match.second_innings.batting_team_id);
        Assert.Equal(7, match.second_innings.total_runs);
        Assert.Equal(1, match.second_innings.total_wickets);
        // The chase has three balls: the six, the wicket and the single.
        Assert.Equal(3, match.second_innings.total_balls);
        // Team scores are shown as runs-wickets.
        Assert.Equal("7-1", match_ui.transform.Find("TeamDetails/Team2/Score").GetComponent<Text>().text);
        return match_ui;
    }

    /// With the user's team at home or away, the side the toss sends in bats, to the result and
    /// back to MainScene.
    [Theory]
    [InlineData(HOME, "VICTORY")]
    [InlineData(AWAY, "DEFEAT")]
    public void ALeagueMatchPlaysTheServersEventsToItsEnd(string user_team, string result)
    {
        Host.Reset();
        try
        {
            using (TestServer server = new TestServer())
            {
                server.replies["matches/view/league-1"] = matchReply("league-1", "LEAGUE");
                server.replies["matches/play/league-1"] = "{}";
                MatchClient match_client = openMatchScene("league-1", "LEAGUE");
                // The user's team is changed after the scene is opened; with the home side
                // winning, HOME gives VICTORY and AWAY gives DEFEAT.
                GameManager.instance.current_user_data.team_id = user_team;
                Transform victory = playLeagueMatch(server, match_client, leagueEvents(), 0).victory_loss_panel;

                Assert.Equal(result, victory.Find("Text").GetComponent<Text>().text);
                List<string> requests = server.requests.Select(request => request.Split('?')[0]).ToList();
                // A fresh league match is viewed, then marked played with a PUT, and only then
                // asks for events, starting from 0.
                Assert.Equal(new[] { "GET matches/view/league-1", "PUT matches/play/league-1", "GET matches/getNextEvent/0" }, requests.Take(3));

                // Continue goes back to MainScene.
                victory.Find("Button").GetComponent<Button>().onClick.Invoke();
                Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600, 0.05f));
            }
        }
        finally
        {
            GameManager.instance = null;
        }
    }

    /// A match whose view holds its events up to a wicket of the chase, and its figures: the screen
    /// opens on that score, the match goes on from the next event, and nothing is logged as an error from
    /// the panel's start to the popup and Continue.
    [Fact]
    public void ALeagueMatchUnderWayGoesOnFromItsViewsLastEvent()
    {
        Host.Reset();
        TextWriter error_output = Console.Error;
        try
        {
            using (TestServer server = new TestServer())
            {
                List<MatchEvent> events = leagueEvents();
                // The view carries the first 13 events, ids 100 to 112, ending on the chase's
                // wicket, with innings figures of 11/1 in 4 balls and 6/1 in 2 balls; the replaced
                // text is the LEAGUE form of the innings.
                server.replies["matches/view/league-1"] = matchReply("league-1", "LEAGUE").Replace("\"first_innings\":{\"number\":1},\"second_innings\":{\"number\":1}",
                    "\"events\":[" + string.Join(",", events.Take(13).Select(e => JsonUtility.ToJson(e))) + "],\"first_innings\":{\"number\":1,\"started\":true,\"batting_team_id\":\"" + HOME
                    + "\",\"total_runs\":11,\"total_wickets\":1,\"total_balls\":4},\"second_innings\":{\"number\":2,\"started\":true,\"batting_team_id\":\"" + AWAY
                    + "\",\"total_runs\":6,\"total_wickets\":1,\"total_balls\":2}");
                // The new batsman comes in at once, and the frames are short, so the replies would
                // bring the next ball well within the 0.7 s the panel takes to show its play area.
                events[13].duration = 0;
                // After the view's last event (112) come the new batsman (113) and then the single
                // (114).
                server.replies["matches/getNextEvent/112"] = JsonUtility.ToJson(events[13]);
                server.replies["matches/getNextEvent/113"] = JsonUtility.ToJson(events[14]);
                StringWriter errors = new StringWriter();
                Console.SetError(errors);
                MatchClient match_client = openMatchScene("league-1", "LEAGUE");
                MatchUIController match_ui = match_client.match_panel.GetComponent<MatchUIController>();
                // Short frames (0.001f) with a high limit of 30000 give time in small steps; the
                // two requests are the view and the first event after it.
                Assert.True(Host.RunUntil(() => server.requests.Count == 2, 30000, 0.001f));

                Assert.Equal("GET matches/getNextEvent/112", server.requests.Last().Split('?')[0]);
                Assert.Equal("11-1", match_ui.transform.Find("TeamDetails/Team1/Score").GetComponent<Text>().text);
                // The target comes from the view's first innings: 11 + 1 = 12.
                Assert.Equal("TARGET\n12", match_ui.transform.Find("Scores/Target").GetComponent<Text>().text);
                Assert.Equal("6-1", match_ui.transform.Find("TeamDetails/Team2/Score").GetComponent<Text>().text);
                // Two balls of the chase show as 0.2 overs, here and in the bowler's 6/1 figure.
                Assert.Equal("0.2 OVERS", match_ui.transform.Find("TeamDetails/Team2/Overs").GetComponent<Text>().text);
                Assert.Equal("6/1 (0.2)", match_ui.players_panel.Find("Home/Bowler/Score").GetComponent<Text>().text);
                // The toss is already in the view's events, so the toss panel stays hidden.
                Assert.False(match_ui.toss_panel.gameObject.activeSelf);

                // The first live ball waits for the play area.
                Assert.True(Host.RunUntil(() => match_client.league_match_data.match_data.second_innings.total_balls == 3, 30000, 0.001f));
                Assert.True(shown(match_ui.play_area));
                // Replies are added from event 15 on, keyed by 114 and 115, so play continues to
                // the end.
                Transform victory = playLeagueMatch(server, match_client, events, 15).victory_loss_panel;
                victory.Find("Button").GetComponent<Button>().onClick.Invoke();
                Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 600, 0.05f));
                Console.SetError(error_output);

                // No error may be logged from opening the match through Continue back to
                // MainScene.
                Assert.Equal("", errors.ToString());
            }
        }
        finally
        {
            Console.SetError(error_output);
            GameManager.instance = null;
        }
    }
}
