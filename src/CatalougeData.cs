/*
 * Parses the name catalogue from JSON: team name prefix and suffix lists, user names, names and
 * cities.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CatalougeData : _ResponseDataModel
{
    public TeamsName team_names;
    public List<string> user_names;
    public List<string> name;
    public List<City> cities;

    public static CatalougeData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<CatalougeData>(json_string);
    }
}
