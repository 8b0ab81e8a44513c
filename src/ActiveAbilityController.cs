/*
 * Answers ability questions from the first entry of a player's active_abilities: how much a run
 * count fills the ability bar, the bar's maximum and a level's reward duration or value, and which
 * ability id a star batsman or bowler uses. Two methods change a PlayerData in place by shifting
 * its four batting or four bowling ratings up or down by a quarter of an ability amount. The
 * lookups index into active_abilities[0] and its nested lists, so callers must pass players whose
 * lists are filled in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActiveAbilityController : BaseController
{
    /// <summary>
    /// Scans the first ability's fill_factor entries in order and returns the fill of the first
    /// entry whose value equals runs. For example, runs 4 with entries {1→0.1, 4→0.3} gives 0.3. No
    /// match, or an empty list, gives 0.
    /// </summary>
    public float returnFillFactor(int runs, PlayerData player){
        foreach(AbilityFillFactorData abilityFillFactorData in player.active_abilities[0].fill_factor){
            if(runs==abilityFillFactorData.value){
                return abilityFillFactorData.fill;
            }
        }
        return 0;
    }

    /// <summary>
    /// Only a run value of 0 earns fill. It comes from the first fill_factor entry whatever that
    /// entry's value field holds, and any other run count gives 0.
    /// </summary>
    public float returnFillFactorBowler(int run, PlayerData player)
    {
        if(run == 0)
        {
            return player.active_abilities[0].fill_factor[0].fill;
        }
        return 0;
    }

    /// <summary>
    /// level_number is 1-based, so level 1 reads outcome[0]. Level 0, or a level past the outcome
    /// count, throws an index error.
    /// </summary>
    public float returnMaxFillAmount(PlayerData player, int level_number)
    {
        return player.active_abilities[0].outcome[level_number-1].max_fill;
    }

    /// <summary>
    /// The type and classification checks ignore case through ToUpper, so "star"/"Batsman" match.
    /// Other players never touch their ability list, so it may be empty for them.
    /// </summary>
    public int returnPlayerActiveAbilityId(PlayerData player)
    {
        if(player.type.ToUpper() == "STAR" && player.classification.ToUpper() == "BATSMAN")
        {
            return player.active_abilities[0].id;
        }
        return 10; //referring to no ability
    }

    /// <summary>
    /// Same check as the batsman version but for BOWLER. The fallback here is 11, not 10, so
    /// callers can tell the two no-ability results apart.
    /// </summary>
    public int returnPlayerActiveAbilityIdBowler(PlayerData player)
    {
        if (player.type.ToUpper() == "STAR" && player.classification.ToUpper() == "BOWLER")
        {
            return player.active_abilities[0].id;
        }
        return 11; //referring to no ability
    }

    /// <summary>
    /// Uses the same 1-based level indexing as returnMaxFillAmount and reads only the first reward
    /// of that level's outcome.
    /// </summary>
    public int returnTwoXDuration(PlayerData player, int level_number)
    {
        return player.active_abilities[0].outcome[level_number - 1].rewards[0].duration;
    }

    /// <summary>
    /// Reads the integer value field of the same first reward as returnTwoXDuration and widens it
    /// to float.
    /// </summary>
    public float returnStealValue(PlayerData player, int level_number)
    {
        return player.active_abilities[0].outcome[level_number - 1].rewards[0].value;
    }

    public int runsAbility(int runs_scored)
    {
        return runs_scored;
    }

    /// <summary>
    /// Adds ability/4 to each of the four ratings for the player's role, so ability 6 adds 1.5 to
    /// each. Classification is compared exactly, so anything other than the uppercase string
    /// "BATSMAN" takes the bowling branch.
    /// </summary>
    public void strengthIncrease(PlayerData player, int ability)
    {
        // Both operands are floats, so ability 3 yields 0.75 rather than the 0 that integer
        // division would give.
        float incrementValue = (float)ability / (float)4;
        if (player.classification == "BATSMAN")
        {
            player.player_abilities.batting.attack_vs_fast_bowlers = player.player_abilities.batting.attack_vs_fast_bowlers + incrementValue;
            player.player_abilities.batting.attack_vs_spin_bowlers = player.player_abilities.batting.attack_vs_spin_bowlers + incrementValue;
            player.player_abilities.batting.defence_vs_fast_bowlers =  player.player_abilities.batting.defence_vs_fast_bowlers + incrementValue;
            player.player_abilities.batting.defence_vs_spin_bowlers = player.player_abilities.batting.defence_vs_spin_bowlers + incrementValue;
        }
        else
        {
            player.player_abilities.bowling.attack_vs_lhb = player.player_abilities.bowling.attack_vs_lhb + incrementValue;
            player.player_abilities.bowling.attack_vs_rhb = player.player_abilities.bowling.attack_vs_rhb + incrementValue;
            player.player_abilities.bowling.defence_vs_lhb = player.player_abilities.bowling.defence_vs_lhb + incrementValue;
            player.player_abilities.bowling.defence_vs_rhb = player.player_abilities.bowling.defence_vs_rhb + incrementValue;
        }
    }

    /// <summary>
    /// Subtracts ability/4 from the same four ratings that strengthIncrease raises, with no lower
    /// bound, so ratings can drop below zero. Calling both methods with the same ability returns
    /// the ratings to where they were, up to float rounding.
    /// </summary>
    public void strengthOpponentDecrease(PlayerData player, int ability)
    {
        float decrementValue = (float)ability / (float)4;
        if (player.classification == "BATSMAN")
        {
            player.player_abilities.batting.attack_vs_fast_bowlers = player.player_abilities.batting.attack_vs_fast_bowlers - decrementValue;
            player.player_abilities.batting.attack_vs_spin_bowlers = player.player_abilities.batting.attack_vs_spin_bowlers - decrementValue;
            player.player_abilities.batting.defence_vs_fast_bowlers = player.player_abilities.batting.defence_vs_fast_bowlers - decrementValue;
            player.player_abilities.batting.defence_vs_spin_bowlers = player.player_abilities.batting.defence_vs_spin_bowlers - decrementValue;
        }
        else
        {
            player.player_abilities.bowling.attack_vs_lhb = player.player_abilities.bowling.attack_vs_lhb - decrementValue;
            player.player_abilities.bowling.attack_vs_rhb = player.player_abilities.bowling.attack_vs_rhb - decrementValue;
            player.player_abilities.bowling.defence_vs_lhb = player.player_abilities.bowling.defence_vs_lhb - decrementValue;
            player.player_abilities.bowling.defence_vs_rhb = player.player_abilities.bowling.defence_vs_rhb - decrementValue;
        }
    }

    public void freezeOpponent()
    {
    }

    public void stunOpponent()
    {
    }

    public void shield()
    {
    }

    public void passiveBlock()
    {
    }
}

/// <summary>
/// Serializable model of one ability. outcome holds one entry per level, which the controller reads
/// at index level-1, and fill_factor maps run values to bar fill.
/// </summary>
[Serializable]
public class PlayerAbilityData : _ResponseDataModel{
    public int id;
    public string title;
    public string type;
    public string description;
    public string classification;
    public string triggered_when;
    public int cooldown;
    public float performance_modifier;
    /// <summary>
    /// A new instance starts frequency at -1, unlike the other numeric fields, which start at 0.
    /// </summary>
    public int frequency = -1;
    public List<AbilityOutcomeData> outcome;
    public List<AbilityFillFactorData> fill_factor;
    public int bars;
    
    public PlayerAbilityData()
    {
 
    }
}

/// <summary>
/// One level's settings. max_fill is the bar cap returned by returnMaxFillAmount, and the
/// controller reads only rewards[0].
/// </summary>
[Serializable]
public class AbilityOutcomeData : _ResponseDataModel{
    public int level;
    public float max_fill;
    public List<AbilityRewardData> rewards;
    
    public AbilityOutcomeData()
    {
 
    }
}

[Serializable]
public class AbilityRewardData : _ResponseDataModel{
    public string type;
    public int value;
    public int duration;
    public float probability;
    
    public AbilityRewardData()
    {
 
    }
}

/// <summary>
/// value is matched against the runs passed to returnFillFactor, and fill is what that match
/// returns.
/// </summary>
[Serializable]
public class AbilityFillFactorData : _ResponseDataModel{
    public string type;
    public int value;
    public float fill;
    
    public AbilityFillFactorData()
    {
 
    }
}
