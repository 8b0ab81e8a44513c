using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Squad page reply: the user's players and the star players still locked.
/// </summary>
[Serializable]
public class PlayerPageData : _ResponseDataModel
{
    public List<PlayerData> players_data;
    public List<PlayerData> locked_star_players_data;

    public static PlayerPageData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<PlayerPageData>(json_string);
    }
}
