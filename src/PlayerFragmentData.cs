using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recruit page reply: the players the user is collecting fragments of.
/// </summary>
[Serializable]
public class PlayerFragmentData
{
    public List<PlayerFragment> player_fragments;

    public static PlayerFragmentData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<PlayerFragmentData>(json_string);
    }
}
