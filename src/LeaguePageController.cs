/*
 * Shows the player's league table and, when data is present, the orange and purple cap holders.
 * OnEnable hides the rows and the cap panel, then StartLeaguePage runs at once on the dashboard or
 * after a 0.8 s wait. It reads the is_ftue flag and chains two requests, league data first and cap
 * data second, and the loader stays up across both. Only after both succeed does renderLeaguePage
 * fill the reused row children, show the cap panel when both cap players have ids, and, in the
 * first-time flow, show a tutorial whose dismissal unblocks app and map actions.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Parsed by JsonUtility. In renderOrangePurpleCap the orange fields fill the Batsman panel with
/// runs and the purple fields fill the Bowler panel with wickets.
/// </summary>
[Serializable]
public class OrangePurpleCapData : _ResponseDataModel{
	public PlayerData orange_cap_player_data;
	public PlayerData purple_cap_player_data;
	public PlayerMatchStatistics orange_cap_stats_data;
	public PlayerMatchStatistics purple_cap_stats_data;

	public static OrangePurpleCapData createFromJSON(string json_string){
		OrangePurpleCapData orange_purple_cap_data = JsonUtility.FromJson<OrangePurpleCapData>(json_string);
		return orange_purple_cap_data;
	}
}

public class LeaguePageController : BaseController {
	[HideInInspector]
	public LeagueData league_data;
	[HideInInspector]
	public OrangePurpleCapData orange_purple_cap_data;

	public Transform league_rows_container;
	public Transform orange_purple_cap;

	[Space(20f)]
	public Sprite user_league_row;

	/// <summary>
	/// Keyed by row Transform. Each entry holds the row's sprite as it was before this controller
	/// first rendered that row, so a row that once showed the user's sprite can be put back when it
	/// later shows another team.
	/// </summary>
	private Dictionary<Transform, Sprite> default_row_sprites = new Dictionary<Transform, Sprite>();

	/// <summary>
	/// Overwritten from the bundle in StartLeaguePage, so a value set in the Inspector does not
	/// survive the start of the page.
	/// </summary>
	public bool is_ftue = false;

	void OnEnable () {
		firebaseSetScreen("league", "LEAGUE");
		GameManager.instance.setHeaderName("LEAGUE PAGE");
		transform.GetComponent<Animator>().enabled = false;
		transform.Find("Header").GetComponent<RectTransform>().position = new Vector2(0, 200f);
		transform.Find("LeagueRowsPanel").GetComponent<CanvasGroup>().alpha = 0f;
		orange_purple_cap.gameObject.SetActive(false);
		// On the dashboard the delay is skipped, and because only waitForTopHUDAnim enables the
		// Animator, the Animator stays disabled in that case.
		if (GameManager.instance.is_on_dashboard)
		{
			StartLeaguePage();
		}
		else
		{
			StartCoroutine(waitForTopHUDAnim(delegate ()
			{
				StartLeaguePage();
			}));
		}
	}

	IEnumerator waitForTopHUDAnim(Action callback)
	{
		yield return new WaitForSeconds(0.8f);
		transform.GetComponent<Animator>().enabled = true;
		callback();
	}

	public void StartLeaguePage()
	{
		// Falls back to false when no bundle was passed.
		is_ftue = bundle != null ? bundle.getBool("is_ftue") : false;
		StartCoroutine(renderLeagueData());
	}

	IEnumerator renderLeagueData()
	{
		// The loader started here is stopped either on an error in one of the two requests or when
		// the cap request succeeds in getOrangePurpleCapData.
		GameManager.instance.startLoader();
		WWW www = new WWW(ApiHelper.getLeagueData(),null,ApiHelper.getHeader());
		yield return www;
		if (www.error != null) {
			GameManager.instance.showToast("Cannot go inside the League, please check Internet connection");
			GameManager.instance.stopLoader ();
		} else {
			Debug.Log(www.text);

			league_data = LeagueData.createFromJSON (www.text);

            processServerResponse(league_data);

			// The loader keeps running while the second request is made. If the cap request fails,
			// nothing is rendered, even though league_data is already set, and LeagueRowsPanel
			// stays at alpha 0.
			StartCoroutine(getOrangePurpleCapData());
		}
	}

	IEnumerator getOrangePurpleCapData(){
		WWW www = new WWW(ApiHelper.getOrangeAndPurpleCap(),null,ApiHelper.getHeader());
		yield return www;
		if (www.error != null) {
			GameManager.instance.showToast("Cannot go inside the League, please check Internet connection");
			GameManager.instance.stopLoader ();
		} else {
			Debug.Log(www.text);
			GameManager.instance.stopLoader ();
			StartCoroutine(GameManager.instance.faderIn(transform.Find("LeagueRowsPanel"),0.4f, 1f));
			orange_purple_cap_data = OrangePurpleCapData.createFromJSON (www.text);
			renderLeaguePage ();
		}
	}

	void renderLeaguePage(){
		// When the user has not joined a league, the header and rows are hidden and EmptyText
		// shows the server's reason. The rows are still filled below, into the hidden panel.
		if (!league_data.league_joined_yet) {
			transform.Find("Header").gameObject.SetActive(false);
			transform.Find("LeagueRowsPanel").gameObject.SetActive(false);
			transform.Find("EmptyText").gameObject.SetActive(true);
			transform.Find("EmptyText").GetComponent<Text>().text = league_data.league_not_joined_reason;
		} else {
			transform.Find("Header").gameObject.SetActive(true);
			transform.Find("LeagueRowsPanel").gameObject.SetActive(true);
			transform.Find("EmptyText").gameObject.SetActive(false);
		}

		renderLeagueRows ();

		// The cap panel is shown only when both cap players have non-null, non-empty ids;
		// otherwise it stays hidden as set in OnEnable.
		if (orange_purple_cap_data.orange_cap_player_data.id != null && orange_purple_cap_data.purple_cap_player_data.id != null
			&& orange_purple_cap_data.orange_cap_player_data.id != "" && orange_purple_cap_data.purple_cap_player_data.id != "") {
			renderOrangePurpleCap ();
		}
		// The message uses the number of rows received, for example "consists of 8 teams" for 8
		// rows.
		if (is_ftue) {
			TutorialData x = new TutorialData ();
			x.message = "Your league consists of " + league_data.league_rows_data.Count + " teams. You play against all teams twice in a season. Win the league to progress to higher division. All the best";
			x.type = "natasha";
			// Dismissing the tutorial marks step 2, clears the user's league-join flag and
			// unblocks app and map actions. It also clears is_ftue, though StartLeaguePage reads
			// that flag again from the bundle.
			x.onClickListener = delegate() {
				GameManager.instance.markCurrentFtueStep (2);
				GameManager.instance.current_user_data.show_league_join_ftue = false;
				is_ftue = false;
				GameManager.instance.blockAppActions(false);
				GameManager.instance.blockMapActions (false);
			};
			GameManager.instance.renderTutorial (x);
		}
	}

	void renderLeagueRows(){

		// counter pairs each data row with the child at the same index. Data beyond childCount is
		// skipped, so 10 rows with 8 children renders only the first 8, and children past the data
		// count keep whatever state they had. The layout is rebuilt at once so newly activated
		// rows are placed in the same frame.
		int counter = 0;
		foreach (LeagueRowData league_row_data in league_data.league_rows_data) {
			if (counter < league_rows_container.childCount) {
				renderLeagueRow (league_rows_container.GetChild (counter), league_row_data);
			}
			counter++;
		}
		LayoutRebuilder.ForceRebuildLayoutImmediate (league_rows_container.GetComponent<RectTransform>());
	}

	void renderLeagueRow(Transform row_panel,LeagueRowData row_data){
		row_panel.gameObject.SetActive (true);
		// The sprite is cached on the first render, before the user sprite can replace it, so the
		// else branch below always has an original sprite to restore.
		if (!default_row_sprites.ContainsKey (row_panel)) {
			default_row_sprites [row_panel] = row_panel.GetComponent<Image> ().sprite;
		}
		// Rows are reused on each render, so old listeners are removed to make a click open only
		// the profile of the team now shown.
		row_panel.GetComponent<Button> ().onClick.RemoveAllListeners ();
		row_panel.GetComponent<Button>().onClick.AddListener(delegate() {
			GameManager.instance.gotoProfilePage(row_data.team);
		});
		row_panel.Find("Pos").GetComponent<Text>().text = row_data.position == null ? "" : "" + row_data.position;
		row_panel.Find("TeamName").GetComponent<Text>().text = row_data.team_name == null ? "" : "" + row_data.team_name;
		row_panel.Find("Mp").GetComponent<Text>().text = "" + row_data.matches_played;
		row_panel.Find("Wins").GetComponent<Text>().text = "" + row_data.wins;
		row_panel.Find("Ties").GetComponent<Text>().text = "" + row_data.ties;
		row_panel.Find("Losses").GetComponent<Text>().text = "" + row_data.loss;
		row_panel.Find("Points").GetComponent<Text>().text = "" + row_data.points;
		// Net run rate with two decimals: 1.5 shows as "1.50" and -0.237 as "-0.24".
		row_panel.Find("Nrr").GetComponent<Text>().text = (row_data.run_rate).ToString("0.00") == null ? "" : (row_data.run_rate).ToString("0.00");

		// The user's own row gets a special sprite and dark text. Every other row gets white text
		// and the sprite it had before it was first rendered.
		if (row_data.team == GameManager.instance.current_user_data.team_id) {
			row_panel.GetComponent<Image> ().sprite = user_league_row;
			row_panel.GetComponent<Image>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Pos").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
			row_panel.Find("TeamName").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
			row_panel.Find("Mp").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
			row_panel.Find("Wins").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
			row_panel.Find("Ties").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
			row_panel.Find("Losses").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
			row_panel.Find("Points").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
			row_panel.Find("Nrr").GetComponent<Text>().color=GameManager.instance.hexToColor("#410000");
		} else {
			row_panel.GetComponent<Image> ().sprite = default_row_sprites [row_panel];
			row_panel.GetComponent<Image>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Pos").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("TeamName").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Mp").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Wins").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Ties").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Losses").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Points").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
			row_panel.Find("Nrr").GetComponent<Text>().color=GameManager.instance.hexToColor("#FFFFFF");
		}
	}

	/// <summary>
	/// Fills the batsman and bowler panels. Player names are shown in upper case, and the bust
	/// images come from GameManager by each player's image_id.
	/// </summary>
	void renderOrangePurpleCap(){
		orange_purple_cap.gameObject.SetActive (true);

		orange_purple_cap.Find("Batsman/PlayerName").GetComponent<Text>().text = orange_purple_cap_data.orange_cap_player_data.name.ToUpper();
		orange_purple_cap.Find("Bowler/PlayerName").GetComponent<Text> ().text = orange_purple_cap_data.purple_cap_player_data.name.ToUpper();
		orange_purple_cap.Find ("Batsman/Matches").GetComponent<Text> ().text = "MATCHES: " + orange_purple_cap_data.orange_cap_stats_data.matches;
		orange_purple_cap.Find ("Bowler/Matches").GetComponent<Text> ().text = "MATCHES: " + orange_purple_cap_data.purple_cap_stats_data.matches;
		orange_purple_cap.Find ("Batsman/Runs").GetComponent<Text> ().text = "" + orange_purple_cap_data.orange_cap_stats_data.runs_scored + " RUNS";
		orange_purple_cap.Find ("Bowler/Wickets").GetComponent<Text> ().text = "" + orange_purple_cap_data.purple_cap_stats_data.wickets + " WICKETS";
		orange_purple_cap.Find("Batsman/TeamName").GetComponent<Text>().text = orange_purple_cap_data.orange_cap_player_data.team_name;
		orange_purple_cap.Find("Bowler/TeamName").GetComponent<Text>().text = orange_purple_cap_data.purple_cap_player_data.team_name;
		orange_purple_cap.Find("Batsman/Player").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(orange_purple_cap_data.orange_cap_player_data.image_id);
		orange_purple_cap.Find("Bowler/Player").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(orange_purple_cap_data.purple_cap_player_data.image_id);
	}
}
