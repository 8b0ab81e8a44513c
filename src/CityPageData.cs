/*
 * Parses a city page: match day entries, both teams and their city names, both win counts against
 * a maximum, the next tier, milestone values with their rewards, and user rewards for each rank
 * range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CityPageData : _ResponseDataModel
{
    public List<MatchDayData> match_day_data;
    public QuickMatchTeam team_data;
    public QuickMatchTeam opponent_team_data;
    public int next_tier;
    public int team_wins;
    public int opponent_wins;
    public int maximum_wins;
    public string team_city_name;
    public string opponent_city_name;
    public List<RewardData> milestone_rewards;
    public List<CityUserReward> city_users_rewards;
    public List<int> milestones;

    public static CityPageData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<CityPageData>(json_string);
    }
}
