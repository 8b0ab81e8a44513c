using System;

/// <summary>
/// An amount of hard currency (hitcoins) or soft currency (finance).
/// </summary>
[Serializable]
public class CurrencyData
{
    public long amount;
}
