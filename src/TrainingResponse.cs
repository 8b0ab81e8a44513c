using System;
using UnityEngine;

/// <summary>
/// Reply to training a player from the profile page; only the common reply fields are read.
/// </summary>
[Serializable]
public class TrainingResponse : _ResponseDataModel
{
    public static TrainingResponse createFromJSON(string json_string)
    {
        return JsonUtility.FromJson<TrainingResponse>(json_string);
    }
}
