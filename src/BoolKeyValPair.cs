/*
 * A string key with a bool value, parsed from JSON. BundleData copies these into a Bundle.
 */
using System;
using UnityEngine;

[Serializable]
public class BoolKeyValPair : _DataModel
{
    public string key;
    public bool value;

    public static BoolKeyValPair createFromJSON(string jsonstring)
    {
        return JsonUtility.FromJson<BoolKeyValPair>(jsonstring);
    }
}
