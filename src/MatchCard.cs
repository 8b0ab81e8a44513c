using System;

/// <summary>
/// A booster card used in a match: performance_modifier is added to the boost of the batsman or
/// bowler whose style the card names (see LocalMatchEngine.getPlayerTypeString).
/// </summary>
[Serializable]
public class MatchCard
{
    public float performance_modifier;
    public MatchCardBoost boost;
}

/// <summary>
/// player_classification 1 is a batting card, any other a bowling card; player_style 0 is RHB or
/// SEAM, any other LHB or SPIN.
/// </summary>
[Serializable]
public class MatchCardBoost
{
    public int player_classification;
    public int player_style;
}
