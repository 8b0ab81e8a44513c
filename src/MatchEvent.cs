using System;

/// <summary>
/// One step of a match as LocalMatchServer emits it: the toss, an innings or over starting, a
/// ball (run, wicket or extra), a new batsman, an innings or the match ending. Only the fields of
/// its type are filled; the score and bowling records are the live ones of the current innings.
/// </summary>
[Serializable]
public class MatchEvent
{
    public string type;
    /// <summary>
    /// The server's id of the event; matches/getNextEvent is asked for the event after it.
    /// </summary>
    public long id;
    public long time;
    public int inning_number;
    public MatchBattingRecord onstrike_record;
    public MatchBattingRecord offstrike_record;
    public MatchBowlingRecord bowling_record;

    //COIN_TOSS_EVENT
    public string home_captains_name;
    public string away_captains_name;
    public string toss_winner;
    public string toss_winner_team;
    public string toss_winner_selection;

    //PRE_INNINGS_EVENT
    public string batting_team;
    public string on_strike_batsman;
    public string off_strike_batsman;

    //PRE_OVER_EVENT
    public string bowler;
    public int over_no;

    /// <summary>
    /// Seconds the event is shown for; the server shortens it for over and new batsman events and
    /// lengthens it for wickets and boundaries.
    /// </summary>
    public float duration = LocalMatchServer.TIME_FOR_EACH_RUN_EVENT;

    //RUN_EVENT, WICKET_EVENT, EXTRA_RUNS_EVENT
    public string batsman;
    public string wicket_type;
    public string fielder;
    public int runs_scored;
    public string extra_run_event_type;

    //POST_INNINGS_EVENT
    public int total_runs;
    public int total_balls_bowled;
    public int total_wickets;

    //NEW_BATSMAN_EVENT
    public string next_batsman_id;

    //END_MATCH_EVENT
    public string winner;
    public string description;
}
