using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World tour reply: the user's own team and the countries (campaigns) to tour.
/// </summary>
[Serializable]
public class WorldTourData
{
    public WorldTourTeam home_team;
    public List<WorldTourCountry> campaigns;

    public static WorldTourData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<WorldTourData>(json_string);
    }
}
