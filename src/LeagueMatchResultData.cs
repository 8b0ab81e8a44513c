using System;

/// <summary>
/// Result of a league match as the universal popup shows it.
/// </summary>
[Serializable]
public class LeagueMatchResultData
{
    public bool is_winner;
    public string home_team_name;
    public string away_team_name;
    public string home_team_performance;
    public string away_team_performance;
    public string win_loss_text;
}
