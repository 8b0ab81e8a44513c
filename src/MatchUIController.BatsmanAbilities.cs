/*
 * Drives the batsman side of active abilities in a match: arming a batsman's trigger button,
 * reacting to its press, and playing the tween feedback. Each set method shows a ready animation,
 * makes the TriggerAbility button clickable, replaces its listeners and binds a closure over
 * player_number and level_number that drains the ability fill image and calls the matching
 * handler. The handlers act only when the chosen batsman is on strike. They set the per-batsman
 * special ability flags, register the ability with match_client_helper and the tracker, and for
 * Hustle score a boundary through handleRunsOnBall when the play-area flag is on. Level 2 also
 * raises the batsman's ability, and the steal helpers drain the bowler's ability one point per
 * call before animating the stolen amount across to the batsman.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;
using Facebook.Unity;

public partial class MatchUIController : ActiveAbilityController
{
    /// <summary>
    /// Local-player Hustle handler that scores four rather than six. The main block runs only when
    /// player_number equals on_strike_batsman_number, so choosing the non-striker only reveals the
    /// 4Btn object at the end. Levels 1 and 2 run identical steps here, and any other level skips
    /// straight to the 4Btn step.
    /// </summary>
    private void handleHustleActiveAbilityLocalPlayer(int player_number, int level_number)
    {
        if (player_number == on_strike_batsman_number)
        {
            if (level_number == 1)
            {
                if (player_number == 1)
                {
                    players_panel.Find("Home/Batsman1/BatsmanCardAnimation").gameObject.SetActive(true);
                    // The last argument is play_area_sa_1, so the flag that gates the play-area
                    // block below is also passed to fireAnimation.
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_1);
                    special_ability_batsman_1 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman1.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman1, 1));

                    // match_client_helper keeps its own used-ability flag, set together with
                    // special_ability_batsman_1.
                    match_client_helper.batsman_1_special_ability_applied = true;

                    // When the play-area flag is false, only the panel animation, the flags and
                    // the tracking happen and no runs are scored. WAIT_FOR_EVENT is set to 5.0
                    // before handleRunsOnBall(true, 4) is called, so that value is already in
                    // place when the four is scored.
                    if (play_area_sa_1)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 4);
                    }
                }
                else
                {
                    players_panel.Find("Home/Batsman2/BatsmanCardAnimation").gameObject.SetActive(true);
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_2);
                    special_ability_batsman_2 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman2.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman2, 1));

                    match_client_helper.batsman_2_special_ability_applied = true;

                    if (play_area_sa_2)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 4);
                    }
                }

                // Reached after either batsman's branch, so level 1 always ends by passing
                // player_number to disableAbilityAnimation.
                disableAbilityAnimation(player_number);
            }
            else if (level_number == 2)
            {
                // Same steps as level 1; the only difference is the level 2 passed to
                // returnPlayerTypeAndClassificationActiveAbility.
                if (player_number == 1)
                {
                    players_panel.Find("Home/Batsman1/BatsmanCardAnimation").gameObject.SetActive(true);
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_1);
                    special_ability_batsman_1 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman1.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman1, 2));

                    match_client_helper.batsman_1_special_ability_applied = true;

                    if (play_area_sa_1)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 4);
                    }
                }
                else
                {
                    players_panel.Find("Home/Batsman2/BatsmanCardAnimation").gameObject.SetActive(true);
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_2);
                    special_ability_batsman_2 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman2.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman2, 2));

                    match_client_helper.batsman_2_special_ability_applied = true;

                    if (play_area_sa_2)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 4);
                    }
                }

                disableAbilityAnimation(player_number);
            }
        }

        // Runs whether or not the ability fired. For player 1 or 2 the 4Btn object under that
        // batsman's trigger is shown, and any other number shows nothing.
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/4Btn").gameObject.SetActive(true);
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/4Btn").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Arms the Hustle button for batsman 1 or 2, and any other number does nothing. The click
    /// closure captures player_number and level_number, so the values passed when arming are the
    /// ones used on every later press.
    /// </summary>
    private void setHustleActiveAbility(int player_number, int level_number)
    {
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(true);
            // raycastTarget must be on for the Image to take the pointer hit that lets the Button
            // register a click.
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;

            // Runtime listeners are cleared first, so arming again replaces the handler instead of
            // stacking it, and one press calls handleHustleActiveAbility once.
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                // Tweens the meter fill to 0 over 0.2 s. The tween is not awaited, so the handler
                // runs at once and the drain plays alongside it.
                players_panel.Find("Home/Batsman1/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                handleHustleActiveAbility(player_number, level_number);
            });
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;

            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                handleHustleActiveAbility(player_number, level_number);
            });
        }
    }
    /// <summary>
    /// Hustle handler bound to the button. It follows the local-player variant but scores six
    /// through handleRunsOnBall(true, 6), and at level 2 it also raises the batsman's ability. If
    /// the batsman is not on strike, only the 6Btn step at the end runs.
    /// </summary>
    private void handleHustleActiveAbility(int player_number, int level_number)
    {
        if (player_number == on_strike_batsman_number)
        {
            if (level_number == 1)
            {
                if (player_number == 1)
                {
                    players_panel.Find("Home/Batsman1/BatsmanCardAnimation").gameObject.SetActive(true);
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_1);
                    special_ability_batsman_1 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman1.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman1, 1));
                    match_client_helper.batsman_1_special_ability_applied = true;

                    // The six is applied only when play_area_sa_1 is set; otherwise the press just
                    // updates the flags, the tracking and the panel animation.
                    if (play_area_sa_1)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 6);
                    }
                }
                else
                {
                    players_panel.Find("Home/Batsman2/BatsmanCardAnimation").gameObject.SetActive(true);
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_2);
                    special_ability_batsman_2 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman2.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman2, 1));
                    match_client_helper.batsman_2_special_ability_applied = true;

                    if (play_area_sa_2)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 6);
                    }
                }

                // Level 1 ends here for both batsmen before the 6Btn step below.
                disableAbilityAnimation(player_number);
            }
            else if (level_number == 2)
            {
                if (player_number == 1)
                {
                    // Level 2 starts with the same animation, flag and runs-reset steps as level
                    // 1, then raises the ability before tracking.
                    players_panel.Find("Home/Batsman1/BatsmanCardAnimation").gameObject.SetActive(true);
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_1);
                    special_ability_batsman_1 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman1.id, "");

                    //Incerase Player Ability
                    increasePlayerAbility(batsman1);
                    // Plays the grow-and-recolour pulse on the Batsman1 Ability label after
                    // increasePlayerAbility. The string must match the child name under Home
                    // exactly.
                    levelTwoAbilityIncrease("Batsman1");

                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman1, 2));
                    match_client_helper.batsman_1_special_ability_applied = true;

                    if (play_area_sa_1)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 6);
                    }
                }
                else
                {
                    players_panel.Find("Home/Batsman2/BatsmanCardAnimation").gameObject.SetActive(true);
                    fireAnimation(true, 2, 3.0f, 1, true, play_area_sa_2);
                    special_ability_batsman_2 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman2.id, "");

                    //Incerase Player Ability
                    increasePlayerAbility(batsman2);
                    // Same pulse for the second batsman's label, keyed by the Batsman2 child name.
                    levelTwoAbilityIncrease("Batsman2");

                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman2, 2));
                    match_client_helper.batsman_2_special_ability_applied = true;

                    if (play_area_sa_2)
                    {
                        play_area.Find("BatsmanFootAnimation").gameObject.SetActive(true);
                        play_area.Find("BatsmanCardAnimation").gameObject.SetActive(true);
                        play_area.GetComponent<PlayAreaController>().sa_triggered = true;
                        match_client_helper.WAIT_FOR_EVENT = 5.0f;
                        match_client_helper.handleRunsOnBall(true, 6);
                    }
                }

                disableAbilityAnimation(player_number);
            }
        }



        // Shown for player 1 or 2 whether or not the batsman was on strike or the level matched.
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(true);
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Pulses the Ability text under the named Home child. It grows to 1.3 in 0.3 s and switches to
    /// the highlight colour, holds for 4.3 s, then shrinks back to 1.0 in 0.3 s and restores the
    /// resting colour, about 4.9 s in all. The x scale stays negative at every step, so the label
    /// keeps its mirrored orientation. Each step starts from the previous tween's OnComplete, so if
    /// a tween is killed the chain stops there.
    /// </summary>
    private void levelTwoAbilityIncrease(string player)
    {
        players_panel.Find("Home/" + player + "/Ability").DOScale(new Vector3(-1.3f, 1.3f, 1.3f), 0.3f).OnComplete(delegate
        {
            // The colour changes only after the 0.3 s grow has finished.
            players_panel.Find("Home/" + player + "/Ability").GetComponent<Text>().color = AppHelper.hexToColor("136313");

            // Tweening to the scale the label already has turns this step into a 4.3 s wait while
            // the highlight stays visible.
            players_panel.Find("Home/" + player + "/Ability").DOScale(new Vector3(-1.3f, 1.3f, 1.3f), 4.3f).OnComplete(delegate
            {
                players_panel.Find("Home/" + player + "/Ability").DOScale(new Vector3(-1.0f, 1.0f, 1.0f), 0.3f).OnComplete(delegate
                {
                    // The resting colour is restored only after the shrink completes, so the label
                    // stays highlighted until it is back to size 1.0.
                    players_panel.Find("Home/" + player + "/Ability").GetComponent<Text>().color = AppHelper.hexToColor("3A1010");
                });
            });
        });
    }

    /// <summary>
    /// Arms the 2x-runs button for batsman 1 or 2. Unlike Hustle, the 2xRuns object is shown here
    /// at arming time rather than after the press. The click also sets show_batsman_lightning, and
    /// it leaves raycastTarget on, so the button stays clickable.
    /// </summary>
    private void setTwoXActiveAbility(int player_number, int level_number)
    {
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;

            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                players_panel.Find("Home/Batsman1/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                // Set on every press, even when the handler then finds the batsman off strike and
                // does nothing else.
                play_area.GetComponent<PlayAreaController>().show_batsman_lightning = true;
                handleTwoXActiveAbility(player_number, level_number);
            });
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;

            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                play_area.GetComponent<PlayAreaController>().show_batsman_lightning = true;
                handleTwoXActiveAbility(player_number, level_number);
            });
        }

        // Runs right after the listener is bound, so the 2xRuns object appears before any press.
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(true);
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Applies 2x runs. Unlike Hustle, it scores nothing itself and instead gives
    /// match_client_helper a duration from returnTwoXDuration for that batsman and level. The
    /// fireAnimation call below runs on every press, including presses for an off-strike batsman.
    /// </summary>
    private void handleTwoXActiveAbility(int player_number, int level_number)
    {
        fireAnimation(true, 1, 3.0f, 0, false, false);

        if (player_number == on_strike_batsman_number)
        {

            if (level_number == 1)
            {
                if (player_number == 1)
                {
                    // The duration is stored against batsman1.id. Passing the level means
                    // returnTwoXDuration can return a different length at level 2.
                    showWarningMessage("GETTING READY");
                    match_client_helper.setTwoXDurationFOrPlayer(batsman1.id, returnTwoXDuration(batsman1, 1));
                    special_ability_batsman_1 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman1.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman1, 1));

                    // This marks the ability as used on the helper, just as Hustle does, although
                    // no runs are scored here.
                    match_client_helper.batsman_1_special_ability_applied = true;
                }
                else
                {

                    showWarningMessage("GETTING READY");
                    match_client_helper.setTwoXDurationFOrPlayer(batsman2.id, returnTwoXDuration(batsman2, 1));
                    special_ability_batsman_2 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman2.id, "");
                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman2, 1));

                    match_client_helper.batsman_2_special_ability_applied = true;
                }

                // Called after either batsman's level 1 branch.
                disableAbilityAnimation(player_number);
            }
            else if (level_number == 2)
            {
                if (player_number == 1)
                {
                    showWarningMessage("GETTING READY");
                    // Level 2 asks returnTwoXDuration for the level 2 duration, then also raises
                    // the batsman's ability below.
                    match_client_helper.setTwoXDurationFOrPlayer(batsman1.id, returnTwoXDuration(batsman1, 2));
                    special_ability_batsman_1 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman1.id, "");


                    //Incerase Player Ability
                    increasePlayerAbility(batsman1);
                    // Runs the 4.9 s label pulse on Batsman1 after increasePlayerAbility.
                    levelTwoAbilityIncrease("Batsman1");

                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman1, 2));
                    match_client_helper.batsman_1_special_ability_applied = true;

                }
                else
                {

                    showWarningMessage("GETTING READY");
                    // Same level 2 steps for the second batsman, with its duration stored against
                    // batsman2.id.
                    match_client_helper.setTwoXDurationFOrPlayer(batsman2.id, returnTwoXDuration(batsman2, 2));
                    special_ability_batsman_2 = true;
                    match_client_helper.setSpecialAbilityRunsForPlayer(batsman2.id, "");


                    //Incerase Player Ability
                    increasePlayerAbility(batsman2);
                    levelTwoAbilityIncrease("Batsman2");

                    firebaseTracker("ability_activated", returnPlayerTypeAndClassificationActiveAbility(batsman2, 2));
                    match_client_helper.batsman_2_special_ability_applied = true;


                }

                // Called after either batsman's level 2 branch; levels other than 1 and 2 reach
                // neither call.
                disableAbilityAnimation(player_number);
            }
        }
    }

    /// <summary>
    /// Arms the Steal button for batsman 1 or 2. Its click handler turns raycastTarget off before
    /// anything else, so the button takes no further clicks until it is armed again. It then drains
    /// the fill and calls handleStealActiveAbility.
    /// </summary>
    private void setStealActiveAbility(int player_number, int level_number)
    {
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;

            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                // Turning off the hit target first stops a second tap from getting through during
                // the 0.2 s fill tween.
                players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;
                players_panel.Find("Home/Batsman1/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                handleStealActiveAbility(player_number, level_number);
            });
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;

            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;
                players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                handleStealActiveAbility(player_number, level_number);
            });
        }
    }

    /// <summary>
    /// One step of the bowler's ability drain. Each call lowers ability_bowler by one and updates
    /// the Opponent label while it is above initial_bowler_ability minus decrease_amount. For
    /// example, an initial value of 80 and a decrease of 5 give a floor of 75. Five calls take it
    /// from 80 to 75, and the sixth finds 75 not above 75, so it plays the steal text and stops. If
    /// ability_bowler already starts at or below the floor, the first call goes straight to that
    /// branch.
    /// </summary>
    private void decreaseAbilityForPlayer()
    {
        if (ability_bowler > initial_bowler_ability - decrease_amount)
        {
            ability_bowler--;
            // The label is rewritten on every step, so the number counts down one point per call.
            players_panel.Find("Opponent/Bowler/Ability").GetComponent<Text>().text = ability_bowler.ToString();
        }
        else
        {
            // The text shows decrease_amount, the total taken, rather than the remaining value.
            // The 1 is the only player_number that textAnimationSledge acts on.
            textAnimationSledge(decrease_amount.ToString(), 1);
            // CancelInvoke with no arguments cancels every pending Invoke and InvokeRepeating on
            // this component, not only the one driving this drain.
            CancelInvoke();
        }
    }

    /// <summary>
    /// Animates the stolen amount from the bowler's label to a batsman, and only player_number 1
    /// does anything. The target batsman comes from the batsman_number field, read when the first
    /// move completes, not from the parameter. It fades in over 0.3 s, then moves to
    /// TextSecondPosition over 0.8 s while shrinking to scale 1. It then flies to the batsman and
    /// fades out, shows that batsman's StealAnimation, resets the text and hands off to
    /// moveTextAnimation.
    /// </summary>
    private void textAnimationSledge(string text, int player_number)
    {
        if (player_number == 1)
        {
            players_panel.Find("Opponent/Bowler/Text").gameObject.SetActive(true);
            // With decrease_amount 5 this reads -5 above STEAL, and the batsman's label later gets
            // the matching +5 line.
            players_panel.Find("Opponent/Bowler/Text").GetComponent<Text>().text = "-" + text + "\nSTEAL";

            players_panel.Find("Opponent/Bowler/Text").GetComponent<CanvasGroup>().DOFade(1, 0.3f).OnComplete(delegate
            {
                // Has no OnComplete and runs in parallel with the 0.8 s move below.
                players_panel.Find("Opponent/Bowler/Text").DOScale(new Vector3(-1, 1, 1), 0.8f);

                players_panel.Find("Opponent/Bowler/Text").DOMove(players_panel.Find("Opponent/Bowler/TextSecondPosition").position, 0.8f).OnComplete(delegate
                {
                    // batsman_number is read here, so a change to it during the opening 1.1 s
                    // changes which batsman receives the text.
                    if (batsman_number == 1)
                    {
                        players_panel.Find("Home/Batsman1/Text").GetComponent<Text>().text = "+" + text + "\nSTEAL";
                        players_panel.Find("Opponent/Bowler/StealAnimation").gameObject.SetActive(false);

                        // The 0.5 s fade and 0.4 s move start together, so the text arrives at the
                        // batsman while it is still partly visible.
                        players_panel.Find("Opponent/Bowler/Text").GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                        players_panel.Find("Opponent/Bowler/Text").DOMove(players_panel.Find("Home/Batsman1").position, 0.4f).OnComplete(delegate
                        {
                            players_panel.Find("Home/Batsman1/SpecialAbility/StealAnimation").gameObject.SetActive(true);

                            // A second fade to 0 starts while the first may still be running, and
                            // the chain continues from its OnComplete.
                            players_panel.Find("Opponent/Bowler/Text").GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(delegate
                            {
                                // The text is already at this position, so the move only adds a
                                // 0.5 s pause before the reset.
                                players_panel.Find("Opponent/Bowler/Text").DOMove(players_panel.Find("Home/Batsman1").position, 0.5f).OnComplete(delegate
                                {
                                    // Puts the text back at its starting point so the next steal
                                    // starts from the same place.
                                    players_panel.Find("Opponent/Bowler/Text").position = players_panel.Find("Opponent/Bowler/TextOriginalPosition").position;

                                    // Restores the half-size mirrored scale the opening fade-in
                                    // starts from. Alpha is left at 0 for the next DOFade(1) to
                                    // raise.
                                    players_panel.Find("Opponent/Bowler/Text").localScale = new Vector3(-0.5f, 0.5f, 0.5f);

                                    // Handed off only after the reset, once the bowler text is
                                    // back in its original place.
                                    moveTextAnimation(batsman_number);


                                });
                            });
                        });
                    }
                    else
                    {
                        // Same chain for the second batsman, differing only in the Home/Batsman2
                        // targets.
                        players_panel.Find("Home/Batsman2/Text").GetComponent<Text>().text = "+" + text + "\nSTEAL";
                        players_panel.Find("Opponent/Bowler/StealAnimation").gameObject.SetActive(false);

                        players_panel.Find("Opponent/Bowler/Text").GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                        players_panel.Find("Opponent/Bowler/Text").DOMove(players_panel.Find("Home/Batsman2").position, 0.4f).OnComplete(delegate
                        {
                            players_panel.Find("Home/Batsman2/SpecialAbility/StealAnimation").gameObject.SetActive(true);

                            players_panel.Find("Opponent/Bowler/Text").GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(delegate
                            {
                                players_panel.Find("Opponent/Bowler/Text").DOMove(players_panel.Find("Home/Batsman2").position, 0.5f).OnComplete(delegate
                                {
                                    // Same reset as the first batsman's branch, so both branches
                                    // leave the bowler text in the same state.
                                    players_panel.Find("Opponent/Bowler/Text").position = players_panel.Find("Opponent/Bowler/TextOriginalPosition").position;

                                    players_panel.Find("Opponent/Bowler/Text").localScale = new Vector3(-0.5f, 0.5f, 0.5f);

                                    // As in the other branch, the hand-off waits until the full
                                    // chain and reset have finished.
                                    moveTextAnimation(batsman_number);
                                });
                            });
                        });
                    }
                });
            });
        }
    }
}
