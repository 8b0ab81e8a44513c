/*
 * Runs the match screen's flow from scene start through the coin toss, a counting-up simulation of
 * the first innings, and the hand-off to the second innings. Start picks a path from the
 * MatchClient's match type and tutorial step (ftue_match_step), and the toss and simulation
 * methods then read that same step to force outcomes or divert into tutorial code. The toss result
 * feeds MatchClient.startGeneratingMatchEvents, and the toss-result animation either shows a
 * loader or goes straight to endOfSimulation, which wires the Simulate button. That button starts
 * a repeating tick that fills the scoreboard, cancels itself at the target, and calls
 * startSecondInnings. State shared across these steps includes ftue_step, stop_loader,
 * first_innings_over and the three simulation accumulators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;


public partial class MatchUIController : ActiveAbilityController {
    public Camera cam;

    public Transform tactics_panel;
    public Transform play_area;
    public Transform trail;
    public Transform overs;
    public Transform victory_loss_panel;
    public Transform star_particles;
    public Transform firework_particles;
    public Transform loss_particles;
    public Transform toss_panel;
    public Transform speed_control1;
    public Transform speed_control2;
    public Transform speed_control3;
    public Transform team1_score_position;
    public Transform team2_score_position;
    public Transform team1_logo_position;
    public Transform team2_logo_position;
    public Transform team1_position;
    public Transform team2_position;
    public Transform match_summary_popup;
    public Transform ability_animation_batsman;
    public Transform ability_animation_bowler;
    public Transform battle_card;
    public Transform tutorial_canvas;
    public Transform onStrikeBatsmanPosition;
    public Transform tooltip;
    public Transform next_player_panel;
    [Space(20f)]
    public Transform match_client;
    public Transform ingame_animations_canvas;

    [Space(20f)]
    public Transform team_details;
    public Transform players_panel;
    public Transform cards_panel;
    public Transform scene_switcher;
    public Transform loader;

    [Space(20f)]
    public AnimationCurve curve;
    public AnimationCurve negative_curve;
    public AnimationCurve fadeout_curve;

    public MatchViewPage match_data;

    public AudioSource match_background;

    /// <summary>
    /// Hidden from the Inspector, so it is only filled at runtime and starts as an empty list.
    /// </summary>
    [HideInInspector] public List<MatchCard> match_cards_being_used = new List<MatchCard>();

    public List<Sprite> players = new List<Sprite>();

    public Sprite team_1;
    public Sprite team_2;
    public Sprite local_player_image;

    public bool special_ability_batsman_1 = false;
    public bool special_ability_batsman_2 = false;
    public bool special_ability_bowler = false;
    public bool play_area_sa_1 = false;
    public bool play_area_sa_2 = false;
    public bool play_area_sa_3 = false;
    public bool isOn = false;
    public bool is_ipad;
    public bool stop_loader;
    public bool first_innings_over = false;

    public PlayerData batsman1;
    public PlayerData batsman2;
    private PlayerData current_bowler_data;

    private bool tactics_panel_active = false;
    private bool batsman_position_1;
    private bool batsman_position_2;

    private bool aggression_level_batsman_1_changed;
    private bool aggression_level_batsman_2_changed;
    private bool aggression_level_bowler_changed;

    private int batsman_1_special_abilities_runs = 0;
    private int batsman_2_special_abilities_runs = 0;
    private int bowler_special_abilities_dot_balls = 0;
    private int on_strike_batsman_number;

    private float home_ability;
    private float away_ability;

    /// <summary>
    /// Running first-innings figures for the tutorial simulation. Each addRunsForFirstThreeMatches
    /// tick adds a fortieth of the scripted target, and the values are truncated to int only for
    /// display.
    /// </summary>
    private float total_runs_for_simulating_first_innings = 0f;
    private float total_balls_for_simulating_first_innings = 0f;
    private float total_wickets_for_simulating_first_innings = 0f;

    private bool victory_or_defeat_result_shown = false;

    public bool is_first_innings;
    public bool is_second_innings;
    private int run_on_current_ball_league;
    private bool bowler_in_records;
    private bool home_team_bat_first;
    private MatchClient match_client_helper;

    #region STEAL BOWLER

    private int ability_batsman_steal_bowler;
    private int ability_bowler_steal_bowler;
    private int initial_batsman_ability;
    private int decrease_amount_steal_bowler;
    private int batsman_number_steal_bowler;
    private int increase_amount_steal_bowler;
    private int initial_bowler_ability;

    #endregion STEAL BOWLER

    #region STEAL BATSMAN

    private int ability_bowler;
    private int ability_batsman;
    private int decrease_amount;
    private int increase_amount;
    private int batsman_number;

    #endregion STEAL BATSMAN


    // Start the match
    void Start() {
        firebaseSetScreen("match_page", "MATCH");

        // Has to run first, because every branch below and the toss and simulation methods read
        // match_client_helper.
        match_client_helper = match_client.GetComponent<MatchClient>();
         // Replaces whatever was assigned in the Inspector with the child found under play_area by
         // this path.
         onStrikeBatsmanPosition = play_area.Find("Players/Batsman/OnStrikeBatsman");
        match_background = transform.GetComponent<AudioSource>();
        match_background.volume = 0.3f;
        match_background.clip = GameManager.instance.match_background_sound_clip;
        match_background.Play();
        hideOrShowPlayArea(0, false);
        tactics_panel_active = false;
        sceneSwitcher(true, "exit", false);

        // Regular matches, meaning non-league matches past the tutorial steps, hide both home
        // batsmen's "4Btn (1)" buttons, start the toss, and begin an over. A league match with a
        // step of 4 or more matches none of these branches and only gets the waitForPlayArea
        // coroutine.
        if (match_client_helper.match_type != "LEAGUE" && match_client_helper.ftue_match_step >= 4) {
            players_panel.Find("Home/Batsman1/SpecialAbility/4Btn (1)").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/4Btn (1)").gameObject.SetActive(false);
            getTossResult();
            startOfOver(false);
        } else if (match_client_helper.ftue_match_step == 1) {
            // Tutorial step 1 plays the scene switcher's entry animation and sets ftue_step to 1,
            // so firstMatchFTUE later dispatches to its first stage.
            sceneSwitcher(true, "entry", true);
            ftue_step = 1;
			hideOrShowPlayArea(1, false);
		} else if (match_client_helper.ftue_match_step == 2) {
            players_panel.Find("Home/Batsman1/SpecialAbility/4Btn (1)").gameObject.SetActive(false);
            players_panel.Find("Home/Batsman2/SpecialAbility/4Btn (1)").gameObject.SetActive(false);
            // Tutorial step 2 shows the simulation loader straight away and keeps the play area
            // hidden.
            toss_panel.Find("SimulationPage/Loader").gameObject.SetActive(true);
            hideOrShowPlayArea(1, false);
            ftue_step = 1;
        } else if (match_client_helper.ftue_match_step == 3) {
			thirdMatchTutorial();
		}
        
        // Starts on every path, including the paths that match no branch above.
        StartCoroutine(waitForPlayArea());
    }

    #region FTUE 1 (HOW TO PLAY AN ODI MATCH) 

    /// <summary>
    /// Tears down the toss and scene-switcher overlays, shows the bowler and both home batsmen,
    /// then hands the match and event to the stage chosen by ftue_step. An ftue_step outside 1–4
    /// only performs this setup.
    /// </summary>
    public void firstMatchFTUE(Match match, MatchEvent match_event = null) {
        toss_panel.gameObject.SetActive(false);
        scene_switcher.GetComponent<Animator>().enabled = true;
        // The exit trigger is set before the object is deactivated. Because the object goes
        // inactive in the same call, the exit animation does not play out visibly.
        scene_switcher.GetComponent<Animator>().SetTrigger("exit");
        scene_switcher.gameObject.SetActive(false);
        players_panel.Find("Opponent/Bowler").gameObject.SetActive(true);
        players_panel.Find("Home/Batsman1").gameObject.SetActive(true);
        players_panel.Find("Home/Batsman2").gameObject.SetActive(true);

        if (ftue_step == 1) {
            firstMatchStepOneTutorial(match, match_event);
        } else if (ftue_step == 2) {
            firstMatchStepTwoTutorial(match, match_event);
        } else if (ftue_step == 3) {
            firstMatchStepThreeTutorial(match, match_event);
        } else if (ftue_step == 4) {
            firstMatchStepFourTutorial(match, match_event);
        }
    }

    #endregion FTUE 1 (HOW TO PLAY AN ODI MATCH) 

    #region FTUE 2 (HOW TO PLAY T20 MATCH) 

    /// <summary>
    /// Same setup as firstMatchFTUE without the scene-switcher step. Only ftue_step 1 leads to a
    /// tutorial stage here.
    /// </summary>
    public void secondMatchFTUE(Match match, MatchEvent match_event = null) {
        toss_panel.gameObject.SetActive(false);
        players_panel.Find("Opponent/Bowler").gameObject.SetActive(true);
        players_panel.Find("Home/Batsman1").gameObject.SetActive(true);
        players_panel.Find("Home/Batsman2").gameObject.SetActive(true);

        if (ftue_step == 1) {
            secondMatchStepOneTutorial(match, match_event);
        } 
    }

    #endregion FTUE 2 (HOW TO PLAY T20 MATCH) 

    /// <summary>
    /// Acts only when ftue_match_step is 1. Step 1 sets the "match_1_ball_1" key and lets
    /// MatchClient generate events. Step 2 sets "match_1_ball_6" and renders the passed event
    /// directly, so match_event must not be null for that call.
    /// </summary>
    private void FTUEMatchSimulation(int step_number, MatchEvent match_event = null) {
        tutorial_canvas.gameObject.SetActive(false);
        hideOrShowPlayArea(1, false);
        if (match_client_helper.ftue_match_step == 1 && step_number == 1) {
            match_client_helper.ftue_match_step_number = "match_1_ball_1";
            match_client_helper.startOrStopGeneratingMatchEvents(true);
        } else if (match_client_helper.ftue_match_step == 1 && step_number == 2) {
            match_client_helper.ftue_match_step_number = "match_1_ball_6";
            renderEvent(match_event, match_client_helper.match_data.match);
        }
    }

    /// <summary>
    /// With make_toss_happen true, coinTossSelection always receives true, because
    /// coin_random_value is never changed. With false, the choice buttons are locked, the team
    /// panels and result text are tweened into place over 0.75 s, and tossAnimationsStepOne runs in
    /// skip-toss mode.
    /// </summary>
    public void getTossResult(bool make_toss_happen = true) {
        firebaseTracker("quick_match", "toss_started");
        showMatchPanel(false);
        bool coin_random_value = true;
        toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "IT'S TIME FOR THE TOSS";
        setTeamLogosForToss();
        if (make_toss_happen) {
            coinTossSelection(coin_random_value);
        } else {
            toss_panel.Find("Choice/Heads/Bat").GetComponent<Button>().interactable = false;
            toss_panel.Find("Choice/Heads/Bowl").GetComponent<Button>().interactable = false;
            toss_panel.Find("Choice/Tails/Bat").GetComponent<Button>().interactable = false;
            toss_panel.Find("Choice/Tails/Bowl").GetComponent<Button>().interactable = false;
            toss_panel.Find("SimulationPage/Teams/Team1").DOMove(toss_panel.Find("SimulationPage/Teams/Team1OriginalPosition").position, 0.75f);
            toss_panel.Find("SimulationPage/Teams/Team2").DOMove(toss_panel.Find("SimulationPage/Teams/Team2OriginalPosition").position, 0.75f);
            toss_panel.Find("SimulationPage/TossResult").DOMove(toss_panel.Find("SimulationPage/TossResultEndPosition").position, 0.75f);

            tossAnimationsStepOne(0, make_toss_happen);
        }
    }

    IEnumerator coinSpinAnimation(int head_or_tails, bool make_toss_happen = true) {
        // Random.Range with int arguments excludes the upper bound, so this yields 0 or 1.
        int toss_winner = Random.Range(0, 2);

        // Tutorial step 3 forces the winner to 1, and every step from 4 up forces 0, so only steps
        // below 3 keep the random result.
        if (match_client_helper.ftue_match_step == 3) {
            toss_winner = 1;
        }

        if (match_client_helper.ftue_match_step >= 4) {
            toss_winner = 0;
        }

        // A real toss applies the selection first, then shows the Opponent panel and then the
        // Result panel for one second each before tossResult. A skipped toss goes straight to
        // tossResult with no waits.
        if (make_toss_happen) {
            battingOrBowlingSelection(head_or_tails, toss_winner, true);

            toss_panel.Find("Opponent").gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            toss_panel.Find("Opponent").gameObject.SetActive(false);

            toss_panel.Find("Result").gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            toss_panel.Find("Result").gameObject.SetActive(false);

            tossResult(head_or_tails, toss_winner);
        } else {
            tossResult(head_or_tails, toss_winner, make_toss_happen);
        }
    }

    void tossInstruction() {
        // The fades run as a chain, so each header text change only happens once the previous
        // fade-out has finished, about 1 second each. The second fade to 1 in a row acts as a
        // one-second hold.
        toss_panel.Find("Choice/Header/Text").GetComponent<CanvasGroup>().DOFade(1f, 1f).OnComplete(() => {
            toss_panel.Find("Choice/Header/Text").GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(() => {
                toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "CHOOSE BAT TO CHASE";
                toss_panel.Find("Choice/Header/Text").GetComponent<CanvasGroup>().DOFade(1f, 1f).OnComplete(() => {
                    toss_panel.Find("Choice/Header/Text").GetComponent<CanvasGroup>().DOFade(1f, 1f).OnComplete(() => {
                        toss_panel.Find("Choice/Header/Text").GetComponent<CanvasGroup>().DOFade(0, 1f).OnComplete(() => {
                            // Counting the chained one-second tweens, this second caption appears
                            // about 5 s after the call and is fully visible at about 6 s.
                            toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "CHOOSE BOWL TO DEFEND";
                            toss_panel.Find("Choice/Header/Text").GetComponent<CanvasGroup>().DOFade(1f, 1f);
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// toss_team 0 takes the Heads path and any other value takes the Tails path. Outside tutorial
    /// steps 1–3, the picked side's tint is cleared to zero alpha, and tossWinnerAndSelection
    /// receives true when toss_winner is 0 or 2. coinSpinAnimation only produces 0 or 1.
    /// </summary>
    void tossResult(int toss_team, int toss_winner, bool make_toss_happen = true) {
        if (make_toss_happen) {
            string winner = "";
            string selection = "";

            if (toss_team == 0) {
                if (match_client_helper.ftue_match_step != 1 && match_client_helper.ftue_match_step != 2 && match_client_helper.ftue_match_step != 3) {
                    toss_panel.Find("Choice/Heads").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
                    if (toss_winner == 0 || toss_winner == 2) {
                        tossWinnerAndSelection(true, "Heads");
                    } else {
                        tossWinnerAndSelection(false, "Heads");
                    }
                } else if (match_client_helper.ftue_match_step == 1 || match_client_helper.ftue_match_step == 2 || match_client_helper.ftue_match_step == 3) {
                    // In tutorial steps 1–3 the coin result is ignored: the opponent always wins
                    // and bats. gotoMatchClient and tossResultText are then started side by side.
                    toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "OPPONENT WON THE TOSS";
                    toss_panel.Find("Choice/Heads/Bat").gameObject.SetActive(false);
                    toss_panel.Find("Choice/Heads/Bowl").gameObject.SetActive(false);
                    winner = "away";
                    selection = "BAT";
                    playerSpriteSwap(false);
                    toss_panel.Find("Choice/Header/Decision").GetComponent<Text>().text = "AND CHOSE TO " + selection;
                    StartCoroutine(gotoMatchClient(winner, selection));
                    StartCoroutine(tossResultText(winner, selection));
                }

            } else {
                if (match_client_helper.ftue_match_step != 1 && match_client_helper.ftue_match_step != 2 && match_client_helper.ftue_match_step != 3) {
                    toss_panel.Find("Choice/Tails").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
                    if (toss_winner == 0 || toss_winner == 2) {
                        tossWinnerAndSelection(true, "Tails");
                    } else {
                        tossWinnerAndSelection(false, "Tails");
                    }
                } else if (match_client_helper.ftue_match_step == 1 || match_client_helper.ftue_match_step == 2 || match_client_helper.ftue_match_step == 3) {
                    toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "OPPONENT WON THE TOSS";
                    toss_panel.Find("Choice/Heads/Bat").gameObject.SetActive(false);
                    toss_panel.Find("Choice/Heads/Bowl").gameObject.SetActive(false);
                    winner = "away";
                    selection = "BAT";
                    playerSpriteSwap(false);
                    toss_panel.Find("Choice/Header/Decision").GetComponent<Text>().text = "AND CHOSE TO " + selection;
                    StartCoroutine(gotoMatchClient(winner, selection));
                    StartCoroutine(tossResultText(winner, selection));
                }
            }
        }
        else {
            // A skipped toss also gives the win to "away". It passes lower-case "bat", and
            // tossResultText still treats this as batting because it compares with ToUpper.
            playerSpriteSwap(false);
            StartCoroutine(gotoMatchClient("away", "bat"));
            StartCoroutine(tossResultText("away", "bat"));
        }

    }

    public IEnumerator gotoMatchClient(string winner, string choice) {
        // Waiting one frame means event generation starts after the current frame's toss UI
        // changes rather than inside the same call.
        yield return null;
        match_client_helper.startGeneratingMatchEvents(winner, choice, null, false);

        if (match_client_helper.ftue_match_step == 1) {
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Waits 0.25 s, fades the choice panel out over 0.25 s, then writes the result and animates
    /// the teams.
    /// </summary>
    IEnumerator tossResultText(string winner, string selection) {
        yield return new WaitForSeconds(0.25f);

        toss_panel.Find("Choice").GetComponent<CanvasGroup>().DOFade(0f, 0.25f).OnComplete(() => {
            // Team2 gets the first argument whenever the home side bats first, meaning home won
            // and chose BAT or away won and chose BOWL. For example, an away winner choosing "bat"
            // gives ("Team1", "Team2").
            if (winner == "home") {
                toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "YOU WON THE TOSS AND CHOSE TO " + selection;
                if (selection.ToUpper() == "BAT") {
                    battingOrBowlingIconsAndTeamPower("Team2", "Team1");
                } 
                else {
                    battingOrBowlingIconsAndTeamPower("Team1", "Team2");
                }
            } else {
                toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "OPPONENT WON THE TOSS AND CHOSE TO " + selection;
                if (selection.ToUpper() == "BOWL") {
                    battingOrBowlingIconsAndTeamPower("Team2", "Team1");
                } 
                else {
                    battingOrBowlingIconsAndTeamPower("Team1", "Team2");
                }
            }

            // Team1 always shows the away city's logo and Team2 the home city's logo, whoever won
            // the toss.
            transform.Find("TeamDetails/Team1/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(match_data.match.away_team_city);
            transform.Find("TeamDetails/Team2/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(match_data.match.home_team_city);
            toss_panel.Find("Team1Logo").DOMove(toss_panel.Find("Team1LogoStartPosition").position, 0.3f);
            toss_panel.Find("Team2Logo").DOMove(toss_panel.Find("Team2LogoStartPosition").position, 0.3f).OnComplete(() => {
                toss_panel.Find("SimulationPage/Teams/Team1").DOMove(toss_panel.Find("SimulationPage/Teams/Team1OriginalPosition").position, 1f);
                toss_panel.Find("SimulationPage/Teams/Team2").DOMove(toss_panel.Find("SimulationPage/Teams/Team2OriginalPosition").position, 1f).OnComplete(() => {
                    // Two chained one-second scale tweens to 1 act as a pause of about two seconds
                    // before the loader decision.
                    toss_panel.Find("SimulationPage/Teams/VS").DOScale(1f, 1f).OnComplete(() => {
                        toss_panel.Find("SimulationPage/Teams/VS").DOScale(1f, 1f).OnComplete(() => {
                            // The first time through, while the first innings is not yet over, the
                            // loader is shown and stop_loader is set, so endOfSimulation must then
                            // be called from elsewhere. If the innings is already over or the
                            // loader has already been shown, endOfSimulation runs here instead.
                            if (!first_innings_over && !stop_loader) {
                                toss_panel.Find("SimulationPage/Loader").gameObject.SetActive(true);
                                stop_loader = true;
                            } else {
                                endOfSimulation();
                            }
                        });
                    });
                });
            });
        });
    }

    public void endOfSimulation() {
        toss_panel.Find("SimulationPage/Loader").gameObject.SetActive(false);
        toss_panel.Find("SimulationPage/Simulate").gameObject.SetActive(true);
        firebaseTracker("quick_match", "toss_ended");
        // Tutorial step 3 replaces the normal button wiring with a hand pointer aimed at the
        // Simulate button.
        if (match_client_helper.ftue_match_step == 3) {
            thirdMatchHandPointerOnSimulateButton();
        } else {
            // Listeners are cleared before the new one is added, so calling endOfSimulation more
            // than once still leaves a single click handler.
            toss_panel.Find("SimulationPage/Simulate").GetComponent<Button>().onClick.RemoveAllListeners();
            toss_panel.Find("SimulationPage/Simulate").GetComponent<Button>().onClick.AddListener(() => {
                firebaseTracker("quick_match", "toss_start_clicked");
                // The button hides itself on click, so the simulation cannot be started twice from
                // one wiring.
                StartCoroutine(startSimulation());
                toss_panel.Find("SimulationPage/Simulate").gameObject.SetActive(false);
            });
        }
    }

    public void startSecondInnings(Match match) {
        var first_innings_continue = toss_panel.Find("SimulationPage/FirstInnings");
        // Adds a CanvasGroup to Continue at zero alpha, keeping the button invisible until
        // afterAnimations.
        first_innings_continue.Find("Continue").gameObject.AddComponent<CanvasGroup>();
        first_innings_continue.Find("Continue").GetComponent<CanvasGroup>().alpha = 0f;
        if (match_client_helper.ftue_match_step == 2) {
            secondMatchTutorialAtBeginningOfSecondInnings(match);
        } else {
            // Stops event generation before the delayed reset of the second-innings scoreboard.
            match_client_helper.startOrStopGeneratingMatchEvents(false);
            StartCoroutine(waitforTimer(() => {
                // Resets the row opposite to the one addRunsForFirstThreeMatches fills with the
                // first-innings score. If the user's team batted first, Team1 is reset to "--/-"
                // and "0.0 OVERS" for the chase.
                if (match_client_helper.match_data.match.first_innings.batting_team_id == GameManager.instance.current_user_data.team_id) {
                    toss_panel.Find("SimulationPage/Teams/Team1/ToChase").GetComponent<CanvasGroup>().alpha = 1f;
                    toss_panel.Find("SimulationPage/Teams/Team1/Overs").GetComponent<CanvasGroup>().alpha = 1f;
                    toss_panel.Find("SimulationPage/Teams/Team1/ToChase").GetComponent<Text>().text = "--/-";
                    toss_panel.Find("SimulationPage/Teams/Team1/Overs").GetComponent<Text>().text = "0.0 OVERS";
                } else {
                    toss_panel.Find("SimulationPage/Teams/Team2/ToChase").GetComponent<CanvasGroup>().alpha = 1f;
                    toss_panel.Find("SimulationPage/Teams/Team2/Overs").GetComponent<CanvasGroup>().alpha = 1f;
                    toss_panel.Find("SimulationPage/Teams/Team2/ToChase").GetComponent<Text>().text = "--/-";
                    toss_panel.Find("SimulationPage/Teams/Team2/Overs").GetComponent<Text>().text = "0.0 OVERS";
                }

                afterAnimations(first_innings_continue, match);
            }));
        }
    }

    private IEnumerator startSimulation() {
        var simulation_animation_holder = toss_panel.Find("SimulationPage/SimulationAnimation");
        if (match_client_helper.ftue_match_step == 1 ||  match_client_helper.ftue_match_step == 2 || match_client_helper.ftue_match_step == 3) {
            // InvokeRepeating calls these methods by name, starting after 1 s and then every 0.1
            // s, so renaming either method stops the simulation without a compile error.
            InvokeRepeating("addRunsForFirstThreeMatches", 1, 0.1f);
        } else {
            InvokeRepeating("addRunsForRestMatches", 1, 0.1f);
             yield return null;
        }
    }

    /// <summary>
    /// Each call is one tick of the scoreboard animation. Runs, balls and wickets each grow by a
    /// fortieth of the scripted targets for the current tutorial step, so the target is reached in
    /// about 40 ticks, roughly 4 s. For example, a 160-run target adds 4 runs per tick and stops on
    /// the 40th tick. A target of 0 stops on the first tick.
    /// </summary>
    public void addRunsForFirstThreeMatches() {
        var simulation_teams = toss_panel.Find("SimulationPage/Teams");
        // The first-innings score goes on the row opposite the user's team when the user batted
        // first (Team2), and on Team1 otherwise.
        if (match_client_helper.match_data.match.first_innings.batting_team_id == GameManager.instance.current_user_data.team_id) {
            simulation_teams.Find("Team2/ToChase").GetComponent<CanvasGroup>().alpha = 1f;
            simulation_teams.Find("Team2/Overs").GetComponent<CanvasGroup>().alpha = 1f;
        } else {
            simulation_teams.Find("Team1/ToChase").GetComponent<CanvasGroup>().alpha = 1f;
            simulation_teams.Find("Team1/Overs").GetComponent<CanvasGroup>().alpha = 1f;
        }
        total_runs_for_simulating_first_innings = total_runs_for_simulating_first_innings + MatchInningsData.getMatchTotal(match_client_helper.ftue_match_step) / 40f;
        total_balls_for_simulating_first_innings = total_balls_for_simulating_first_innings + MatchInningsData.getMatchBalls(match_client_helper.ftue_match_step) / 40f;
        total_wickets_for_simulating_first_innings = total_wickets_for_simulating_first_innings + MatchInningsData.getMatchWickets(match_client_helper.ftue_match_step) / 40f;
        if (match_client_helper.match_data.match.first_innings.batting_team_id == GameManager.instance.current_user_data.team_id) {
            simulation_teams.Find("Team2/ToChase").GetComponent<Text>().text = (int)total_runs_for_simulating_first_innings + "/" + (int)total_wickets_for_simulating_first_innings;
            // The ball count is truncated before conversion, so the overs text moves in whole
            // balls.
            simulation_teams.Find("Team2/Overs").GetComponent<Text>().text = oversFromBalls( (int)total_balls_for_simulating_first_innings ) + " OVERS";
        } else {
            simulation_teams.Find("Team1/ToChase").GetComponent<Text>().text = (int)total_runs_for_simulating_first_innings + "/" +(int)total_wickets_for_simulating_first_innings;
            simulation_teams.Find("Team1/Overs").GetComponent<Text>().text = oversFromBalls( (int)total_balls_for_simulating_first_innings ) + " OVERS";
        }
        // Float rounding over the 40 additions can leave the truncated total one short of the
        // target, which costs one extra tick before this check passes.
        if ((int)total_runs_for_simulating_first_innings >= MatchInningsData.getMatchTotal(match_client_helper.ftue_match_step)) {
            // CancelInvoke with no arguments cancels every pending Invoke on this component, not
            // only this repeating tick.
            CancelInvoke();
            if (match_client_helper.match_data.match.first_innings.batting_team_id == GameManager.instance.current_user_data.team_id) {
                // Replaces the animated figures with the first-innings totals from the match data,
                // so the final display shows the recorded innings rather than the scripted target.
                simulation_teams.Find("Team2/ToChase").GetComponent<Text>().text = match_client_helper.match_data.match.first_innings.total_runs + "/" + match_client_helper.match_data.match.first_innings.total_wickets;
                simulation_teams.Find("Team2/Overs").GetComponent<Text>().text = oversFromBalls( match_client_helper.match_data.match.first_innings.total_balls ) + " OVERS";
            } else {
                simulation_teams.Find("Team1/ToChase").GetComponent<Text>().text = match_client_helper.match_data.match.first_innings.total_runs + "/" +match_client_helper.match_data.match.first_innings.total_wickets;
                simulation_teams.Find("Team1/Overs").GetComponent<Text>().text = oversFromBalls( match_client_helper.match_data.match.first_innings.total_balls ) + " OVERS";
            }
            simulation_teams.parent.Find("FirstInnings").gameObject.SetActive(true);
            simulation_teams.parent.Find("SimulationPower").gameObject.SetActive(false);
            // Shows the first-innings panel and hides the power panel before the hand-off.
            // startSecondInnings then either runs the step-2 tutorial or resets the chase row.
            startSecondInnings(match_client_helper.match_data.match);
        }
    }
}
