/*
 * Runs a three-delivery batting mini-game and books each ball into the shared ScoreManager. Public
 * Set and Reset methods open and close timing windows by flipping boolean flags, and OnLeftClick
 * or OnRightClick reads those flags to pick a shot animation with its runs, or a miss.
 * ResetShotTaken then records the ball, updates the header and stars, reports the runs to
 * BallControl and clears the flags for the next delivery. After the third ball, or once the chase
 * total is passed, playStadiumReverse hides the mini-game, returns control to FTUESimulationScript
 * and deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System;

public class BattingControlls : BaseController
{
    public GameObject[] switches;
    public GameObject[] switches2;
    public BallControl bControll;
    public Animator batsmanAnim, bowlerAnim;
    public AudioClip batHit, ballTip, crowdCheer, cameraFlash, bowlerWhoosh, batsmanWhoosh;
    public AudioSource highAud, lowAud;
    public Transform natasha_ftue;
    public Transform header_ui;
    public Transform stadium_zoom_reverse;
    public Transform sum_of_runs;
    public GameObject ray_cast_blocker;
    public ScoreManager score_manager;
    

    /// <summary>
    /// Timing-window flags: each is raised by its public Set method and lowered by its Reset method
    /// or by ResetShotTaken, and a tap scores only while the matching flag is up.
    /// </summary>
    bool offSingle = false;
    bool offHit = false; //Drive, cut
    bool legSingle = false;
    bool legHit = false;
    bool offCover = false;
    bool legCover = false;
    bool legPull = false;
    bool offPull = false;
    /// <summary>
    /// Side of the current delivery: OnRightClick can score only while this is true and OnLeftClick
    /// only while it is false, and a tap on the other side falls into the miss branch.
    /// </summary>
    bool offSide;
    /// <summary>
    /// Set by SetMissTime and cleared by ResetMissHit; while it is true, either tap is booked as a
    /// miss.
    /// </summary>
    bool missHit;
    /// <summary>
    /// Raised only by the miss branches, so one miss locks out further taps on that ball until
    /// ResetShotTaken or ResetMissHit clears it.
    /// </summary>
    bool shotTaken;
    bool ballSide = false;
    /// <summary>
    /// Chooses which branch ResetShotTaken takes; it stays false when no shot condition matched, so
    /// a ball with no tap is booked as a miss.
    /// </summary>
    bool shotSuccess;
    public GameObject Victory;
    public GameObject camObj;
    public GameObject missAnim;
    public Transform retryAnim;
    /// <summary>
    /// Runs for the current ball: 1, 4 or 6 on a hit and 0 on a miss, zeroed again once
    /// ResetShotTaken has booked it.
    /// </summary>
    int shotScore;
    /// <summary>
    /// Indexed with ballsPlayed - 1, so star and shotScoresText each need at least three entries.
    /// </summary>
    public Image[] star;
    public Text[] shotScoresText;
    /// <summary>
    /// Sums only the fours and sixes of this sequence; singles are left out.
    /// </summary>
    int totalShotScore;
    /// <summary>
    /// Balls booked in the current sequence, from 0 to 3; it is incremented before the UI is
    /// indexed with it.
    /// </summary>
    int ballsPlayed;
    bool show_wait_for_it = true;
    [HideInInspector] public int ftue_step_count;
    public bool has_to_hit_boundary;
    public bool missed_the_ball;
    public int tutorial_ball;
    public bool is_ftue = true;
    /// <summary>
    /// Write position in score_manager.interrupt_runs_scored, advanced once per booked ball and set
    /// back to 0 after the third.
    /// </summary>
    int ball_count = 0;
    int retry_counter = 0;

    #region Trackers
    bool tracker_forced_boundary, tracker_natasha_left_tap, tracker_natasha_right_tap;
    bool previous_delivery_was_left;
    int left_ball_counter, right_ball_counter;

    void Start()
    {
        Victory.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Re-arms the mini-game for a new sequence: hides the tutorial overlays, lifts the input
    /// blocker, restarts the bowler animator with a fresh side and zeros the per-sequence tallies.
    /// </summary>
    public void Restart()
    {
        natasha_ftue.Find("NatashaBG/NatashaBatsmanSelection").gameObject.SetActive(false);
        natasha_ftue.Find("NatashaBG/HighLightCard").gameObject.SetActive(false);
        natasha_ftue.Find("NatashaBG/NatashaTap").gameObject.SetActive(false);
        ray_cast_blocker.SetActive(false);
        bowlerAnim.enabled = true;
        bowlerAnim.SetBool("LegBall", setSide());
        shotScore = 0;
        totalShotScore = 0;
        ballsPlayed = 0;
    }

    void ChangeSide()
    {
        ballSide = !ballSide;
        bowlerAnim.SetBool("LegBall", setSide());
    }

    /// <summary>
    /// Tutorial override that forces LegBall true without touching setSide's counters.
    /// </summary>
    public void changeFTUESideToLeft()
    {
        bowlerAnim.SetBool("LegBall", true);
    }
    /// <summary>
    /// Re-enables the bowler animator, which DelayedControl disables, and forces LegBall false.
    /// </summary>
    public void changeFTUESideToRight()
    {
        natasha_ftue.Find("NatashaBG/NatashaTapLeft").gameObject.SetActive(false);
        bowlerAnim.enabled = true;
        bowlerAnim.SetBool("LegBall", false);
    }

    public void stopForBoundary()
    {
        natasha_ftue.Find("NatashaBG/NatashaTapRight").gameObject.SetActive(false);
    }

    public void endFTUEPhaseOne()
    {
        transform.GetComponent<Animator>().StopPlayback();
        StartCoroutine(playStadiumReverse());
        // FTUE_Bowling is kept here, but playStadiumReverse deactivates every entry after its 0.9
        // s wait, so it stays visible only during the zoom.
        foreach (var item in switches2)
        {
            if (item.name != "FTUE_Bowling")
                item.SetActive(false);
        }
    }

    /// <summary>
    /// Exit path of the mini-game, shared by the third ball, a won chase and the tutorial;
    /// is_victory is passed on to continueFromInterrupt.
    /// </summary>
    IEnumerator playStadiumReverse(bool is_victory = false)
    {
        stadium_zoom_reverse.gameObject.SetActive(true);
        // Lets the reverse zoom play for 0.9 s before the overlay is hidden and control is handed
        // back.
        yield return new WaitForSeconds(0.9f);
        transform.GetComponent<Animator>().StopPlayback();
        stadium_zoom_reverse.gameObject.SetActive(false);
        foreach (var item in switches2)
        {
            item.SetActive(false);
        }
        // Incremented on every pass through this exit.
        score_manager.interrupt_number_for_tracker++;
        header_ui.gameObject.SetActive(true);
        natasha_ftue.GetComponent<FTUESimulationScript>().continueFromInterrupt(is_victory);
        ResetStars();
        sum_of_runs.gameObject.SetActive(true);
        sum_of_runs.GetComponent<Animator>().enabled = true;
        yield return null;
        // Deactivating this GameObject stops the coroutines running on it, so it must be the last
        // step, after everything else is restored.
        transform.gameObject.SetActive(false);
    }

    public void loadMainScene()
    {
        // Time.timeScale is global and survives scene loads, so a paused game is set back to
        // normal speed before MainScene is loaded.
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }
        SceneManager.LoadScene("MainScene");
        // The handler is added after LoadScene is requested. Loading completes on a later frame,
        // so it still fires for MainScene. It is bound at most once and removes itself after it
        // has run.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        GameManager.instance.gotoDashboard(false);
    }

    public void OnLeftClick()
    {
        ray_cast_blocker.SetActive(true);

        // The four shot checks are separate ifs, not else-ifs: if more than one window is open,
        // each matching shot triggers its animation and the last one's runs stand; for example,
        // legHit and legPull both open gives 6.
        if (legSingle == true && offSide == false && missHit == false && shotTaken == false)
        {
            bowlerAnim.SetTrigger("LSShotTaken");
            batsmanAnim.SetTrigger("LegSingle");
            legHit = false;
            shotScore = 1;
            PlaySoundBatsmanWhoosh();
            shotSuccess = true;
        }

        if (legHit == true && offSide == false && missHit == false && shotTaken == false)
        {
            bowlerAnim.SetTrigger("LLShotTaken");
            batsmanAnim.SetTrigger("LegDrive");
            legHit = false;
            shotScore = 4;
            PlaySoundBatsmanWhoosh();
            shotSuccess = true;
        }

        if (legCover == true && offSide == false && missHit == false && shotTaken == false)
        {
            bowlerAnim.SetTrigger("LHShotTaken");
            batsmanAnim.SetTrigger("LegCover");
            legCover = false;
            shotScore = 4;
            PlaySoundBatsmanWhoosh();
            shotSuccess = true;
        }

        if (legPull == true && offSide == false && missHit == false && shotTaken == false)
        {
            bowlerAnim.SetTrigger("LPShotTaken");
            batsmanAnim.SetTrigger("LegPull");
            legCover = false;
            shotScore = 6;
            PlaySoundBatsmanWhoosh();
            shotSuccess = true;
        }

        // A tap while missHit is set, or on an off-side delivery, plays the drive for 0 runs and
        // sets shotTaken, so later taps on this ball do nothing.
        if (missHit == true || offSide == true)
        {
            if (shotTaken == false)
            {
                batsmanAnim.SetTrigger("LegDrive");
                shotTaken = true;
                shotScore = 0;
                PlaySoundBatsmanWhoosh();
                shotSuccess = false;
            }
        }
    }

    public void OnRightClick()
    {
        ray_cast_blocker.SetActive(true);

        // Mirror of OnLeftClick for the off side; each shot here also needs offSide to be true.
        if (offHit == true && missHit == false && shotTaken == false && offSide == true)
        {
            bowlerAnim.SetTrigger("RLShotTaken");
            batsmanAnim.SetTrigger("OffDrive");
            offHit = false;
            shotScore = 4;
            PlaySoundBatsmanWhoosh();
            shotSuccess = true;
        }

        if (offCover == true && missHit == false && shotTaken == false && offSide == true)
        {
            bowlerAnim.SetTrigger("RHShotTaken");
            batsmanAnim.SetTrigger("OffCover");
            offCover = false;
            shotScore = 4;
            PlaySoundBatsmanWhoosh();
            shotSuccess = true;
        }

        if (offPull == true && missHit == false && shotTaken == false && offSide == true)
        {
            bowlerAnim.SetTrigger("RPShotTaken");
            batsmanAnim.SetTrigger("OffPull");
            offCover = false;
            shotScore = 6;
            PlaySoundBatsmanWhoosh();
            shotSuccess = true;
        }

        if (missHit == true || offSide == false)
        {
            if (shotTaken == false)
            {
                batsmanAnim.SetTrigger("OffDrive");
                shotTaken = true;
                PlaySoundBatsmanWhoosh();
                shotSuccess = false;
                shotScore = 0;
            }
        }
    }

    void addScoreToUI(int run_on_that_ball = 0)
    {
        // Applies one ball of the chase to the score manager: it refreshes the batting and bowling
        // records, counts the ball against the bowler, calls handleRunsOnBall, then adds the runs
        // and uses up one ball.
        score_manager.ball_of_second_innings++;
        score_manager.on_strike_batting_record = score_manager.match_data.match.getOnstrikeBatsmanBattingRecord();
        score_manager.off_strike_batting_record = score_manager.match_data.match.getOffstrikeBatsmanBattingRecord();
        score_manager.bowling_record = score_manager.match_data.match.getCurrentlyBowlingPlayersMatchBowlingRecords();
        score_manager.run_on_current_ball = run_on_that_ball;
        score_manager.bowling_record.balls_bowled++;
        score_manager.handleRunsOnBall();
        score_manager.second_innings_current_runs += run_on_that_ball;
        score_manager.balls_remainning--;
        // The chase is won only by passing first_innings_total, not by equalling it, and a win
        // ends the mini-game at once through playStadiumReverse(true).
        if (score_manager.second_innings_current_runs > score_manager.first_innings_total)
        {
            score_manager.is_second_innings_over = true;
            header_ui.Find("CurrentScoreBoard/Text").GetComponent<Text>().text = score_manager.second_innings_current_runs + "/" + score_manager.second_innings_wickets;
            header_ui.Find("ScoreBoardMisc/NeedRuns").GetComponent<Text>().text = "0";
            header_ui.Find("ScoreBoardMisc/BallsRemaining").GetComponent<Text>().text = score_manager.balls_remainning + "";
            StartCoroutine(playStadiumReverse(true));
        }
        else
        {
            header_ui.Find("CurrentScoreBoard/Text").GetComponent<Text>().text = score_manager.second_innings_current_runs + "/" + score_manager.second_innings_wickets;
            // Runs still needed to win: with a total of 160 and 155 scored it shows 6, and with
            // 160 scored it shows 1.
            header_ui.Find("ScoreBoardMisc/NeedRuns").GetComponent<Text>().text = (score_manager.first_innings_total - score_manager.second_innings_current_runs + 1)+ "";
            header_ui.Find("ScoreBoardMisc/BallsRemaining").GetComponent<Text>().text = score_manager.balls_remainning + "";
        }
    }

    void LightStar()
    {
        // Must run after ballsPlayed is incremented, so that ball 1 lights star[0].
        star[ballsPlayed-1].color = new Color(1, 1, 1, 1f);
    }

    void ResetStars()
    {
        foreach (var item in star)
        {
            item.color = new Color(1, 1, 1, 0.36f);
        }
        foreach (var item in shotScoresText)
        {
            item.text = "";
        }
    }

    public void ResetShotTaken()
    {
        // Books the current delivery, then clears every flag for the next one.
        score_manager.interrupt_total += shotScore;
        if(ballsPlayed == 3)
        {
            transform.GetComponent<Animator>().SetTrigger("BowlingIdle");
        }
        natasha_ftue.Find("NatashaBG/HighLightCard").gameObject.SetActive(false);
        ray_cast_blocker.SetActive(false);
        // Incremented first so that LightStar and shotScoresText can index with ballsPlayed - 1.
        ballsPlayed++;
        addScoreToUI(shotScore);
        score_manager.interrupt_runs_scored[ball_count] = shotScore;

        if (shotSuccess == true)
        {
            // Post-increment: writes the same slot that was just filled above, then moves
            // ball_count on to the next ball.
            score_manager.interrupt_runs_scored[ball_count++] = shotScore;
            // Shows the sum of every slot in interrupt_runs_scored; for example, slots holding 4,
            // 6 and 0 display +10.
            sum_of_runs.Find("Text").GetComponent<Text>().text = "+" + score_manager.interrupt_runs_scored.Sum();
            if (shotScore >= 4)
            {
                totalShotScore = totalShotScore + shotScore;
            }
            shotScoresText[ballsPlayed-1].text = shotScore + "";
            shotSuccess = false;
            // Only boundaries light a star, while every scoring shot is reported to BallControl.
            if (shotScore == 6)
            {
                LightStar();
                bControll.AddShotScore(6);
            }
            else if (shotScore == 4)
            {
                bControll.AddShotScore(4);
                LightStar();
            }
            else if (shotScore == 2)
            {
                bControll.AddShotScore(2);
            }
            else if (shotScore == 1)
            {
                bControll.AddShotScore(1);
            }
            shotScore = 0;
        }
        else
        {
            // A miss books 0 runs, shows the miss animation and freezes this object's animator by
            // setting its speed to 0.
            score_manager.interrupt_runs_scored[ball_count++] = 0;
            shotScoresText[ballsPlayed-1].text = shotScore + "";
            bControll.AddShotScore(0);
            missAnim.SetActive(true);
            transform.GetComponent<Animator>().speed = 0;
            shotScore = 0;
        }
        

        shotTaken = false;
        offCover = false;
        offPull = false;
        offHit = false;
        legHit = false;
        legCover = false;
        legPull = false;
        offSide = false;
        offSingle = false;
        legSingle = false;
        // After the third ball the exit runs on timers: DelayedControl stops the bowler after 1 s,
        // then restarHeaderUIUpdate starts playStadiumReverse 2 s later.
        if(ballsPlayed == 3)
        {
            transform.GetComponent<Animator>().SetTrigger("BowlingIdle");
            ball_count = 0;
            Invoke("DelayedControl", 1);
        }
    }

    public void DelayedControl()
    {
        bowlerAnim.enabled = false;
        Invoke("restarHeaderUIUpdate", 2);
    }

    void restarHeaderUIUpdate()
    {
        StartCoroutine(playStadiumReverse());
    }

    void RestartBattingSim()
    {
        score_manager.interrupt_number_for_tracker++;
        bControll.Restart();
        ResetStars();
        foreach (var item in switches)
        {
            item.SetActive(true);
        }
        sum_of_runs.gameObject.SetActive(true);
        sum_of_runs.GetComponent<Animator>().enabled = true;
        StartCoroutine(playStadiumReverse());

    }

    public void SetOffSide()
    {
        offSide = true;
    }

    public void SetLegSide()
    {
        offSide = false;
    }

    public void SetMissTime()
    {
        missHit = true;
    }

    /// <summary>
    /// Reopens tapping after a miss; on the third ball it also freezes this object's animator.
    /// </summary>
    public void ResetMissHit()
    {
        if(ballsPlayed == 3)
        {
            transform.GetComponent<Animator>().speed = 0;
        }
        missHit = false;
        shotTaken = false;
    }

    public void SetOffSingle()
    {
        offSingle = true;
    }

    public void SetOffHit()
    {
        offHit = true;
    }

    public void SetOffCoverHit()
    {
        offCover = true;
    }

    public void SetOffPullHit()
    {
        offPull = true;
    }

    public void SetLegSingle()
    {
        legSingle = true;
    }

    public void SetLegHit()
    {
        legHit = true;
    }

    public void SetLegPull()
    {
        legPull = true;
    }

    public void SetLegCoverHit()
    {
        legCover = true;
    }

    public void ResetOffSingle()
    {
        offSingle = false;
    }

    public void ResetOffHit()
    {
        offHit = false;
    }

    public void ResetOffPull()
    {
        offPull = false;
    }

    public void ResetOffCoverHit()
    {
        offCover = false;
    }

    public void ResetLegSingle()
    {
        legSingle = false;
    }

    public void ResetLegHit()
    {
        legHit = false;
    }

    public void ResetLegPull()
    {
        legPull = false;
    }

    public void ResetLegCoverHit()
    {
        legCover = false;
    }

    public void ResetSides()
    {
        offSide = false;
    }

    public void PlaySoundBallTap()
    {
        lowAud.PlayOneShot(ballTip);
    }

    public void PlaySoundBatHit()
    {
        highAud.PlayOneShot(batHit);
    }

    public void PlaySoundBowlerWhoosh()
    {
        lowAud.PlayOneShot(bowlerWhoosh);
    }

    public void PlaySoundBatsmanWhoosh()
    {
        lowAud.PlayOneShot(batsmanWhoosh);
    }

    public void PlaySoundCrowdCheer()
    {
        highAud.PlayOneShot(crowdCheer);
    }

    public void PlaySoundCameraFlashes()
    {
        lowAud.PlayOneShot(cameraFlash);
    }

    public void ScreenShake()
    {
        camObj.GetComponent<Animator>().SetTrigger("Shake");
    }

    public void ScreenShakeBig()
    {
        camObj.GetComponent<Animator>().SetTrigger("BigShake");
    }

    public void showNatashaLeft()
    {
        // Opens only the left button: the shared blocker is lifted and the right button is
        // blocked.
        ray_cast_blocker.SetActive(false);
        ray_cast_blocker.transform.parent.Find("Buttons/RightBlocker").gameObject.SetActive(true);
        ray_cast_blocker.transform.parent.Find("Buttons/LeftBlocker").gameObject.SetActive(false);
        natasha_ftue.Find("NatashaBG/waitForIt").gameObject.SetActive(false);
        // The tutorial prompt appears only at step 0 of the stored tutorial progress and not
        // during the boundary step; the bowler animator is frozen by setting its speed to 0.
        if (is_ftue && !has_to_hit_boundary && PlayerPrefs.GetInt("ftue_step_number", 0) == 0)
        {
            bowlerAnim.speed = 0;
            tracker_natasha_left_tap = true;
            natasha_ftue.GetComponent<FTUESimulationScript>().onLeftTapNatasha("You have to hit left arrow now!", () =>
            {
                // The callback given to onLeftTapNatasha lifts the right blocker as well.
                ray_cast_blocker.transform.parent.Find("Buttons/RightBlocker").gameObject.SetActive(false);
            });
        }
    }

    public void showWaitForIt()
    {
        // Blocks all taps while the wait overlay is shown.
        if (show_wait_for_it)
        {
            ray_cast_blocker.SetActive(true);
            natasha_ftue.Find("NatashaBG/waitForIt").gameObject.SetActive(true);
        }
        if (retry_counter == 2)
        {
            ray_cast_blocker.SetActive(true);
        }
    }

    public void showNatashaRight()
    {
        ray_cast_blocker.SetActive(false);
        ray_cast_blocker.transform.parent.Find("Buttons/LeftBlocker").gameObject.SetActive(true);
        ray_cast_blocker.transform.parent.Find("Buttons/RightBlocker").gameObject.SetActive(false);
        natasha_ftue.Find("NatashaBG/waitForIt").gameObject.SetActive(false);
    }

    public void ftueBatsmanHasToHitBoundary()
    {
    }

    /// <summary>
    /// Picks the next delivery side, where true means LegBall: a coin flip on the parity of a
    /// random number from 0 to 99, then capped by per-side counters.
    /// </summary>
    private bool setSide()
    {
        var result = previous_delivery_was_left;
        var _ = new System.Random();
        if (_.Next(0, 100) % 2 == 0)
        {
            result = false;
        }
        else
        {
            result = true;
        }
        // The counters are cumulative, not streaks, because a draw for the opposite side does not
        // reset them.
        if (result)
            left_ball_counter++;
        else
            right_ball_counter++;

        // The third draw for a side is overturned and that side's counter restarts; for example,
        // draws true, false, true, true return false on the last call, and the forced side is not
        // counted.
        if (left_ball_counter == 3)
        {
            left_ball_counter = 0;
            result = false;
        }
        if (right_ball_counter == 3)
        {
            right_ball_counter = 0;
            result = true;
        }
        return result;
    }
}
