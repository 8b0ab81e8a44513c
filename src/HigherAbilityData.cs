using System;

/// <summary>
/// A level the player can train up to and the training points it needs.
/// </summary>
[Serializable]
public class HigherAbilityData
{
    public int level;
    public int req_points;
}
