/*
 * Shows the squad page, with star, local and locked star players as cards in separate panels. When
 * enabled it reads ftue settings from bundle, hides the body and lineup button, and waits 0.8
 * seconds before enabling the Animator. It then fetches the player list from the server. A
 * successful response is parsed into player_page_data and split by type and classification into
 * star and local lists. Those lists are rendered through the three panel methods, after which the
 * set-lineup button is shown and wired. is_first_time decides whether the loader appears and when
 * the body fades in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPageController : BaseController
{
    public Transform star_panel;
    public Transform local_panel;
    public Transform locked_star_panel;
    public PlayersList star_players;
    /// <summary>
    /// Despite its name, renderPlayerList fills this only with STAR players. renderStarPlayerPanel
    /// sorts it and renders one card per entry.
    /// </summary>
    public List<PlayerData> all_players;
    public List<Sprite> player_style_images;
    public PlayersList local_players;
    [Space(20)]
    public Sprite highlighted_bottom_button;
    public Sprite normal_bottom_button;
    [HideInInspector]
    public PlayerPageData player_page_data;
    public bool is_ftue;
    public int ftue_step;
    private void OnEnable()
    {
        GameManager.instance.setHeaderName("SQUAD");
        GameManager.instance.showOrHideBottomMenuAndChat(false);
        // Both values fall back to 0 and false when no bundle was passed.
        ftue_step = bundle != null ? bundle.getInt("squad_page_step", 0): 0;
        is_ftue = bundle != null ? bundle.getBool ("is_ftue", false): false;
        // The Animator stays off, the header sits at (0, 200) and the body is transparent until
        // waitForTopHUDAnim re-enables the Animator.
        transform.GetComponent<Animator>().enabled = false;
        transform.Find("Header").GetComponent<RectTransform>().position = new Vector2(0, 200);
        transform.Find("Body").GetComponent<CanvasGroup>().alpha = 0;
        transform.Find("SetLineup").gameObject.SetActive(false);
        StartCoroutine(waitForTopHUDAnim(() => {
			// On a first visit or during ftue, the body is not faded in here; a first visit fades
			// it in renderPlayersData once data arrives. Otherwise it fades in straight away while
			// the request runs.
			if(is_first_time || is_ftue)
			{
				StartPlayerPage();
			}
			else
            {
                StartCoroutine(GameManager.instance.faderIn(transform.Find("Body"), 0.4f, 1f, null));
				StartPlayerPage();
			}
        }));
    }

    private IEnumerator waitForTopHUDAnim (System.Action callback) {
        yield return new WaitForSeconds(0.8f);
        transform.GetComponent<Animator>().enabled = true;
        callback();
    }

    public void StartPlayerPage()
    {
        StartCoroutine(renderPlayersData());
    }

    IEnumerator renderPlayersData()
    {
        // The loader only appears on the first load. Later visits refresh the data without it.
        if(is_first_time)
        GameManager.instance.startLoader();
        else
        GameManager.instance.stopLoader();
        // With null post data, WWW sends a GET to the players endpoint carrying the API headers.
        WWW www = new WWW(ApiHelper.getPlayersData(),null,ApiHelper.getHeader());
        yield return www;
        // On failure is_first_time stays true, so the next enable shows the loader again and fades
        // the body in after a later success.
        if(www.error != null)
        {
            GameManager.instance.showToast("Cannot get players data, please check Internet connection");
            GameManager.instance.stopLoader();
        }
        else
        {
			addTracker("SQUAD", "PAGE", "LOADED");
            GameManager.instance.stopLoader();
            if(is_first_time)
            {
                StartCoroutine(GameManager.instance.faderIn(transform.Find("Body"), 0.4f, 1f, null));
            }
            Debug.Log(www.text);
            player_page_data = PlayerPageData.createFromJSON(www.text);
			processServerResponse(player_page_data);
            renderPlayerList();
            transform.Find("SetLineup").gameObject.SetActive(true);
            transform.Find("SetLineup").GetComponent<Button>().onClick.RemoveAllListeners();
            transform.Find("SetLineup").GetComponent<Button>().onClick.AddListener(() => {
                addTracker("SQUAD", "SET_LINEUP", "CLICKED");
                // The lineup screen receives team number -1 as the string "-1", the QUICK_MATCH
                // mode and the current ftue flag.
                int team_no = -1;
                // The button hides itself on click, so a second tap cannot reach it.
                transform.Find("SetLineup").gameObject.SetActive(false);
                GameManager.instance.gotoSetOrder(team_no.ToString(), "QUICK_MATCH", is_ftue);
            });
            is_first_time = false;
        }
    }

    #region initialRendering
    private void renderPlayerList()
    {
        // The lists are rebuilt from scratch on every load. STAR players go to all_players and to
        // the star batsman or bowler list, and every other type goes to the local lists. A star
        // with another classification still gets a card through all_players, while a local one
        // with another classification is dropped.
        all_players = new List<PlayerData>();
        star_players = new PlayersList();
        star_players.batsmen = new List<PlayerData>();
        star_players.bowlers = new List<PlayerData>();


        local_players = new PlayersList();
        local_players.batsmen = new List<PlayerData>();
        local_players.bowlers = new List<PlayerData>();

        foreach(var player in player_page_data.players_data)
        {
            if(player.type == "STAR")
            {
                all_players.Add(player);
                if(player.classification == "BATSMAN")
                star_players.batsmen.Add(player);
                else if(player.classification == "BOWLER")
                star_players.bowlers.Add(player);
            }
            else
            {
                if(player.classification == "BATSMAN")
                local_players.batsmen.Add(player);
                else if(player.classification == "BOWLER")
                local_players.bowlers.Add(player);
            }
        }
        renderStarPlayerPanel();
        renderLocalPlayerPanel();
        renderLockedStarPlayers();
        // Each panel is rebuilt before star_panel's parent, so the parent lays out using its
        // children's new sizes.
        LayoutRebuilder.ForceRebuildLayoutImmediate(star_panel.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(local_panel.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(locked_star_panel.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(star_panel.parent.GetComponent<RectTransform>());
    }

    public void renderLockedStarPlayers() {
        int i = 0;
        if(player_page_data.locked_star_players_data.Count > 0) {
        transform.Find("Body/ViewPort/Content/Header2").gameObject.SetActive(false);
      } else {
        transform.Find("Body/ViewPort/Content/Header2").gameObject.SetActive(false);
      }
        // Cards come from existing children by index, so locked_star_panel needs as many children
        // as locked stars shown, up to ten.
        foreach (var batsman in player_page_data.locked_star_players_data)
        {
            // NOTE - Wont show locked stars after 10
            if (i == 10) break;
            bool hide_level = false;
            locked_star_panel.GetChild(i).GetComponent<StarPlayerCardController>().is_locked_player = true;
            locked_star_panel.GetChild(i).GetComponent<StarPlayerCardController>().renderStarPlayer(batsman, true, hide_level);
            locked_star_panel.GetChild(i).GetComponent<StarPlayerCardController>().onRowClickListener = (player_id ) => {
                Bundle bundle = new Bundle();
              bundle.setString("player_id", player_id);
              GameManager.instance.gotoPlayerProfilePage(bundle);
            };
            i++;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(locked_star_panel.GetComponent<RectTransform>());
    }

    public void renderStarPlayerPanel()
    {
        // Orders by strength, highest first, and breaks ties by name through string.Compare.
        // Example: (80, B), (90, X), (80, A) sort to X, A, B.
        all_players.Sort((first_player, second_player) => 
            {
                return first_player.strength < second_player.strength
                ? 1
                : first_player.strength > second_player.strength
                    ? -1
                    : first_player.strength == second_player.strength
                        ? string.Compare(first_player.name,second_player.name)
                        :1;
            });
        int i = 0;
        if(star_players.batsmen.Count  + star_players.bowlers.Count > 0) {
        transform.Find("Body/ViewPort/Content/Header1").gameObject.SetActive(false);
      } else {
        transform.Find("Body/ViewPort/Content/Header1").gameObject.SetActive(false);
      }
        foreach (var batsman in all_players)
        {
            // ftue_player_id takes the first card's id. When ftue_step is 2 it is overwritten with
            // the second card's id.
            if(i == 0) {
              ftue_player_id = batsman.id;
            }
            if(ftue_step == 2 && i == 1) {
              ftue_player_id = batsman.id;
            }
            bool hide_level = false;
            Transform current = null;
            // Existing children are reused. Once they run out, child 0 is cloned and parented with
            // worldPositionStays false, so it takes local layout placement. The panel therefore
            // needs at least one child as a template.
            if(i < star_panel.childCount)
            {
                current = star_panel.GetChild(i);
            } else {
            current = Instantiate(star_panel.GetChild(0).transform, star_panel.GetChild(0).transform.position, Quaternion.identity);
            current.SetParent (star_panel, false);
            }
            current.GetComponent<StarPlayerCardController>().is_squad = true;
            current.GetComponent<StarPlayerCardController>().renderStarPlayer(batsman, true, hide_level);
            current.GetComponent<StarPlayerCardController>().onRowClickListener = (player_id ) => {
                Bundle bundle = new Bundle();
              bundle.setString("player_id", player_id);
              GameManager.instance.gotoPlayerProfilePage(bundle);
            };
            i++;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(star_panel.GetComponent<RectTransform>());
    }

    public void renderLocalPlayerPanel()
    {
        // Batsmen fill slots from 0 and bowlers continue at the next index, so local_panel needs
        // one child per local player.
        int i = 0;
        foreach (var batsman in local_players.batsmen)
        {
            bool hide_level = false;
            local_panel.GetChild(i).GetComponent<LocalPlayerCardController>().renderLocalPlayer(batsman, true, hide_level);
            // Assigning an empty listener replaces whatever click action the card had before.
            local_panel.GetChild(i).GetComponent<LocalPlayerCardController>().onRowClickListener = (player_id ) => {
            };
            i++;
        }
        foreach (var bowler in local_players.bowlers)
        {
            bool hide_level = false;
            local_panel.GetChild(i).GetComponent<LocalPlayerCardController>().renderLocalPlayer(bowler, true, hide_level);
            local_panel.GetChild(i).GetComponent<LocalPlayerCardController>().onRowClickListener = (player_id ) => {
            };
            i++;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(local_panel.GetComponent<RectTransform>());
    }
    #endregion


    #region UIFunctions

    /// <summary>
    /// Fills a text-row layout from one player's data. The Upgrade button opens that player's
    /// profile, and both it and the StarPlayer badge are shown only for STAR players.
    /// </summary>
    void renderPlayerRow(Transform row_panel, PlayerData row_data)
    {
        row_panel.gameObject.SetActive (true);
        row_panel.Find("Name").GetComponent<Text>().text = row_data.name;
        row_panel.Find("Ability").GetComponent<Text>().text = ""+row_data.strength;
        row_panel.Find("Classification").GetComponent<Text>().text = row_data.classification;
        row_panel.Find("BattingStyle").GetComponent<Text>().text = row_data.batting_style;
        row_panel.Find("BowlingStyle").GetComponent<Text>().text = row_data.bowling_style;
        // Listeners are cleared first so a reused row opens only its current player's profile.
        row_panel.Find("Upgrade").GetComponent<Button>().onClick.RemoveAllListeners();
        row_panel.Find("Upgrade").GetComponent<Button>().onClick.AddListener(() => {
            Bundle bundle = new Bundle();
            bundle.setString("player_id", row_data.id);
            GameManager.instance.gotoPlayerProfilePage(bundle);
        });
        if(row_data.type == "STAR")
        {
            row_panel.Find("Upgrade").gameObject.SetActive(true);
            row_panel.Find("StarPlayer").gameObject.SetActive(true);
        }
        else
        {
            row_panel.Find("Upgrade").gameObject.SetActive(false);
            row_panel.Find("StarPlayer").gameObject.SetActive(false);
        }
		row_panel.Find("PlayerClass").GetComponent<Text>().text = row_data.persona.name;
        renderStars(row_panel.Find("StarsPanel"), row_data.current_star);
    }

    /// <summary>
    /// Turns on the first star_number children and turns off the rest. For example, 3 with five
    /// children shows three and hides two. Zero or less hides all, and a number above the child
    /// count shows all.
    /// </summary>
    void renderStars(Transform star_panel, int star_number)
    {
        int i = 0;
        foreach (Transform t in star_panel)
        {
            if(i < star_number)
            {
                star_panel.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                star_panel.GetChild(i).gameObject.SetActive(false);
            }
            i++;    
        }
    }
    #endregion

    public string ftue_player_id = "";
    /// <summary>
    /// Starts true and is cleared only after a successful load. It controls whether the loader
    /// shows and when the body fades in.
    /// </summary>
    public bool is_first_time = true;
}
