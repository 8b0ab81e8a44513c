using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Store reply: the hitcoin packages and whether the one-time bonus still applies.
/// </summary>
[Serializable]
public class ShopData
{
    public List<HardCurrency> hard_currency_package;
    public bool is_eligible_for_one_time;

    public static ShopData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<ShopData>(json_string);
    }
}
