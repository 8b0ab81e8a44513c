using System;
using System.Collections.Generic;

/// <summary>
/// An opponent team on the quick match ladder and the world tour map, with its challenge state.
/// </summary>
[Serializable]
public class Team
{
    public string id;
    public string name;
    public string city_name;
    public string logo_url;
    public int team_strength;
    public List<PlayerData> top_players;
    public bool already_conquered;
    public bool open_to_challenge;
    public bool is_current_opponent;
    /// <summary>
    /// World tour campaign the match against this team belongs to.
    /// </summary>
    public CampaignData campaign;
}
