/*
 * Runs the first-run team creation screen, from loading the catalogue to registering the player
 * and saving the team. Start checks for a network connection. It then starts the Firebase
 * dependency check, which sets up auth listeners, and the catalogue download, which opens the
 * page. The player gets a random team name and picks a city from a popup. Next either signs in
 * anonymously and fetches a fresh ID token, or reuses a token stored in PlayerPrefs, then posts
 * the registration form. On success it stores the returned auth token and PUTs the team name and
 * city, which registerUser and createTeam read from fields filled in by earlier steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase;
using Firebase.Auth;
using Firebase.Extensions;

public class CreateTeamController : BaseController
{

	/// <summary>
	/// Primary auth object, assigned in InitializeFirebase once dependencies resolve. It is null
	/// before that and after OnDestroy, and sendTokenToServer dereferences it, so the sign-in path
	/// expects initialization to have finished.
	/// </summary>
	protected Firebase.Auth.FirebaseAuth auth;
	string city = "";
    string team_name;
    string logText = "";
	/// <summary>
	/// While true, IdTokenChanged skips its token lookup.
	/// </summary>
	bool fetchingToken = false;
    TouchScreenKeyboard keyboard;
    /// <summary>
    /// Upper bound on the length of logText; DebugLog drops the oldest lines until the text fits.
    /// </summary>
    const int kMaxLogSize = 16382;
    bool handpointer_seen;
    /// <summary>
    /// Stays -1 until selectCityPopup picks a default city or optionPressed sets the chosen one;
    /// createTeam sends it as city_id.
    /// </summary>
    int city_id = -1;
    string referrer = "";
    public GridLayoutGroup items;
    string authCode = "";
    /// <summary>
    /// With no network the error screen is shown and nothing else starts. Otherwise the dependency
    /// check and the catalogue download run independently, so the page can open before auth is set
    /// up.
    /// </summary>
    public void Start()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
            GameManager.instance.gotoNetworkError();
        else
        {
            // ContinueWith does not return to Unity's main thread, so InitializeFirebase and the
            // error log may run on a worker thread.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    Debug.LogError(
                      "Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });

            StartCoroutine(getCatalogueData());
        }
    }


    /// <summary>
    /// Detaches both handlers from each auth object so events raised after this component is
    /// destroyed no longer reach it.
    /// </summary>
    void OnDestroy()
    {
        if (auth != null)
        {
            auth.StateChanged -= AuthStateChanged;
            auth.IdTokenChanged -= IdTokenChanged;
            auth = null;
        }
        if (otherAuth != null)
        {
            otherAuth.StateChanged -= AuthStateChanged;
            otherAuth.IdTokenChanged -= IdTokenChanged;
            otherAuth = null;
        }
    }

    protected FirebaseAuth otherAuth;
    protected string email = "";
    protected string user_name = "";
    protected string phone_number = "";
    protected string password = "";
    protected string phoneNumber = "";
    protected string receivedCode = "";

    /// <summary>
    /// Hooks the default auth instance and, when configured, a second auth object on an app named
    /// "Secondary". Both share the same two handlers.
    /// </summary>
    protected void InitializeFirebase()
    {

        Debug.Log("Setting up Firebase Auth");
        auth = FirebaseAuth.DefaultInstance;
        auth.StateChanged += AuthStateChanged;
        auth.IdTokenChanged += IdTokenChanged;
		// The secondary app is created only when ApiKey, AppId and ProjectId are all non-empty. If
		// creation throws, the error is logged and otherAuth stays null.
		if (otherAuthOptions != null &&
			!String.IsNullOrEmpty(otherAuthOptions.ApiKey) &&
			!String.IsNullOrEmpty(otherAuthOptions.AppId) &&
			!String.IsNullOrEmpty(otherAuthOptions.ProjectId)) {
			try {
				otherAuth = FirebaseAuth.GetAuth(FirebaseApp.Create(
					otherAuthOptions, "Secondary"));
				otherAuth.StateChanged += AuthStateChanged;
				otherAuth.IdTokenChanged += IdTokenChanged;
			} catch (Exception) {
				Debug.Log("ERROR: Failed to initialize secondary authentication object.");
			}
		}
        AuthStateChanged(this, null);
    }
    /// <summary>
    /// Options checked by InitializeFirebase to decide whether to build the secondary auth object.
    /// </summary>
    AppOptions otherAuthOptions = new AppOptions
    {
        ApiKey = "YOUR_API_KEY",
        AppId = "YOUR_APP_ID",
        ProjectId = "YOUR_PROJECT_ID"
    };

    // Track state changes of the auth object.
    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // userByAuth remembers, per Firebase app name, the user last seen for that auth object;
        // with a non-auth sender nothing is looked up.
        FirebaseAuth senderAuth = sender as FirebaseAuth;
        FirebaseUser user = null;
        if (senderAuth != null) userByAuth.TryGetValue(senderAuth.App.Name, out user);
        // Only the primary auth updates the map; events from otherAuth pass through unchanged.
        if (senderAuth == auth && senderAuth.CurrentUser != user)
        {
            // Example: stored null and current user U gives signedIn true, so "Signed in" is
            // logged and U is stored. Stored U and current null logs "Signed out" and stores null.
            bool signedIn = user != senderAuth.CurrentUser && senderAuth.CurrentUser != null;
            if (!signedIn && user != null)
            {
                Debug.Log("Signed out " + user.UserId);
            }
            user = senderAuth.CurrentUser;
            userByAuth[senderAuth.App.Name] = user;
            if (signedIn)
            {
                Debug.Log("Signed in " + user.UserId);
            }
        }
    }

    // Track ID token changes.
    void IdTokenChanged(object sender, System.EventArgs eventArgs)
    {
        FirebaseAuth senderAuth = sender as FirebaseAuth;
        // Only reacts for the primary auth with a signed-in user.
        if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken)
        {
            // Passing false asks for no forced refresh; only the first eight characters of the
            // token reach the log.
            senderAuth.CurrentUser.TokenAsync(false).ContinueWith(
            task => DebugLog(String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
        }
    }

    /// <summary>
    /// Keyed by FirebaseApp name, so the default app and "Secondary" each keep their own entry.
    /// </summary>
    protected Dictionary<string, FirebaseUser> userByAuth = new Dictionary<string, FirebaseUser>();

    /// <summary>
    /// Writes to the Unity console and to the capped in-memory log.
    /// </summary>
    public void DebugLog(string s)
    {
        Debug.Log(s);
        logText += s + "\n";

        // Each entry ends in a newline, so one is always found. Each pass drops the oldest line,
        // and a single entry longer than the cap leaves the text empty.
        while (logText.Length > kMaxLogSize)
        {
            int index = logText.IndexOf("\n");
            logText = logText.Substring(index + 1);
        }
    }

    //this is the first screen for ftue - ask for city
    public void openCreateTeamPage()
    {

        // Reached only after getCatalogueData succeeds. It unblocks app and map input, shows the
        // page, then fills it via selectCityPopup.
        firebaseTracker("ftue", "team_creation_page_seen");
        GameManager.instance.blockAppActions(false);
        GameManager.instance.blockMapActions(false);
        transform.gameObject.SetActive(true);
        transform.Find("TeamName").gameObject.SetActive(true);
        transform.Find("Next").gameObject.SetActive(true);
        Transform tn = transform.Find("TeamName");
        selectCityPopup();
       
    }

    /// <summary>
    /// The parsed catalogue is stored in CatalougeHelper before openCreateTeamPage runs, because
    /// selectCityPopup reads the random team name and the city list from it. On a download error
    /// only a toast is shown and the page never opens.
    /// </summary>
    IEnumerator getCatalogueData()
    {
        GameManager.instance.startLoader();
        WWW www = new WWW(ApiHelper.catalogueData());
        yield return www;

        if (www.error != null)
        {
            GameManager.instance.stopLoader();
            GameManager.instance.showToast("something went wrong");
        }
        else
        {
            Debug.Log(www.text);

            GameManager.instance.stopLoader();
            CatalougeData data = CatalougeData.createFromJSON(www.text);
            CatalougeHelper.instance.catalouge_data = data;
            openCreateTeamPage();

        }
    }

    public void selectCityPopup()
    {

        // The random name fills the label, placeholder and input field, and the touch keyboard
        // opens with it as the initial text.
        team_name = CatalougeHelper.instance.getRandomTeamName();
        Transform tnobj=transform.Find("TeamName");
        tnobj.Find("Text").GetComponent<Text>().text = team_name;
        tnobj.Find("Placeholder").GetComponent<Text>().text = team_name;
        tnobj.GetComponent<InputField>().text = team_name;
        tnobj.GetComponent<InputField>().Select();
        keyboard = TouchScreenKeyboard.Open(team_name, TouchScreenKeyboardType.Default);

        transform.Find("Next").gameObject.SetActive(true);

        List<string> cities = new List<string>();
        CityNameAndIdMap map=    CatalougeHelper.instance.getListOfCities();
        cities = map.names;

        // Preselects the fourth city, so the city list needs at least four entries or this
        // indexing throws.
        city_id = map.ids[3];
        city = map.names[3];
        // A city is now chosen, so the greyed-out Next cover is hidden.
        transform.Find("NextGreyed").gameObject.SetActive(false);
        Debug.Log(cities[0]);
        // Clearing first keeps repeated calls to selectCityPopup from stacking handlers on
        // CityImg.
        transform.Find("CityImg").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("CityImg").GetComponent<Button>().onClick.AddListener(delegate
            {
                
                transform.Find("PopupSection/CitySelection").gameObject.SetActive(true);
            
                // Child 0 is the "LaterText"; city i-1 shows in child i, made from a city
                // container when the list has too few.
                for(int i = 1; i <= cities.Count; i++)
                {
                    Transform city_container = null;
                    // Existing rows are reused. Missing ones are cloned from child 1 as a
                    // template, so the content must already hold at least one city row.
                    if (i < transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").childCount)
                    {
                        city_container = transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(i);
                    }
                    else
                    {
                        city_container = Instantiate(transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(1).transform, transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(1).transform.position, Quaternion.identity);
                        city_container.SetParent(transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content"), false);
                    }
                    city_container.gameObject.SetActive(true);
                    city_container.GetComponent<Image>().sprite = GameManager.instance.getCityLogo(cities[i - 1]);
                    city_container.Find("Name/Text").GetComponent<Text>().text = cities[i - 1];

                    // Copying i gives each closure its own index; the for variable is one shared
                    // variable and would read as Count + 1 once the loop ends.
                    int temp=i;
                    city_container.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            optionPressed(temp);
                        });
                }
            });

        // Same popup filling as CityImg, so tapping the city name opens the same list.
        transform.Find("CityNameBg").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("CityNameBg").GetComponent<Button>().onClick.AddListener(delegate
        {

            transform.Find("PopupSection/CitySelection").gameObject.SetActive(true);
            for (int i = 1; i <= cities.Count; i++)
            {
                Transform city_container = null;
                if (i < transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").childCount)
                {
                    city_container = transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(i);
                }
                else
                {
                    city_container = Instantiate(transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(1).transform, transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(1).transform.position, Quaternion.identity);
                    city_container.SetParent(transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content"), false);
                }
                city_container.gameObject.SetActive(true);
                city_container.GetComponent<Image>().sprite = GameManager.instance.getCityLogo(cities[i - 1]);
                city_container.Find("Name/Text").GetComponent<Text>().text = cities[i - 1];

                int temp = i;
                city_container.GetComponent<Button>().onClick.AddListener(delegate
                {
                    optionPressed(temp);
                });
            }
        });
        // Close only hides the popup; the current city stays selected.
        transform.Find("PopupSection/CitySelection/Header/Close").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("PopupSection/CitySelection/Header/Close").GetComponent<Button>().onClick.AddListener(delegate
            {
                transform.Find("PopupSection/CitySelection").gameObject.SetActive(false);
            });


        // Tutorial pointer shown below CityImg. Its click replays CityImg's own onClick, so the
        // popup opens exactly as a direct tap would.
        HandPointerData h_data = new HandPointerData();
        h_data.pointer_panel = transform.Find("CityImg").gameObject;
        h_data.position = "BOTTOM";

        firebaseTracker("ftue", "hand_pointer_team_creation_seen");
        h_data.onClickListener = delegate
        {
            firebaseTracker("ftue", "hand_pointer_team_creation_clicked");
            transform.Find("CityImg").GetComponent<Button>().onClick.Invoke();

            GameManager.instance.blockAppActions(false);
            GameManager.instance.blockMapActions(false);

        };
        GameManager.instance.renderTutorial(h_data);

        transform.Find("Next").gameObject.SetActive(true);
        transform.Find("Next").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Next").GetComponent<Button>().onClick.AddListener(delegate
        {
            // Reads the field at click time, so edits made after the prefill are sent.
            team_name = transform.Find("TeamName").GetComponent<InputField>().text;
            // The placeholder wording is refused, and so are names of one to three characters.
            if (team_name == "Enter Your Name" || team_name.Length <= 3)
            {
                GameManager.instance.showToast("Enter a valid team name");
                return;
            }
            firebaseTracker("ftue", "crete_team_next_clicked");
            GameManager.instance.startLoader();

            // Without a stored token the player signs in anonymously first. Both paths end in
            // registerUser, the anonymous one after a fresh token is fetched.
            if (PlayerPrefs.GetString("firebase_id_tken", "") == "")
                anonymusSignup();
            else
                StartCoroutine(registerUser(PlayerPrefs.GetString("firebase_id_tken")));

        });
    }

    /// <summary>
    /// j is the row's child index, which starts at 1. Example: j = 1 reads ids[0] and child 1, the
    /// first city.
    /// </summary>
    void optionPressed(int j)
    {
        CityNameAndIdMap map = CatalougeHelper.instance.getListOfCities();
       
        city_id = map.ids[j-1];
        // The label is upper-cased, and city takes that upper-case text, which createTeam later
        // sends as city_name.
        transform.Find("CityName").GetComponent<Text>().text = transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(j).Find("Name/Text").GetComponent<Text>().text.ToUpper();
        city = transform.Find("CityName").GetComponent<Text>().text;
        transform.Find("CityImg/Logo").GetComponent<Image>().sprite = transform.Find("PopupSection/CitySelection/CityList/ViewPort/Content").GetChild(j).GetComponent<Image>().sprite;
        transform.Find("PopupSection/CitySelection").gameObject.SetActive(false);
        transform.Find("NextGreyed").gameObject.SetActive(false);
    }
        

    /// <summary>
    /// Sends the team name and city as JSON with the x-auth-token header. registerUser sets that
    /// token just before starting this coroutine. team_name is copied into the current user data
    /// before the request, whatever its result.
    /// </summary>
    IEnumerator createTeam (UserLoginData user_data)
    {

        RequestDataModel data = new RequestDataModel();
        data.addField("name", team_name);
        data.addField("city_name", city);
        data.addField("city_id", city_id);
        GameManager.instance.current_user_data.team_name = team_name;

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.setTeamNameAndCity(), data.getRequestData());
        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        // A failed save is only logged; the loader was already stopped in registerUser.
        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            ChangeNameResponseData reponse = ChangeNameResponseData.createFromJSON(www.downloadHandler.text);
            Debug.Log(www.downloadHandler.text);
            processServerResponse(reponse);

            // Both branches open the dashboard at step 5 in first-run mode; they differ only in
            // the tracking event names.
            if (user_data.is_registered_user)
            {
                firebaseTracker("signup", "old_user_login_success");
                addTracker("SIGNUP", "OLD_USER_LOGIN", "SUCCESSFUL");
                Bundle args = new Bundle();
                args.setInt("dashboard_step", 5);
                args.setBool("is_ftue", true);
                GameManager.instance.updateHudWithCurrentUserData();
                GameManager.instance.gotoDashboard(false, args, false);
                this.transform.gameObject.SetActive(false);
            }
            else
            {
                firebaseTracker("signup", "new_user_login_success");
                addTracker("SIGNUP", "NEW_USER_LOGIN", "SUCCESSFUL");
                Bundle args = new Bundle();
                args.setInt("dashboard_step", 5);
                args.setBool("is_ftue", true);
                GameManager.instance.updateHudWithCurrentUserData();
                GameManager.instance.gotoDashboard(false, args, false);
                this.transform.gameObject.SetActive(false);
            }

        }
    }

    void anonymusSignup()
    {

        // This local hides the field but refers to the same default instance. Its continuation
        // runs on the main thread, so HandleSignInWithUser can start coroutines.
        FirebaseAuth auth = FirebaseAuth.DefaultInstance;
        auth.SignInAnonymouslyAsync().ContinueWithOnMainThread(HandleSignInWithUser);

    }


    // Called when a sign-in without fetching profile data completes.
    void HandleSignInWithUser(Task<FirebaseUser> task)
    {
        // On failure LogTaskCompletion has already stopped the loader, and the flow ends here.
        if (LogTaskCompletion(task, "Sign-in"))
        {
            FirebaseUser user = task.Result;
            // Profile values from Firebase fill email and user_name only where they are still
            // empty.
            if (email == "") { email = user.Email; }
            if (user_name == "") { user_name = user.DisplayName; }
            firebaseTracker("signup", "sign_in_success");
            StartCoroutine(sendTokenToServer());

            DebugLog(String.Format("{0} signed in", task.Result.DisplayName));
        }
    }

    // Log the result of the specified task, returning true if the task
    // completed successfully, false otherwise.
    protected bool LogTaskCompletion(Task task, string operation)
    {
        // IsCompleted is also true for canceled and faulted tasks, so the checks must stay in this
        // order for the last branch to mean success.
        bool complete = false;
        if (task.IsCanceled)
        {
            firebaseTracker("signup", "play_service_cancel");

            DebugLog(operation + " canceled.");
            GameManager.instance.stopLoader();
        }
        else if (task.IsFaulted)
        {
            firebaseTracker("signup", "play_service_fault");

            DebugLog(operation + " encounted an error.");
            GameManager.instance.stopLoader();
            // Flatten unwraps nested AggregateExceptions, and each inner exception's text is
            // logged and shown as a toast.
            foreach (Exception exception in task.Exception.Flatten().InnerExceptions)
            {
                string authErrorCode = "";
                Firebase.FirebaseException firebaseEx = exception as Firebase.FirebaseException;
                if (firebaseEx != null)
                {
                    authErrorCode = String.Format("AuthError.{0}: ",
                      ((AuthError)firebaseEx.ErrorCode).ToString());
                }
                Debug.Log(exception.ToString());
                GameManager.instance.showToast(exception.ToString());
            }
        }
        else if (task.IsCompleted)
        {
            firebaseTracker("signup", "play_service_ccompleted");

            DebugLog(operation + " completed");
            complete = true;
        }
        return complete;
    }
    /// <summary>
    /// The coroutine only starts the request and yields once; the real work happens in the
    /// continuation. Passing true forces a freshly issued ID token, which is then sent to
    /// registerUser.
    /// </summary>
    IEnumerator sendTokenToServer()
    {
        auth.CurrentUser.TokenAsync(true).ContinueWithOnMainThread(
          task =>
          {
              // A canceled or failed token request stops the loader and ends the flow without
              // registering.
              if (task.IsCanceled)
              {
                  firebaseTracker("signup", "server_token_cancel");

                  GameManager.instance.stopLoader();
                  Debug.LogError("TokenAsync was canceled.");
                  return;
              }

              if (task.IsFaulted)
              {
                  firebaseTracker("signup", "server_token_fault");

                  GameManager.instance.stopLoader();
                  Debug.LogError("TokenAsync encountered an error: " + task.Exception);
                  return;
              }

              string idToken = task.Result;
              // The continuation runs on the main thread, so StartCoroutine is safe here.
              StartCoroutine(registerUser(idToken));
          });
        yield return null;
    }


    /// <summary>
    /// Fills the profile fields with fixed test values and posts to the test-user endpoint through
    /// registerUser's url parameter.
    /// </summary>
    void registerForUnityEditor()
    {
        email = "testuser@mail.example";
        user_name = AppHelper.getRandomUsername();
        phone_number =  AppHelper.getRandomPhoneNumber();
        password = "TEST_USER_PASSWORD";
        string idToken = "TEST_USER_ID_TOKEN";
        StartCoroutine(registerUser(idToken, ApiHelper.registerNewTestUser()));
    }



    /// <summary>
    /// Posts the token, profile fields and device details as a form. An empty url falls back to the
    /// normal registration endpoint.
    /// </summary>
    IEnumerator registerUser(string idToken ,string url="")
    {
        firebaseTracker("signup", "server_token_success");

        WWWForm data = new WWWForm();
        data.AddField("id_token", idToken);
        data.AddField("email_id", email);
        data.AddField("user_name", user_name);
        data.AddField("phone_number", phone_number);
        data.AddField("password", password);
        data.AddField("campaign_source", referrer);
        data.AddField("device_model", SystemInfo.deviceModel);
		data.AddField("device_width", Screen.width);
		data.AddField("device_height", Screen.height);
        data.AddField("device_id",AppHelper.getDeviceId());
        data.AddField("player_1_name", PlayerPrefs.GetString("player_1_name"));
        data.AddField("player_2_name", PlayerPrefs.GetString("player_2_name"));
        data.AddField("device_os_version", SystemInfo.operatingSystem);

		
        if (url == "")
         url= ApiHelper.registerNewUser();
   

      GameManager.instance.startLoader();
        WWW www = new WWW(url, data);
        yield return www;

        // On failure the loader stops and a toast appears, but nothing is saved, so Next can be
        // pressed again.
        if (www.error != null)
        {
                 firebaseTracker("signup", "server_user_fail");

            Debug.Log("Error");
            Debug.Log(www.error);
            GameManager.instance.showToast("SomeThing Went Wring");
            GameManager.instance.stopLoader();
        }
        else
        {
            // Marks team creation as reached on this device before the server response is
            // processed.
            PlayerPrefs.SetInt("ftue_create_team",1); 
            GameManager.instance.stopLoader();
            DateTime current_time = DateTime.Now;
            // Reminder time is 20:00 tomorrow. Example: at 09:30 today the delay is 34.5 hours, or
            // 124,200,000 ms.
            DateTime time_to_open_game_desired = DateTime.Today.AddDays(1).AddHours(20);
            
            UserLoginData response = UserLoginData.createFromJSON(www.text);
            addTracker("FIRSTTIME", "USERID", "GENERATED");
            // The token must be stored before createTeam starts, because that coroutine reads it
            // for its auth header.
            GameManager.instance.setAuthToken(response.token);
            processServerResponse(response);
            StartCoroutine(GameManager.instance.scheduleLocalNotificationAndSendToServer(LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER, (long)(time_to_open_game_desired - current_time).TotalMilliseconds, "Pelrovo Superstars", "The boys are ready to play the next match, let's go!"));
            StartCoroutine(createTeam(response));
        }
    }
    
    /// <summary>
    /// Stays UnavailableOther until the dependency check in Start assigns its result.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
}
