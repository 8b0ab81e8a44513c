/*
 * Runs the dashboard map screen. It binds each building button to a navigation or locked-popup
 * action, shows the training center and stadium construction state, and plays the first-time
 * tutorial for the current step. DashboardStart is the entry point: it reads the tutorial step
 * from the bundle, finds the building transforms under content, wires clicks and picks a tutorial
 * branch in renderOrthoMap, sets the stadium visuals in checkAndSetStadium, and calls setLocks
 * five seconds later. Stadium progress survives restarts through PlayerPrefs keys that
 * checkAndStartTimer, checkAndSetStadium and InaugrateStadium read and write. Tutorial dialogs are
 * nested: each dialog's click handler builds and renders the next through GameManager.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Coffee.UIExtensions;
using Newtonsoft.Json.Linq;

public class OrthoMapController : BaseController
{
    /// <summary>
    /// Root of the map UI. getAllButtons resolves every building as a "Map/..." child of it, so it
    /// must be assigned before DashboardStart runs.
    /// </summary>
    public Transform content;
    public Transform scout_button;
    public Transform stadium_button;
    public Transform city_hq_button;
    public Transform training_center;
    public Transform world_tour;
    public Transform alliance_button;
    public Transform leaderboard_button;
    /// <summary>
    /// Besides its own click handler, this is the fallback result of getTransformByType for any
    /// unrecognised feature type.
    /// </summary>
    public Transform tournament_button;
    /// <summary>
    /// Must be filled before DashboardStart. setLocks, renderTrainingCenter and renderDots read it
    /// directly, and the stadium click handlers read is_in_league at click time, not at bind time.
    /// </summary>
    public DashboardData dashboard_data;
    /// <summary>
    /// Overwritten from the bundle in DashboardStart; renderOrthoMap and
    /// showConstructionBuildButton use it to choose which tutorial branch to show.
    /// </summary>
    public int ftue_step;
    public bool is_ftue;
    public bool is_in_league;
    // No feature is locked until users/features has arrived.
    public LockedFeaturesData locked_features_data = new LockedFeaturesData();

    /// <summary>
    /// Taken from this GameObject's own AudioSource by getAllButtons.
    /// </summary>
    public AudioSource background_sound_source;

    public void DashboardStart()
    {
        // With no bundle, the step is 0 and is_ftue is false, so none of the tutorial step
        // branches in renderOrthoMap runs.
        ftue_step = bundle != null ? bundle.getInt("dashboard_step", 0) : 0;
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;
        // Must come before the render calls, because they dereference the transforms this fills
        // in.
        getAllButtons();
        renderOrthoMap();
        // Chooses the stadium construction visuals from saved timestamps, and may start the
        // scroll-and-inaugurate coroutine.
        checkAndSetStadium();
        // Invoke looks the method up by its string name, so renaming setLocks would silently stop
        // this delayed call. The five-second delay gives dashboard_data time to be in place.
        Invoke("setLocks", 5);
        firebaseSetScreen("dashboard", "DASHBOARD");
    }

    private void getAllButtons()
    {
        scout_button = content.Find("Map/Scout");
        stadium_button = content.Find("Map/Stadium");
        city_hq_button = content.Find("Map/CityHQ");
        training_center = content.Find("Map/TrainingCenter");
        world_tour = content.Find("Map/WorldTour");
        alliance_button = content.Find("Map/Alliance");
        tournament_button = content.Find("Map/Tournament");
        background_sound_source = transform.GetComponent<AudioSource>();
    }
    /// <summary>
    /// Runs five seconds after DashboardStart.
    /// </summary>
    private void setLocks()
    {
        // Clears the stadium's UIEffect factor when the user is in a league or construction has
        // not been recorded as complete. In every other case the effect is left as it is. Example:
        // a new user with construction_completed still 0 gets effectFactor 0.
        if (dashboard_data.is_in_league || PlayerPrefs.GetInt("construction_completed", 0) == 0)
        {
            stadium_button.GetComponent<UIEffect>().effectFactor = 0; //unlock
        }
    }
    /// <summary>
    /// Shows one of three states. During training it shows the progress bar, countdown and player
    /// portrait. When training is done but not collected it shows the portrait and the collect
    /// button. When idle it hides everything.
    /// </summary>
    private void renderTrainingCenter()
    {
        // The nested checks decide the state: an in-progress session shows its timer, and a
        // finished one shows the collect button.
        if (!dashboard_data.training_center_data.is_in_idle_state)
        {
            if (!dashboard_data.training_center_data.ready_to_collect)
            {
                training_center.Find("Bar").gameObject.SetActive(true);
                training_center.Find("PlayerImage").gameObject.SetActive(true);
                // The portrait sprite comes from GameManager, using the image id of the player in
                // training.
                training_center.Find("PlayerImage/Mask/Image").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(dashboard_data.training_center_data.player_in_training.image_id);
                training_center.Find("Timer").gameObject.SetActive(true);
                training_center.Find("TimerBg").gameObject.SetActive(false);
                // The countdown starts from the server-supplied seconds left. The bar fill uses
                // bar_fill, which Unity clamps to the 0–1 range of Image.fillAmount.
                training_center.Find("Timer").GetComponent<CountDownTimer>().time_left = dashboard_data.training_center_data.time_left;
                training_center.Find("Bar/Bar2").GetComponent<Image>().fillAmount = dashboard_data.training_center_data.bar_fill;
            }
            else
            {
                training_center.Find("Bar").gameObject.SetActive(false);
                training_center.Find("Timer").gameObject.SetActive(false);
                training_center.Find("TimerBg").gameObject.SetActive(false);
                training_center.Find("PlayerImage").gameObject.SetActive(true);
                training_center.Find("PlayerImage/Mask/Image").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(dashboard_data.training_center_data.player_in_training.image_id);
                // Only this branch shows CollectPlayer; the idle branch hides it.
                training_center.Find("CollectPlayer").gameObject.SetActive(true);
            }
        }
        else
        {
            training_center.Find("Bar").gameObject.SetActive(false);
            training_center.Find("PlayerImage").gameObject.SetActive(false);
            training_center.Find("Timer").gameObject.SetActive(false);
            training_center.Find("TimerBg").gameObject.SetActive(false);
            training_center.Find("CollectPlayer").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies server-provided feature locks. Each entry's unlocked flag decides whether its
    /// building is locked or unlocked. An empty list changes nothing, so every building keeps its
    /// current look.
    /// </summary>
    public void lockUnlockFeatures()
    {
        foreach (LockedFeatures locked_feature in locked_features_data.unlocked_features)
        {
            lockUnlockBuilding(locked_feature.unlocked, locked_feature.type, locked_feature.title, locked_feature.description);
        }
    }

    /// <summary>
    /// Routes to lockFeature or unlockFeature; title and description are used only on the lock
    /// path.
    /// </summary>
    private void lockUnlockBuilding(bool unlock, string type, string title, string description)
    {
        if (!unlock)
        {
            lockFeature(type, title, description);
        }
        else
        {
            unlockFeature(type);
        }
    }

    private void lockFeature(string type, string title, string description)
    {
        // "fixtures" is not a map building. It toggles the Quests entry of the bottom menu on
        // GameManager's page layout.
        if (type == "fixtures")
        {
            GameManager.instance.page_layout.Find("BottomMenu/Quests").gameObject.SetActive(false);
        }
        else
        {
            // The type string is matched exactly and case-sensitively in getTransformByType.
            Transform building_object = getTransformByType(type);
            building_object.Find("Lock").gameObject.SetActive(true);
            // The stadium's art is swapped compared with the other buildings. Locked, the stadium
            // shows Image and hides Image2, while every other building shows Image2 and hides
            // Image. unlockFeature reverses both.
            if (type == "stadium")
            {
                building_object.Find("Image").gameObject.SetActive(true);
                building_object.Find("Image2").gameObject.SetActive(false);
            }
            else
            {
                building_object.Find("Image").gameObject.SetActive(false);
                building_object.Find("Image2").gameObject.SetActive(true);
            }
            building_object.GetComponent<UIEffect>().enabled = true;
            // Clearing listeners first means the locked popup replaces the building's navigation
            // handler instead of adding to it.
            building_object.GetComponent<Button>().onClick.RemoveAllListeners();
            building_object.GetComponent<Button>().onClick.AddListener(delegate
            {
                // title and description are captured per call, so each building's popup keeps its
                // own text.
                GameManager.instance.openLockedPopup(title, description, "", false);
            });
        }
    }

    private void unlockFeature(string type)
    {
        if (type == "fixtures")
        {
            GameManager.instance.page_layout.Find("BottomMenu/Quests").gameObject.SetActive(true);
        }
        else
        {
            Transform building_object = getTransformByType(type);
            building_object.Find("Lock").gameObject.SetActive(false);
            if (type == "stadium")
            {
                building_object.Find("Image").gameObject.SetActive(false);
                building_object.Find("Image2").gameObject.SetActive(true);
            }
            else
            {
                building_object.Find("Image").gameObject.SetActive(true);
                building_object.Find("Image2").gameObject.SetActive(false);
            }
            // Only the visuals and the UIEffect change here; click listeners are left as they are.
            building_object.GetComponent<UIEffect>().enabled = false;
        }
    }

    /// <summary>
    /// Any type that is not listed falls back to the tournament button.
    /// </summary>
    private Transform getTransformByType(string type)
    {
        // Comparisons are exact string equality, so "Stadium" with a capital letter would fall
        // through to the tournament button.
        Transform building_object = tournament_button;
        if (type == "training_center")
        {
            building_object = training_center;
        }
        else if (type == "stadium")
        {
            building_object = stadium_button;
        }
        else if (type == "city")
        {
            building_object = city_hq_button;
        }
        else if (type == "alliance")
        {
            building_object = alliance_button;
        }
        else if (type == "tournament")
        {
            building_object = tournament_button;
        }

        return building_object;
    }


    /// <summary>
    /// Binds a click handler to every map button, renders the training center, runs the tutorial
    /// branch for ftue_step, and then checks two independent one-off tutorials.
    /// </summary>
    private void renderOrthoMap()
    {
        // A null clip means this AudioSource has not played yet, so the shared background clip is
        // assigned and started. Otherwise the clip already in place is resumed from pause.
        if(background_sound_source.clip == null)
        {
            background_sound_source.clip = GameManager.instance.background_sound_clip;
            background_sound_source.Play();
        }
        else
        {
            background_sound_source.UnPause();
        }
        // The map background gets an empty handler, which removes any earlier listener, so clicks
        // on empty map space do nothing.
        content.Find("Map").GetComponent<Button>().onClick.RemoveAllListeners();
        content.Find("Map").GetComponent<Button>().onClick.AddListener(delegate
        {
        });
        // Each button has its listeners removed before a new one is added, so calling
        // renderOrthoMap again replaces handlers instead of stacking them.
        world_tour.GetComponent<Button>().onClick.RemoveAllListeners();
        world_tour.GetComponent<Button>().onClick.AddListener(delegate
        {
            firebaseTracker("dashboard", "world_tour_clicked");
            GameManager.instance.gotoWorldTourPage(null);
        });
        training_center.GetComponent<Button>().onClick.RemoveAllListeners();
        training_center.GetComponent<Button>().onClick.AddListener(delegate
        {
            // The training center click is logged under the quick-match event name but opens the
            // training center through GameManager.
            firebaseTracker("dashboard", "quick_match_clicked");
            GameManager.instance.renderTrainingCenter();
        });
        city_hq_button.GetComponent<Button>().onClick.RemoveAllListeners();
        city_hq_button.GetComponent<Button>().onClick.AddListener(delegate
        {
            firebaseTracker("dashboard", "city_hq_clicked");
            GameManager.instance.gotoCityPage();
        });
        alliance_button.GetComponent<Button>().onClick.RemoveAllListeners();
        alliance_button.GetComponent<Button>().onClick.AddListener(delegate
        {
            firebaseTracker("dashboard", "alliance_clicked");
            // Within this handler, alliance and tournament only open a locked popup. A later
            // lockFeature call replaces the listener with the server's text.
            GameManager.instance.openLockedPopup("alliance", "Co-operate to Dominate!", "Unlock at Level 15", false);
        });
        tournament_button.GetComponent<Button>().onClick.RemoveAllListeners();
        tournament_button.GetComponent<Button>().onClick.AddListener(delegate
        {
            firebaseTracker("dashboard", "tournament_clicked");
            GameManager.instance.openLockedPopup("tournament", "PvP competitions for the most Elite Teams", "Unlock at Level 15", false);
        });
        stadium_button.GetComponent<Button>().onClick.RemoveAllListeners();
        // Decided at click time. Before inauguration it shows an under-construction popup. After
        // inauguration, a league member goes to the league page and anyone else sees the
        // locked-league popup.
        stadium_button.GetComponent<Button>().onClick.AddListener(delegate
        {
            if (PlayerPrefs.GetInt("stadium_inaugration", 0) == 0)
            {
                firebaseTracker("dashboard", "stadium_under_construction");
                GameManager.instance.openLockedPopup("Stadium", "Your Stadium is under construction.", "Please do come for inauguration!", false);
            }
            else if (dashboard_data.is_in_league)
            {
                firebaseTracker("dashboard", "league_clicked");
                GameManager.instance.gotoLeaguePage(null);
            }
            else
            {
                firebaseTracker("dashboard", "league_locked_clicked");
                GameManager.instance.openLockedPopup("league", "Compete for Glory against other users in the exciting Multiplayer T20 League", "Win the First 15 Matches in the World Tour to Unlock", false);
            }
        });
        scout_button.GetComponent<Button>().onClick.RemoveAllListeners();
        scout_button.GetComponent<Button>().onClick.AddListener(delegate
        {
            firebaseTracker("dashboard", "scout_clicked");
            GameManager.instance.gotoScoutPage(null);
        });

        renderTrainingCenter();
        
        // Tutorial steps 1 to 5 each have a branch, and any other step value shows no step
        // tutorial. Each branch first starts doFirebaseTask.
        if (is_ftue && ftue_step == 1)
        {
            BackGroundTasks.instance.doFirebaseTask();
            TutorialData tutorial_data = new TutorialData();
            // Step 1 is a chain of three dialogs, each rendered when the previous one is clicked.
            // The last click reveals the stadium Build button.
            tutorial_data.message = "Welcome to the World of <color='#8A0C77'>Pelrovo Superstars!</color>"
                                    + "I’m Natasha, your Asst. Manager.";
            tutorial_data.type = "natasha";
            firebaseTracker("ftue", "natasha_welcome1_seen");
            tutorial_data.onClickListener = delegate
            {
                firebaseTracker("ftue", "natasha_welcome1_clicked");
                // The lambda reassigns the captured local variable, so each stage builds a fresh
                // TutorialData before rendering it.
                tutorial_data = new TutorialData();
                tutorial_data.message = "You’ll need to <color='#8A0C77'>play matches</color> and <color='#8A0C77'>train Players</color> " +
                                        "to win the Premier League";
                tutorial_data.type = "natasha";
                firebaseTracker("ftue", "natasha_welcome2_seen");
                tutorial_data.onClickListener = delegate
                {
                    firebaseTracker("ftue", "natasha_welcome2_clicked");
                    tutorial_data = new TutorialData();
                    tutorial_data.message = "First let’s begin construction of your own <color='#8A0C77'>Cricket Stadium</color>";
                    tutorial_data.type = "natasha";
                    firebaseTracker("ftue", "natasha_stadium1_seen");
                    tutorial_data.onClickListener = delegate
                    {
                        firebaseTracker("ftue", "natasha_stadium1_clicked");
                        showConstructionBuildButton();
                    };
                    GameManager.instance.renderTutorial(tutorial_data);
                };
                GameManager.instance.renderTutorial(tutorial_data);
            };
            GameManager.instance.renderTutorial(tutorial_data);
        }
        else if (is_ftue && ftue_step == 2)
        {
            BackGroundTasks.instance.doFirebaseTask();
            // Step 2 points at the world tour with world_tour_step 0. Step 3 points at scout with
            // scout_step 1, and step 5 at the world tour with step 2.
            StartCoroutine(addHandpointerForWorldTour(0));
        }
        else if (is_ftue && ftue_step == 3)
        {
            BackGroundTasks.instance.doFirebaseTask();
            StartCoroutine(addHandpointerForScout(1));
        }
        else if (is_ftue && ftue_step == 4)
        {
            BackGroundTasks.instance.doFirebaseTask();
            TutorialData tutorial_data = new TutorialData();
            tutorial_data.message = "Our team is shaping up well, lets give it a nice name";
            tutorial_data.type = "natasha";
            firebaseTracker("ftue", "natasha_give_team_name_seen");
            tutorial_data.onClickListener = delegate
            {
                firebaseTracker("ftue", "natasha_give_team_name_clicked");
                GameManager.instance.openCreateTeamPage();
            };
            GameManager.instance.renderTutorial(tutorial_data);
        }
        else if (is_ftue && ftue_step == 5)
        {
            BackGroundTasks.instance.doFirebaseTask();
            TutorialData tutorial_data = new TutorialData();
            // The team name is read from current_user_data when the dialog is built, after the
            // create-team page in step 4 has set it.
            tutorial_data.message = "Hmmm " + GameManager.instance.current_user_data.team_name + "...I love that name!";
            tutorial_data.type = "natasha";
            firebaseTracker("ftue", "natasha_loves_teamname_seen");
            tutorial_data.onClickListener = delegate
            {
                firebaseTracker("ftue", "natasha_loves_teamname_clicked");
                // The offline tutorial flag is cleared only when this dialog is dismissed, before
                // the world tour pointer appears.
                GameManager.instance.is_offline_ftue = false;
                StartCoroutine(addHandpointerForWorldTour(2));
            };
            GameManager.instance.renderTutorial(tutorial_data);

        }
        // Shows the closing message once, after is_ftue_ended is set. The flag is stored right
        // after rendering, not on click, so the message does not return even if the app closes
        // before it is dismissed.
        if (PlayerPrefs.GetInt("ftue_end_natasha", 0) == 0 && PlayerPrefs.GetInt("is_ftue_ended", 0) == 1)
        {
            TutorialData tutorial_data = new TutorialData();
            tutorial_data.message = "You have learnt the basics. Good luck!";
            tutorial_data.type = "natasha";
            tutorial_data.onClickListener = delegate
            {
            };
            GameManager.instance.renderTutorial(tutorial_data);
            PlayerPrefs.SetInt("ftue_end_natasha", 1);
        }

        // Checked independently of the step branches, so it can render in the same pass as one of
        // them.
        if (GameManager.instance.current_user_data.show_league_join_ftue)
        {
            TutorialData tutorial_data = new TutorialData();
            tutorial_data.message = "Nice Work. You have unlocked LEAGUE. Game is on";
            tutorial_data.type = "natasha";
            firebaseTracker("ftue", "natasha_league_unlocked_seen");
            tutorial_data.onClickListener = delegate
            {
                firebaseTracker("ftue", "natasha_league_unlocked_clicked");
                HandPointerData hand_pointer_data = new HandPointerData();
                // After the dialog, a hand pointer sits under the stadium. Its click opens the
                // league page with is_ftue set.
                hand_pointer_data.pointer_panel = stadium_button.gameObject;
                hand_pointer_data.position = "BOTTOM";
                firebaseTracker("ftue", "hand_pointer_dash_league_seen");
                hand_pointer_data.onClickListener = delegate
                {
                    firebaseTracker("ftue", "hand_pointer_dash_league_clicked");
                    Bundle bundle = new Bundle();
                    bundle.setBool("is_ftue", true);
                    GameManager.instance.gotoLeaguePage(bundle);
                };
                GameManager.instance.renderDashboardTutorial(hand_pointer_data);
            };
            GameManager.instance.renderTutorial(tutorial_data);

        }
    }

    /// <summary>
    /// Reveals the stadium Build button. Its click starts the two-hour construction: it shows the
    /// timer, schedules a notification, saves the start time through checkAndStartTimer, and runs a
    /// two-dialog chain that ends at the scout pointer.
    /// </summary>
    private void showConstructionBuildButton()
    {
        stadium_button.Find("Build").gameObject.SetActive(true);
        // Listeners are cleared so that showing the button again does not stack click handlers.
        stadium_button.Find("Build").GetComponent<Button>().onClick.RemoveAllListeners();
        firebaseTracker("ftue", "stadium_build_seen");
        stadium_button.Find("Build").GetComponent<Button>().onClick.AddListener(delegate
        {
            firebaseTracker("ftue", "stadium_build_clicked");
            // Recorded on the first Build press.
            PlayerPrefs.SetInt("ftue_first_dashboard", 1);
            stadium_button.Find("Timer").gameObject.SetActive(true);
            DateTime current_time = System.DateTime.Now;

            // The notification delay is the gap between now and now plus 120 minutes: 120 × 60 ×
            // 1000 = 7,200,000 ms, passed as a long.
            DateTime ready_time = current_time.AddMinutes(120);
            StartCoroutine(GameManager.instance.scheduleLocalNotificationAndSendToServer(LocalNotificationHelper.TYPE_FTUE_STADIUM_BUILT, (long)((ready_time - current_time).TotalMilliseconds), "Pelrovo Superstars", "Your stadium is ready!"));
            // On the first press no start time is saved yet, so this saves one and refreshes the
            // stadium visuals.
            checkAndStartTimer();
            TutorialData tutorial_data = new TutorialData();
            tutorial_data = new TutorialData();
            tutorial_data.message = "Great! Our stadium will be ready <color=#8a0c77>soon</color>." +
                            "\n Let’s put together our team";
            tutorial_data.type = "natasha";
            firebaseTracker("ftue", "natasha_stadium2_seen");
            tutorial_data.onClickListener = delegate
            {
                firebaseTracker("ftue", "natasha_stadium2_clicked");
                tutorial_data = new TutorialData();
                tutorial_data.message = "I’ve recruited a few Common Players for our team. \n"
                                        + "Need you to get us our first  <color=#8a0c77>Superstar!</color>";
                tutorial_data.type = "natasha";
                firebaseTracker("ftue", "natasha_recruit_player_seen");
                tutorial_data.onClickListener = delegate
                {
                    firebaseTracker("ftue", "natasha_recruit_player_clicked");
                    // Uses the default scout_step of 0, unlike the step-3 branch, which passes 1.
                    StartCoroutine(addHandpointerForScout());
                };
                GameManager.instance.renderTutorial(tutorial_data);

            };
            GameManager.instance.renderTutorial(tutorial_data);
        });
        // Only in tutorial step 1 does a forced hand pointer cover the Build button. Its click
        // invokes Build's own onClick, so both routes run the same handler.
        if (is_ftue && ftue_step == 1)
        {
            HandPointerData hand_pointer_data = new HandPointerData();
            hand_pointer_data.pointer_panel = stadium_button.Find("Build").gameObject;
            hand_pointer_data.forced_hand_pointer = true;
            firebaseTracker("ftue", "hand_pointer_start_build_seen");
            hand_pointer_data.onClickListener = delegate
            {
                firebaseTracker("ftue", "hand_pointer_start_build_clicked");
                stadium_button.Find("Build").GetComponent<Button>().onClick.Invoke();
            };
            GameManager.instance.renderDashboardTutorial(hand_pointer_data);
        }
    }

    /// <summary>
    /// Chooses the stadium look from PlayerPrefs. Not started (start time -1) shows Construction1
    /// with a full timer. More than two hours after the start, with the tutorial ended, it
    /// completes and inaugurates. Otherwise it shows Construction2 or Construction3 with the time
    /// remaining. Already completed goes straight to the inauguration scroll.
    /// </summary>
    private void checkAndSetStadium()
    {
        if (PlayerPrefs.GetInt("construction_completed", 0) == 0)
        {
            // Times are whole seconds since the Unix epoch, the same scale checkAndStartTimer
            // saves.
            DateTime utcStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            int start_time = PlayerPrefs.GetInt("construction_start_time", -1);
            int current_time = (int)(DateTime.UtcNow - utcStartTime).TotalSeconds;
            if (start_time == -1)
            {
                //Construction yet to start
                stadium_button.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF00");
                stadium_button.Find("Construction1").gameObject.SetActive(true);
                stadium_button.Find("Construction2").gameObject.SetActive(false);
                stadium_button.Find("Construction3").gameObject.SetActive(false);
                stadium_button.Find("Greenary").gameObject.SetActive(false);
                stadium_button.Find("Greenary2").gameObject.SetActive(false);
                stadium_button.Find("Lock").gameObject.SetActive(false);
                stadium_button.Find("Image").gameObject.SetActive(false);
                // Before construction starts, the countdown is preset to the full 2 × 60 × 60 =
                // 7200 seconds.
                stadium_button.Find("Timer/Text").GetComponent<CountDownTimer>().time_left = 2 * 60 * 60;
                stadium_button.Find("Timer").gameObject.SetActive(true);
                // The timer stays hidden until checkAndStartTimer saves show_timer as 1 on the
                // first Build press.
                if (PlayerPrefs.GetInt("show_timer", 0) == 0)
                {
                    stadium_button.Find("Timer").gameObject.SetActive(false);
                }

            }
            else
            {
                // Example: started at T, checked at T+7300. Elapsed is 7300, which is above 7200,
                // so this branch runs if is_ftue_ended is 1. At T+1800 the else branch shows 7200
                // − 1800 = 5400 seconds left.
                if (current_time - start_time > 2 * 60 * 60 && PlayerPrefs.GetInt("is_ftue_ended",0) == 1)
                {
                    //Construction complete
                    stadium_button.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
                    stadium_button.Find("Construction1").gameObject.SetActive(false);
                    stadium_button.Find("Construction2").gameObject.SetActive(false);
                    stadium_button.Find("Construction3").gameObject.SetActive(false);
                    stadium_button.Find("Greenary").gameObject.SetActive(false);
                    stadium_button.Find("Greenary2").gameObject.SetActive(false);
                    // Saved so that later launches take the completed branch at the bottom and go
                    // straight to scrollAndInaugrate.
                    PlayerPrefs.SetInt("construction_completed", 1);
                    StartCoroutine(scrollAndInaugrate());
                }
                else
                {
                    // construction_step_two chooses between the Construction2 and Construction3
                    // artwork; the countdown is worked out the same way in both.
                    if (PlayerPrefs.GetInt("construction_step_two", 0) == 0)
                    {
                        stadium_button.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF00");
                        stadium_button.Find("Construction1").gameObject.SetActive(false);
                        stadium_button.Find("Construction2").gameObject.SetActive(true);
                        stadium_button.Find("Construction3").gameObject.SetActive(false);
                        stadium_button.Find("Greenary").gameObject.SetActive(false);
                        stadium_button.Find("Greenary2").gameObject.SetActive(false);
                        stadium_button.Find("Lock").gameObject.SetActive(false);
                        stadium_button.Find("Image").gameObject.SetActive(false);
                        stadium_button.Find("Timer/Text").GetComponent<CountDownTimer>().time_left = 2 * 60 * 60 - (current_time - start_time);
                        stadium_button.Find("Timer").gameObject.SetActive(true);
                        if (PlayerPrefs.GetInt("show_timer", 0) == 0)
                        {
                            stadium_button.Find("Timer").gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        stadium_button.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF00");
                        stadium_button.Find("Construction1").gameObject.SetActive(false);
                        stadium_button.Find("Construction2").gameObject.SetActive(false);
                        stadium_button.Find("Construction3").gameObject.SetActive(true);
                        stadium_button.Find("Greenary").gameObject.SetActive(false);
                        stadium_button.Find("Greenary2").gameObject.SetActive(false);
                        stadium_button.Find("Lock").gameObject.SetActive(false);
                        stadium_button.Find("Image").gameObject.SetActive(false);
                        stadium_button.Find("Timer/Text").GetComponent<CountDownTimer>().time_left = 2 * 60 * 60 - (current_time - start_time);
                        stadium_button.Find("Timer").gameObject.SetActive(true);
                        if (PlayerPrefs.GetInt("show_timer", 0) == 0)
                        {
                            stadium_button.Find("Timer").gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            StartCoroutine(scrollAndInaugrate());
        }
    }
    /// <summary>
    /// Tweens the scroll view to the horizontal middle over 0.5 seconds, waits the same 0.5 seconds
    /// so the tween finishes, then starts the inauguration.
    /// </summary>
    private IEnumerator scrollAndInaugrate()
    {
        GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0.5f, 0.5f, false);
        yield return new WaitForSeconds(0.5f);
        startInaugration();
    }
    private void startInaugration()
    {
        // Once stadium_inaugration is 1 this does nothing, so a returning user with a finished
        // stadium only gets the scroll.
        if (PlayerPrefs.GetInt("stadium_inaugration", 0) == 0)
        {
            stadium_button.GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF00");
            stadium_button.Find("Construction1").gameObject.SetActive(false);
            stadium_button.Find("Construction2").gameObject.SetActive(false);
            stadium_button.Find("Construction3").gameObject.SetActive(false);
            // The Inaugration object is shown here and played by InaugrateStadium after the dialog
            // and a forced hand pointer on the stadium.
            stadium_button.Find("Inaugration").gameObject.SetActive(true);
            stadium_button.Find("Greenary").gameObject.SetActive(false);
            stadium_button.Find("Greenary2").gameObject.SetActive(false);
            stadium_button.Find("Lock").gameObject.SetActive(false);
            stadium_button.Find("Image").gameObject.SetActive(false);
            TutorialData tutorial_data = new TutorialData();
            tutorial_data.message = "Great news! Our stadium is ready for inauguration";
            tutorial_data.type = "natasha";
            firebaseTracker("ftue", "natasha_stadium_ready_inaugrate_seen");
            tutorial_data.onClickListener = delegate
            {
                firebaseTracker("ftue", "natasha_stadium_ready_inaugrate_clicked");
                HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = stadium_button.gameObject;
                hand_pointer_data.forced_hand_pointer = true;
                hand_pointer_data.position = "BOTTOM";
                firebaseTracker("ftue", "hand_pointer_inaugrate_seen");
                hand_pointer_data.onClickListener = delegate
                {
                    firebaseTracker("ftue", "hand_pointer_inaugrate_clicked");
                    StartCoroutine(InaugrateStadium());
                };
                GameManager.instance.renderDashboardTutorial(hand_pointer_data);
            };
            GameManager.instance.renderTutorial(tutorial_data);
        }
    }
    /// <summary>
    /// Plays the inauguration animation by enabling its Animator, waits 1.2 seconds, saves the
    /// flag, and shows a dialog. Dismissing the dialog finishes the tutorial step, unblocks input,
    /// resets the stadium art and rebinds its click.
    /// </summary>
    private IEnumerator InaugrateStadium()
    {
        stadium_button.Find("Inaugration").GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(1.2f);
        firebaseTracker("ftue", "stadium_inaugrate_complete");
        // Saved before the dialog, so the stadium counts as inaugurated even if the dialog is
        // never dismissed.
        PlayerPrefs.SetInt("stadium_inaugration", 1);
        TutorialData tutorial_data = new TutorialData();
        tutorial_data.message = "What a lovely Stadium! Surely we will see a lot of great victories here";
        tutorial_data.type = "natasha";
        firebaseTracker("ftue", "natasha_post_stadium_inaugrate1_seen");
        tutorial_data.onClickListener = delegate
        {
            firebaseTracker("ftue", "natasha_post_stadium_inaugrate1_clicked");
            // Marks tutorial step 1 done and lifts the app and map input blocks the tutorial set.
            GameManager.instance.markCurrentFtueStep(1);
            GameManager.instance.blockAppActions(false);
            GameManager.instance.blockMapActions(false);
            stadium_button.Find("Construction1").gameObject.SetActive(false);
            stadium_button.Find("Construction2").gameObject.SetActive(false);
            stadium_button.Find("Construction3").gameObject.SetActive(false);
            stadium_button.Find("Greenary").gameObject.SetActive(false);
            stadium_button.Find("Greenary2").gameObject.SetActive(false);
            // Returns the stadium to its locked look: dimmed colour, Image shown, Image2 hidden,
            // lock shown. This matches lockFeature's stadium branch.
            stadium_button.GetComponent<Image>().color = AppHelper.hexToColor("#5E5E5EFF");
            stadium_button.Find("Image").gameObject.SetActive(true);
            stadium_button.Find("Image2").gameObject.SetActive(false);
            stadium_button.Find("Lock").gameObject.SetActive(true);
            stadium_button.Find("Inaugration").gameObject.SetActive(false);
            // Reloads dashboard data through GameManager's coroutine.
            StartCoroutine(GameManager.instance.setDashboardData(true,null));
            // Replaces the handler bound in renderOrthoMap with the same three outcomes, but with
            // different locked-league text.
            stadium_button.GetComponent<Button>().onClick.RemoveAllListeners();
            stadium_button.GetComponent<Button>().onClick.AddListener(delegate {
                if (PlayerPrefs.GetInt("stadium_inaugration", 0) == 0)
                {
                    GameManager.instance.openLockedPopup("Stadium", "Your Stadium is under construction.", "Please do come for inaugration!", false);
                }
                else if (dashboard_data.is_in_league)
                {
                    firebaseTracker("dashboard", "league_clicked");
                    GameManager.instance.gotoLeaguePage(null);
                }
                else
                {
                    firebaseTracker("dashboard", "league_locked_clicked");
                    GameManager.instance.openLockedPopup("league", "A group of ten multiplayer teams who play against each other every season", "Unlocks when user plays 10 quick matches", false);
                }
            });
        };
        GameManager.instance.renderTutorial(tutorial_data);
    }
    /// <summary>
    /// Starts or advances the construction timer. On the first call the start time is now, so time
    /// left is 7200 − 0 = 7200. It saves the start and show_timer, then lets checkAndSetStadium
    /// redraw.
    /// </summary>
    private void checkAndStartTimer()
    {
        int start_time = PlayerPrefs.GetInt("construction_start_time", -1);
        DateTime utcStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        int current_time = (int)((DateTime.UtcNow - utcStartTime).TotalSeconds);
        if (start_time == -1)
        {
            // Because start_time now equals current_time, the remaining time below is the full two
            // hours.
            start_time = current_time;
            stadium_button.Find("Build").gameObject.SetActive(false);
            stadium_button.Find("Timer/Text").GetComponent<CountDownTimer>().time_left = 2 * 60 * 60 - (current_time - start_time);
            stadium_button.Find("Timer").gameObject.SetActive(true);
            PlayerPrefs.SetInt("show_timer", 1);
            PlayerPrefs.SetInt("construction_start_time", start_time);
            // With a start time now saved, checkAndSetStadium takes its in-progress branch instead
            // of the not-started one.
            checkAndSetStadium();
        }
        else
        {
            // Does nothing if construction is already recorded as complete.
            if (PlayerPrefs.GetInt("construction_completed", 0) == 0)
            {
                // Past two hours it marks construction complete, so the following
                // checkAndSetStadium call takes its completed branch and starts the inauguration
                // scroll.
                if (current_time - start_time > 2 * 60 * 60)
                {
                    stadium_button.Find("Build").gameObject.SetActive(false);
                    stadium_button.Find("Timer").gameObject.SetActive(false);
                    PlayerPrefs.SetInt("construction_completed", 1);
                    checkAndSetStadium();
                }
                else
                {
                    stadium_button.Find("Build").gameObject.SetActive(false);
                    stadium_button.Find("Timer/Text").GetComponent<CountDownTimer>().time_left = 2 * 60 * 60 - (current_time - start_time);
                    stadium_button.Find("Timer").gameObject.SetActive(true);
                    checkAndSetStadium();
                }
            }
        }
    }

    /// <summary>
    /// Scrolls the map to its right edge over 0.5 seconds and waits 0.7 seconds so the tween
    /// settles. It then places a hand pointer under the scout button that opens the scout page in
    /// tutorial mode.
    /// </summary>
    private IEnumerator addHandpointerForScout(int scout_step = 0)
    {
        GetComponent<ScrollRect>().DOHorizontalNormalizedPos(1f, 0.5f, false);
        yield return new WaitForSeconds(0.7f);
        HandPointerData hand_pointer_data = new HandPointerData();
        hand_pointer_data.pointer_panel = scout_button.gameObject;
        hand_pointer_data.position = "BOTTOM";
        firebaseTracker("ftue", "hand_pointer_dash_scout_" + scout_step + 1 + "seen");
        hand_pointer_data.onClickListener = delegate
        {
            firebaseTracker("ftue", "hand_pointer_dash_scout_" + scout_step + 1 + "clicked");
            Bundle bundle = new Bundle();
            bundle.setBool("is_ftue", true);
            // The scout page receives scout_step to know which part of the tutorial to continue.
            bundle.setInt("scout_step", scout_step);
            GameManager.instance.gotoScoutPage(bundle);
            // The rest of the app stays blocked while map input is released.
            GameManager.instance.blockAppActions(true);
            GameManager.instance.blockMapActions(false);
        };
        GameManager.instance.renderDashboardTutorial(hand_pointer_data);
        // The scout button is hidden for 20 seconds after the pointer is rendered and then shown
        // again. The coroutine runs on this controller, not on the button, so hiding the button
        // does not stop it.
        scout_button.gameObject.SetActive(false);
        yield return new WaitForSeconds(20);
        scout_button.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same pattern as the scout pointer, but it scrolls to the left edge where the world tour
    /// sits, passes world_tour_step, and does not hide the button.
    /// </summary>
    private IEnumerator addHandpointerForWorldTour(int world_tour_step =0)
    {
        GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0f, 0.5f, false);
        yield return new WaitForSeconds(0.7f);
        HandPointerData hand_pointer_data = new HandPointerData();
        hand_pointer_data.pointer_panel = world_tour.gameObject;
        hand_pointer_data.position = "BOTTOM";firebaseTracker("ftue", "hand_pointer_dash_wt_" + world_tour_step + 1 + "_seen");
        hand_pointer_data.onClickListener = delegate
        {
            firebaseTracker("ftue", "hand_pointer_dash_wt_" + world_tour_step + 1 + "_clicked");
            Bundle bundle = new Bundle();
            bundle.setBool("is_ftue", true);
            bundle.setInt("world_tour_step", world_tour_step);
            GameManager.instance.gotoWorldTourPage(bundle);
            GameManager.instance.blockAppActions(true);
            GameManager.instance.blockMapActions(false);
        };
        GameManager.instance.renderDashboardTutorial(hand_pointer_data);
    }

    /// <summary>
    /// Hides the "Image" child of seven buildings. leaderboard_button is not resolved by
    /// getAllButtons, so it must already be assigned when this runs.
    /// </summary>
    public void turnoffLights()
    {
        world_tour.Find("Image").gameObject.SetActive(false);
        training_center.Find("Image").gameObject.SetActive(false);
        city_hq_button.Find("Image").gameObject.SetActive(false);
        alliance_button.Find("Image").gameObject.SetActive(false);
        tournament_button.Find("Image").gameObject.SetActive(false);
        leaderboard_button.Find("Image").gameObject.SetActive(false);
        scout_button.Find("Image").gameObject.SetActive(false);
    }

    /// <summary>
    /// Updates alert dots. For the world_tour type, matched case-insensitively, status 2 shows
    /// yellow, 1 shows red and 0 shows neither. Other types and statuses are ignored, and a later
    /// world_tour entry overrides an earlier one.
    /// </summary>
    public void renderDots(DashboardDotData dashboard_dot_data)
    {
        foreach(DotData dot_data in dashboard_dot_data.dot_data)
        {
            if(dot_data.status == 2)
            {
                if (dot_data.type.ToLower() == "world_tour")
                {
                    world_tour.Find("YellowAlert").gameObject.SetActive(true);
                    world_tour.Find("RedAlert").gameObject.SetActive(false);
                }
            }else if(dot_data.status == 1)
            {
                if (dot_data.type.ToLower() == "world_tour")
                {
                    world_tour.Find("YellowAlert").gameObject.SetActive(false);
                    world_tour.Find("RedAlert").gameObject.SetActive(true);
                }
            }
            else if (dot_data.status == 0)
            {
                if (dot_data.type.ToLower() == "world_tour")
                {
                    world_tour.Find("YellowAlert").gameObject.SetActive(false);
                    world_tour.Find("RedAlert").gameObject.SetActive(false);
                }
            }
        }

        //Chest
        training_center.Find("Image/TimerAlert").gameObject.SetActive(false);
        training_center.Find("Image/Timer").gameObject.SetActive(false);
        foreach (ChestData chest_data in dashboard_data.chest_data)
        {
            // The first chest with time left takes over: its countdown is shown and the training
            // center's red and yellow alerts are hidden. The break stops later chests from
            // overwriting it.
            if (chest_data.time_left_to_collect > 0)
            {
                //Chest is active
                training_center.Find("Image/TimerAlert").gameObject.SetActive(true);
                training_center.Find("Image/Timer").gameObject.SetActive(true);
                training_center.Find("Image/Timer/Text").GetComponent<CountDownTimer>().time_left = chest_data.time_left_to_collect;
                training_center.Find("RedAlert").gameObject.SetActive(false);
                training_center.Find("YellowAlert").gameObject.SetActive(false);
                break;
            }
        }
    }
}
