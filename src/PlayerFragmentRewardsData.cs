using System;

/// <summary>
/// Player fragments won; rarity 1 is the reliable kind, which names no player.
/// </summary>
[Serializable]
public class PlayerFragmentRewardsData
{
    public int rarity;
    public int count;
    public FragmentPlayerData player;
}

/// <summary>
/// The player whose fragments were won.
/// </summary>
[Serializable]
public class FragmentPlayerData
{
    public int image_number;
    public string nickname;
}
