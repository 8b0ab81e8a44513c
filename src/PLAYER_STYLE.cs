/// <summary>
/// Batting and bowling styles in the order of the player_style_images sprites.
/// </summary>
public enum PLAYER_STYLE
{
    LHB,
    RHB,
    SPIN,
    FAST
}
