/*
 * A string key with an int value, parsed from JSON or built in code by create. BundleData copies
 * these into a Bundle.
 */
using System;
using UnityEngine;

[Serializable]
public class IntKeyValPair : _DataModel
{
    public string key;
    public int value;

    public static IntKeyValPair createFromJSON(string jsonstring)
    {
        return JsonUtility.FromJson<IntKeyValPair>(jsonstring);
    }

    public static IntKeyValPair create(string key, int value)
    {
        IntKeyValPair intkeyvalpair = new IntKeyValPair();
        intkeyvalpair.key = key;
        intkeyvalpair.value = value;
        return intkeyvalpair;
    }
}
