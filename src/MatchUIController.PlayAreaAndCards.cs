/*
 * Drives the match screen for the user's side. It shows or hides the play area, fills score rows
 * and player cards, and switches the star backgrounds and active-ability animations on the "Home"
 * cards. It also wires the tactics, continue and next-batsman buttons, and builds Firebase
 * parameter arrays and JSON payloads. Pausing and resuming the match goes through
 * match_client_helper: the tactics button stops event generation, and the continue button and a
 * picked next batsman restart it. The next-batsman flow runs in order: renderNextBatsmen fills the
 * cards, selectNextBatsman wires each click, and waitForTime resumes the match four seconds after
 * a pick.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Firebase.Analytics;


public partial class MatchUIController: ActiveAbilityController
{

    /// <summary>
    /// hide is used as a 0/1 switch, both as sprite alpha and as a uniform scale: 1 shows the play
    /// area and 0 hides it. For example, hide=0 gives alpha 0 on every sprite, scale 0 on wickets
    /// and boundary, trail time 0, tactics_panel_active true and a fully opaque stadium background.
    /// When is_battle_card is true the method changes nothing.
    /// </summary>
    public void hideOrShowPlayArea(int hide, bool is_battle_card= false ){
        
        if(!is_battle_card){
            // Keeps the current state on PlayAreaController so that component can read whether the
            // area is hidden.
            play_area.GetComponent<PlayAreaController>().hide_play_area = hide;

            //sprite
            play_area.Find("BG").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
            // Each Find path must exist under play_area and carry a SpriteRenderer, or the lookup
            // returns null and the assignment throws.
            play_area.Find("GameObject").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
            
            // Only direct children of this container are faded; every child needs a
            // SpriteRenderer.
            foreach(Transform child in play_area.Find("Players/Fielding/Neutral")) 
                child.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
            
            // Same rule for the batsman container: each direct child is faded with the same alpha.
            foreach(Transform child in play_area.Find("Players/Batsman")) 
                child.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
            
            // Bowler sprite alpha follows the same 0/1 value.
            play_area.Find("Bowler").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);

            
            //wickets
            play_area.Find("Wicket").GetComponent<Transform>().localScale = new Vector3(hide, hide, hide);

            //boundary
            play_area.Find("Boundary").GetComponent<Transform>().localScale = new Vector3(hide, hide, hide);

            //ball
            play_area.Find("Ball").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
            // The ball particle is deactivated whether the area is being shown or hidden.
            play_area.Find("Ball/Particle").gameObject.SetActive(false);
            //trail
            trail.GetComponent<TrailRenderer>().time = 5 * hide;
            
            // tactics_panel_active is true exactly when the play area has just been hidden.
            tactics_panel_active = hide == 0;
            // Stadium background alpha is the inverse of hide: hide=1 gives alpha 0 and hide=0
            // gives alpha 1, so only one of the two backgrounds shows at a time.
            transform.parent.Find("StadiumBG").GetComponent<Image>().color = new Color(1, 1, 1, 1 - hide);
        }

    }

    private void playerSpriteSwap(bool player_sprite_to_be_swapped){
    }

    //this function sets the team name, score and overs of an innings in the UI
    private void setTeamScores(Transform innings_score_container, string team_name,string color_code_for_team_name, string total_runs, string total_wickets, string total_balls)
    {
        // The name is wrapped in a Unity rich-text color tag. For example, "#FF0000" and "Lions"
        // give <color=#FF0000>Lions</color>, which shows as coloured text only if rich text is
        // enabled on the Text component.
        innings_score_container.Find("TeamName").GetComponent<Text>().text = "<color="+ color_code_for_team_name +">"+team_name+"</color>";
        
        // Score is shown as runs-wickets; for example, "145" and "3" display as "145-3".
        innings_score_container.Find("Score").GetComponent<Text>().text = total_runs + "-" + total_wickets;
        // The overs field shows the total_balls string exactly as passed, with no conversion here.
        innings_score_container.Find("Overs").GetComponent<Text>().text = total_balls;
    }

    //We set the player data of the given batsman here.
    private void setPlayerDataForBatsman(Match match, MatchBattingRecord match_batting_record, int batsman_number)
    {
        
        // A batsman_number of 1 fills the first slot; any other value, such as 0 or 3, falls
        // through to the second slot.
        if(batsman_number == 1)
        {
            // returnPlayerByID must find the record's player_id, because the result's id is read a
            // few lines later.
            batsman1 = match.returnPlayerByID(match_batting_record.player_id);
            // Marks the slot as occupied and clears the pending aggression-change flag, so the new
            // batsman starts with no changed aggression.
            batsman_position_1 = true;
            aggression_level_batsman_1_changed= false;
            // Gives the helper the id, so later match events refer to the new first batsman.
            match_client_helper.batsman_id_1 = batsman1.id;
            // The active-ability image is set only when the user's team is the batting team in the
            // current innings.
            if(GameManager.instance.current_user_data.team_id == match.getCurrentInnings().batting_team_id)
            {
                setActiveAbilityImageForPlayer(batsman1, batsman_number.ToString());
            }

        }else{
            // Second-slot counterpart of the first branch: it stores the player, marks the slot
            // occupied and resets its aggression flag.
            batsman2 = match.returnPlayerByID(match_batting_record.player_id);
            batsman_position_2 = true;
            aggression_level_batsman_2_changed= false;
            match_client_helper.batsman_id_2 = batsman2.id;

            // The same batting-team check as the first slot, so the ability image shows only for
            // the user's batsmen.
            if(match.getCurrentInnings().batting_team_id == GameManager.instance.current_user_data.team_id)
            {
            setActiveAbilityImageForPlayer(batsman2, batsman_number.ToString());
            }
        }
    }

    //we set/reset player cards and bowling cards for batting and bowling team respectively
    private void setPlayerCard(Match match, string bowling_team, string batting_team, bool is_user_batting = true)
    {
        //only user is showing the cards 
        is_user_batting = true;
        // is_user_batting has just been set to true, so whatever the caller passed, the bowling
        // team's panel shows only its Bowler card and the batting team's panel shows only Batsman1
        // and Batsman2.
        players_panel.Find(bowling_team+"/Bowler").gameObject.SetActive(is_user_batting);
        players_panel.Find(bowling_team+"/Batsman1").gameObject.SetActive(!is_user_batting);
        players_panel.Find(bowling_team+"/Batsman2").gameObject.SetActive(!is_user_batting);

        players_panel.Find(batting_team+"/Bowler").gameObject.SetActive(!is_user_batting);
        players_panel.Find(batting_team+"/Batsman1").gameObject.SetActive(is_user_batting);
        players_panel.Find(batting_team+"/Batsman2").gameObject.SetActive(is_user_batting);

    }

    //this function is used to hide or show the star background for a player
    private void hideOrShowStarPlayerBackground(bool show, string team, string player = "Bowler")
    {
        
        // Turns all five star backgrounds on or off together. The path is
        // team/player/Player/PlayerImageStarN, for example "Home/Bowler/Player/PlayerImageStar3".
        players_panel.Find(team+"/"+player+"/Player/PlayerImageStar1").gameObject.SetActive(show);
        players_panel.Find(team+"/"+player+"/Player/PlayerImageStar2").gameObject.SetActive(show);
        players_panel.Find(team+"/"+player+"/Player/PlayerImageStar3").gameObject.SetActive(show);
        players_panel.Find(team+"/"+player+"/Player/PlayerImageStar4").gameObject.SetActive(show);
        players_panel.Find(team+"/"+player+"/Player/PlayerImageStar5").gameObject.SetActive(show);
    }

    /// <summary>
    /// Turns on only the one star background that matches rarity_level 1 to 5; any other level
    /// changes nothing. It never turns backgrounds off, so to leave exactly one lit they must be
    /// cleared first, for example with hideOrShowStarPlayerBackground(false, team, player).
    /// current_player is read straight away, so a PlayerData has to be passed.
    /// </summary>
    private void checkPotentialStarAndSetBackground(string team, PlayerData current_player=null, string player= "Bowler")
    {
        if(current_player.rarity_level == 1)
        {
            players_panel.Find(team+"/"+player+"/Player/PlayerImageStar1").gameObject.SetActive(true);

        }
        else if(current_player.rarity_level == 2)
        {
             players_panel.Find(team+"/"+player+"/Player/PlayerImageStar2").gameObject.SetActive(true);

        }else if(current_player.rarity_level == 3)
        {
            players_panel.Find(team+"/"+player+"/Player/PlayerImageStar3").gameObject.SetActive(true);

        }else if(current_player.rarity_level == 4)
        {
            players_panel.Find(team+"/"+player+"/Player/PlayerImageStar4").gameObject.SetActive(true);

        }else if(current_player.rarity_level == 5)
        {
            players_panel.Find(team+"/"+player+"/Player/PlayerImageStar5").gameObject.SetActive(true);

        }
    }

    //function mirros batsmen in right or left hand direction 
    private void mirrorBatsmanForLHB(bool mirror = false)
    {
        //mirror image properties if on strike batsmen is LHB
        if(mirror)
        {
        
            // A negative x scale flips the sprite horizontally. The x position moves from 0.1 to
            // -0.2 to make up for the flip, while y stays at 1.51.
            play_area.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").localScale = new Vector3(-0.24f, 0.24f, 0.24f);
            play_area.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").localPosition = new Vector3(-0.2f, 1.51f, 0f);
            // Records "lhb" or "rhb" on PlayAreaController, keeping its batsman_style in step with
            // the sprite's orientation.
            play_area.GetComponent<PlayAreaController>().batsman_style = "lhb";
        }else{
        
            play_area.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").localScale = new Vector3(0.24f, 0.24f, 0.24f);
            play_area.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").localPosition = new Vector3(0.1f, 1.51f, 0f);
            play_area.GetComponent<PlayAreaController>().batsman_style = "rhb";
        }
    }

    private bool isLHB(MatchBattingRecord onStrikeBatsmanRecordForRendering)
    {
        // The comparison is case-insensitive, so "lhb", "Lhb" and "LHB" all count as left-handed;
        // any other style, such as "RHB", gives false.
        return onStrikeBatsmanRecordForRendering.batting_style_full_name.ToUpper() == "LHB";
    }





    /*---Tactics Panel Events and Logic begin---*/
    public void callTacticsPage(Match match){
        
        // Clears old listeners before adding the new one, so repeated calls don't stack handlers.
        // Without this, one click would pause the match and render the panel several times. The
        // delegate captures the match passed in the latest call.
        transform.Find("Tactics").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Tactics").GetComponent<Button>().onClick.AddListener(delegate(){
            
            // Hide the target bar
            transform.Find("Scores/Target").gameObject.SetActive(false);
            
            // Show the tactics panel
            tactics_panel.gameObject.SetActive(true);
            
            // Hide the play area
            hideOrShowPlayArea(0);
            
            // Pause generation of match events
            match_client_helper.startOrStopGeneratingMatchEvents(false);
            // Renders only after event generation has been paused, so no match events arrive while
            // the tactics panel is open.
            tactics_panel.GetComponent<TacticsPageController>().renderTacticsPanel(match);
        });
    }


    /*---Tactics Panel Events and Logic End---*/





    /*---Match UI Events and Logic begin---*/
    //function sets action on continue button which plays next innings once user sees score of these innings
    private void continueButtonActionsAfterFirstInningsSimulation(Transform first_innings_continue, Match match)
    {
        // Listener reset for the same reason as the tactics button: every call replaces the
        // previous handler instead of adding another.
        first_innings_continue.Find("Continue").GetComponent<Button>().onClick.RemoveAllListeners();
        first_innings_continue.Find("Continue").GetComponent<Button>().onClick.AddListener(delegate()
        {
            // Logs the click to analytics with the current match id from
            // returnFirebaseParameterMatchId.
            firebaseTracker("quick_match_continue_button_clicked", returnFirebaseParameterMatchId());
            // Hiding the continue button at once keeps it from being pressed again during the
            // toss-panel fade.
            toss_panel.Find("SimulationPage/FirstInnings/Continue").gameObject.SetActive(false);
                        
            //second innings now set in the panels
            //reset global team names as well here
            transform.Find("TeamDetails/Team1/TeamName").GetComponent<Text>().text = "";
            transform.Find("TeamDetails/Team2/TeamName").GetComponent<Text>().text = "";
            
            // Show the match panels
            showMatchPanel(true);
            
            //show team tactics window

            callTacticsPage(match);

            // The fade and the restart of event generation happen only when the toss panel is
            // active. If it is already inactive, the click shows the panels and wires tactics but
            // does not resume generation or restore the play area here.
            if (toss_panel.gameObject.activeSelf) {
                // Scales the toss panel up to 10x over 0.5 seconds while the parallel fade below
                // runs; toss_panel needs a CanvasGroup for the fade.
                toss_panel.DOScale(10f, 0.5f);
                // After the fade completes, the panel is deactivated and the play area is shown
                // again with hideOrShowPlayArea(1).
                toss_panel.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).OnComplete(delegate () {
                    toss_panel.gameObject.SetActive(false);
                    hideOrShowPlayArea(1);
                });
                // Generation restarts right away rather than in OnComplete, so match events can
                // begin during the 0.5-second fade.
                match_client_helper.startOrStopGeneratingMatchEvents(true);

            }
        });
    }

    private void changeAggressionText(string aggression_text, string color_of_text, Transform aggression_text_transform)
    {
        // Only the slider fill colour changes, parsed from the hex string by AppHelper.hexToColor.
        // The transform must contain a "Fill Area/Fill" child with an Image.
        aggression_text_transform.Find("Fill Area/Fill").GetComponent<Image>().color = AppHelper.hexToColor(color_of_text);
    }
    /*---Match UI Events and Logic End---*/



    /*---Active Abilities Events and Logic begin---*/
    
    //this function disables the active ability animations and clicks on the player cards
    //player = 1 or 2 means a specific batsman, player = 3 means the bowler and any other value means all of them
    private void disableAbilityAnimation(int player=-1)
    {
        

        // Every path sits under the "Home" team panel. Setting raycastTarget to false stops the
        // TriggerAbility image from receiving clicks, and the animation children are switched off.
        if(player == 1)
        {
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;
            
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);

            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(false);

        }else if(player == 2)
        {
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;
            
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);

            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(false);

        }else if(player == 3)
        {
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;
            
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);

            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(false);
            // Only the bowler card has a wicket animation, so only this branch and the catch-all
            // below touch WicketBtnAnimation.
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/WicketBtnAnimation").gameObject.SetActive(false);

        }else
        {
            // The catch-all branch, used with the default of -1 by renderNextBatsmen, disables
            // clicks and every animation on all three cards.
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;        
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = false;

            //Turn off Glowing animation
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);

            //Turn off BoundaryAnimation
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/4BtnAnimation").gameObject.SetActive(false);
            
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/6BtnAnimation").gameObject.SetActive(false);
            

            //Turn off 2x runs Animation
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/2xRunsAnimation").gameObject.SetActive(false);
            
            //Turn off Sledge animation
            players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(false);
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/SledgeAnimation").gameObject.SetActive(false);
            
            //Turn off wicket Animation
            players_panel.Find("Home/Bowler/SpecialAbility/TriggerAbility/WicketBtnAnimation").gameObject.SetActive(false);

        
        }
    }



    //these functions check if the batsman has scored enough special ability runs to use the active ability
    //level 2 is only for star batsmen
    private bool hasBatsmanReachedLevel2(int player_number)
    {
        if(player_number == 1)
        {
            // Level 2 needs all three conditions: runs at or above the level 2 threshold, type
            // STAR and classification BATSMAN, compared case-insensitively. For example, with a
            // threshold of 25 and 30 runs, a star batsman passes but a star bowler does not.
            return batsman_1_special_abilities_runs >= runs_to_reach_level_2_active_ability && batsman1.type.ToUpper() == "STAR" && batsman1.classification.ToUpper() == "BATSMAN";
            
        }else if(player_number == 2)
        {

            return batsman_2_special_abilities_runs >= runs_to_reach_level_2_active_ability && batsman2.type.ToUpper() == "STAR" && batsman2.classification.ToUpper() == "BATSMAN";
        }

        // Any player number other than 1 or 2 gives false.
        return false;
        
    }

    //level 1 for star batsmen, or for local players and bowlers when type is not star
    private bool hasBatsmanReachedLevel1(int player_number, string type)
    {
        // The type argument chooses which rule applies. The STAR branch still checks that the
        // batsman is himself a star batsman, so passing "STAR" for a local player gives false.
        if (type.ToUpper() == "STAR")
        {
            if(player_number == 1)
            {
                return batsman_1_special_abilities_runs >= runs_to_reach_level_1_active_ability && batsman1.type.ToUpper() == "STAR" && batsman1.classification.ToUpper() == "BATSMAN";
                
            }else if(player_number == 2)
            {

                return batsman_2_special_abilities_runs >= runs_to_reach_level_1_active_ability && batsman2.type.ToUpper() == "STAR" && batsman2.classification.ToUpper() == "BATSMAN";
            }

        }else
        {
           if(player_number == 1)
            {
                // Here either a LOCAL type or a BOWLER classification is enough. For example, a
                // star-type bowler who is batting qualifies once he reaches the level 1 threshold.
                return batsman_1_special_abilities_runs >= runs_to_reach_level_1_active_ability && (batsman1.type.ToUpper() == "LOCAL" || batsman1.classification.ToUpper() == "BOWLER");
                
            }else if(player_number == 2)
            {

                return batsman_2_special_abilities_runs >= runs_to_reach_level_1_active_ability && (batsman2.type.ToUpper() == "LOCAL" || batsman2.classification.ToUpper() == "BOWLER");
            } 
            
        }

        // Reached for player numbers other than 1 or 2 in either branch.
        return false;
    }

    /*---Active Abilities Events and Logic End---*/


    //helper functions for waiting during view transition
    private IEnumerator waitforTimer(Action callback)
    {
        // Waits 2 seconds of scaled game time before running the callback; the callback never runs
        // if the coroutine's owner is disabled first.
        yield return new WaitForSeconds(2f);
        callback();
    }

    private IEnumerator waitForPlayArea()
    {
        yield return new WaitForSeconds(0.7f);
        // Reactivates the play area object 0.7 seconds after the coroutine starts.
        play_area.gameObject.SetActive(true);
    }

    /*---Firebase parameter setters and trackers begins---*/
    
    private Parameter[] returnFirebaseParameterMatchId(){

        // Builds a single-entry Firebase parameter array with the match id taken from
        // match_client_helper.match_data.
        return new Parameter[]{
            new Parameter("match_id", match_client_helper.match_data.match.id)
        };
    }

    /// <summary>
    /// When the caller gives no values, ftue_match defaults to "no" and ftue_match_number to -1,
    /// and both are logged alongside the result.
    /// </summary>
    private Parameter[] returnFirebaseParameterVictoryPopup(string win_loss, string ftue_match="no", int ftue_match_number=-1){

        return new Parameter[]{
            new Parameter("match_id", match_client_helper.match_data.match.id),
            new Parameter("win_loss", win_loss),
            new Parameter("ftue_match", ftue_match),
            new Parameter("ftue_match_number", ftue_match_number)
        };
    }

    /// <summary>
    /// Tags an analytics event with the player's type and classification strings as they are, plus
    /// the match id.
    /// </summary>
    private Parameter[] returnPlayerTypeAndClassification(PlayerData player){

        return new Parameter[]{
            new Parameter("match_id", match_client_helper.match_data.match.id),
            new Parameter("type", player.type),
            new Parameter("class", player.classification)
        };

    }

    /// <summary>
    /// Same as the previous builder, with the ability level added as an integer parameter.
    /// </summary>
    private Parameter[] returnPlayerTypeAndClassificationActiveAbility(PlayerData player, int level){

        return new Parameter[]{
            new Parameter("match_id", match_client_helper.match_data.match.id),
            new Parameter("type", player.type),
            new Parameter("class", player.classification),
            new Parameter("level", level)
        };

    }


    /// <summary>
    /// Same set, with the aggression value logged as a floating-point parameter.
    /// </summary>
    private Parameter[] returnPlayerTypeAndClassificationAndAgressionValue(PlayerData player, float val){

        return new Parameter[]{
            new Parameter("match_id", match_client_helper.match_data.match.id),
            new Parameter("type", player.type),
            new Parameter("class", player.classification),
            new Parameter("aggression_value", val)
        };

    }

    /// <summary>
    /// Takes match.id from the argument rather than from the helper. The ball number, score and
    /// wickets all come from the current innings when the method is called.
    /// </summary>
    private Parameter[] returnOverInfo(Match match, int score_ball){
        return new Parameter[]{
            new Parameter("match_id", match.id),
            new Parameter("ball_number" , match.getCurrentInnings().total_balls),
            new Parameter("ball_score", score_ball),
            new Parameter("score", match.getCurrentInnings().total_runs ),
            new Parameter("wickets", match.getCurrentInnings().total_wickets)
        };
    }

    /*JSON Builders */   
    //helper JSON class to return a matchid in form of JSON 
    private JObject returnMatchIDJSON()
    {
        JObject help = new JObject();
        // The id comes from match_client_helper.match_id, not from a Match object. JObject.Add
        // throws if the key already exists, so each call builds a fresh object.
        help.Add("match_id", match_client_helper.match_id);
        return help;
    }

    //helper JSON class to build JSON for activating special abilities inside a match
    private JObject SpecialAbilityJSON(Match match, PlayerData player)
    {
        // Payload for activating an ability: the match id plus the player's raw type and
        // classification strings.
        JObject match_id_specialability_JSON = new JObject();
        match_id_specialability_JSON.Add("match_id", match.id);
        match_id_specialability_JSON.Add("type", player.type);
        match_id_specialability_JSON.Add("class", player.classification);
        return match_id_specialability_JSON;
    }

    private JObject returnJObectForOverInfo(Match match, int score_ball){

        // Same fields as returnOverInfo, but as JSON, with the match id taken from
        // match_client_helper instead of the match argument.
        JObject json_overinfo = new JObject();
        json_overinfo.Add("match_id", match_client_helper.match_id);
        json_overinfo.Add("ball_number" , match.getCurrentInnings().total_balls);
        json_overinfo.Add("ball_score", score_ball);
        json_overinfo.Add("score", match.getCurrentInnings().total_runs );
        json_overinfo.Add("wickets", match.getCurrentInnings().total_wickets);

        return json_overinfo;
    }
    /*End of JSON Builders */



    //next batsmen
    public void renderNextBatsmen()
    {
        // Resets clicks and animations on all three Home cards before the selection panel opens.
        disableAbilityAnimation();
        next_player_panel.Find("Header/Text").GetComponent<Text>().text = "SELECT NEXT BATSMAN";
        next_player_panel.Find("Header/LeftBat").gameObject.SetActive(true);
        next_player_panel.Find("Header/RightBat").gameObject.SetActive(true);

        // counter fills card slots Batsman1, Batsman2 and so on in order, with star batsmen first
        // and local batsmen after. For example, 2 stars and 3 locals yet to bat fill slots 1-2
        // with stars and 3-5 with locals. The panel needs a card for every such batsman, or Find
        // returns null and the call throws.
        int counter = 1;
        foreach(MatchBattingRecord match_batting_record in match_client_helper.match_data.match.getCurrentInnings().batting_score_card)
        {
            //star batsmen 
            if(match_batting_record.yet_to_bat && match_client_helper.match_data.match.returnPlayerByID(match_batting_record.player_id).type.ToUpper() == "STAR")
            {
                next_player_panel.Find("Batsmen/Batsman"+counter).GetComponent<BatsmanCardController>().assignValues(match_batting_record);
                //batsman info
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Details/Name").GetComponent<Text>().text = match_batting_record.player_name;
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Details/Ability").GetComponent<Text>().text = match_client_helper.match_data.match.returnPlayerByID(match_batting_record.player_id).strength.ToString();
                next_player_panel.Find("Batsmen/Batsman"+counter+"/PlayerMask/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(match_client_helper.match_data.match.returnPlayerByID(match_batting_record.player_id).image_id);
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Rarity/Image").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(match_client_helper.match_data.match.returnPlayerByID(match_batting_record.player_id).rarity_level);
                // Star cards show the coloured rarity image with the greyscale overlay off.
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Rarity/ImageGreyScale").gameObject.SetActive(false);
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Details/Type").gameObject.SetActive(false);

                //show number of batsmen remaining
                next_player_panel.Find("Batsmen/Batsman"+counter).gameObject.SetActive(true);
                
                //set on click events for that batsmen
                selectNextBatsman(next_player_panel.Find("Batsmen/Batsman"+counter));

                //increment the counter
                counter ++;
            }
            
        }

        //local batsmen 
        foreach(MatchBattingRecord match_batting_record in match_client_helper.match_data.match.getCurrentInnings().batting_score_card)
        {
            // Second pass over the same scorecard for LOCAL players; it keeps counting from where
            // the star pass stopped.
            if(match_batting_record.yet_to_bat && match_client_helper.match_data.match.returnPlayerByID(match_batting_record.player_id).type.ToUpper() == "LOCAL")
            {
                next_player_panel.Find("Batsmen/Batsman"+counter).GetComponent<BatsmanCardController>().assignValues(match_batting_record);
                //batsman info
                next_player_panel.Find("Batsmen/Batsman"+counter+"/PlayerMask/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(match_client_helper.match_data.match.returnPlayerByID(match_batting_record.player_id).image_id);
                // Local player images are tinted black with "000000", and their rarity shows the
                // greyscale overlay.
                next_player_panel.Find("Batsmen/Batsman"+counter+"/PlayerMask/PlayerImage").GetComponent<Image>().color = AppHelper.hexToColor("000000");
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Details/Ability").GetComponent<Text>().text = match_client_helper.match_data.match.returnPlayerByID(match_batting_record.player_id).strength.ToString();
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Details/Name").GetComponent<Text>().text = match_batting_record.player_name;
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Rarity/ImageGreyScale").gameObject.SetActive(true);
                next_player_panel.Find("Batsmen/Batsman"+counter+"/Details/Type").gameObject.SetActive(false);
                //show number of batsmen remaining
                next_player_panel.Find("Batsmen/Batsman"+counter).gameObject.SetActive(true);
                
                //set on click events for that batsmen
                selectNextBatsman(next_player_panel.Find("Batsmen/Batsman"+counter));

                //increment the counter
                counter ++;
            }
            
        }

        

        // The panel and its background are shown only after every card has been filled and wired.
        next_player_panel.gameObject.SetActive(true);
        next_player_panel.parent.Find("BackgroundNextPlayer").gameObject.SetActive(true);

        //reset ability animations
        disableAbilityAnimation();
    }

    //puts events on all batsmen card which can batsmans once out through next method above 
    private void selectNextBatsman(Transform batsman_card)
    {
        // Card slots are reused after each wicket, so the old listener is removed. The delegate
        // captures this card and reads its player_id when clicked.
        batsman_card.GetComponent<Button>().onClick.RemoveAllListeners();
        batsman_card.GetComponent<Button>().onClick.AddListener(delegate()
        {


            //Add the batsman to the batting order(to bat after current player)
            changeBattingOrder(batsman_card.GetComponent<BatsmanCardController>().player_id, batsman_card.GetComponent<BatsmanCardController>().batsman_record);
            
            //Hide next batsmen card
            hidePlayers(next_player_panel.Find("Batsmen"));
            // The selection panel closes at once, while the match resumes only after the 4-second
            // wait below.
            next_player_panel.gameObject.SetActive(false);
            next_player_panel.parent.Find("BackgroundNextPlayer").gameObject.SetActive(false);

            //match events resume after a short wait
            StartCoroutine(waitForTime(batsman_card));
        });
    }


    private IEnumerator waitForTime(Transform batsman_card)
    {
        // Waits 4 seconds of scaled time, then clears the wicket pause and gives the helper the
        // chosen batsman's id before restarting event generation.
        yield return new WaitForSeconds(4f);
        match_client_helper.pause_event_generation_for_wicket = false;
        match_client_helper.new_batsman_id = batsman_card.GetComponent<BatsmanCardController>().player_id;
        match_client_helper.startOrStopGeneratingMatchEvents(true);
    }









}
