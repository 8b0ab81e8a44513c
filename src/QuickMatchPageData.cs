using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quick match page reply: the bot team ladder, the user's kits, and the user's star players and
/// squad strength.
/// </summary>
[Serializable]
public class QuickMatchPageData : _ResponseDataModel
{
    public List<Team> bot_teams;
    public bool all_bot_teams_conquered;
    public List<ChestData> chest_data;
    public List<PlayerData> home_team_star_players;
    public int home_team_ability;

    public static QuickMatchPageData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<QuickMatchPageData>(json_string);
    }
}
