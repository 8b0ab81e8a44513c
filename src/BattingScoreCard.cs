using System;

/// <summary>
/// A batsman's line on a finished match's scorecard. It is the same record the match keeps while
/// it is played (name, runs, balls, fours, sixes, dismissal, stars), so it is a MatchBattingRecord.
/// </summary>
[Serializable]
public class BattingScoreCard : MatchBattingRecord
{
}
