using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Security;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Analytics;

public class OrthoLayoutController : BaseController
{
    public Transform ortho_map;

    public Transform profile;
    public Transform power;
    public Transform currency;

    public Transform store_button;
    public Transform squad_button;
    public Transform home_button;
    public Transform quests_button;
    public Transform chat_button;
    public Transform chat_panel;
    public Transform popup_canvas;
    public Transform stadium_banner;
    public Transform settings_button;

    public DashboardData dashboard_data;
    public LockedFeaturesData locked_features_data;

    public Dictionary<string,LockedFeatures> locked_features_map = new Dictionary<string, LockedFeatures>();

    void Start()
    {
    }

    public void renderOrthoLayout(){
        GameManager.instance.hard_currency_package = dashboard_data.hard_currency_package;
        popup_canvas.Find("Shop").gameObject.GetComponent<ShopController>().initializePurchasing();
        GameManager.instance.current_user_data.team_name = dashboard_data.user_data.team_name;
        GameManager.instance.current_user_data.user_name = dashboard_data.user_data.user_name;
        GameManager.instance.current_user_data.club_logo_url = dashboard_data.club_logo_url;
        processServerResponse(dashboard_data);
        // render top header components
        getAllButtons();
        renderTopHUD2();
        ortho_map.GetComponent<OrthoMapController>().dashboard_data = dashboard_data;
        ortho_map.GetComponent<OrthoMapController>().DashboardStart();
        if (!dashboard_data.is_in_league && PlayerPrefs.GetInt("construction_completed",0) == 1 && PlayerPrefs.GetInt("stadium_inaugration",0) == 1)
        {
            GameManager.instance.show_league = false;
            ortho_map.Find("Viewport/Content/Map/Stadium").GetComponent<Image>().color = AppHelper.hexToColor("#5E5E5EFF");
            ortho_map.Find("Viewport/Content/Map/Stadium/Image").gameObject.SetActive(true);
            ortho_map.Find("Viewport/Content/Map/Stadium/Image2").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Lock").gameObject.SetActive(true);
            ortho_map.Find("Viewport/Content/Map/Stadium/Construction1").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Construction2").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Construction3").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Inaugration").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Timer").gameObject.SetActive(false);
            
