/*
 * A string key with a string value, parsed from JSON. BundleData copies these into a Bundle.
 */
using System;
using UnityEngine;

[Serializable]
public class StringKeyValPair : _DataModel
{
    public string key;
    public string value;

    public static StringKeyValPair createFromJSON(string jsonstring)
    {
        return JsonUtility.FromJson<StringKeyValPair>(jsonstring);
    }
}
