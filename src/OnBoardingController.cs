/*
 * Decides at startup whether to send the player straight into the main scene or to show a splash
 * screen, a server gate and a login panel first. Start checks whether first-time onboarding has
 * finished. If it has not, an offline session is set up and MainScene loads at once. If it has,
 * getSiteIndexData asks the server whether the app may continue, then fetches the catalogue,
 * checks connectivity and the stored auth token, and ends in either the login panel or
 * loadMainSceneAsync. One persistent instance also serves toasts, the loader, dropdown popovers
 * and server-backed local notification scheduling, all keyed on PlayerPrefs values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Firebase.Auth;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

public class OnBoardingController:BaseController
{
    public Transform network_error_toast;
    public static OnBoardingController instance;
    public Transform login_transform;
    public Transform  splash_screen;
    public Transform dropdown_window_prefeb;
    public Transform loader_instance;
    public Transform toast_panel;
    public SiteIndexData site_index_data;
    [Space(20)]
    public Transform server_mnt;
    public Transform update_app;
    public Transform canvas;
    /// <summary>
    /// Sets the canvas scale mode before branching, so every later screen uses it.
    /// </summary>
    void Start()
    {
        setFirebaseUser();
        // A ratio above 1.4 is treated as landscape. For example, 1920x1080 gives 1.78, so the
        // canvas matches width (0). A portrait 1080x1920 gives 0.56, so it matches height (1).
        if(returnScreenResolutionNew() >1.4f){
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }else{
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
        }
        if(PlayerPrefs.GetInt("is_ftue_ended",0) == 1){
            StartCoroutine(getSiteIndexData());
        }else{
            // First run: the site index check, the catalogue fetch and the login are all skipped.
            addTracker("FIRSTTIME","SPLASH","SEEN");
            if(PlayerPrefs.HasKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER)))
            {
                LocalNotificationHelper.cancelScheduledNotification(PlayerPrefs.GetString(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER)), LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER);
                PlayerPrefs.DeleteKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER));
            }
            // The opponent name call is given the player's name as its argument; the player call
            // gets an empty string.
            string player_random_name = AppHelper.getRandomPlayerName("");
            string opponent_random_name = AppHelper.getRandomPlayerName(player_random_name);
            PlayerPrefs.SetString("player_1_name",player_random_name);
            PlayerPrefs.SetString("player_2_name",opponent_random_name);
            // A literal token is stored so that later checkAuthToken calls find a non-empty
            // auth_token and never show the login panel.
            string new_auth_token = "offline";
            PlayerPrefs.SetString("auth_token",new_auth_token);
            
            loadMainScene();
        }

    }
    /// <summary>
    /// Marks each listed onboarding step as done by setting its flag to 1.
    /// </summary>
    private void removeFtue(){
        PlayerPrefs.SetInt("ftue_first_dashboard",1);
        PlayerPrefs.SetInt("ftue_first_scout",1);
        PlayerPrefs.SetInt("ftue_first_player_page",1);
        PlayerPrefs.SetInt("ftue_first_match",1);
        PlayerPrefs.SetInt("ftue_second_scout",1);
        PlayerPrefs.SetInt("ftue_second_player_page",1);
        PlayerPrefs.SetInt("construction_completed",1);
        PlayerPrefs.SetInt("stadium_inaugration",1);
    }

    IEnumerator getSiteIndexData()
    {
        // Both gate panels are hidden first, so a retry from the maintenance button starts from a
        // clean screen.
        server_mnt.gameObject.SetActive(false);
        update_app.gameObject.SetActive(false);
        WWW www = new WWW(ApiHelper.indexAPI());
        yield return www;
        // On a network error the failure is only logged; no panel is shown and the splash stays
        // where it was.
        if(www.error != null)
        {
            Debug.Log(www.error);
        }else{
            this.site_index_data = SiteIndexData.createFromJSON(www.text);
            Debug.Log(www.text);
            // can_proceed defaults to true in SiteIndexData, so a response without that field lets
            // the app continue.
            if(site_index_data.can_proceed){
                StartCoroutine(waitForLoader());
            }else{
                // Any action other than these two strings, with can_proceed false, leaves the
                // splash showing with nothing rendered.
                if(site_index_data.action == "SERVER_MAINTANENCE"){
                    renderServerMnt();
                }else if(site_index_data.action == "FORCE_UPDATE"){
                    renderForceUpdate();
                }
            }
        }

    }
    void renderServerMnt(){
        server_mnt.gameObject.SetActive(true);
        server_mnt.Find("Box/Header/Text").GetComponent<Text>().text = site_index_data.title;
        server_mnt.Find("Box/Message").GetComponent<Text>().text   = site_index_data.message;
        // Listeners are cleared before one is added, so repeated renders do not stack several
        // retries on one click.
        server_mnt.Find("Box/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        server_mnt.Find("Box/Button").GetComponent<Button>().onClick.AddListener(delegate{
            // Retry re-runs the whole index check, which hides this panel again first.
            StartCoroutine(getSiteIndexData());
        });
    }
    void renderForceUpdate(){
        update_app.gameObject.SetActive(true);
        update_app.Find("Box/Header/Text").GetComponent<Text>().text = site_index_data.title;
        update_app.Find("Box/Message").GetComponent<Text>().text   = site_index_data.message;
        update_app.Find("Box/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        update_app.Find("Box/Button").GetComponent<Button>().onClick.AddListener(delegate{
            Application.OpenURL(site_index_data.url);
        });
    }
    /// <summary>
    /// Advances the progress bar and starts the catalogue fetch without waiting for it. After 0.2
    /// seconds checkAuthToken runs whether or not the catalogue has arrived.
    /// </summary>
    IEnumerator waitForLoader()
    {
        splash_screen.Find("Bar/Fill").GetComponent<Image>().fillAmount = 0.2f;
        
        StartCoroutine(this.getCatalogueData());
        
        splash_screen.Find("Bar/Fill").GetComponent<Image>().fillAmount = 0.5f;
        yield return new WaitForSeconds(0.2f);
        this.checkAuthToken();
    }
    IEnumerator getCatalogueData(){
        WWW www = new WWW(ApiHelper.catalogueData());
        yield return www;
        if(www.error != null)
        {
            // On failure only the loader is hidden; CatalougeHelper keeps whatever catalogue it
            // held before.
            OnBoardingController.instance.stopLoader();
        }else{
            Debug.Log(www.text);
            CatalougeData catalouge_data = CatalougeData.createFromJSON(www.text); 
            CatalougeHelper.instance.catalouge_data = catalouge_data;
        }
    }
    void Awake()
    {
        // Keeps one controller alive across scene loads. A copy created when the scene loads again
        // destroys its own GameObject, so instance always points at the first one.
        if (instance == null) //if there is no instance already
        {   
            DontDestroyOnLoad(gameObject); //keep the GameObject, this component is attached to, across different scenes
            instance = this;
        } 
        else if (instance != this) //if there is already an instance and it's not `this` instance
        {
            Destroy(gameObject); //Destroy the game object, this component is attached to
        }

    }
    public void checkAuthToken() 
    {

        // A missing connection only blocks players who have finished onboarding; first-run players
        // reach this branch regardless of network state.
        if(PlayerPrefs.GetInt("is_ftue_ended",0) == 1 && Application.internetReachability == NetworkReachability.NotReachable){
            renderNetworkErrorPopup();
            network_error_toast.gameObject.SetActive(true);
        }else{
            network_error_toast.gameObject.SetActive(false);
            // Any non-empty stored token counts as logged in. The token's value is not checked
            // here.
            if(PlayerPrefs.GetString("auth_token","") != ""){
                if(PlayerPrefs.HasKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER)))
                {
                    LocalNotificationHelper.cancelScheduledNotification(PlayerPrefs.GetString(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER)), LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER);
                    PlayerPrefs.DeleteKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER));
                }
                loadMainScene();
            }else{
                // The login panel is always shown in width-match mode, whatever the aspect ratio
                // chosen in Start.
                canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
                playServiceLogin();
            }
        }
        
    }
    public void renderNetworkErrorPopup()
    {
        // Reparents the toast beside the login panel so it shares that panel's canvas.
        network_error_toast.SetParent(login_transform.parent,false);
        network_error_toast.Find("Dialog/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        network_error_toast.Find("Dialog/Button").GetComponent<Button>().onClick.AddListener(delegate{
            // The button only retries when onboarding has finished and the network is reachable.
            // In that case checkAuthToken takes its else branch and hides the toast again;
            // otherwise the click does nothing.
            if(PlayerPrefs.GetInt("is_ftue_ended",0) == 1 && Application.internetReachability != NetworkReachability.NotReachable){
                network_error_toast.gameObject.SetActive(true);
                this.checkAuthToken();
            }
        });
    }
    public void playServiceLogin()
    {
        login_transform.gameObject.SetActive(true);
    }
    public void OpenLoginPage()
    {
        splash_screen.gameObject.SetActive(false);
    }
    public void loadMainScene(string navigate_page_path = "",string match_id = "")
    {
        StartCoroutine(this.loadMainSceneAsync());
    }
    /// <summary>
    /// Loads MainScene in the background but holds activation. Unity reports progress up to 0.9
    /// while activation is held, so the first loop waits for that point.
    /// </summary>
    private IEnumerator loadMainSceneAsync()
    {
        AsyncOperation AO = SceneManager.LoadSceneAsync("MainScene");
        AO.allowSceneActivation = false;
        while (AO.progress < 0.9f)
        {
            yield return null;
        }
        // Animates the bar from 0.5 toward 1 in 0.01 steps every 0.08 seconds: about 50 steps,
        // roughly 4 seconds, before the scene is allowed to activate.
        float to_show_value = 0.5f;
        while (to_show_value <1)
        {
            splash_screen.Find("Bar/Fill").GetComponent<Image>().fillAmount = to_show_value;
            to_show_value+=0.01f;
            yield return new WaitForSeconds(0.08f);
        }
        AO.allowSceneActivation = true;
    }
    void OnSceneLoadedNew(Scene scene, LoadSceneMode mode)
    {
        // Keeps the screen awake, then unsubscribes so the handler runs at most once per
        // subscription.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SceneManager.sceneLoaded -= OnSceneLoadedNew;
    }
    /// <summary>
    /// Each call starts its own 2-second timer, so the panel hides two seconds after whichever
    /// call's timer ends first.
    /// </summary>
    public void showToast(string message)
    {
        toast_panel.SetParent(login_transform.parent,false);
        toast_panel.gameObject.SetActive(true);
        toast_panel.Find("Toast/Text").GetComponent<Text>().text = message;
        StartCoroutine(waitAndRemoveToast());
    }
    IEnumerator waitAndRemoveToast()
    {
        yield return new WaitForSeconds(2);
        toast_panel.gameObject.SetActive(false);
    }
    public void startLoader(){
        loader_instance.gameObject.SetActive(true);
    }
    public void stopLoader(){
        loader_instance.gameObject.SetActive(false);
    }
    /// <summary>
    /// Fills an instantiated copy of the dropdown prefab using its existing child rows. Options
    /// beyond the number of rows are not shown, and rows beyond the number of options keep their
    /// prefab state. For example, 2 options and 5 rows activates the first two, and tapping the
    /// second calls callback(1).
    /// </summary>
    public void showDropDownPopover(string title,List<string> options,bool dismiss_allowed,Action<int> callback,int highlighted_item_index = -1)
    {
        Transform active_dropdown_window_prefeb_instance = Instantiate(this.dropdown_window_prefeb,this.dropdown_window_prefeb.position,Quaternion.identity);
        active_dropdown_window_prefeb_instance.SetParent(login_transform.parent,false);
        active_dropdown_window_prefeb_instance.Find("InnerPanel/Head/Text").GetComponent<Text>().text = title;
        Transform active_options_loop_container = active_dropdown_window_prefeb_instance.Find("InnerPanel/Body/ViewPort/Content");
        int options_count = options.Count;
        int option_count = 0;
        foreach(Transform child in active_options_loop_container)
        {
            // The index is copied before the counter increments, so each row's closure keeps its
            // own value instead of the final count.
            int local_index = option_count;
            if(option_count == options_count)
            {
                break;
            }
            child.gameObject.SetActive(true);
            child.Find("Text").GetComponent<Text>().text = options[option_count];
            option_count = option_count + 1;
            child.GetComponent<Button>().onClick.AddListener(
                delegate{
                    callback(local_index);
                    // Choosing an option both reports it and destroys the whole popover.
                    Destroy(active_dropdown_window_prefeb_instance.gameObject);
                });

        }
        // When dismissal is allowed, a tap on the popover's root Button closes it without calling
        // the callback.
        if(dismiss_allowed)
        {
            active_dropdown_window_prefeb_instance.GetComponent<Button>().onClick.AddListener(
                delegate{
                    Destroy(active_dropdown_window_prefeb_instance.gameObject);
                });
        }
    }
    public void setAuthToken(string new_auth_token)
    {
        PlayerPrefs.SetString("auth_token",new_auth_token);
    }
    public string getExistingAuthToken()
    {
        return PlayerPrefs.GetString("auth_token","");
    }
    /// <summary>
    /// Creates or updates a server-side record for a notification type, then schedules the same
    /// notification on the device. A stored reference under the type's key decides which request is
    /// sent.
    /// </summary>
    public IEnumerator scheduleLocalNotificationAndSendToServer(string type,long delayMs,string title,string message)
    {
        string notification_ref;
        UnityWebRequest request;
        if(!PlayerPrefs.HasKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(type))){
            DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            long cur_time = (long)(System.DateTime.UtcNow - epochStart).TotalSeconds;
            // A new reference is Unix seconds, a hyphen, then the auth token. A first-run device
            // would get something like N-offline.
            notification_ref = cur_time.ToString()+"-"+getExistingAuthToken();
            RequestDataModel requestDataModel = new RequestDataModel();
            requestDataModel.addField("delayMs",delayMs.ToString());
            requestDataModel.addField("type",type);
            requestDataModel.addField("notification_ref",notification_ref);
            requestDataModel.addField("device_type",AppHelper.getDeviceType());
            request = new UnityWebRequest(ApiHelper.scheduleLocalPn(), "POST");
            byte[] bytesToSend = new System.Text.UTF8Encoding().GetBytes(requestDataModel.getRequestData());
            request.uploadHandler                                   = new UploadHandlerRaw(bytesToSend);
            request.downloadHandler                                 = new DownloadHandlerBuffer();
            request.SetRequestHeader("x-auth-token", getExistingAuthToken());
            request.SetRequestHeader("Content-Type", "application/json");
            // The request is awaited, but its result is not inspected before the steps after the
            // if/else.
            yield return request.SendWebRequest();
        }else{
            // The reschedule path reuses the stored reference so the server can match its existing
            // record.
            notification_ref = PlayerPrefs.GetString(LocalNotificationHelper.getLocalPnPrefKeyFromType(type));
            RequestDataModel requestDataModel = new RequestDataModel();
            requestDataModel.addField("type",type);
            requestDataModel.addField("notification_ref",notification_ref);
            requestDataModel.addField("delayMs",delayMs);
            request = UnityWebRequest.Put(ApiHelper.rescheduleLocalPn(), requestDataModel.getRequestData());
            request.SetRequestHeader("x-auth-token", getExistingAuthToken());
            request.SetRequestHeader("Content-Type", "application/json");
            yield return request.SendWebRequest();
        }
        // The reference is stored and the local notification scheduled after either branch,
        // whatever the server's response was.
        PlayerPrefs.SetString(LocalNotificationHelper.getLocalPnPrefKeyFromType(type), notification_ref);
        LocalNotificationHelper.scheduleNotification(type,delayMs,title,message,notification_ref);
    }
    /// <summary>
    /// Width divided by height, cast to float to avoid integer division. Start compares it with
    /// 1.4.
    /// </summary>
    public float returnScreenResolutionNew(){
        return (float)Screen.width/(float)Screen.height;
    }
}

/// <summary>
/// Fields filled by JsonUtility from the index API response. Field names must match the JSON keys
/// exactly, and missing keys keep the values set here.
/// </summary>
[System.Serializable]
public class SiteIndexData : _ResponseDataModel{
	public bool can_proceed = true;
	public string action;
	public string message;
	public string title;
	public string url;
	public static SiteIndexData createFromJSON(string json_string)
	{
		return JsonUtility.FromJson<SiteIndexData>(json_string);
	}
}
