using System;

/// <summary>
/// A passive ability (trait) of a player: what it boosts and when, and its upgrade state on the
/// profile page.
/// </summary>
[Serializable]
public class TraitsData
{
    /// <summary>
    /// 1 to 3 are batting traits and 4 to 7 bowling traits in the match engine.
    /// </summary>
    public int id;
    public string title;
    public string type;
    /// <summary>
    /// "batting" or "bowling", compared ignoring case.
    /// </summary>
    public string classification;
    public string triggered_when;
    /// <summary>
    /// Boost in percent.
    /// </summary>
    public float performance_modifier;
    public TraitImpactsData impacts;
    public int level;
    public int count;
    public bool can_apply;
    public int cost_to_upgrade;
    public int current_level_boost;
    public int next_level_boost;
    public int current_progress;
    public int required_progress_for_next_level;
}

/// <summary>
/// Ball counts a trait works within, one per match type (campaign and city/IPL).
/// </summary>
[Serializable]
public class TraitImpactsData
{
    public int campaign;
    public int city;
}
