using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Match summary reply: the match, the top batsmen and bowlers of each side, and the user's kits.
/// </summary>
[Serializable]
public class MatchSummaryData : _ResponseDataModel
{
    public Match match;
    /// <summary>
    /// One entry per side, the home team's first (MatchSummaryController puts them in batting
    /// order).
    /// </summary>
    public List<InningsSummaryData> match_summary_data;
    public List<ChestData> chest_data;

    public static MatchSummaryData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<MatchSummaryData>(json_string);
    }
}

/// <summary>
/// The two top batsmen and two top bowlers of one side.
/// </summary>
[Serializable]
public class InningsSummaryData
{
    public List<BattingScoreCard> batsman;
    public List<BowlingScoreCard> bowlers;
}