            ortho_map.GetComponent<OrthoMapController>().is_in_league = dashboard_data.is_in_league;
        }
        else if(PlayerPrefs.GetInt("construction_completed",0) == 1 && PlayerPrefs.GetInt("stadium_inaugration",0) == 1){
            ortho_map.Find("Viewport/Content/Map/Stadium/Construction1").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Construction2").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Construction3").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Inaugration").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Timer").gameObject.SetActive(false);
            GameManager.instance.show_league = true;
            ortho_map.Find("Viewport/Content/Map/Stadium").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");
            ortho_map.Find("Viewport/Content/Map/Stadium/Image").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/Image2").gameObject.SetActive(true);
            ortho_map.Find("Viewport/Content/Map/Stadium/Lock").gameObject.SetActive(false);
            ortho_map.Find("Viewport/Content/Map/Stadium/MainBanner").gameObject.SetActive(true);
            ortho_map.Find("Viewport/Content/Map/Stadium/Shadow").gameObject.SetActive(true);
            StartCoroutine(fetchAndRenderImageFromUrl(ortho_map.Find("Viewport/Content/Map/Stadium/MainBanner/Mask/Panel1/Logo1").GetComponent<Image>(), dashboard_data.match.home_team_logo_url, "", 1));
            StartCoroutine(fetchAndRenderImageFromUrl(ortho_map.Find("Viewport/Content/Map/Stadium/MainBanner/Mask/Panel1/Logo2").GetComponent<Image>(), dashboard_data.match.away_team_logo_url, "", 1));
            if(dashboard_data.match.id != ""){
                ortho_map.Find("Viewport/Content/Map/Stadium/MainBanner").gameObject.SetActive(true);
                ortho_map.Find("Viewport/Content/Map/Stadium/SeasonBreakBanner").gameObject.SetActive(false);
                ortho_map.Find("Viewport/Content/Map/Stadium/MainBanner/Mask/Panel1/Team1").GetComponent<Text>().text = dashboard_data.match.home_team.name;
                ortho_map.Find("Viewport/Content/Map/Stadium/MainBanner/Mask/Panel1/Team2").GetComponent<Text>().text = dashboard_data.match.away_team.name;
                renderBanner();
            }else{
                ortho_map.Find("Viewport/Content/Map/Stadium/MainBanner").gameObject.SetActive(false);
                ortho_map.Find("Viewport/Content/Map/Stadium/SeasonBreakBanner").gameObject.SetActive(true);
            }
           ortho_map.GetComponent<OrthoMapController>().is_in_league = dashboard_data.is_in_league;
        }
        
        if(!string.IsNullOrEmpty(dashboard_data.universal_popup_data.id) && PlayerPrefs.GetString("latest_universal_popup_id","") != dashboard_data.universal_popup_data.id && PlayerPrefs.GetInt("is_ftue_ended",0) == 1){
            PlayerPrefs.SetString("latest_universal_popup_id",dashboard_data.universal_popup_data.id);
            GameManager.instance.universal_popup_data = dashboard_data.universal_popup_data;
            GameManager.instance.loadUniversalPopup();
        }

        if(PlayerPrefs.GetInt("is_ftue_ended",0) == 1){
            StartCoroutine(GameManager.instance.updateDashboardDots());
        }
    }


    IEnumerator renderDashboardData()
    {
        GameManager.instance.startLoader();
        var www = new WWW(ApiHelper.getDashboardData(), null, ApiHelper.getHeader());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.stopLoader();
            GameManager.instance.showToast("Something went wrong, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            dashboard_data = DashboardData.createFromJSON(www.text);
            renderOrthoLayout();
            StartCoroutine(renderDashboardLockedStates());
        }
    }

    public IEnumerator renderDashboardLockedStates()
    {
        var www = new WWW(ApiHelper.lockedFeatures(), null, ApiHelper.getHeader());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.stopLoader();
            GameManager.instance.showToast("Something went wrong, please check your Internet connection");
        }
        else
        {
            GameManager.instance.stopLoader();
            Debug.Log(www.text);
            locked_features_data = LockedFeaturesData.createFromJSON(www.text);
            lockAndUnlockFeatures();
        }
    }

    public void lockAndUnlockFeatures(){
        ortho_map.GetComponent<OrthoMapController>().locked_features_data = locked_features_data;
        ortho_map.GetComponent<OrthoMapController>().lockUnlockFeatures();
    }

    private void getAllButtons()
    {
        store_button.GetComponent<Button>().onClick.RemoveAllListeners();
        store_button.GetComponent<Button>().onClick.AddListener(() => {
            addTracker("BOTTOM_MENU","STORE","CLICKED");
            popup_canvas.Find("Shop").gameObject.SetActive(true);
        });

        squad_button.GetComponent<Button>().onClick.RemoveAllListeners();
        squad_button.GetComponent<Button>().onClick.AddListener(() => {
            addTracker("BOTTOM_MENU","SQUAD","CLICKED");
            GameManager.instance.gotoPlayerPage(null);
        });

        home_button.GetComponent<Button>().onClick.RemoveAllListeners();
        home_button.GetComponent<Button>().onClick.AddListener(() => {
            addTracker("BOTTOM_MENU","HOME","CLICKED");
            GameManager.instance.youth_player_animation.gameObject.SetActive(false);
            if(PlayerPrefs.GetInt("is_ftue_ended",0) == 1){
                StartCoroutine(GameManager.instance.updateDashboardDots());
            }
            StartCoroutine(renderDashboardData());
            GameManager.instance.gotoDashboard(false);
        });


        quests_button.GetComponent<Button>().onClick.RemoveAllListeners();
        quests_button.GetComponent<Button>().onClick.AddListener(() => {
            addTracker("BOTTOM_MENU","FIXTURES","CLICKED");
            if(GameManager.instance.show_league){
                GameManager.instance.gotoFixturePage();
            }else{
                GameManager.instance.openLockedPopup("Fixtures","Your League's Season (30 days) schedule","Join the League to view Fixtures",false);
            }
        });

        chat_button.GetComponent<Button>().onClick.RemoveAllListeners();
        chat_button.GetComponent<Button>().onClick.AddListener(() => {
            addTracker("BOTTOM_MENU","CHAT","CLICKED");
            GameManager.instance.showToast("Unlocks at experience level 10");
        });

        settings_button.GetComponent<Button>().onClick.RemoveAllListeners();
        settings_button.GetComponent<Button>().onClick.AddListener(() => {
            addTracker("HUD","SETTINGS","CLICKED");
            popup_canvas.Find("SettingsPage").gameObject.SetActive(true);
        });

        store_button.GetComponent<Button>().onClick.RemoveAllListeners();
        store_button.GetComponent<Button>().onClick.AddListener(() => {
            addTracker("BOTTOM_MENU","STORE","CLICKED");
            popup_canvas.Find("Shop").gameObject.SetActive(true);
        });

        transform.Find("HUDTop/Data/Hitcoins").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("HUDTop/Data/Hitcoins").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("HUD","HITCOINS","CLICKED");
            popup_canvas.Find("Shop").gameObject.SetActive(true);
        });

        transform.Find("TopHUD/Data/Hitcoins").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("TopHUD/Data/Hitcoins").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("HUD","HITCOINS","CLICKED");
            popup_canvas.Find("Shop").gameObject.SetActive(true);
        });

        transform.Find("TopHUD/Profile").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("TopHUD/Profile").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("HUD","PROFILE","CLICKED");
            GameManager.instance.gotoProfilePage(GameManager.instance.current_user_data.team_id);
        });

        transform.Find("HUDTop/MRP").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("HUDTop/MRP").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("HUD","MRP","CLICKED");
            GameManager.instance.gotoProfilePage(GameManager.instance.current_user_data.team_id);
        });
    }

    private void renderTopHUD()
    {
        Transform hud1 = transform.Find("TopHUD");
        hud1.Find("Profile/NameBar/Name").GetComponent<Text>().text = dashboard_data.user_data.user_name.ToUpper();

        // logo picture

        StartCoroutine(fetchAndRenderImageFromUrl(hud1.Find("Profile/ProfileImage").GetComponent<Image>(), dashboard_data.club_logo_url,"dashboard_icon",1));
        //render club logo
        hud1.Find("Profile/ProfileImage").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");

        //render mrp data
        hud1.Find("HUDTop/MRP/Name").GetComponent<Text>().text = dashboard_data.user_data.user_name.ToUpper();

        // render hud numbers data
        hud1.Find("HUD1/TeamName/Text").GetComponent<Text>().text = dashboard_data.user_data.team_name.ToUpper();
        hud1.Find("HUD1/Energy/Text").GetComponent<Text>().text = (GameManager.instance.current_user_data.net_worth / 1000).ToString();
        hud1.Find("HUD1/Currency/Text").GetComponent<Text>().text = GameManager.instance.current_user_data.availaible_hitcoins.ToString();

        hud1.Find("HUDTop/Data/Energy/Text").GetComponent<Text>().text = (GameManager.instance.current_user_data.net_worth / 1000).ToString();
        hud1.Find("HUDTop/Data/Hitcoins/Text").GetComponent<Text>().text = GameManager.instance.current_user_data.availaible_hitcoins.ToString();

        // render hud level bar data
        //render fill amount
        hud1.Find("HUD2/LevelBar/Fill").GetComponent<Image>().fillAmount = (float)GameManager.instance.current_user_data.mrp_data.current_points / (float)GameManager.instance.current_user_data.mrp_data.next_level_points;
        hud1.Find("HUD2/LevelBox/Level").GetComponent<Text>().text = GameManager.instance.current_user_data.mrp_data.current_level.ToString();
        hud1.Find("HUD2/Finance/Text").GetComponent<Text>().text = AppHelper.formatMoney(GameManager.instance.current_user_data.finance).ToString();
        hud1.Find("TopHUD/Data/Finance/Text").GetComponent<Text>().text = AppHelper.formatMoney(GameManager.instance.current_user_data.finance).ToString();

        hud1.Find("HUD2/MRP").GetComponent<Text>().text = "<size=45>" + GameManager.instance.current_user_data.mrp_data.current_points + "</size>" + "/" + GameManager.instance.current_user_data.mrp_data.next_level_points;

        hud1.Find("HUDTop/MRP/FillBar").GetComponent<Image>().fillAmount = (float)GameManager.instance.current_user_data.mrp_data.current_points / (float)GameManager.instance.current_user_data.mrp_data.next_level_points;
        hud1.Find("HUDTop/MRP/MRPHolder/Level").GetComponent<Text>().text = GameManager.instance.current_user_data.mrp_data.current_level.ToString();

        hud1.Find("HUDTop/BackButton").GetComponent<Button>().onClick.RemoveAllListeners();
        hud1.Find("HUDTop/BackButton").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("HUD","BACK_BUTTON","CLICKED");
            GameManager.instance.loadPreviousPanel();
        });

    }



    private void renderTopHUD2()
    {
        Transform hud1 = transform.Find("TopHUD");
        hud1.Find("Profile/Name").GetComponent<Text>().text = dashboard_data.user_data.user_name.ToUpper();
        
        // logo picture

        StartCoroutine(fetchAndRenderImageFromUrl(hud1.Find("Profile/Image/ProfileImage").GetComponent<Image>(), dashboard_data.club_logo_url,"dashboard_icon_"+dashboard_data.user_data.user_id,1));
        //render club logo
        hud1.Find("Profile/Image/ProfileImage").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFFFF");

        //render mrp data
        transform.Find("HUDTop/MRP/Name").GetComponent<Text>().text = dashboard_data.user_data.team_name.ToUpper();
        hud1.Find("Profile/MRP/Name").GetComponent<Text>().text = dashboard_data.user_data.team_name.ToUpper();

        // render hud numbers data
        hud1.Find("Data/Energy/Text").GetComponent<Text>().text = (GameManager.instance.current_user_data.net_worth / 1000).ToString();
        hud1.Find("Data/Hitcoins/Text").GetComponent<Text>().text = GameManager.instance.current_user_data.availaible_hitcoins.ToString();

        transform.Find("HUDTop/Data/Energy/Text").GetComponent<Text>().text = (GameManager.instance.current_user_data.net_worth / 1000).ToString();
        transform.Find("HUDTop/Data/Hitcoins/Text").GetComponent<Text>().text = GameManager.instance.current_user_data.availaible_hitcoins.ToString();

        // render hud level bar data
        //render fill amount
        hud1.Find("Profile/MRP/FillBar").GetComponent<Image>().fillAmount = (float)GameManager.instance.current_user_data.mrp_data.current_points / (float)GameManager.instance.current_user_data.mrp_data.next_level_points;
        hud1.Find("Profile/MRP/MRPHolder/Level").GetComponent<Text>().text = GameManager.instance.current_user_data.mrp_data.current_level.ToString();
        hud1.Find("Data/Finance/Text").GetComponent<Text>().text = AppHelper.formatMoney(GameManager.instance.current_user_data.finance).ToString();
        transform.Find("TopHUD/Data/Finance/Text").GetComponent<Text>().text = AppHelper.formatMoney(GameManager.instance.current_user_data.finance).ToString();

        transform.Find("HUDTop/MRP/FillBar").GetComponent<Image>().fillAmount = (float)GameManager.instance.current_user_data.mrp_data.current_points / (float)GameManager.instance.current_user_data.mrp_data.next_level_points;
        transform.Find("HUDTop/MRP/MRPHolder/Level").GetComponent<Text>().text = GameManager.instance.current_user_data.mrp_data.current_level.ToString();

        transform.Find("HUDTop/BackButton").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("HUDTop/BackButton").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("HUD","BACK_BUTTON","CLICKED");
            GameManager.instance.loadPreviousPanel();
        });

        transform.Find("HUDTop/Home").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("HUDTop/Home").GetComponent<Button>().onClick.AddListener(() => {
            GameManager.instance.gotoDashboard(false, null, true);
        });
    }

    private void renderBanner()
    {
        Transform match1 = stadium_banner.Find("MainBanner/Mask/Panel1");
        Transform match2 = stadium_banner.Find("MainBanner/Mask/Panel2");
        Transform match3 = stadium_banner.Find("MainBanner/Mask/Panel3");

        if (dashboard_data.match.id != null && dashboard_data.match.id != "")
        {
            match1.Find("Team1").GetComponent<Text>().text = dashboard_data.match.home_team.name;
            match1.Find("Team2").GetComponent<Text>().text = dashboard_data.match.away_team.name;

            if(dashboard_data.match.time_left_to_start > 172800){
                match2.Find("TimerDays").gameObject.SetActive(true);
                match2.Find("TimerDays").GetComponent<CountDownTimer>().time_left = dashboard_data.match.time_left_to_start;
                match2.Find("Timer").gameObject.SetActive(false);
                match2.Find("Hrs").gameObject.SetActive(false);
                match2.Find("Minutes").gameObject.SetActive(false);
                match2.Find("Seconds").gameObject.SetActive(false);
            }else{
                match2.Find("TimerDays").gameObject.SetActive(false);
                match2.Find("Timer").GetComponent<CountDownTimer>().time_left = dashboard_data.match.time_left_to_start;
                match2.Find("Timer").gameObject.SetActive(true);
                match2.Find("Hrs").gameObject.SetActive(true);
                match2.Find("Minutes").gameObject.SetActive(true);
                match2.Find("Seconds").gameObject.SetActive(true);
            }

            match1.GetComponent<Button>().onClick.RemoveAllListeners();
            match1.GetComponent<Button>().onClick.AddListener(() => {
                addTracker("DASHBOARD","FUTURE_MATCH_POPUP_1","CLICKED");
                GameManager.instance.openFutureMatchPopup(dashboard_data.match.id);
            });

             match2.GetComponent<Button>().onClick.RemoveAllListeners();
             match2.GetComponent<Button>().onClick.AddListener(() => {
                addTracker("DASHBOARD","FUTURE_MATCH_POPUP_2","CLICKED");
                 GameManager.instance.openFutureMatchPopup(dashboard_data.match.id);
             });

            match3.GetComponent<Button>().onClick.RemoveAllListeners();
            match3.GetComponent<Button>().onClick.AddListener(() => {
                addTracker("DASHBOARD","FUTURE_MATCH_POPUP_3","CLICKED");
                GameManager.instance.openFutureMatchPopup(dashboard_data.match.id);
            });

        }
        else
        {
            stadium_banner.Find("MainBanner").gameObject.SetActive(false);
        }
    }
}
