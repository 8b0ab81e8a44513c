using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Store kits reply; kits[0] is the sponsor kit and kits[1] the elite kit.
/// </summary>
[Serializable]
public class StoreKitData
{
    public List<StoreKit> kits;

    public static StoreKitData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<StoreKitData>(json_string);
    }
}

/// <summary>
/// One store kit: its keys, whether it is free now and the time until it is.
/// </summary>
[Serializable]
public class StoreKit
{
    public string type;
    public string title;
    public int keys_required;
    public int available_keys;
    public int hitcoins_needed;
    public bool is_free;
    public int time_left;
}
