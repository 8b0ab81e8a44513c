using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reply to opening a kit: the rewards it held.
/// </summary>
[Serializable]
public class KitData
{
    public List<RewardData> rewards;

    public static KitData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<KitData>(json_string);
    }
}
