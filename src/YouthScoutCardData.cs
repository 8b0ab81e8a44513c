using System;

/// <summary>
/// Youth scout points won; tier 1 to 4 picks the jersey.
/// </summary>
[Serializable]
public class YouthScoutCardData
{
    public int tier;
    public int points;
}
