/*
 * Runs an automatic batting display: three seconds after Start, PlayShot fires every 2 s and picks
 * a random shot index, and the ShootBall coroutine moves the ball toward the matching target, adds
 * the matching runs and records the result. AddScore repeats every 0.15 s, moving the shown score
 * toward the real total and refreshing the texts unless is_ftue is set. When ballsPlayed reaches
 * 30, 60 or 90, all invokes are cancelled until PlayInterruptButton sets doInt, a zoom plays and
 * bControll takes over. Restart re-arms PlayShot, and AddShotScore re-arms AddScore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class BallControl : MonoBehaviour
{
    #region Serialize Fields
    public Transform[] setPositions;
    public int[] scoredRuns;
    public GameObject ball,stadiumZoom;
    public float height;

    public BattingControlls bControll;
    public GameObject shotAnim4, shotAnim6, outAnim;
    public GameObject[] interruptObjs,offObjs;
    public Text teamScore,interTeamScore, currentOversText,interOvers;
    public Text[] lastScoresText;
    public bool is_ftue = true;
    #endregion

    #region Private Variables
    /// <summary>
    /// Holds the six latest results: 7 marks an empty slot shown blank, -1 a wicket shown as W, and
    /// any other value is runs.
    /// </summary>
    private int[] lastScores = { 7, 7, 7, 7, 7, 7 };
    Vector3 startPos, targetPos;
    int curScore, wickets, totalBalls, ballsPlayed, totalScore,displayScore;
    bool doInt;

    #endregion

    #region MonoBehaviour Callbacks
    public GameObject IntObj;
    void Start()
    {
        totalScore = 0;
        ballsPlayed = 0;
        startPos = ball.transform.position;
        InvokeRepeating("PlayShot", 3, 2f);
        InvokeRepeating("AddScore", 3, 0.15f);
    }
    void AddScore()
    {
        // The shown score climbs by one per tick, so a four shows over four ticks (0.6 s).
        if(displayScore < totalScore)
        {
            displayScore += 1;
        }
        if (!is_ftue)
        {
            for(int i = 0; i < 6;i++)
            {
                if (lastScores[i] == 7)
                    lastScoresText[i].text = " ";
                else if (lastScores[i] == -1)
                    lastScoresText[i].text ="W ";
                else
                    lastScoresText[i].text = lastScores[i].ToString();
            }
            // Shows complete overs and the balls into the next one; totalBalls 14 gives "OVERS:
            // 2.2".
            currentOversText.text = "OVERS: " + totalBalls / 6 + "." + ((totalBalls - (6 * (totalBalls / 6))));
            teamScore.text = displayScore.ToString() + "/" + wickets.ToString();
        }
    }
    public void Restart()
    {
        InvokeRepeating("PlayShot", 3, 2f);
    }
    public void PlayInterruptButton()
    {
        IntObj.SetActive(false);
        doInt = true;
    }
    #endregion
    void Update()
    {
    }
    public void PlayShot()
    {
        // shotCode indexes both setPositions and scoredRuns, so the two arrays must have matching
        // length and order.
        int shotCode = Random.Range(0, setPositions.Length);
        StartCoroutine(ShootBall(shotCode));
    }

    IEnumerator ShootBall(int shotCode)
    {
        WaitForSeconds wfs = new WaitForSeconds(0.02f);
        ballsPlayed++;
        targetPos = setPositions[shotCode].position;
        curScore = scoredRuns[shotCode];
        if (ballsPlayed == 0 || ballsPlayed == 30 || ballsPlayed == 60 || ballsPlayed == 90)
        {
            Debug.Log("Zoom :" + doInt.ToString());
            IntObj.SetActive(true);
            // CancelInvoke stops PlayShot and AddScore; the loop polls doInt every 0.5 s, and
            // clearing it afterward makes the next pause wait again.
            CancelInvoke();
            while (!doInt)
                yield return new WaitForSeconds(0.5f);
            doInt = false;
            foreach (GameObject obj in offObjs)
                obj.SetActive(false);
            stadiumZoom.SetActive(true);
            stadiumZoom.GetComponent<Animator>().SetTrigger("StartZoom");
            yield return new WaitForSeconds(1f);
            bControll.Restart();
            stadiumZoom.SetActive(false);
            foreach (GameObject obj in interruptObjs)
                obj.SetActive(true);

            // Cancels invokes again and stops coroutines on this component, so shots resume only
            // after Restart is called.
            CancelInvoke();
            StopAllCoroutines();
        }
        int cnt = 10;
        Vector3 dirVec = targetPos - startPos;
        // Code 7 adds no runs; any other code adds its own value.
        totalScore += (curScore < 7) ? curScore : 0;
        // About two balls in three run along the ground, unless the code is 6 or 7; those always
        // take the arc path.
        if (Random.Range(0, 3) != 2 && curScore != 6 && curScore != 7)
        {
            // cnt counts down from 10 to 0, giving 11 steps of dirVec * 0.1 spaced 0.02 s apart.
            while (cnt >= 0)
            {
                ball.transform.position = ball.transform.position + dirVec * 0.1f;

                cnt--;
                yield return wfs;

            }
        }
        else
        {

            // Lift per step is h * 0.1 and h drops by height / 10 each step; with height 10 the
            // lifts are 1.0, 0.9 … 0, adding 5.5 in total.
            float factor = height / 10f;
            float h = height;
            while (cnt >= 0)
            {
                ball.transform.position = new Vector3(ball.transform.position.x + dirVec.x * 0.1f, ball.transform.position.y + dirVec.y * 0.1f + h * 0.1f, ball.transform.position.z + dirVec.z * 0.1f);

                cnt--;
                h -= factor;
                yield return wfs;

            }

        }
        Debug.Log(shotCode);
        if (curScore == 4)
            shotAnim4.SetActive(true);
        else if (curScore == 6)
            shotAnim6.SetActive(true);
        // The first six balls fill the slots in order; after that the window shifts left and the
        // newest result goes in slot 5.
        if (totalBalls < 6)
            lastScores[totalBalls] = (curScore < 7) ? curScore : 0;
        else
            AddScoreToLast((curScore < 7) ? curScore : 0);
        // Code 7 takes a wicket one time in three. After six balls, W replaces the 0
        // already recorded in the last slot.
        if (curScore == 7 && Random.Range(0, 3) == 0)
        {

            outAnim.SetActive(true);
            wickets += 1;
            if (totalBalls < 6)
                lastScores[totalBalls] = -1;
            else
                lastScores[5] = -1;
        }
        // totalBalls is counted after recording, so above it still indexed this ball's slot.
        totalBalls++;
        yield return new WaitForSeconds(0.5f);
        ball.SetActive(false);
        // The ball goes back to startPos half a second after landing, ready for the next shot.
        ball.transform.position = startPos;
        ball.SetActive(true);


    }
    /// <summary>
    /// Drops the oldest result and writes sc into the last slot.
    /// </summary>
    private void AddScoreToLast(int sc)
    {
        for (int i = 0; i < 5; i++)
            lastScores[i] = lastScores[i + 1];
        lastScores[5] = sc;
    }
    /// <summary>
    /// Records a score from outside, counts it as a ball and re-arms the score display that the
    /// pause cancelled.
    /// </summary>
    public void AddShotScore(int score)
    {
        totalBalls++;
        totalScore += score;
        AddScoreToLast(score);
        InvokeRepeating("AddScore", 3, 0.15f);
    }
}
