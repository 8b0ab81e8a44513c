using System;

/// <summary>
/// A hitcoin package of the store; sku is the store product id.
/// </summary>
[Serializable]
public class HardCurrency
{
    public string sku;
    public int quantity;
}
