using System;
using System.Collections.Generic;

/// <summary>
/// A star player being recruited from fragments; id -10 marks the reliable card.
/// </summary>
[Serializable]
public class PlayerFragment
{
    public int id;
    public string nickname;
    public int image_id;
    public int rarity;
    public string player_style;
    public int current_fragments;
    public int fragments_required;
    public List<PlayerAbilityData> active_abilities;
    public List<PlayerAbilityData> passive_abilities;
}
