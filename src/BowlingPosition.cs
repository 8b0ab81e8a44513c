/*
 * Ties one bowler to an over number and keeps that bowler's running figures. create builds it in
 * code, and encodeToJSON serialises it without the PlayerData reference.
 */
using System;
using UnityEngine;

[Serializable]
public class BowlingPosition
{
    public int over;
    public string player_id;
    public int balls_bowled;
    public int player_state;
    public int wickets_taken;
    public int overs_delivered;
    public int runs_given;
    public string bowling_style;
    public bool intro_animation;
    public float aggression_level = 1f;
    public int dot_balls_bowled;
    public int fours_conceded;
    public int sixes_conceded;
    public PlayerData player;

    public static BowlingPosition create(int over_number, string player_id, PlayerData player = null)
    {
        BowlingPosition bowling_position = new BowlingPosition();
        bowling_position.over = over_number;
        bowling_position.player_id = player_id;
        bowling_position.player = player;
        return bowling_position;
    }

    /// <summary>
    /// Setting player to null before ToJson drops the reference from this object as well as from
    /// the JSON, so callers that still need the player must keep it elsewhere.
    /// </summary>
    public string encodeToJSON()
    {
        this.player = null;
        return JsonUtility.ToJson(this);
    }
}
