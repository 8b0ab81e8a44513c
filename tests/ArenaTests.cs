/*
 * Drives the arena chase from start to finish and checks it three ways against itself: the second
 * innings' score cards, the text on the scoreboard and the JSON body of the one endQuickMatch
 * request. buildArena assembles the ScoreManager, the scoreboard and the chase panel. playChase
 * activates the panel, steps Host's frame loop against a TestServer and asserts that all the
 * totals agree. The chase tests share GameManager.instance, which playChase sets and clears, and
 * Host's clock, which each of them resets first. The last three tests call
 * LocalSimulationMatchEngine's probability and per-ball methods directly, with no scene at all.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The arena chase as the arena scene plays it (ScoreManager's state, FTUESimulationScript's ball
/// chain on the frame loop, the scoreboard, the result sent to the server) and the engine's other
/// jobs.
[Collection("engine")]
public class ArenaTests
{
    /// <summary>
    /// The arena scene as far as the chase reaches: ScoreManager with two elevens (the away side's
    /// five bowlers taking the 20 overs in turn, its first innings runs_per_over in every over with
    /// one wicket in the first), the scoreboard under "Canvas" and the FTUE panel on a canvas of
    /// its own (so a win hiding "Canvas" does not stop its balls), left inactive until started.
    /// </summary>
    static FTUESimulationScript buildArena(int runs_per_over, int home_strength, string away_type)
    {
        // playChase later compares match.winner_team_id against the ids "home" and "away", and the
        // sent result must carry "m1" as its match_id.
        Match match = new Match { id = "m1", home_team_id = "home", away_team_id = "away", home_team_name = "Home", away_team_name = "Away" };
        match.home_team_players = new List<PlayerData>();
        match.away_team_players = new List<PlayerData>();
        match.home_team_match_order = new MatchOrder();
        match.away_team_match_order = new MatchOrder();
        match.first_innings = new MatchInning();
        match.second_innings = new MatchInning();
        // The home batting order maps positions 1 to 11 onto players h1 to h11. Only the home side
        // bats in this chase, so the away side gets no batting order.
        for (int i = 1; i <= 11; i++)
        {
            match.home_team_players.Add(new PlayerData { id = "h" + i, name = "Home " + i, strength = home_strength, type = "LOCAL", persona = new PersonaData() });
            match.away_team_players.Add(new PlayerData { id = "a" + i, name = "Away " + i, strength = 60, type = away_type, current_star = 3, persona = new PersonaData() });
            match.home_team_match_order.batting_order.Add(BattingPosition.create(i, "h" + i));
        }
        // Over n goes to a(7 + n % 5), so overs 0 to 4 go to a7 through a11 and over 5 returns to
        // a7. Each of the five bowlers takes four of the 20 overs.
        for (int over = 0; over < 20; over++)
        {
            match.away_team_match_order.bowling_order.Add(BowlingPosition.create(over, "a" + (7 + over % 5)));
        }

        GameObject arena = new GameObject("ScoreManager");
        // The ScoreManager object stays inactive until match_data and the first-innings arrays are
        // filled in. The component is only switched on once its inputs are in place.
        arena.SetActive(false);
        ScoreManager score_manager = arena.AddComponent<ScoreManager>();
        score_manager.match_data = new MatchViewPage { match = match };
        for (int over = 0; over < 20; over++)
        {
            // Every over of the first innings gets the same runs, so runs_per_over 1 gives 20 runs
            // over the 20 overs.
            score_manager.first_innings_runs_by_over[over] = runs_per_over;
        }
        score_manager.first_innings_wickets_by_over[0] = 1;
        arena.SetActive(true);

        Transform canvas = new GameObject("Canvas").transform;
        // Scenes.node builds the named path under its parent. The loops below attach the Text and
        // Image components that the scoreboard writes to at those paths.
        Transform board = Scenes.node(canvas, "BgScoreboard");
        board.gameObject.AddComponent<BgUIManager>().score_manager = score_manager;
        foreach (string path in new string[] { "TeamName", "OppTeamName", "CurrentScoreBoard/Text", "PreviousScoreCard/Text", "ScoreBoardMisc/BallsRemaining",
            "ScoreBoardMisc/NeedRuns", "Center/OversRemaining", "ScoreManager/OversRemaining", "NextSkillPlay" })
        {
            Scenes.node(board, path).gameObject.AddComponent<Text>();
        }
        foreach (string path in new string[] { "SelfImage", "OpponentImage", "Run/OneRun" })
        {
            Scenes.node(board, path).gameObject.AddComponent<Image>();
        }
        // Each ball of the over, Ball1 to Ball6, gets a slot in both the live OverBalls row and
        // the OverBallsDummy row, and each slot has its own Text.
        for (int i = 1; i <= 6; i++)
        {
            Scenes.node(board, "ScoreManager/OverBalls/Ball" + i).gameObject.AddComponent<Image>();
            Scenes.node(board, "ScoreManager/OverBalls/Ball" + i + "/Text").gameObject.AddComponent<Text>();
            Scenes.node(board, "ScoreManager/OverBallsDummy/Ball" + i + "/Text").gameObject.AddComponent<Text>();
        }
        // The bowler and both batsmen each get a Local card and a Star card, with name, ability,
        // score and overs texts plus a player image.
        foreach (string card in new string[] { "Bowler", "Batsman1", "Batsman2" })
        {
            Transform panel = Scenes.node(board, card);
            panel.gameObject.AddComponent<IdContainer>();
            foreach (string tag in new string[] { "Local", "Star" })
            {
                foreach (string path in new string[] { "PlayerCard/Name", "PlayerCard/Ability", "Score/Text", "Overs/Text" })
                {
                    Scenes.node(panel, tag + path).gameObject.AddComponent<Text>();
                }
                Scenes.node(panel, tag + "PlayerCard/InnerPanel/PlayerImageMask/PlayerImage").gameObject.AddComponent<Image>();
            }
            Scenes.node(panel, "StarPlayerCard/Type/Icon").gameObject.AddComponent<Image>();
            for (int i = 1; i <= 5; i++)
            {
                // The five star nodes only need to exist; nothing is attached to them.
                Scenes.node(panel, "StarPlayerCard/InnerPanel/StarPanel/Star_" + i);
            }
        }
        Transform fast_buttons = Scenes.node(canvas, "FastButtons");
        Scenes.node(fast_buttons, "1x").gameObject.AddComponent<Button>();
        Scenes.node(fast_buttons, "1x/Text").gameObject.AddComponent<Text>();

        Transform panel_root = Scenes.node(new GameObject("NatashaCanvas").transform, "NatashaPanel");
        panel_root.gameObject.SetActive(false);
        // The four children of the panel's background node are created empty, so the chase script
        // finds them when it looks them up.
        foreach (string path in new string[] { "NatashaBatsmanSelection", "HighLightCard", "NatashaTap", "InterruptNatasha" })
        {
            Scenes.node(panel_root, "NatashaBG/" + path);
        }
        FTUESimulationScript chase = panel_root.gameObject.AddComponent<FTUESimulationScript>();
        chase.score_manager = score_manager;
        chase.bg_scoreboard = board;
        chase.score_bar_anim = Scenes.node(canvas, "ScoreBarAnim");
        chase.fast_buttons = fast_buttons;
        // These give two and four sprite slots, all left null, for the base player and player type
        // images.
        chase.base_players = new Sprite[2];
        chase.player_type = new Sprite[4];
        return chase;
    }

    /// <summary>
    /// Starts the FTUE panel, runs the frame loop until the result reaches the server and two
    /// seconds more, then checks the chase against its score cards, the scoreboard and the result
    /// sent: true for a win.
    /// </summary>
    static bool playChase(FTUESimulationScript chase)
    {
        ScoreManager score_manager = chase.score_manager;
        Match match = score_manager.match_data.match;
        MatchInning innings = match.second_innings;
        // playChase installs a fresh GameManager for the chase and clears it in finally, so no
        // later test in the collection inherits one.
        GameManager.instance = new GameManager();
        try
        {
            using (TestServer server = new TestServer())
            {
                // The canned success reply lets the endQuickMatch PUT complete. server.bodies then
                // records its body, and that is what ends the loop below.
                server.replies["matches/endQuickMatch"] = "{\"status\":\"success\"}";
                chase.gameObject.SetActive(true);
                // Each ball's runs, read off the total between frames (a ball takes several).
                int runs_so_far = 0, fours = 0, sixes = 0;
                // RunUntil calls this check once per frame. Frames in the middle of a ball leave
                // the total unchanged, so ball_runs is 0 there; a frame where the total jumps from
                // 20 to 24 counts one four. The assert fails if the request has not arrived within
                // 60 * 60 = 3600 of RunUntil's steps.
                Assert.True(Host.RunUntil(() =>
                {
                    int ball_runs = score_manager.second_innings_current_runs - runs_so_far;
                    runs_so_far = score_manager.second_innings_current_runs;
                    fours += ball_runs == 4 ? 1 : 0;
                    sixes += ball_runs == 6 ? 1 : 0;
                    return server.bodies.ContainsKey("matches/endQuickMatch");
                }, 60 * 60));
                Host.RunFrames(120);

                // These totals come from the second innings' score cards, not from ScoreManager.
                // The checks below therefore compare separate records: batsmen's runs must equal
                // bowlers' runs conceded, and the fours and sixes counted on the frame loop must
                // match both cards.
                int balls = innings.bowling_score_card.Sum(record => record.balls_bowled);
                int runs = innings.batting_score_card.Sum(record => record.runs_scored);
                int wickets = innings.bowling_score_card.Sum(record => record.wickets);
                // A win needs strictly more than the first innings total, so drawing level counts
                // as a loss here.
                bool won = runs > score_manager.first_innings_total;
                Assert.Equal(runs, innings.bowling_score_card.Sum(record => record.runs_conceded));
                Assert.Equal(fours, innings.batting_score_card.Sum(record => record.fours));
                Assert.Equal(fours, innings.bowling_score_card.Sum(record => record.fours_conceded));
                Assert.Equal(sixes, innings.batting_score_card.Sum(record => record.sixes));
                Assert.Equal(sixes, innings.bowling_score_card.Sum(record => record.sixes_conceded));
                Assert.InRange(balls, 1, 120);
                Assert.InRange(wickets, 0, 10);
                // A chase may stop only on a win, on its 120th ball or at the tenth wicket.
                Assert.True(won || balls == 120 || wickets == 10);
                // A batsman who is neither yet to bat nor at the crease has been dismissed. Those
                // records must add up to the same number as the bowlers' wickets.
                Assert.Equal(wickets, innings.batting_score_card.Count(record => !record.yet_to_bat && !record.currently_batting));
                Assert.Equal(won ? "home" : "away", match.winner_team_id);
                Assert.Equal(runs + "/" + wickets, chase.bg_scoreboard.Find("CurrentScoreBoard/Text").GetComponent<Text>().text);
                // Overs are shown as completed overs and balls, so 45 balls gives "7.3".
                Assert.Equal(balls / 6 + "." + balls % 6, chase.bg_scoreboard.Find("ScoreManager/OversRemaining").GetComponent<Text>().text);

                // Exactly one end request must have been made, even though the loop ran for two
                // more seconds after it arrived.
                Assert.Single(server.requests, request => request.StartsWith("PUT matches/endQuickMatch"));
                JObject body = JObject.Parse(server.bodies["matches/endQuickMatch"]);
                Assert.Equal("m1", (string)body["match_id"]);
                Assert.Equal(match.winner_team_id, (string)body["winner_team_id"]);
                Assert.Equal(score_manager.first_innings_total, (int)body["first_innings"]["total_runs"]);
                Assert.Equal(runs, (int)body["second_innings"]["total_runs"]);
                Assert.Equal(wickets, (int)body["second_innings"]["total_wickets"]);
                Assert.Equal(balls, (int)body["second_innings"]["total_balls"]);
                return won;
            }
        }
        finally
        {
            GameManager.instance = null;
        }
    }

    [Fact]
    public void ChaseIsWonOnTheBallThatPassesTheTargetAndEndsThere()
    {
        Host.Reset();
        FTUESimulationScript chase = buildArena(1, 60, "LOCAL");

        // Twenty overs of one run make a total of 20. The chase must win and stop on the ball that
        // passes it, so the final score lies between 21 and 20 plus one six, which is 26.
        Assert.True(playChase(chase));
        Assert.InRange(chase.score_manager.second_innings_current_runs, 21, 26);
    }

    [Fact]
    public void ChaseOfAnOutOfReachTargetEndsOnItsLastBallOrTenthWicket()
    {
        Host.Reset();
        // At 20 runs an over the target is set high enough that the chase is expected to fall
        // short. playChase then still requires the innings to have reached 120 balls or ten
        // wickets.
        FTUESimulationScript chase = buildArena(20, 90, "STAR");

        Assert.False(playChase(chase));
    }

    [Fact]
    public void WicketAndBoundaryProbabilityFollowTheRatingGapAndAggression()
    {
        LocalSimulationMatchEngine engine = new LocalSimulationMatchEngine();
        // { gap, aggression, user bowling, boundaries, wickets }
        double[][] cases = new double[][]
        {
            new double[] { 0, 1, 0, 5, 6 },
            new double[] { 2, 2, 0, 19, 7 },
            new double[] { -2, 1, 0, 2, 9 },
            new double[] { 0, 2, 1, 10, 10 },
            new double[] { 20, 4, 0, 50, 2 },
        };
        // Each row pins both probabilities to six decimal places for one gap, aggression and
        // user-bowling flag. No gap at aggression 1 gives 5 and 6. A gap of 2 at aggression 2
        // lifts boundaries to 19 and wickets to 7. A gap of -2 drops boundaries to 2 and raises
        // wickets to 9. A gap of 20 at aggression 4 gives 50 and 2.
        foreach (double[] c in cases)
        {
            Dictionary<string, double> probabilities = engine.getWicketAndBoundaryProbability(c[0], (float)c[1], c[2] == 1);
            Assert.Equal(c[3], probabilities["six_and_four_prob"], 6);
            Assert.Equal(c[4], probabilities["wicket_prob"], 6);
        }
    }

    [Fact]
    public void RunPerBallFollowsAggressionAndTheTutorialScript()
    {
        LocalSimulationMatchEngine engine = new LocalSimulationMatchEngine();
        for (int ball = 0; ball < 30; ball++)
        {
            // Defensive batting outside the tutorial gives neither a wicket nor a boundary.
            Assert.Contains(engine.runPerball("F5", ball, false, 0, 0, 0, 0f, 0f, 0, 10, -1), new[] { 0, 1, 2 });
        }
        // Each tutorial call is repeated ten times, so a result that varies between calls must
        // stay in the allowed set every time. Ball 0 of tutorial_match_1 must always give 4, and
        // ball 27 only 4 or 6.
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(4, engine.runPerball("tutorial_match_1", 0, false, 0, 0, 0, 1f, 1f, 0, 10, -1));
            Assert.Contains(engine.runPerball("tutorial_match_1", 27, false, 0, 40, 2, 1f, 1f, 0, 10, -1), new[] { 4, 6 });
        }
    }

    [Fact]
    public void RunScoredPerBallPlaysTheScriptAndSavesTheUsersWickets()
    {
        // These are the values each call must return, one per ball for balls 0 to 29.
        int[] script = new int[] { 1, 0, 4, 2, 0, 1, 2, 2, 0, 1, 4, 0, 6, 7, 1, 1, 0, 4, 1, 2, 0, 0, 6, 1, 2, 7, 0, 1, 2, 4 };
        LocalSimulationMatchEngine engine = new LocalSimulationMatchEngine();
        // A second engine serves the other flag setting, so the two call sequences stay separate
        // and each sees balls 0 to 29 in order.
        LocalSimulationMatchEngine winning_engine = new LocalSimulationMatchEngine();
        for (int ball = 0; ball < 30; ball++)
        {
            Assert.Equal(script[ball], engine.runScoredPerball(-1, "F5", ball, false, 0, 0, 0, 1f, 1f, 0, 10, -1, new MatchBattingRecord(),
                false, false, null, null, false, false, true));
            // With true passed for the two flags before the last, every 7 in the script comes back
            // as 2 and every other value is unchanged. Ball 13, for example, gives 7 from engine
            // and 2 from winning_engine.
            Assert.Equal(script[ball] == 7 ? 2 : script[ball], winning_engine.runScoredPerball(-1, "F5", ball, false, 0, 0, 0, 1f, 1f, 0, 10, -1, new MatchBattingRecord(),
                false, false, null, null, true, true, true));
        }
    }
}
