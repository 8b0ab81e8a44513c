/*
 * The rewards given to the users in one rank range, with the range kept as text.
 */
using System;
using UnityEngine;

[Serializable]
public class CityUserReward : _ResponseDataModel
{
    public string rank_range;
    public RewardData rewards;
}
