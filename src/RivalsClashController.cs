/*
 * Fills a two-team match-up screen from the public fields, which must be assigned before Start
 * runs. The home side is drawn at the bottom (BottomBlue, Team2) and the away side at the top
 * (TopBlue, Team1). For each side, at most three players get a name, a bust image and a small
 * image, and the small-image slots left without a player are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Fills the match-up screen once in Start; GameManager.openRivalsClash opens each clash on a new
/// copy of the template.
/// </summary>
public class RivalsClashController : BaseController
{
    public List<PlayerData> home_players;
    public string home_team_name;

    public List<PlayerData> away_players;
    public string away_team_name;

    public int home_ability;
    public int away_ability;
    void Start()
    {
        // count is the 1-based slot number; the loop stops once it reaches 4, so a longer list
        // still fills only Player1 to Player3.
        int count = 1;
        transform.Find("BottomBlue/Name").GetComponent<Text>().text = "YOU";
        transform.Find("BottomBlue/Orange/Power").GetComponent<Text>().text = "" + home_ability;
        foreach (PlayerData pl in home_players)
        {
            transform.Find("Team2/Player" + count + "/NameBox/Text").GetComponent<Text>().text = (pl.name);
            transform.Find("Team2/Player" + count + "/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite =
                    GameManager.instance.getPlayerBustImage(pl.image_id);
            transform.Find("Team2Players/Mask/P" + count).GetComponent<Image>().sprite =
                    GameManager.instance.getPlayerImage(pl.image_id);
            // Only boxes that receive a player are switched on here; boxes for missing players are
            // not touched.
            transform.Find("Team2/Player" + count).gameObject.SetActive(true);
            count += 1;
            if (count == 4)
            {
                break;
            }
        }
        // count is one past the last filled slot, e.g. two players leave count at 3 so only P3 is
        // hidden, and three or more players hide nothing.
        for (int i = count; i < 4; i++)
        {
            transform.Find("Team2Players/Mask/P" + i).gameObject.SetActive(false);
        }


        // Reset so the away side also starts from slot 1.
        count = 1;
        transform.Find("TopBlue/Name").GetComponent<Text>().text = away_team_name.ToUpper();
        transform.Find("TopBlue/Orange/Power").GetComponent<Text>().text = "" + away_ability;
        foreach (PlayerData pl in away_players)
        {
            transform.Find("Team1/Player" + count + "/NameBox/Text").GetComponent<Text>().text = (pl.name);
            transform.Find("Team1/Player" + count + "/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite =
                    GameManager.instance.getPlayerBustImage(pl.image_id);
            transform.Find("Team1Players/Mask/P" + count).GetComponent<Image>().sprite =
                    GameManager.instance.getPlayerImage(pl.image_id);
            transform.Find("Team1/Player" + count).gameObject.SetActive(true);
            count += 1;
            if (count == 4)
            {
                break;
            }
        }
        for (int i = count; i < 4; i++)
        {
            transform.Find("Team1Players/Mask/P" + i).gameObject.SetActive(false);
        }

    }
}
