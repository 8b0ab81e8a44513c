using System;

/// <summary>
/// A choke card won as a reward.
/// </summary>
[Serializable]
public class ChokeCardRewardData
{
    public string type;
    public string name;
    public int rarity;
    public int tier;
}
