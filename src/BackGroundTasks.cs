/*
 * Keeps one persistent object that signs the device in to Firebase and stores the resulting ID
 * token in PlayerPrefs under firebase_id_tken. doFirebaseTask starts only when no token is stored
 * and the network is reachable; it checks Firebase dependencies and then subscribes to auth state
 * and token events. Sign-in results pass through LogTaskCompletion, and a successful sign-in
 * records a tracker event and runs sendTokenToServer, whose stored token makes later
 * doFirebaseTask calls return early.
 */
using Firebase;
using Firebase.Auth;
using Firebase.Analytics;
using Firebase.Extensions;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class BackGroundTasks : BaseController
{
    public static BackGroundTasks instance;
    string city = "";
    string logText = "";
    /// <summary>
    /// Upper bound on logText length in characters; DebugLog drops whole oldest lines to stay under
    /// it.
    /// </summary>
    const int kMaxLogSize = 16382;
    DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    protected FirebaseAuth auth;
    protected Dictionary<string, FirebaseUser> userByAuth =
      new Dictionary<string, FirebaseUser>();
    private int city_id = -1;
    private string team_name;
    private string referrer = "";
    string authCode = "";
    private bool fetchingToken = false;
    private TouchScreenKeyboard keyboard;
    protected string email = "";
    protected string user_name = "";
    protected string phone_number = "";
    protected string password = "";
    protected string phoneNumber = "";
    protected string receivedCode = "";
    bool handpointer_seen = false;
    protected FirebaseAuth otherAuth;

    /// <summary>
    /// Falls back lazily to the default auth when no secondary auth has been created.
    /// </summary>
    protected FirebaseAuth OtherAuth
    {
      get { return otherAuth ?? (otherAuth = FirebaseAuth.DefaultInstance); }
    }
    AppOptions otherAuthOptions = new AppOptions
    {
      ApiKey = "",
      AppId = "",
      ProjectId = ""
    };

    void Start()
    {
    }
    void Awake() {
      // The first instance survives scene loads and any later copy destroys its own object, so
      // instance refers to one survivor.
      if (instance == null)
      {
         DontDestroyOnLoad(gameObject);
         instance = this;
      }
      else if (instance != this)
      {
         Destroy(gameObject);
      }
    }
    public void doFirebaseTask(){
      if(PlayerPrefs.GetString("firebase_id_tken", "") == ""){
        if(Application.internetReachability == NetworkReachability.NotReachable){
        Debug.Log("No Internet");
        return;
      }
      // ContinueWith, unlike the ContinueWithOnMainThread calls below, does not promise Unity's
      // main thread, so InitializeFirebase may run on a worker thread.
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
    }
    }

    protected void InitializeFirebase()
    {
      Debug.Log("Setting up Firebase Auth");
      auth = FirebaseAuth.DefaultInstance;
      auth.StateChanged += AuthStateChanged;
      auth.IdTokenChanged += IdTokenChanged;

      // A secondary app named Secondary is created only when all three options are non-empty; if
      // creating it fails, the failure is logged and the primary auth keeps working.
      if (otherAuthOptions != null &&
        !System.String.IsNullOrEmpty(otherAuthOptions.ApiKey) &&
        !System.String.IsNullOrEmpty(otherAuthOptions.AppId) &&
        !System.String.IsNullOrEmpty(otherAuthOptions.ProjectId))
      {
        try
        {
          otherAuth = FirebaseAuth.GetAuth(FirebaseApp.Create(
            otherAuthOptions, "Secondary"));
          otherAuth.StateChanged += AuthStateChanged;
          otherAuth.IdTokenChanged += IdTokenChanged;
        }
        catch (Exception)
        {
          Debug.Log("ERROR: Failed to initialize secondary authentication object.");
        }
      }
      AuthStateChanged(this, null);
    }
    private void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
      FirebaseAuth senderAuth = sender as FirebaseAuth;
      FirebaseUser user = null;
      if (senderAuth != null) userByAuth.TryGetValue(senderAuth.App.Name, out user);
      // Only the primary auth updates userByAuth. signedIn is true when the current user differs
      // from the cached one and is not null; a null current user after a cached one counts as a
      // sign-out.
      if (senderAuth == auth && senderAuth.CurrentUser != user)
      {
        bool signedIn = user != senderAuth.CurrentUser
            && senderAuth.CurrentUser != null;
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
    void IdTokenChanged(object sender, System.EventArgs eventArgs)
    {
      FirebaseAuth senderAuth = sender as FirebaseAuth;
      if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken)
      {
        // Passing false accepts the cached token, and only its first 8 characters are logged.
        senderAuth.CurrentUser.TokenAsync(false).ContinueWith(
          task => DebugLog(String.Format("Token[0:8] = {0}",
          task.Result.Substring(0, 8))));

      }
    }
    public void DebugLog(string s)
    {
      Debug.Log(s);
      logText += s + "\n";

      // Every appended entry ends in a newline, so IndexOf always finds one and each pass removes
      // the oldest line. A single entry longer than the cap is removed whole, leaving an empty
      // log.
      while (logText.Length > kMaxLogSize)
      {
        int index = logText.IndexOf("\n");
        logText = logText.Substring(index + 1);
      }
    }

    void anonymusSignup(){
      FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ContinueWithOnMainThread(HandleSignInWithUser);
    }

    void HandleSignInWithUser(Task<FirebaseUser> task)
    {
      if (LogTaskCompletion(task, "Sign-in"))
      {
        var newUser = task.Result;
        // Values already entered take precedence; the account's email and display name fill only
        // fields that are still empty.
        if(email == ""){
          email = newUser.Email;
        }
        if(user_name == ""){
          user_name = newUser.DisplayName;
        }
        addTracker("SIGNUP","SIGN_IN","SUCCESSFUL");
        StartCoroutine(sendTokenToServer());
        DebugLog(String.Format("{0} signed in", task.Result.DisplayName));
      }
    }

    /// <summary>
    /// Returns true only for a task that finished without cancellation or fault. For a fault, each
    /// flattened inner exception is logged and shown to the player as a toast.
    /// </summary>
    protected bool LogTaskCompletion(Task task, string operation)
    {
      bool complete = false;
      if (task.IsCanceled)
      {
        DebugLog(operation + " canceled.");
      }
      else if (task.IsFaulted)
      {
        DebugLog(operation + " encounted an error.");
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
        DebugLog(operation + " completed");
        complete = true;
      }
      return complete;
    }

    IEnumerator sendTokenToServer(){
      // Passing true forces a fresh token. The coroutine yields once and ends without waiting, so
      // the token is saved later on the main thread; cancellation or failure only stops the loader
      // and logs.
      auth.CurrentUser.TokenAsync(true).ContinueWithOnMainThread(task => {
      if (task.IsCanceled)
        {
            GameManager.instance.stopLoader();
            Debug.LogError("TokenAsync was canceled.");
            return;
        }

        if (task.IsFaulted)
        {
            GameManager.instance.stopLoader();
            Debug.LogError("TokenAsync encountered an error: " + task.Exception);
            return;
        }

        string idToken = task.Result;
        PlayerPrefs.SetString("firebase_id_tken",idToken);
      });
        yield return null;
    }
}
