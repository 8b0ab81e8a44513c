using System;

/// <summary>
/// A player's league figures shown with the orange and purple caps.
/// </summary>
[Serializable]
public class PlayerMatchStatistics
{
    public int matches;
    public int runs_scored;
    public int wickets;
}
