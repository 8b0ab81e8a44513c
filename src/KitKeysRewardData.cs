using System;

/// <summary>
/// Keys won; id "ELITE_SPONSOR" names the elite kind.
/// </summary>
[Serializable]
public class KitKeysRewardData
{
    public string id;
    public int count;
}
