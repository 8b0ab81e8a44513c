using System;
using UnityEngine;

/// <summary>
/// Reply of matches/quickMatchData/&lt;id&gt;: the match to be played in MatchScene.
/// </summary>
[Serializable]
public class MatchViewPage : _ResponseDataModel
{
    public Match match;
    public static MatchViewPage createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<MatchViewPage>(json_string);
    }
}
