/// <summary>
/// Cricket values the server sends as numbers.
/// </summary>
public static class CricketEnums
{
    /// <summary>
    /// What the toss winner chose; sent as the number in toss_winner_selection.
    /// </summary>
    public enum TossSelection
    {
        Bat,
        Bowl
    }
}
