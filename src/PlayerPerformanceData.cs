using System;

/// <summary>
/// One star player of a team profile with the runs or wickets they have taken.
/// </summary>
[Serializable]
public class PlayerPerformanceData
{
    public PlayerData player_details;
    public int runs;
    public int wickets;
}
