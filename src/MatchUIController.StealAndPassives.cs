/*
 * Runs the match screen's steal ("sledge") ability animations and shows the icons for players'
 * passive abilities. A steal starts in handleStealActiveAbility, which stores bowler and batsman
 * strengths in shared fields and calls sledgeAnimation(3) to highlight both players.
 * moveTextAnimation later applies the stolen amount and starts increaseAbilityForPlayer on a
 * repeating invoke; it counts the batsman's displayed strength up and, when done, cancels invokes
 * and runs sledgeAnimation(1 or 2) to restore the panel. For passives, setPassiveAbility shows an
 * inactive icon per trait, and checkIfPassiveIsActive swaps it for the active icon when the
 * current innings meets the trait's condition. All UI is reached by Find paths under
 * players_panel, so renaming a child object breaks the matching call.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class MatchUIController : ActiveAbilityController
{
    #region Steal Animations

    /// <summary>
    /// Starts a steal by the batsman in slot player_number (1 or 2) against the current bowler. It
    /// fills the shared fields that the later animation steps read: batsman_number, ability_batsman
    /// (start value), increase_amount (target value) and decrease_amount. Any other player_number
    /// only adds to WAIT_FOR_EVENT and records the bowler's strength; no animation starts.
    /// </summary>
    void handleStealActiveAbility(int player_number, int level_number)
    {
        //Initiating steal action from here
        match_client_helper.WAIT_FOR_EVENT = match_client_helper.WAIT_FOR_EVENT + 2.0f;
        // Both bowler fields take the bowler's strength before decreasePlayerStrength runs below,
        // so they hold the value from before the steal.
        ability_bowler = current_bowler_data.strength;
        initial_bowler_ability = ability_bowler;
        if (player_number == 1)
        {
            // decrease_amount is whatever decreasePlayerStrength returns for the steal value that
            // returnStealValue gives for this batsman and level. That same amount is later added
            // to the batsman in moveTextAnimation.
            decrease_amount = match_client_helper.decreasePlayerStrength(current_bowler_data, returnStealValue(batsman1, level_number));
            // batsman_number must be set before sledgeAnimation(3) starts, because that coroutine
            // and increaseAbilityForPlayer pick which batsman to animate from this field, not from
            // their argument.
            batsman_number = 1;
            ability_batsman = batsman1.strength;
            // Target for the count-up. For example, strength 70 plus a decrease_amount of 5 gives
            // 75. ability_batsman is read here before increasePlayerStrength changes the batsman's
            // data.
            increase_amount = ability_batsman + decrease_amount;
            match_client_helper.setSpecialAbilityRunsForPlayer(batsman1.id, "");
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);
            // Mode 3 of sledgeAnimation only highlights the players and starts the bowler's
            // decrease step; its reset branch does not run for 3.
            StartCoroutine(sledgeAnimation(3));
        }
        else if (player_number == 2)
        {
            // Same steps as the batsman-1 branch, applied to batsman2.
            decrease_amount = match_client_helper.decreasePlayerStrength(current_bowler_data, returnStealValue(batsman2, level_number));
            batsman_number = 2;
            ability_batsman = batsman2.strength;
            increase_amount = ability_batsman + decrease_amount;
            match_client_helper.setSpecialAbilityRunsForPlayer(batsman2.id, "");
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);
            StartCoroutine(sledgeAnimation(3));
        }
    }

    /// <summary>
    /// Returns 2 for any record whose player_id is not batsman1's id, including a record for
    /// neither batsman.
    /// </summary>
    int getOnStrikeBatsmanNumber(MatchBattingRecord onStrikeBatsmanRecordForRendering)
    {
        if (onStrikeBatsmanRecordForRendering.player_id == batsman1.id)
        {
            return 1;
        }
        else
        {
            return 2;
        }
    }

    /// <summary>
    /// Plays the floating-text effect for batsman slot 1 (any other value uses slot 2). When the
    /// final fade ends, it applies the strength increase and starts the count-up. Each step starts
    /// from the previous tween's OnComplete, so the steps run strictly in order.
    /// </summary>
    void moveTextAnimation(int player_number)
    {
        if (player_number == 1)
        {
            players_panel.Find("Home/Batsman1/PlayerBlastAnimation").gameObject.SetActive(true);
            // Fades the text in over 0.3s. Only when that finishes do the grow and move start.
            players_panel.Find("Home/Batsman1/Text").GetComponent<CanvasGroup>().DOFade(1, 0.3f).OnComplete(() => {
                // The negative x scale keeps the text mirrored horizontally while it grows to full
                // size. This tween runs alongside the move below; only the move's completion
                // drives the next step.
                players_panel.Find("Home/Batsman1/Text").DOScale(new Vector3(-1, 1, 1), 0.5f);
                players_panel.Find("Home/Batsman1/Text").DOMove(players_panel.Find("Home/Batsman1/TextFinalPosition").position, 0.5f).OnComplete(() => {
                    // Fades out over 0.4s here, compared with 0.8s in the batsman-2 branch.
                    players_panel.Find("Home/Batsman1/Text").GetComponent<CanvasGroup>().DOFade(0, 0.4f).OnComplete(() => {
                        players_panel.Find("Home/Batsman1/PlayerBlastAnimation").gameObject.SetActive(false);
                        // Calls increaseAbilityForPlayer first after 0.03s, then every 0.01s,
                        // until it calls CancelInvoke itself.
                        InvokeRepeating("increaseAbilityForPlayer", 0.03f, 0.01f);
                        // Adds the same decrease_amount taken from the bowler to batsman1's
                        // strength data. The displayed number catches up through the repeating
                        // invoke.
                        match_client_helper.increasePlayerStrength(batsman1, decrease_amount);
                        // Moves the text back to its start position and scale (-0.5, 0.5, 0.5) so
                        // the next run of this animation starts from the same place.
                        players_panel.Find("Home/Batsman1/Text").position = players_panel.Find("Home/Batsman1/TextStartPosition").position;
                        players_panel.Find("Home/Batsman1/Text").localScale = new Vector3(-0.5f, 0.5f, 0.5f);
                    });
                });
            });
        }
        else
        {
            players_panel.Find("Home/Batsman2/PlayerBlastAnimation").gameObject.SetActive(true);
            players_panel.Find("Home/Batsman2/Text").GetComponent<CanvasGroup>().DOFade(1, 0.3f).OnComplete(() => {
                players_panel.Find("Home/Batsman2/Text").DOScale(new Vector3(-1, 1, 1), 0.5f);
                players_panel.Find("Home/Batsman2/Text").DOMove(players_panel.Find("Home/Batsman2/TextFinalPosition").position, 0.5f).OnComplete(() => {
                    // Same chain as for batsman1, but the fade-out lasts 0.8s.
                    players_panel.Find("Home/Batsman2/Text").GetComponent<CanvasGroup>().DOFade(0, 0.8f).OnComplete(() => {
                        players_panel.Find("Home/Batsman2/PlayerBlastAnimation").gameObject.SetActive(false);
                        InvokeRepeating("increaseAbilityForPlayer", 0.03f, 0.01f);
                        match_client_helper.increasePlayerStrength(batsman2, decrease_amount);
                        players_panel.Find("Home/Batsman2/Text").position = players_panel.Find("Home/Batsman2/TextStartPosition").position;
                        players_panel.Find("Home/Batsman2/Text").localScale = new Vector3(-0.5f, 0.5f, 0.5f);
                    });
                });
            });

        }
    }

    /// <summary>
    /// One tick of the count-up. Each call raises ability_batsman by 1 and writes it to the Ability
    /// label of the slot in batsman_number, until it reaches increase_amount. For example, 70
    /// toward 75 shows 71 to 75 over five calls, and the sixth call takes the else branch.
    /// </summary>
    void increaseAbilityForPlayer()
    {
        if (ability_batsman < increase_amount)
        {
            ability_batsman = ability_batsman + 1;
            if (batsman_number == 1)
            {
                players_panel.Find("Home/Batsman1/Ability").GetComponent<Text>().text = ability_batsman.ToString();
            }
            else
            {
                players_panel.Find("Home/Batsman2/Ability").GetComponent<Text>().text = ability_batsman.ToString();
            }
        }
        else
        {
            // The target is reached, so the text fades and, when that finishes, sledgeAnimation
            // with the slot number starts to reset the highlight after its one-second wait.
            if (batsman_number == 1)
            {
                players_panel.Find("Home/Batsman1/Text").GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() => {
                    players_panel.Find("Home/Batsman1/Text").GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                    StartCoroutine(sledgeAnimation(1));
                });
            }
            else if (batsman_number == 2)
            {
                players_panel.Find("Home/Batsman2/Text").GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() =>
                {
                    players_panel.Find("Home/Batsman2/Text").GetComponent<CanvasGroup>().DOFade(0, 0.5f);
                    StartCoroutine(sledgeAnimation(2));
                });
            }
            // CancelInvoke with no arguments stops every Invoke and InvokeRepeating on this
            // MonoBehaviour, not only this method. If batsman_number is neither 1 nor 2, no reset
            // animation starts, but invokes are still cancelled.
            CancelInvoke();
        }
    }

    /// <summary>
    /// Has two modes. With 3 it highlights the batsman in batsman_number and the bowler. With 1 or
    /// 2 it waits one second and then undoes the highlight for that batsman slot. Every call waits
    /// the second, but with 3 nothing happens after the wait.
    /// </summary>
    IEnumerator sledgeAnimation(int player_number)
    {
        // This condition is true only when player_number is 3.
        if (player_number != 1 && player_number != 2 && player_number == 3)
        {
            if (batsman_number == 1)
            {
                // The 0.7 scale with a negative x enlarges the card while keeping it mirrored. The
                // reset below returns it to 0.6.
                players_panel.Find("Home/Batsman1").DOScale(new Vector3(-0.7f, 0.7f, 0.7f), 0.2f);
                players_panel.Find("Home/Batsman1/Glow").gameObject.SetActive(true);
            }
            else
            {
                players_panel.Find("Home/Batsman2").DOScale(new Vector3(-0.7f, 0.7f, 0.7f), 0.2f);
                players_panel.Find("Home/Batsman2/Glow").gameObject.SetActive(true);
            }
            players_panel.Find("Opponent/Bowler/StealAnimation").gameObject.SetActive(true);
            players_panel.Find("Opponent/Bowler/Glow").gameObject.SetActive(true);
            // The bowler's repeating decreaseAbilityForPlayer call is started only after the
            // bowler's 0.2s scale-up finishes.
            players_panel.Find("Opponent/Bowler").DOScale(new Vector3(-0.7f, 0.7f, 0.7f), 0.2f).OnComplete(() => {
                InvokeRepeating("decreaseAbilityForPlayer", 0.03f, 0.01f);
            });
        }
        yield return new WaitForSeconds(1f);
        if (player_number == 1)
        {
            // Hides this batsman's StealAnimation, shrinks the batsman and bowler back to 0.6, and
            // turns off both glows.
            players_panel.Find("Home/Batsman1/SpecialAbility/StealAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman1").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Opponent/Bowler").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Opponent/Bowler/Glow").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman1/Glow").gameObject.SetActive(false);
        }
        else if (player_number == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/StealAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Opponent/Bowler").DOScale(new Vector3(-0.6f, 0.6f, 0.6f), 0.2f);
            players_panel.Find("Home/Batsman2/Glow").gameObject.SetActive(false);
            players_panel.Find("Opponent/Bowler/Glow").gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Chooses which single trigger button this batsman slot shows. player_number is the slot as a
    /// string ("1" or "2") used to build the path. The comparisons call ToUpper on type and
    /// classification, so both must be non-null; the match ignores case.
    /// </summary>
    void setActiveAbilityImageForPlayer(PlayerData player, string player_number)
    {
        // All four buttons and the Disabled overlay are cleared first, so at most one button is
        // visible afterwards.
        disableActiveAbilityButtons(player_number);
        players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/4Btn").gameObject.SetActive(false);
        players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/Disabled").gameObject.SetActive(false);
        if (player.type.ToUpper() == "STAR" && player.classification.ToUpper() == "BATSMAN")
        {
            // For a star batsman, ability id 1 shows 6Btn, 2 shows 2xRuns and 3 shows Sledge. Any
            // other id leaves every button hidden.
            switch (returnPlayerActiveAbilityId(player))
            {
                case 1:
                    players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(true);
                    break;
                case 2:
                    players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(true);
                    break;
                case 3:
                    players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Any player who is not a star batsman always gets the 4Btn button.
            players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/4Btn").gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Hides the four trigger buttons for one batsman slot, but not the Disabled overlay.
    /// </summary>
    void disableActiveAbilityButtons(string player_number)
    {
        players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/4Btn").gameObject.SetActive(false);
        players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(false);
        players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(false);
        players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets up every passive trait of the player in turn. An empty passive_abilities list changes
    /// nothing on screen.
    /// </summary>
    void checkPassiveAbility(PlayerData player, string batsman_number, string team = "Home")
    {
        foreach (TraitsData passive_ability in player.passive_abilities)
        {
            setPassiveAbility(passive_ability, batsman_number, team);
        }
    }

    /// <summary>
    /// Shows the inactive icon for the trait first, then lets checkIfPassiveIsActive switch it to
    /// active. Ids 1 to 3 go on the given batsman slot. Ids 4 to 9 go on the team's Bowler no
    /// matter what batsman_number is. Any other id shows nothing and is also ignored by
    /// checkIfPassiveIsActive.
    /// </summary>
    void setPassiveAbility(TraitsData passive_ability, string batsman_number, string team = "Home")
    {
        switch (passive_ability.id)
        {
            case 1:
                players_panel.Find(team+"/Batsman" + batsman_number + "/Passives/Active/OpenerInactive").gameObject.SetActive(true);
                break;
            case 2:
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/TopOversInactive").gameObject.SetActive(true);
                break;
            case 3:
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/ChaserInactive").gameObject.SetActive(true);
                break;
            case 4:
                players_panel.Find(team + "/Bowler/Passives/Active/DefenderInactive").gameObject.SetActive(true);
                break;
            case 5:
                players_panel.Find(team + "/Bowler/Passives/Active/OpeningOversInactive").gameObject.SetActive(true);
                break;
            case 6:
                players_panel.Find(team + "/Bowler/Passives/Active/EndingOversInactive").gameObject.SetActive(true);
                break;
            case 7:
                players_panel.Find(team + "/Bowler/Passives/Active/BlitzInactive").gameObject.SetActive(true);
                break;
            case 8:
                players_panel.Find(team + "/Bowler/Passives/Active/ConfidenceInactive").gameObject.SetActive(true);
                break;
            case 9:
                players_panel.Find(team + "/Bowler/Passives/Active/GladiatorInactive").gameObject.SetActive(true);
                break;
            default:
                break;
        }
        checkIfPassiveIsActive(passive_ability, batsman_number, team);
    }

    /// <summary>
    /// Scans the current innings' batting scorecard and returns the batting_position of the first
    /// record with this id, or -1 if no record matches.
    /// </summary>
    int getBattingPosition(string batsman_id)
    {
        foreach(MatchBattingRecord batting_record in match_client_helper.match_data.match.getCurrentInnings().batting_score_card)
        {
            if (batting_record.player_id == batsman_id)
            {
                return batting_record.batting_position;
            }
        }
        return -1;
    }

    /// <summary>
    /// Shows either the active or the inactive icon for one trait, based on the current match
    /// state. Each branch sets both objects explicitly, so calling this again after the state
    /// changes refreshes the icon without clearing it first.
    /// </summary>
    void checkIfPassiveIsActive(TraitsData passive_ability, string batsman_number, string team = "Home")
    {
        if (passive_ability.id == 1)
        {
            if (batsman_number == "1")
            {
                // Opener is active only when the batsman bats at position 1 or 2. A batsman not in
                // the scorecard gets -1 and shows inactive. The lookup always uses the batsman1 or
                // batsman2 field, whatever team is passed. A batsman_number other than "1" or "2"
                // changes nothing.
                if(getBattingPosition(batsman1.id) == 1 || getBattingPosition(batsman1.id) == 2)
                {
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/OpenerInactive").gameObject.SetActive(false);
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/Opener").gameObject.SetActive(true);
                }
                else
                {
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/OpenerInactive").gameObject.SetActive(true);
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/Opener").gameObject.SetActive(false);
                }
            }
            else if (batsman_number == "2")
            {
                if (getBattingPosition(batsman2.id) == 1 || getBattingPosition(batsman2.id) == 2)
                {
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/OpenerInactive").gameObject.SetActive(false);
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/Opener").gameObject.SetActive(true);
                }
                else
                {
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/OpenerInactive").gameObject.SetActive(true);
                    players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/Opener").gameObject.SetActive(false);
                }
            }
        }
        else if (passive_ability.id == 2)
        {
            // Active while fewer than 36 balls have been bowled in the innings (the first six
            // overs at six balls each). At 35 balls it is still active; at 36 it turns inactive.
            if (match_client_helper.match_data.match.getCurrentInnings().total_balls < 36)
            {
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/TopOvers").gameObject.SetActive(true);
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/TopOversInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/TopOvers").gameObject.SetActive(false);
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/TopOversInactive").gameObject.SetActive(true);
            }
        }
        else if (passive_ability.id == 3)
        {
            // Chaser is active only in the second innings, the same condition as Defender below.
            if (match_client_helper.match_data.match.getCurrentInnings().number == 2)
            {
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/Chaser").gameObject.SetActive(true);
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/ChaserInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/Chaser").gameObject.SetActive(false);
                players_panel.Find(team + "/Batsman" + batsman_number + "/Passives/Active/ChaserInactive").gameObject.SetActive(true);
            }
        }
        else if (passive_ability.id == 4)
        {
            if (match_client_helper.match_data.match.getCurrentInnings().number == 2)
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Defender").gameObject.SetActive(true);
                players_panel.Find(team + "/Bowler/Passives/Active/DefenderInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Defender").gameObject.SetActive(false);
                players_panel.Find(team + "/Bowler/Passives/Active/DefenderInactive").gameObject.SetActive(true);
            }
        }
        else if (passive_ability.id == 6)
        {
            // Active from the 25th ball of the innings onward, once more than four six-ball overs
            // are done.
            if (match_client_helper.match_data.match.getCurrentInnings().total_balls > 24)
            {
                players_panel.Find(team + "/Bowler/Passives/Active/EndingOvers").gameObject.SetActive(true);
                players_panel.Find(team + "/Bowler/Passives/Active/EndingOversInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Bowler/Passives/Active/EndingOvers").gameObject.SetActive(false);
                players_panel.Find(team + "/Bowler/Passives/Active/EndingOversInactive").gameObject.SetActive(true);
            }
        }
        else if (passive_ability.id == 7)
        {
            // Blitz is active only in the first innings.
            if (match_client_helper.match_data.match.getCurrentInnings().number == 1)
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Blitz").gameObject.SetActive(true);
                players_panel.Find(team + "/Bowler/Passives/Active/BlitzInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Blitz").gameObject.SetActive(false);
                players_panel.Find(team + "/Bowler/Passives/Active/BlitzInactive").gameObject.SetActive(true);
            }
        }
        else if (passive_ability.id == 5)
        {
            // Uses the same under-36-balls rule as TopOvers, applied to the bowler's OpeningOvers
            // icon.
            if (match_client_helper.match_data.match.getCurrentInnings().total_balls < 36)
            {
                players_panel.Find(team + "/Bowler/Passives/Active/OpeningOvers").gameObject.SetActive(true);
                players_panel.Find(team + "/Bowler/Passives/Active/OpeningOversInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Bowler/Passives/Active/OpeningOvers").gameObject.SetActive(false);
                players_panel.Find(team + "/Bowler/Passives/Active/OpeningOversInactive").gameObject.SetActive(true);
            }
        }
        else if (passive_ability.id == 8)
        {
            // Active once the bowler currently bowling has taken at least one wicket in their
            // bowling record.
            if (match_client_helper.match_data.match.getCurrentlyBowlingPlayersMatchBowlingRecords().wickets > 0)
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Confidence").gameObject.SetActive(true);
                players_panel.Find(team + "/Bowler/Passives/Active/ConfidenceInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Confidence").gameObject.SetActive(false);
                players_panel.Find(team + "/Bowler/Passives/Active/ConfidenceInactive").gameObject.SetActive(true);
            }
        }
        else if (passive_ability.id == 9)
        {
            // Active only when the run rate is strictly above 9.0. For example, 20 runs from 12
            // balls gives 20 × 6 / 12 = 10, so it is active, while 45 runs from 30 balls gives
            // exactly 9.0 and stays inactive.
            if (getCurrentRunRate() > 9.0f)
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Gladiator").gameObject.SetActive(true);
                players_panel.Find(team + "/Bowler/Passives/Active/GladiatorInactive").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find(team + "/Bowler/Passives/Active/Gladiator").gameObject.SetActive(false);
                players_panel.Find(team + "/Bowler/Passives/Active/GladiatorInactive").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns off every active and inactive passive icon for both batsman slots and the bowler under
    /// the given team. No passive icon shows there again until setPassiveAbility runs.
    /// </summary>
    void hidePassiveAbilities(string team = "Home")
    {
        
        players_panel.Find(team+"/Batsman1/Passives/Active/OpenerInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman1/Passives/Active/Opener").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman1/Passives/Active/TopOvers").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman1/Passives/Active/TopOversInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman1/Passives/Active/Chaser").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman1/Passives/Active/ChaserInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman2/Passives/Active/OpenerInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman2/Passives/Active/Opener").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman2/Passives/Active/TopOvers").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman2/Passives/Active/TopOversInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman2/Passives/Active/Chaser").gameObject.SetActive(false);
        players_panel.Find(team + "/Batsman2/Passives/Active/ChaserInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/Defender").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/DefenderInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/Gladiator").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/GladiatorInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/Confidence").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/ConfidenceInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/OpeningOvers").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/OpeningOversInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/Blitz").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/BlitzInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/EndingOvers").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/EndingOversInactive").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/Defender").gameObject.SetActive(false);
        players_panel.Find(team + "/Bowler/Passives/Active/DefenderInactive").gameObject.SetActive(false);
    }

    #region Helper Functions

    /// <summary>
    /// Gives runs per six-ball over for the current innings as runs × 6 / balls. Both values are
    /// floats, so zero balls does not throw: it gives positive infinity when runs are above zero,
    /// and NaN at zero runs, which fails any comparison.
    /// </summary>
    public float getCurrentRunRate()
    {
        float runs = match_client_helper.match_data.match.getCurrentInnings().total_runs;
        float balls = match_client_helper.match_data.match.getCurrentInnings().total_balls;
        return (runs * 6.0f) / (balls);
    }
    #endregion
}
