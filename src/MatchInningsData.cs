/// <summary>
/// First-innings totals of tutorial matches 1 to 3. LocalMatchEngine scripts those innings ball by
/// ball (match_one_first_inn, match_two_first_inn, match_three_first_inn, 7 being a wicket); these
/// are the runs, balls and wickets the scripts add up to, so the simulated first innings can be
/// animated towards them before its events have all arrived.
/// </summary>
public static class MatchInningsData
{
    public static int getMatchTotal(int ftue_match_step)
    {
        switch (ftue_match_step)
        {
            case 1:
                return 55;
            case 2:
                return 62;
            case 3:
                return 81;
        }
        return 0;
    }

    public static int getMatchBalls(int ftue_match_step)
    {
        switch (ftue_match_step)
        {
            case 1:
                return 45;
            case 2:
                return 45;
            case 3:
                return 51;
        }
        return 0;
    }

    /// <summary>
    /// Each script ends on its tenth wicket.
    /// </summary>
    public static int getMatchWickets(int ftue_match_step)
    {
        switch (ftue_match_step)
        {
            case 1:
            case 2:
            case 3:
                return 10;
        }
        return 0;
    }
}
