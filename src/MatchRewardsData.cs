using System;

/// <summary>
/// What a match earned: XP points and the level progress before and after.
/// </summary>
[Serializable]
public class MatchRewardsData
{
    public int points;
    public MRPData previous_mrp_data;
    public MRPData latest_mrp_data;
}
