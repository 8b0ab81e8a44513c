/*
 * Parses the current user's profile: ids, names, coins, net worth, finance, club logo, city and
 * MRP level progress.
 */
using System;

using UnityEngine;

[Serializable]
public class CurrentUserData : _ResponseDataModel
{
    public string user_id = "";
    public string team_id = "";
    public string team_name = "";
    /// <summary>
    /// The numeric fields start at -1 and mrp_data starts as a new MRPData, so a fresh object never
    /// holds a null mrp_data.
    /// </summary>
    public int availaible_hitcoins = -1;
    public int net_worth = -1;
    public string user_name = "";
    public long finance = -1;
    public string club_logo_url = "";
    public string city_name = "";
    public bool show_league_join_ftue;
    public MRPData mrp_data = new MRPData();

    public static CurrentUserData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<CurrentUserData>(json_string);
    }
}
