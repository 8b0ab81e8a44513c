using System;
using System.Collections.Generic;

/// <summary>
/// A team as the city and quick match pages show it: name, logo, squad strength and top players.
/// </summary>
[Serializable]
public class QuickMatchTeam
{
    public string id;
    public string name;
    public string logo_url;
    public int ability;
    public List<PlayerData> top_players;
}
