/*
 * Shows the post-match summary screen: each time the object is enabled it fetches the match
 * summary, fills the two innings panels, the result heading and the kit panel, and then fetches
 * innings data for the full scorecard popup. The requests run as coroutines one after the other,
 * so the scorecard button is only wired after the summary has loaded and rendered. Collecting a
 * ready kit sends a PUT and then restarts the whole load, so the panels show the new chest state.
 * The Continue button, or the tutorial pointer during FTUE match steps 1 and 2, goes through the
 * scene switcher back to the main scene, and the FTUE flag decides which page opens.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System;

public class MatchSummaryController : BaseController
{
    public Transform inning_scoreboard_prefab;
    public Transform match_inning_prefab;
    public Transform batsman_header_prefab;
    /// <summary>
    /// Holds the Kit button and the XP display; it is shown only when the first chest is ready to
    /// collect in MainScene, and it is hidden when no chest is ready.
    /// </summary>
    public Transform kit_panel_transform;
    public Transform batting_lineup_scorerow_prefab;
    public Transform bowler_header_prefab;
    public Transform bowling_lineup_scorerow_prefab;
    public Transform rows_container_prefab;
    /// <summary>
    /// Scene transition object; its splash text gets a random tip, and it is passed to
    /// GameManager.waitForSceneSwitcherEntry before the main scene loads.
    /// </summary>
    public Transform scene_switcher;
    /// <summary>
    /// Read for its MatchClient ftue_match_step, which decides whether Continue is driven by a
    /// tutorial hand pointer.
    /// </summary>
    public Transform match_client;
    /// <summary>
    /// Its MatchUIController renders the tutorial pointer for FTUE match steps 1 and 2.
    /// </summary>
    public Transform match_panel;

    /// <summary>
    /// The self pair marks the panel of the user's innings and the opp pair marks the other; which
    /// panel gets which depends on who batted first.
    /// </summary>
    [Space(20)]
    public Sprite self_box;
    public Sprite opp_box;
    public Sprite self_logo;
    public Sprite opp_logo;
    public Sprite home_header_blue;
    public Sprite away_header_red;

    [Space(20)]
    public Transform scorecard_popup;
    /// <summary>
    /// Last popup created by the Full Scorecard button; each click makes a new instance and
    /// overwrites this reference.
    /// </summary>
    Transform scorecard_popup_instance;

    [Space(20)]
    public AnimationCurve ease_in_curve;
    [HideInInspector]
    public MatchSummaryData match_data;
    /// <summary>
    /// Must be assigned before rendering in MatchScene, where its points fill the XP texts; it also
    /// supplies the MRP data for animationXP2.
    /// </summary>
    public MatchRewardsData rewards;
    public InningsData innings_data;
    public bool is_ftue;
    /// <summary>
    /// Any value above 0 turns is_ftue on in StartMatchSummary; any value other than -1 makes
    /// Continue send a MATCH_SUMMARY_ tracker with the step appended; the value is also passed on
    /// to loadMainScene.
    /// </summary>
    public int ftue_step_to_send = -1;
    public bool redirect_to_dashboard;

    /// <summary>
    /// When null or empty it is read from the bundle's match_id key, defaulting to empty; once set
    /// it is kept, so re-enabling reloads the same match.
    /// </summary>
    public string match_id;

    void OnEnable()
    {
        // Runs on every enable, so each time the screen is shown the summary and the scoreboard
        // are fetched and rendered again.
        StartMatchSummary();
    }

    void StartMatchSummary()
    {
        if (match_id == "" || match_id == null)
        {
            match_id = bundle.getString("match_id","");
        }
        if (ftue_step_to_send > 0)
        {
            // is_ftue is only ever set to true in this class and nothing here clears it, so a true
            // value from an earlier start or from the inspector stays.
            is_ftue = true;
        }
        StartCoroutine(getSummaryData());
    }

    IEnumerator getSummaryData()
    {
        string url = ApiHelper.getMatchSummary(match_id);
        // Legacy WWW request with a null body, so it is a GET carrying the API headers.
        WWW www = new WWW(url, null, ApiHelper.getHeader());
        yield return www;
        Debug.Log(www.text);
        // On failure only a toast appears; the scoreboard request is not started and the panels
        // keep whatever they showed before.
        if (www.error != null)
        {
            GameManager.instance.showToast("Unable to load summary, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            match_data = MatchSummaryData.createFromJSON(www.text);
            // Only in MainScene is the response also handed to processServerResponse; in
            // MatchScene it is rendered directly.
            if (SceneManager.GetActiveScene().name == "MainScene")
            {
                processServerResponse(match_data);
            }
            renderMatchData();
            // Started only after rendering, so the Full Scorecard button is wired last and only
            // after the summary succeeded.
            StartCoroutine(getScoreBoardData());
        }
    }

    IEnumerator getScoreBoardData()
    {
        string url = ApiHelper.loadInnings(match_id);
        WWW www = new WWW(url, null, ApiHelper.getHeader());
        yield return www;
        Debug.Log(www.text);
        if (www.error != null)
        {
            GameManager.instance.showToast("Unable to load the scoreboard, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            // Replaces innings_data; the scorecard listener reads this field when clicked, so a
            // later reload shows the fresh innings.
            innings_data = InningsData.createFromJSON(www.text);
            renderScoreBoard();
        }
    }

    /// <summary>
    /// Claims a chest by id with an authenticated JSON PUT, and the loader is stopped on both
    /// outcomes. On failure the server's response body becomes the toast text. On success the chest
    /// animation plays with "dashboard" and 0, and StartMatchSummary runs again so the reloaded
    /// chest data hides or rewires the kit panel.
    /// </summary>
    IEnumerator collectKit(string chest_id)
    {
        GameManager.instance.startLoader();
        RequestDataModel data = new RequestDataModel();
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.collectKit(chest_id),data.getRequestData());
        www.SetRequestHeader("x-auth-token",GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type","application/json");
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            GameManager.instance.showToast(www.downloadHandler.text); 
            GameManager.instance.stopLoader();
        }else{
            Debug.Log(www.downloadHandler.text);
            RewardData reward_data = RewardData.createFromJSON(www.downloadHandler.text);
            GameManager.instance.stopLoader();
            GameManager.instance.startChestAnim(reward_data,false,"dashboard",0);
            StartMatchSummary();
        }        
    }

    /// <summary>
    /// Panels follow batting order: FirstInnings shows whoever batted first. If that was the user's
    /// team, summary entry 0 goes to FirstInnings with the self sprites; otherwise entry 1 does and
    /// the sprites swap. Names, scores and overs come from the home and away fields, and in both
    /// branches the home team lands in the self-sprite panel.
    /// </summary>
    void renderMatchData()
    {
        //RENDER RESULT MESSAGE
        checkAndChangeForQuickMatch();
        transform.Find("MainPanel/Heading").GetComponent<Text>().text = match_data.match.result_message;
        if (SceneManager.GetActiveScene().name == "MatchScene")
        {
            // XP texts are filled only in MatchScene; this is the only place renderMatchData reads
            // rewards.
            transform.Find("MainPanel/KitPanel/XP/AnimationXP/Text").GetComponent<Text>().text = rewards.points.ToString();
            transform.Find("MainPanel/KitPanel/XP/Text").GetComponent<Text>().text = rewards.points.ToString();
        }

        if(match_data.match.first_batting_team_id == GameManager.instance.current_user_data.team_id)
        {
            renderInning(0,"FirstInnings");
            renderInning(1,"SecondInnings");
            transform.Find("MainPanel/FirstInnings/InningHeader").GetComponent<Image>().sprite = self_box;
            transform.Find("MainPanel/FirstInnings/LogoPH").GetComponent<Image>().sprite = self_logo;
            transform.Find("MainPanel/SecondInnings/InningHeader").GetComponent<Image>().sprite = opp_box;
            transform.Find("MainPanel/SecondInnings/LogoPH").GetComponent<Image>().sprite = opp_logo;

            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/FirstInnings/LogoPH/Logo").GetComponent<Image>(), match_data.match.home_team_logo));
            // Each panel's background logo uses the other team's logo, with a key built from the
            // panel and the match id, plus a 0.08f argument that the main logos do not pass.
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/FirstInnings/Bg/Logo").GetComponent<Image>(), match_data.match.away_team_logo, "match_id_first_" + match_data.match.id, 0.08f));
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/SecondInnings/LogoPH/Logo").GetComponent<Image>(), match_data.match.away_team_logo));
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/SecondInnings/Bg/Logo").GetComponent<Image>(), match_data.match.home_team_logo, "match_id_second_" + match_data.match.id, 0.08f));

            transform.Find("MainPanel/FirstInnings/InningHeader/TeamName").GetComponent<Text>().text = match_data.match.home_team_name;
            transform.Find("MainPanel/SecondInnings/InningHeader/TeamName").GetComponent<Text>().text = match_data.match.away_team_name;
            transform.Find("MainPanel/FirstInnings/InningHeader/Score").GetComponent<Text>().text = match_data.match.home_team_performance;
            transform.Find("MainPanel/FirstInnings/InningHeader/Overs").GetComponent<Text>().text = match_data.match.home_team_overs + " OVERS";
            transform.Find("MainPanel/SecondInnings/InningHeader/Score").GetComponent<Text>().text = match_data.match.away_team_performance;
            transform.Find("MainPanel/SecondInnings/InningHeader/Overs").GetComponent<Text>().text = match_data.match.away_team_overs + " OVERS";

            // The Shine banner carrying the result message goes on the panel showing the winner's
            // name; here FirstInnings holds the home team, so it shines when the home team won,
            // and any other winner id lights SecondInnings.
            if(match_data.match.winner_team_id == match_data.match.home_team_id)
            {
                transform.Find("MainPanel/FirstInnings/Shine/Text").GetComponent<Text>().text = match_data.match.result_message;
                transform.Find("MainPanel/FirstInnings/Shine").gameObject.SetActive(true);
                transform.Find("MainPanel/SecondInnings/Shine").gameObject.SetActive(false);
            }else{
                transform.Find("MainPanel/SecondInnings/Shine/Text").GetComponent<Text>().text = match_data.match.result_message;
                transform.Find("MainPanel/SecondInnings/Shine").gameObject.SetActive(true);
                transform.Find("MainPanel/FirstInnings/Shine").gameObject.SetActive(false);
            }
        }else{
            renderInning(1,"FirstInnings");
            renderInning(0,"SecondInnings");
            transform.Find("MainPanel/FirstInnings/InningHeader").GetComponent<Image>().sprite = opp_box;
            transform.Find("MainPanel/FirstInnings/LogoPH").GetComponent<Image>().sprite = opp_logo;
            transform.Find("MainPanel/SecondInnings/InningHeader").GetComponent<Image>().sprite = self_box;
            transform.Find("MainPanel/SecondInnings/LogoPH").GetComponent<Image>().sprite = self_logo;

            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/SecondInnings/LogoPH/Logo").GetComponent<Image>(), match_data.match.home_team_logo));
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/SecondInnings/Bg/Logo").GetComponent<Image>(), match_data.match.away_team_logo, "match_id_second_" + match_data.match.id, 0.08f));
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/FirstInnings/LogoPH/Logo").GetComponent<Image>(), match_data.match.away_team_logo));
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/FirstInnings/Bg/Logo").GetComponent<Image>(), match_data.match.home_team_logo, "match_id_first_" + match_data.match.id, 0.08f));
            transform.Find("MainPanel/FirstInnings/InningHeader/TeamName").GetComponent<Text>().text = match_data.match.away_team_name;
            transform.Find("MainPanel/SecondInnings/InningHeader/TeamName").GetComponent<Text>().text = match_data.match.home_team_name;
            transform.Find("MainPanel/FirstInnings/InningHeader/Score").GetComponent<Text>().text = match_data.match.away_team_performance;
            transform.Find("MainPanel/FirstInnings/InningHeader/Overs").GetComponent<Text>().text = match_data.match.away_team_overs + " OVERS";
            transform.Find("MainPanel/SecondInnings/InningHeader/Score").GetComponent<Text>().text = match_data.match.home_team_performance;
            transform.Find("MainPanel/SecondInnings/InningHeader/Overs").GetComponent<Text>().text = match_data.match.home_team_overs + " OVERS";
            // Mirror of the check above: FirstInnings now shows the away team, so it shines
            // whenever the winner id is not the home team's.
            if(match_data.match.winner_team_id != match_data.match.home_team_id)
            { 
                transform.Find("MainPanel/FirstInnings/Shine/Text").GetComponent<Text>().text = match_data.match.result_message;
                transform.Find("MainPanel/FirstInnings/Shine").gameObject.SetActive(true);
                transform.Find("MainPanel/SecondInnings/Shine").gameObject.SetActive(false);
            }else{
                transform.Find("MainPanel/SecondInnings/Shine/Text").GetComponent<Text>().text = match_data.match.result_message;
                transform.Find("MainPanel/SecondInnings/Shine").gameObject.SetActive(true);
                transform.Find("MainPanel/FirstInnings/Shine").gameObject.SetActive(false);
            }
        }
        // Chest state is applied after both panels are filled.
        checkAndRenderChest();
    }

    void checkAndChangeForQuickMatch()
    {
        // Only these three match types configure Continue; for any other type its state and
        // listeners stay as they were.
        if(match_data.match.type == "QUICK_MATCH" || match_data.match.type == "CAMPAIGN" || match_data.match.type == "IPL")
        {

            // During FTUE match steps 1 and 2 the click goes through a tutorial hand pointer on
            // the Continue panel rather than the button's own listener.
            if(match_client.GetComponent<MatchClient>().ftue_match_step == 1 || match_client.GetComponent<MatchClient>().ftue_match_step == 2)
            {
                transform.Find("MainPanel/Continue").gameObject.SetActive(true);
                HandPointerData pointer_data = new HandPointerData();
                pointer_data.forced_hand_pointer = false;
                pointer_data.is_slider = false;
                pointer_data.is_training_pointer = false;
                pointer_data.pointer_panel = transform.Find("MainPanel/Continue").gameObject;
                pointer_data.onClickListener = delegate {
                    if(ftue_step_to_send != -1)
                    {
                        addTracker("FTUE", "MATCH_SUMMARY_" + ftue_step_to_send, "CLICKED");
                    }
                    StartCoroutine(animationXP());
                };
                match_panel.GetComponent<MatchUIController>().renderTutorial(pointer_data);
            }else{
                transform.Find("MainPanel/Continue").gameObject.SetActive(true);
                // Cleared first because this runs on every render; otherwise each reload would add
                // another handler and one click would start several scene loads.
                transform.Find("MainPanel/Continue").GetComponent<Button>().onClick.RemoveAllListeners();
                transform.Find("MainPanel/Continue").GetComponent<Button>().onClick.AddListener(delegate {
                    if(ftue_step_to_send != -1)
                    {
                        addTracker("FTUE", "MATCH_SUMMARY_" + ftue_step_to_send, "CLICKED");
                    }
                    StartCoroutine(animationXP());
                });
            }
        }
    }

    /// <summary>
    /// Sets a random tip on the splash; once the scene switcher entry completes, it loads the main
    /// scene. In FTUE no page is named; otherwise coming_from_match_scene is set and
    /// quick_match_page is requested. The single yield only makes it usable as a coroutine.
    /// </summary>
    IEnumerator animationXP()
    {
        //SHOW LOADER
        scene_switcher.Find("SplashScreen/Image/Text").GetComponent<Text>().text = AppHelper.getRandomGameTips();
        StartCoroutine(GameManager.instance.waitForSceneSwitcherEntry(scene_switcher,delegate {
            if(is_ftue)
            {
                GameManager.instance.loadMainScene("","",is_ftue,ftue_step_to_send,redirect_to_dashboard);
            }else{
                GameManager.instance.coming_from_match_scene = true;
                GameManager.instance.loadMainScene("quick_match_page","",is_ftue,ftue_step_to_send,redirect_to_dashboard);
            }
        }));
        yield return null;
    }

    /// <summary>
    /// Shows the XP animation, waits one second, then displays the new MRP level and team name and
    /// copies the latest level and points into current_user_data. The bar moves from previous to
    /// latest progress, each as points over next_level_points: 30/100 to 80/100 fills 0.3 to 0.8. A
    /// higher level uses the two-pass fillBarBump instead.
    /// </summary>
    IEnumerator animationXP2()
    {
        kit_panel_transform.Find("XP/AnimationXP").gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        transform.Find("HUDTop/MRP/MRPHolder/Level").GetComponent<Text>().text = rewards.latest_mrp_data.current_level.ToString();
        transform.Find("HUDTop/MRP/Name").GetComponent<Text>().text = GameManager.instance.current_user_data.team_name.ToString();
        GameManager.instance.current_user_data.mrp_data.current_level = rewards.latest_mrp_data.current_level;
        GameManager.instance.current_user_data.mrp_data.current_points = rewards.latest_mrp_data.current_points;
        if(rewards.latest_mrp_data.current_level > rewards.previous_mrp_data.current_level)
        {
                StartCoroutine(fillBarBump(transform.Find("HUDTop/MRP/FillBar"),(float)rewards.previous_mrp_data.current_points/(float)rewards.previous_mrp_data.next_level_points,(float)rewards.latest_mrp_data.current_points/(float)rewards.latest_mrp_data.next_level_points));
        }else{
                 StartCoroutine(fillBar(transform.Find("HUDTop/MRP/FillBar"),(float)rewards.previous_mrp_data.current_points/(float)rewards.previous_mrp_data.next_level_points,(float)rewards.latest_mrp_data.current_points/(float)rewards.latest_mrp_data.next_level_points));
        }
    }

    /// <summary>
    /// Moves fillAmount from start to final over 0.75 s, shaped by ease_in_curve. The timer grows
    /// before sampling, so the first frame already moves and the last ratio can pass 1 slightly
    /// (0.74 + 0.02 gives about 1.01); the curve's wrap setting then decides the end value.
    /// Afterwards it goes to the main scene the same way as animationXP.
    /// </summary>
    IEnumerator fillBar(Transform skill_bar,float slider_current_amount,float slider_final_amount)
    {
        float fill_time = 0.75f;
        float timer = 0f;

        while (timer <= fill_time)
        {            
            timer = timer + Time.deltaTime;            
            skill_bar.GetComponent<Image>().fillAmount = slider_current_amount + (slider_final_amount - slider_current_amount) * ease_in_curve.Evaluate(timer/fill_time);
   
            yield return null;
        }
        scene_switcher.Find("SplashScreen/Image/Text").GetComponent<Text>().text = AppHelper.getRandomGameTips();
        StartCoroutine(GameManager.instance.waitForSceneSwitcherEntry(scene_switcher,delegate {
            if(is_ftue)
            {
                GameManager.instance.loadMainScene("","",is_ftue,ftue_step_to_send,redirect_to_dashboard);
            }else{
                GameManager.instance.coming_from_match_scene = true;
                GameManager.instance.loadMainScene("quick_match_page","",is_ftue,ftue_step_to_send,redirect_to_dashboard);
            }
        }));
    }

    /// <summary>
    /// Shows a level-up in two 0.75 s passes: the bar fills from the old fraction to full, then
    /// restarts from empty to the new fraction, e.g. 0.7 to 1, then 0 to 0.2. Only one wrap is
    /// drawn, however many levels were gained; then it leaves for the main scene like fillBar.
    /// </summary>
    IEnumerator fillBarBump(Transform skill_bar,float slider_current_amount,float slider_final_amount)
    {
        float fill_time = 0.75f;
        float timer = 0f;

        while (timer <= fill_time)
        {            
            timer = timer + Time.deltaTime;            
            skill_bar.GetComponent<Image>().fillAmount = slider_current_amount + (1 - slider_current_amount) * ease_in_curve.Evaluate(timer/fill_time);
   
            yield return null;
        }


        fill_time = 0.75f;
        timer = 0f;

        while (timer <= fill_time)
        {            
            timer = timer + Time.deltaTime;            
            skill_bar.GetComponent<Image>().fillAmount = 0 + (slider_final_amount - 0) * ease_in_curve.Evaluate(timer/fill_time);
   
            yield return null;
        }
        scene_switcher.Find("SplashScreen/Image/Text").GetComponent<Text>().text = AppHelper.getRandomGameTips();
        StartCoroutine(GameManager.instance.waitForSceneSwitcherEntry(scene_switcher,delegate {
            if(is_ftue)
            {
                GameManager.instance.loadMainScene("","",is_ftue,ftue_step_to_send,redirect_to_dashboard);
            }else{
                GameManager.instance.coming_from_match_scene = true;
                GameManager.instance.loadMainScene("quick_match_page","",is_ftue,ftue_step_to_send,redirect_to_dashboard);
            }
        }));
    }

    /// <summary>
    /// Only the first chest entry is checked. If it is ready and the scene is MainScene, the kit
    /// panel is shown and wired to collect that chest; if it is ready outside MainScene, the panel
    /// is left as it was; if it is not ready or there are no chests, the panel is hidden.
    /// </summary>
    void checkAndRenderChest()
    {
        if(match_data.chest_data.Count > 0)
        {
            if(match_data.chest_data[0].ready_to_collect == true)
                {
                    if(SceneManager.GetActiveScene().name == "MainScene")
                    {
                        kit_panel_transform.gameObject.SetActive(true);
                        // Cleared first because the reload after collecting calls this again.
                        kit_panel_transform.Find("Kit").GetComponent<Button>().onClick.RemoveAllListeners();
                        kit_panel_transform.Find("Kit").GetComponent<Button>().onClick.AddListener(delegate{
                            StartCoroutine(collectKit(match_data.chest_data[0].chest_id));
                        });
                    }
                }else{
                    kit_panel_transform.gameObject.SetActive(false);
                }  
        }else{
            kit_panel_transform.gameObject.SetActive(false);
        }  
        
    }

    /// <summary>
    /// Fills one panel with two batsmen from summary entry inning and two bowlers from the other
    /// entry. List indices flip with inning: for 0, Batsman1 is batsman[0] and Batsman2 is
    /// batsman[1]; for 1, Batsman1 is batsman[1], and the bowlers are entry 0's bowlers[1] then
    /// bowlers[0]. Both entries and both list items must exist.
    /// </summary>
    void renderInning(int inning,string inn ="")
    {
        // opp_inn is the other of 0 and 1; inning must be 0 or 1, since 1-inning is also used as
        // an index.
        int opp_inn=0;
        if(inning==0)
        {
            opp_inn=1;
        }
        else
        {
            opp_inn = 0;
        }
        //{//0 BATSMAN
        transform.Find("MainPanel/"+inn + "/Batsman1/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameWithoutSpace(match_data.match_summary_data[inning].batsman[inning].player_name,12);
        transform.Find("MainPanel/"+inn + "/Batsman1/Score").GetComponent<Text>().text = match_data.match_summary_data[inning].batsman[inning].runs_scored + " (" + match_data.match_summary_data[inning].batsman[inning].balls_faced + ")" ;

        //{//0 BOWLER
        transform.Find("MainPanel/"+inn + "/Bowler1/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameWithoutSpace(match_data.match_summary_data[opp_inn].bowlers[inning].player_name,12);
        // Bowler figures are runs conceded, then wickets, e.g. 24/2.
        transform.Find("MainPanel/"+inn + "/Bowler1/Score").GetComponent<Text>().text = match_data.match_summary_data[opp_inn].bowlers[inning].runs_conceded + "/" + match_data.match_summary_data[opp_inn].bowlers[inning].wickets;

        //{//1 BATSMAN
        transform.Find("MainPanel/"+inn + "/Batsman2/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameWithoutSpace(match_data.match_summary_data[inning].batsman[1-inning].player_name,12);
        transform.Find("MainPanel/"+inn + "/Batsman2/Score").GetComponent<Text>().text = match_data.match_summary_data[inning].batsman[1-inning].runs_scored + " (" + match_data.match_summary_data[inning].batsman[1-inning].balls_faced + ")" ;

        //{//1 BOWLER
        transform.Find("MainPanel/"+inn + "/Bowler2/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameWithoutSpace(match_data.match_summary_data[opp_inn].bowlers[1-inning].player_name,12);
        transform.Find("MainPanel/"+inn + "/Bowler2/Score").GetComponent<Text>().text = match_data.match_summary_data[opp_inn].bowlers[1-inning].runs_conceded + "/" + match_data.match_summary_data[opp_inn].bowlers[1-inning].wickets;
    }

    /// <summary>
    /// Wires Full Scorecard, replacing its listener on every reload. Each click instantiates a new
    /// popup, gives it innings_data as read at click time, and attaches it to the popup canvas.
    /// </summary>
    void renderScoreBoard()
    {
        transform.Find("MainPanel/FullScorecard").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("MainPanel/FullScorecard").GetComponent<Button>().onClick.AddListener(delegate {
            scorecard_popup_instance = Instantiate(scorecard_popup);
            scorecard_popup_instance.GetComponent<MatchScorecardController>().innings_data = innings_data;
            GameManager.instance.attachInPopupCanvas(scorecard_popup_instance);
        });
    }
}
