/// <summary>
/// Personas in the order of the player_class_images sprites.
/// </summary>
public enum PLAYER_PERSONA
{
    UNPREDICTABLE,
    POWERFUL,
    BALANCED,
    TECHNICAL
}
