/*
 * Drives the bowler and batsman panels of the match screen and the ability meters on them.
 * renderBowlerCard draws the current bowler on the Opponent or Home card. On the Home side it also
 * picks the ability icon, advances the meter and wires the portrait and aggression slider.
 * setCurrentBatsmanCards keeps each batsman in a stable slot, 1 or 2, and refills a slot once its
 * player leaves the crease. Batsman meters flow from increaseFillAmount into the innings record
 * through increaseFillAmountInMatchRecord, then to increaseFillAmountInImage, whose tween either
 * arms a button through activateActiveAbilityButton or shows a not-ready message. Shared state
 * lives in class fields such as current_bowler_data, batsman1, batsman2, on_strike_batsman_number,
 * batsman_position_1 and batsman_position_2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class MatchUIController : ActiveAbilityController
{
    /// <summary>
    /// Used in two phases. A call with decrease_scale false lights the glows and scales both cards
    /// up, then waits a second and does nothing more. A later call with decrease_scale true waits a
    /// second, then shrinks both cards to 0.6 and turns the glows off. The negative x scale mirrors
    /// each card horizontally. Slot 1 grows to 0.7 and slot 2 to 0.8. Any player_number other than
    /// 1 or 2 only waits.
    /// </summary>
    IEnumerator sledgeAnimationBowler(int player_number, bool decrease_scale = false)
    {
        if (player_number == 1 && !decrease_scale)
        {
            players_panel.Find("Home/Bowler/Glow").gameObject.SetActive(true);
            players_panel.Find("Opponent/Batsman1/Glow").gameObject.SetActive(true);
            players_panel.Find("Opponent/Batsman1/StealAnimation").gameObject.SetActive(true);
            players_panel.Find("Opponent/Batsman1").DOScale(new Vector3(-0.7f, 0.7f, 0.7f), 0.2f);
            players_panel.Find("Home/Bowler").DOScale(new Vector3(-0.7f, 0.7f, 0.7f), 0.2f).OnComplete(delegate ()
            {
                // Starts only after the bowler's scale-up tween completes. After 0.03 s it calls
                // the named method on this component every 0.01 s, and Unity keeps repeating it
                // until a CancelInvoke for that name.
                InvokeRepeating("decreaseAbilityForPlayerStealBowler", 0.03f, 0.01f);
            });
        }
        else if (player_number == 2 && !decrease_scale)
        {
            players_panel.Find("Home/Bowler/Glow").gameObject.SetActive(true);
            players_panel.Find("Opponent/Batsman2/Glow").gameObject.SetActive(true);
            players_panel.Find("Opponent/Batsman2").DOScale(new Vector3(-0.8f, 0.8f, 0.8f), 0.2f);
            players_panel.Find("Opponent/Batsman2/StealAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Bowler").DOScale(new Vector3(-0.8f, 0.8f, 0.8f), 0.2f).OnComplete(delegate ()
            {
                InvokeRepeating("decreaseAbilityForPlayerStealBowler", 0.03f, 0.01f);
            });
        }

        // Both phases pass through this wait, so the shrink in a true call always comes at least
        // one second after that call starts.
        yield return new WaitForSeconds(1f);

        if (player_number == 1 && decrease_scale)
        {
            players_panel.Find("Home/Bowler/SpecialAbility/StealAnimation").gameObject.SetActive(false);
            players_panel.Find("Opponent/Batsman1").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Home/Bowler").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Home/Bowler/Glow").gameObject.SetActive(false);
            players_panel.Find("Opponent/Batsman1/Glow").gameObject.SetActive(false);
        }
        else if (player_number == 2 && decrease_scale)
        {
            players_panel.Find("Home/Bowler/SpecialAbility/StealAnimation").gameObject.SetActive(false);
            players_panel.Find("Opponent/Batsman2").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Home/Bowler").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Home/Bowler/Glow").gameObject.SetActive(false);
            players_panel.Find("Opponent/Batsman2/Glow").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Extends the helper's event wait by 2 seconds, then fills the steal fields for whichever
    /// batsman is on strike. These fields are filled before the animation starts the repeating
    /// decrease. If on_strike_batsman_number is neither 1 nor 2, only the wait and the bowler's
    /// strength are set.
    /// </summary>
    void handleSledgeActiveAbilityBowler(int player_number, int level_number)
    {
        match_client_helper.WAIT_FOR_EVENT += 2f;
        ability_bowler_steal_bowler = current_bowler_data.strength;

        if (on_strike_batsman_number == 1)
        {
            ability_batsman_steal_bowler = batsman1.strength;
            initial_batsman_ability = ability_batsman_steal_bowler;

            // The amount comes from the helper, given the steal value for this bowler at
            // level_number. The batsman's strength before the steal is kept in
            // initial_batsman_ability.
            decrease_amount_steal_bowler = match_client_helper.decreasePlayerStrength(batsman1, returnStealValue(current_bowler_data, level_number));
            batsman_number_steal_bowler = 1;
            // Batsman strength plus the decrease amount: a strength of 80 and an amount of 10
            // store 90.
            increase_amount_steal_bowler = ability_batsman_steal_bowler + decrease_amount_steal_bowler;
            match_client_helper.setSpecialAbilityRunsForPlayer("", current_bowler_data.id);

            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);
            StartCoroutine(sledgeAnimationBowler(batsman_number_steal_bowler, false));
        }
        else if (on_strike_batsman_number == 2)
        {
            ability_batsman_steal_bowler = batsman2.strength;
            initial_batsman_ability = ability_batsman_steal_bowler;

            decrease_amount_steal_bowler = match_client_helper.decreasePlayerStrength(batsman2, returnStealValue(current_bowler_data, level_number));
            batsman_number_steal_bowler = 2;
            increase_amount_steal_bowler = ability_batsman_steal_bowler + decrease_amount_steal_bowler;
            match_client_helper.setSpecialAbilityRunsForPlayer("", current_bowler_data.id);

            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);
            StartCoroutine(sledgeAnimationBowler(batsman_number_steal_bowler, false));
        }
    }

    /// <summary>
    /// Arms the home bowler's wicket ability. It shows the button animation and turns on raycasts
    /// so the trigger can be tapped. Old listeners are cleared, so repeated arming leaves one click
    /// handler.
    /// </summary>
    void setWicketActiveAbilityBowler(int player_number, int level_number)
    {
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/WicketBtnAnimation").gameObject.SetActive(true);

        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
        {
            // A tap empties the bowler's meter image over 0.2 s and applies the ability with the
            // captured player and level numbers.
            players_panel.Find("Home/Bowler/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
            handleWicketActiveAbilityBowler(player_number, level_number);
        });

    }

    /// <summary>
    /// Applies the wicket ability by setting the local special_ability_bowler flag and the helper's
    /// bowler_special_ability_applied flag. It also sends an "ability_activated" event built from
    /// the bowler's data.
    /// </summary>
    void handleWicketActiveAbilityBowler(int player_number, int level_number)
    {
        special_ability_bowler = true;
        match_client_helper.setSpecialAbilityRunsForPlayer("", current_bowler_data.id);
        firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(current_bowler_data, 1));
        match_client_helper.bowler_special_ability_applied = true;
    }

    void setWicketActiveAbilityBowlerLocalPlayer(int player_number, int level_number)
    {

    }

    /// <summary>
    /// Hides all five trigger icons so the caller can then show exactly the one that fits the
    /// bowler.
    /// </summary>
    void disableActiveAbilityButtonsBowler()
    {
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/4Btn").gameObject.SetActive(false);
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(false);
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(false);
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(false);
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/WicketBtn").gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the icons and hides the Disabled overlay, then shows one icon. For a star bowler,
    /// ability ids 4 and 11 show WicketBtn, 5 shows Sledge, and any other id shows none. Every
    /// other player, star or not, gets WicketBtn.
    /// </summary>
    private void setActiveAbilityImageForPlayerBowler(PlayerData player, string player_number)
    {
        disableActiveAbilityButtonsBowler();
        players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/Disabled").gameObject.SetActive(false);

        if (player.type.ToUpper() == "STAR" && player.classification.ToUpper() == "BOWLER")
        {
            switch (returnPlayerActiveAbilityIdBowler(player))
            {
                case 4:
                    players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/WicketBtn").gameObject.SetActive(true);
                    break;
                case 5:
                    players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);
                    break;
                case 11:
                    players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/WicketBtn").gameObject.SetActive(true);
                    break;
            }
        }
        else
        {
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/WicketBtn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Draws the current bowler's card and stores the bowler's id on the helper. It clears the
    /// ability animation and both sides' passive-ability displays before either branch redraws.
    /// </summary>
    void renderBowlerCard(Match match)
    {
        // is_user_batting is true when the home team is batting. The bowler then belongs to the
        // opponent and is drawn on the Opponent card, read-only, with no meter or controls.
        bool is_user_batting = match.getCurrentInnings().batting_team_id == match.home_team_id;
        MatchBowlingRecord current_bowler_record = match.getCurrentlyBowlingPlayersMatchBowlingRecords();

        current_bowler_data = match.returnPlayerByID(current_bowler_record.player_id);

        match_client_helper.bowler_id = current_bowler_data.id;

        disableAbilityAnimation(-1);
        hidePassiveAbilities("Home");
        hidePassiveAbilities("Opponent");

        if (is_user_batting)
        {
            setPlayerCard(match, "Opponent", "Home", true);

            if (current_bowler_data.type.ToUpper() == "STAR")
            {
                // Only star bowlers show their truncated, upper-cased name; every other bowler is
                // labelled "COMMON".
                players_panel.Find("Opponent/Bowler/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(current_bowler_data.name.ToUpper(), 1);
            }
            else
            {
                players_panel.Find("Opponent/Bowler/Name").GetComponent<Text>().text = "COMMON";
            }
            players_panel.Find("Opponent/Bowler/Style").GetComponent<Text>().text = current_bowler_data.bowling_style.ToUpper();

            // Case-sensitive comparison, unlike the upper-cased type checks around it. Only the
            // exact string "LOCAL" hides the masked bust; any other type loads a bust sprite by
            // image_id.
            if (current_bowler_data.type == "LOCAL")
            {
                players_panel.Find("Opponent/Bowler/Player/Mask").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find("Opponent/Bowler/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Opponent/Bowler/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(current_bowler_data.image_id);
            }

            // Only bowler-classified players show their real strength; any other player bowling
            // shows a fixed "100".
            if (current_bowler_data.classification.ToUpper() == "BOWLER")
            {
                players_panel.Find("Opponent/Bowler/Ability").GetComponent<Text>().text = current_bowler_data.strength.ToString();
            }
            else
            {
                players_panel.Find("Opponent/Bowler/Ability").GetComponent<Text>().text = "100";
            }

            // Reads as runs/wickets (overs). With 24 runs and 2 wickets it starts "24/2 ("
            // followed by oversFromBalls of the balls bowled.
            players_panel.Find("Opponent/Bowler/Score").GetComponent<Text>().text = current_bowler_record.runs_conceded + "/" + current_bowler_record.wickets + " (" + oversFromBalls(current_bowler_record.balls_bowled) + ")";

            if (current_bowler_data.type.ToUpper() == "STAR")
            {
                // Star bowlers get the potential-star background and a passive-ability check in
                // slot "3", and the plain local image is hidden. Non-stars show that local image
                // instead.
                hideOrShowStarPlayerBackground(false, "Opponent", "Bowler");
                checkPotentialStarAndSetBackground("Opponent", current_bowler_data, "Bowler");
                players_panel.Find("Opponent/Bowler/Player/PlayerImageLocal").gameObject.SetActive(false);
                checkPassiveAbility(current_bowler_data, "3", "Opponent");
            }
            else
            {
                hideOrShowStarPlayerBackground(false, "Opponent", "Bowler");
                players_panel.Find("Opponent/Bowler/Player/PlayerImageLocal").gameObject.SetActive(true);
            }
        }
        else
        {
            // Home branch: the local side is bowling, so the ability icon is chosen before the
            // card is filled in.
            setActiveAbilityImageForPlayerBowler(current_bowler_data, "3");
            setPlayerCard(match, "Home", "Opponent", false);
            if (current_bowler_data.type.ToUpper() == "STAR")
            {
                players_panel.Find("Home/Bowler/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(current_bowler_data.name.ToUpper(), 1);
            }
            else
            {
                players_panel.Find("Home/Bowler/Name").GetComponent<Text>().text = "COMMON";
            }
            players_panel.Find("Home/Bowler/Style").GetComponent<Text>().text = current_bowler_data.bowling_style.ToUpper();

            if (current_bowler_data.type == "LOCAL")
            {
                players_panel.Find("Home/Bowler/Player/Mask").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find("Home/Bowler/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Home/Bowler/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(current_bowler_data.image_id);
            }

            hideOrShowStarPlayerBackground(false, "Home", "Bowler");
            if (current_bowler_data.type.ToUpper() == "STAR")
            {
                checkPotentialStarAndSetBackground("Home", current_bowler_data, "Bowler");
                players_panel.Find("Home/Bowler/Player/PlayerImageLocal").gameObject.SetActive(false);
                checkPassiveAbility(current_bowler_data, "3", "Home");
            }
            else
            {
                hideOrShowStarPlayerBackground(false, "Home", "Bowler");
                players_panel.Find("Home/Bowler/Player/PlayerImageLocal").gameObject.SetActive(true);
            }

            // The meter fills level 1 until it reaches 1, after which increaseFillAmountBowler is
            // asked for level 2. Both calls write the result for slot 3.
            if (current_bowler_record.level_1_fill_amount < 1f)
            {
               increaseFillAmountInMatchRecordBowler(current_bowler_data.id, match, increaseFillAmountBowler
                    (current_bowler_record, current_bowler_data, 1), 3 );
            }else{
                increaseFillAmountInMatchRecordBowler(current_bowler_data.id, match, increaseFillAmountBowler
                (current_bowler_record, current_bowler_data, 2), 3 );
            }

            if (current_bowler_data.classification.ToUpper() == "BOWLER")
            {
                players_panel.Find("Home/Bowler/Ability").GetComponent<Text>().text = current_bowler_data.strength.ToString();
            }
            else
            {
                players_panel.Find("Home/Bowler/Ability").GetComponent<Text>().text = "100";
            }
            players_panel.Find("Home/Bowler/Score").GetComponent<Text>().text = current_bowler_record.runs_conceded + "/" + current_bowler_record.wickets + " (" + oversFromBalls(current_bowler_record.balls_bowled) + ")";
            // The aggression text is refreshed from the bowler's data only until the user moves
            // the slider. After that, the slider handler keeps the text.
            if (!aggression_level_bowler_changed)
            {
                setAggressionText(players_panel.Find("Home/Bowler/Slider"), false, current_bowler_data, "bowl");
            }

            players_panel.Find("Home/Bowler/Player").GetComponent<Button>().onClick.RemoveAllListeners();
            // Tapping the bowler portrait opens the battle card for the current bowler.
            players_panel.Find("Home/Bowler/Player").GetComponent<Button>().onClick.AddListener(delegate
            {
                battle_card.GetComponent<BattleCardController>().renderBattleCard(current_bowler_data, true, false);
                battle_card.gameObject.SetActive(true);
            });

            // Old listeners are removed before adding, so each render of the home bowler card
            // leaves a single handler on the slider.
            players_panel.Find("Home/Bowler/Slider").GetComponent<Slider>().onValueChanged.RemoveAllListeners();
            // The handler marks the aggression as changed even when the move is rejected.
            players_panel.Find("Home/Bowler/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate (float a) {
                aggression_level_bowler_changed = true;
                // Values below 1 are snapped back to 1. Setting a Slider's value to a different
                // number fires onValueChanged again, so the text is then updated by a second call
                // with 1.
                if (players_panel.Find("Home/Bowler/Slider").GetComponent<Slider>().value < 1)
                {
                    players_panel.Find("Home/Bowler/Slider").GetComponent<Slider>().value = 1;
                }
                else
                {
                    setAggressionText(players_panel.Find("Home/Bowler/Slider"), true, current_bowler_data, "bowl", 
                    players_panel.Find("Home/Bowler/Slider").GetComponent<Slider>().value);
                }
            });
        }
    }

    /// <summary>
    /// Slot fields batsman_position_1 and batsman_position_2 track which card slots are held. With
    /// both empty, on-strike goes to slot 1 and off-strike to slot 2. With one slot held, the empty
    /// slot gets whichever current batsman is not the held player, so cards do not swap when the
    /// strike rotates.
    /// </summary>
    public void setCurrentBatsmanCards(Match match, bool is_pre_over = false)
    {

        MatchBattingRecord current_onstrike_batsman_record = match.getOnstrikeBatsmanBattingRecord();
        MatchBattingRecord current_offstrike_batsman_record = match.getOffstrikeBatsmanBattingRecord();

        if (!batsman_position_1 && !batsman_position_2)
        {
            setPlayerDataForBatsman(match, current_onstrike_batsman_record, 1);
            setPlayerDataForBatsman(match, current_offstrike_batsman_record, 2);
            callBatsmanCardRendering(match, current_onstrike_batsman_record, current_offstrike_batsman_record, is_pre_over);
        }
        else if (!batsman_position_1 && batsman_position_2)
        {
            // If batsman2 is now on strike, the other current batsman is the off-strike one, so
            // that record goes into slot 1.
            if (batsman2.id == match.getOnstrikeBatsmanBattingRecord().player_id)
            {
                setPlayerDataForBatsman(match, current_offstrike_batsman_record, 1);
                callBatsmanCardRendering(match, current_onstrike_batsman_record, current_offstrike_batsman_record, is_pre_over);
            }
            else
            {
                setPlayerDataForBatsman(match, current_onstrike_batsman_record, 1);
                callBatsmanCardRendering(match, current_onstrike_batsman_record, current_offstrike_batsman_record, is_pre_over);
            }
        }
        else if (batsman_position_1 && !batsman_position_2)
        {
            // Mirror of the case above for a held slot 1: the batsman who is not batsman1 goes
            // into slot 2.
            if (batsman1.id == match.getOnstrikeBatsmanBattingRecord().player_id)
            {
                setPlayerDataForBatsman(match, current_offstrike_batsman_record, 2);
                callBatsmanCardRendering(match, current_onstrike_batsman_record, current_offstrike_batsman_record, is_pre_over);
            }
            else
            {
                setPlayerDataForBatsman(match, current_onstrike_batsman_record, 2);
                callBatsmanCardRendering(match, current_onstrike_batsman_record, current_offstrike_batsman_record, is_pre_over);
            }
        }
        else if (batsman_position_1 && batsman_position_2)
        {
            // Both slots are held, so check whether one of those players has left the crease.
            checkIfBatsmanAreOut(match);
            

            // checkIfBatsmanAreOut frees at most one slot. The recursive call then lands in a
            // one-held branch, which does not recurse again. It passes no is_pre_over, so its
            // rendering uses false.
            if( !batsman_position_1 || !batsman_position_2){
                if(batsman_position_to_be_checked){
                    setCurrentBatsmanCards(match);
                }
            }
            callBatsmanCardRendering(match, current_onstrike_batsman_record, current_offstrike_batsman_record, is_pre_over);
        }
    }

    /// <summary>
    /// League matches use their own renderer; both receive the same records and is_pre_over flag.
    /// </summary>
    void callBatsmanCardRendering(Match match, MatchBattingRecord onStrikeBatsmanRecordForRendering, MatchBattingRecord offStrikeBatsmanRecordForRendering, bool is_pre_over = false)
    {
        if (isLeagueMatch())
        {
            renderBatsmanCardLeague(match, onStrikeBatsmanRecordForRendering, offStrikeBatsmanRecordForRendering, is_pre_over);
        }
        else
        {
            renderBatsmanCard(match, onStrikeBatsmanRecordForRendering, offStrikeBatsmanRecordForRendering, is_pre_over);
        }
    }

    bool isLeagueMatch()
    {
        // Exact, case-sensitive match on "LEAGUE".
        return match_client_helper.match_type == "LEAGUE";
    }

    /// <summary>
    /// Frees the slot of a stored batsman who is neither current batsman. Slot 1 is tested first
    /// and slot 2 only if slot 1 still matches, so one call frees at most one slot.
    /// batsman_position_to_be_checked tells the caller whether a refill is needed.
    /// </summary>
    void checkIfBatsmanAreOut(Match match)
    {
        MatchBattingRecord current_onstrike_batsman_record = match.getOnstrikeBatsmanBattingRecord();
        MatchBattingRecord current_offstrike_batsman_record = match.getOffstrikeBatsmanBattingRecord();

        if (batsman1.id != current_onstrike_batsman_record.player_id && batsman1.id != current_offstrike_batsman_record.player_id)
        {
            batsman_position_1 = false;
            batsman_position_to_be_checked = true;
        }
        else if (batsman2.id != current_onstrike_batsman_record.player_id && batsman2.id != current_offstrike_batsman_record.player_id)
        {
            batsman_position_2 = false;
            batsman_position_to_be_checked = true;
        }else{
            batsman_position_to_be_checked = false;
        }
    }

    /// <summary>
    /// Adds fill_amount to the meter of every batting record whose player_id matches; the loop does
    /// not stop at the first match. If no record matches, nothing changes and nothing is drawn.
    /// </summary>
    void increaseFillAmountInMatchRecord(string batsman_id, Match match, float fill_amount, int player_number, bool is_pre_over = false)
    {
        for (int i = 0; i < match.getCurrentInnings().batting_score_card.Count; i++)
        {
            if (match.getCurrentInnings().batting_score_card[i].player_id == batsman_id)
            {
                if(match.getCurrentInnings().batting_score_card[i].level_1_fill_amount < 1f){
                    match.getCurrentInnings().batting_score_card[i].level_1_fill_amount += fill_amount;

                    // Overflow moves into level 2 by assignment, replacing what level 2 held, and
                    // level 1 is capped at 1. From 0.9 with 0.3 added, level 1 reaches 1.2, so
                    // level 2 becomes 0.2 and level 1 becomes 1.
                    if(match.getCurrentInnings().batting_score_card[i].level_1_fill_amount > 1f){
                        match.getCurrentInnings().batting_score_card[i].level_2_fill_amount = match.getCurrentInnings().batting_score_card[i].level_1_fill_amount - 1f;
                        match.getCurrentInnings().batting_score_card[i].level_1_fill_amount = 1f;
                    }
                }

                // This runs only when level 1 was already full before this ball, so the carried
                // excess is not added twice. In the example, level 2 ends at 0.2.
                else if(match.getCurrentInnings().batting_score_card[i].level_1_fill_amount == 1f){
                    match.getCurrentInnings().batting_score_card[i].level_2_fill_amount += fill_amount;
                }
                // Only the level 1 value is drawn, with level number 1; level 2 is kept in the
                // record but not shown here.
                increaseFillAmountInImage(player_number, 1, match.getCurrentInnings().batting_score_card[i].level_1_fill_amount, is_pre_over);
            }
        }
    }

    /// <summary>
    /// Returns the fraction of a meter earned by the runs on the last ball. In both branches the
    /// helper is then told to set that player's last-ball runs to 0.
    /// </summary>
    float increaseFillAmount(MatchBattingRecord batsman_record, PlayerData batsman_data, int level_number, bool is_pre_over = false)
    {
        if (batsman_data.type.ToUpper() == "STAR" && batsman_data.classification.ToUpper() == "BATSMAN")
        {
            // Star batsmen: the fill factor for those runs, divided by the maximum for
            // level_number, gives the share of the meter.
            float fillAmount = (float)returnFillFactor(batsman_record.run_on_last_ball, batsman_data);

            float maxFillAmount = returnMaxFillAmount(batsman_data, level_number);
            match_client_helper.changeRunOnLastBall(batsman_record.player_id, "", 0);

            return fillAmount / maxFillAmount;
        }
        else
        {
            // Any other batsman fills 16.67% per run: 1 run gives 0.1667, 4 runs give 0.6668, and
            // 6 runs give 1.0002, so a single six fills the meter.
            float fillAmount = batsman_record.run_on_last_ball * 16.67f / 100.0f;
            match_client_helper.changeRunOnLastBall(batsman_record.player_id, "", 0);
            return fillAmount;
        }
    }

    /// <summary>
    /// Handles level 1 only; any other level_number leaves the images untouched. The check runs
    /// after the 0.3 s tween completes and reads the image's real fillAmount, not the requested
    /// value.
    /// </summary>
    void increaseFillAmountInImage(int player_number, int level_number, float fill_amount, bool is_pre_over = false)
    {
        if (level_number == 1)
        {
            if (player_number == 1)
            {
                players_panel.Find("Home/Batsman1/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(fill_amount, 0.3f).OnComplete(delegate ()
                {
                    if (players_panel.Find("Home/Batsman1/SpecialAbility/Image").GetComponent<Image>().fillAmount >= 1)
                    {
                        // A full meter arms the ability only for the on-strike batsman. A full
                        // meter on the non-striker stays armed-looking with no button and no
                        // message.
                        if (player_number == on_strike_batsman_number)
                        {
                            activateActiveAbilityButton(player_number, level_number);
                        }
                    }
                    else
                    {
                        // A meter below 1 shows "WAIT FOR NEXT OVER" before an over and "NOT READY
                        // YET" otherwise.
                        if (is_pre_over)
                        {
                            callNotReadyYet(player_number, "WAIT FOR NEXT OVER");
                        }
                        else
                        {
                            callNotReadyYet(player_number, "NOT READY YET");
                        }
                    }
                });
            }
            else if (player_number == 2)
            {
                players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(fill_amount, 0.3f).OnComplete(delegate ()
                {
                    if (players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>().fillAmount >= 1)
                    {
                        if (player_number == on_strike_batsman_number)
                        {
                            activateActiveAbilityButton(player_number, level_number);
                        }
                    }
                    else
                    {
                        if (is_pre_over)
                        {
                            callNotReadyYet(player_number, "WAIT FOR NEXT OVER");
                        }
                        else
                        {
                            callNotReadyYet(player_number, "NOT READY YET");
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Maps the slot's batsman ability id to its arming method: 1 Hustle, 2 TwoX, 3 Steal, 10
    /// local-player Hustle. Any other id arms nothing.
    /// </summary>
    void activateActiveAbilityButton(int player_number, int level_number)
    {
        if (player_number == 1)
        {
            switch (returnPlayerActiveAbilityId(batsman1))
            {
                case 1:
                    setHustleActiveAbility(player_number, level_number);
                    break;
                case 2:
                    setTwoXActiveAbility(player_number, level_number);
                    break;
                case 3:
                    setStealActiveAbility(player_number, level_number);
                    break;
                case 10:
                    setHustleActiveAbilityLocalPlayer(player_number, level_number);
                    break;
            }
        }
        else if (player_number == 2)
        {
            switch (returnPlayerActiveAbilityId(batsman2))
            {
                case 1:
                    setHustleActiveAbility(player_number, level_number);
                    break;
                case 2:
                    setTwoXActiveAbility(player_number, level_number);
                    break;
                case 3:
                    setStealActiveAbility(player_number, level_number);
                    break;
                case 10:
                    setHustleActiveAbilityLocalPlayer(player_number, level_number);
                    break;
            }
        }
    }

    /// <summary>
    /// Arms the local-player Hustle for slot 1 or 2. It shows the 4-button animation and enables
    /// raycasts, and replaces old listeners so one tap handler remains. A tap empties that slot's
    /// meter over 0.2 s and applies the ability.
    /// </summary>
    void setHustleActiveAbilityLocalPlayer(int player_number, int level_number)
    {
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(true);

            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                players_panel.Find("Home/Batsman1/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                handleHustleActiveAbilityLocalPlayer(player_number, level_number);
            });
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                handleHustleActiveAbilityLocalPlayer(player_number, level_number);
            });
        }
    }

}
