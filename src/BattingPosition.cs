/*
 * Pairs a batting slot with a player id and an optional loaded PlayerData. create builds it in
 * code, and encodeToJSON writes it out as JSON.
 */
using System;
using UnityEngine;

[Serializable]
public class BattingPosition
{
    public int position;
    public string player_id;
    public PlayerData player;

    public static BattingPosition create(int position, string player_id)
    {
        BattingPosition battingPosition = new BattingPosition();
        battingPosition.position = position;
        battingPosition.player_id = player_id;
        return battingPosition;
    }

    /// <summary>
    /// Clearing player changes this instance too, so the PlayerData reference is gone after
    /// encoding, not only left out of the output.
    /// </summary>
    public string encodeToJSON()
    {
        this.player = null;//Because the player variable cannoit be parsed hence avoiding it's serialisation
        return JsonUtility.ToJson(this);
    }
}
