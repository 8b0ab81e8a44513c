/*
 * Parses a city leaderboard: a list of user rows, the current user's own row, and a list of team
 * rows with points, wins and ties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class CityLeaderboardData : _ResponseDataModel
{
    public List<UsersLeaderboard> users_leaderboard_data;
    public UsersLeaderboard user_leaderboard_data;
    public List<Leaderboard> leaderboard_data;

    public static CityLeaderboardData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<CityLeaderboardData>(json_string);
    }
}

/// <summary>
/// One user row: rank, name, wins and logo URL.
/// </summary>
[Serializable]
public class UsersLeaderboard : _ResponseDataModel
{
    public int rank;
    public string name;
    public int wins;
    public string logo_url;
}

[Serializable]
public class Leaderboard : _ResponseDataModel
{
    public int rank;
    public string name;
    public int points;
    public int wins;
    public int ties;
}
