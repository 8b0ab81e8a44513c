using System;

/// <summary>
/// One training card the user can spend on a player; reward_id is what the train request sends.
/// </summary>
[Serializable]
public class TrainingData
{
    public string reward_id;
    public int points;
}
