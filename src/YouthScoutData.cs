using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Youth scout page reply: the user's scout jerseys.
/// </summary>
[Serializable]
public class YouthScoutData : _ResponseDataModel
{
    public List<FragmentData> scout_page_data;

    public static YouthScoutData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<YouthScoutData>(json_string);
    }
}
