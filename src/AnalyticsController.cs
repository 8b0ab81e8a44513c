/// <summary>
/// Names of the first-time (FTUE) steps as they are tracked, one per step in play order; each is
/// also the PlayerPrefs flag the game sets when that step is done.
/// </summary>
public class AnalyticsController
{
    public const string FTUE_FIRST_DASHBOARD = "ftue_first_dashboard";
    public const string FTUE_FIRST_SCOUT = "ftue_first_scout";
    public const string FTUE_FIRST_PLAYER_PAGE = "ftue_first_player_page";
    public const string FTUE_FIRST_MATCH = "ftue_first_match";
    public const string FTUE_SECOND_MATCH = "ftue_second_match";
    public const string FTUE_SECOND_SCOUT = "ftue_second_scout";
    public const string FTUE_SECOND_PLAYER_PAGE = "ftue_second_player_page";
    public const string FTUE_CREATE_TEAM = "ftue_create_team";
}
