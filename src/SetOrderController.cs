/*
 * Drives a Unity screen where a team's match lineup is loaded from the server, the user picks
 * eleven players and sets their batting and bowling order, and the result is sent back with a PUT
 * request. OnEnable hides the panels and waits 0.8 seconds. SetOrderStart then reads the bundle
 * values, and renderSetOrderData fetches the JSON, fills the opponent lineup and calls
 * renderSetOrder, which builds the player lookups and opens the playing-eleven panel. The batting
 * and bowling sub-panels hand their edits back through callbacks that rewrite set_order_data and
 * reopen the playing-eleven panel. Done on that panel reconciles the chosen eleven with the stored
 * orders and calls saveLineUp. set_order_data is the state that every step reads and writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SetOrderController : BaseController
{
    [HideInInspector]
    public string opp_id;
    /// <summary>
    /// Shown only in the inspector. Nothing in this class reads or writes it.
    /// </summary>
    public CampaignData campaign_data;

    public string match_id;
    /// <summary>
    /// Overwritten in SetOrderStart. If a bundle exists but has no "type" key, the value becomes an
    /// empty string, not "PRIMARY".
    /// </summary>
    public string type = "PRIMARY";
    /// <summary>
    /// Chooses where saveLineUp navigates after a successful save, and whether OnDisable replays
    /// the top HUD entry animation.
    /// </summary>
    public string redirect_to = "DASHBOARD";
    public Transform tabs;
    public Transform footer;

    public Transform header;
    public PlayersList star_players;
    public PlayersList local_players;

    public Transform playing_eleven_panel;
    public Transform batting_order_panel;
    public Transform bowling_order_panel;

    [HideInInspector]
    public GameObject parent_panel_gameObj;

    [HideInInspector]
    public SetOrderData set_order_data;

    public SetLineupResponse set_order_response_data;

    public Text team_name_ap;

    public Sprite active, inactive;

    /// <summary>
    /// Maps each of the user's player ids to its data. It is rebuilt by initiateSetOrder and passed
    /// to every sub-panel.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, PlayerData> players_map;

    /// <summary>
    /// The user's batting positions, numbered 1 to 11. It is the working copy that the batting
    /// panel edits and that the eleven-selection reconciliation patches.
    /// </summary>
    public List<BattingOrder> batting_order;

    public Transform team_stars;

    public Transform back_button;

    /// <summary>
    /// The ids in the last accepted eleven. It starts in server batting order, and after each valid
    /// selection it holds the bowlers first, then the batsmen.
    /// </summary>
    public List<string> initial_playing_eleven;

    public List<BowlingOrder> bowling_order;

    public PlayingElevenPlayers playing_eleven;

    public Sprite active_tab, inactive_tab;

    public bool is_ftue = false;

    /// <summary>
    /// The opponent's PlayerData in batting order. It is handed to the playing-eleven panel as
    /// opponent_players_data.
    /// </summary>
    public List<PlayerData> opponent_batting_order;

    public Dictionary<string, PlayerData> opponent_id_player_map;

    public List<BowlingOrder> opponent_bowling_order;

    private void OnEnable()
    {
        GameManager.instance.showOrHideBottomMenuAndChat(true);
        GameManager.instance.hideTopHud();
        // The Animator stays off during the 0.8 second wait, and the three groups start at alpha 0
        // so nothing shows before the data has loaded.
        transform.GetComponent<Animator>().enabled = false;
        transform.Find("Footer").GetComponent<CanvasGroup>().alpha = 0;
        transform.Find("Container").GetComponent<CanvasGroup>().alpha = 0;
        transform.Find("Power").GetComponent<CanvasGroup>().alpha = 0;

        this.StartCoroutine(waitForTopHUDAnim(() =>
        {
            SetOrderStart();
        }));
    }

    IEnumerator waitForTopHUDAnim(Action callback)
    {
        // The delay uses scaled time, so a time scale of zero would stall the whole screen start.
        yield return new WaitForSeconds(0.8f);
        transform.GetComponent<Animator>().enabled = true;
        callback();
    }

    private void OnDisable()
    {
        // The HUD entry animation is replayed only when leaving a non-FTUE screen that was opened
        // for the campaign.
        if (!is_ftue && redirect_to == "CAMPAIGN")
        {
            GameManager.instance.page_layout.Find("HUDTop").GetComponent<Animator>().SetTrigger("entry");
        }
    }

    public void SetOrderStart()
    {
        initial_playing_eleven = new List<string>();
        playing_eleven = new PlayingElevenPlayers();
        // With no bundle, every value falls back to its default: not FTUE, an empty match id,
        // "PRIMARY" and "DASHBOARD".
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;

        GameManager.instance.showOrHideBottomMenuAndChat(true);
        team_name_ap.text = GameManager.instance.current_user_data.team_name;
        match_id = bundle != null ? bundle.getString("match_id", "") : "";
        type = bundle != null ? bundle.getString("type", "") : "PRIMARY";
        redirect_to = bundle != null ? bundle.getString("redirect_to", "") : "DASHBOARD";

        // Moving this transform to sibling index 0 puts it first among its siblings, so siblings
        // after it draw on top of it.
        transform.SetSiblingIndex(0);
        StartCoroutine(renderSetOrderData());
    }

    IEnumerator renderSetOrderData()
    {
        GameManager.instance.startLoader();
        // A match id of "-1" is sent as an empty id when the request URL is built.
        if(match_id == "-1"){
            match_id = "";
        }
        WWW www = new WWW(ApiHelper.getSetOrderData(match_id, type), null, ApiHelper.getHeader());

        yield return www;

        // On a network error the loader stops and a toast is shown. Nothing is rendered, so the
        // panels stay at alpha 0.
        if (www.error != null)
        {
            addTracker("SET_ORDER", "PAGE", "INTERNET_ISSUE");
            GameManager.instance.showToast("Cannot show the lineup, please make sure Internet is working");
            GameManager.instance.stopLoader();
        }
        else
        {
            addTracker("SET_ORDER", "PAGE", "LOADED");
            GameManager.instance.stopLoader();

            StartCoroutine(GameManager.instance.faderIn(transform.Find("Footer"), 0.4f, 1f, null));
            StartCoroutine(GameManager.instance.faderIn(transform.Find("Container"), 0.4f, 1f, null));
            StartCoroutine(GameManager.instance.faderIn(transform.Find("Power"), 0.4f, 1f, null));
            StartCoroutine(GameManager.instance.faderIn(transform.Find("Container"), 0.4f, 1f, null));

            Debug.Log(www.text);
            set_order_data = SetOrderData.createFromJSON(www.text);
            processServerResponse(set_order_data);

            // This must be assigned before renderSetOrder runs, because renderPlayingElevenPanel
            // immediately hides back_button.
            back_button = GameManager.instance.page_layout.Find("HUDTop/BackButtonSetOrder").transform;

            // This depends on set_order_data being parsed first. It fills opponent_batting_order,
            // which renderPlayingElevenPanel later hands to the eleven panel.
            checkAndCreateOpponent();

            renderSetOrder();
        }
    }

    void checkAndCreateOpponent()
    {
        // The opponent popup is filled before the local list is cleared. Only the list below is
        // rebuilt on each load.
        setOpponentsLineup();
        opponent_batting_order.Clear();
        if(set_order_data.opponent_batting_order.Count > 0){
            transform.Find("HeaderNew/Opponent").gameObject.SetActive(true);
            //create Dictionary
            opponent_id_player_map = new Dictionary<string, PlayerData>();
            foreach(PlayerData i in set_order_data.opponent_players_data){
                // Indexing rather than Add means a repeated id keeps the last entry instead of
                // throwing.
                opponent_id_player_map[i.id] = i;
            }

            //reorder bowling order
            Dictionary<string, BowlingOrder> new_bowling_order = new Dictionary<string, BowlingOrder>();
            int over_number = 0;
            // Groups the over indexes, counted from zero, by bowler. For example, ["a","b","a"]
            // gives a:[0,2] and b:[1].
            foreach(string bowler_id in set_order_data.opponent_bowling_order)
            {
                if(new_bowling_order.ContainsKey(bowler_id)){
                    new_bowling_order[bowler_id].overs_assigned.Add(over_number);
                }else
                {
                    BowlingOrder e = new BowlingOrder();
                    e.player_id = bowler_id;
                    e.overs_assigned = new List<int>();
                    e.overs_assigned.Add(over_number);
                    new_bowling_order[bowler_id] = e;
                }
                over_number++;
            }

            //initialise batting order list
            foreach(string player_id in set_order_data.opponent_batting_order){
                // Every batting-order id must be present in opponent_players_data, or the
                // dictionary lookup throws KeyNotFoundException.
                opponent_batting_order.Add(opponent_id_player_map[player_id]);
            }
        }else
        {
            transform.Find("HeaderNew/Opponent").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Initializes the response data.
    /// </summary>
    public void initializeResponseData()
    {
        // batting_players and bowling_players are given the same list objects that set_order_data
        // holds. Lists assigned to set_order_data later are not seen here, which is why saveLineUp
        // copies them again.
        set_order_response_data = new SetLineupResponse();
        set_order_response_data.toss = set_order_data.toss;
        set_order_response_data.powerplay_over = set_order_data.powerplay_over;
        set_order_response_data.type = set_order_data.type;
        set_order_response_data.team = set_order_data.team;

        set_order_response_data.batting_players = set_order_data.batting_order;
        set_order_response_data.bowling_players = set_order_data.bowling_order;
    }

    public void initializeBattingOrder()
    {
    }

    /// <summary>
    /// Fills players_map and the star and local lists, then creates batting positions 1 to N in
    /// server order. It only appends to initial_playing_eleven and playing_eleven, which
    /// SetOrderStart resets first.
    /// </summary>
    public void initiateSetOrder()
    {
        //initialise the map
        players_map = new Dictionary<string, PlayerData>();

        //segregate star player data from local player data
        star_players = new PlayersList();
        star_players.batsmen = new List<PlayerData>();
        star_players.bowlers = new List<PlayerData>();

        local_players = new PlayersList();
        local_players.batsmen = new List<PlayerData>();
        local_players.bowlers = new List<PlayerData>();

        foreach (PlayerData item in set_order_data.players_data)
        {
            // Add throws ArgumentException if the server sends the same player id twice.
            players_map.Add(item.id, item);
            // Any type other than "STAR" counts as local. A player whose classification is neither
            // BATSMAN nor BOWLER goes into the map but into neither list.
            if (item.type == "STAR")
            {
                if (item.classification == "BATSMAN")
                {
                    star_players.batsmen.Add(item);
                }
                else if (item.classification == "BOWLER")
                {
                    star_players.bowlers.Add(item);
                }
            }
            else
            {
                if (item.classification == "BATSMAN")
                {
                    local_players.batsmen.Add(item);
                }
                else if (item.classification == "BOWLER")
                {
                    local_players.bowlers.Add(item);
                }
            }
        }

        //initialize batting order for all
        batting_order = new List<BattingOrder>();
        // Positions are 1-based to match the BattingOrder.position values that the 11-slot
        // rebuilds turn into indexes with position - 1.
        int position = 1;
        foreach (string player_id in set_order_data.batting_order)
        {
            PlayerData player = players_map[player_id];

            initial_playing_eleven.Add(player_id);

            if (player.classification == "BATSMAN"){
                playing_eleven.batsmen.Add(player_id);
            }else if(player.classification == "BOWLER"){
                playing_eleven.bowlers.Add(player_id);
            }

            BattingOrder batting_position = new BattingOrder();
            batting_position.player_id = player_id;
            batting_position.position = position;

            batting_order.Add(batting_position);
            position++;
        }
    }

    public void renderSetOrder()
    {
        // Order matters: the maps and lists must exist before the eleven panel is rendered, and
        // the response data copies set_order_data as it stands then.
        initiateSetOrder();
        renderPlayingElevenPanel();
        initializeResponseData();

        // Existing listeners are removed first, so a reloaded screen does not stack several
        // handlers on one button.
        header.Find("Exit").GetComponent<Button>().onClick.RemoveAllListeners();
        header.Find("Exit").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("SET_ORDER", "EXIT_BUTTON", "CLICKED");
            GameManager.instance.loadPreviousPanel();
            GameManager.instance.showOrHideBottomMenuAndChat(false);
            GameManager.instance.gotoDashboard(false, null, false);
        });

        header.Find("BackButtonap").GetComponent<Button>().onClick.RemoveAllListeners();
        header.Find("BackButtonap").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("SET_ORDER", "BACK_BUTTON", "CLICKED");
            GameManager.instance.loadPreviousPanel();
            GameManager.instance.showOrHideBottomMenuAndChat(false);
            GameManager.instance.gotoDashboard(false, null, false);
        });
    }

    /// <summary>
    /// Builds the opponent popup. The footer button opens it and Close hides it. Each batting-order
    /// entry fills a row named PlayerRow1, PlayerRow2 and so on, and bowlers also get the overs
    /// they bowl.
    /// </summary>
    private void setOpponentsLineup()
    {
        Transform opp = transform.Find("OpponentLineup");

        footer.Find("Opponent").GetComponent<Button>().onClick.RemoveAllListeners();
        footer.Find("Opponent").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                addTracker("SET_ORDER", "OPPONENT_LINEUP", "OPENED");
                opp.gameObject.SetActive(true);
            });

        opp.Find("Close").GetComponent<Button>().onClick.RemoveAllListeners();
        opp.Find("Close").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                addTracker("SET_ORDER", "OPPONENT_LINEUP", "CLOSED");
                opp.gameObject.SetActive(false);
            });

        Dictionary<string, PlayerData> opp_id_player_map = new Dictionary<string, PlayerData>();
        foreach (PlayerData player in set_order_data.opponent_players_data)
        {
            // Unlike the map in checkAndCreateOpponent, Add here throws if an opponent id appears
            // twice.
            opp_id_player_map.Add(player.id, player);
        }

        // With no opponent batting order there is nothing to show, so the footer button is hidden.
        if (set_order_data.opponent_batting_order.Count == 0)
        {
            footer.Find("Opponent").gameObject.SetActive(false);
        }
        else
        {
            footer.Find("Opponent").gameObject.SetActive(true);
        }

        Transform temp = opp.Find("Container/ScrollView/Viewport/Content");
        int n = 1;
        foreach (string player_id in set_order_data.opponent_batting_order)
        {
            PlayerData player = opp_id_player_map[player_id];
            temp.Find("PlayerRow" + n + "/Name").GetComponent<Text>().text = player.name;
            // The Star marker appears only for players whose type is exactly "STAR".
            temp.Find("PlayerRow" + n + "/Star").gameObject.SetActive(player.type == "STAR");

            if (player.classification == "BATSMAN")
            {
                temp.Find("PlayerRow" + n + "/Batsman").gameObject.SetActive(true);
                temp.Find("PlayerRow" + n + "/Overs").gameObject.SetActive(false);
            }
            else
            {
                temp.Find("PlayerRow" + n + "/Batsman").gameObject.SetActive(false);
                temp.Find("PlayerRow" + n + "/Overs").gameObject.SetActive(true);

                int m = 1;
                // Scans the first 20 entries of opponent_bowling_order, so the list must hold at
                // least 20. Each match writes the 1-based over number into the next slot. For
                // example, a bowler at indexes 0 and 5 fills Overs/1 with "1" and Overs/2 with
                // "6".
                for (int i = 0; i < 20; i++)
                {
                    if (set_order_data.opponent_bowling_order[i] == player.id)
                    {
                        temp.Find("PlayerRow" + n + "/Overs/" + m + "/No").GetComponent<Text>().text = (i + 1).ToString();
                        m++;
                    }
                }
            }
            n++;
        }
    }

    public void renderPlayingElevenPanel()
    {
        // The parent holds the batting and bowling panels. Hiding it leaves only the eleven
        // selection visible.
        batting_order_panel.parent.gameObject.SetActive(false);
        playing_eleven_panel.gameObject.SetActive(true);
        bowling_order_panel.gameObject.SetActive(false);
        batting_order_panel.gameObject.SetActive(false);

        // The controller gets its settings before renderPlayingEleven is called.
        playing_eleven_panel.GetComponent<PlayingElevenController>().tabs = tabs;
        playing_eleven_panel.GetComponent<PlayingElevenController>().is_ftue = is_ftue;
        playing_eleven_panel.GetComponent<PlayingElevenController>().footer = footer;
        playing_eleven_panel.GetComponent<PlayingElevenController>().opponent_players_data = opponent_batting_order;
        playing_eleven_panel.GetComponent<PlayingElevenController>().renderPlayingEleven(star_players, local_players, players_map, playing_eleven);
        // Switching tabs passes an action number: 1 opens the batting panel and 2 opens the
        // bowling panel. Done passes -1 with the save flag set.
        playing_eleven_panel.GetComponent<PlayingElevenController>().onClickListenerOfTabSwitchButton = (PlayingElevenPlayers playing_eleven_list, int action_number) =>
        {
            OnCompletionOfPlayingElevenSelection(playing_eleven_list, action_number);
        };
        playing_eleven_panel.GetComponent<PlayingElevenController>().onClickListenerOfDoneButton = (PlayingElevenPlayers playing_eleven_list) =>
        {
            OnCompletionOfPlayingElevenSelection(playing_eleven_list, -1, true);
        };
        // The playing-eleven panel is the top level, so the HUD back button is hidden.
        back_button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rejects any selection of 10 or fewer players. Otherwise it swaps incoming players into the
    /// batting slots of outgoing ones, puts any left over in free positions, rewrites the overs of
    /// departed bowlers, and then saves or opens the requested sub-panel.
    /// </summary>
    void OnCompletionOfPlayingElevenSelection(PlayingElevenPlayers playing_eleven_list, int action_number, bool save_lineup = false)
    {
        List<string> final_players_list = new List<string>(playing_eleven_list.bowlers);
        final_players_list.AddRange(playing_eleven_list.batsmen);

        if (final_players_list.Count > 10)
        {
            // Set differences against the last accepted eleven. If X is dropped and Y added,
            // players_out is [X] and players_in is [Y].
            List<string> players_out = initial_playing_eleven.Except(final_players_list).ToList();
            List<string> players_in = final_players_list.Except(initial_playing_eleven).ToList();
            // This holds the same ids as players_in but is never consumed, so the bowling pass
            // below still sees every newcomer.
            List<string> players_replaced = final_players_list.Except(initial_playing_eleven).ToList();

            if(players_out.Count > 0)
            {
                foreach (BattingOrder batting_position in batting_order)
                {
                    if (players_out.Contains(batting_position.player_id))
                    {
                        // Each outgoing player's batting slot goes to the next incoming player.
                        // For example, X at position 4 becomes Y at position 4, and Y is removed
                        // from players_in.
                        batting_position.player_id = players_in[0];
                        players_in.Remove(players_in[0]);
                    }
                }
            }

            if(players_in.Count > 0){
                // Newcomers still left over take whichever of positions 1 to 11 are unused. For
                // example, if positions 1 to 10 are filled, the next newcomer gets position 11.
                List<int> missing_positions = Enumerable.Range(1, 11).ToList();
                foreach (BattingOrder batting_position in batting_order)
                {
                    missing_positions.RemoveAll(e => e == batting_position.position);
                }
                if (missing_positions.Count > 0)
                {
                    foreach (int position in missing_positions)
                    {
                        BattingOrder new_player = new BattingOrder();
                        new_player.player_id = players_in[0];
                        new_player.position = position;
                        batting_order.Add(new_player);
                        players_in.Remove(players_in[0]);
                    }
                }
            }

            int n = 0, j =0, c = 0;
            // Iterates over a copy, so the list itself can be written by index inside the loop. In
            // a slot whose bowler left the eleven, a newly added player is written in, four slots
            // each in turn, and once none are left an empty id is written.
            foreach(string bowler in set_order_data.bowling_order.ToList()){
                if (!final_players_list.Contains(bowler))
                {
                    string new_bowler = "";
                    if(j < players_replaced.Count){
                        new_bowler = players_replaced[j];
                        c++;
                        if(c > 3){
                            j++;
                            c = 0;
                        }
                    }
                    set_order_data.bowling_order[n] = new_bowler;
                }
                n++;
            }

            // From here on the new eleven is the baseline, so the next comparison measures changes
            // from this selection.
            initial_playing_eleven = final_players_list;

            if(save_lineup){
                List<string> temp = new List<string>();
                // The batting list always has 11 slots. A position with no player stays an empty
                // string, and a position outside 1 to 11 throws.
                for (int i = 0; i < 11; i++)
                {
                    temp.Add("");
                }
                foreach (BattingOrder batting_position in batting_order)
                {
                    temp[batting_position.position - 1] = batting_position.player_id;
                }

                set_order_data.batting_order = temp;

                // Only the Done path saves. Other action numbers just keep the updated state.
                this.StartCoroutine(saveLineUp());
            }
            else if (action_number == 1)
            {
                renderBattingOrderPanel();
            }
            else if (action_number == 2)
            {
                renderBowlingOrder();
            }
        }
        else
        {
            GameManager.instance.showToast("Select 11 Players");
        }
    }

    public void renderBattingOrderPanel()
    {
        playing_eleven_panel.gameObject.SetActive(false);
        bowling_order_panel.gameObject.SetActive(false);
        back_button.gameObject.SetActive(true);
        // This HUD back button only switches panels. It records no change, unlike the controller's
        // own Done and back callbacks.
        back_button.GetComponent<Button>().onClick.RemoveAllListeners();
        back_button.GetComponent<Button>().onClick.AddListener(() => {
            batting_order_panel.parent.gameObject.SetActive(false);
            back_button.gameObject.SetActive(false);
            playing_eleven_panel.gameObject.SetActive(true);
        });

        batting_order_panel.parent.gameObject.SetActive(true);
        batting_order_panel.GetComponent<BattingOrderController>().header = header;
        // The working batting_order list is handed over, and the edited list comes back through
        // the callbacks.
        batting_order_panel.GetComponent<BattingOrderController>().renderBattingOrder(batting_order, players_map);
        batting_order_panel.GetComponent<BattingOrderController>().onClickListenerOfDoneButton = (List<BattingOrder> new_batting_order) =>
        {
            addTracker("BATTING_ORDER", "SAVE_ORDER", "CLICKED");
            OnCompletionOfBattingOrder(new_batting_order);
        };
        // Both Done and back commit the returned order and log their own tracker event.
        batting_order_panel.GetComponent<BattingOrderController>().onClickListenerOfBackButton = (List<BattingOrder> new_batting_order) =>
        {
            addTracker("BATTING_ORDER", "BACK_BUTTON", "CLICKED");
            OnCompletionOfBattingOrder(new_batting_order, true);
        };
    }

    public void OnCompletionOfBattingOrder(List<BattingOrder> new_batting_order, bool is_back = false)
    {
        // The returned list replaces the working copy. It is then laid out into 11 slots by
        // position - 1 for set_order_data.
        batting_order = new_batting_order;
        List<string> temp = new List<string>();
        for (int i = 0; i < 11; i++)
        {
            temp.Add("");
        }
        foreach (BattingOrder batting_position in batting_order)
        {
            temp[batting_position.position - 1] = batting_position.player_id;
        }

        set_order_data.batting_order = temp;
        // Re-rendering the eleven panel also rewires its callbacks.
        renderPlayingElevenPanel();
    }

    public void renderBowlingOrder()
    {
        batting_order_panel.gameObject.SetActive(false);
        playing_eleven_panel.gameObject.SetActive(false);
        back_button.gameObject.SetActive(true);
        back_button.GetComponent<Button>().onClick.RemoveAllListeners();
        back_button.GetComponent<Button>().onClick.AddListener(() => {
            batting_order_panel.parent.gameObject.SetActive(false);
            back_button.gameObject.SetActive(false);
            playing_eleven_panel.gameObject.SetActive(true);
        });
        // The bowling panel is shown through the shared parent, so leaving through the HUD back
        // button hides it again.
        batting_order_panel.parent.gameObject.SetActive(true);

        bowling_order_panel.Find("PlayersPanel/Right").GetComponent<Button>().onClick.RemoveAllListeners();
        bowling_order_panel.Find("PlayersPanel/Right").GetComponent<Button>().onClick.AddListener(() =>
        {
            // A negative x velocity moves the scroll content left, which brings players further
            // right into view. Left does the opposite.
            bowling_order_panel.Find("PlayersPanel").GetComponent<ScrollRect>().velocity = new Vector2(-500f, 0);
        });
        bowling_order_panel.Find("PlayersPanel/Left").GetComponent<Button>().onClick.RemoveAllListeners();
        bowling_order_panel.Find("PlayersPanel/Left").GetComponent<Button>().onClick.AddListener(() =>
        {
            bowling_order_panel.Find("PlayersPanel").GetComponent<ScrollRect>().velocity = new Vector2(500f, 0);
        });

        // initial_playing_eleven already holds the reconciled eleven here, because
        // OnCompletionOfPlayingElevenSelection updates it before calling this method.
        bowling_order_panel.GetComponent<BowlingOrderController>().renderBowlingOrder(initial_playing_eleven, set_order_data.bowling_order, players_map);
        bowling_order_panel.GetComponent<BowlingOrderController>().onClickListenerOfDoneButton = (List<string> new_bowling_order) =>
        {
            OnCompletionOfBowlingOrder(new_bowling_order);
        };

        bowling_order_panel.GetComponent<BowlingOrderController>().onClickListenerOfBackButton = (List<string> new_bowling_order) =>
        {
            OnCompletionOfBowlingOrder(new_bowling_order, true);
        };
    }

    public void OnCompletionOfBowlingOrder(List<string> new_bowling_order, bool is_back = false)
    {
        // The returned list replaces the bowling order. The SAVE_ORDER tracker is logged for both
        // Done and back.
        set_order_data.bowling_order = new_bowling_order;
        addTracker("BOWLING_ORDER", "SAVE_ORDER", "CLICKED");

        renderPlayingElevenPanel();
    }

    IEnumerator saveLineUp()
    {
        RequestDataModel requestDataModel = new RequestDataModel();
        requestDataModel.addField("id", match_id);

        // Copied again because set_order_data.batting_order and bowling_order may have been
        // replaced with new lists since initializeResponseData ran.
        set_order_response_data.toss = set_order_data.toss;
        set_order_response_data.powerplay_over = set_order_data.powerplay_over;
        set_order_response_data.type = set_order_data.type;
        set_order_response_data.team = set_order_data.team;

        set_order_response_data.batting_players = set_order_data.batting_order;
        set_order_response_data.bowling_players = set_order_data.bowling_order;

        JObject team_order_data = JObject.FromObject(set_order_response_data);
        // The request body is JSON holding the match id and the serialized lineup, sent with the
        // stored auth token.
        requestDataModel.addField("match_order_object", team_order_data);

        var www = new UnityWebRequest(ApiHelper.saveMatchOrder(match_id), "PUT");
        byte[] bodyRaw = new System.Text.UTF8Encoding().GetBytes(requestDataModel.getRequestData());
        www.uploadHandler = new UploadHandlerRaw(bodyRaw);
        www.downloadHandler = new DownloadHandlerBuffer();
        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        // Any failed request shows the same overs message, whatever the server returned.
        if (www.error != null)
        {
            Debug.Log("ERROR" + www.downloadHandler.text);
            GameManager.instance.showToast("Please assign all the overs to bowlers");
        }
        else
        {
            addTracker("SET_ORDER", "LINEUP", "SAVED");
            GameManager.instance.showToast("Lineup Saved");
            GameManager.instance.showOrHideBottomMenuAndChat(false);
            // After a save, FTUE goes to the rivals page at step 3, a campaign goes to the world
            // tour page, and every other case goes to the dashboard.
            if (is_ftue)
            {
                GameManager.instance.showOrHideBottomMenuAndChat(false);
                Bundle ftue_bundle = new Bundle();
                ftue_bundle.setBool("is_ftue",true);
                ftue_bundle.setInt("ftue_step",3);
                GameManager.instance.showOrHideBottomMenuAndChat(true);
                GameManager.instance.openInGameHud();
                GameManager.instance.gotoRivalsVsPage(ftue_bundle);
            }
            else if(redirect_to == "CAMPAIGN"){
                GameManager.instance.gotoWorldTourPage(null);
            }
            else
            {
                GameManager.instance.gotoDashboard(false, null, false);
            }
        }
    }
}
