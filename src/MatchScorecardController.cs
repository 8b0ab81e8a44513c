/*
 * Renders a two-innings cricket scorecard into a prefab whose rows and labels are found by fixed
 * child paths under content_panel and under the controller's own transform. Start works out which
 * side batted first and picks each side's colors, wires the close and innings tab buttons, then
 * fills the team summary and the first innings. The tab buttons re-render the same reused row
 * objects: the batting list always goes into TeamOneScores and the bowling list into
 * TeamTwoScores. swapColors recolors those panels so the colors follow the team in each innings.
 * On each render, rows are reset, filled and re-shown, and rows past the end of a list are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MatchScorecardController : MonoBehaviour
{
    /// <summary>
    /// Root of the scorecard layout; every TeamOne/TeamTwo path below is resolved relative to it,
    /// so renaming a child in the prefab breaks the matching Find call.
    /// </summary>
    public Transform content_panel;
    /// <summary>
    /// Must be assigned before Start runs, since every render step reads its match data, city names
    /// and the four scorecard lists.
    /// </summary>
    public InningsData innings_data;
    /// <summary>
    /// Filled only by setTeamColor; these four fields stay unset until it runs, so it must come
    /// first in Start.
    /// </summary>
    private TeamData first_bat_team;
    private TeamData second_bat_team;
    private ScoreboardColors first_team_color;
    private ScoreboardColors second_team_color;
    // Start is called before the first frame update
    void Start()
    {
        // Must precede inningsButtonFunctionality, because that method immediately invokes the
        // first-innings listener, which reads the teams and colors set here.
        setTeamColor();
        closeButton();
        inningsButtonFunctionality();
        setTeamData(first_bat_team, second_bat_team);

        renderBattingInnings(innings_data.first_batting_scorecard, first_team_color);
        renderBowlingInnings(innings_data.first_bowling_scorecard);
    }
    void setTeamColor()
    {
        // The side whose id matches first_batting_team becomes first_bat_team, and its city picks
        // first_team_color; the other side gets the second slot.
        if (innings_data.match_data.first_batting_team == innings_data.match_data.home_team_id)
        {
            first_bat_team = innings_data.match_data.home_team;
            second_bat_team = innings_data.match_data.away_team;
            first_team_color = ColorHelper.returnScoreboardColorByCity(innings_data.home_team_city);
            second_team_color = ColorHelper.returnScoreboardColorByCity(innings_data.away_team_city);
        }
        else
        {
            first_bat_team = innings_data.match_data.away_team;
            second_bat_team = innings_data.match_data.home_team;
            first_team_color = ColorHelper.returnScoreboardColorByCity(innings_data.away_team_city);
            second_team_color = ColorHelper.returnScoreboardColorByCity(innings_data.home_team_city);
        }
    }
    void renderBattingInnings(List<BattingScoreCard> batting_score_card, ScoreboardColors t_colors, bool is_second_innings = false)
    {
        int player_counter = 1;
        foreach (BattingScoreCard bat in batting_score_card)
        {
            // Rows are found by a 1-based index, so the prefab must have PlayerRow1..PlayerRowN
            // for at least as many entries as the list holds, or Find returns null and the call
            // throws. Rows past the list are hidden after the loop.
            renderBatsmanRow(content_panel.Find("TeamOneScores/Content/PlayerRow"+ player_counter), bat, t_colors);
            // The NotOut marker is shown or hidden inside renderBatsmanRow; here it is only tinted
            // with the batting side's highlight color.
            content_panel.Find("TeamOneScores/Content/PlayerRow" + player_counter + "/NotOut").GetComponent<Image>().color = t_colors.highlight;
            player_counter++;
        }
        Transform extra_row;
        // Keeps probing PlayerRow(N+1), PlayerRow(N+2)… until Find returns null. For example, 9
        // entries on an 11-row prefab hide rows 10 and 11. A later, longer list brings them back,
        // because each render method ends by activating its row.
        while ((extra_row = content_panel.Find("TeamOneScores/Content/PlayerRow" + player_counter)) != null)
        {
            extra_row.gameObject.SetActive(false);
            player_counter++;
        }
    }
    void renderBowlingInnings(List<BowlingScoreCard> bowling_score_card, bool is_second_innings = false)
    {
        int player_counter = 1;
        foreach (BowlingScoreCard bowl in bowling_score_card)
        {
            // Bowlers fill TeamTwoScores rows in list order. As with batting, the prefab needs at
            // least as many PlayerRow children as the list has entries.
            renderBowlerRow(content_panel.Find("TeamTwoScores/Content/PlayerRow" + player_counter), bowl);
            player_counter++;
        }
        Transform extra_row;
        while ((extra_row = content_panel.Find("TeamTwoScores/Content/PlayerRow" + player_counter)) != null)
        {
            extra_row.gameObject.SetActive(false);
            player_counter++;
        }
    }
    void renderBatsmanRow(Transform row, BattingScoreCard bat_data, ScoreboardColors t_colors)
    {
        // A batter counts as not out if the dismissal text contains "not out" in any case, or if
        // it is empty but balls were faced. An empty text with 0 balls is not marked.
        // mode_of_dismissal must not be null, or ToLower throws.
        row.Find("NotOut").gameObject.SetActive((bat_data.mode_of_dismissal.ToLower().Contains("not out") || (bat_data.mode_of_dismissal == "" && bat_data.balls_faced > 0)));
        // Colors are reset to white before the not-out tint is applied. Rows are reused when
        // switching innings, so without this a tint from the other innings would persist.
        rowRefresh(row, bat_data);
        if ((bat_data.mode_of_dismissal.ToLower().Contains("not out") || (bat_data.mode_of_dismissal == "" && bat_data.balls_faced > 0)))
        {
            // Name sits one level below the row, under NameBox, so the foreach over direct
            // children would not reach it; it is colored separately.
            row.Find("NameBox/Name").GetComponent<Text>().color = t_colors.not_out;
            foreach (Transform child in row)
            {
                if (child.GetComponent<Text>())
                {
                    child.GetComponent<Text>().color = t_colors.not_out;
                }
            }
        }
        row.Find("NameBox/Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(bat_data.player_name, 5);
        if (bat_data.stars > 0)
        {
            row.Find("NameBox/StarPanel").gameObject.SetActive(true);
            // Stars 1..stars are painted opaque white and the rest up to 5 fully transparent. With
            // stars = 3, Star1–Star3 show and Star4–Star5 vanish. A value above 5 would look up a
            // Star6 child.
            for (int i = 1; i <= bat_data.stars; i++)
            {
                row.Find("NameBox/StarPanel/Star"+i).GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");
            }
            for (int i = bat_data.stars + 1; i <= 5; i++)
            {
                row.Find("NameBox/StarPanel/Star" + i).GetComponent<Image>().color = AppHelper.hexToColor("#00000000");
            }


        }
        else
        {
            row.Find("NameBox/StarPanel").gameObject.SetActive(false);
        }
        // "did not bat" blanks every stat column while keeping the name and stars visible.
        if (bat_data.mode_of_dismissal.ToLower().Contains("did not bat"))
        {
            
            row.Find("Status").GetComponent<Text>().text = "";
            row.Find("Runs").GetComponent<Text>().text = "";
            row.Find("Balls").GetComponent<Text>().text ="";
            row.Find("4s").GetComponent<Text>().text = "";
            row.Find("6s").GetComponent<Text>().text = "";
            row.Find("SR").GetComponent<Text>().text = "";
        }
        else
        {
            row.Find("Status").GetComponent<Text>().text = bat_data.mode_of_dismissal;
            row.Find("Runs").GetComponent<Text>().text = "" + bat_data.runs_scored;
            row.Find("Balls").GetComponent<Text>().text = "" + bat_data.balls_faced;
            row.Find("4s").GetComponent<Text>().text = "" + bat_data.fours;
            row.Find("6s").GetComponent<Text>().text = "" + bat_data.sixes;
            // Strike-rate text comes from calculateStrikeRate, which returns "0.00" when
            // balls_faced is 0.
            row.Find("SR").GetComponent<Text>().text = calculateStrikeRate(bat_data.runs_scored, bat_data.balls_faced);
        }
            // Re-activates a row that an earlier render may have hidden as surplus.
            row.gameObject.SetActive(true);
    }
    void renderBowlerRow(Transform row, BowlingScoreCard bowl_data)
    {
        row.Find("NameBox/Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(bowl_data.player_name, 5);
        if (bowl_data.stars > 0)
        {
            row.Find("NameBox/StarPanel").gameObject.SetActive(true);
            for (int i = 1; i <= bowl_data.stars; i++)
            {
                row.Find("NameBox/StarPanel/Star" + i).GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");
            }
            for (int i = bowl_data.stars + 1; i <= 5; i++)
            {
                // Unearned bowler stars stay visible in grey instead of transparent, unlike the
                // batting rows.
                row.Find("NameBox/StarPanel/Star" + i).GetComponent<Image>().color = AppHelper.hexToColor("#858585FF");
            }


        }
        else
        {
            row.Find("NameBox/StarPanel").gameObject.SetActive(false);
        }
        // A listed bowler with no balls bowled gets blank figures instead of zeros.
        if (bowl_data.balls_bowled > 0)
        {
            row.Find("Over").GetComponent<Text>().text = returnOvers(bowl_data.balls_bowled);
            row.Find("Wicket").GetComponent<Text>().text = "" + bowl_data.wickets;
            row.Find("Runs").GetComponent<Text>().text = "" + bowl_data.runs_conceded;
            row.Find("Economy").GetComponent<Text>().text = calculateEconomy(bowl_data.balls_bowled, bowl_data.runs_conceded) ?? "";
        }
        else
        {
            row.Find("Over").GetComponent<Text>().text = "";
            row.Find("Wicket").GetComponent<Text>().text = "";
            row.Find("Runs").GetComponent<Text>().text = "";
            row.Find("Economy").GetComponent<Text>().text = "";
        }
        row.gameObject.SetActive(true);
    }
    void setTeamData(TeamData t1, TeamData t2)
    {
        // t1 fills TeamOneDetails and t2 fills TeamTwoDetails. The second-innings tab passes the
        // teams swapped, so TeamOneDetails always shows the side batting in the innings on screen.
        content_panel.Find("TeamOneDetails/TeamName").GetComponent<Text>().text = t1.name;
        content_panel.Find("TeamOneDetails/Score").GetComponent<Text>().text = t1.performance;
        // Overs are derived from balls_faced via returnOvers, so 23 balls shows "3.5".
        content_panel.Find("TeamOneDetails/Overs").GetComponent<Text>().text = returnOvers(t1.balls_faced);
        content_panel.Find("TeamTwoDetails/TeamName").GetComponent<Text>().text = t2.name;
        content_panel.Find("TeamTwoDetails/Score").GetComponent<Text>().text = t2.performance;
        content_panel.Find("TeamTwoDetails/Overs").GetComponent<Text>().text = returnOvers(t2.balls_faced);
    }
    void closeButton()
    {
        // Clearing listeners first stops repeated calls from stacking several handlers on the
        // button.
        transform.Find("Close").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => {
            // Destroys the whole scorecard object, not just the button.
            Destroy(this.gameObject);
        });
    }
    void rowRefresh(Transform bat, BattingScoreCard bat_data)
    {
        // The name label is a grandchild of the row, so it is reset here separately from the loop
        // over direct children.
        bat.Find("NameBox/Name").GetComponent<Text>().color = Color.white;
        foreach (Transform child in bat)
        {
            if (child.GetComponent<Text>())
            {
                child.GetComponent<Text>().color = Color.white;
            }
        }
        
    }
    void inningsButtonFunctionality()
    {
        transform.Find("Header/FirstInn").GetComponent<Button>().onClick.RemoveAllListeners();
        // The active tab is drawn fully opaque and the inactive one with alpha 0x87, so it looks
        // dimmed.
        transform.Find("Header/FirstInn").GetComponent<Button>().onClick.AddListener(() => {
            setTeamData(first_bat_team, second_bat_team);
            transform.Find("Header/FirstInn").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");
            transform.Find("Header/FirstInn/Text").GetComponent<Text>().color = AppHelper.hexToColor("#FFFFFFFF");
            transform.Find("Header/SecondInn").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFF87");
            transform.Find("Header/SecondInn/Text").GetComponent<Text>().color = AppHelper.hexToColor("#FFFFFF87");

            swapColors("TeamOneScores", "TeamTwoScores");
            renderBattingInnings(innings_data.first_batting_scorecard, first_team_color);
            renderBowlingInnings(innings_data.first_bowling_scorecard);
        });
        // Invoking the listener right away renders the first innings and sets the tab colors. This
        // happens before the SecondInn listener is attached.
        transform.Find("Header/FirstInn").GetComponent<Button>().onClick.Invoke();
        transform.Find("Header/SecondInn").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Header/SecondInn").GetComponent<Button>().onClick.AddListener(() => {
            setTeamData(second_bat_team, first_bat_team);
            transform.Find("Header/FirstInn").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFF87");
            transform.Find("Header/FirstInn/Text").GetComponent<Text>().color = AppHelper.hexToColor("#FFFFFF87");
            transform.Find("Header/SecondInn").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");
            transform.Find("Header/SecondInn/Text").GetComponent<Text>().color = AppHelper.hexToColor("#FFFFFFFF");

            // Passing "TeamTwoScores" first takes the else branch of swapColors. That gives the
            // TeamOneScores panel the second team's colors, matching the second_team_color used
            // for its batting rows.
            swapColors("TeamTwoScores", "TeamOneScores");
            renderBattingInnings(innings_data.second_batting_scorecard, second_team_color, true);
            renderBowlingInnings(innings_data.second_bowling_scorecard, true);
        });
        
    }
    void swapColors(string teamOne, string teamTwo)
    {
        // The branch is chosen only by whether teamOne contains "One". Both branches color the
        // teamOne panel with first_team_color and the teamTwo panel with second_team_color. The
        // else branch also swaps which details label gets which team-name color, to match
        // setTeamData's swapped order.
        if (teamOne.Contains("One"))
        {
            content_panel.Find("TeamOneDetails/TeamName").GetComponent<Text>().color = first_team_color.team_name;
            content_panel.Find("TeamTwoDetails/TeamName").GetComponent<Text>().color = second_team_color.team_name;

            content_panel.Find(teamOne + "/Header").GetComponent<Image>().color = first_team_color.bar;
            headerTextColors(content_panel.Find(teamOne + "/Header").transform, first_team_color);
            content_panel.Find(teamOne + "/Content").GetComponent<Image>().color = first_team_color.box;
            content_panel.Find(teamOne + "/Content/Stripes").GetComponent<Image>().color = first_team_color.stripe;

            content_panel.Find(teamTwo + "/Header").GetComponent<Image>().color = second_team_color.bar;
            headerTextColors(content_panel.Find(teamTwo + "/Header").transform, second_team_color);
            content_panel.Find(teamTwo + "/Content").GetComponent<Image>().color = second_team_color.box;
            content_panel.Find(teamTwo + "/Content/Stripes").GetComponent<Image>().color = second_team_color.stripe;
        }
        else
        {
            content_panel.Find("TeamTwoDetails/TeamName").GetComponent<Text>().color = first_team_color.team_name;
            content_panel.Find("TeamOneDetails/TeamName").GetComponent<Text>().color = second_team_color.team_name;
            content_panel.Find(teamOne + "/Header").GetComponent<Image>().color = first_team_color.bar;
            headerTextColors(content_panel.Find(teamOne + "/Header").transform, first_team_color);
            content_panel.Find(teamOne + "/Content").GetComponent<Image>().color = first_team_color.box;
            content_panel.Find(teamOne + "/Content/Stripes").GetComponent<Image>().color = first_team_color.stripe;

            content_panel.Find(teamTwo + "/Header").GetComponent<Image>().color = second_team_color.bar;
            headerTextColors(content_panel.Find(teamTwo + "/Header").transform, second_team_color);
            content_panel.Find(teamTwo + "/Content").GetComponent<Image>().color = second_team_color.box;
            content_panel.Find(teamTwo + "/Content/Stripes").GetComponent<Image>().color = second_team_color.stripe;
        }
    }
    void headerTextColors(Transform header, ScoreboardColors t_colors)
    {
        // Only direct children of the header with a Text component are recolored; nested labels
        // are left as they are.
        foreach (Transform child in header)
        {
            if (child.GetComponent<Text>())
            {
                child.GetComponent<Text>().color = t_colors.header;
            }
        }
    }
    string calculateStrikeRate(int runs, int balls)
    {
        // runs × 100 / balls is rounded up to a whole number before formatting. For example, 37
        // runs off 24 balls gives 154.17, which becomes 155 and is shown as "155.00".
        if (balls > 0)
            return ((Math.Round(Math.Ceiling(((float)(runs * 100) / (float)balls)), 2)).ToString("0.00"));
        else
            return "0.00";
    }
    string returnOvers(int balls)
    {
        // Whole overs and leftover balls are joined with a dot. For example, 23 balls gives 3
        // overs and 5 balls, shown as "3.5"; 0 balls gives "0.0".
        return "" + (balls / 6) + "." + (balls % 6);
    }
    string calculateEconomy(int balls, int runs)
    {
        // Runs per ball × 6 is rounded up to a whole number. For example, 25 runs off 20 balls
        // gives 7.5, which becomes 8 and is shown as "8.00". With 0 balls the result is "0".
        if (balls > 0)
            return (Math.Round(Math.Ceiling((((float)runs / (float)balls) * 6)), 2)).ToString("0.00");
        else
            return "0";
    }
}
