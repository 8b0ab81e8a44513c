/*
 * Parses a bowler's player id from JSON, along with the list of over numbers assigned to that
 * bowler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BowlingOrder : _ResponseDataModel
{
    public string player_id;
    public List<int> overs_assigned;

    public static BowlingOrder createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<BowlingOrder>(json_string);
    }
}
