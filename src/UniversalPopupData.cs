using System;

/// <summary>
/// The dashboard's one-off popup; type picks the layout ("GENERIC", "LEAGUE_MATCH_RESULT",
/// "LEVEL_UP", "RATE_US") and id marks it as seen.
/// </summary>
[Serializable]
public class UniversalPopupData
{
    public string id;
    public string type;
    public RewardData rewards;
    public LeagueMatchResultData league_match_data;
    public int finance;
    public int hard_currency;
}
