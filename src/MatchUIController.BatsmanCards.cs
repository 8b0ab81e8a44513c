/*
 * Renders the two current batsmen's cards on the match screen and keeps the on-strike highlight
 * and the active-ability buttons in step with them. renderBatsmanCard is the entry point: it
 * resets ability visuals, records which batsman is on strike, fills either the Home or the
 * Opponent panel depending on whether the home team is batting, and then calls switchStrike for
 * that side. Only the Home side also gets its player buttons and aggression sliders rebound and
 * its ability fill amounts written into the match record; the Opponent side only gets display
 * fields. The field on_strike_batsman_number is set during rendering and read by switchStrike, so
 * it must be set before switchStrike runs. The remaining helpers act on the Home panel or on the
 * controller's own WarningMessage object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

/* Controller for the Match UI i.e. the cricket ground and the player interactions*/

public partial class MatchUIController : ActiveAbilityController
{
    /*Render the data of the two playing players*/
    public void renderBatsmanCard(Match match, MatchBattingRecord onStrikeBatsmanRecordForRendering, MatchBattingRecord offStrikeBatsmanRecordForRendering, bool is_pre_over = false)
    {
        // Clears ability animations and both sides' passive ability displays first, so nothing
        // left over from the previous batsmen shows on the cards about to be filled.
        disableAbilityAnimation(-1);

        hidePassiveAbilities("Home");
        hidePassiveAbilities("Opponent");

        //Set the on strike batsman number. 1 if it is batsman 1 else 2
        on_strike_batsman_number = getOnStrikeBatsmanNumber( onStrikeBatsmanRecordForRendering );

        // Flips the batsman visuals when the on-strike record belongs to a left-handed batter, so
        // the mirroring always follows whoever is on strike now, not batsman1.
        mirrorBatsmanForLHB(isLHB(onStrikeBatsmanRecordForRendering));

        // The home team is the user's team, so comparing the current innings' batting team id with
        // home_team_id decides which panel is filled and whether interactive controls are bound.
        bool is_user_batting = match.getCurrentInnings().batting_team_id == match.home_team_id;

        if (is_user_batting)        //If its users turn to bat
        {
            // The user-batting branch fills the Home panel and binds its buttons, slider listeners
            // and ability fills; the else branch below fills only the Opponent panel's display
            // fields.
            setPlayerCard(match, "Opponent", "Home", true);

            //Name
            if (batsman1.type.ToUpper() == "STAR")
            {
                // Type checks use ToUpper, so "star", "Star" and "STAR" all match; star players
                // show their truncated upper-case name, all other types show the fixed label
                // COMMON.
                players_panel.Find("Home/Batsman1/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman1.name.ToUpper(), 1);
            }
            else
            {
                players_panel.Find("Home/Batsman1/Name").GetComponent<Text>().text = "COMMON";
            }

            players_panel.Find("Home/Batsman1/Style").GetComponent<Text>().text = batsman1.batting_style.ToUpper();       //Batting Style

            // The star background is first turned off for every batsman and only turned back on
            // through checkPotentialStarAndSetBackground for STAR players, so a non-star batsman
            // replacing a star never keeps the old background.
            hideOrShowStarPlayerBackground(false, "Home", "Batsman1");


            //Player Image
            if (batsman1.type.ToUpper() == "STAR")
            {
                // STAR players get the bust image from GameManager in the masked frame and a
                // tooltip mentioning a 6; other types hide the mask and show the local image, with
                // a tooltip mentioning a 4.
                checkPotentialStarAndSetBackground("Home", batsman1, "Batsman1");
                players_panel.Find("Home/Batsman1/SpecialAbility/Levels/Tooltip").GetComponent<TooltipController>().message_text="Hits a 6 when active";

                players_panel.Find("Home/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(false);

                players_panel.Find("Home/Batsman1/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman1.image_id);
                players_panel.Find("Home/Batsman1/Player/Mask").gameObject.SetActive(true);

                // The passive ability is checked with the slot number as a string ("1" or "2") and
                // only for STAR players on the Home side.
                checkPassiveAbility(batsman1, "1", "Home");
            }
            else
            {
                players_panel.Find("Home/Batsman1/SpecialAbility/Levels/Tooltip").GetComponent<TooltipController>().message_text="Hits a 4 when active";
                players_panel.Find("Home/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(true);

                players_panel.Find("Home/Batsman1/Player/Mask").gameObject.SetActive(false);
            }


            //Strength

            if (batsman1.classification.ToUpper() == "BATSMAN")
            {
                // Only players classified as BATSMAN show their own strength; any other
                // classification, such as a bowler sent in to bat, shows the fixed value 100.
                players_panel.Find("Home/Batsman1/Ability").GetComponent<Text>().text = batsman1.strength.ToString();

            }

            else        //If its a bowler and playing as a batsman
                players_panel.Find("Home/Batsman1/Ability").GetComponent<Text>().text = "100";



            //Player Button
            players_panel.Find("Home/Batsman1/Player").GetComponent<Button>().onClick.RemoveAllListeners();
            // The delegate reads the batsman1 field when the button is clicked, not when the
            // listener is added, so it opens the battle card for whoever holds that field at click
            // time.
            players_panel.Find("Home/Batsman1/Player").GetComponent<Button>().onClick.AddListener(delegate {
                battle_card.GetComponent<BattleCardController>().renderBattleCard(batsman1, true);
                battle_card.gameObject.SetActive(true);
            });

            // Once the user has moved this slider, the flag stays set and later renders no longer
            // reset the aggression text, which keeps the user's chosen level on screen.
            if (!this.aggression_level_batsman_1_changed)
            {
                setAggressionText(players_panel.Find("Home/Batsman1/Slider"), false, batsman1, "bat");
            }

            // The batsman is matched to a record by player id: if he is the on-strike batsman his
            // fill and score come from the on-strike record, otherwise from the off-strike record.
            if (batsman1.id == onStrikeBatsmanRecordForRendering.player_id)
            {
                // Picks which ability level to fill: 1 while level_1_fill_amount is below 1,
                // otherwise 2. For example, a level 1 fill of 0.6 fills level 1, and a full 1.0
                // moves on to level 2. The computed amount is then stored in the match record
                // under slot number 1.
                if( onStrikeBatsmanRecordForRendering.level_1_fill_amount < 1 )
                {
                    increaseFillAmountInMatchRecord(batsman1.id, match, increaseFillAmount(onStrikeBatsmanRecordForRendering, batsman1, 1, is_pre_over), 1, is_pre_over);
                }
                else
                {
                    increaseFillAmountInMatchRecord(batsman1.id, match, increaseFillAmount(onStrikeBatsmanRecordForRendering, batsman1, 2, is_pre_over), 1, is_pre_over);
                }

                // The score reads runs then balls, with an asterisk for the batsman on strike, for
                // example 23 runs off 17 balls shows as 23 (17)*.
                players_panel.Find("Home/Batsman1/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
            }
            else
            {
                if( offStrikeBatsmanRecordForRendering.level_1_fill_amount < 1 )
                {
                    increaseFillAmountInMatchRecord(batsman1.id, match, increaseFillAmount(offStrikeBatsmanRecordForRendering, batsman1, 1, is_pre_over), 1, is_pre_over);
                }
                else
                {
                    increaseFillAmountInMatchRecord(batsman1.id, match, increaseFillAmount(offStrikeBatsmanRecordForRendering, batsman1, 2, is_pre_over), 1, is_pre_over);
                }

                players_panel.Find("Home/Batsman1/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")"; 
            }

            // Listeners are removed before a new one is added because this method runs again on
            // every render; without the removal each render would stack another handler and one
            // slider move would fire several times.
            players_panel.Find("Home/Batsman1/Slider").GetComponent<Slider>().onValueChanged.RemoveAllListeners();
            players_panel.Find("Home/Batsman1/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate(float a)
            {
                this.aggression_level_batsman_1_changed = true;
                // Values below 1 are pushed back to 1 and the handler returns. Setting the slider
                // value fires onValueChanged again, and on that second call the value is 1, so
                // setAggressionText still runs with 1. For example, dragging to 0 ends with the
                // slider and text at 1.
                if (players_panel.Find("Home/Batsman1/Slider").GetComponent<Slider>().value < 1)
                {
                    players_panel.Find("Home/Batsman1/Slider").GetComponent<Slider>().value = 1;
                    return;
                }
                setAggressionText(players_panel.Find("Home/Batsman1/Slider"), true, batsman1, "bat", players_panel.Find("Home/Batsman1/Slider").GetComponent<Slider>().value, 1, match);
            });


            // Batsman 2 follows the same steps as batsman 1, but with slot number 2 for passive
            // abilities, fill amounts and aggression.
            if (batsman2.type.ToUpper() == "STAR")
            {
                players_panel.Find("Home/Batsman2/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman2.name.ToUpper(), 1);
            }
            else
            {
                players_panel.Find("Home/Batsman2/Name").GetComponent<Text>().text = "COMMON";
            }

            players_panel.Find("Home/Batsman2/Style").GetComponent<Text>().text = batsman2.batting_style.ToUpper();

            players_panel.Find("Home/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman1.image_id);


            hideOrShowStarPlayerBackground(false, "Home", "Batsman2");

            if (batsman2.type.ToUpper() == "STAR")
            {
                checkPotentialStarAndSetBackground("Home", batsman2, "Batsman2");
                players_panel.Find("Home/Batsman2/SpecialAbility/Levels/Tooltip").GetComponent<TooltipController>().message_text="Hits a 6 when active";
                players_panel.Find("Home/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(false);

                 players_panel.Find("Home/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman2.image_id);
                players_panel.Find("Home/Batsman2/Player/Mask").gameObject.SetActive(true);

                checkPassiveAbility(batsman2, "2", "Home");
            }
            else
            {
                players_panel.Find("Home/Batsman2/SpecialAbility/Levels/Tooltip").GetComponent<TooltipController>().message_text="Hits a 4 when active";
                players_panel.Find("Home/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(true);

                players_panel.Find("Home/Batsman2/Player/Mask").gameObject.SetActive(false);
            }

            if (batsman2.classification.ToUpper() == "BATSMAN")
            {
                players_panel.Find("Home/Batsman2/Ability").GetComponent<Text>().text = batsman2.strength.ToString();

            }

            else
                players_panel.Find("Home/Batsman2/Ability").GetComponent<Text>().text = "100";

            players_panel.Find("Home/Batsman2/Player").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman2/Player").GetComponent<Button>().onClick.AddListener(delegate {
                battle_card.GetComponent<BattleCardController>().renderBattleCard(batsman2, true);
                battle_card.gameObject.SetActive(true);
            });
            // The batsman 2 slider has its own changed flag, so the user adjusting one batsman
            // does not stop the other from being reset on render.
            if (!this.aggression_level_batsman_2_changed)
            {
                setAggressionText(players_panel.Find("Home/Batsman2/Slider"), false, batsman2, "bat");
            }
            // Same on-strike or off-strike record choice as for batsman 1, with fill amounts
            // stored under slot number 2.
            if (batsman2.id == onStrikeBatsmanRecordForRendering.player_id)
            {
                if( onStrikeBatsmanRecordForRendering.level_1_fill_amount < 1)
                {
                    increaseFillAmountInMatchRecord(batsman2.id, match, increaseFillAmount(onStrikeBatsmanRecordForRendering, batsman2, 1, is_pre_over), 2, is_pre_over);
                }
                else
                {
                    increaseFillAmountInMatchRecord(batsman2.id, match, increaseFillAmount(onStrikeBatsmanRecordForRendering, batsman2, 2, is_pre_over), 2, is_pre_over);
                }

                players_panel.Find("Home/Batsman2/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
            }
            else
            {
                if( offStrikeBatsmanRecordForRendering.level_1_fill_amount < 1 )
                {
                    increaseFillAmountInMatchRecord(batsman2.id, match, increaseFillAmount(offStrikeBatsmanRecordForRendering, batsman2, 1, is_pre_over), 2, is_pre_over);
                }
                else
                {
                    increaseFillAmountInMatchRecord(batsman2.id, match, increaseFillAmount(offStrikeBatsmanRecordForRendering, batsman2, 2, is_pre_over), 2, is_pre_over);
                }
                
                players_panel.Find("Home/Batsman2/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")";
            }
            players_panel.Find("Home/Batsman2/Slider").GetComponent<Slider>().onValueChanged.RemoveAllListeners();
            players_panel.Find("Home/Batsman2/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate(float a)
            {
                this.aggression_level_batsman_2_changed = true;
                if (players_panel.Find("Home/Batsman2/Slider").GetComponent<Slider>().value < 1)
                {
                    players_panel.Find("Home/Batsman2/Slider").GetComponent<Slider>().value = 1;
                    return;
                }
                setAggressionText(players_panel.Find("Home/Batsman2/Slider"), true, batsman2, "bat", players_panel.Find("Home/Batsman2/Slider").GetComponent<Slider>().value, 2, match);
            });

            // Runs after both Home cards are filled, so the ability buttons and fade reflect the
            // on-strike number set at the top of this method.
            switchStrike();
        }
        else
        {
            // Opponent cards get names, styles, images, strength and scores only; no button,
            // slider or fill listeners are bound, because the user does not control the batting
            // side here.
            setPlayerCard(match, "Home", "Opponent");

            if (batsman1.type.ToUpper() == "STAR")
            {
                players_panel.Find("Opponent/Batsman1/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman1.name.ToUpper(), 1);
            }
            else
            {
                players_panel.Find("Opponent/Batsman1/Name").GetComponent<Text>().text = "COMMON";
            }

            players_panel.Find("Opponent/Batsman1/Style").GetComponent<Text>().text = batsman1.batting_style.ToUpper();

            hideOrShowStarPlayerBackground(false, "Opponent", "Batsman1");

            // Here the mask is chosen by comparing type to LOCAL exactly, while the
            // PlayerImageLocal toggle further down uses the upper-cased STAR check.
            if (batsman1.type == "LOCAL")
            {
                players_panel.Find("Opponent/Batsman1/Player/Mask").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find("Opponent/Batsman1/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Opponent/Batsman1/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman1.image_id);
                checkPassiveAbility(batsman1, "1", "Opponent");
            }

            // Same rule as on the Home side: only BATSMAN classification shows strength, every
            // other classification shows 100.
            if (batsman1.classification.ToUpper() == "BATSMAN")
            {
                players_panel.Find("Opponent/Batsman1/Ability").GetComponent<Text>().text = batsman1.strength.ToString();

            }

            else        //If player batting as a batsman is bowler
                players_panel.Find("Opponent/Batsman1/Ability").GetComponent<Text>().text = "100";


            // The on-strike batsman's score gets the trailing asterisk, the same format as the
            // Home cards.
            if (batsman1.id == onStrikeBatsmanRecordForRendering.player_id)
                players_panel.Find("Opponent/Batsman1/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
            else
                players_panel.Find("Opponent/Batsman1/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")"; 
                      


            if (batsman1.type.ToUpper() == "STAR")
            {
                checkPotentialStarAndSetBackground("Opponent", batsman1, "Batsman1");

                players_panel.Find("Opponent/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find("Opponent/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(true);
            }

            if (batsman2.type.ToUpper() == "STAR")
            {
                players_panel.Find("Opponent/Batsman2/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman2.name.ToUpper(), 1);
            }
            else
            {
                players_panel.Find("Opponent/Batsman2/Name").GetComponent<Text>().text = "COMMON";
            }
            players_panel.Find("Opponent/Batsman2/Style").GetComponent<Text>().text = batsman2.batting_style.ToUpper();

            players_panel.Find("Opponent/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman2.image_id);

            if (batsman2.type == "LOCAL")
            {
                players_panel.Find("Opponent/Batsman2/Player/Mask").gameObject.SetActive(false);
            }
            else
            {
                players_panel.Find("Opponent/Batsman2/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Opponent/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman2.image_id);
            }

            hideOrShowStarPlayerBackground(false, "Opponent", "Batsman2");

            if (batsman2.type.ToUpper() == "STAR")
            {
                checkPotentialStarAndSetBackground("Opponent", batsman2, "Batsman2");
                players_panel.Find("Opponent/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(false);
                 
                 checkPassiveAbility(batsman2, "2", "Opponent");
            }
            else
            {
                players_panel.Find("Opponent/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(true);
            }

            if (batsman2.classification.ToUpper() == "BATSMAN")
            {
                players_panel.Find("Opponent/Batsman2/Ability").GetComponent<Text>().text = batsman2.strength.ToString();

            }

            else        //If player batting as a batsman is bowler
                players_panel.Find("Opponent/Batsman2/Ability").GetComponent<Text>().text = "100";


            if (batsman2.id == onStrikeBatsmanRecordForRendering.player_id)
                players_panel.Find("Opponent/Batsman2/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
            else
                players_panel.Find("Opponent/Batsman2/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")";


            // Passing false means switchStrike only fades the Opponent cards and does not touch
            // any Home ability buttons.
            switchStrike(false);
        }
    }

    private void setActiveAbilityLevel(MatchBattingRecord onStrikeBatsmanRecordForRendering, int player_number, Match match, bool is_pre_over=false)
    {
        
    }

    /*Grey out active ability buttons for batsman who are not on strike */
    private void greyOutActiveAbilityButtons(string batsman, bool grey_scale)
    {
        // Toggles the UIEffect component on all four trigger buttons of one Home batsman slot;
        // passing true turns the effect on for a batsman off strike, false turns it off for the
        // one on strike.
        players_panel.Find("Home/"+batsman+"/SpecialAbility/TriggerAbility/4Btn").GetComponent<Coffee.UIExtensions.UIEffect>().enabled= grey_scale;
        players_panel.Find("Home/"+batsman+"/SpecialAbility/TriggerAbility/6Btn").GetComponent<Coffee.UIExtensions.UIEffect>().enabled= grey_scale;
        players_panel.Find("Home/"+batsman+"/SpecialAbility/TriggerAbility/2xRuns").GetComponent<Coffee.UIExtensions.UIEffect>().enabled= grey_scale;
        players_panel.Find("Home/"+batsman+"/SpecialAbility/TriggerAbility/Sledge").GetComponent<Coffee.UIExtensions.UIEffect>().enabled = grey_scale;      
    }    

    /// <summary>
    /// For the Home side it first shows the one trigger button that matches each STAR batsman's
    /// active ability, then greys out and dims the batsman off strike. For the Opponent side it
    /// only adjusts the card fades.
    /// </summary>
    private void switchStrike(bool is_user_batting = true)
    {
        
        if( is_user_batting)
        {
            if( batsman1.type.ToUpper() == "STAR" )
            {
                // Ability id 1 shows 6Btn, 2 shows 2xRuns and 3 shows Sledge, hiding the other
                // two. Any other id leaves all buttons as they are, and 4Btn is never toggled
                // here.
                switch( returnPlayerActiveAbilityId(batsman1) )
                {
                    case 1  :
                        // Buttons are switched only while that ability's animation object is
                        // inactive, so a render during a running ability animation leaves its
                        // buttons untouched.
                        if(!players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.activeSelf)
                        {
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(true);
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(false);
                        }
                        break;
                    
                    case 2  :
                        if(!players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.activeSelf)
                        {
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(true);
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(false);
                        }
                        break;

                    case 3  :
                        if(!players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.activeSelf)
                        {
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);   
                        }
                        break;        
                }
            }

            // Batsman 2 is checked separately, so each STAR batsman shows the button for his own
            // ability id.
            if( batsman2.type.ToUpper() == "STAR" )
            {
                switch( returnPlayerActiveAbilityId(batsman2) )
                {
                    case 1  :
                        if(!players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.activeSelf)
                        {
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(true);
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(false);
                        }

                        break;
                    
                    case 2  :
                        if(!players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.activeSelf)
                        {
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(true);
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(false);
                        }
                        
                        break;

                    case 3  :
                        if(!players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.activeSelf)
                        {
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRuns").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6Btn").gameObject.SetActive(false);
                            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/Sledge").gameObject.SetActive(true);
                        }
                        break;        
                }
            }

 
            // The on-strike card fades to full opacity and the other to 0.85 over 0.4 seconds; if
            // on_strike_batsman_number is neither 1 nor 2, no fades or greying happen.
            if( on_strike_batsman_number == 1 )
            {
                greyOutActiveAbilityButtons("Batsman1", false);
                greyOutActiveAbilityButtons("Batsman2", true);

                players_panel.Find("Home/Batsman1").GetComponent<CanvasGroup>().DOFade(1, 0.4f);
                players_panel.Find("Home/Batsman2").GetComponent<CanvasGroup>().DOFade(0.85f, 0.4f);
            }

            else if( on_strike_batsman_number == 2 )
            {
                greyOutActiveAbilityButtons("Batsman1", true);
                greyOutActiveAbilityButtons("Batsman2", false);

                players_panel.Find("Home/Batsman1").GetComponent<CanvasGroup>().DOFade(0.85f, 0.4f);
                players_panel.Find("Home/Batsman2").GetComponent<CanvasGroup>().DOFade(1, 0.4f);
            }
        }

        else
        {
            // Opponent fades use 0.5 seconds for Batsman1 and 0.4 seconds for Batsman2, with the
            // same 1 and 0.85 target opacities.
            if( on_strike_batsman_number == 1 )
            {
                players_panel.Find("Opponent/Batsman1").GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                players_panel.Find("Opponent/Batsman2").GetComponent<CanvasGroup>().DOFade(0.85f, 0.4f);
            }
            else if( on_strike_batsman_number == 2 )
            {
                players_panel.Find("Opponent/Batsman1").GetComponent<CanvasGroup>().DOFade(0.85f, 0.5f);
                players_panel.Find("Opponent/Batsman2").GetComponent<CanvasGroup>().DOFade(1, 0.4f);
            }
        }
    }



    /*Shows a warning message briefly*/
    IEnumerator showWarningMessage(string text = "BATSMAN NOT ON STRIKE")
    {
        // This is a coroutine and only runs when started with StartCoroutine; it sets the text,
        // shows the message and enables its Animator.
        transform.Find("WarningMessage/Text").GetComponent<Text>().text=text;
        transform.Find("WarningMessage").gameObject.SetActive(true);
        transform.Find("WarningMessage").GetComponent<Animator>().enabled = true;
        // The message is hidden after 0.4 seconds; the Animator is left enabled.
        yield return new WaitForSeconds(0.4f);
        transform.Find("WarningMessage").gameObject.SetActive(false);
    }

    private void drainActiveAbilityLevels(string player)
    {   
        // Drains level 2 to empty over 0.2 seconds and only then, in OnComplete, drains level 1,
        // so the bar empties from the top level down in about 0.4 seconds in total.
        players_panel.Find("Home/" + player + "/SpecialAbility/Levels/Level2/LevelFill").GetComponent<Image>().DOFillAmount( 0, 0.2f).OnComplete(delegate()
        {
            // Level 1 is only tweened when its fill object is active; if it is inactive, only
            // level 2 is drained.
            if( players_panel.Find("Home/" + player + "/SpecialAbility/Levels/Level1/LevelFill").gameObject.activeSelf )
            {
                players_panel.Find("Home/" + player + "/SpecialAbility/Levels/Level1/LevelFill").GetComponent<Image>().DOFillAmount( 0, 0.2f );
            }
        });
    }
}
