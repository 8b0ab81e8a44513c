/*
 * Runs the sign-up screen, which signs a player in through Facebook, Google Play Games, Google, a
 * phone code, email and password, or as a guest, and then registers that player with the game
 * server. Every route ends in a Firebase credential sign-in, then sendTokenToServer fetches a
 * fresh ID token and registerUser posts it with the collected profile and device details. A
 * successful server reply stores the server's auth token, schedules a reminder notification and
 * loads the main scene. The email, user_name and password fields are shared across these steps and
 * are only filled from the Firebase user when still empty. A separate team-creation page asks for
 * a team name and a city and sends them with the stored auth token.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Firebase;
using Firebase.Analytics;
using System;
using System.Threading.Tasks;
using Firebase.Auth;
using Firebase.Extensions;

using System.IO;
using Facebook.Unity;
using UnityEngine.Networking;

public class SignUpPageController : BaseController
{
    /// <summary>
    /// Profile values are collected step by step (form input, then the Firebase user) and are all
    /// read later by registerUser.
    /// </summary>
    protected string email = "";
    protected string user_name = "";
    protected string team_name = "";
    protected string phone_number = "";
    protected string password = "";
    private string city = "";
    /// <summary>
    /// Holds the Play Games server auth code that googlePlaySignInProceed turns into a Firebase
    /// credential.
    /// </summary>
    private string authCode = "";
    /// <summary>
    /// Filled once in Start and sent to the server as campaign_source.
    /// </summary>
    private string referrer = "";
    /// <summary>
    /// Parent of the sign-up buttons and input fields, which are looked up by child name, so
    /// renaming a child in the scene breaks the lookup.
    /// </summary>
    public Transform register_panel;

    /// <summary>
    /// The Facebook SDK must be initialised before logIn can be used; if it already is, only the
    /// app activation is reported.
    /// </summary>
    private void Awake()
    {
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(null, null, null);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    public void logIn()
    {
        // onLogIn runs when the Facebook dialog closes, whether or not the player logged in.
        FB.LogInWithReadPermissions(null, onLogIn);
    }
    
    void onLogIn(ILoginResult result)
    {
        // Success is judged from the SDK's logged-in state rather than from the result object.
        if (FB.IsLoggedIn)
        { 
            addTracker("SIGNUP", "FACEBOOK_LOGIN", "COMPLETED");
            // The Facebook access token becomes a Firebase credential, so the player still ends up
            // in the shared Firebase sign-in path.
            Credential c = FacebookAuthProvider.GetCredential(AccessToken.CurrentAccessToken.TokenString);
            signInWithCredential(c);
        } else 
        {
            addTracker("SIGNUP", "FACEBOOK_LOGIN", "FAILED");
            Debug.Log("log failed");
        }
    }

    // Start is called before the first frame update
    public new void Start()
    {
        // Initialises Play Games with ID-token support, starts the Firebase dependency check, and
        // at once tries a silent Google Play sign-in.
        addTracker("SIGNUP", "INIT", "INITIALISED");
        referrer = captureReferer();
        // The ID token requested here is what gmailSignup later reads to build a Google
        // credential.
        var config = new PlayGamesClientConfiguration.Builder()
            .RequestServerAuthCode(false)
            .RequestIdToken()
            .Build();        
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // Calling CheckAndFixDependenciesAsync avoids an exception on the
        // instantiation of DefaultInstance and FDefaultInstance from being thrown
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            // The status is kept in a field; auth objects and their handlers exist only if it
            // reports Available.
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
        // Runs without waiting for the dependency check above to finish.
        googlePlaySignIn();
    }

    /// <summary>
    /// Detaches the auth handlers so the auth objects stop calling into this destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        auth.StateChanged -= AuthStateChanged;
        auth.IdTokenChanged -= IdTokenChanged;
        auth = null;
        if (otherAuth != null)
        {
            otherAuth.StateChanged -= AuthStateChanged;
            otherAuth.IdTokenChanged -= IdTokenChanged;
            otherAuth = null;
        }
    }
    
    public void googlePlaySignIn() 
    {
        addTracker("SIGNUP", "GOOGLE_PLAY_SERVICES", "INITIALISED");
        // The callback starts a coroutine because googlePlaySignInProceed spreads the failure
        // path's progress bar over several frames.
        Social.localUser.Authenticate((bool success) => { 
           // handle success or failure
            StartCoroutine(googlePlaySignInProceed(success));
        });     
    }
                
    /// <summary>
    /// Returns true only when the task finished without being cancelled or faulted; callers go on
    /// to the server step only then.
    /// </summary>
    protected bool LogTaskCompletion(Task task, string operation)
    {
        bool complete = false;
        // Cancelled and faulted are tested first because IsCompleted is also true for those tasks,
        // so checking it first would report failures as success.
        if (task.IsCanceled)
        {
            addTracker("SIGNUP", "GOOGLE_PLAY_SERVICES", "CANCELLED");
            DebugLog(operation + " canceled.");
            OnBoardingController.instance.stopLoader();
        }
        else if (task.IsFaulted)
        {
            addTracker("SIGNUP", "GOOGLE_PLAY_SERVICES", "FAULTED");
            DebugLog(operation + " encounted an error.");
            OnBoardingController.instance.stopLoader();
            // Each inner exception of the flattened aggregate is logged and shown to the player as
            // its own toast.
            foreach (Exception exception in task.Exception.Flatten().InnerExceptions)
            {
                string authErrorCode = "";
                Firebase.FirebaseException firebaseEx = exception as Firebase.FirebaseException;
                if (firebaseEx != null)
                {
                    authErrorCode = String.Format("AuthError.{0}: ",
                      ((Firebase.Auth.AuthError)firebaseEx.ErrorCode).ToString());
                }
                Debug.Log(exception.ToString());
                OnBoardingController.instance.showToast(exception.ToString());
            }
        }
        else if (task.IsCompleted)
        {
            // Only this branch sets the result to true; every failure branch also stops the loader
            // so the screen does not stay blocked.
            addTracker("SIGNUP", "GOOGLE_PLAY_SERVICES", "COMPLETED");
            DebugLog(operation + " completed");
            complete = true;
        }
        return complete;
    }

    /// <summary>
    /// auth is the default Firebase instance used by phone, email and token calls; otherAuth is a
    /// second instance made only from otherAuthOptions.
    /// </summary>
    protected Firebase.Auth.FirebaseAuth auth;
    protected Firebase.Auth.FirebaseAuth otherAuth;
    private Firebase.Auth.FirebaseAuth facebookAuth;
    /// <summary>
    /// Last known user per Firebase app, keyed by app name, so AuthStateChanged can tell a new
    /// sign-in from a sign-out.
    /// </summary>
    protected Dictionary<string, Firebase.Auth.FirebaseUser> userByAuth =
      new Dictionary<string, Firebase.Auth.FirebaseUser>();
    /// <summary>
    /// Settings for the secondary Firebase app; InitializeFirebase creates it only when all three
    /// values are non-empty.
    /// </summary>
    private Firebase.AppOptions otherAuthOptions =
      new Firebase.AppOptions
      {
          ApiKey = "",
          AppId = "",
          ProjectId = ""
      };

    /// <summary>
    /// Upper bound on logText length in characters; DebugLog drops the oldest lines once it is
    /// exceeded.
    /// </summary>
    private const int kMaxLogSize = 16382;
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    private string logText = "";
    /// <summary>
    /// 60 × 1000 = 60000 ms, the one-minute wait passed to phone number verification.
    /// </summary>
    private uint phoneAuthTimeoutMs = 60 * 1000;
    /// <summary>
    /// Picks which Firebase sign-in call the phone flow uses; while false, results go to
    /// HandleSignInWithUser.
    /// </summary>
    protected bool signInAndFetchProfile = false;

    /// <summary>
    /// Must run only after the dependency check reports Available, which Start ensures; it
    /// subscribes the state and token handlers.
    /// </summary>
    protected void InitializeFirebase()
    {
        Debug.Log("Setting up Firebase Auth");

        auth = Firebase.Auth.FirebaseAuth.DefaultInstance;

        auth.StateChanged += AuthStateChanged;
        auth.IdTokenChanged += IdTokenChanged;

        // The secondary app is named "Secondary"; a failure to create it is logged and the primary
        // auth keeps working.
        if (otherAuthOptions != null && !String.IsNullOrEmpty(otherAuthOptions.ApiKey) && !String.IsNullOrEmpty(otherAuthOptions.AppId) && !String.IsNullOrEmpty(otherAuthOptions.ProjectId))
        {
            try
            {
                var app = Firebase.FirebaseApp.Create(otherAuthOptions, "Secondary");
                otherAuth = Firebase.Auth.FirebaseAuth.GetAuth(app);
                otherAuth.StateChanged += AuthStateChanged;
                otherAuth.IdTokenChanged += IdTokenChanged;
            }
            catch (System.Exception)
            {
                Debug.Log("ERROR: Failed to initialize secondary authentication object.");
            }
        }
        // The sender here is this controller, so the cast in AuthStateChanged yields null and no
        // cached user is read.
        AuthStateChanged(this, null);
    }

    // Track state changes of the auth object.
    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // Only the primary auth updates the cache; events from otherAuth are received but fall
        // through.
        Firebase.Auth.FirebaseAuth senderAuth = sender as Firebase.Auth.FirebaseAuth;
        Firebase.Auth.FirebaseUser user = null;
        if (senderAuth != null) userByAuth.TryGetValue(senderAuth.App.Name, out user);
        if (senderAuth == auth && senderAuth.CurrentUser != user)
        {
            // Signed in when the current user is non-null and differs from the cached one; a null
            // current user with a cached user means a sign-out.
            bool signedIn = user != senderAuth.CurrentUser && senderAuth.CurrentUser != null;
            if (!signedIn && user != null)
            {
                Debug.Log("Signed out " + user.UserId);
            }
            user = senderAuth.CurrentUser;
            // Storing the new user makes a repeat event with the same user fall outside the outer
            // check, so it is not logged twice.
            userByAuth[senderAuth.App.Name] = user;
            if (signedIn)
            {
                Debug.Log("Signed in " + user.UserId);
            }
        }
    }

    bool fetchingToken = false;
    /// <summary>
    /// Logs only the first eight characters of the new ID token; skipped while fetchingToken is
    /// true.
    /// </summary>
    void IdTokenChanged(object sender, System.EventArgs eventArgs)
    {
        Firebase.Auth.FirebaseAuth senderAuth = sender as Firebase.Auth.FirebaseAuth;
        if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken)
        {
            senderAuth.CurrentUser.TokenAsync(false).ContinueWith(
              task => DebugLog(
                String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
        }
    }

    // Output text to the debug log text field, as well as the console.
    public void DebugLog(string s)
    {
        Debug.Log(s);
        logText += s + "\n";

        // Each entry ends with a newline, so a newline is always there to cut at; for example a
        // 16390-character log loses whole leading lines until it is at most 16382.
        while (logText.Length > kMaxLogSize)
        {
            int index = logText.IndexOf("\n");
            logText = logText.Substring(index + 1);
        }
    }

    /// <summary>
    /// Rebinds every sign-up button; removing old listeners first keeps a repeat call from firing
    /// each action twice.
    /// </summary>
    void renderSingupPage() 
    {
        Transform email_input_field = register_panel.Find("EmailId");
        Transform password_input_field = register_panel.Find("Password");
        Transform user_input_field = register_panel.Find("UserName");

        register_panel.Find("FacebookLogin").GetComponent<Button>().onClick.RemoveAllListeners();
        register_panel.Find("FacebookLogin").GetComponent<Button>().onClick.AddListener(() => {
           addTracker("SIGNUP", "FB", "CLICKED");
           logIn();
        });

        register_panel.Find("RegisterUser").GetComponent<Button>().onClick.RemoveAllListeners();
        // Reads the three fields at click time, so edits made after the panel was drawn are used.
        register_panel.Find("RegisterUser").GetComponent<Button>().onClick.AddListener(() => {
            OnBoardingController.instance.startLoader();
            email = email_input_field.GetComponent<InputField>().text;
          password = password_input_field.GetComponent<InputField>().text;
          user_name = user_input_field.GetComponent<InputField>().text;
          CreateUserWithEmailAsync();
        });

        register_panel.Find("PhoneNumber").GetComponent<Button>().onClick.RemoveAllListeners();
        register_panel.Find("PhoneNumber").GetComponent<Button>().onClick.AddListener(() => {
            renderPhoneVerficationPopup();
        });

        register_panel.Find("GooglePlay").GetComponent<Button>().onClick.RemoveAllListeners();
        register_panel.Find("GooglePlay").GetComponent<Button>().onClick.AddListener(() => {
            googlePlaySignIn();
        });

        register_panel.Find("GooglePlus").GetComponent<Button>().onClick.RemoveAllListeners();
        register_panel.Find("GooglePlus").GetComponent<Button>().onClick.AddListener(() => {
            gmailSignup();
        });

        register_panel.Find("Guest").GetComponent<Button>().onClick.RemoveAllListeners();
        register_panel.Find("Guest").GetComponent<Button>().onClick.AddListener(() => {
            addTracker("SIGNUP", "GUEST_LOGIN", "CLICKED");
            OnBoardingController.instance.startLoader();
            anonymusSignup();
        });
    }

    /// <summary>
    /// Signs up with fixed and random test values and a placeholder token, posting to the test
    /// registration endpoint instead of going through Firebase.
    /// </summary>
    void regiterForUnityEditor()
    {
        // firebase is not working in unity editor so signup is proceeding directly with dummy values
        this.email = "testuser@mail.example";
        this.user_name = AppHelper.getRandomUsername();
        this.phone_number = AppHelper.getRandomPhoneNumber();
        this.password = "abcdabcd";
        string idToken = "TEST_USER_ID_TOKEN";

        StartCoroutine(registerUser(idToken, ApiHelper.registerNewTestUser())); 
    }

    /// <summary>
    /// Toggles between two button sets: while the arrow is visible, Facebook is shown and guest,
    /// Google and phone are hidden; otherwise the reverse, with arrow and label visibility swapped
    /// too.
    /// </summary>
    void renderOtherOptions()
    {
        register_panel.Find("OtherOptions").GetComponent<Button>().onClick.RemoveAllListeners();
        register_panel.Find("OtherOptions").GetComponent<Button>().onClick.AddListener(() => {
            if (register_panel.Find("OtherOptions/Arrow").gameObject.activeInHierarchy)
            {
                register_panel.Find("FacebookLogin").gameObject.SetActive(true);
                register_panel.Find("Guest").gameObject.SetActive(false);
                register_panel.Find("GooglePlus").gameObject.SetActive(false);
                register_panel.Find("PhoneNumber").gameObject.SetActive(false);
                register_panel.Find("OtherOptions/Arrow").gameObject.SetActive(false);
                register_panel.Find("OtherOptions/Text").gameObject.SetActive(true);
            } else 
            {
                register_panel.Find("FacebookLogin").gameObject.SetActive(false);
                register_panel.Find("Guest").gameObject.SetActive(true);
                register_panel.Find("GooglePlus").gameObject.SetActive(true);
                register_panel.Find("PhoneNumber").gameObject.SetActive(true);
                register_panel.Find("OtherOptions/Arrow").gameObject.SetActive(true);
                register_panel.Find("OtherOptions/Text").gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// The anonymous result goes through HandleSignInWithUser like the phone flow, so its email and
    /// name fill the fields only if they are still empty.
    /// </summary>
    void anonymusSignup() 
    {
        Firebase.Auth.FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ContinueWithOnMainThread(HandleSignInWithUser);
    }

    public IEnumerator googlePlaySignInProceed(bool success)
    {
        if (success)
        {
            addTracker("SIGNUP", "GOOGLE_PLAY_SERVICES", "SUCCESSFUL");
            // Depends on the Play Games instance set up in Start; the code becomes a Play Games
            // credential for the shared sign-in path.
            authCode = PlayGamesPlatform.Instance.GetServerAuthCode(); 
            Credential credential = PlayGamesAuthProvider.GetCredential(authCode);
            signInWithCredential (credential);
        }
        else
        {
            addTracker("SIGNUP", "GOOGLE_PLAY_SERVICES", "FAILED");
            // Fills the splash bar from 0.5 toward 1 in steps of 0.02 every 0.08 s, about 25 steps
            // or two seconds, then shows the login page and binds its buttons.
            float to_show_value = 0.5f;
            while (to_show_value < 1f)
            {
                OnBoardingController.instance.splash_screen.Find("Bar/Fill").GetComponent<Image>().fillAmount = to_show_value;
                to_show_value += 0.02f;
                yield return new WaitForSeconds(0.08f);
            }
            OnBoardingController.instance.OpenLoginPage();
            renderSingupPage();
        }
        yield return null;
    }

    void gmailSignup()
    {
        // Reuses the Play Games login, building a Google credential from its ID token and server
        // auth code; a failed login is only written to the console.
        Social.localUser.Authenticate((bool success) => {
            if (success) {
            // Sign in with Credential.
            Credential credential = GoogleAuthProvider.GetCredential(
                PlayGamesPlatform.Instance.GetIdToken(),
                PlayGamesPlatform.Instance.GetServerAuthCode());
            signInWithCredential(credential);
            }
            else
            {
                Debug.Log("oops");
            }
        });
    }

    /// <summary>
    /// Shows the phone popup and binds its number, code and close buttons; RemoveAllListeners keeps
    /// reopening from stacking handlers.
    /// </summary>
    void renderPhoneVerficationPopup()
    {
        transform.Find("PhoneNumberAuthentication").gameObject.SetActive(true);

        Transform phone_number_input_field = transform.Find("PhoneNumberAuthentication/PhoneNumber");
        transform.Find("PhoneNumberAuthentication/EnterNumber").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("PhoneNumberAuthentication/EnterNumber").GetComponent<Button>().onClick.AddListener(() => {
            // A fixed prefix is put before the typed digits; the result goes to phoneNumber, which
            // only Firebase verification reads, not the phone_number sent to the server.
            phoneNumber = "+91"+phone_number_input_field.GetComponent<InputField>().text;
            VerifyPhoneNumber();
        });

        Transform otp_input_field = transform.Find("PhoneNumberAuthentication/OTP");
        transform.Find("PhoneNumberAuthentication/EnterOtp").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("PhoneNumberAuthentication/EnterOtp").GetComponent<Button>().onClick.AddListener(() => {
            receivedCode = otp_input_field.GetComponent<InputField>().text;
            VerifyReceivedPhoneCode();
        });

        transform.Find("PhoneNumberAuthentication/Close").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("PhoneNumberAuthentication/Close").GetComponent<Button>().onClick.AddListener(() => {
            transform.Find("PhoneNumberAuthentication").gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Swaps the popup from number entry to code entry; called both when a code is sent and when
    /// verification completes on its own.
    /// </summary>
    void phoneNumberVerifiedAction()
    {
        transform.Find("PhoneNumberAuthentication/PhoneNumber").gameObject.SetActive(false);
        transform.Find("PhoneNumberAuthentication/EnterNumber").gameObject.SetActive(false);
        transform.Find("PhoneNumberAuthentication/OTP").gameObject.SetActive(true);
        transform.Find("PhoneNumberAuthentication/EnterOtp").gameObject.SetActive(true);        
    }

    protected void VerifyReceivedPhoneCode()
    {
        Credential credential;
        // Needs phoneAuthVerificationId from the codeSent callback, so it only works after a code
        // has been sent for the current number.
        credential = PhoneAuthProvider.GetInstance(auth).GetCredential(phoneAuthVerificationId, receivedCode);
        if (signInAndFetchProfile)
        {
            auth.SignInAndRetrieveDataWithCredentialAsync(credential).ContinueWithOnMainThread(HandleSignInWithSignInResult);
        }
        else
        {
            auth.SignInWithCredentialAsync(credential).ContinueWithOnMainThread(HandleSignInWithUser);
        }
    }

    private string phoneAuthVerificationId;
    /// <summary>
    /// Starts Firebase phone verification; the device may finish it without a code, or a code is
    /// sent and the player types it in.
    /// </summary>
    protected void VerifyPhoneNumber()
    {
        PhoneAuthProvider.GetInstance(auth).VerifyPhoneNumber(
                    phoneNumber, phoneAuthTimeoutMs, null,
            verificationCompleted: (cred) =>
            {
                phoneNumberVerifiedAction();
                DebugLog("Phone Auth, auto-verification completed");

                if (signInAndFetchProfile)
                {
                    auth.SignInAndRetrieveDataWithCredentialAsync(cred).ContinueWithOnMainThread(HandleSignInWithSignInResult);
                }
                else
                {
                    auth.SignInWithCredentialAsync(cred).ContinueWithOnMainThread(HandleSignInWithUser);
                }
            },
            verificationFailed: (error) =>
            {
                OnBoardingController.instance.showToast("Phone Auth, verification failed: " + error);
            },
            codeSent: (id, token) =>
            {
                // Keeps the verification id that VerifyReceivedPhoneCode pairs with the typed
                // code.
                phoneNumberVerifiedAction();
                phoneAuthVerificationId = id;
                DebugLog("Phone Auth, code sent");
            },
            codeAutoRetrievalTimeOut: (id) =>
            {
                OnBoardingController.instance.showToast("Phone Auth, auto-verification timed out");
            });
    }

    /// <summary>
    /// Used when signInAndFetchProfile is true; unlike HandleSignInWithUser it does not copy email
    /// or name into the fields.
    /// </summary>
    private void HandleSignInWithSignInResult(Task<Firebase.Auth.SignInResult> task)
    {
        if (LogTaskCompletion(task, "Sign-in"))
        {
            Firebase.Auth.SignInResult result = task.Result;
            StartCoroutine(sendTokenToServer());
        }
    }

    void HandleSignInWithUser(Task<FirebaseUser> task) 
    {
        if (LogTaskCompletion(task, "Sign-in")) 
        {
            FirebaseUser result = task.Result;
            // Form values typed earlier take precedence; Firebase profile data only fills fields
            // still empty.
            if (email == "") {
                email = result.Email;
            }
            if (user_name == "") {
                user_name = result.DisplayName;
            }
            addTracker("SIGNUP", "SIGN_IN", "SUCCESSFUL");
            StartCoroutine(sendTokenToServer());
            DebugLog(String.Format("{0} signed in", task.Result.DisplayName));
        }
    }

    /// <summary>
    /// The coroutine yields once and returns; the server step happens later in the token callback.
    /// </summary>
    IEnumerator sendTokenToServer()
    {
        // Passing true forces a fresh ID token, so the server gets a current one; the callback
        // runs on the main thread so it can start coroutines.
        auth.CurrentUser.TokenAsync(true).ContinueWithOnMainThread(task => {
            if (task.IsCanceled) {
                addTracker("SIGNUP", "SERVER_TOKEN", "CANCELLED");
                OnBoardingController.instance.stopLoader();  
                Debug.LogError("TokenAsync was canceled.");
                return;
            }

            if (task.IsFaulted) {
                addTracker("SIGNUP", "SERVER_TOKEN", "FAULTED");
                OnBoardingController.instance.stopLoader();  
                Debug.LogError("TokenAsync encountered an error: " + task.Exception);
                return;
            }

            string idToken = task.Result;
            StartCoroutine(registerUser(idToken));
        });
        yield return null;
    }

    /// <summary>
    /// An empty url means the normal registration endpoint; the editor path passes the test one.
    /// </summary>
    IEnumerator registerUser(string idToken, string url = "") {
        addTracker("SIGNUP", "SERVER_TOKEN", "SUCCESSFUL");
        WWWForm data = new WWWForm();
        data.AddField("id_token", idToken);
        data.AddField("email_id", this.email);
        data.AddField("user_name", this.user_name);
        data.AddField("phone_number", this.phone_number);
        data.AddField("password", this.password);
        data.AddField("campaign_source", referrer);
        data.AddField("device_model", SystemInfo.deviceModel);
        data.AddField("device_width", Screen.width);
        data.AddField("device_height", Screen.height);
        data.AddField("device_id", AppHelper.getDeviceId());
        data.AddField("device_os_version", SystemInfo.operatingSystem);
        if (url == "") {
            url = ApiHelper.registerNewUser();
        }
        // The loader is started again here as well, so every route into registration shows it;
        // only the error branch stops it.
        OnBoardingController.instance.startLoader();
        var www = new WWW(url, data);
        yield return www;
        if (www.error != null)
        {
            addTracker("SIGNUP", "SERVER_USER", "FAILED");
            OnBoardingController.instance.showToast("Problem with registration, please try later");
            OnBoardingController.instance.stopLoader();
        } else {

          DateTime now = DateTime.Now;

          DateTime dt = DateTime.Today;
          // Targets 20:00 tomorrow; for example at 15:30 today the delay is 28.5 hours, which is
          // 102600000 ms.
          dt = dt.AddDays(1).AddHours(20);

          UserLoginData userData = UserLoginData.createFromJSON(www.text);
          // Stores the server's auth token; createTeam later sends it in the x-auth-token header.
          OnBoardingController.instance.setAuthToken(userData.token);

          TimeSpan diff = (dt - now);

          StartCoroutine(OnBoardingController.instance.scheduleLocalNotificationAndSendToServer(
            LocalNotificationHelper.TYPE_OPEN_GAME_REMINDER, (long) diff.TotalMilliseconds,
            "Pelrovo Superstars", "The boys are ready to play the next match, let's go!"
          ));

          // Returning and new players both go to the main scene and differ only in the tracked
          // event.
          if (userData.is_registered_user)
          {
            addTracker("SIGNUP", "OLD_USER_LOGIN", "SUCCESSFUL");
            OnBoardingController.instance.loadMainScene("", "");
          }
          else 
          {
            addTracker("SIGNUP", "NEW_USER_LOGIN", "SUCCESSFUL");
            OnBoardingController.instance.loadMainScene("", "");
          }
        }
    }

    /// <summary>
    /// Shows the team-name step of the create-team page and hides the city selector until a valid
    /// name is given.
    /// </summary>
    public void openCreateTeamPage() 
    {
        transform.Find("NewRegister").gameObject.SetActive(false);
        transform.Find("CreateTeamPage").gameObject.SetActive(true);
        transform.Find("CreateTeamPage/TeamName").gameObject.SetActive(true);
        transform.Find("CreateTeamPage/Next").gameObject.SetActive(true);
        transform.Find("CreateTeamPage/SelectCity").gameObject.SetActive(false);
        Transform team_name_input_field = transform.Find("CreateTeamPage/TeamName");
        transform.Find("CreateTeamPage/Next").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("CreateTeamPage/Next").GetComponent<Button>().onClick.AddListener(() => {
            team_name = team_name_input_field.GetComponent<InputField>().text;

            // Needs more than three characters, so "Lions" (5) goes on to city selection while
            // "Abc" (3) shows a toast.
            if (team_name.Length > 3) {
                selectCity();
            } else {
                OnBoardingController.instance.showToast("Enter a valid team name");
            }
        });
    }

    /// <summary>
    /// Shows the city selector and rebinds Next to create the team, so its earlier name-check
    /// listener is removed.
    /// </summary>
    public void selectCity() 
    {
      transform.Find("CreateTeamPage/TeamName").gameObject.SetActive(false);
        transform.Find("CreateTeamPage/Next").gameObject.SetActive(true);
        transform.Find("CreateTeamPage/SelectCity").gameObject.SetActive(true);
        transform.Find("CreateTeamPage/SelectCity").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("CreateTeamPage/SelectCity").GetComponent<Button>().onClick.AddListener(() => {
        List<string> cities = new List<string>();
        cities = new List<string>(){ "Bengaluru", "Chennai", "Mumbai", "Hyderabad", "Kolkata", "Chandigarh", "Delhi", "Jaipur"};

                    string str = "City List";
                    // The selected index points into the same list, so the stored city is always
                    // one of these eight names.
                    OnBoardingController.instance.showDropDownPopover(str, cities, true, (int selected_index) => {
                        city = cities[selected_index];
                        transform.Find("CreateTeamPage/SelectCity/Text").GetComponent<Text>().text = city;
                    });
        });

        transform.Find("CreateTeamPage/Next/Text").GetComponent<Text>().text = "Create Team";
        transform.Find("CreateTeamPage/Next").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("CreateTeamPage/Next").GetComponent<Button>().onClick.AddListener(() => {
            // city starts empty, so Next does nothing but show a toast until a city has been
            // picked.
            if (city.Length > 0) {
                StartCoroutine(createTeam());
            } else {
                OnBoardingController.instance.showToast("Select A City");
            }
        });
    }

    IEnumerator createTeam() {
        RequestDataModel requestData = new RequestDataModel();
        requestData.addField("team_name", team_name);
        requestData.addField("city", city);
        // Sends team name and city as JSON in a PUT, signed in with the token saved by
        // registerUser.
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.createTeam(), requestData.getRequestData());

        www.SetRequestHeader("x-auth-token", OnBoardingController.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();  
        // Only on success is this page destroyed and the main scene loaded; on error the page
        // stays as it is.
        if(www.error == null) {
            Destroy(transform.gameObject);
            OnBoardingController.instance.loadMainScene("", "");
        }
    }

    protected string phoneNumber = "";
    protected string receivedCode = "";
    /// <summary>
    /// Uses the email and password read from the form; after creating the user it starts the same
    /// token and registration step as the other routes.
    /// </summary>
    public Task CreateUserWithEmailAsync()
    {
        DebugLog(String.Format("Attempting to create user {0}...", email));

        return auth.CreateUserWithEmailAndPasswordAsync(email, password)
              .ContinueWithOnMainThread((task) => {
                  if (LogTaskCompletion(task, "User Creation")) {
                      StartCoroutine(sendTokenToServer());
                  }
                  // The continuation returns the original task and Unwrap flattens it, so the
                  // returned Task completes with the creation task.
                  return task;
        }).Unwrap();
    }

    /// <summary>
    /// Shared end point for the Facebook, Play Games and Google routes, always on the default
    /// Firebase instance.
    /// </summary>
    public void signInWithCredential(Credential firebaseResult) 
    {
        Firebase.Auth.FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(firebaseResult)
          .ContinueWithOnMainThread((task) => {
            if (LogTaskCompletion(task, "User Creation")) {
                  // As with HandleSignInWithUser, Firebase values fill email and user_name only
                  // when they are still empty.
                  if (email == "") {
                      email = task.Result.Email;
                  }
                  if (user_name == "") {
                      user_name = task.Result.DisplayName;
                  }

                  StartCoroutine(sendTokenToServer());
            }
            return task;
        });
    }
}
