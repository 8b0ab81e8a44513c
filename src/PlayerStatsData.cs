using System;
using UnityEngine;

/// <summary>
/// A player's career batting and bowling figures.
/// </summary>
[Serializable]
public class PlayerStatsData
{
    public int matches;
    public int bat_innings;
    public int runs_scored;
    public int balls_faced;
    public int not_out;
    public int best_batting;
    /// <summary>
    /// 0 when the best score was not out, which adds the "*".
    /// </summary>
    public int out_in_best_batting;
    public int century;
    public int fifty;
    public int wickets;
    public int balls_bowled;
    public int runs_conceded;
    public int best_wickets;
    public int runs_conceded_with_best_wickets;
    public int four_wicket_haul;

    public static PlayerStatsData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<PlayerStatsData>(json_string);
    }
}
