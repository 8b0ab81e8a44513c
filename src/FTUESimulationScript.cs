/*
 * Simulates the chasing side's innings of a 120-ball match one ball at a time, drawing each result
 * onto a background scoreboard, and hosts the tutorial dialog panels and the switch into the
 * playable batting scene. Start fills the scoreboard and launches playMatchBalls. Each call of
 * playMatchBalls refreshes the batsman and bowler panels, gets one ball's result from
 * score_manager.match_engine, updates the batting and bowling records, and hands off to setScore,
 * which starts the next ball a frame later. Nearly all match state lives on score_manager and its
 * match_data, which this class reads and writes in place. The local fields only pace the chain and
 * manage the six-ball over strip between overs. When the chase ends, onMatchWin or onMatchLoss
 * write the result back and end the match through score_manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

public class FTUESimulationScript : BaseController
{

    public Transform bg_scoreboard, stadium_zoom, match_star_ui, match_batsman, ground_polish_finished, stumps, ftue_bowling, grey_image, vs_screen;
    public ScoreManager score_manager;
    public Transform victory_popup, normal_match_scene, score_bar_anim, sum_of_runs, ray_cast_blocker,fast_buttons;
    public Sprite four, six, wicket_circle, four_circle, six_circle, run_circle;

    [Space(20)]
    public Sprite[] base_players, player_type, player_class;

    /// <summary>
    /// Incremented once per non-wicket ball and zeroed in waitForTime.
    /// </summary>
    private int anim_counter;

    public int target_runs_required = 168, current_runs = 0, current_wickets = 0;

    public int balls_remainning = 120;

    /// <summary>
    /// Seconds waited before each ball is bowled. The fast button cycles it through 0.3, 0.2 and
    /// 0.1, and scaleFastButtonPanel puts it back to 0.3.
    /// </summary>
    private float wait_time_speed = 0.3f;
    private int[] runs = new int[120];

    /// <summary>
    /// Set after the sixth ball of an over. The next playMatchBalls call then clears the over strip
    /// and resets this flag, so the strip is wiped only when a new over begins.
    /// </summary>
    private bool anim_controller;

    public MatchViewPage match_data;
    /// <summary>
    /// Holds the previous ball's result for the match engine, and is -1 before the first simulated
    /// ball.
    /// </summary>
    private int runs_on_previous_ball = -1;
    private string last_bowler_id = "";
    private int over_for_tracker = -1;

    private int sim_number_for_tracker = 1;

    private string bowler_score = "";

    [HideInInspector]
    public int ftue_step_count;
    /// <summary>
    /// The engine is given first_innings_total_runs and total_wickets from here, not the score
    /// manager's live totals, so these stay at zero as far as this class is concerned.
    /// </summary>
    private int first_innings_total_runs = 0, total_runs_in_over = 0, total_wickets = 0, count = 0;

    private Color red_color = new Color(1, 0, 0, 1), yellow_color = new Color(1, 1, 0, 1), green_color = new Color(0, 1, 0, 1),normalised_circles = new Color(0,0,0,0.5f);

    private int overs_counter = 0;
    /// <summary>
    /// Becomes true once the two scoreboard batsman panels have been pinned to the opening pair's
    /// player ids; after that the panels keep those ids and only their contents refresh.
    /// </summary>
    private bool assign_batsman_first_time;
    private string interrupt_tracker_text = "";

    // Use this for initialization
    void Start()
    {
        // The scoreboard is hidden first and filled in by setBackgroundDataForMatch.
        bg_scoreboard.gameObject.SetActive(false);
        startMatchThreeBattingSim();
        // StartCoroutine runs playMatchBalls up to its first wait straight away, and that run
        // hides score_bar_anim. This call then shows it again, so the bar stays visible until the
        // second ball's coroutine hides it.
        callBowlingSimulation();
    }

    /// <summary>
    /// Home team name goes on the Player2 card and away team name on Player1, then the versus
    /// screen and its Rivals group are shown.
    /// </summary>
    private void setRivalsScreenData()
    {
        vs_screen.Find("Rivals/Player2/Player2Name").GetComponent<Text>().text = score_manager.match_data.match.home_team_name;
        vs_screen.Find("Rivals/Player1/Player1Name").GetComponent<Text>().text = score_manager.match_data.match.away_team_name;
        vs_screen.gameObject.SetActive(true);
        vs_screen.Find("Rivals").gameObject.SetActive(true);

    }

    public void callBowlingSimulation()
    {
        score_bar_anim.gameObject.SetActive(true);
    }

    public void startMatchThreeBattingSim()
    {
        setBackgroundDataForMatch();
        StartCoroutine(playMatchBalls());
    }

    /// <summary>
    /// Seeds the scoreboard for a fresh chase: current score 0/0, 120 balls left, overs 0.0, and
    /// the opposing total on the previous-innings card.
    /// </summary>
    private void setBackgroundDataForMatch()
    {   
        bg_scoreboard.GetComponent<BgUIManager>().setMatchData();
        bg_scoreboard.Find("CurrentScoreBoard/Text").GetComponent<Text>().text = "0/0";
        bg_scoreboard.Find("PreviousScoreCard/Text").GetComponent<Text>().text = score_manager.first_innings_total_runs + "/" + score_manager.first_innings_wickets;
        bg_scoreboard.Find("ScoreBoardMisc/BallsRemaining").GetComponent<Text>().text = "120";
        // The chase needs one more than the first innings to win, so a first-innings total of 167
        // shows 168.
        bg_scoreboard.Find("ScoreBoardMisc/NeedRuns").GetComponent<Text>().text = (score_manager.first_innings_total + 1).ToString();
        bg_scoreboard.Find("Center/OversRemaining").GetComponent<Text>().text = "0.0";
    }

  

    public void setBatsmanToBackground()
    {
        transform.Find("NatashaBG/NatashaBatsmanSelection").gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the tap-to-continue dialog with the given text and font size. The mood argument is
    /// accepted but not read here.
    /// </summary>
    public void onTapNatasha(string natasha_text, Action callback, int font_size = 35, string natasha_mood = "")
    {
        transform.Find("NatashaBG/NatashaTap/TextContainer/Text").GetComponent<Text>().fontSize = font_size;
        transform.Find("NatashaBG/NatashaTap").gameObject.SetActive(true);
        transform.Find("NatashaBG/NatashaTap/TextContainer/Text").GetComponent<Text>().text = natasha_text;
        // Listeners are cleared before adding so that reusing the same button never fires
        // callbacks left from earlier dialogs.
        transform.Find("NatashaBG/NatashaTap").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("NatashaBG/NatashaTap").GetComponent<Button>().onClick.AddListener(delegate
        {
            // The panel is hidden before the callback runs, so a callback that opens this same
            // dialog again leaves it visible with the new text.
            transform.Find("NatashaBG/NatashaTap").gameObject.SetActive(false);
            callback();
        });
    }

    public void oneButtonNatasha(string natasha_text, Action callback, int font_size = 35, string natasha_mood = "")
    {
        transform.Find("NatashaBG/NatashaButton/TextContainer/Text").GetComponent<Text>().fontSize = font_size;
        transform.Find("NatashaBG/NatashaButton").gameObject.SetActive(true);
        transform.Find("NatashaBG/NatashaButton/TextContainer/Text").GetComponent<Text>().text = natasha_text;
        transform.Find("NatashaBG/NatashaButton").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("NatashaBG/NatashaButton").GetComponent<Button>().onClick.AddListener(delegate
        {
            transform.Find("NatashaBG/NatashaButton").gameObject.SetActive(false);
            callback();
        });
    }

    /// <summary>
    /// Fills both player cards from the given batsman data. Both cards' listeners are cleared, and
    /// the callback is then bound only to the second card.
    /// </summary>
    public void selectBatsmanNatasha(string natasha_text, Action callback, BatsmanData batsman1, BatsmanData batsman2, string natasha_mood = "")
    {
        transform.Find("NatashaBG/NatashaBatsmanSelection/TextContainer/Text").GetComponent<Text>().text = natasha_text;
        setBatsmanData(transform.Find("NatashaBG/NatashaBatsmanSelection/PlayerCard1/Batsman"), batsman1);
        setBatsmanData(transform.Find("NatashaBG/NatashaBatsmanSelection/PlayerCard2/Batsman"), batsman2);

        transform.Find("NatashaBG/NatashaBatsmanSelection/PlayerCard1").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("NatashaBG/NatashaBatsmanSelection/PlayerCard2").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("NatashaBG/NatashaBatsmanSelection/PlayerCard2").GetComponent<Button>().onClick.AddListener(delegate
        {
            callback();
        });
    }

    /// <summary>
    /// Writes the batsman's name and star count into the card's two text fields.
    /// </summary>
    private void setBatsmanData(Transform panel, BatsmanData batsman)
    {
        panel.Find("Batsman1Text").GetComponent<Text>().text = batsman.batsman_name;
        panel.Find("No.OfStars").GetComponent<Text>().text = "" + batsman.batting_stars;
    }

    /// <summary>
    /// Activates this object and the tutorial root, closes the other dialogs through
    /// removeTroubledFunc, and shows the interrupt panel with its text and image hidden. A tap then
    /// hides it and starts the stadium transition.
    /// </summary>
    public void interruptNatasha()
    {
        transform.gameObject.SetActive(true);
        removeTroubledFunc();
        transform.Find("NatashaBG").gameObject.SetActive(true);
        transform.Find("NatashaBG/InterruptNatasha").gameObject.SetActive(true);
        transform.Find("NatashaBG/InterruptNatasha/TextContainer").gameObject.SetActive(false);
        transform.Find("NatashaBG/InterruptNatasha/NatashaImage").gameObject.SetActive(false);
        transform.Find("NatashaBG/HighLightCard").gameObject.SetActive(false);
        transform.Find("NatashaBG/InterruptNatasha").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("NatashaBG/InterruptNatasha").GetComponent<Button>().onClick.AddListener(delegate
        {
            transform.Find("NatashaBG/InterruptNatasha").gameObject.SetActive(false);
            // This tap is the only path in this class into startStadium and from there into the
            // live batting scene.
            StartCoroutine(startStadium());
        });
    }

    /// <summary>
    /// Same pattern as onTapNatasha, but the grey overlay is hidden first and the callback may be
    /// null.
    /// </summary>
    public void onLeftTapNatasha(string natasha_text, Action callback = null)
    {
        grey_image.gameObject.SetActive(false);
        transform.Find("NatashaBG/NatashaTapLeft").gameObject.SetActive(true);
        transform.Find("NatashaBG/NatashaTapLeft/TextContainer/Text").GetComponent<Text>().text = natasha_text;
        transform.Find("NatashaBG/NatashaTapLeft").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("NatashaBG/NatashaTapLeft").GetComponent<Button>().onClick.AddListener(delegate
        {
            transform.Find("NatashaBG/NatashaTapLeft").gameObject.SetActive(false);
            if (callback != null)
                callback();
            // Runs after the callback, so the button tints and labels are reset even if the
            // callback changed them.
            normaliseMatchSceneColours();
        });
    }

    public void onRightTapNatasha(string natasha_text, Action callback = null)
    {
        grey_image.gameObject.SetActive(false);
        transform.Find("NatashaBG/NatashaTapRight").gameObject.SetActive(true);
        transform.Find("NatashaBG/NatashaTapRight/TextContainer/Text").GetComponent<Text>().text = natasha_text;
        transform.Find("NatashaBG/NatashaTapRight").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("NatashaBG/NatashaTapRight").GetComponent<Button>().onClick.AddListener(delegate
        {
            transform.Find("NatashaBG/NatashaTapRight").gameObject.SetActive(false);
            if (callback != null)
                callback();
            normaliseMatchSceneColours();
        });
    }

    /// <summary>
    /// Switches from the scoreboard into the batting scene. It shows the zoom animation and an
    /// input blocker, waits one second for the zoom, swaps the simulated UI for the live batting
    /// UI, then restarts the batting controls.
    /// </summary>
    private IEnumerator startStadium()
    {
        // The interrupt counter on the score manager is cleared before each live spell, and the
        // scene animator is put back to normal speed.
        score_manager.interrupt_total = 0;
        normal_match_scene.GetComponent<Animator>().speed = 1;
        AppHelper.showOrHideMultipleGameObjects(new List<GameObject>()
        {
            stadium_zoom.gameObject,
            ray_cast_blocker.gameObject
        }, new List<GameObject>()
       {
           bg_scoreboard.gameObject
       });
        stadium_zoom.GetComponent<Animator>().SetTrigger("StartZoom");
        // The one-second wait lets the StartZoom animation play before the scene objects are
        // swapped in.
        yield return new WaitForSeconds(1f);
        AppHelper.showOrHideMultipleGameObjects(
          new List<GameObject>()
          {
            match_star_ui.gameObject,
            match_batsman.gameObject,
            ground_polish_finished.gameObject,
            stumps.gameObject,
            normal_match_scene.gameObject,
            match_star_ui.Find("Buttons/LeftHitButtonNormal").gameObject,
            match_star_ui.Find("Buttons/RightHitButtonNormal").gameObject
          }, new List<GameObject>()
          {
			stadium_zoom.gameObject,
            normal_match_scene.Find("Ball").gameObject,
            normal_match_scene.Find("Ball (1)").gameObject,
			match_star_ui.Find("Buttons/LeftHitButton").gameObject,
			match_star_ui.Find("Buttons/RightHitButton").gameObject
          });
        // The tutorial bowling animator is turned off so it does not run alongside the live scene.
        // The scene animator is disabled here and enabled again in runAnimation once the balls are
        // reset.
        ftue_bowling.GetComponent<Animator>().enabled = false;
        normal_match_scene.Find("Ball").gameObject.SetActive(false);
        normal_match_scene.Find("Ball (1)").gameObject.SetActive(false);

        normal_match_scene.GetComponent<Animator>().enabled = false;
        runAnimation();
    }

    /// <summary>
    /// Enables the scene animator, shows both ball objects and calls Restart on the scene's
    /// BattingControlls to begin live play.
    /// </summary>
    private void runAnimation()
    {
        normal_match_scene.GetComponent<Animator>().enabled = true;
        normal_match_scene.Find("Ball").gameObject.SetActive(true);
        normal_match_scene.Find("Ball (1)").gameObject.SetActive(true);

        normal_match_scene.GetComponent<BattingControlls>().Restart();
    }

    private IEnumerator waitForNatasha()
    {
        yield return new WaitForSeconds(1);
        startMatchNatasha();
    }

    private IEnumerator waitForNatashaInterrupt()
    {
        yield return new WaitForSeconds(wait_time_speed);
        interruptNatasha();
    }

    /// <summary>
    /// The hit buttons and the input blocker are hidden while the intro dialog is open. The buttons
    /// return in the tap callback, just before the tutorial bowling starts.
    /// </summary>
    private void startMatchNatasha()
    {
        match_star_ui.Find("Buttons").gameObject.SetActive(false);
        ray_cast_blocker.gameObject.SetActive(false);
        onTapNatasha("We need 8 runs of 3 balls.\n But first, let me teach you the controls",
            delegate
            {
                match_star_ui.Find("Buttons").gameObject.SetActive(true);
                runAnimationForFTUE();
            });
    }

    /// <summary>
    /// Starts the tutorial bowling sequence, whose own BattingControlls runs the guided deliveries.
    /// </summary>
    private void runAnimationForFTUE()
    {
        ftue_bowling.GetComponent<Animator>().enabled = true;
        ftue_bowling.Find("Ball").gameObject.SetActive(true);
        ftue_bowling.Find("Ball (1)").gameObject.SetActive(true);
		// The tutorial step is copied in before Restart, so the controls begin from the step this
		// class currently holds.
		ftue_bowling.GetComponent<BattingControlls>().ftue_step_count = ftue_step_count;
        ftue_bowling.GetComponent<BattingControlls>().Restart();
    }
    /// <summary>
    /// Returns both hit buttons to a white tint and hides every direct child of match_star_ui whose
    /// name contains Text, Image or Run1.
    /// </summary>
    private void normaliseMatchSceneColours()
    {
        match_star_ui.Find("Buttons/RightHitButton").GetComponent<Image>().color = new Color(1, 1, 1);
        match_star_ui.Find("Buttons/LeftHitButton").GetComponent<Image>().color = new Color(1, 1, 1);
        foreach (Transform child in match_star_ui)
        {
            // The match is a substring test, so any child named, for example, ScoreText or
            // Run1Label is hidden as well.
            if (child.name.Contains("Text") || child.name.Contains("Image") || child.name.Contains("Run1"))
            {
                child.gameObject.SetActive(false);
            }
        }
        match_star_ui.Find("Image").gameObject.SetActive(false);
    }

    /// <summary>
    /// Resumes the simulated chain after a live spell. With is_victory set, the match is closed as
    /// a win on entry.
    /// </summary>
    public void continueFromInterrupt(bool is_victory = false)
    {
        StartCoroutine(playMatchBalls(true, is_victory));
    }

    public void callInterruptScene()
    {
        StartCoroutine(waitForNatashaInterrupt());
    }

    /// <summary>
    /// i is the 1-based slot in the over strip and indexes interrupt_runs_scored at i - 1. Slot 3,
    /// for example, shows interrupt_runs_scored[2] and takes that value's sprite.
    /// </summary>
    public void setInterruptRuns(int i)
    {
        bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + i + "/Text").GetComponent<Text>().text = "" + score_manager.interrupt_runs_scored[i - 1];
        setColorForEvent(bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + i), score_manager.interrupt_runs_scored[i - 1]);
        bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + i + "/Text").gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows either the Local or the Star variant of a player panel and returns that prefix.
    /// Callers join it to child paths, as in Bowler/StarPlayerCard/Name. The overs widgets are
    /// toggled only for the bowler panel.
    /// </summary>
    private string switchLocalStar(Transform panel, bool is_local, bool is_bowler, int stars)
    {
        panel.Find("LocalScore").gameObject.SetActive(is_local);
        panel.Find("LocalPlayerCard").gameObject.SetActive(is_local);
        panel.Find("StarScore").gameObject.SetActive(!is_local);
        panel.Find("StarPlayerCard").gameObject.SetActive(!is_local);
        if (is_bowler)
        {
            panel.Find("LocalOvers").gameObject.SetActive(is_local);
            panel.Find("StarOvers").gameObject.SetActive(!is_local);
        }
        if (!is_local)
        {
            // For star players the first stars icons are shown and the rest up to Star_5 hidden.
            // With 3 stars, Star_1 to Star_3 are on and Star_4 and Star_5 off; with 0, all five
            // are off.
            for (int i = 1; i <= stars; i++)
            {
                panel.Find("StarPlayerCard/InnerPanel/StarPanel/Star_" + i).gameObject.SetActive(true);
            }

            for (int i = stars + 1; i <= 5; i++)
            {
                panel.Find("StarPlayerCard/InnerPanel/StarPanel/Star_" + i).gameObject.SetActive(false);
            }
        }
        if (!is_local)
        {
            return "Star";
        }
        else
        {
            return "Local";
        }
    }

    private void setImageAccordingToClass(Transform row, string p_class)
    {
		p_class = "Powerful";
        if (p_class.ToUpper() == "UNPREDICTABLE")
        {
            row.GetComponent<Image>().sprite = player_type[0];
        }
        else if (p_class.ToUpper() == "POWERFUL")
        {
            row.GetComponent<Image>().sprite = player_type[1];
        }
        else if (p_class.ToUpper() == "BALANCED")
        {
            row.GetComponent<Image>().sprite = player_type[2];
        }
        else if (p_class.ToUpper() == "TECHNICAL")
        {
            row.GetComponent<Image>().sprite = player_type[3];
        }
    }

    /// <summary>
    /// Fills the bowler panel from the current bowling record. The card picks the bowler image from
    /// base_players[1] when the classification is BOWLER and base_players[0] otherwise.
    /// </summary>
    private void setBowlerData()
    {
        PlayerData bowler = score_manager.returnPlayerByID(score_manager.bowling_record.player_id);
        string local_tag = switchLocalStar(bg_scoreboard.Find("Bowler"), bowler.type == "LOCAL", true, bowler.current_star);
        bg_scoreboard.Find("Bowler/" + local_tag + "PlayerCard/Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(score_manager.bowling_record.player_name.ToUpper(), 3);
        bg_scoreboard.Find("Bowler/" + local_tag + "Score/Text").GetComponent<Text>().text = score_manager.bowling_record.runs_conceded + "/" + score_manager.bowling_record.wickets;
        bowler_score = score_manager.bowling_record.runs_conceded + "/" + score_manager.bowling_record.wickets;
        // Overs are balls bowled split into whole overs and the remainder, so 14 balls shows 2.2.
        bg_scoreboard.Find("Bowler/" + local_tag + "Overs/Text").GetComponent<Text>().text = score_manager.bowling_record.balls_bowled / 6 + "." + score_manager.bowling_record.balls_bowled % 6;
        if (bowler.classification == "BOWLER")
        {
            bg_scoreboard.Find("Bowler/" + local_tag + "PlayerCard/InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = base_players[1];
        }
        else
        {
            bg_scoreboard.Find("Bowler/" + local_tag + "PlayerCard/InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = base_players[0];
        }
        bg_scoreboard.Find("Bowler/" + local_tag + "PlayerCard/Ability").GetComponent<Text>().text = "" + bowler.strength;
        setImageAccordingToClass(bg_scoreboard.Find("Bowler/StarPlayerCard/Type/Icon"), bowler.persona.name);
    }

    /// <summary>
    /// Refreshes the Batsman1 panel from whichever live record matches the id pinned on that panel.
    /// Once ten wickets are down, the panel is left as it was.
    /// </summary>
    private void setBatsman1Data()
    {
        MatchBattingRecord batsman = new MatchBattingRecord();
        if (score_manager.match_data.match.second_innings.total_wickets < 10)
        {
            // The panel id is compared with the on-strike record. Any other id, including one that
            // matches neither batsman, falls back to the off-strike record.
            if (bg_scoreboard.Find("Batsman1").GetComponent<IdContainer>().player_id == score_manager.on_strike_batting_record.player_id)
                batsman = score_manager.on_strike_batting_record;
            else
                batsman = score_manager.off_strike_batting_record;

            PlayerData player1 = score_manager.returnPlayerByID(batsman.player_id);
            string local_tag = switchLocalStar(bg_scoreboard.Find("Batsman1"), player1.type == "LOCAL", false, player1.current_star);
            bg_scoreboard.Find("Batsman1/" + local_tag + "PlayerCard/Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(player1.name.ToUpper(), 3);
            bg_scoreboard.Find("Batsman1/" + local_tag + "Score/Text").GetComponent<Text>().text = batsman.runs_scored + "(" + batsman.balls_faced + ")";
            if (player1.classification == "BOWLER")
            {
                bg_scoreboard.Find("Batsman1/" + local_tag + "PlayerCard/InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = base_players[1];
            }
            else
            {
                bg_scoreboard.Find("Batsman1/" + local_tag + "PlayerCard/InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = base_players[0];
            }
            bg_scoreboard.Find("Batsman1/" + local_tag + "PlayerCard/Ability").GetComponent<Text>().text = "" + player1.strength;
            setImageAccordingToClass(bg_scoreboard.Find("Batsman1/StarPlayerCard/Type/Icon"), player1.persona.name);
        }
    }

    /// <summary>
    /// Same as setBatsman1Data for the Batsman2 panel, but with no ten-wicket guard.
    /// </summary>
    private void setBatsman2Data()
    {
        MatchBattingRecord batsman = new MatchBattingRecord();
        if (bg_scoreboard.Find("Batsman2").GetComponent<IdContainer>().player_id == score_manager.on_strike_batting_record.player_id)
            batsman = score_manager.on_strike_batting_record;
        else
            batsman = score_manager.off_strike_batting_record;

        PlayerData player2 = score_manager.returnPlayerByID(batsman.player_id);

        string local_tag = switchLocalStar(bg_scoreboard.Find("Batsman2"), player2.type == "LOCAL", false, player2.current_star);
        bg_scoreboard.Find("Batsman2/" + local_tag + "PlayerCard/Name").GetComponent<Text>().text = AppHelper.truncatePlayerName(player2.name.ToUpper(), 3);
        bg_scoreboard.Find("Batsman2/" + local_tag + "Score/Text").GetComponent<Text>().text = batsman.runs_scored + "(" + batsman.balls_faced + ")";
        if (player2.classification == "BOWLER")
        {
            bg_scoreboard.Find("Batsman2/" + local_tag + "PlayerCard/InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = base_players[1];
        }
        else
        {
            bg_scoreboard.Find("Batsman2/" + local_tag + "PlayerCard/InnerPanel/PlayerImageMask/PlayerImage").GetComponent<Image>().sprite = base_players[0];
        }

        bg_scoreboard.Find("Batsman2/" + local_tag + "PlayerCard/Ability").GetComponent<Text>().text = "" +  player2.strength;
        setImageAccordingToClass(bg_scoreboard.Find("Batsman2/StarPlayerCard/Type/Icon"), player2.persona.name);
    }

    /// <summary>
    /// Hides the batsman selection, the highlight card and the tap dialog. It is called before each
    /// ball and before the over strip is cleared, so none of these stay on screen during the
    /// simulation.
    /// </summary>
    public void removeTroubledFunc()
    {
        transform.Find("NatashaBG/NatashaBatsmanSelection").gameObject.SetActive(false);
        transform.Find("NatashaBG/HighLightCard").gameObject.SetActive(false);
        transform.Find("NatashaBG/NatashaTap").gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the speed to 1x on the fourth ball of the chase (ball 4). Each tap cycles the wait
    /// between balls through 0.3s, 0.2s and 0.1s, shown as X1, X2 and X3.
    /// </summary>
    public void setFastButtonPanel()
    {
        if(score_manager.ball_of_second_innings == 4)
        {
            scaleFastButtonPanel();
        }
        transform.Find("NatashaBG/HighLightCard").gameObject.SetActive(false);
        fast_buttons.gameObject.SetActive(true);
        // Clearing listeners on every call matters because this runs before each simulated ball.
        // Without it, listeners would stack and one tap would step the speed several times.
        fast_buttons.Find("1x").GetComponent<Button>().onClick.RemoveAllListeners();
        fast_buttons.Find("1x").GetComponent<Button>().onClick.AddListener(delegate{
            // Exact float comparison works here because wait_time_speed is only ever assigned
            // these same three literals.
            if (wait_time_speed == 0.3f)
            {
                fast_buttons.Find("1x/Text").GetComponent<Text>().text = "<size=30>X</size>2";
                wait_time_speed = 0.2f;
            }
            else if (wait_time_speed == 0.2f)
            {
                fast_buttons.Find("1x/Text").GetComponent<Text>().text = "<size=30>X</size>3";
                wait_time_speed = 0.1f;
            }
            else if (wait_time_speed == 0.1f)
            {
                fast_buttons.Find("1x/Text").GetComponent<Text>().text = "<size=30>X</size>1";
                wait_time_speed = 0.3f;
            }
        });
    }

    /// <summary>
    /// Forces the display and the wait back to the 1x setting.
    /// </summary>
    private void scaleFastButtonPanel()
    {
        fast_buttons.Find("1x/Text").GetComponent<Text>().text = "<size=30>X</size>1";
        wait_time_speed = 0.3f;
    }

    /// <summary>
    /// Drives one ball per call and never loops itself: after a non-wicket or wicket ball, setScore
    /// starts the next call a frame later while a ball remains, so the innings is a chain of
    /// coroutines, one per ball, each waiting wait_time_speed before it bowls.
    /// </summary>
    public IEnumerator playMatchBalls(bool back_from_interrupt = false, bool is_victory = false)
    {
        // Each ball starts by closing any leftover tutorial dialogs.
        removeTroubledFunc();
        // The ball counter is stepped back by one before onMatchWin records it as the second
        // innings' total balls. The method then carries on through the rest of the ball logic.
        if (is_victory)
        {
            score_manager.ball_of_second_innings--;
            onMatchWin();
        }

        transform.Find("NatashaBG/InterruptNatasha").gameObject.SetActive(false);
        // The over strip is cleared only at the start of the ball after an over's sixth ball.
        if (anim_controller)
        {
            refreshBallsAndDummyData();
            anim_controller = false;
        }

        score_bar_anim.gameObject.SetActive(false);
        // On the innings' first ball the current innings is read from the match; after that the
        // score manager's stored second innings is used.
        if (score_manager.ball_of_second_innings == 0)
        {
            score_manager.current_innings = score_manager.match_data.match.getCurrentInnings();
        }
        else
        {
            score_manager.current_innings = score_manager.second_innings;
        }

        score_manager.on_strike_batting_record = score_manager.match_data.match.getOnstrikeBatsmanBattingRecord();
        score_manager.off_strike_batting_record = score_manager.match_data.match.getOffstrikeBatsmanBattingRecord();
        // The first pass after the second innings has started pins the on-strike and off-strike
        // openers to Batsman1 and Batsman2. Later passes reuse those ids, so each panel follows
        // the same player as strike changes.
        if (!assign_batsman_first_time && score_manager.match_data.match.second_innings.started)
        {
            bg_scoreboard.Find("Batsman1").GetComponent<IdContainer>().player_id = score_manager.on_strike_batting_record.player_id;
            setBatsman1Data();
            bg_scoreboard.Find("Batsman2").GetComponent<IdContainer>().player_id = score_manager.off_strike_batting_record.player_id;
            setBatsman2Data();
            assign_batsman_first_time = true;
        }
        else
        {
            setBatsman1Data();
            setBatsman2Data();
        }

        // Starts of overs after the first are balls 7, 13, 19 and so on, where the ball number mod
        // 6 is 1. The scorecard is refreshed before and after setCurrentBowler picks that over's
        // bowler from away_bowlers_by_over.
        if (score_manager.currentOver(true) != 0 && score_manager.ball_of_second_innings % 6 == 1)
        {
            score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);
            score_manager.setCurrentBowler(score_manager.currentOver(true), score_manager.away_bowlers_by_over, score_manager.match_data.match.second_innings.bowling_score_card, false);
            score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);
        }

        // The bowling record is always re-read from the match, so the panel shows whichever bowler
        // the match currently marks as bowling.
        score_manager.bowling_record = score_manager.match_data.match.getCurrentlyBowlingPlayersMatchBowlingRecords();

        last_bowler_id = score_manager.bowling_record.player_id;
        setBowlerData();

        score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);

        int ball_of_the_over;

        // Maps the innings ball number to a slot 1 to 6 in the over strip. Ball 7 gives slot 1 and
        // ball 12 gives slot 6.
        if (score_manager.ball_of_second_innings % 6 == 0)
            ball_of_the_over = 6;
        else
            ball_of_the_over = score_manager.ball_of_second_innings % 6;

        setInterruptOverText();

        if (checkForBallsRemaining())
        {
            // This wait is the per-ball delay that the speed button controls.
            yield return new WaitForSeconds(wait_time_speed);

            if (checkForInterruptBalls())
            {
                transform.Find("NatashaBG/HighLightCard").gameObject.SetActive(false);
                fast_buttons.gameObject.SetActive(false);
                if (score_manager.ball_of_second_innings == 91)
                {
                    bg_scoreboard.Find("NextSkillPlay").gameObject.SetActive(false);
                }
                score_manager.second_innings = score_manager.current_innings;
                callInterruptScene();
                yield return null;
            }
            else
            {
                setFastButtonPanel();
                int run_on_this_ball = 0;
                // The engine gets the previous ball's result, the ball number and the striker's
                // ability minus the bowler's. It returns the runs scored, with 7 standing for a
                // wicket.
                run_on_this_ball = score_manager.match_engine.runScoredPerBallForArena(runs_on_previous_ball,score_manager.ball_of_second_innings, false,
                    score_manager.on_strike_batting_record.ability - score_manager.bowling_record.ability,
                    first_innings_total_runs, total_wickets, 0, 10, false,false, false);
                // Kept for the next ball's engine call.
                runs_on_previous_ball = run_on_this_ball;

                score_manager.bowling_record.balls_bowled++;
                score_manager.balls_remainning--;
                setColorForEvent(bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + ball_of_the_over), run_on_this_ball);

                // A result of 7 is a wicket, matching the wicket_circle case in setColorForEvent.
                if (run_on_this_ball == 7)
                {
                    handleWicketBall(ball_of_the_over);
                }
                else
                {
                    handleNonWicketBall(ball_of_the_over, run_on_this_ball);
                }
                // Overs text after this ball. At slot 6 with 114 balls left it is 20 - 19 = 1,
                // giving 1.0. At slot 1 with 113 left it is 19 - 18 = 1, giving 1.1.
                string match_overs = "";
                if (ball_of_the_over == 6)
                {
                    match_overs = (20 - score_manager.balls_remainning / 6) + ".0";
                }
                else
                {
                    match_overs = (19 - score_manager.balls_remainning / 6) + "." + ball_of_the_over;
                }
                // The runs needed shown is first_innings_total minus current runs plus one. With
                // 167 to beat and 100 scored, it shows 68.
                bg_scoreboard.GetComponent<BgUIManager>().updateDynamicData(score_manager.second_innings_current_runs + "/" + score_manager.second_innings_wickets
                    , score_manager.balls_remainning + "", (score_manager.first_innings_total - score_manager.second_innings_current_runs + 1) + "", score_manager.bowling_record.runs_conceded + "/" + score_manager.bowling_record.wickets
                    , score_manager.on_strike_batting_record.runs_scored + "(" + score_manager.on_strike_batting_record.balls_faced + ")", score_manager.off_strike_batting_record.runs_scored + "(" + score_manager.off_strike_batting_record.balls_faced + ")", match_overs,false,score_manager.returnPlayerByID(score_manager.bowling_record.player_id).type == "STAR",
                    score_manager.returnPlayerByID(score_manager.on_strike_batting_record.player_id).type == "STAR", score_manager.returnPlayerByID(score_manager.off_strike_batting_record.player_id).type == "STAR");
            }
        }

        // When balls or wickets run out, the result depends only on whether the total was passed;
        // a tie on 167 against 167 counts as a loss. Otherwise the match is won the moment runs
        // exceed the first innings total.
        if (score_manager.balls_remainning == 0 || score_manager.second_innings_wickets == 10)
        {
            if (score_manager.second_innings_current_runs > score_manager.first_innings_total)
            {
                onMatchWin();
            }
            else
            {
                onMatchLoss();
            }
        }
        else if (score_manager.second_innings_current_runs > score_manager.first_innings_total)
        {
            onMatchWin();
        }
        // The ball counter advances only after the result checks, so the next chained call sees
        // the following ball.
        score_manager.ball_of_second_innings++;
        yield return null;
        updateDataPostMatch();
    }

    /// <summary>
    /// Credits the runs to the striker and the bowler, counts dots and boundaries, shows the result
    /// in the over strip, and starts setScore, which continues the chain.
    /// </summary>
    private void handleNonWicketBall(int ball_of_the_over, int run_on_this_ball)
    {
        score_manager.on_strike_batting_record.runs_scored += run_on_this_ball;
        score_manager.on_strike_batting_record.balls_faced++;
        score_manager.bowling_record.runs_conceded += run_on_this_ball;

        if (run_on_this_ball == 0)
            score_manager.bowling_record.dots++;

        // Odd results of 1, 3 or 5 swap strike. A 7 never reaches this method, so wickets never
        // swap strike here.
        if (run_on_this_ball % 2 != 0)
        {
            score_manager.switchStrike(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record);
        }

        // Every boundary is counted and sets the big boundary sprite, back-to-back ones too.
        if (run_on_this_ball == 4 || run_on_this_ball == 6)
        {
            if (run_on_this_ball == 4)
            {
                score_manager.bowling_record.fours_conceded++;
                bg_scoreboard.Find("Run/OneRun").GetComponent<Image>().sprite = four;
                score_manager.on_strike_batting_record.fours++;
            }
            else
            {
                score_manager.bowling_record.sixes_conceded++;
                bg_scoreboard.Find("Run/OneRun").GetComponent<Image>().sprite = six;
                score_manager.on_strike_batting_record.sixes++;
            }
        }

        // The strip slot gets the run value as text, and setScore makes that text visible.
        bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + ball_of_the_over + "/Text").GetComponent<Text>().text = "" + run_on_this_ball;
        StartCoroutine(setScore(bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + ball_of_the_over), "" + run_on_this_ball));
        // Marks the over as complete so the next ball clears the strip.
        if (ball_of_the_over == 6)
            anim_controller = true;
        score_manager.second_innings_current_runs += run_on_this_ball;
        anim_counter++;
        score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);
    }

    /// <summary>
    /// Adds the wicket to the innings and the bowler. Below ten wickets, the striker is replaced
    /// and the new on-strike record is re-read from the match. At ten, the out batsman's batting
    /// flags are cleared instead.
    /// </summary>
    private void handleWicketBall(int ball_of_the_over)
    {
        score_manager.second_innings_wickets++;
        score_manager.bowling_record.wickets++;
        score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);
        // With wickets under ten a replacement comes in, and the scorecard is refreshed after each
        // change of record.
        if (score_manager.second_innings_wickets < 10)
        {
            score_manager.makeBatsmanOutAndCallNewPlayer(score_manager.on_strike_batting_record, score_manager.match_data.match.second_innings.batting_score_card);
            score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);
            score_manager.on_strike_batting_record = score_manager.match_data.match.getOnstrikeBatsmanBattingRecord();

            score_manager.handleScoreCardData(score_manager.on_strike_batting_record, score_manager.off_strike_batting_record, score_manager.bowling_record, false);

        }
        else
        {
            score_manager.on_strike_batting_record.is_on_strike = false;
            score_manager.on_strike_batting_record.currently_batting = false;
            score_manager.on_strike_batting_record.yet_to_bat = false;
        }

        bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + ball_of_the_over + "/Text").GetComponent<Text>().text = "W";
        // The dummy strip also gets W, but its text object is hidden.
        bg_scoreboard.Find("ScoreManager/OverBallsDummy/Ball" + ball_of_the_over + "/Text").gameObject.SetActive(false);
        bg_scoreboard.Find("ScoreManager/OverBallsDummy/Ball" + ball_of_the_over + "/Text").GetComponent<Text>().text = "W";
        StartCoroutine(setScore(bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + ball_of_the_over), "W"));

        if (ball_of_the_over == 6)
            anim_controller = true;
    }

    /// <summary>
    /// Sets the banner text at the ball before an over boundary: ball 4 shows the 5th over, 34 the
    /// 10th and 64 the 15th. At 94 the banner is hidden.
    /// </summary>
    private void setInterruptOverText()
    {
        if(score_manager.ball_of_second_innings == 4)
        {
            bg_scoreboard.Find("NextSkillPlay").GetComponent<Text>().text = "TAKE CONTROL : 5TH OVER";
        }
        else if(score_manager.ball_of_second_innings == 34)
        {
            bg_scoreboard.Find("NextSkillPlay").GetComponent<Text>().text = "TAKE CONTROL : 10TH OVER";
        }
        else if(score_manager.ball_of_second_innings == 64)
        {
            bg_scoreboard.Find("NextSkillPlay").GetComponent<Text>().text = "TAKE CONTROL : 15TH OVER";
        }
        else if (score_manager.ball_of_second_innings == 94)
        {
            bg_scoreboard.Find("NextSkillPlay").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clamps the ball count to 120, stores the innings, awards the match to the home team (the
    /// side chasing here), hides every child of the object named Canvas, writes the totals and ends
    /// the match.
    /// </summary>
    public void onMatchWin()
    {
        if (score_manager.ball_of_second_innings > 120)
        {
            score_manager.ball_of_second_innings = 120;
        }
        score_manager.setInningsData(score_manager.current_innings);
        score_manager.match_data.match.winner_team_id = score_manager.match_data.match.home_team_id;
        score_manager.match_data.match.second_innings.total_balls = score_manager.ball_of_second_innings;
        foreach (Transform t in GameObject.Find("Canvas").transform)
        {
            t.gameObject.SetActive(false);
        }
        updateDataPostMatch();
        score_manager.endLocalCaptModeMatch();
    }

    /// <summary>
    /// Same clamping and bookkeeping as onMatchWin, but the away team wins and the canvas children
    /// stay visible.
    /// </summary>
    public void onMatchLoss()
    {
        if (score_manager.ball_of_second_innings > 120)
        {
            score_manager.ball_of_second_innings = 120;
        }
        score_manager.match_data.match.second_innings.total_balls = score_manager.ball_of_second_innings;
        score_manager.setInningsData(score_manager.current_innings);
        score_manager.match_data.match.winner_team_id = score_manager.match_data.match.away_team_id;
        updateDataPostMatch();
        score_manager.endLocalCaptModeMatch();
    }

    /// <summary>
    /// Copies the score manager's running runs and wickets into the match's second innings. It is
    /// called after every ball as well as at the end of the match.
    /// </summary>
    public void updateDataPostMatch()
    {
        // These totals are overwritten after each ball, so the match object always holds the
        // latest score.
        score_manager.match_data.match.second_innings.total_runs = score_manager.second_innings_current_runs;
        score_manager.match_data.match.second_innings.total_wickets = score_manager.second_innings_wickets;
        // The score manager's count is the one each ball decrements.
        if (score_manager.balls_remainning == 0)
        {
            score_manager.showScoreAndShit(score_manager.match_data.match.second_innings.batting_score_card, score_manager.match_data.match.second_innings.bowling_score_card);
            score_manager.current_innings.total_runs = score_manager.second_innings_current_runs;
            score_manager.current_innings.total_wickets = score_manager.second_innings_wickets;
        }
    }

    /// <summary>
    /// This is the link that keeps the chase going; a frame later, once playMatchBalls has counted
    /// the ball and checked for the end, it starts the next ball while fewer than 10 wickets are
    /// down and a ball remains, so the chain stops on the chase's last ball.
    /// </summary>
    private IEnumerator setScore(Transform ball, string runs)
    {
        ball.Find("Text").gameObject.SetActive(true);
        yield return null;
        if (score_manager.second_innings_wickets < 10 && checkForBallsRemaining())
            StartCoroutine(playMatchBalls());
    }

    /// <summary>
    /// Triggers the scoreboard's changeOver animation, then after one second clears the over strip
    /// and resets anim_counter.
    /// </summary>
    private IEnumerator waitForTime()
    {
        bg_scoreboard.Find("ScoreManager").GetComponent<Animator>().SetTrigger("changeOver");
        yield return new WaitForSeconds(1);
        refreshBallsAndDummyData();
        anim_counter = 0;
    }

    /// <summary>
    /// After 1.5 seconds, hides the run-sum popup and resets its text to +0.
    /// </summary>
    private IEnumerator waitForScoreSet()
    {
        yield return new WaitForSeconds(1.5f);
        sum_of_runs.gameObject.SetActive(false);
        sum_of_runs.Find("Text").GetComponent<Text>().text = "+0";
    }

    /// <summary>
    /// After 0.4 seconds, starts the over-change sequence in waitForTime, but only when ball_run is
    /// 6.
    /// </summary>
    private IEnumerator waitForChangeRun(Transform ball, int ball_run = -1)
    {
        yield return new WaitForSeconds(0.4f);
        if (ball_run == 6)
        {
            StartCoroutine(waitForTime());
        }
    }

    public void loadMainScene()
    {
        // The time scale is restored first so the next scene does not start paused or slowed.
        if (Time.timeScale != 1d)
        {
            Time.timeScale = 1;
        }
        SceneManager.LoadScene("MainScene");
        // LoadScene finishes loading in a later frame, so subscribing right after the call still
        // catches the load event.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        // The handler removes itself, so it runs once per loadMainScene call and puts the screen
        // sleep timeout back to the system setting.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Closes tutorial dialogs and resets all six over-strip slots to the plain run circle. Text is
    /// cleared in slots 2 to 6, while slot 1 keeps its text.
    /// </summary>
    private void refreshBallsAndDummyData()
    {
        removeTroubledFunc();
        for (int i = 1; i <= 6; i++)
        {
            bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + i).GetComponent<Image>().sprite = run_circle;
            if (i != 1)
            {
                bg_scoreboard.Find("ScoreManager/OverBalls/Ball" + i + "/Text").GetComponent<Text>().text = "";
            }
        }
    }

    /// <summary>
    /// The chase continues while the ball number is at most 120 and the runs have not passed the
    /// first-innings total. With 167 to beat, reaching 168 ends the chain.
    /// </summary>
    private bool checkForBallsRemaining()
    {
        if (score_manager.ball_of_second_innings <= 120 && score_manager.second_innings_current_runs <= score_manager.first_innings_total)
        {
            return true;
        }
        return false;
    }

    private bool checkForInterruptBalls()
    {
        return false;
    }

    /// <summary>
    /// Picks the strip sprite for a ball result: four_circle for 4, six_circle for 6, wicket_circle
    /// for 7, and run_circle for everything else.
    /// </summary>
    private void setColorForEvent(Transform ball, int runs_on_ball)
    {
        if (runs_on_ball == 4)
            ball.GetComponent<Image>().sprite = four_circle;
        else if (runs_on_ball == 6)
            ball.GetComponent<Image>().sprite = six_circle;
        else if (runs_on_ball == 7)
            ball.GetComponent<Image>().sprite = wicket_circle;
        else
            ball.GetComponent<Image>().sprite = run_circle;
    }

    /// <summary>
    /// Resets every child of the over strip to the plain run circle, whatever the number of
    /// children.
    /// </summary>
    private void resetOverColor()
    {
        foreach (Transform ball in bg_scoreboard.Find("ScoreManager/OverBalls"))
        {
            ball.GetComponent<Image>().sprite = run_circle;
        }
    }

    
    /// <summary>
    /// Returns a new list ordered by ascending strength, and leaves the input list unchanged. LINQ
    /// OrderBy is stable, so players with equal strength keep their input order. The bowling
    /// version below sorts the same way.
    /// </summary>
    public List<PlayerData> sortPlayerForBatting(List<PlayerData> players)
    {
        return players.OrderBy(i => i.strength).ToList<PlayerData>();
    }

    public List<PlayerData> sortPlayerForBowling(List<PlayerData> players)
    {
        return players.OrderBy(i => i.strength).ToList<PlayerData>();
    }

    /// <summary>
    /// Builds five rounds of the given players in order, giving over numbers that count up from 0.
    /// With 4 players this makes 20 entries for overs 0 to 19, and the bowler order repeats every 4
    /// overs. An empty list gives an empty result.
    /// </summary>
    public List<BowlingPosition> getHomeBowlingPosition(List<PlayerData> players)
    {
        int over = 0;
        List<BowlingPosition> bowlingPosition = new List<BowlingPosition>();
        for (int i = 0; i < 5; i++)
        {
            foreach (PlayerData player in players)
            {
                BowlingPosition postion = new BowlingPosition();

                // over is shared across all rounds, so numbering continues from one round to the
                // next instead of restarting.
                postion.over = over++;
                postion.player_id = player.id;
                bowlingPosition.Add(postion);
            }
        }
        return bowlingPosition;
    }
}
