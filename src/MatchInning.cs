using System;
using System.Collections.Generic;

/// <summary>
/// One innings of a match: who bats, both score cards and the running totals.
/// </summary>
[Serializable]
public class MatchInning
{
    public int number;
    public bool started;
    public string batting_team_id;
    public string batting_team_name;
    public bool is_home_team;
    public List<MatchBattingRecord> batting_score_card = new List<MatchBattingRecord>();
    public List<MatchBowlingRecord> bowling_score_card = new List<MatchBowlingRecord>();
    public int total_runs;
    public int total_balls;
    public int total_wickets;
}
