using System;
using UnityEngine;

/// <summary>
/// matches/endQuickMatch reply: what the match earned.
/// </summary>
[Serializable]
public class EndQuickMatchData : _ResponseDataModel
{
    public MatchRewardsData rewards;
    public static EndQuickMatchData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<EndQuickMatchData>(json_string);
    }
}
