using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Team profile reply: the user and team, league standing and the star players' performances.
/// </summary>
[Serializable]
public class ProfileData : _ResponseDataModel
{
    public string user_name;
    public string team_name;
    public string city_name;
    public string logo_url;
    /// <summary>
    /// 1 when the team is run by the server.
    /// </summary>
    public int is_bot;
    public int team_strength;
    public int league_position;
    public int league_wins;
    public int total_star_players;
    public List<PlayerPerformanceData> players_data;

    public static ProfileData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<ProfileData>(json_string);
    }
}
