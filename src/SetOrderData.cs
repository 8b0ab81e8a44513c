using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Set order reply: the user's squad and saved batting and bowling orders, and the opponent's
/// squad and orders when they are known.
/// </summary>
[Serializable]
public class SetOrderData : _ResponseDataModel
{
    public string team;
    public string type;
    public string toss;
    public int powerplay_over;
    public List<PlayerData> players_data;
    /// <summary>
    /// Player ids in batting order.
    /// </summary>
    public List<string> batting_order;
    /// <summary>
    /// Player ids in bowling order, one per over.
    /// </summary>
    public List<string> bowling_order;
    public List<PlayerData> opponent_players_data;
    public List<string> opponent_batting_order;
    public List<string> opponent_bowling_order;

    public static SetOrderData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<SetOrderData>(json_string);
    }
}
