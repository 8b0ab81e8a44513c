/*
 * Parses the result of a training action: the updated player, a success flag, the previous
 * training points and higher abilities. TrainingUpgradeAnimData holds max, current and previous
 * points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrainingCenterResponseData : _ResponseDataModel
{
    public PlayerData player;
    public bool success;
    public int previous_training_points;
    public List<HigherAbilityData> higher_abilities;

    public static TrainingCenterResponseData createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<TrainingCenterResponseData>(json_string);
    }
}

[Serializable]
public class TrainingUpgradeAnimData : _ResponseDataModel
{
    public int max_points;
    public int current_points;
    public int previous_points;
}
