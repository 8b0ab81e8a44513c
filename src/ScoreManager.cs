using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The match of the arena scene: the user's side (home) chases the away side's first innings over
/// 20 overs. The scene gives the match (match_data) and the first innings over by over; Awake sets
/// the target from them and starts the chase. FTUESimulationScript plays the chase ball by ball on
/// this state and BattingControlls the balls of an interrupt; ScoreBarAnim and BgUIManager show it.
/// </summary>
public class ScoreManager : BaseController
{
    private const int max_balls = 120;

    public MatchViewPage match_data;
    public LocalSimulationMatchEngine match_engine = new LocalSimulationMatchEngine();
    public Sprite home_team_logo, away_team_logo;

    [Space(20)]
    // The away side's first innings, one entry per over.
    public int[] first_innings_runs_by_over = new int[20];
    public int[] first_innings_wickets_by_over = new int[20];
    public int first_innings_total_runs, first_innings_wickets;
    /// <summary>
    /// The score the chase has to pass.
    /// </summary>
    public int first_innings_total;

    [Space(20)]
    public MatchInning current_innings, second_innings;
    public MatchBattingRecord on_strike_batting_record, off_strike_batting_record;
    public MatchBowlingRecord bowling_record;
    /// <summary>
    /// The away side's bowler for each over of the chase, overs numbered from 0.
    /// </summary>
    public List<BowlingPosition> away_bowlers_by_over;
    // ball_of_second_innings: the ball being bowled, counted from 1.
    public int ball_of_second_innings, balls_remainning = max_balls;
    public int second_innings_current_runs, second_innings_wickets;
    public int run_on_current_ball;
    public bool is_second_innings_over;

    [Space(20)]
    // The three balls the user plays in an interrupt (BattingControlls).
    public int[] interrupt_runs_scored = new int[3];
    public int interrupt_total, interrupt_number_for_tracker;

    /// <summary>
    /// Runs before any Start of the scene, so FTUESimulationScript and ScoreBarAnim find the target
    /// and the chase ready.
    /// </summary>
    void Awake()
    {
        first_innings_total_runs = first_innings_runs_by_over.Sum();
        first_innings_wickets = first_innings_wickets_by_over.Sum();
        first_innings_total = first_innings_total_runs;
        match_data.match.first_innings.total_runs = first_innings_total_runs;
        match_data.match.first_innings.total_wickets = first_innings_wickets;
        secondInningsData();
    }

    /// <summary>
    /// Starts the chase from its first ball: the second innings with the home side batting, the
    /// first two of the batting order in with the first on strike, the bowler of over 0 from the
    /// away side's bowling order.
    /// </summary>
    public void secondInningsData()
    {
        Match match = match_data.match;
        second_innings = match.second_innings;
        second_innings.number = 2;
        match.initializeMatch(second_innings, true);
        second_innings.batting_score_card[0].setAsPlaying();
        second_innings.batting_score_card[0].is_on_strike = true;
        second_innings.batting_score_card[1].setAsPlaying();
        current_innings = second_innings;

        ball_of_second_innings = 1;
        balls_remainning = max_balls;
        second_innings_current_runs = 0;
        second_innings_wickets = 0;
        is_second_innings_over = false;

        away_bowlers_by_over = match.away_team_match_order.bowling_order;
        setCurrentBowler(currentOver(true), away_bowlers_by_over, second_innings.bowling_score_card, false);

        on_strike_batting_record = match.getOnstrikeBatsmanBattingRecord();
        off_strike_batting_record = match.getOffstrikeBatsmanBattingRecord();
        bowling_record = match.getCurrentlyBowlingPlayersMatchBowlingRecords();
    }

    /// <summary>
    /// The over of the chase being bowled: from 0, as the arena's bowling order numbers its overs,
    /// or from 1, as MatchScene's orders do.
    /// </summary>
    public int currentOver(bool from_zero)
    {
        if (from_zero)
        {
            return (ball_of_second_innings - 1) / 6;
        }
        return (ball_of_second_innings - 1) / 6 + 1;
    }

    /// <summary>
    /// Marks the bowler the order names for the over, as MatchClient does in MatchScene. The order
    /// names the bowler of every over here, whichever side bowls.
    /// </summary>
    public void setCurrentBowler(int over, List<BowlingPosition> positions, List<MatchBowlingRecord> bowling_guys, bool is_user_bowling)
    {
        new MatchClient().setCurrentBowler(over, positions, bowling_guys);
    }

    public PlayerData returnPlayerByID(string player_id)
    {
        return match_data.match.returnPlayerByID(player_id);
    }

    public Sprite assignLogoAccordingToID(string team_id)
    {
        if (team_id == match_data.match.home_team_id)
        {
            return home_team_logo;
        }
        return away_team_logo;
    }

