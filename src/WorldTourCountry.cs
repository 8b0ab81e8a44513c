using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One world tour country: its flag, whether it is the active one, progress and the opponents on
/// its map.
/// </summary>
[Serializable]
public class WorldTourCountry
{
    public string name;
    public string logo_url;
    public bool is_active;
    public int current_progress;
    public int max_progress;
    public List<WorldTourTeam> opponents;

    public static WorldTourCountry createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<WorldTourCountry>(json_string);
    }
}
