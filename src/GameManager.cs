using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;

/// <summary>
/// MainScene's hub, kept across scene loads: the auth token, the dashboard data and the current
/// user, page navigation, loaders, toasts, popups, tutorial overlays, art and sound by id, and the
/// scene loads. The MainScene objects it reaches (canvases, popups, pages) are children of its own
/// object, so they stay with it while MatchScene is shown.
/// This file: the singleton, MainScene's start, the auth token, the user and dashboard data and the
/// scene loads. The other parts are GameManager.Navigation.cs, .LoadersToastsAndPopups.cs,
/// .Tutorial.cs, .ArtAndSound.cs and .FadesAndMatchStart.cs.
/// </summary>
public partial class GameManager : BaseController
{
    public static GameManager instance;

    // Scene objects, filled by the scene.
    /// <summary>
    /// The canvas the page layout prefab is placed in ("PageLayout(Clone)").
    /// </summary>
    [Space(20)]
    public Transform parent_panel;
    public Transform page_layout_prefab;
    /// <summary>
    /// The HUD layout with OrthoLayoutController: TopHUD, HUDTop, BottomMenu, Bg.
    /// </summary>
    public Transform page_layout;
    /// <summary>
    /// Holds the pages, each a child named after its page ("RivalsVsPage", ...).
    /// </summary>
    public Transform main_container;
    public Transform popup_canvas;
    public Transform tutorial_canvas;
    /// <summary>
    /// The dashboard map with OrthoMapController.
    /// </summary>
    public Transform ortho_map;
    public Transform create_team_page;
    public Transform loader;
    public Transform toast_panel;
    public Transform app_blocker;
    public Transform map_blocker;
    public Transform hud_blocker;
    public Transform chest_animation;
    public Transform chest_anim_bg;
    public Transform god_rays;
    public Transform kit_anim_panel;
    public Transform game_asset;
    public Transform player_anim;
    public Transform player_animation_popup;
    public Transform youth_player_animation;
    public Transform rivals_clash;
    public Transform ui_camera;
    public Transform image_helper;

    [Space(20)]
    public CurrentUserData current_user_data = new CurrentUserData();
    public List<HardCurrency> hard_currency_package;
    public UniversalPopupData universal_popup_data;
    public bool is_offline_ftue;
    public bool is_on_dashboard;
    public bool show_league;
    public bool coming_from_match_scene;

    // Where loadMainScene goes once MainScene has loaded.
    private bool main_scene_requested;
    private string main_scene_page_path = "";
    private string main_scene_match_id = "";
    private bool main_scene_is_ftue;
    private int main_scene_ftue_step = -1;
    private bool main_scene_redirect_to_dashboard;
    // The clash of the match being opened (openRivalsClash).
    private GameObject rivals_clash_instance;

    void Awake()
    {
        // Kept across scene loads, as OnBoardingController is; the copy that comes with a new
        // MainScene load destroys itself, so instance keeps the first one with its data.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            SceneManager.sceneLoaded += onSceneLoaded;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // The bottom bar layout (PageLayoutController) goes first into parent_panel, where the
        // pages look for "PageLayout(Clone)".
        Transform page_layout_instance = Instantiate(page_layout_prefab);
        page_layout_instance.SetParent(parent_panel, false);
        checkAuthToken();
    }

    public string getExistingAuthToken()
    {
        return PlayerPrefs.GetString("auth_token", "");
    }

    public void setAuthToken(string new_auth_token)
    {
        PlayerPrefs.SetString("auth_token", new_auth_token);
    }

    /// <summary>
    /// MainScene's start, and the network error dialog's retry. A player past the tutorial needs
    /// the network; the "offline" token of a first launch starts the tutorial at dashboard step 1
    /// with no server; any other token loads the dashboard data from the server.
    /// </summary>
    public void checkAuthToken()
    {
        if (PlayerPrefs.GetInt("is_ftue_ended", 0) == 1 && Application.internetReachability == NetworkReachability.NotReachable)
        {
            gotoNetworkError();
        }
        else if (getExistingAuthToken() == "offline")
        {
            is_offline_ftue = true;
            // The first-time player's team is the one of OfflineServer's replies, and starts with
            // 50k finance (the tutorial's training spends 4k of it).
            current_user_data.team_id = "ftue_home_team";
            current_user_data.finance = 50000;
            ortho_map.GetComponent<OrthoMapController>().dashboard_data = getOfflineDashboardData();
            Bundle dashboard_step_data = new Bundle();
            dashboard_step_data.setInt("dashboard_step", 1);
            dashboard_step_data.setBool("is_ftue", true);
            gotoDashboard(false, dashboard_step_data);
        }
        else
        {
            gotoDashboard(true);
        }
    }

