/*
 * Parses a quick match response that wraps a full Match.
 */
using System;
using UnityEngine;

[Serializable]
public class QuickMatchData : _ResponseDataModel
{
    public Match match;
    public static QuickMatchData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<QuickMatchData>(json_string);
    }
}
