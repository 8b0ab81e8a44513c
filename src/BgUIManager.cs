/*
 * Drives the background scoreboard panel of the simulated match. While the tutorial step stored in
 * PlayerPrefs is 0, updateScore steps through three fixed score snapshots and writes each one
 * through updateDynamicData, which fills named child Text objects; at any other step it freezes
 * the panel's animator. showNatashaForStars pauses the same animator behind a tutorial prompt, and
 * setMatchData copies team names and logos from the ScoreManager's match data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class BgUIManager : BaseController
{
    public Transform natasha_panel;
    public ScoreManager score_manager;
    public Transform sum_of_runs;

    /// <summary>
    /// Selects which of the three fixed snapshots updateScore writes next; once it reaches 4 no
    /// branch matches, so later calls change nothing.
    /// </summary>
    public int score_update = 1;
    void callNatasha()
    {
        natasha_panel.GetComponent<FTUESimulationScript>().interruptNatasha();
    }

    void updateScore()
    {
        if (PlayerPrefs.GetInt("ftue_step_number", 0) == 0)
        {
            if(score_update == 1)
            {
                updateDynamicData("156/5", "5", "11", "41/2", "1(1)", "19(12)", "19.1", true);
                score_update++;
            }
            else if(score_update == 2)
            {
                updateDynamicData("158/5", "4", "9", "43/2", "1(1)", "21(13)", "19.2", true);
                score_update++;
            }
            else if(score_update == 3)
            {
                updateDynamicData("159/5", "3", "8", "44/2", "1(1)", "22(14)", "19.3", true);
                score_update++;
            }
        }
        else
        {
            // Past tutorial step 0, the panel's animator is frozen instead of replaying the
            // scripted scores.
            transform.GetComponent<Animator>().speed = 0;
        }
    }

    public void updateDynamicData(string current_score_board, string balls_remain, string runs_needed, string bowler_score, string batsman_1, string batsman_2, string overs_remaining, bool is_center = false, bool bowler_is_star = false, bool batsman1_is_star = false, bool batsman2_is_star = false)
    {
        transform.Find("CurrentScoreBoard/Text").GetComponent<Text>().text = current_score_board;
        transform.Find("ScoreBoardMisc/BallsRemaining").GetComponent<Text>().text = balls_remain;
        // runs_needed must parse as an int, since int.Parse throws otherwise, and negative values
        // are shown as 0.
        if (int.Parse(runs_needed) < 0)
        {
            transform.Find("ScoreBoardMisc/NeedRuns").GetComponent<Text>().text = "0";
        }
        else {
            transform.Find("ScoreBoardMisc/NeedRuns").GetComponent<Text>().text = runs_needed;
        }
        // Each star flag picks the child row that receives the text; for example, bowler_is_star
        // true writes to Bowler/StarScore/Text instead of Bowler/LocalScore/Text.
        transform.Find("Bowler/" + (bowler_is_star ? "StarScore" : "LocalScore") + "/Text").GetComponent<Text>().text = bowler_score;
        transform.Find("Batsman1/" + (batsman1_is_star ? "StarScore" : "LocalScore") + "/Text").GetComponent<Text>().text = batsman_1;
        transform.Find("Batsman2/" + (batsman2_is_star ? "StarScore" : "LocalScore") + "/Text").GetComponent<Text>().text = batsman_2;
        // is_center chooses between the Center and ScoreManager children for the overs text.
        if (is_center)
        {
            transform.Find("Center/OversRemaining").GetComponent<Text>().text = overs_remaining;
        }
        else
        {
            transform.Find("ScoreManager/OversRemaining").GetComponent<Text>().text = overs_remaining;
        }
    }

    void showNatashaForStars()
    {
        if (PlayerPrefs.GetInt("ftue_step_number", 0) == 0)
        {
            // The panel stays frozen until the prompt's callback hides the tutorial panel and
            // restores speed 1.
            transform.GetComponent<Animator>().speed = 0;
            natasha_panel.GetComponent<FTUESimulationScript>().onTapNatasha("Simulation is based on star rating. More stars, better the player and higher the runs scored", () => {
                natasha_panel.Find("NatashaBG/HighLightCard").gameObject.SetActive(false);
                natasha_panel.gameObject.SetActive(false);
                transform.GetComponent<Animator>().speed = 1;
            }, 
            30, "");
            // The card highlight appears 2 s after the prompt.
            StartCoroutine(showHighlighter());

        }
    }

    IEnumerator showHighlighter()
    {
        yield return new WaitForSeconds(2);
        natasha_panel.Find("NatashaBG/HighLightCard").gameObject.SetActive(true);
    }

    public void setMatchData()
    {
        transform.Find("TeamName").GetComponent<Text>().text = score_manager.match_data.match.home_team_name;
        transform.Find("OppTeamName").GetComponent<Text>().text = score_manager.match_data.match.away_team_name;
        transform.Find("SelfImage").GetComponent<Image>().sprite = score_manager.assignLogoAccordingToID(score_manager.match_data.match.home_team_id);
        transform.Find("OpponentImage").GetComponent<Image>().sprite = score_manager.assignLogoAccordingToID(score_manager.match_data.match.away_team_id);
    }
}
