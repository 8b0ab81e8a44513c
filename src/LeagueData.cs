/*
 * Parses a league table as a list of LeagueRowData rows, together with whether the user has joined
 * and, if not, the reason. Each row holds a team's position, wins, losses, ties, points, run rate
 * and last position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LeagueData : _ResponseDataModel
{
    public List<LeagueRowData> league_rows_data;
    public bool league_joined_yet = false;
    public string league_not_joined_reason = null;
    /// <summary>
    /// A directly constructed LeagueData starts with 7 as relgation_number and 3 as
    /// promotion_number.
    /// </summary>
    public int relgation_number = 7;
    public int promotion_number = 3;
    public static LeagueData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<LeagueData>(json_string);
    }
}

[Serializable]
public class LeagueRowData : _ResponseDataModel
{
    public string id;
    public string position;
    public string team_name;
    public string team;
    public int matches_played;
    public int wins;
    public int loss;
    public int ties;
    public int points;
    public float run_rate;
    public int last_position;
    public static LeagueRowData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<LeagueRowData>(json_string);
    }
}