    /// <summary>
    /// The dashboard of the offline tutorial: no chests, no league, an idle training centre.
    /// </summary>
    private DashboardData getOfflineDashboardData()
    {
        DashboardData dashboard_data = new DashboardData();
        dashboard_data.user_data = new UserData();
        dashboard_data.chest_data = new List<ChestData>();
        dashboard_data.match = new MatchData();
        dashboard_data.universal_popup_data = new UniversalPopupData();
        dashboard_data.hard_currency_package = new List<HardCurrency>();
        dashboard_data.training_center_data = new TrainingCenterData();
        return dashboard_data;
    }

    /// <summary>
    /// Loads users/dashboardData and renders the HUD and the map with it (renderOrthoLayout), loads
    /// users/features to lock the buildings, opens the announcement the reply carries, then calls
    /// close_callback. show_loader keeps the loader up while the request runs.
    /// </summary>
    public IEnumerator setDashboardData(bool show_loader, Action close_callback)
    {
        if (show_loader)
        {
            startLoader();
        }
        WWW www = new WWW(ApiHelper.getDashboardData(), null, ApiHelper.getHeader());
        yield return www;
        if (show_loader)
        {
            stopLoader();
        }
        if (www.error != null)
        {
            showToast("Something went wrong, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            OrthoLayoutController ortho_layout = page_layout.GetComponent<OrthoLayoutController>();
            ortho_layout.dashboard_data = DashboardData.createFromJSON(www.text);
            // AnnouncementPopupData is not [Serializable], so JsonUtility leaves it null inside DashboardData.
            JObject announcement = JObject.Parse(www.text)["announcement_popup_data"] as JObject;
            if (announcement != null)
            {
                ortho_layout.dashboard_data.announcement_popup_data = AnnouncementPopupData.createFromJSON(announcement.ToString());
            }
            ortho_layout.renderOrthoLayout();
            StartCoroutine(ortho_layout.renderDashboardLockedStates());
            processAnnouncementResponse(ortho_layout.dashboard_data);
            if (close_callback != null)
            {
                close_callback();
            }
        }
    }

    /// <summary>
    /// Loads users/dotsData and shows the alert dots on the map.
    /// </summary>
    public IEnumerator updateDashboardDots()
    {
        WWW www = new WWW(ApiHelper.getDashboardDotData(), null, ApiHelper.getHeader());
        yield return www;
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log(www.text);
            ortho_map.GetComponent<OrthoMapController>().renderDots(DashboardDotData.createFromJSON(www.text));
        }
    }

    /// <summary>
    /// Takes the user summary a reply carried (processServerResponse). -1 numbers and empty
    /// strings are values the server did not send, so they keep what is known (a reply without a
    /// summary parses to one that holds only those).
    /// </summary>
    public void updateWithCurrentUserData(CurrentUserData data, string class_name)
    {
        if (data == null)
        {
            return;
        }
        Debug.Log("current_user_data from " + class_name);
        if (!string.IsNullOrEmpty(data.user_id)) current_user_data.user_id = data.user_id;
        if (!string.IsNullOrEmpty(data.team_id)) current_user_data.team_id = data.team_id;
        if (!string.IsNullOrEmpty(data.team_name)) current_user_data.team_name = data.team_name;
        if (!string.IsNullOrEmpty(data.user_name)) current_user_data.user_name = data.user_name;
        if (!string.IsNullOrEmpty(data.club_logo_url)) current_user_data.club_logo_url = data.club_logo_url;
        if (!string.IsNullOrEmpty(data.city_name)) current_user_data.city_name = data.city_name;
        if (data.availaible_hitcoins != -1) current_user_data.availaible_hitcoins = data.availaible_hitcoins;
        if (data.net_worth != -1) current_user_data.net_worth = data.net_worth;
        if (data.finance != -1) current_user_data.finance = data.finance;
        current_user_data.show_league_join_ftue = data.show_league_join_ftue;
        if (data.mrp_data != null)
        {
            if (data.mrp_data.current_points != -1) current_user_data.mrp_data.current_points = data.mrp_data.current_points;
            if (data.mrp_data.current_level != -1) current_user_data.mrp_data.current_level = data.mrp_data.current_level;
            if (data.mrp_data.next_level_points != -1) current_user_data.mrp_data.next_level_points = data.mrp_data.next_level_points;
        }
        updateHudWithCurrentUserData();
    }

