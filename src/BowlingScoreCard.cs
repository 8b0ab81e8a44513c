using System;

/// <summary>
/// A bowler's line on a finished match's scorecard: the same record the match keeps while it is
/// played (name, balls bowled, runs conceded, wickets), plus the bowler's star rating.
/// </summary>
[Serializable]
public class BowlingScoreCard : MatchBowlingRecord
{
    public int stars;
}
