/*
 * Parses a list of features, each with a title, type, description and unlocked flag. The list
 * starts empty, and a single entry can also be parsed on its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LockedFeaturesData : _ResponseDataModel
{
    public List<LockedFeatures> unlocked_features = new List<LockedFeatures>();
    public static LockedFeaturesData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<LockedFeaturesData>(json_string);
    }
}

[Serializable]
public class LockedFeatures : _ResponseDataModel
{
    public string title = "";
    public string type;
    public string description = "";
    public bool unlocked;

    public static LockedFeatures createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<LockedFeatures>(json_string);
    }
}
