/*
 * Carries a key-value bundle as three typed lists that JsonUtility can parse, and rebuilds a live
 * Bundle from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BundleData : _DataModel
{
    public List<IntKeyValPair> int_vals = new List<IntKeyValPair>();
    public List<StringKeyValPair> string_vals = new List<StringKeyValPair>();
    public List<BoolKeyValPair> bool_vals = new List<BoolKeyValPair>();

    /// <summary>
    /// Copies every int pair, then every string pair, then every bool pair into a new Bundle
    /// through its typed setters. Empty lists add nothing, and a null bundle_data throws a
    /// NullReferenceException.
    /// </summary>
    public static Bundle createBundleFromBundleData(BundleData bundle_data)
    {
        Bundle bundle = new Bundle();
        foreach(IntKeyValPair intkeyval in bundle_data.int_vals)
        {
            bundle.setInt(intkeyval.key, intkeyval.value);
        }
        foreach (StringKeyValPair stringkeyval in bundle_data.string_vals)
        {
            bundle.setString(stringkeyval.key, stringkeyval.value);
        }
        foreach (BoolKeyValPair stringkeyval in bundle_data.bool_vals)
        {
            bundle.setBool(stringkeyval.key, stringkeyval.value);
        }
        return bundle;
    }
}
