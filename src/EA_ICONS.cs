/// <summary>
/// Ability icons in the order of the ea_icons sprites.
/// </summary>
public enum EA_ICONS
{
    Blitz,
    Chase,
    Duster,
    Finisher,
    Gladiator,
    Leftypie
}
