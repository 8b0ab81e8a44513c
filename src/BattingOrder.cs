/*
 * Parses one batting-order entry from JSON with Unity's JsonUtility: a player id and that player's
 * position.
 */
using System;
using UnityEngine;

[Serializable]
public class BattingOrder : _ResponseDataModel
{
    public string player_id; //id of the player
    public int position;


    public static BattingOrder createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<BattingOrder>(json_string);
    }
}
