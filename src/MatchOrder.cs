using System;
using System.Collections.Generic;

/// <summary>
/// A side's batting order and its bowler for each over.
/// </summary>
[Serializable]
public class MatchOrder
{
    public List<BattingPosition> batting_order = new List<BattingPosition>();
    public List<BowlingPosition> bowling_order = new List<BowlingPosition>();
}
