/*
 * Shows the pre-match page against a campaign rival. OnEnable reads the tutorial state from the
 * bundle, draws both teams and then wires the buttons, in that order, because setButtons reads
 * is_ftue to decide whether to start the tutorial. The player's own team is drawn in away_panel,
 * which also holds the Edit Lineup and Play buttons, and the opponent is drawn in home_panel. Play
 * asks GameManager for a match id through a coroutine. During the tutorial a hand pointer is
 * placed on a button, and ftue_step decides which action its tap runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Networking;

public class RivalsVsPageController : BaseController
{
    public string opp_id;
    public CampaignData campaign_data;
    public Transform home_panel;
    public Transform away_panel;
    public WorldTourTeam opp_wt_team;
    public WorldTourTeam self_wt_team;
    public string home_logo_url;
    public string away_logo_url;
    /// <summary>
    /// Set only from the bundle; with no bundle they default to false and 0, and no tutorial runs.
    /// </summary>
    private bool is_ftue;
    private int ftue_step;
    

    private void OnEnable()
    {
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;
        ftue_step = bundle != null ? bundle.getInt("ftue_step", 0) : 0;
        GameManager.instance.setHeaderName("Start Match");
        // self_wt_team and opp_wt_team must be assigned before the page is enabled, since both are
        // read here.
        renderTeam(self_wt_team, self_wt_team.team.city_name, true);
        renderTeam(opp_wt_team, opp_wt_team.team.city_name, false);
        setButtons();
    }

    private void renderTeam(WorldTourTeam wt_team, string city, bool is_home)
    {    
        // is_home true selects away_panel, so the own team lands on the panel whose buttons
        // setButtons wires.
        Transform panel = is_home ? away_panel : home_panel;
        panel.Find("TeamName").GetComponent<Text>().text = wt_team.team.name;
        panel.Find("Power").GetComponent<Text>().text = wt_team.team.team_strength.ToString();
        panel.Find("Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(city);
        renderPlayers(panel, wt_team.players);
    }

    private void renderPlayers(Transform panel, List<PlayerData> players)
    {
        // Slots are named Player1, Player2 and so on. count is advanced before the lookahead
        // check, e.g. a panel with Player1 to Player5 and three players shows slots 1 to 3, leaves
        // count at 4, and the loop below hides 4 and 5.
        int count = 1;
        foreach (PlayerData player in players)
        {
            panel.Find("Player" + count).GetComponent<Image>().sprite =
                GameManager.instance.getPlayerImage(player.image_id);
            panel.Find("Player" + count++).gameObject.SetActive(true);
            // The players beyond the panel's last slot are not shown.
            if (panel.Find("Player" + count) == null)
            {
                break;
            }
        }
        // The slots beyond this team's players are hidden, as the page is kept from its last team.
        while (panel.Find("Player" + count) != null)
        {
            panel.Find("Player" + count++).gameObject.SetActive(false);
        }
    }

    private void setButtons()
    {
        // Listeners are cleared on each enable so repeated visits don't stack handlers.
        away_panel.Find("EditLineup").GetComponent<Button>().onClick.RemoveAllListeners();
        away_panel.Find("EditLineup").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Outside the tutorial these calls pass false and -1 as the tutorial arguments; the
            // tutorial handlers below pass is_ftue and a step instead.
            GameManager.instance.gotoSetOrder("-1", "QUICK_MATCH", false, "CAMPAIGN");
        });

        away_panel.Find("Play").GetComponent<Button>().onClick.RemoveAllListeners();
        away_panel.Find("Play").GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(GameManager.instance.getMatchIdForQuickMatch(opp_id, "CAMPAIGN", campaign_data, false, -1));
            GameManager.instance.startLoader();
        });
        

        if (is_ftue)
        {
            StartCoroutine(waitAndStartTutorial());
        }
    }

    private IEnumerator waitAndStartTutorial()
    {
        // The coroutine runs on this object, so deactivating the page before the delay ends stops
        // it and no pointer is shown.
        yield return new WaitForSeconds(0.6f);
        if (is_ftue && ftue_step == 0)
        {
            HandPointerData data = new HandPointerData();
            data.pointer_panel = away_panel.Find("Play").gameObject;
            data.forced_hand_pointer = true;
            data.position = "BOTTOM";
            // Event names join the step, a literal "1" and the action, e.g. step 2 gives
            // "hand_pointer_rivals_vs_match21seen"; the click handler logs the matching "clicked"
            // name.
            firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "seen");
            data.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "clicked");
                // Steps 0 and 1 behave the same: a forced pointer on Play whose tap requests the
                // match with the tutorial flag and the current step.
                StartCoroutine(GameManager.instance.getMatchIdForQuickMatch(opp_id, "CAMPAIGN", campaign_data, is_ftue, ftue_step));
            };
            GameManager.instance.renderTutorial(data);
        }
        else if (is_ftue && ftue_step == 1)
        {
            HandPointerData data = new HandPointerData();
            data.pointer_panel = away_panel.Find("Play").gameObject;
            data.forced_hand_pointer = true;
            data.position = "BOTTOM";
            firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "seen");
            data.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "clicked");
                StartCoroutine(GameManager.instance.getMatchIdForQuickMatch(opp_id, "CAMPAIGN", campaign_data, is_ftue,
                    ftue_step));
            };
            GameManager.instance.renderTutorial(data);
        }
        else if (is_ftue && ftue_step == 2)
        {
            HandPointerData data = new HandPointerData();
            // Step 2 points at Edit Lineup instead, and its tap opens the set-order page with the
            // tutorial flag.
            data.pointer_panel = away_panel.Find("EditLineup").gameObject;
            data.forced_hand_pointer = true;
            data.position = "BOTTOM";
            firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "seen");
            data.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "clicked");
                var bundle = new Bundle();
                bundle.setCampaignData("campaign_data", campaign_data);
                bundle.setString("opp_id", opp_id);
                GameManager.instance.gotoSetOrder("-1", "QUICK_MATCH", is_ftue, "CAMPAIGN");
            };
            GameManager.instance.renderTutorial(data);

        }
        else if (is_ftue && ftue_step == 3)
        {
            HandPointerData data = new HandPointerData();
            data.pointer_panel = away_panel.Find("Play").gameObject;
            data.forced_hand_pointer = true;
            data.position = "BOTTOM";
            firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "seen");
            data.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_rivals_vs_match" + ftue_step + "1" + "clicked");
                // Step 3 records the tutorial as ended in PlayerPrefs before the match request and
                // passes ftue_step - 1, i.e. 2, as the step. Any step other than 0 to 3 shows no
                // pointer.
                PlayerPrefs.SetInt("is_ftue_ended",1);
                StartCoroutine(GameManager.instance.getMatchIdForQuickMatch(opp_id, "CAMPAIGN", campaign_data, is_ftue,
                    ftue_step - 1));
            };
            GameManager.instance.renderTutorial(data);
        }
    }

    
}
