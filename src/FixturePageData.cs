/*
 * Parses the fixture page as three MatchData lists: live, previous and upcoming matches. MatchData
 * describes one match's teams, status, timing, players and result, and keeps each side's score in
 * a nested TeamData. All three types can also be parsed from JSON on their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FixturePageData : _ResponseDataModel
{
    public List<MatchData> live_matches_data;
    public List<MatchData> previous_matches_data;
    public List<MatchData> upcoming_matches_data;
    public static FixturePageData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<FixturePageData>(json_string);
    }
}

[Serializable]
public class MatchData : _ResponseDataModel
{
    public string id = "";
    public string home_team_id;
    public string away_team_id;
    public string home_team_name;
    public bool can_set_lineup;
    public bool can_start_match;
    /// <summary>
    /// A directly constructed MatchData gets the LEAGUE match type.
    /// </summary>
    public string match_type = "LEAGUE";
    public string away_team_name;
    public string match_status;
    public bool is_f5_captain_mode_match;
    public int time_left_to_start = -1;
    public int match_start_time = -1;
    public string first_batting_team;
    public string winner_team_id;
    public List<PlayerData> home_team_players;
    public List<PlayerData> away_team_players;
    public string home_team_logo_url;
    public string away_team_logo_url;
    public TeamData home_team;
    public TeamData away_team;
    public string winner_id;

    public static MatchData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<MatchData>(json_string);
    }
}

[Serializable]
public class TeamData : _ResponseDataModel
{
    public string name = "";
    /// <summary>
    /// balls_faced, total and wickets start at -1, so an unset score stays distinct from zero runs
    /// or zero wickets.
    /// </summary>
    public int balls_faced = -1;
    public int total = -1;
    public int wickets = -1;
    public string city_name = "";
    public string id;
    public string performance;

    public static TeamData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<TeamData>(json_string);
    }
}
