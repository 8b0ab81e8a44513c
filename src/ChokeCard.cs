using System;

/// <summary>
/// A choke card a star promotion needs: type "choke_card_1" to "choke_card_4", how many are needed
/// and how many the user holds.
/// </summary>
[Serializable]
public class ChokeCard
{
    public string type;
    public string title;
    public int quantity;
    public int available_quantity;
}
