/*
 * Plays whole local matches through MatchClient and LocalMatchServer on Host's frame loop. It
 * checks the recorded events against the innings totals, the score cards, strike rotation and the
 * result sent to a game server. buildMatch and player make two matching elevens, startMatch
 * installs a GameManager and starts event generation, and matchEnded reads the last processed
 * event so the loop knows when to stop. Tests that set GameManager.instance clear it in finally.
 * Tests that run the loop call Host.Reset first. Two tests call LocalMatchEngine and
 * TacticsPageController directly, with no match running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// A local match as MatchScene plays it: MatchClient started the way MatchUIController starts it
/// after the toss, LocalMatchServer deciding each event, the frame loop driving the clock. No scene
/// is there to show it (MatchClient.match_panel is not set).
[Collection("engine")]
public class MatchTests
{
    const string HOME = "home-team";
    const string AWAY = "away-team";

    static PlayerData player(string id, string type, int index)
    {
        // Indexes 0 to 5 are batsmen and 6 to 10 are bowlers. Strength falls by one per index, so
        // index 0 has 60 and index 10 has 50. Styles alternate with parity and the persona cycles
        // through four, so index 5 is LHB, SPIN and POWERFUL.
        PlayerData player = new PlayerData();
        player.id = id;
        player.name = "Player " + id;
        player.type = type;
        player.classification = index < 6 ? "BATSMAN" : "BOWLER";
        player.strength = 60 - index;
        player.batting_style = index % 2 == 0 ? "RHB" : "LHB";
        player.bowling_style = index % 2 == 0 ? "SEAM" : "SPIN";
        player.persona = new PersonaData { name = new[] { "BALANCED", "POWERFUL", "TECHNICAL", "UNPREDICTABLE" }[index % 4] };
        // Every player gets the same ability numbers, so players differ only in strength, style,
        // classification and persona.
        player.player_abilities = new PlayerAbilitiesData
        {
            batting = new BattingAbilitiesData
            {
                attack_vs_fast_bowlers = 5200, attack_vs_spin_bowlers = 5000,
                defence_vs_fast_bowlers = 4500, defence_vs_spin_bowlers = 4600,
                pressure_threshold = -3, confidence_start = 100, confidence_rate_per_run = 1f,
                confidence_rate_per_boundary = 1f, confidence_max = 150
            },
            bowling = new BowlingAbilitiesData
            {
                attack_vs_lhb = 5000, attack_vs_rhb = 5000, defence_vs_lhb = 5000, defence_vs_rhb = 5000, pressure_threshold = -3
            }
        };
        return player;
    }

    /// Two elevens with their batting orders and a bowler for each of the 10 overs: the match the server would send.
    static Match buildMatch(string away_type = "LOCAL")
    {
        Match match = new Match();
        match.id = "match-1";
        match.match_type = "CAMPAIGN";
        match.home_team_id = HOME;
        match.away_team_id = AWAY;
        match.home_team_name = "Home XI";
        match.away_team_name = "Away XI";
        match.home_team_players = new List<PlayerData>();
        match.away_team_players = new List<PlayerData>();
        match.home_team_match_order = new MatchOrder();
        match.away_team_match_order = new MatchOrder();
        for (int i = 0; i < 11; i++)
        {
            match.home_team_players.Add(player("h" + i, "LOCAL", i));
            match.away_team_players.Add(player("a" + i, away_type, i));
            match.home_team_match_order.batting_order.Add(BattingPosition.create(i + 1, "h" + i));
            match.away_team_match_order.batting_order.Add(BattingPosition.create(i + 1, "a" + i));
        }
        // Over n goes to player 6 + n % 5. Overs 1 to 4 take players 7 to 10, and overs 5 and 10
        // both take player 6, so each side's five bowlers bowl two of the 10 overs.
        for (int over = 1; over <= 10; over++)
        {
            match.home_team_match_order.bowling_order.Add(BowlingPosition.create(over, "h" + (6 + over % 5)));
            match.away_team_match_order.bowling_order.Add(BowlingPosition.create(over, "a" + (6 + over % 5)));
        }
        match.first_innings = new MatchInning();
        // Only the second innings is given a number here. The result test below chooses
        // first_innings or second_innings in the sent body by whether number is 1.
        match.second_innings = new MatchInning { number = 2 };
        return match;
    }

    /// The players' abilities, to two decimals.
    static double[] abilityValues(Match match)
    {
        // Takes eight ability values from each of the 22 players, home side first, in a fixed
        // order so two calls can be compared element by element. Rounding to two decimals lets
        // tiny float drift pass.
        return match.home_team_players.Concat(match.away_team_players).SelectMany(p => new[]
        {
            p.player_abilities.batting.attack_vs_fast_bowlers, p.player_abilities.batting.attack_vs_spin_bowlers,
            p.player_abilities.batting.defence_vs_fast_bowlers, p.player_abilities.batting.defence_vs_spin_bowlers,
            p.player_abilities.bowling.attack_vs_lhb, p.player_abilities.bowling.attack_vs_rhb,
            p.player_abilities.bowling.defence_vs_lhb, p.player_abilities.bowling.defence_vs_rhb
        }).Select(value => Math.Round(value, 2)).ToArray();
    }

    static MatchClient startMatch(Match match, string toss_winner, string toss_choice, int ftue_match_step = 4)
    {
        // A fresh GameManager, with the user on the home team, is installed before the client is
        // created. ftue_match_step defaults to 4, while the tutorial test passes 1 to 3.
        GameManager.instance = new GameManager();
        GameManager.instance.current_user_data.team_id = HOME;
        MatchClient match_client = new GameObject("match_client").AddComponent<MatchClient>();
        match_client.match_data = new MatchViewPage { match = match };
        match_client.ftue_match_step = ftue_match_step;
        match_client.startGeneratingMatchEvents(toss_winner, toss_choice, null, false);
        return match_client;
    }

    static bool matchEnded(MatchClient match_client)
    {
        // Returns false while no event has been processed, so the loop keeps running before the
        // toss.
        List<MatchEvent> events = match_client.local_match_server.processed_match_events;
        return events.Count > 0 && events[events.Count - 1].type == "END_MATCH_EVENT";
    }

    [Fact]
    public void AWholeLocalMatchRunsFromTheTossToItsResult()
    {
        Host.Reset();
        try
        {
            Match match = buildMatch();
            double[] abilities = abilityValues(match);
            MatchClient match_client = startMatch(match, "home", "BAT");

            // RunUntil gives up after 100000 steps, with 0.05f as its third argument, and a false
            // return fails the test.
            Assert.True(Host.RunUntil(() => matchEnded(match_client), 100000, 0.05f));

            // Each ball's boosts and pressure are taken off again, so the players end as they began.
            Assert.Equal(abilities, abilityValues(match));
            List<MatchEvent> events = match_client.local_match_server.processed_match_events;
            Assert.Equal("COIN_TOSS_EVENT", events[0].type);
            Assert.Equal(HOME, match.first_innings.batting_team_id);
            Assert.Equal(AWAY, match.second_innings.batting_team_id);
            foreach (MatchInning innings in new[] { match.first_innings, match.second_innings })
            {
                // Only RUN_EVENT and WICKET_EVENT count as balls. The innings totals must agree
                // with both these event sums and the score cards.
                List<MatchEvent> balls = events.Where(e => e.inning_number == innings.number && (e.type == "RUN_EVENT" || e.type == "WICKET_EVENT")).ToList();
                Assert.Equal(balls.Where(e => e.type == "RUN_EVENT").Sum(e => e.runs_scored), innings.total_runs);
                Assert.Equal(balls.Count, innings.total_balls);
                Assert.Equal(balls.Count(e => e.type == "WICKET_EVENT"), innings.total_wickets);
                Assert.InRange(innings.total_balls, 1, LocalMatchServer.MAX_BALLS);
                Assert.InRange(innings.total_wickets, 0, LocalMatchServer.MAX_WICKETS);
                Assert.Equal(innings.total_runs, innings.batting_score_card.Sum(r => r.runs_scored));
                Assert.Equal(innings.total_balls, innings.batting_score_card.Sum(r => r.balls_faced));
                Assert.Equal(innings.total_runs, innings.bowling_score_card.Sum(r => r.runs_conceded));
                Assert.Equal(innings.total_wickets, innings.bowling_score_card.Sum(r => r.wickets));
            }
            // 60 balls is the full first innings; it can end earlier only at ten wickets.
            Assert.True(match.first_innings.total_balls == 60 || match.first_innings.total_wickets == 10);
            // The chase can also stop early once it passes the first innings total.
            Assert.True(match.second_innings.total_balls == 60 || match.second_innings.total_wickets == 10 || match.second_innings.total_runs > match.first_innings.total_runs);

            // A chase that draws level on its last ball is given to the chasers (LocalMatchServer
            // compares the runs strictly).
            string more_runs = match.first_innings.total_runs > match.second_innings.total_runs ? HOME : AWAY;
            Assert.Equal(more_runs, match.winner_team_id);
            Assert.Equal(more_runs, events[events.Count - 1].winner);

            // Each ball is faced by the batsman on strike: they cross on odd runs and change ends
            // after six balls; a new batsman takes strike unless the wicket ended the over.
            string on_strike = null, off_strike = null;
            int balls_bowled = 0;
            // PRE_INNINGS_EVENT resets the ball count and the pair at the crease. A single off the
            // sixth ball swaps strike twice, once for the odd run and once for the over, so the
            // same batsman faces the next over's first ball.
            foreach (MatchEvent e in events)
            {
                if (e.type == "PRE_INNINGS_EVENT")
                {
                    on_strike = e.on_strike_batsman;
                    off_strike = e.off_strike_batsman;
                    balls_bowled = 0;
                }
                else if (e.type == "RUN_EVENT" || e.type == "WICKET_EVENT")
                {
                    Assert.Equal(on_strike, e.batsman);
                    balls_bowled++;
                    if (e.type == "RUN_EVENT" && e.runs_scored % 2 == 1)
                    {
                        string batsman = on_strike; on_strike = off_strike; off_strike = batsman;
                    }
                    // A wicket on the sixth ball causes no swap here. The NEW_BATSMAN_EVENT branch
                    // ends that over instead, putting the surviving partner on strike and the new
                    // batsman at the other end.
                    if (e.type == "RUN_EVENT" && balls_bowled % 6 == 0)
                    {
                        string batsman = on_strike; on_strike = off_strike; off_strike = batsman;
                    }
                }
                else if (e.type == "NEW_BATSMAN_EVENT")
                {
                    if (balls_bowled % 6 == 0)
                    {
                        on_strike = off_strike;
                        off_strike = e.next_batsman_id;
                    }
                    else
                    {
                        // In the middle of an over, the new batsman takes strike straight away in
                        // place of the one dismissed.
                        on_strike = e.next_batsman_id;
                    }
                }
            }
        }
        finally
        {
            GameManager.instance = null;
        }
    }

    [Fact]
    public void AtItsEndALocalMatchSendsItsResultToTheServer()
    {
        Host.Reset();
        // A game server on this machine that takes one request.
        TcpListener free_port = new TcpListener(IPAddress.Loopback, 0);
        free_port.Start();
        int port = ((IPEndPoint)free_port.LocalEndpoint).Port;
        free_port.Stop();
        HttpListener game_server = new HttpListener();
        game_server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        game_server.Start();
        string redirect = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");
        // This redirects the game server's base address to the local listener for this test only;
        // the earlier value is put back in finally.
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", "https://game-server.example=http://127.0.0.1:" + port);
        try
        {
            // The context is requested before the match starts, so the one request is caught as
            // soon as it arrives. The loop then runs until that task completes.
            Task<HttpListenerContext> request = game_server.GetContextAsync();
            Match match = buildMatch();
            MatchClient match_client = startMatch(match, "home", "BAT");

            Assert.True(Host.RunUntil(() => request.IsCompleted, 100000, 0.05f));
            Assert.True(matchEnded(match_client));
            Assert.Equal("PUT", request.Result.Request.HttpMethod);
            // The result must arrive as a PUT to the endQuickMatch route under /api.
            Assert.Equal("/api/matches/endQuickMatch", request.Result.Request.Url.AbsolutePath);
            JObject result = JObject.Parse(new StreamReader(request.Result.Request.InputStream).ReadToEnd());
            // Closing the response completes the request on the client's side.
            request.Result.Response.Close();

            Assert.Equal(match.id, (string)result["match_id"]);
            Assert.Equal(match.winner_team_id, (string)result["winner_team_id"]);
            foreach (MatchInning innings in new[] { match.first_innings, match.second_innings })
            {
                JToken sent = result[innings.number == 1 ? "first_innings" : "second_innings"];
                Assert.Equal(innings.batting_team_id, (string)sent["batting_team_id"]);
                Assert.Equal(innings.total_runs, (int)sent["total_runs"]);
                Assert.Equal(innings.total_balls, (int)sent["total_balls"]);
                Assert.Equal(innings.total_wickets, (int)sent["total_wickets"]);
                // All eleven batting records are sent, including those of batsmen who never
                // batted.
                Assert.Equal(11, sent["batting_score_card"].Count());
                MatchBattingRecord opener = innings.batting_score_card[0];
                JToken sent_opener = sent["batting_score_card"][0];
                Assert.Equal(opener.player_id, (string)sent_opener["player_id"]);
                Assert.Equal(opener.runs_scored, (int)sent_opener["runs_scored"]);
                Assert.Equal(opener.balls_faced, (int)sent_opener["balls_faced"]);
                // The sent body names the boundary counts fours_hit and sixes_hit, where the
                // record calls them fours and sixes.
                Assert.Equal(opener.fours, (int)sent_opener["fours_hit"]);
                Assert.Equal(opener.sixes, (int)sent_opener["sixes_hit"]);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", redirect);
            game_server.Close();
            GameManager.instance = null;
        }
    }

    [Fact]
    public void ALevelChaseOnTheLastBallBecomesASixForTheChasers()
    {
        Host.Reset();
        try
        {
            // The away side chases with STAR batsmen, whom LOCAL bowlers get out on only about a
            // third of the wicket balls, so the chase reaches its last ball.
            Match match = buildMatch("STAR");
            MatchClient match_client = startMatch(match, "home", "BAT");
            // Once the chase starts, the target is raised to 10000 so the chase cannot be won
            // early and runs on to its second-last ball.
            Assert.True(Host.RunUntil(() => match.second_innings.started, 100000, 0.05f));
            match.first_innings.total_runs = 10000;
            Assert.True(Host.RunUntil(() => match.second_innings.total_balls == LocalMatchServer.MAX_BALLS - 1, 100000, 0.05f));

            // Setting the target to the current score leaves the chase level before its last ball,
            // so that ball decides the match.
            match.first_innings.total_runs = match.second_innings.total_runs;
            Assert.True(Host.RunUntil(() => matchEnded(match_client), 100000, 0.05f));

            MatchEvent last_ball = match_client.local_match_server.processed_match_events.Last(e => e.type == "RUN_EVENT" || e.type == "WICKET_EVENT");
            Assert.Equal("RUN_EVENT", last_ball.type);
            Assert.Equal(6, last_ball.runs_scored);
            // Both totals are edited on the shared Match object during play. The chasers must end
            // exactly six ahead of the edited target.
            Assert.Equal(match.first_innings.total_runs + 6, match.second_innings.total_runs);
            Assert.Equal(AWAY, match.winner_team_id);
        }
        finally
        {
            GameManager.instance = null;
        }
    }

    [Fact]
    public void AChaseFarBehindTheRateWeakensTheBatsmanWhosePressureThresholdItPasses()
    {
        // 2 an over against 12 required: a pressure of -10, past a threshold of -3 but within one of -20.
        Match match = buildMatch();
        // The home opener h0 faces a8, one of the away bowlers, with fresh records and a new
        // engine each time. Only the pressure threshold differs between the two calls.
        PlayerData batsman = match.home_team_players[0];
        float[] wicket_chances = new float[2];
        int[] thresholds = { -3, -20 };
        for (int i = 0; i < 2; i++)
        {
            batsman.player_abilities.batting.pressure_threshold = thresholds[i];
            wicket_chances[i] = new LocalMatchEngine().getWicketProbability(batsman, new MatchBattingRecord(), match.away_team_players[8],
                new MatchBowlingRecord(), false, 60, 0, 2, 12);
        }
        // Passing the threshold must raise the wicket chance: -10 is below -3 but above -20.
        Assert.True(wicket_chances[0] > wicket_chances[1]);
    }

    [Fact]
    public void WhileTheHomeSideBowlsTheTacticsPageShowsTheBowlersBowlingAbilities()
    {
        Host.Reset();
        Match match = buildMatch();
        // The away side bats first and h7 is marked as currently bowling, so the page renders the
        // home bowler's view.
        match.first_innings.batting_team_id = AWAY;
        match.first_innings.bowling_score_card.Add(new MatchBowlingRecord { player_id = "h7", currently_bowling = true });
        // Each ability gets a different value, so the assertion below can tell which label was
        // paired with which number.
        match.home_team_players[7].player_abilities.bowling = new BowlingAbilitiesData
        {
            attack_vs_rhb = 5100, attack_vs_lhb = 5200, defence_vs_rhb = 5300, defence_vs_lhb = 5400, pressure_threshold = -2
        };
        // The tactics page's parts that the bowler's view fills.
        Transform page = new GameObject("TacticsPanel").transform;
        TacticsPageController tactics = page.gameObject.AddComponent<TacticsPageController>();
        Scenes.add<Button>(page, "Header/OkayButton");
        Scenes.add<Slider>(page, "Header/PressurePanel/Slider");
        Scenes.add<LayoutElement>(page, "Players");
        Scenes.add<LayoutElement>(page, "NextPlayers");
        Scenes.add<Text>(page, "NextPlayers/Heading");
        Scenes.node(page, "NextPlayers/Bowler");
        Scenes.node(page, "NextPlayers/Container/Scroll View/Viewport/Content");
        foreach (string batsman in new string[] { "Players/Batsman1", "Players/Batsman2" })
        {
            Scenes.add<Slider>(page, batsman + "/PlayerAggPanel/Slider");
            Scenes.add<Button>(page, batsman + "/PlayerAggPanel/SFToggle/Background/Button");
        }
        foreach (string part in new string[] { "SettleCircle", "ConfCircle", "ConfText", "SettleText", "SFText" })
        {
            Scenes.node(page, "Players/Batsman1/PlayerAggPanel/" + part);
        }
        // Both card kinds are built under the attributes panel. Six stat slots exist, though only
        // the first five are checked.
        Transform attributes = Scenes.node(page, "Players/Batsman1/PlayerAttribPanel");
        SquadTests.starPlayerCard(attributes, "StarPlayerCard");
        SquadTests.starPlayerCard(attributes, "LocalPlayerCard");
        for (int i = 1; i <= 6; i++)
        {
            Scenes.add<Text>(attributes, "PlayerStats/StatsBox/SS" + i + "/Name");
            Scenes.add<Text>(attributes, "PlayerStats/StatsBox/SS" + i + "/Stat");
        }

        // A GameManager is installed only for the render call and cleared right after it.
        GameManager.instance = new GameManager();
        try
        {
            tactics.renderTacticsPanel(match);
        }
        finally
        {
            GameManager.instance = null;
        }

        Transform stats = attributes.Find("PlayerStats/StatsBox");
        // The five filled slots show attack against right- and left-handers, then defence against
        // each, then the pressure threshold, for example "ATK R 5100".
        Assert.Equal(new[] { "ATK R 5100", "ATK L 5200", "DEF R 5300", "DEF L 5400", "PRE -2" }, Enumerable.Range(1, 5).Select(i =>
            stats.Find("SS" + i + "/Name").GetComponent<Text>().text + " " + stats.Find("SS" + i + "/Stat").GetComponent<Text>().text));
    }

    [Fact]
    public void ATutorialMatchPlaysItsScriptedFirstInnings()
    {
        try
        {
            // Each tutorial step, 1 to 3, gets its own reset and a fresh match.
            for (int ftue_match_step = 1; ftue_match_step <= 3; ftue_match_step++)
            {
                Host.Reset();
                Match match = buildMatch();
                // In the tutorials the opponent wins the toss and bats (MatchUIController.tossResult).
                startMatch(match, "away", "BAT", ftue_match_step);
                // The loop stops once the second innings starts, by which point the scripted first
                // innings has finished.
                Assert.True(Host.RunUntil(() => match.second_innings.started, 1000, 0.05f));

                Assert.Equal(AWAY, match.first_innings.batting_team_id);
                // Total, balls and wickets must each equal the value MatchInningsData gives for
                // that step.
                Assert.Equal(MatchInningsData.getMatchTotal(ftue_match_step), match.first_innings.total_runs);
                Assert.Equal(MatchInningsData.getMatchBalls(ftue_match_step), match.first_innings.total_balls);
                Assert.Equal(MatchInningsData.getMatchWickets(ftue_match_step), match.first_innings.total_wickets);
            }
        }
        finally
        {
            GameManager.instance = null;
        }
    }
}
