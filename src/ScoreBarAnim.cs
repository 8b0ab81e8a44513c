/*
 * Animates a first-innings summary: per-over bars grow one after another from zero width, while a
 * counter ticks the shown score toward the running total and an over label advances. Start fills
 * in team names and logos and starts the tick timer, StartBarAnim launches the bars, and both the
 * last bar and the skip button fire the Animator's "BarEnd" trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ScoreBarAnim : BaseController
{
	public RectTransform[] bars;
	public Transform ftue_panel;
	public Transform header_ui;
	public ScoreManager score_manager;
	public int[] runs;
	public int[] wickets;
	bool display_20;
	public Text scoreText;
	public Text overs;
	public Transform skip_button;
	int totalScore;
	int curScore;
	int wicket;
	
	// Use this for initialization
	void Start ()
	{
		transform.Find("BowlingPanel/YourTeam").GetComponent<Text>().text = score_manager.match_data.match.home_team_name;
		transform.Find("BowlingPanel/OppTeam").GetComponent<Text>().text = score_manager.match_data.match.away_team_name;
		transform.Find("BowlingPanel/YourMask/YourImage").GetComponent<Image>().sprite = score_manager.assignLogoAccordingToID(score_manager.match_data.match.home_team_id);
		transform.Find("BowlingPanel/OppMask/OppImage").GetComponent<Image>().sprite = score_manager.assignLogoAccordingToID(score_manager.match_data.match.away_team_id);

        runs = new int[20];

        // The fresh array is replaced by score_manager's per-over runs, and BarAnim indexes this
        // up to bars.Length.
        runs = score_manager.first_innings_runs_by_over;

        foreach (RectTransform s in bars)
		{
			s.localScale = new Vector3(0, s.localScale.y, s.localScale.z);
		}

		InvokeRepeating("UpdateScore",3f,0.05f);

        skip_button.GetComponent<Button>().onClick.RemoveAllListeners();
        skip_button.GetComponent<Button>().onClick.AddListener(delegate {
            GetComponent<Animator>().SetTrigger("BarEnd");
        });
    }

	int over = -1;

	public float frameRate = 20f;  // Frame rate at which bar should be incremented in a second
	public float duration = 0.08f; // Duration of bar's increment

	/// <summary>
	/// Raises the shown score by one run per call until it reaches totalScore, which grows bar by
	/// bar.
	/// </summary>
	void UpdateScore()
	{
		if(curScore < totalScore)
		{
			curScore++;
		}
		scoreText.text =  curScore.ToString() + "/" + wicket;
	}

	public void StartBarAnim()
	{
		StartCoroutine(BarAnim());		
	}

	public IEnumerator BarAnim()
	{
		for (int i = 0; i < bars.Length; i++)
		{
			StartCoroutine(BarAnimation(runs[i], i));

			yield return new WaitForSeconds(duration + 0.25f);
		}
	}

	IEnumerator BarAnimation(int run, int bar)
	{
		float curRun = (float)run/6f;
		float frame = (1f / frameRate);
		// Gives the number of scaling steps: with the defaults 20 × 0.08 = 1.6, so the loop runs
		// twice; run 12 gives curRun 2 and modScale 1.25.
		float maxCount = frameRate * duration;
		float count = 0;
		float modScale = curRun / maxCount; 

        wicket += score_manager.first_innings_wickets_by_over[bar];

        WaitForSeconds wfs = new WaitForSeconds(frame);

        totalScore += run;

		while (count < maxCount)
		{
			bars[bar].localScale = new Vector3(bars[bar].localScale.x + modScale, bars[bar].localScale.y, bars[bar].localScale.z);

			// over starts at -1, so the first bar's first step makes it 0.
			if(count == 0)
			{
				over++;
			}

			count = count + 1;
			overs.text = over_text((int)count, over);
			yield return wfs;
		}
		if(bar == bars.Length-1)
			GetComponent<Animator>().SetTrigger("BarEnd");
	}

	/// <summary>
	/// Maps a step count to a ball digit in groups of four (0–3 is .0 and 20–22 is .5); reaching .5
	/// in over 19 sets display_20, after which every call returns "20.0".
	/// </summary>
	string over_text(int count, int over)
	{
		string value = over + ".0";

		if(count >= 0 && count <= 3)
		{
			value = over + ".0";
		}
		else if(count >= 4 && count <= 7)
		{
			value = over + ".1";
		}
		else if(count >= 8 && count <= 11)
		{
			value = over + ".2";
		}
		else if(count >= 12 && count <= 15)
		{
			value = over + ".3";
		}
		else if(count >= 16 && count <= 19)
		{
			value = over + ".4";
		}
		else if(count >= 20 && count <= 22)
		{
			value = over + ".5";
			if(over == 19)
				display_20 = true;
		}
		if(display_20)
		{
			value = 20 + ".0";
		}
		return value;
	}


	public void LoadScene()
	{
		SceneManager.LoadScene("InterruptScene");
	}

	public void StopAnimation()
	{
		GetComponent<Animator>().enabled = false;
		header_ui.gameObject.SetActive(true);
        score_manager.secondInningsData();
        ftue_panel.GetComponent<FTUESimulationScript>().startMatchThreeBattingSim();
    }

    public void updateWicket()
    {
        // Stops the ticking counter and shows the final first-innings total and wickets directly.
        CancelInvoke("UpdateScore");
        scoreText.text = score_manager.first_innings_total_runs.ToString() + "/" + score_manager.first_innings_wickets;
    }
}
