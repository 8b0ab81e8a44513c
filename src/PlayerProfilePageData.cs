using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player profile reply: the player, the levels above the current one, and what the user can spend
/// on upgrades.
/// </summary>
[Serializable]
public class PlayerProfilePageData : _ResponseDataModel
{
    public PlayerData player;
    /// <summary>
    /// Ordered by level; the first entry is the next level.
    /// </summary>
    public List<HigherAbilityData> higher_abilities;
    public PlayerUpgradesData upgrades;
    /// <summary>
    /// True when the page should play the reveal animation of a newly recruited player.
    /// </summary>
    public bool reveal_anim;

    public static PlayerProfilePageData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<PlayerProfilePageData>(json_string);
    }
}

/// <summary>
/// What the user holds to upgrade a player: trait cards, training cards by tier and the choke
/// cards of the next star promotion.
/// </summary>
[Serializable]
public class PlayerUpgradesData
{
    public List<TraitsData> player_traits;
    public int total_training_points;
    public TrainingCardsData training_cards;
    /// <summary>
    /// Tier (1 to 4) shown in each training card slot, in slot order.
    /// </summary>
    public List<int> card_order;
    public ChokeCardUpgradeData choke_card_data;
}

/// <summary>
/// Training cards held, one group per tier.
/// </summary>
[Serializable]
public class TrainingCardsData
{
    public TrainingCardLevelData level_1;
    public TrainingCardLevelData level_2;
    public TrainingCardLevelData level_3;
    public TrainingCardLevelData level_4;
}

/// <summary>
/// The cards of one tier and the training points each gives.
/// </summary>
[Serializable]
public class TrainingCardLevelData
{
    public int points;
    public List<TrainingData> data;
}

/// <summary>
/// Star promotion: whether it needs choke cards now, whether the user has enough, and the cards.
/// </summary>
[Serializable]
public class ChokeCardUpgradeData
{
    public bool requires;
    public bool has_enough_to_promote;
    public int current_level;
    public int next_level;
    public List<ChokeCard> required_choke_card_details;
}
