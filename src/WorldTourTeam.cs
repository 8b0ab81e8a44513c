using System;
using System.Collections.Generic;

/// <summary>
/// A world tour side: the team, its players and what beating it rewards.
/// </summary>
[Serializable]
public class WorldTourTeam
{
    public Team team;
    public List<PlayerData> players;
    public RewardData rewards;
}
