using System;

/// <summary>
/// One resource the user lacks for an action, as the "not enough" popup lists it: what it is, how
/// much more is needed, and the hitcoins that would buy it instead.
/// </summary>
[Serializable]
public class ResourceNotFoundData
{
    /// <summary>
    /// Resource kind, e.g. "ChokeCard", "Finance", "FabricCommon".
    /// </summary>
    public string type;
    public string title;
    public long amount;
    public bool is_hard_currency_type;
    public string resource_needed_text;
    public int hitcoins_needed;
}
