using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// The arena chase (ScoreManager with LocalSimulationMatchEngine, as FTUESimulationScript plays it)
/// and the engine's other jobs.
[Collection("engine")]
public class ArenaTests
{
    /// <summary>
    /// The arena scene's ScoreManager: two sides of eleven equal players, the away side's five
    /// bowlers taking the 20 overs in turn, and its first innings runs_per_over in every over with
    /// one wicket in the first.
    /// </summary>
    static ScoreManager buildArena(int runs_per_over)
    {
        Match match = new Match { id = "m1", home_team_id = "home", away_team_id = "away", home_team_name = "Home", away_team_name = "Away" };
        match.home_team_players = new List<PlayerData>();
        match.away_team_players = new List<PlayerData>();
        match.home_team_match_order = new MatchOrder();
        match.away_team_match_order = new MatchOrder();
        match.first_innings = new MatchInning();
        match.second_innings = new MatchInning();
        for (int i = 1; i <= 11; i++)
        {
            match.home_team_players.Add(new PlayerData { id = "h" + i, name = "Home " + i, strength = 60, type = "LOCAL" });
            match.away_team_players.Add(new PlayerData { id = "a" + i, name = "Away " + i, strength = 60, type = "LOCAL", bowling_style = "Right arm fast" });
            match.home_team_match_order.batting_order.Add(BattingPosition.create(i, "h" + i));
        }
        for (int over = 0; over < 20; over++)
        {
            match.away_team_match_order.bowling_order.Add(BowlingPosition.create(over, "a" + (7 + over % 5)));
        }

        GameObject arena = new GameObject("ScoreManager");
        arena.SetActive(false);
        ScoreManager score_manager = arena.AddComponent<ScoreManager>();
        score_manager.match_data = new MatchViewPage { match = match };
        for (int over = 0; over < 20; over++)
        {
            score_manager.first_innings_runs_by_over[over] = runs_per_over;
        }
        score_manager.first_innings_wickets_by_over[0] = 1;
        arena.SetActive(true);
        return score_manager;
    }

