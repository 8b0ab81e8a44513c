using System;

/// <summary>
/// A training card: tier, how many the user holds and the training points it gives.
/// </summary>
[Serializable]
public class TrainingCardData
{
    public string _id;
    public string type;
    public string sub_type;
    public int tier;
    public int count;
    public int points;
}
