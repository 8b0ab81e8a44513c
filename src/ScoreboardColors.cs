using System;
using UnityEngine;

/// <summary>
/// The colours a team's side of the scorecard is drawn in.
/// </summary>
[Serializable]
public class ScoreboardColors
{
    public Color bar;
    public Color box;
    public Color stripe;
    public Color header;
    public Color highlight;
    public Color not_out;
    public Color team_name;
}
