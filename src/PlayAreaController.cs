/*
 * Animates one delivery of a cricket match on a 2D play area and then passes the result to the
 * match UI. A caller starts refreshBowler with a MatchEvent and Match. It resets the ball and
 * bowler, rolls the shot sector and fielder number, and then CheckBowlerType picks a pitching
 * point and starts bowlerBowling, which releases the ball into ballGoingToTheBatsman. When the
 * delivery tween ends, nextBallResult routes the event to the wicket, four, six, dot-ball or
 * running renderer. Each renderer tweens the ball, plays effects and updates the score through
 * MatchUIController, or through its league methods when match_type is LEAGUE. The fields sector,
 * player, on_strike_batsman_pa and sa_triggered carry state between these steps, so refreshBowler
 * has to run before each delivery.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayAreaController : MonoBehaviour {

    /// <summary>
    /// Only the value "LEAGUE" is tested. It switches score updates to setScoreLeague and
    /// updateHeaderAndPlayerCardsLeague, skips milestone callbacks, and makes CheckBowlerType look
    /// the bowler up by bowler_id instead of the current bowling record.
    /// </summary>
    public string match_type = "";
    /// <summary>
    /// playAnimation compares this with "rhb" ignoring case, so any other value, not only a
    /// left-handed code, selects the left-handed shot tables.
    /// </summary>
    public string batsman_style = "rhb";
    /// <summary>
    /// Only the value 1 counts. It shows boundary particles and allows the milestone and
    /// partnership callbacks after runs, fours and sixes.
    /// </summary>
    public int hide_play_area = 1;
    
    //game objects
    public Transform ball_instance;
    public Transform striker_batsman;
    public Transform offstrike_batsman;
    public Transform strike_end_position;
    public Transform offstrike_end_position;
    public Transform bowler_end_position;
    public Transform bowler_start_position;
    public Transform bowler;
    public Transform ball_end_position;
    public Transform ball_start_position;
    public Transform trail;
    public Transform match_panel;
    public Transform match_client;
    public Transform six_anim;
    public Transform four_anim;

    public Transform commentary_start_position;
    public Transform commentary_original_position;
    public Transform commentary_end_position;

    // ability variables
    public string bowler_id;
    /// <summary>
    /// TwoXAnimation shows this with a leading plus, so 4 appears as "+4".
    /// </summary>
    public int twox_run;
    /// <summary>
    /// If this is set before the delivery reaches the batsman, the event is rewritten into a
    /// RUN_EVENT of 6 for a striker whose type is STAR and classification is BATSMAN, or of 4
    /// otherwise, and the flag is cleared.
    /// </summary>
    public bool sa_triggered = false;
    /// <summary>
    /// Passed to setScore after runs, fours, sixes and caught wickets, and required for the 2x
    /// label in TwoXAnimation.
    /// </summary>
    public bool twox_triggered = false;
    public bool bowler_sa = false;

    // animator
    private Animator anim;

    // animation variables
    private string mode_of_dismissal = "CAUGHT"; // BOWLED, CAUGHT, HIT WICKET, RUN OUT, STUMPED
    /// <summary>
    /// Set from refreshBowler's argument. The value 1 selects batsman 1's milestone counter and
    /// play_area_sa_1; any other value uses batsman 2's counter, while play_area_sa_2 changes only
    /// for 2.
    /// </summary>
    private int on_strike_batsman_pa;
    private string field_type = "Neutral";
    private string bowler_type = "";
    private string length_of_bowler = "";
    /// <summary>
    /// Boundary direction, rolled as 1..6 in refreshBowler. Shot selection and renderFour/renderSix
    /// rewrite values without a matching child to 6 for fours or 5 for sixes, so the
    /// FourSector/SixSector lookup finds a child. The final value also goes to the commentary
    /// helper.
    /// </summary>
    private int sector;
    /// <summary>
    /// Fielder index 2..10 from generatePlayerNumber. It names the target under
    /// Players/Fielding/&lt;field_type&gt;, picks the shot animation for non-boundary balls, and
    /// picks the catch clip.
    /// </summary>
    private int player;
    /// <summary>
    /// Reused between balls for the boundary commentary line after its placeholders are filled.
    /// </summary>
    private string commentary = "";

    /// <summary>
    /// Run total at which the next milestone animation for this batsman fires. It rises by 30 each
    /// time it fires, so a batsman scoring steadily is called out at 30, 60, 90 and so on.
    /// </summary>
    private int milestone_counter_batsman_1 = 30;
    private int milestone_counter_batsman_2 = 30;

    /// <summary>
    /// Other code sets these. refreshBowler reads them to start the lightning coroutines, and those
    /// coroutines set them back to false when they finish.
    /// </summary>
    public bool show_batsman_lightning = false;
    public bool show_bowler_lightning = false;

    // sound
    public AudioSource ball_hitting_sounds;
    public AudioSource boundary_sounds;
    public AudioSource sa_sounds;
    private int four_sound_clip_index = 0;
    private int six_sound_clip_index = 0;
    /// <summary>
    /// Lets CheckBowlerType force Time.timeScale to 1 only on the first delivery of this
    /// component's lifetime.
    /// </summary>
    private bool time_scale_changed = false;

    /// <summary>
    /// Trail widths used while the ball travels to a fielder. The delivery sets both widths to zero
    /// so that no trail shows before the shot.
    /// </summary>
    private float trail_start_width = 0.04f;
    private float trail_end_width = 0.01f;

    /// <summary>
    /// Choose between the two boundary clip getters in GameManager. true selects
    /// returnFourAudioClip or returnSixAudioClip; false selects the Hindi variants.
    /// </summary>
    private bool four_language = true;
    private bool six_language = true;

    // batsman positions
    private Vector3 striker_batsman_initial_position;
    private Vector3 offstrike_batsman_initial_position;
    private Vector3 strike_run_end_position;
    private Vector3 offstrike_run_end_position;

    /// <summary>
    /// Zoomed relatively by abilityAnimation and to fixed sizes by zoomIn.
    /// </summary>
    public Camera matchCamera;

    // Use this for initialization
    void Start() {
        // The children found here by path must exist under this object. Find returns null for a
        // missing path, and the chained GetComponent call would then throw and stop the rest of
        // Start.
        anim = transform.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").GetComponent<Animator> ();
        // Takes the AudioSource on this same object, replacing whatever was assigned to the public
        // field in the inspector.
        ball_hitting_sounds = GetComponent<AudioSource>();
        ball_hitting_sounds.clip = GameManager.instance.ball_hit_sound_clip;
        sa_sounds = transform.Find("BG").GetComponent<AudioSource>();
        boundary_sounds = transform.Find("Pitch").GetComponent<AudioSource>();
        // Positions are cached once, before any running sequence or strike swap changes the
        // batsmen.
        striker_batsman_initial_position = striker_batsman.position;
        offstrike_batsman_initial_position = offstrike_batsman.position;
        strike_run_end_position = strike_end_position.position;
        offstrike_run_end_position = offstrike_end_position.position;
        // Hides the trail object by scaling it to zero rather than deactivating it.
        trail.GetComponent<Transform>().localScale = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Only forwards to CheckBowlerType2.
    /// </summary>
    private void takeSingle() {
        CheckBowlerType2();
    }

    /// <summary>
    /// Checks whether the over is complete, then picks a random pitching point without looking at
    /// the bowler. Random.Range with int bounds excludes 5, so x is 1..4, giving LSpin1, OSpin1,
    /// Seam2 or Seam1 with equal chance. ballGoingToTheBatsman combines these two strings into a
    /// Pitch/Point child name.
    /// </summary>
    private void CheckBowlerType2() {
        match_panel.GetComponent<MatchPanelController>().checkIfOverComplete();
        int x = UnityEngine.Random.Range(1, 5);
        if (x == 1) {
            bowler_type = "LSpin";
            length_of_bowler = "1";
        } else if (x == 2) {
            bowler_type = "OSpin";
            length_of_bowler = "1";
        } else if (x == 3) {
            bowler_type = "Seam";
            length_of_bowler = "2";
        } else {
            bowler_type = "Seam";
            length_of_bowler = "1";
        }
    }

    /// <summary>
    /// Chooses the pitching point from the real bowler and starts the delivery. It runs inside the
    /// bowler's return-tween callback in refreshBowler.
    /// </summary>
    private void CheckBowlerType(MatchEvent match_event, Match match) {

        if (!time_scale_changed) {
            Time.timeScale = 1;
            time_scale_changed = true;
        }

        // League matches scan both squads for bowler_id. The away squad is scanned second, so a
        // match there overrides one in the home squad. The style comparison ignores case.
        if (match_type == "LEAGUE") {
            PlayerData player_data = new PlayerData();
            foreach(PlayerData pd in match.home_team_players) {
                if(pd.id == bowler_id) {
                    player_data = pd;
                }
            }
            foreach (PlayerData pd in match.away_team_players) {
                if (pd.id == bowler_id) {
                    player_data = pd;
                }
            }

            // Styles other than FAST or SPIN leave bowler_type and length_of_bowler as they were
            // after the previous delivery.
            if (player_data.bowling_style.ToUpper() == "FAST") {
                bowler_type = "Seam";
                length_of_bowler = "1";
            } else if (player_data.bowling_style.ToUpper() == "SPIN") {
                bowler_type = "LSpin";
                length_of_bowler = "1";
            }
        } else {
            // Non-league matches compare bowling_style_full_name case-sensitively. Fast and Seam
            // give Seam1, Spin gives LSpin1, and anything else keeps the previous values.
            MatchBowlingRecord cbr = match.getCurrentlyBowlingPlayersMatchBowlingRecords();
            if (cbr.bowling_style_full_name == "Fast" || cbr.bowling_style_full_name == "Seam") {
                bowler_type = "Seam";
                length_of_bowler = "1";
            } else if (cbr.bowling_style_full_name == "Spin") {
                bowler_type = "LSpin";
                length_of_bowler = "1";
            }
        }

        // The delivery continues in bowlerBowling, which begins after a 0.4 s pause.
        StartCoroutine(bowlerBowling(match_event, match));
    }

    /// <summary>
    /// Plays one 0.8 s lap per run, then restores the standing sprites, swaps strike on odd totals
    /// and pushes the score. For example, 3 runs give three laps lasting 2.4 s and then a strike
    /// swap. A total of zero or less skips the loop but still updates the score.
    /// renderSinglesAndDoubles starts this coroutine alongside the ball's tween to the fielder.
    /// </summary>
    public IEnumerator batsmanRunBetweenWicketsAnim(int runs_scored, Match match, MatchEvent match_event) {
        float time_alloted_for_each_run = 0.8f;
        int runs_to_be_taken = runs_scored;

        // The standing and shot-playing batsmen are hidden so the Run1 sprites can take their
        // place during the laps.
        transform.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").gameObject.SetActive(false);
        transform.Find("Players/Batsman/OffStrikeBatsmanAnim").gameObject.SetActive(false);

        for (int number_of_runs_left = 1; number_of_runs_left <= runs_to_be_taken; number_of_runs_left++) {

            transform.Find("Players/Batsman/Run1OnStrike").gameObject.SetActive(true);
            transform.Find("Players/Batsman/Run1OffStrike").gameObject.SetActive(true);
            // Each lap tweens both runners to the ends they are running toward.
            transform.Find("Players/Batsman/Run1OnStrike").DOMove(strike_end_position.position, time_alloted_for_each_run);
            transform.Find("Players/Batsman/Run1OffStrike").DOMove(offstrike_end_position.position, time_alloted_for_each_run)
                .OnComplete(() => {
                    transform.Find("Players/Batsman/Run1OnStrike").position = offstrike_end_position.position;
                    transform.Find("Players/Batsman/Run1OffStrike").position = strike_end_position.position;
                });
            // The wait equals the tween duration, so a lap finishes and is repositioned before the
            // next DOMove starts from that position.
            yield return new WaitForSeconds(time_alloted_for_each_run);
        }

        // Running2 and Running3 are also hidden here, although this method never shows them.
        transform.Find("Players/Batsman/Run1OnStrike").gameObject.SetActive(false);
        transform.Find("Players/Batsman/Run1OffStrike").gameObject.SetActive(false);
        transform.Find("Players/Batsman/Running2").gameObject.SetActive(false);
        transform.Find("Players/Batsman/Running3").gameObject.SetActive(false);

        transform.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").gameObject.SetActive(true);
        transform.Find("Players/Batsman/OffStrikeBatsmanAnim").gameObject.SetActive(true);

        // An odd total leaves the batsmen at opposite ends, so the striker and off-striker
        // references are swapped. Only the field references change; nothing in the scene moves.
        if (runs_scored % 2 == 1) {
            swapBatsmanPosition();
        }

        if (match_type != "LEAGUE") {
            // A total_balls that is a multiple of 6 passes true as setScore's last argument,
            // marking the end of an over. For example, 12 passes true and 13 passes false. A total
            // of 0 also passes true.
            if (match.getCurrentInnings().total_balls % 6 == 0) {
                match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, true);
            } else {
                match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, false);
            }

            // Milestone and partnership callbacks run only when the play area is shown and the
            // FTUE match step is not 1.
            if (hide_play_area == 1 && match_client.GetComponent<MatchClient>().ftue_match_step != 1) {
                if (on_strike_batsman_pa == 1) {
                    // Example: a striker on 28 who takes 2 reaches 30, which is at least 30, so
                    // the counter becomes 60 and the milestone animation plays. Otherwise
                    // partnershipCheck gets 0 here, while the boundary renderers pass 4 or 6.
                    if (match.getOnstrikeBatsmanBattingRecord().runs_scored >= milestone_counter_batsman_1) {
                        milestone_counter_batsman_1 += 30;
                        match_client.GetComponent<MatchClient>().callMilestoneAnim(match.getOnstrikeBatsmanBattingRecord().player_id, match.getOnstrikeBatsmanBattingRecord().runs_scored);
                    } else {
                        match_client.GetComponent<MatchClient>().partnershipCheck(0);
                    }
                } else {
                    if (match.getOnstrikeBatsmanBattingRecord().runs_scored >= milestone_counter_batsman_2) {
                        milestone_counter_batsman_2 += 30;
                        match_client.GetComponent<MatchClient>().callMilestoneAnim(match.getOnstrikeBatsmanBattingRecord().player_id, match.getOnstrikeBatsmanBattingRecord().runs_scored);
                    } else {
                        match_client.GetComponent<MatchClient>().partnershipCheck(0);
                    }
                }
            }
        } else {
            // League scoring has no over-end flag and no milestone logic.
            match_panel.GetComponent<MatchUIController>().updateHeaderAndPlayerCardsLeague();
            match_panel.GetComponent<MatchUIController>().setScoreLeague(match_event);
        }
    }

    /// <summary>
    /// Swaps only the two field references. Later code that reads striker_batsman sees the other
    /// Transform.
    /// </summary>
    private void swapBatsmanPosition() {
        Transform temp = striker_batsman;
        striker_batsman = offstrike_batsman;
        offstrike_batsman = temp;
    }

    /// <summary>
    /// Waits 0.4 s, restarts the bowler's run-up from its first frame, and moves the bowler to the
    /// crease over 0.5 s. The ball appears 0.4 s after the move starts, so it is released while the
    /// bowler is still moving.
    /// </summary>
    private IEnumerator bowlerBowling(MatchEvent match_event, Match match) {
        yield return new WaitForSeconds(0.4f);
        bowler.GetComponent<Animator>().Play("BowlerAnim", 0, 0);

        bowler.DOMove(bowler_end_position.position, 0.5f);

        yield return new WaitForSeconds(0.4f);
        ball_instance.gameObject.SetActive(true);
        ballGoingToTheBatsman(match_event, match);
    }

    /// <summary>
    /// playAnimation is started first. StartCoroutine runs a coroutine up to its first yield at
    /// once, so the shot animation is chosen from match_event before the override below changes
    /// runs_scored. The bat sound test and the ball colour test also see the earlier value.
    /// </summary>
    private void ballGoingToTheBatsman(MatchEvent match_event, Match match) {

        StartCoroutine(playAnimation(match_event, match));

        // Boundaries skip the bat sound because renderFour and renderSix play their boundary clip
        // on boundary_sounds.
        if (match_event.runs_scored != 4 && match_event.runs_scored != 6) {
            ball_hitting_sounds.Play();
        }

        if (match_event.runs_scored >= 0 && match_event.runs_scored <= 3) {
            ball_instance.GetComponent<SpriteRenderer>().color = AppHelper.hexToColor("FFFFFFFF");
        }

        // Zero widths keep the delivery from drawing a trail. The non-boundary renderers set their
        // own widths and colour before the shot.
        TrailRenderer ball_trail = ball_instance.Find("Trail").GetComponent<TrailRenderer>();
        ball_trail.startWidth = 0;
        ball_trail.endWidth = 0;

        // Two tween legs of 0.15 s each: first to the pitching point, for example
        // Pitch/PointSeam1, while growing to scale 0.27, then to the batsman's end while growing
        // to 0.3. The trail is cleared before nextBallResult so the shot's trail does not include
        // the delivery path.
        ball_instance.DOMove(transform.Find("Pitch/Point" + bowler_type + length_of_bowler).position, 0.15f);
        ball_instance.DOScale(0.27f, 0.15f)
            .OnComplete(() => {
                ball_instance.DOMove(ball_end_position.position, 0.15f);
                ball_instance.DOScale(0.3f, 0.15f)
                    .OnComplete(() => {
                        ball_trail.Clear();
                        nextBallResult(match_event, match);
                    });
            });

        // Runs after the flight tweens have started, so the rewritten event reaches nextBallResult
        // when the tweens finish.
        if (sa_triggered) {
            if (match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id).type.ToUpper() == "STAR" && match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id).classification.ToUpper() == "BATSMAN") {
                match_event.type = "RUN_EVENT";
                match_event.runs_scored = 6;
            } else {
                match_event.type = "RUN_EVENT";
                match_event.runs_scored = 4;
            }
            sa_triggered = false;
        }
    }

    /// <summary>
    /// Starts a shot state on the striker's Animator from frame 0. Fours are keyed by sector;
    /// sector 4 or any unlisted value plays the hook and sets sector to 6. Sixes use sectors 2..5;
    /// any other value plays the pull shot and sets sector to 5. Seven runs and every other result
    /// are keyed by player 2..10, with a default for values outside that range.
    /// </summary>
    private void RightHandedBatsman(MatchEvent match_event) {
        if (match_event.runs_scored == 4) {
            switch (sector) {
                case 1:
                    anim.Play("BatsmanReverseSweepAnim", 0, 0);
                    break;
                case 2:
                    anim.Play("BatsmanCoverDriveAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanCoverDriveAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 6:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
                // Example: a four rolled in sector 4 plays the hook and later sends the ball to
                // FourSector/Sector6.
                default:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    sector = 6;
                    break;
            }
        } else if (match_event.runs_scored == 6) {
            switch (sector) {
                case 2:
                    anim.Play("BatsmanSquareCutAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 4:
                    anim.Play("BatsmanHelicopterAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    break;
                // Sectors 1 and 6 have no six target, so they fall back to sector 5.
                default:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    sector = 5;
                    break;
            }
        } else if (match_event.runs_scored == 7) {
            switch (player) {
                case 2:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
                case 4:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanSquareCutAnim", 0, 0);
                    break;
                case 6:
                    anim.Play("BatsmanUpperCutAnim", 0, 0);
                    break;
                case 7:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 8:
                    anim.Play("BatsmanSquareCutAnim", 0, 0);
                    break;
                case 9:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    break;
                case 10:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
                default:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
            }
        } else {
            switch (player) {
                case 2:
                    anim.Play("BatsmanStraightDriveAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 4:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanCoverDriveAnim", 0, 0);
                    break;
                case 6:
                    anim.Play("BatsmanReverseSweepAnim", 0, 0);
                    break;
                case 7:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 8:
                    anim.Play("BatsmanCoverDriveAnim", 0, 0);
                    break;
                case 9:
                    anim.Play("BatsmanStraightDriveAnim", 0, 0);
                    break;
                case 10:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                default:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Mirrors RightHandedBatsman with the same keys, defaults and sector rewrites but different
    /// shots for left-handers. For example, a four in sector 1 plays the hook here and the reverse
    /// sweep for a right-hander.
    /// </summary>
    private void LeftHandedBatsman(MatchEvent match_event) {
        if (match_event.runs_scored == 4) {
            switch (sector) {
                case 1:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
                case 2:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 6:
                    anim.Play("BatsmanReverseSweepAnim", 0, 0);
                    break;
                default:
                    anim.Play("BatsmanReverseSweepAnim", 0, 0);
                    sector = 6;
                    break;
            }
        } else if (match_event.runs_scored == 6) {
            switch (sector) {
                case 2:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanHelicopterAnim", 0, 0);
                    break;
                case 4:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanSquareCutAnim", 0, 0);
                    break;
                default:
                    anim.Play("BatsmanSquareCutAnim", 0, 0);
                    sector = 5;
                    break;
            }
        } else if (match_event.runs_scored == 7) {
            switch (player) {
                case 2:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanSquareCutAnim", 0, 0);
                    break;
                case 4:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
                case 6:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
                case 7:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    break;
                case 8:
                    anim.Play("BatsmanPullShotAnim", 0, 0);
                    break;
                case 9:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 10:
                    anim.Play("BatsmanUpperCutAnim", 0, 0);
                    break;
                default:
                    anim.Play("BatsmanHookAnim", 0, 0);
                    break;
            }
        } else {
            switch (player) {
                case 2:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 3:
                    anim.Play("BatsmanCoverDriveAnim", 0, 0);
                    break;
                case 4:
                    anim.Play("BatsmanStraightDriveAnim", 0, 0);
                    break;
                case 5:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 6:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 7:
                    anim.Play("BatsmanStraightDriveAnim", 0, 0);
                    break;
                case 8:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
                case 9:
                    anim.Play("BatsmanOnDriveAnim", 0, 0);
                    break;
                case 10:
                    anim.Play("BatsmanReverseSweepAnim", 0, 0);
                    break;
                default:
                    anim.Play("BatsmanLegGlanceAnim", 0, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Picks the shot for the striker's hand right away, then after 0.9 s of scaled time sets the
    /// Animator integer Runs to -1.
    /// </summary>
    private IEnumerator playAnimation(MatchEvent match_event, Match match) {
        int runs = -1;

        if (batsman_style.ToLower() == "rhb") {
            RightHandedBatsman(match_event);
        } else {
            LeftHandedBatsman(match_event);
        }

        yield return new WaitForSeconds(0.9f);
        runs = -1;
        anim.SetInteger("Runs", runs);
    }

    /// <summary>
    /// Runs from the last delivery tween callback. The special-ability rewrite is repeated here for
    /// the case where sa_triggered was set during the flight, after ballGoingToTheBatsman had
    /// already checked it.
    /// </summary>
    private void nextBallResult(MatchEvent match_event, Match match) {

        if (sa_triggered) {
            if (match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id).type.ToUpper() == "STAR" && match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id).classification.ToUpper() == "BATSMAN") {
                match_event.type = "RUN_EVENT";
                match_event.runs_scored = 6;
            } else {
                match_event.type = "RUN_EVENT";
                match_event.runs_scored = 4;
            }
            sa_triggered = false;
        }

        // Clears the special-ability flag that refreshBowler raised for this striker.
        if (on_strike_batsman_pa == 1) {
            match_panel.GetComponent<MatchUIController>().play_area_sa_1 = false;
        } else if (on_strike_batsman_pa == 2) {
            match_panel.GetComponent<MatchUIController>().play_area_sa_2 = false;
        }

        // At an over boundary, including total_balls of 0, both batsman ability buttons stop
        // receiving raycasts, so they cannot be tapped.
        if (match.getCurrentInnings().total_balls % 6 == 0) {
            Image bat_1_ab = match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Image>();
            bat_1_ab.raycastTarget = false;

            Image bat_2_ab = match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>();
            bat_2_ab.raycastTarget = false;
        }

        // Event types other than WICKET_EVENT and RUN_EVENT render nothing and do not update the
        // score here. Fours and sixes halve timeScale, and their completion callbacks set it back
        // to 1. Runs other than 0, 4 and 6, including 5 or 7, go to renderSinglesAndDoubles.
        if (match_event.type.Equals("WICKET_EVENT")) {
            renderWicket(match_event, match);
        } else if (match_event.type.Equals("RUN_EVENT")) {
            if (match_event.runs_scored == 4) {
                Time.timeScale = 0.5f;
                renderFour(match_event, match);
            } else if (match_event.runs_scored == 6) {
                Time.timeScale = 0.5f;
                renderSix(match_event, match);
            } else if (match_event.runs_scored == 0) {
                renderDotBall(match_event, match);
            } else {
                renderSinglesAndDoubles(match_event, match);
            }
        }
    }

    /// <summary>
    /// Flies the ball to a six marker with particles and the six clip, then updates the score,
    /// checks milestones, writes commentary and handles the first-match tutorial. Most of this work
    /// happens in the DOJump completion callback.
    /// </summary>
    private void renderSix(MatchEvent match_event, Match match) {
        // ParticleSystem.MainModule is a struct whose setters write through to the particle
        // system, so assigning through this local copy takes effect.
        var main_settings = ball_instance.Find("Particle6").GetComponent<ParticleSystem>().main;

        if (six_language) {
            boundary_sounds.clip = GameManager.instance.returnSixAudioClip();
        } else {
            boundary_sounds.clip = GameManager.instance.returnSixHindiAudioClip();
        }

        ball_instance.GetComponent<SpriteRenderer>().color = AppHelper.hexToColor("FFFFFF00");

        // Each sector tilts the emitter differently; scale, speed and gravity are the same for
        // all. The default case uses the sector 5 settings and rewrites sector to 5, so the lookup
        // below finds an existing child.
        switch (sector) {
            case 2:
                ball_instance.Find("Particle6").eulerAngles = new Vector3(-50, -90, 90);
                ball_instance.Find("Particle6").localScale = new Vector3(4, 4, 2);
                main_settings.startSpeed = 30;
                main_settings.gravityModifier = 6;
                break;
            case 3:
                ball_instance.Find("Particle6").eulerAngles = new Vector3(-75, -90, 90);
                ball_instance.Find("Particle6").localScale = new Vector3(4, 4, 2);
                main_settings.startSpeed = 30;
                main_settings.gravityModifier = 6;
                break;
            case 4:
                ball_instance.Find("Particle6").eulerAngles = new Vector3(-82, 90, 90);
                ball_instance.Find("Particle6").localScale = new Vector3(4, 4, 2);
                main_settings.startSpeed = 30;
                main_settings.gravityModifier = 6;
                break;
            case 5:
                ball_instance.Find("Particle6").eulerAngles = new Vector3(-50, 90, 90);
                ball_instance.Find("Particle6").localScale = new Vector3(4, 4, 2);
                main_settings.startSpeed = 30;
                main_settings.gravityModifier = 6;
                break;
            default:
                ball_instance.Find("Particle6").eulerAngles = new Vector3(-50, 90, 90);
                ball_instance.Find("Particle6").localScale = new Vector3(4, 4, 2);
                main_settings.startSpeed = 30;
                main_settings.gravityModifier = 6;
                sector = 5;
                break;
        }

        // Resolves a child such as SixSector/Sector3.
        Vector3 sector_line_position = transform.Find("SixSector/Sector" + sector).GetComponent<Transform>().position;

        boundary_sounds.Play();

        if (hide_play_area == 1) {
            ball_instance.Find("Particle6").gameObject.SetActive(true);
        }

        // One jump with a random height from 0.5 to 1 over 0.8 s of scaled time. With the 0.5
        // timeScale set by nextBallResult, it takes about 1.6 s of real time.
        ball_instance.DOJump(sector_line_position, UnityEngine.Random.Range(0.5f, 1), 1, 0.8f).OnComplete(() => {
            if (match_type != "LEAGUE") {
                Time.timeScale = 1;
                if (match.getCurrentInnings().total_balls % 6 == 0) {
                    match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, true);
                } else {
                    match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, false);
                }

                ball_instance.Find("Particle6").gameObject.SetActive(false);

                // Only the six path also excludes tutorial steps 4 and 5 from milestone and
                // partnership callbacks; those callbacks receive 6.
                if (hide_play_area == 1 && match_client.GetComponent<MatchClient>().ftue_match_step != 1 && match_panel.GetComponent<MatchUIController>().ftue_step != 4 && match_panel.GetComponent<MatchUIController>().ftue_step != 5) {
                    if (on_strike_batsman_pa == 1) {
                        if (match.getOnstrikeBatsmanBattingRecord().runs_scored >= milestone_counter_batsman_1) {
                            milestone_counter_batsman_1 += 30;
                            match_client.GetComponent<MatchClient>().callMilestoneAnim(match.getOnstrikeBatsmanBattingRecord().player_id, match.getOnstrikeBatsmanBattingRecord().runs_scored);
                        } else {
                            match_client.GetComponent<MatchClient>().partnershipCheck(6);
                        }
                    } else {
                        if (match.getOnstrikeBatsmanBattingRecord().runs_scored >= milestone_counter_batsman_2) {
                            milestone_counter_batsman_2 += 30;
                            match_client.GetComponent<MatchClient>().callMilestoneAnim(match.getOnstrikeBatsmanBattingRecord().player_id, match.getOnstrikeBatsmanBattingRecord().runs_scored);
                        } else {
                            match_client.GetComponent<MatchClient>().partnershipCheck(6);
                        }
                    }
                }

            }

            // Particle6 is a child of the ball, so hiding the ball also hides the particles.
            ball_instance.GetComponent<SpriteRenderer>().color = AppHelper.hexToColor("FFFFFFFF");
            ball_instance.gameObject.SetActive(false);

            if (match_type == "LEAGUE") {
                Time.timeScale = 1;
                match_panel.GetComponent<MatchUIController>().updateHeaderAndPlayerCardsLeague();
                match_panel.GetComponent<MatchUIController>().setScoreLeague(match_event);
                ball_instance.Find("Particle6").gameObject.SetActive(false);
            }

            // Placeholders are filled from the current striker and bowler. #fielder and #keeper
            // both use getFielderName, so they get the same name.
            commentary = MatchCommentaryHelper.getCommentaryBasedOnEvent(match_event, match, sector, -1f);
            commentary = commentary.Replace("#batsman", match.getOnstrikeBatsmanBattingRecord().player_name);
            commentary = commentary.Replace("#bowler", match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_name);
            commentary = commentary.Replace("#fielder", getFielderName(match, match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id));
            commentary = commentary.Replace("#keeper", getFielderName(match, match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id));
            commentary = FirstLetterToUpper(commentary);
            match_panel.Find("Scores/Commentary/Text").GetComponent<Text>().text = commentary;
            match_panel.Find("Scores/Commentary").GetComponent<CanvasGroup>().DOFade(1f, 0.2f);

            // During the first-match tutorial, a six moves the tutorial to step 3, reports no runs
            // to MatchClient, sets the home team as the winner and hands control to
            // firstMatchFTUE.
            if (match_client.GetComponent<MatchClient>().ftue_match_step == 1) {
                match_panel.GetComponent<MatchUIController>().ftue_step = 3;
                match_client.GetComponent<MatchClient>().handleRunsOnBall(false, 0);
                match_event.winner = match.home_team_id;
                match_panel.GetComponent<MatchUIController>().firstMatchFTUE(match, match_event);
            }
        });
    }

    /// <summary>
    /// The fielding side is the team that is not batting. Returns the first listed player whose id
    /// differs from bowler_id, or "" when there is none, for example when that squad is empty or
    /// holds only the bowler.
    /// </summary>
    private string getFielderName(Match match, string bowler_id) {
        if (match.getCurrentInnings().batting_team_id == match.home_team_id) {
            foreach(PlayerData pd in match.away_team_players) {
                if(pd.id != bowler_id) {
                    return pd.name;
                }
            }
        } else {
            foreach(PlayerData pd in match.home_team_players) {
                if(pd.id != bowler_id) {
                    return pd.name;
                }
            }
        }
        return "";
    }

    /// <summary>
    /// Works like renderSix but moves the ball along a straight 0.5 s DOMove to a four marker.
    /// Sector 4 has no four marker.
    /// </summary>
    private void renderFour(MatchEvent match_event, Match match) {
        var main_settings = ball_instance.Find("Particle").GetComponent<ParticleSystem>().main;

        if (four_language) {
            boundary_sounds.clip = GameManager.instance.returnFourAudioClip();
        } else {
            boundary_sounds.clip = GameManager.instance.returnFourHindiAudioClip();
        }

        // Sectors 1, 2, 3, 5 and 6 tilt the emitter and set its speed. Sector 5 also gets a deeper
        // z scale of 5. Any other value uses sector 6's settings and rewrites sector.
        switch (sector) {
            case 1:
                ball_instance.Find("Particle").eulerAngles = new Vector3(0, -90, 90);
                ball_instance.Find("Particle").localScale = new Vector3(8, 8, 3.79f);
                main_settings.startSpeed = 20;
                break;
            case 2:
                ball_instance.Find("Particle").eulerAngles = new Vector3(40, -90, 90);
                ball_instance.Find("Particle").localScale = new Vector3(8, 8, 3.79f);
                main_settings.startSpeed = 10;
                break;
            case 3:
                ball_instance.Find("Particle").eulerAngles = new Vector3(65, -90, 90);
                ball_instance.Find("Particle").localScale = new Vector3(8, 8, 3.79f);
                main_settings.startSpeed = 8;
                break;
            case 5:
                ball_instance.Find("Particle").eulerAngles = new Vector3(125, -90, 90);
                ball_instance.Find("Particle").localScale = new Vector3(8, 8, 5);
                main_settings.startSpeed = 7;
                break;
            case 6:
                ball_instance.Find("Particle").eulerAngles = new Vector3(170, -90, 90);
                ball_instance.Find("Particle").localScale = new Vector3(8, 8, 3.79f);
                main_settings.startSpeed = 20;
                break;
            default:
                ball_instance.Find("Particle").eulerAngles = new Vector3(170, -90, 90);
                ball_instance.Find("Particle").localScale = new Vector3(8, 8, 3.79f);
                main_settings.startSpeed = 20;
                sector = 6;
                break;
        }

        ball_instance.GetComponent<SpriteRenderer>().color = AppHelper.hexToColor("FFFFFF00");

        Vector3 sector_line_position = transform.Find("FourSector/Sector" + sector).GetComponent<Transform>().position;

        if (hide_play_area == 1) {
            ball_instance.Find("Particle").gameObject.SetActive(true);
        }

        boundary_sounds.Play();

        // With timeScale at 0.5, this 0.5 s tween takes about 1 s of real time.
        ball_instance.DOMove(sector_line_position, 0.5f)
            .OnComplete(() => {
                // The ball is hidden first. Particle is its child, so it disappears along with the
                // ball.
                ball_instance.gameObject.SetActive(false);
                if (match_type != "LEAGUE") {
                    Time.timeScale = 1;
                    ball_instance.Find("Particle").gameObject.SetActive(false);
                    if (match.getCurrentInnings().total_balls % 6 == 0) {
                        match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, true);
                    } else {
                        match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, false);
                    }

                    // Only FTUE step 1 is excluded here, and partnershipCheck receives 4.
                    if (hide_play_area == 1 && match_client.GetComponent<MatchClient>().ftue_match_step != 1) {
                        if (on_strike_batsman_pa == 1) {
                            if (match.getOnstrikeBatsmanBattingRecord().runs_scored >= milestone_counter_batsman_1) {
                                milestone_counter_batsman_1 += 30;
                                match_client.GetComponent<MatchClient>().callMilestoneAnim(match.getOnstrikeBatsmanBattingRecord().player_id, match.getOnstrikeBatsmanBattingRecord().runs_scored);
                            } else {
                                match_client.GetComponent<MatchClient>().partnershipCheck(4);
                            }
                        } else {
                            if (match.getOnstrikeBatsmanBattingRecord().runs_scored >= milestone_counter_batsman_2) {
                                milestone_counter_batsman_2 += 30;
                                match_client.GetComponent<MatchClient>().callMilestoneAnim(match.getOnstrikeBatsmanBattingRecord().player_id, match.getOnstrikeBatsmanBattingRecord().runs_scored);
                            } else {
                                match_client.GetComponent<MatchClient>().partnershipCheck(4);
                            }
                        }
                    }

                }

                ball_instance.GetComponent<SpriteRenderer>().color = AppHelper.hexToColor("FFFFFFFF");

                if (match_type == "LEAGUE") {
                    Time.timeScale = 1;
                    ball_instance.Find("Particle").gameObject.SetActive(false);
                    match_panel.GetComponent<MatchUIController>().updateHeaderAndPlayerCardsLeague();
                    match_panel.GetComponent<MatchUIController>().setScoreLeague(match_event);
                }

                commentary = MatchCommentaryHelper.getCommentaryBasedOnEvent(match_event, match, sector, -1f);
                commentary = commentary.Replace("#batsman", match.getOnstrikeBatsmanBattingRecord().player_name);
                commentary = commentary.Replace("#bowler", match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_name);
                commentary = commentary.Replace("#fielder", getFielderName(match, match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id));
                commentary = commentary.Replace("#keeper", getFielderName(match, match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id));
                commentary = FirstLetterToUpper(commentary);
                match_panel.Find("Scores/Commentary/Text").GetComponent<Text>().text = commentary;
                match_panel.Find("Scores/Commentary").GetComponent<CanvasGroup>().DOFade(1f, 0.2f);

                // During the first-match tutorial, a four rewrites the event to 6 runs and moves
                // the tutorial to step 4 before calling firstMatchFTUE.
                if (match_client.GetComponent<MatchClient>().ftue_match_step == 1) {
                    match_event.runs_scored = 6;
                    match_panel.GetComponent<MatchUIController>().ftue_step = 4;
                    match_panel.GetComponent<MatchUIController>().firstMatchFTUE(match, match_event);
                }

            });
    }

    /// <summary>
    /// Returns null for null. A string longer than one character gets only its first character
    /// upper-cased, so "what a shot" becomes "What a shot". A string of one character or less is
    /// upper-cased whole, so "" stays "".
    /// </summary>
    private string FirstLetterToUpper(string str) {
        if (str == null)
            return null;



        if (str.Length > 1)
            return char.ToUpper(str[0]) + str.Substring(1);



        return str.ToUpper();
    }

    /// <summary>
    /// Sends the ball to an infield fielder along a half-transparent blue trail over 0.2 s, then
    /// updates the score. Dot balls do not trigger milestone or partnership callbacks.
    /// </summary>
    private void renderDotBall(MatchEvent match_event, Match match) {
        TrailRenderer ball_trail = ball_instance.Find("Trail").GetComponent<TrailRenderer>();
        ball_trail.startWidth = 0.04f;
        ball_trail.endWidth = 0.01f;
        ball_trail.colorGradient = setBallTrailGradientColor(Color.blue, Color.blue, 0.5f, 0.5f);

        // For example Players/Fielding/Neutral/Player3. generatePlayerNumber picks 2..5 for dot
        // balls.
        Vector3 ball_destination = transform.Find("Players/Fielding/" + field_type + "/Player" + player).GetComponent<Transform>().position;

        ball_trail.gameObject.SetActive(true);

        ball_instance.DOMove(ball_destination, 0.2f)
            .OnComplete(() => {
                ball_trail.Clear();
                if (match_type != "LEAGUE") {
                    if (match.getCurrentInnings().total_balls % 6 == 0) {
                        match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, true);
                    } else {
                        match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, false);
                    }
                }

                ball_instance.gameObject.SetActive(false);
                if (match_type == "LEAGUE") {
                    match_panel.GetComponent<MatchUIController>().updateHeaderAndPlayerCardsLeague();
                    match_panel.GetComponent<MatchUIController>().setScoreLeague(match_event);
                }
            });
    }

    /// <summary>
    /// The ball tween takes 0.5 s per run, while the running coroutine takes 0.8 s per run and does
    /// the score update. For 2 runs, the ball reaches the fielder after 1.0 s and the score updates
    /// after 1.6 s.
    /// </summary>
    private void renderSinglesAndDoubles(MatchEvent match_event, Match match) {
        int runs_scored = match_event.runs_scored;
        TrailRenderer ball_trail = ball_instance.Find("Trail").GetComponent<TrailRenderer>();
        ball_trail.startWidth = trail_start_width;
        ball_trail.endWidth = trail_end_width;
        ball_trail.colorGradient = setBallTrailGradientColor(Color.blue, Color.blue, 0.5f, 0.5f);

        Vector3 ball_destination = transform.Find("Players/Fielding/" + field_type + "/Player" + player).GetComponent<Transform>().position;

        ball_trail.gameObject.SetActive(true);
        ball_instance.DOMove(ball_destination, 0.5f * match_event.runs_scored)
            .OnComplete(() => {
                ball_trail.Clear();
                ball_instance.gameObject.SetActive(false);
            });

        StartCoroutine(batsmanRunBetweenWicketsAnim(runs_scored, match, match_event));

    }

    /// <summary>
    /// Stores the dismissal type, then runs one of two sequences. A catch sends the ball to a
    /// fielder with a catch sound and then pops the Out sign; every other dismissal pops the sign
    /// at once. Both finish by hiding the ball and updating the score.
    /// </summary>
    private void renderWicket(MatchEvent match_event, Match match) {

        mode_of_dismissal = match_event.wicket_type;

        // This is a substring test, so any wicket_type containing a c in any case takes the catch
        // path. CAUGHT and HIT WICKET do; BOWLED, RUN OUT and STUMPED do not.
        if (mode_of_dismissal.ToLower().Contains("c")) {
            TrailRenderer ball_trail = ball_instance.Find("Trail").GetComponent<TrailRenderer>();
            ball_trail.startWidth = trail_start_width;
            ball_trail.endWidth = trail_end_width;
            ball_trail.colorGradient = setBallTrailGradientColor(Color.red, Color.red, 0.5f, 0.5f);

            // Example: player 6 gives 6 % 4 = 2, which picks catch_3. The range 2..10 reaches all
            // four clips.
            switch (player % 4) {
                case 0:
                    boundary_sounds.clip = GameManager.instance.catch_1;
                    break;
                case 1:
                    boundary_sounds.clip = GameManager.instance.catch_2;
                    break;
                case 2:
                    boundary_sounds.clip = GameManager.instance.catch_3;
                    break;
                case 3:
                    boundary_sounds.clip = GameManager.instance.catch_4;
                    break;
            }

            Vector3 ball_destination = transform.Find("Players/Fielding/" + field_type + "/Player" + player).GetComponent<Transform>().position;

            ball_trail.gameObject.SetActive(true);
            boundary_sounds.Play();

            // The ball jumps once to the fielder, with a random height from 0.2 to 0.5, over 0.3
            // s. The Out sign then scales to 1.5 and back to 1 in two 0.15 s steps before both
            // Wicket objects are hidden.
            ball_instance.DOJump(ball_destination, UnityEngine.Random.Range(0.2f, 0.5f), 1, 0.3f)
            .OnComplete(() => {
                ball_trail.Clear();
                ball_instance.gameObject.SetActive(false);
                transform.Find("Wicket").gameObject.SetActive(true);
                transform.Find("Wicket/Out").gameObject.SetActive(true);
                transform.Find("Wicket/Out").transform.DOScale(1.5f, 0.15f)
                    .OnComplete(() => {
                        transform.Find("Wicket/Out").transform.DOScale(1f, 0.15f)
                            .OnComplete(() => {
                                transform.Find("Wicket/Out").gameObject.SetActive(false);
                                transform.Find("Wicket").gameObject.SetActive(false);

                                if (match_type != "LEAGUE") {
                                    if (match.getCurrentInnings().total_balls % 6 == 0) {
                                        match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, true);
                                    } else {
                                        match_panel.GetComponent<MatchUIController>().setScore(match, match_event, twox_triggered, false);
                                    }
                                }

                                ball_instance.gameObject.SetActive(false);
                                if (match_type == "LEAGUE") {
                                    // On this path the league branch updates only the league
                                    // score, not the header and player cards.
                                    match_panel.GetComponent<MatchUIController>().setScoreLeague(match_event);
                                }
                            });
                    });
            });
        } else {
            transform.Find("Wicket").gameObject.SetActive(true);
            transform.Find("Wicket/Out").gameObject.SetActive(true);
            transform.Find("Wicket/Out").transform.DOScale(1.5f, 0.15f)
                .OnComplete(() => {
                    transform.Find("Wicket/Out").transform.DOScale(1f, 0.15f)
                        .OnComplete(() => {
                            transform.Find("Wicket/Out").gameObject.SetActive(false);
                            transform.Find("Wicket").gameObject.SetActive(false);

                            if (match_type != "LEAGUE") {
                                match_panel.GetComponent<MatchUIController>().setScore(match, match_event, false, false);
                            }

                            ball_instance.gameObject.SetActive(false);
                            if (match_type == "LEAGUE") {
                                match_panel.GetComponent<MatchUIController>().setScoreLeague(match_event);
                            }
                        });
                });
        }

    }

    /// <summary>
    /// Shrinks the orthographic size by 0.1 about every 0.01 s. It stops at the first step that
    /// takes the size below the target 1.5 under the start. After 2 s it adds exactly 1.5 back.
    /// Each WaitForSeconds lasts at least one frame, so the shrink speed depends on frame rate.
    /// </summary>
    public IEnumerator abilityAnimation() {

        var newSize = matchCamera.orthographicSize - 1.5f;
        
        while (matchCamera.orthographicSize >= newSize) {
            matchCamera.orthographicSize -= 0.1f;
            yield return new WaitForSeconds(.01f);
        }

        yield return new WaitForSeconds(2f);

        matchCamera.orthographicSize += 1.5f;
    }

    /// <summary>
    /// Shows a label such as "+4" on Scores/Over/Ball&lt;ball_number&gt;/2xText, and only while
    /// twox_triggered is set.
    /// </summary>
    private void TwoXAnimation(int ball_number) {
        if (twox_triggered) {
            match_panel.Find("Scores/Over/Ball" + ball_number + "/2xText").GetComponent<Text>().text = "+" + twox_run;
            match_panel.Find("Scores/Over/Ball" + ball_number + "/2xText").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Turns the bowler's ability effects on or off. All the work happens before the single yield,
    /// so it takes effect as soon as StartCoroutine is called. The bowler card keeps a negative x
    /// scale, so it stays mirrored while it grows to 0.8 or shrinks back to 0.7.
    /// </summary>
    public IEnumerator animationsBowler(bool show_animation) {
        if (show_animation) {
            bowler.Find("BowlerFootAnimation").gameObject.SetActive(true);
            transform.Find("LightningBoltAnimation").gameObject.SetActive(true);
            match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Bowler").DOScale(new Vector3(-0.8f, 0.8f, 0.8f), 0.2f);
            match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Bowler/SpecialAbility/BowlerCardAnimation").gameObject.SetActive(true);
            match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Bowler/Glow").gameObject.SetActive(true);
        } else {
            bowler.Find("BowlerFootAnimation").gameObject.SetActive(false);
            transform.Find("LightningBoltAnimation").gameObject.SetActive(false);
            match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Bowler").DOScale(new Vector3(-0.7f, 0.7f, 0.7f), 0.2f);
            match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Bowler/SpecialAbility/BowlerCardAnimation").gameObject.SetActive(false);
            match_panel.GetComponent<MatchUIController>().players_panel.Find("Home/Bowler/Glow").gameObject.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Only waits 0.6 s and changes nothing.
    /// </summary>
    private IEnumerator closeLightning() {
        yield return new WaitForSeconds(0.6f);
    }

    /// <summary>
    /// Plays the special-ability sound and shows the batsman's bolt, foot and card effects. It also
    /// flips the shot sprite's x scale sign by hand: 0.25 for RIGHT and -0.25 for anything else.
    /// </summary>
    private IEnumerator batsmanLightning(bool show, string left_right) {
        sa_sounds.Play();
        transform.Find("LightningBoltAnimationBatsman").gameObject.SetActive(true);
        transform.Find("BatsmanFootAnimation").gameObject.SetActive(true);
        transform.Find("BatsmanCardAnimation").gameObject.SetActive(true);

        if (left_right == "RIGHT") {
            transform.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").localScale = new Vector3(0.25f, 0.25f, 0.25f);
        } else {
            transform.Find("Players/Batsman/OnStrikeBatsmanPlayingShot").localScale = new Vector3(-0.25f, 0.25f, 0.25f);
        }

        // After 0.6 s only the bolt is hidden. The foot and card effects stay visible until the
        // next refreshBowler hides them.
        yield return new WaitForSeconds(0.6f);
        transform.Find("LightningBoltAnimationBatsman").gameObject.SetActive(false);
        show_batsman_lightning = false;
    }

    /// <summary>
    /// Tweens to absolute sizes: to 4.5 over 0.5 s, then back to 5 two seconds after the zoom
    /// starts. Any earlier size is not restored.
    /// </summary>
    private IEnumerator zoomIn() {
        matchCamera.DOOrthoSize(4.5f, 0.5f);
        yield return new WaitForSeconds(2f);
        matchCamera.DOOrthoSize(5f, 0.5f);
    }

    /// <summary>
    /// Shows the bolt and the foot effect found under this object's Bowler child for 0.6 s.
    /// animationsBowler, by contrast, finds the foot effect through the bowler field.
    /// </summary>
    private IEnumerator bowlerLightning() {
        sa_sounds.Play();
        transform.Find("LightningBoltAnimation").gameObject.SetActive(true);
        transform.Find("Bowler/BowlerFootAnimation").gameObject.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        transform.Find("LightningBoltAnimation").gameObject.SetActive(false);
        transform.Find("Bowler/BowlerFootAnimation").gameObject.SetActive(false);

        show_bowler_lightning = false;
    }

    /// <summary>
    /// Random.Range with int bounds returns 0, 1 or 2, so sa_1 is chosen about one time in three
    /// and sa_2 otherwise.
    /// </summary>
    private void generateSASound() {
        var sa_sound = UnityEngine.Random.Range(0, 3);

        if (sa_sound == 1) {
            sa_sounds.clip = GameManager.instance.sa_1;
        } else {
            sa_sounds.clip = GameManager.instance.sa_2;
        }
    }

    /// <summary>
    /// Starts every delivery. It picks the special-ability clip, hides the batsman effects, rolls
    /// sector and player, flags the striker's special ability, clears the commentary and starts any
    /// pending lightning. After one frame it moves the ball to its start and the bowler back to the
    /// run-up, and when the bowler arrives it calls CheckBowlerType. An on_strike_batsman of 1
    /// means batsman 1; any other value is treated as batsman 2 when choosing the lightning side.
    /// </summary>
    public IEnumerator refreshBowler(MatchEvent match_event, Match match, int on_strike_batsman = 0) {

        generateSASound();

        transform.Find("LightningBoltAnimationBatsman").gameObject.SetActive(false);
        transform.Find("BatsmanFootAnimation").gameObject.SetActive(false);
        transform.Find("BatsmanCardAnimation").gameObject.SetActive(false);

        // Int bounds exclude 7, so sector is 1..6.
        sector = UnityEngine.Random.Range(1, 7);
        // Uses runs_scored as passed in, before any special-ability rewrite.
        generatePlayerNumber(match_event.runs_scored);

        on_strike_batsman_pa = on_strike_batsman;

        if (on_strike_batsman_pa == 1) {
            match_panel.GetComponent<MatchUIController>().play_area_sa_1 = true;
        } else if (on_strike_batsman_pa == 2) {
            match_panel.GetComponent<MatchUIController>().play_area_sa_2 = true;
        }

        match_panel.Find("Scores/Commentary/Text").GetComponent<Text>().text = "";
        match_panel.Find("Scores/Commentary").GetComponent<CanvasGroup>().DOFade(0f, 0.2f)
            .OnComplete(() => {
            });

        // Only a batting_style of exactly "LHB" gives LEFT; every other value gives RIGHT.
        if (show_batsman_lightning) {
            if (on_strike_batsman == 1) {
                if (match_panel.GetComponent<MatchUIController>().batsman1.batting_style == "LHB") {
                    StartCoroutine(batsmanLightning(true, "LEFT"));
                } else {
                    StartCoroutine(batsmanLightning(true, "RIGHT"));
                }
            } else {
                if (match_panel.GetComponent<MatchUIController>().batsman2.batting_style == "LHB") {
                    StartCoroutine(batsmanLightning(true, "LEFT"));
                } else {
                    StartCoroutine(batsmanLightning(true, "RIGHT"));
                }
            }
        }

        if (show_bowler_lightning) {
            StartCoroutine(zoomIn());
            StartCoroutine(bowlerLightning());
        }

        // Waits one frame before repositioning the ball and bowler.
        yield return null;

        ball_instance.position = ball_start_position.position;

        bowler.GetComponent<SpriteRenderer>().color = AppHelper.hexToColor("ffffff00");

        // The bowler is given the colour "ffffff00" while it moves back over 0.3 s and is restored
        // to "ffffffff" on arrival, after CheckBowlerType has started the delivery.
        bowler.DOMove(bowler_start_position.position, 0.3f).OnComplete(() => {
            //play bowling animation at anchor
            CheckBowlerType(match_event, match);
            bowler.GetComponent<SpriteRenderer>().color = AppHelper.hexToColor("ffffffff");
        });
    }

    /// <summary>
    /// Picks which fielder the ball goes to, weighted by the runs on the ball.
    /// </summary>
    private void generatePlayerNumber(int run_on_ball) {
        float random = 0;
        // Int bounds make this 0..99, which is then stored as a float.
        random = UnityEngine.Random.Range(0, 100);

        // Two or three runs pick an outfielder from 6..10, each with 20%. A dot ball picks 2..5,
        // each with 25%.
        if (run_on_ball > 1 && run_on_ball < 4) {
            if (random < 20) {
                player = 6;
            } else if (random < 40) {
                player = 7;
            } else if (random < 60) {
                player = 8;
            } else if (random < 80) {
                player = 9;
            } else {
                player = 10;
            }
        } else if (run_on_ball == 0) {
            if (random < 25) {
                player = 2;
            } else if (random < 50) {
                player = 3;
            } else if (random < 75) {
                player = 4;
            } else {
                player = 5;
            }
        } else {
            // Everything else, including a single, boundaries and negative values, picks 2..8 with
            // 12% each and 9 or 10 with 8% each. For example, a roll of 85 gives player 9.
            if (random < 12) {
                player = 2;
            } else if (random < 24) {
                player = 3;
            } else if (random < 36) {
                player = 4;
            } else if (random < 48) {
                player = 5;
            } else if (random < 60) {
                player = 6;
            } else if (random < 72) {
                player = 7;
            } else if (random < 84) {
                player = 8;
            } else if (random < 92) {
                player = 9;
            } else {
                player = 10;
            }
        }
    }

    /// <summary>
    /// Builds a two-key gradient from start_color at time 0 to end_color at time 1. Both alpha keys
    /// sit at time 1.0.
    /// </summary>
    public Gradient setBallTrailGradientColor(Color start_color, Color end_color, float start_alpha, float end_alpha) {
        Gradient gradient1 = new Gradient();
        gradient1.SetKeys(
            new GradientColorKey[] { new GradientColorKey(start_color, 0.0f), new GradientColorKey(end_color, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(start_alpha, 1.0f), new GradientAlphaKey(end_alpha, 1.0f) }
        );

        return gradient1;
    }
}
