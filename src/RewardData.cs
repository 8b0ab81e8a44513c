using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards of a kit, chest, win or announcement, one list per kind of reward.
/// </summary>
[Serializable]
public class RewardData
{
    public List<KitKeysRewardData> kit_keys;
    public List<ChokeCardRewardData> choke_cards;
    public int available_choke_cards;
    public List<TrainingCardData> training_cards;
    public List<TraitsData> player_traits;
    public List<PlayerFragmentRewardsData> player_fragments;
    public List<YouthScoutCardData> scout_cards;
    public List<CurrencyData> hard_currencies;
    public List<CurrencyData> soft_currencies;

    public static RewardData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<RewardData>(json_string);
    }
}
