using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scorecard reply of a finished match: both innings' batting and bowling cards, the fixture, and
/// the two cities whose colours the scorecard uses.
/// </summary>
[Serializable]
public class InningsData
{
    public MatchData match_data;
    public string home_team_city;
    public string away_team_city;
    public List<BattingScoreCard> first_batting_scorecard;
    public List<BowlingScoreCard> first_bowling_scorecard;
    public List<BattingScoreCard> second_batting_scorecard;
    public List<BowlingScoreCard> second_bowling_scorecard;

    public static InningsData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<InningsData>(json_string);
    }
}