    /// <summary>
    /// Shows current_user_data in both HUDs (the dashboard's TopHUD and the pages' HUDTop) and in
    /// the bottom bar layout's top panel.
    /// </summary>
    public void updateHudWithCurrentUserData()
    {
        string hitcoins = current_user_data.availaible_hitcoins.ToString();
        string energy = (current_user_data.net_worth / 1000).ToString();
        string finance = AppHelper.formatMoney(current_user_data.finance);
        float level_fill = (float)current_user_data.mrp_data.current_points / (float)current_user_data.mrp_data.next_level_points;
        string level = current_user_data.mrp_data.current_level.ToString();

        page_layout.Find("TopHUD/Profile/Name").GetComponent<Text>().text = current_user_data.user_name.ToUpper();
        page_layout.Find("TopHUD/Profile/MRP/Name").GetComponent<Text>().text = current_user_data.team_name.ToUpper();
        page_layout.Find("TopHUD/Data/Hitcoins/Text").GetComponent<Text>().text = hitcoins;
        page_layout.Find("TopHUD/Data/Energy/Text").GetComponent<Text>().text = energy;
        page_layout.Find("TopHUD/Data/Finance/Text").GetComponent<Text>().text = finance;
        page_layout.Find("TopHUD/Profile/MRP/FillBar").GetComponent<Image>().fillAmount = level_fill;
        page_layout.Find("TopHUD/Profile/MRP/MRPHolder/Level").GetComponent<Text>().text = level;

        page_layout.Find("HUDTop/MRP/Name").GetComponent<Text>().text = current_user_data.team_name.ToUpper();
        page_layout.Find("HUDTop/Data/Hitcoins/Text").GetComponent<Text>().text = hitcoins;
        page_layout.Find("HUDTop/Data/Energy/Text").GetComponent<Text>().text = energy;
        page_layout.Find("HUDTop/MRP/FillBar").GetComponent<Image>().fillAmount = level_fill;
        page_layout.Find("HUDTop/MRP/MRPHolder/Level").GetComponent<Text>().text = level;

        parent_panel.Find("PageLayout(Clone)").GetComponent<PageLayoutController>().renderHitcoins();
    }

    /// <summary>
    /// Goes back to MainScene from MatchScene. Once it has loaded: a tutorial match that is not the
    /// last one (ftue_step is the tutorial match number, as MatchClient.ftue_match_step) continues
    /// the tutorial at dashboard step ftue_step + 2, so match 1 leads to step 3; otherwise the
    /// page named by navigate_page_path ("quick_match_page") opens, or the dashboard.
    /// </summary>
    public void loadMainScene(string navigate_page_path = "", string match_id = "", bool is_ftue = false, int ftue_step = -1, bool redirect_to_dashboard = false)
    {
        main_scene_requested = true;
        main_scene_page_path = navigate_page_path;
        main_scene_match_id = match_id;
        main_scene_is_ftue = is_ftue;
        main_scene_ftue_step = ftue_step;
        main_scene_redirect_to_dashboard = redirect_to_dashboard;
        SceneManager.LoadScene("MainScene");
    }

    /// <summary>
    /// Opens MatchScene for the match the bundle describes (id, match_type, the teams, is_ftue,
    /// ftue_match_step, ...). The bundle stays with GameManager (setBundle) for MatchScene. The
    /// MainScene screens are hidden and the map music paused meanwhile.
    /// </summary>
    public void loadMatchScene(Bundle bundle)
    {
        setBundle(bundle);
        closeCurrentPage();
        is_on_dashboard = false;
        ortho_map.GetComponent<AudioSource>().Pause();
        showMainScreens(false);
        SceneManager.LoadScene("MatchScene");
    }

    void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // MatchScene's MatchClient plays the match that loadMatchScene was given.
        if (scene.name == "MatchScene")
        {
            FindObjectOfType<MatchClient>().setBundle(bundle);
            Destroy(rivals_clash_instance);
            return;
        }
        if (scene.name != "MainScene" || !main_scene_requested)
        {
            return;
        }
        main_scene_requested = false;
        showMainScreens(true);
        if (main_scene_is_ftue && PlayerPrefs.GetInt("is_ftue_ended", 0) == 0)
        {
            Bundle dashboard_step_data = new Bundle();
            dashboard_step_data.setInt("dashboard_step", main_scene_ftue_step + 2);
            dashboard_step_data.setBool("is_ftue", true);
            gotoDashboard(false, dashboard_step_data);
        }
        else if (!main_scene_redirect_to_dashboard && main_scene_page_path == "quick_match_page")
        {
            Bundle quick_match_page_data = new Bundle();
            quick_match_page_data.setString("match_id", main_scene_match_id);
            gotoQuickMatchPage(quick_match_page_data);
        }
        else
        {
            gotoDashboard(true);
        }
    }

    /// <summary>
    /// The MainScene screens: the HUD layout, the bottom bar layout, the pages and the map. The
    /// popup canvas with the loader and the toast stays, MatchScene uses it too.
    /// </summary>
    private void showMainScreens(bool show)
    {
        page_layout.gameObject.SetActive(show);
        parent_panel.gameObject.SetActive(show);
        main_container.gameObject.SetActive(show);
        ortho_map.gameObject.SetActive(show);
    }
}
