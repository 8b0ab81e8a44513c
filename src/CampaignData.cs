using System;

/// <summary>
/// World tour campaign of an opponent; it is passed on to the match request as it came.
/// </summary>
[Serializable]
public class CampaignData
{
}