    /// <summary>
    /// Scores run_on_current_ball to the batsman on strike and to the bowler; the batsmen cross on
    /// an odd run. The caller counts the ball to the bowler and the runs to the innings.
    /// </summary>
    public void handleRunsOnBall()
    {
        on_strike_batting_record.runs_scored += run_on_current_ball;
        on_strike_batting_record.balls_faced++;
        bowling_record.runs_conceded += run_on_current_ball;
        if (run_on_current_ball == 0)
        {
            bowling_record.dots++;
        }
        else if (run_on_current_ball == 4)
        {
            on_strike_batting_record.fours++;
            bowling_record.fours_conceded++;
        }
        else if (run_on_current_ball == 6)
        {
            on_strike_batting_record.sixes++;
            bowling_record.sixes_conceded++;
        }
        if (run_on_current_ball % 2 != 0)
        {
            switchStrike(on_strike_batting_record, off_strike_batting_record);
        }
    }

    /// <summary>
    /// The batsmen change ends: the one off strike faces the next ball.
    /// </summary>
    public void switchStrike(MatchBattingRecord on_strike_record, MatchBattingRecord off_strike_record)
    {
        on_strike_record.is_on_strike = false;
        off_strike_record.is_on_strike = true;
        on_strike_batting_record = off_strike_record;
        off_strike_batting_record = on_strike_record;
    }

    /// <summary>
    /// The batsman leaves and the next in the card who has not batted comes in on strike.
    /// </summary>
    public void makeBatsmanOutAndCallNewPlayer(MatchBattingRecord out_batsman_record, List<MatchBattingRecord> batting_score_card)
    {
        out_batsman_record.currently_batting = false;
        out_batsman_record.is_on_strike = false;
        foreach (MatchBattingRecord batting_record in batting_score_card)
        {
            if (batting_record.yet_to_bat)
            {
                batting_record.setAsPlaying();
                batting_record.is_on_strike = true;
                return;
            }
        }
    }

    /// <summary>
    /// Puts the batsmen's and the bowler's records into that innings' score cards, in place of the
    /// entries of the same players.
    /// </summary>
    public void handleScoreCardData(MatchBattingRecord on_strike_record, MatchBattingRecord off_strike_record, MatchBowlingRecord bowler_record, bool is_first_innings)
    {
        MatchInning innings = is_first_innings ? match_data.match.first_innings : match_data.match.second_innings;
        foreach (MatchBattingRecord batting_record in new MatchBattingRecord[] { on_strike_record, off_strike_record })
        {
            int index = innings.batting_score_card.FindIndex(record => record.player_id == batting_record.player_id);
            if (index != -1)
            {
                innings.batting_score_card[index] = batting_record;
            }
        }
        int bowler_index = innings.bowling_score_card.FindIndex(record => record.player_id == bowler_record.player_id);
        if (bowler_index != -1)
        {
            innings.bowling_score_card[bowler_index] = bowler_record;
        }
    }

    /// <summary>
    /// Writes the chase's runs, wickets and balls bowled into the innings.
    /// </summary>
    public void setInningsData(MatchInning innings)
    {
        innings.total_runs = second_innings_current_runs;
        innings.total_wickets = second_innings_wickets;
        innings.total_balls = max_balls - balls_remainning;
    }

    /// <summary>
    /// Logs the score card: each batsman's runs(balls), each bowler's overs and runs/wickets.
    /// </summary>
    public void showScoreAndShit(List<MatchBattingRecord> batting_score_card, List<MatchBowlingRecord> bowling_score_card)
    {
        foreach (MatchBattingRecord batting_record in batting_score_card)
        {
            Debug.Log(batting_record.player_name + " " + batting_record.runs_scored + "(" + batting_record.balls_faced + ")");
        }
        foreach (MatchBowlingRecord bowler_record in bowling_score_card)
        {
            Debug.Log(bowler_record.player_name + " " + bowler_record.balls_bowled / 6 + "." + bowler_record.balls_bowled % 6 + " " + bowler_record.runs_conceded + "/" + bowler_record.wickets);
        }
    }

    /// <summary>
    /// Sends the finished match, its winner and both innings with their score cards, to the
    /// server.
    /// </summary>
    public void endLocalCaptModeMatch()
    {
        Match match = match_data.match;
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("match_id", match.id);
        request_data.addField("winner_team_id", match.winner_team_id);
        request_data.addField("first_innings", match.first_innings);
        request_data.addField("second_innings", match.second_innings);
        StartCoroutine(callURL(ApiHelper.endCaptainModeF5PoolMatch(), request_data));
    }
}
