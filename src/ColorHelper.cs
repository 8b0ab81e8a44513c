using UnityEngine;

/// <summary>
/// Scorecard colours of each city's teams.
/// </summary>
public class ColorHelper
{
    /// <summary>
    /// The city's team colour for the header bar, the team name and (faded) the table, and its
    /// accent colour for the not-out batsman; an unknown city gets grey and white. The city name is
    /// matched ignoring case.
    /// </summary>
    public static ScoreboardColors returnScoreboardColorByCity(string city)
    {
        switch (city.ToLower())
        {
            case "bengaluru":
                return scoreboardColors("C8102E", "FFD700");
            case "chennai":
                return scoreboardColors("E8B800", "1B3F8B");
            case "mumbai":
                return scoreboardColors("004BA0", "D1AB3E");
            case "hyderabad":
                return scoreboardColors("F26522", "000000");
            case "kolkata":
                return scoreboardColors("3A225D", "F2C12E");
            case "chandigarh":
                return scoreboardColors("A7A9AC", "ED1B24");
            case "delhi":
                return scoreboardColors("17479E", "EF1B23");
            case "jaipur":
                return scoreboardColors("EA1A85", "254AA5");
        }
        return scoreboardColors("5E5E5E", "FFFFFF");
    }

    static ScoreboardColors scoreboardColors(string team_color, string accent_color)
    {
        ScoreboardColors colors = new ScoreboardColors();
        colors.bar = AppHelper.hexToColor(team_color);
        colors.box = AppHelper.hexToColor(team_color + "33");
        colors.stripe = AppHelper.hexToColor(team_color + "1A");
        colors.header = AppHelper.hexToColor("FFFFFF");
        colors.highlight = AppHelper.hexToColor(accent_color);
        colors.not_out = AppHelper.hexToColor(accent_color);
        colors.team_name = AppHelper.hexToColor(team_color);
        return colors;
    }
}
