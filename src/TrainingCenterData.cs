/*
 * Parses training center state: the player in training, the idle flag, the time and coins needed,
 * the bar fill, the collect flag, the available players and the slots.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TrainingCenterData : _ResponseDataModel
{

    public PlayerData player_in_training;
    public bool is_in_idle_state = true;
    public int time_left;
    public int hitcoins_required;
    public float bar_fill;
    public bool ready_to_collect;
    public List<PlayerData> players_data;
    public List<SlotsData> slots;
    public static TrainingCenterData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<TrainingCenterData>(json_string);
    }

}
