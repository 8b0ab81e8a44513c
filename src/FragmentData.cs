using System;

/// <summary>
/// A youth scout jersey: its points (level) towards the 2000 needed and whether it can be used.
/// </summary>
[Serializable]
public class FragmentData
{
    /// <summary>
    /// Jersey id the scout request sends.
    /// </summary>
    public string id;
    public string title;
    /// <summary>
    /// "common", "uncommon", "rare" or "epic".
    /// </summary>
    public string type;
    public int level;
    public int min_fabric_required;
    /// <summary>
    /// 1 when the jersey can be used to scout a player.
    /// </summary>
    public int jersey_status;
}