    /// <summary>
    /// Plays the chase ball by ball as FTUESimulationScript.playMatchBalls does, without its
    /// scoreboard, and ends it as onMatchWin / onMatchLoss do (the result is not sent); true for a
    /// win. A run ball is scored through handleRunsOnBall, as BattingControlls scores its balls.
    /// </summary>
    static bool playChase(ScoreManager score_manager)
    {
        Match match = score_manager.match_data.match;
        int runs_on_previous_ball = -1;
        while (true)
        {
            score_manager.current_innings = score_manager.ball_of_second_innings == 0 ? match.getCurrentInnings() : score_manager.second_innings;
            score_manager.on_strike_batting_record = match.getOnstrikeBatsmanBattingRecord();
            score_manager.off_strike_batting_record = match.getOffstrikeBatsmanBattingRecord();
            if (score_manager.currentOver(true) != 0 && score_manager.ball_of_second_innings % 6 == 1)
            {
                score_manager.setCurrentBowler(score_manager.currentOver(true), score_manager.away_bowlers_by_over, match.second_innings.bowling_score_card, false);
                Assert.Equal(score_manager.away_bowlers_by_over[score_manager.currentOver(true)].player_id, match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id);
            }
            score_manager.bowling_record = match.getCurrentlyBowlingPlayersMatchBowlingRecords();

            if (score_manager.ball_of_second_innings <= 120 && score_manager.second_innings_current_runs <= score_manager.first_innings_total)
            {
                // Each ball seeds a new System.Random from the clock; without a pause the balls of
                // this loop would all draw the same.
                Thread.Sleep(2);
                int run = score_manager.match_engine.runScoredPerBallForArena(runs_on_previous_ball, score_manager.ball_of_second_innings, false,
                    score_manager.on_strike_batting_record.ability - score_manager.bowling_record.ability, 0, 0, 0, 10, false, false, false);
                runs_on_previous_ball = run;
                score_manager.bowling_record.balls_bowled++;
                score_manager.balls_remainning--;
                MatchBattingRecord striker = score_manager.on_strike_batting_record;
                if (run == 7)
                {
                    score_manager.second_innings_wickets++;
                    score_manager.bowling_record.wickets++;
                    if (score_manager.second_innings_wickets < 10)
                    {
                        score_manager.makeBatsmanOutAndCallNewPlayer(striker, match.second_innings.batting_score_card);
                        score_manager.on_strike_batting_record = match.getOnstrikeBatsmanBattingRecord();
                        Assert.False(striker.currently_batting);
                        Assert.Equal(0, score_manager.on_strike_batting_record.balls_faced);
                    }
                    else
                    {
                        striker.is_on_strike = false;
                        striker.currently_batting = false;
                    }
                }
                else
                {
                    score_manager.run_on_current_ball = run;
                    score_manager.handleRunsOnBall();
                    score_manager.second_innings_current_runs += run;
                    Assert.Equal(run % 2 != 0, match.getOnstrikeBatsmanBattingRecord() != striker);
                }
                score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);
            }

            bool won = score_manager.second_innings_current_runs > score_manager.first_innings_total;
            if (score_manager.balls_remainning == 0 || score_manager.second_innings_wickets == 10 || won)
            {
                score_manager.setInningsData(score_manager.current_innings);
                match.winner_team_id = won ? match.home_team_id : match.away_team_id;
                return won;
            }
            score_manager.ball_of_second_innings++;
        }
    }

    /// <summary>
    /// The innings and its score cards agree with the chase's counters.
    /// </summary>
    static void assertScoreCards(ScoreManager score_manager)
    {
        MatchInning innings = score_manager.match_data.match.second_innings;
        Assert.Same(innings, score_manager.current_innings);
        Assert.Equal(score_manager.second_innings_current_runs, innings.total_runs);
        Assert.Equal(innings.total_runs, innings.batting_score_card.Sum(record => record.runs_scored));
        Assert.Equal(innings.total_runs, innings.bowling_score_card.Sum(record => record.runs_conceded));
        Assert.Equal(score_manager.second_innings_wickets, innings.total_wickets);
        Assert.Equal(innings.total_wickets, innings.bowling_score_card.Sum(record => record.wickets));
        Assert.Equal(innings.total_wickets, innings.batting_score_card.Count(record => !record.yet_to_bat && !record.currently_batting));
        Assert.Equal(120 - score_manager.balls_remainning, innings.total_balls);
        Assert.Equal(innings.total_balls, innings.bowling_score_card.Sum(record => record.balls_bowled));
    }

    [Fact]
    public void ChaseIsWonOnTheBallThatPassesTheTarget()
    {
        Host.Reset();
        ScoreManager score_manager = buildArena(1);

        Assert.Equal(20, score_manager.first_innings_total);
        Assert.Equal(1, score_manager.first_innings_wickets);
        Assert.Equal(20, score_manager.match_data.match.first_innings.total_runs);
        Assert.Equal("a7", score_manager.bowling_record.player_id);

        Assert.True(playChase(score_manager));
        Assert.InRange(score_manager.second_innings_current_runs, 21, 26);
        Assert.True(score_manager.balls_remainning > 0);
        Assert.Equal("home", score_manager.match_data.match.winner_team_id);
        assertScoreCards(score_manager);
    }

    [Fact]
    public void ChaseOfAnOutOfReachTargetEndsAtItsLastBallOrTenthWicket()
    {
        Host.Reset();
        ScoreManager score_manager = buildArena(20);

        Assert.False(playChase(score_manager));
        Assert.True(score_manager.balls_remainning == 0 || score_manager.second_innings_wickets == 10);
        Assert.True(score_manager.balls_remainning >= 0);
        Assert.Equal("away", score_manager.match_data.match.winner_team_id);
        assertScoreCards(score_manager);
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
        for (int i = 0; i < 10; i++)
        {
            Assert.Equal(4, engine.runPerball("tutorial_match_1", 0, false, 0, 0, 0, 1f, 1f, 0, 10, -1));
            Assert.Contains(engine.runPerball("tutorial_match_1", 27, false, 0, 40, 2, 1f, 1f, 0, 10, -1), new[] { 4, 6 });
        }
    }

    [Fact]
    public void RunScoredPerBallPlaysTheScriptAndSavesTheUsersWickets()
    {
        int[] script = new int[] { 1, 0, 4, 2, 0, 1, 2, 2, 0, 1, 4, 0, 6, 7, 1, 1, 0, 4, 1, 2, 0, 0, 6, 1, 2, 7, 0, 1, 2, 4 };
        LocalSimulationMatchEngine engine = new LocalSimulationMatchEngine();
        LocalSimulationMatchEngine winning_engine = new LocalSimulationMatchEngine();
        for (int ball = 0; ball < 30; ball++)
        {
            Assert.Equal(script[ball], engine.runScoredPerball(-1, "F5", ball, false, 0, 0, 0, 1f, 1f, 0, 10, -1, new MatchBattingRecord(),
                false, false, null, null, false, false, true));
            Assert.Equal(script[ball] == 7 ? 2 : script[ball], winning_engine.runScoredPerball(-1, "F5", ball, false, 0, 0, 0, 1f, 1f, 0, 10, -1, new MatchBattingRecord(),
                false, false, null, null, true, true, true));
        }
    }
}
