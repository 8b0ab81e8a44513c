/*
 * Builds and handles the panel for choosing the next bowler during a match. renderNextBowlers
 * fills numbered card slots under next_player_panel with eligible bowlers from the current
 * innings' bowling card, records each shown id in bowlers, and wires every filled card through
 * selectNextBowler. Clicking a card clears that list and hides the panel. After four seconds it
 * passes the chosen id to match_client_helper and restarts match event generation.
 * changeBattingOrder separately moves a yet-to-bat player up the current innings' batting card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public partial class MatchUIController : ActiveAbilityController
{
    public int ftue_step = -1;
    public bool active_special_ability = true;
    private bool batsman_position_to_be_checked = true;
    private int runs_to_reach_level_1_active_ability = 6;
    private int runs_to_reach_level_2_active_ability = 10;
    private int MAX_BALLS = 60;
    private int MAX_BALLS_LEAGUE = 120;
    private float batsman_1_aggression_value = 3;
    private float batsman_2_aggression_value = 3;
    private bool player_sprites_to_be_swapped = true;
    private string current_bowler_id = "";
    private string onstrike_batsman_id = "";
    private string offstrike_batsman_id = "";
    private int batsman_position = 3, bowling_position = 2;
    /// <summary>
    /// Ids already placed on the open bowler panel. The render loops skip any id found here, and
    /// the card click handler clears it so the next panel starts empty.
    /// </summary>
    private List<string> bowlers = new List<string>();
    /// <summary>
    /// Deactivates only the direct children of the given transform, because enumerating a Transform
    /// yields its immediate children.
    /// </summary>
    void hidePlayers (Transform transform_to_hidden) {
        foreach (Transform child in transform_to_hidden) {
            child.gameObject.SetActive (false);
        }
    }
    /// <summary>
    /// Moves the yet-to-bat record whose id matches player_id to slot total_wickets + 1 of the
    /// batting card and shifts the records in between one place later. Example: with 3 wickets idx
    /// is 2, so the target is slot 4. If the match sits at slot 7, slots 7, 6 and 5 take the
    /// records from 6, 5 and 4, and then player is written into slot 4.
    /// </summary>
    void changeBattingOrder (string player_id, MatchBattingRecord player) {
        int idx = match_client_helper.match_data.match.getCurrentInnings().total_wickets - 1;
        int new_idx_to_find_player = 0;
        foreach (MatchBattingRecord batter in match_client_helper.match_data.match.getCurrentInnings().batting_score_card) {
            // Only a record still marked yet_to_bat matches, so an entry with the same id that has
            // already batted is passed over.
            if (player_id == batter.player_id && batter.yet_to_bat) break;
            new_idx_to_find_player++;
        }
        // Walks downward so each record is copied before its own slot is overwritten. The found
        // player's old slot is the first one overwritten.
        for (int i = new_idx_to_find_player; i > (idx + 2); i--) {
            match_client_helper.match_data.match.getCurrentInnings().batting_score_card[i] = match_client_helper.match_data.match.getCurrentInnings().batting_score_card[i - 1];
        }
        match_client_helper.match_data.match.getCurrentInnings().batting_score_card[idx + 2] = player;
    }
    void changeBowlingOrder () {

    }
    void selectNextBowler (Transform bowler) {
        // Card slots are reused each time the panel opens, so old handlers are removed first.
        // Otherwise one click would also fire every earlier selection.
        bowler.GetComponent<Button> ().onClick.RemoveAllListeners ();
        bowler.GetComponent<Button> ().onClick.AddListener (() => {
            //hide next panel
            bowlers.Clear();
            hidePlayers (next_player_panel.Find ("Batsmen"));
            next_player_panel.parent.Find ("BackgroundNextPlayer").gameObject.SetActive (false);
            next_player_panel.gameObject.SetActive (false);
            //transition
            StartCoroutine(waitForTimeBowler (bowler));
        });


    }

    /// <summary>
    /// The pause flag and next_bowler_id are both set before startOrStopGeneratingMatchEvents(true)
    /// is called, four seconds after the panel was hidden.
    /// </summary>
    private IEnumerator waitForTimeBowler (Transform bowler) {
        yield return new WaitForSeconds(4f);
        match_client_helper.pause_event_generation_for_wicket = false;
        match_client_helper.next_bowler_id = bowler.GetComponent<BatsmanCardController> ().player_id;
        match_client_helper.startOrStopGeneratingMatchEvents (true);
    }

    /// <summary>
    /// Sums balls_bowled over every bowling record with this id, so duplicate records for one
    /// bowler add up. For example, records of 6 and 4 balls give 10, which still passes the
    /// under-12 check for star bowlers.
    /// </summary>
    int getTotalBallsBowled (string bowler_id) {
        int balls_bowled = 0;
        foreach (MatchBowlingRecord bowler in match_client_helper.match_data.match.getCurrentInnings().bowling_score_card) {
            if (bowler.player_id == bowler_id) {
                balls_bowled += bowler.balls_bowled;
            }
        }
        return balls_bowled;
    }

    void addLocalPlayers () {
        
    }

    void renderNextBowlers() {
        disableAbilityAnimation(3);
        next_player_panel.Find("Header/Text").GetComponent<Text> ().text = "SELECT NEXT BOWLER";
        next_player_panel.Find("Header/LeftBall").gameObject.SetActive(true);
        next_player_panel.Find("Header/RightBall").gameObject.SetActive(true);
		// Slot names are one-based (Batsman1, Batsman2, ...). The local-player loop continues from
		// the slot after the last star card.
		int i = 1;
        foreach (MatchBowlingRecord bowler in match_client_helper.match_data.match.getCurrentInnings().bowling_score_card) {
            // A star bowler qualifies when not marked currently_bowling, under 12 balls in total,
            // and not already on the panel. The type is upper-cased, so the STAR match ignores
            // case.
            if (!bowler.currently_bowling && getTotalBallsBowled(bowler.player_id) < 12 && match_client_helper.match_data.match.returnPlayerByID (bowler.player_id).type.ToUpper () == "STAR" && !bowlers.Contains(bowler.player_id)) {
                next_player_panel.Find ("Batsmen/Batsman" + i).GetComponent<BatsmanCardController> ().assignValues (null, bowler);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Details/Name").GetComponent<Text> ().text = bowler.player_name;
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Details/Ability").GetComponent<Text> ().text = match_client_helper.match_data.match.returnPlayerByID (bowler.player_id).strength.ToString ();
                next_player_panel.Find ("Batsmen/Batsman" + i + "/PlayerMask/PlayerImage").GetComponent<Image> ().sprite = GameManager.instance.getPlayerImage(match_client_helper.match_data.match.returnPlayerByID (bowler.player_id).image_id);
                // Star portraits are tinted white and their greyscale rarity overlay is hidden.
                // The local loop below tints black and shows the overlay.
                next_player_panel.Find ("Batsmen/Batsman" + i + "/PlayerMask/PlayerImage").GetComponent<Image> ().color = AppHelper.hexToColor("FFFFFF");
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Rarity/Image").GetComponent<Image> ().sprite = GameManager.instance.getRarityImage (match_client_helper.match_data.match.returnPlayerByID (bowler.player_id).rarity_level);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Rarity/ImageGreyScale").gameObject.SetActive(false);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Details/Type").gameObject.SetActive (false);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/YetToBat").gameObject.SetActive (false);
                bowlers.Add(bowler.player_id);
                next_player_panel.Find ("Batsmen/Batsman" + i).gameObject.SetActive (true);
                selectNextBowler (next_player_panel.Find ("Batsmen/Batsman" + i));
                i++;
            }
        }
        //to include local player in bowling card
        foreach (MatchBowlingRecord bowler in match_client_helper.match_data.match.getCurrentInnings().bowling_score_card) {
            // Local bowlers get a higher limit of 18 balls. The break adds at most one local
            // bowler per render, placed after the star cards.
            if (!bowler.currently_bowling && getTotalBallsBowled(bowler.player_id) < 18 && match_client_helper.match_data.match.returnPlayerByID (bowler.player_id).type.ToUpper () == "LOCAL" && !bowlers.Contains(bowler.player_id)) {
                next_player_panel.Find ("Batsmen/Batsman" + i).GetComponent<BatsmanCardController> ().assignValues (null, bowler);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/PlayerMask/PlayerImage").GetComponent<Image> ().sprite = GameManager.instance.getPlayerImage (match_client_helper.match_data.match.returnPlayerByID (bowler.player_id).image_id);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/PlayerMask/PlayerImage").GetComponent<Image> ().color = AppHelper.hexToColor("000000");
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Details/Ability").GetComponent<Text> ().text = match_client_helper.match_data.match.returnPlayerByID (bowler.player_id).strength.ToString ();
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Details/Name").GetComponent<Text> ().text = bowler.player_name;
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Details/Type").gameObject.SetActive (false);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Rarity/ImageGreyScale").gameObject.SetActive(true);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/YetToBat").gameObject.SetActive (false);
                next_player_panel.Find ("Batsmen/Batsman" + i + "/Details/Type").gameObject.SetActive (false);
                bowlers.Add(bowler.player_id);
                next_player_panel.Find ("Batsmen/Batsman" + i).gameObject.SetActive (true);
                selectNextBowler (next_player_panel.Find ("Batsmen/Batsman" + i));
                break;
            }
        }
        // Slots not filled on this render are not touched here. The click handler's hidePlayers
        // call is what deactivates the cards.
        next_player_panel.parent.Find ("BackgroundNextPlayer").gameObject.SetActive (true);
        next_player_panel.gameObject.SetActive (true);
        disableAbilityAnimation(3);
    }
}
