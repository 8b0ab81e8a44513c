/*
 * Parses the dashboard data: user, chests, current match, league rank and membership, popup,
 * currency packages, tutorial step and training center. ChestData, UserData and MRPData are its
 * nested parts, and ChestData and UserData can also be parsed on their own.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class DashboardData : _ResponseDataModel
{
    public UserData user_data;
    public List<ChestData> chest_data;
    public MatchData match;
    public int league_rank;
    public bool is_in_league;
    public string club_logo_url;
    public UniversalPopupData universal_popup_data;
    public List<HardCurrency> hard_currency_package;
    public int tutorial_step;
    public TrainingCenterData training_center_data;

    public static DashboardData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<DashboardData>(json_string);
    }
}

[Serializable]
public class ChestData : _ResponseDataModel
{
    public string chest_id;
    public bool ready_to_collect;
    public bool ready_to_start_timer;
    public int hitcoins_needed_to_unlock;
    public int chest_maximum_time = 14400; //default 4 hrs converted to seconds 
    public int time_left_to_collect = -1;
    public int slot;
    public bool chest_seen;

    public static ChestData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<ChestData>(json_string);
    }
}

/// <summary>
/// The basic identity of the user and the user's team, which can be parsed on its own.
/// </summary>
[Serializable]
public class UserData : _ResponseDataModel
{
    public string user_id;
    public string team_id;
    public string user_name;
    public string team_name;
    public string city_name;
    public static UserData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<UserData>(json_string);
    }
}

/// <summary>
/// Level progress: current points, current level and the points needed for the next level, each
/// starting at -1 so a real zero stays distinct.
/// </summary>
[Serializable]
public class MRPData : _ResponseDataModel
{
    public int current_points = -1;
    public int current_level = -1;
    public int next_level_points = -1;
}
