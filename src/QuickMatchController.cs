/*
 * Drives the quick match screen: it fetches the page data from the server, then draws the four kit
 * (chest) slots, the player's team card and a row of bot teams to beat in order. OnEnable waits
 * for the header animation, then QuickMatchPageStart fetches data, and the render methods run in a
 * fixed order that wires every button. Kit buttons start a server timer, buy an early unlock or
 * claim the kit; each success either reloads the page or hands the reward to the chest animation.
 * Bot team buttons create a match on the server and load the match scene with a bundle. When the
 * bundle marks a first-time tutorial, the numbered ftue_step picks which hand pointer or character
 * message each render step adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;

public class QuickMatchController : BaseController
{
    /// <summary>
    /// Prefab cloned into the popup canvas when a running kit can be unlocked early with hitcoins.
    /// </summary>
    public Transform chest_popup;
    public Transform star_player_panel;
    /// <summary>
    /// The live popup clone; it is looked up by name before cloning, so an open popup is reused
    /// instead of duplicated.
    /// </summary>
    public Transform chest_popup_instance;
    /// <summary>
    /// Expected to hold children Kit1 to Kit4; renderKits, renderKit and checkAlreadyActive find
    /// slots by those names.
    /// </summary>
    public Transform kits_panel;
    /// <summary>
    /// Each child is one bot team card, matched to bot_teams by index, so it needs at least as many
    /// children as there are teams.
    /// </summary>
    public Transform world_tour_panel;
    [Space(30)]
    public Transform top_panel;
    public Transform mid_panel;
    public Transform bot_panel;
    public QuickMatchPageData quick_match_page_data;

    [HideInInspector]
    public QuickMatchData match_data;

    public QuickMatch quick_match_id;

    public QuickMatchTeamsData quick_match_data;

    /// <summary>
    /// Opponent shown by startAnim; its name, logo, ability and top player count fill the opponent
    /// card.
    /// </summary>
    public QuickMatchTeam quick_match_opp_team;

    /// <summary>
    /// Tutorial flag and step, both read from the bundle in QuickMatchPageStart; each step value
    /// picks one tutorial branch below.
    /// </summary>
    public bool is_ftue;
    public int ftue_step;
    /// <summary>
    /// Set after a non-forced hand pointer is shown; the next mouse press runs
    /// callback_to_close_tutorial once and clears it.
    /// </summary>
    private bool hide_hand_pointer;
    private Action callback_to_close_tutorial;
    private bool show_world_tour = true;

    private List<PlayerData> home_top_players;
    private List<PlayerData> away_top_players;
    /// <summary>
    /// Set only when the tenth bot team (index 9) is played, and passed to the match scene.
    /// </summary>
    private bool redirect_to_dashboard;

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared after the callback runs, so later clicks do nothing until another
        // pointer sets it again.
        if (hide_hand_pointer == true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                callback_to_close_tutorial?.Invoke();
                hide_hand_pointer = false;
            }
        }
    }

    /// <summary>
    /// Each time the page is shown it starts hidden: the animator is off, the header is moved off
    /// and the body is transparent. The body only fades in once the data request succeeds.
    /// </summary>
    void OnEnable()
    {
        GameManager.instance.setHeaderName("QUICK MATCH");
        GameManager.instance.showOrHideBottomMenuAndChat(false);

        transform.GetComponent<Animator>().enabled = false;
        transform.Find("Header").GetComponent<RectTransform>().position = new Vector2(0, 200);
        transform.Find("Body").GetComponent<CanvasGroup>().alpha = 0;

        // The 0.8 second wait lets the top HUD settle before the page animator is turned back on
        // and the data request begins.
        StartCoroutine(waitForTopHUDAnim(()=>{
            QuickMatchPageStart();
        }));
    }
    private IEnumerator waitForTopHUDAnim(Action callback)
    {
        yield return new WaitForSeconds(0.8f);

        //Skipping Top HUD Intro anim, dont want to show it again, and enabling this anim
        transform.GetComponent<Animator>().enabled = true;

        callback();
    }
    /// <summary>
    /// Called from the enable flow and again after a kit timer starts on the server, so a
    /// successful start redraws the whole page from fresh data.
    /// </summary>
    public void QuickMatchPageStart()
    {
        GameManager.instance.page_layout.Find("Bg").gameObject.SetActive(true);

        // Without a bundle the step is 0 and the tutorial flag is false, so no tutorial branch
        // runs.
        ftue_step = bundle != null ? bundle.getInt("quick_match_step",0) : 0;
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;

        // The HUD swap runs once after returning from a match, because the flag is cleared right
        // after; in the tutorial the flag is left set.
        if (is_ftue == false && GameManager.instance.coming_from_match_scene == true)
        {
            GameManager.instance.page_layout.Find("TopHUD").GetComponent<Animator>().SetTrigger("exit");
            GameManager.instance.page_layout.Find("HUDTop").GetComponent<Animator>().SetTrigger("entry");
        }

        if (is_ftue == false && GameManager.instance.coming_from_match_scene == true)
            GameManager.instance.coming_from_match_scene = false;

        firebaseSetScreen("quick_match", "MATCH");

        // Everything else on the page waits on this request; no panel is drawn before it succeeds.
        StartCoroutine(getQuickMatchData());

    }

    /// <summary>
    /// Builds the page from one GET response. On error the loader stops, two toasts show, and the
    /// body stays transparent with no buttons rewired.
    /// </summary>
    private IEnumerator getQuickMatchData()
    {
        GameManager.instance.startLoader();

        WWW www = new WWW(ApiHelper.getQuickMatchPageData(), null, ApiHelper.getHeader());

        yield return www;

        if (www.error != null)
        {
            GameManager.instance.stopLoader();
            GameManager.instance.showToast(www.error);
            GameManager.instance.showToast("Something went wrong, check your Internet connection");
        }
        else
        {
            GameManager.instance.stopLoader();
            // The fade runs while parsing and rendering go on, so the body appears as it is
            // filled.
            StartCoroutine(GameManager.instance.faderIn(transform.Find("Body"), 0.4f));
            Debug.Log(www.text);
            quick_match_page_data = QuickMatchPageData.createFromJSON(www.text);
            processServerResponse(quick_match_page_data);

            // Kits are drawn first, then the buttons, then the team card, then the bottom panel;
            // renderKits reads quick_match_page_data, so the parse above must come first.
            renderKits();
            buttonListner();
            renderMidPanel();

            // With every bot team beaten, the world tour row is hidden and the plain match start
            // button and its text are shown instead.
            if(quick_match_page_data.all_bot_teams_conquered == true)
            {
                transform.Find("Body/BotPanel/WorldTour").gameObject.SetActive(false);
                transform.Find("Body/BotPanel/MatchStart").GetComponent<CanvasGroup>().alpha = 1;
                transform.Find("Body/BotPanel/Text").GetComponent<CanvasGroup>().alpha = 1;
                transform.Find("Body/BotPanel/MatchStart").gameObject.SetActive(true);
                transform.Find("Body/BotPanel/Text").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("Body/BotPanel/WorldTour").gameObject.SetActive(true);
                transform.Find("Body/BotPanel/MatchStart").gameObject.SetActive(false);
                transform.Find("Body/BotPanel/Text").gameObject.SetActive(false);
                // Alpha is reset to 1 because startAnim fades these two out; otherwise a later
                // visit would show them invisible.
                transform.Find("Body/BotPanel/MatchStart").GetComponent<CanvasGroup>().alpha = 1;
                transform.Find("Body/BotPanel/Text").GetComponent<CanvasGroup>().alpha = 1;
                renderWorldTour();
            }


        }
    }

    /// <summary>
    /// Fills the player's card from the current user data and the fetched page data.
    /// </summary>
    void renderMidPanel()
    {
        mid_panel.Find("TeamName").GetComponent<Text>().text = GameManager.instance.current_user_data.team_name;
        // The WinStreak label shows the user name in upper case.
        mid_panel.Find("WinStreak").GetComponent<Text>().text = GameManager.instance.current_user_data.user_name.ToUpper();

        mid_panel.Find("SquadStrength").GetComponent<Text>().text = quick_match_page_data.home_team_ability.ToString();
        // The star count is the number of star players in the list, not a stored total.
        mid_panel.Find("Stars").GetComponent<Text>().text = quick_match_page_data.home_team_star_players.Count.ToString();
        StartCoroutine(fetchAndRenderImageFromUrl(mid_panel.Find("LogoPH/Logo").GetComponent<Image>(), GameManager.instance.current_user_data.club_logo_url, "team_" + GameManager.instance.current_user_data.team_name));
    }

    /// <summary>
    /// Redraws the four kit slots from chest_data, sets at most one reminder notification, and adds
    /// the step 2 tutorial.
    /// </summary>
    void renderKits()
    {
        //Cleaning Listners
        int temp = 0;
        // Every slot is hidden and all its listeners removed first, so an empty slot stays hidden
        // and a redraw never stacks listeners on a button.
        for (int i = 1; i < 5; i++)
        {
            top_panel.Find("Kit" + i + "/KitActive").gameObject.SetActive(false);
            top_panel.Find("Kit" + i + "/KitActive/StartButton").GetComponent<Button>().onClick.RemoveAllListeners();
            top_panel.Find("Kit" + i).GetComponent<Button>().onClick.RemoveAllListeners();
            top_panel.Find("Kit" + i + "/KitActive/ClaimButton").GetComponent<Button>().onClick.RemoveAllListeners();
        }

        GameManager.instance.kit_anim_panel.gameObject.SetActive(false);

        bool kit_already_timer_started = false;
        bool any_kit_ready_for_start_timer = false;
        foreach (ChestData chest in quick_match_page_data.chest_data)
        {
            // Only the first four chests are drawn, and each goes into the slot its own slot value
            // names: slot 0 to Kit1, slot 3 to Kit4.
            if (temp < 4)
            {
                top_panel.Find("Kit" + (chest.slot + 1) + "/KitActive").gameObject.SetActive(true);
                renderKit(chest, top_panel.Find("Kit" + (chest.slot + 1)));
                if (chest.time_left_to_collect > 0)
                {
                    kit_already_timer_started = true;
                }
                if (chest.ready_to_start_timer == true)
                {
                    any_kit_ready_for_start_timer = true;
                }   
            }
            temp++;
        }

        // A reminder is set only when no chest timer is running and at least one chest waits to be
        // started. The delay is now plus five minutes minus now, so 300000 milliseconds.
        if (kit_already_timer_started == false && any_kit_ready_for_start_timer == true && quick_match_page_data.chest_data.Count > 0)
        {
            DateTime now = DateTime.Now;
            DateTime time_with_add_5_mins = now.AddMinutes(5);
            StartCoroutine(GameManager.instance.scheduleLocalNotificationAndSendToServer(LocalNotificationHelper.TYPE_KIT_STARTS_REMINDER, (long)(time_with_add_5_mins - now).TotalMilliseconds, "Pelrovo Superstars", "Oops! You forgot to unlock a kit!"));
        }

        // Step 2 shows a character message over Kit1, then a hand pointer there, one second after
        // the draw.
        if (is_ftue == true && ftue_step == 2)
        {
            Action action = () => {

                TutorialData tutorial_data = new TutorialData();
                tutorial_data.message = "Great Work! Each <color=#8a0c77>win</color> gives us <color=#8a0c77>rewards</color>. Let’s collect them!";
                tutorial_data.position = "bottom";
                tutorial_data.type = "natasha";
                tutorial_data.highlight_panel = top_panel.Find("Kit1").transform;
                tutorial_data.onClickListener = () =>
                {
                    HandPointerData hand_pointer_data = new HandPointerData();
                    hand_pointer_data.pointer_panel = top_panel.Find("Kit1").gameObject;
                    // Raycasts on the slot are turned off and the claim button is disabled, so
                    // only the pointer's listener can claim. It calls onClick.Invoke, which still
                    // runs the listeners on a disabled button.
                    hand_pointer_data.pointer_panel.transform.Find("KitActive").GetComponent<Image>().raycastTarget = false;
                    hand_pointer_data.pointer_panel.transform.Find("KitActive/ClaimButton").GetComponent<Button>().enabled = false;
                    hand_pointer_data.onClickListener = () =>
                    {
                        top_panel.Find("Kit1/KitActive/ClaimButton").GetComponent<Button>().onClick.Invoke();
                    };
                    GameManager.instance.renderTutorial(hand_pointer_data);
                };
                GameManager.instance.renderTutorial(tutorial_data);
            };
            StartCoroutine(waitAndAddTutorial(action));
        }
    }

    /// <summary>
    /// Runs the action after one second, giving the slot animations time to start before a tutorial
    /// covers them.
    /// </summary>
    IEnumerator waitAndAddTutorial(Action action)
    {
        yield return new WaitForSeconds(1);
        action();
    }

    /// <summary>
    /// Sets one slot from one chest, choosing one of three states: waiting to start, counting down,
    /// or ready to claim. Each button listener keeps this chest, so a click acts on the chest shown
    /// when the slot was drawn.
    /// </summary>
    void renderKit(ChestData chest, Transform kit)
    {
        kit.Find("KitActive/StartButton").GetComponent<Button>().onClick.RemoveAllListeners();
        kit.GetComponent<Button>().onClick.RemoveAllListeners();
        kit.Find("KitActive/ClaimButton").GetComponent<Button>().onClick.RemoveAllListeners();

        kit.Find("KitActive").gameObject.SetActive(true);

        // A chest not yet seen plays the drop animation; later states may retrigger or turn off
        // the same animator.
        if (chest.chest_seen == false)
        {
            kit.Find("KitActive/KitImage").GetComponent<Animator>().enabled = true;
            kit.Find("KitActive/KitImage").GetComponent<Animator>().SetTrigger("DropChest");
        }

        // Waiting to start: the start button and total unlock time are shown, and the fill is
        // empty.
        if (chest.ready_to_start_timer == true)
        {
            kit.Find("KitActive/StartButton").gameObject.SetActive(true);
            // The wobble plays only when no slot timer holds a value above zero, so a ready chest
            // draws attention only while no other kit is counting down.
            if (checkAlreadyActive() == true)
            {
                kit.Find("KitActive/KitImage").GetComponent<Animator>().enabled = false;
            }
            else 
            {
                kit.Find("KitActive/KitImage").GetComponent<Animator>().enabled = true;
                kit.Find("KitActive/KitImage").GetComponent<Animator>().SetTrigger("Wobble");
            }
            
            kit.Find("KitActive/Timer").gameObject.SetActive(false);
            kit.Find("KitActive/Fill").GetComponent<Image>().fillAmount = 0;
            kit.Find("KitActive/TimeToOpen").gameObject.SetActive(true);
            // The stored time is divided by 3600 for hours: 10800 shows as 3h.
            kit.Find("KitActive/TimeToOpen/Text").GetComponent<Text>().text = (chest.chest_maximum_time / 3600) + "h";

            kit.Find("KitActive/StartButton").GetComponent<Button>().onClick.RemoveAllListeners();
            kit.Find("KitActive/StartButton").GetComponent<Button>().onClick.AddListener(delegate
            {
                // Starting sends a request; the page then reloads through QuickMatchPageStart.
                StartCoroutine(startKitTimer(chest.chest_id));
            });
        }
        else if (chest.ready_to_collect == false && chest.time_left_to_collect != -1)
        {
            kit.Find("KitActive/StartButton").gameObject.SetActive(false);

            kit.Find("KitActive/KitImage").GetComponent<Animator>().enabled = false;

            kit.Find("KitActive/TimeToOpen").gameObject.SetActive(false);
            kit.Find("KitActive/Timer").gameObject.SetActive(true);
            // The fill is the share of time already passed: with 10800 total and 2700 left it is
            // 8100 / 10800 = 0.75.
            kit.Find("KitActive/Fill").GetComponent<Image>().fillAmount = ((float)(chest.chest_maximum_time - chest.time_left_to_collect)) / ((float)(chest.chest_maximum_time));
            kit.Find("KitActive/Timer/Text").GetComponent<CountDownTimer>().time_left = chest.time_left_to_collect;

            // Tapping the slot opens the early unlock popup only if the chest has a hitcoin price
            // above zero.
            if (chest.hitcoins_needed_to_unlock > 0)
            {
                kit.GetComponent<Button>().onClick.RemoveAllListeners();
                kit.GetComponent<Button>().onClick.AddListener(delegate
                {
                    // Unity names a clone after its prefab with a (Clone) suffix, so this search
                    // finds a popup made earlier.
                    chest_popup_instance = GameManager.instance.popup_canvas.Find("PopupBoxChest(Clone)");
                    if (chest_popup_instance == null)
                    {
                        chest_popup_instance = Instantiate(chest_popup.transform, chest_popup.transform.position, Quaternion.identity);
                        chest_popup_instance.Find("ChestPop/Timer").GetComponent<CountDownTimer>().time_left = chest.time_left_to_collect;
                        GameManager.instance.attachInPopupCanvas(chest_popup_instance);
                    }

                    StartCoroutine(renderKitPop(chest_popup_instance, chest));
                });
            }
        }
        else if (chest.ready_to_collect == true)
        {
            kit.Find("KitActive/Timer").gameObject.SetActive(false);
            kit.Find("KitActive/Fill").GetComponent<Image>().color = AppHelper.hexToColor("#F5D727");
            kit.Find("KitActive/TimeToOpen").gameObject.SetActive(false);
            kit.Find("KitActive/Fill").GetComponent<Image>().fillAmount = 1;

            // A chest seen earlier wobbles; a new one is left on its drop animation started above.
            if (chest.chest_seen == true)
            {
                kit.Find("KitActive/KitImage").GetComponent<Animator>().enabled = true;
                kit.Find("KitActive/KitImage").GetComponent<Animator>().SetTrigger("Wobble");
            }
            kit.Find("KitActive/Alert").gameObject.SetActive(true);
            kit.Find("KitActive/ClaimButton").gameObject.SetActive(true);

            kit.Find("KitActive/ClaimButton").GetComponent<Button>().onClick.RemoveAllListeners();
            kit.Find("KitActive/ClaimButton").GetComponent<Button>().onClick.AddListener(delegate
            {
                StartCoroutine(collectKit(chest.chest_id));
            });
        }

        // These tutorial steps run once for every slot drawn, each after a one second wait. Step 4
        // points at Kit1's claim and moves to step 5 once clicked.
        if (is_ftue == true && ftue_step == 4)
        {
            Action action = () =>
            {
                HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = top_panel.Find("Kit1").gameObject;
                hand_pointer_data.pointer_panel.transform.Find("KitActive").GetComponent<Image>().raycastTarget = false;
                hand_pointer_data.pointer_panel.transform.Find("KitActive/ClaimButton").GetComponent<Button>().enabled = false;
                hand_pointer_data.onClickListener = () =>
                {
                    top_panel.Find("Kit1/KitActive/ClaimButton").GetComponent<Button>().onClick.Invoke();
                    ftue_step = 5;
                };
                GameManager.instance.renderTutorial(hand_pointer_data);
            };
            StartCoroutine(waitAndAddTutorial(action));
        }
        else if (is_ftue == true && ftue_step == 5)
        {
            Action action = () =>
            {
                HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = top_panel.Find("Kit1").gameObject;
                hand_pointer_data.pointer_panel.transform.Find("KitActive").GetComponent<Image>().raycastTarget = false;
                hand_pointer_data.pointer_panel.transform.Find("KitActive/ClaimButton").GetComponent<Button>().enabled = false;
                hand_pointer_data.onClickListener = () =>
                {
                    top_panel.Find("Kit1/KitActive/ClaimButton").GetComponent<Button>().onClick.Invoke();
                };
                GameManager.instance.renderTutorial(hand_pointer_data);
            };
            StartCoroutine(waitAndAddTutorial(action));

        }else if (is_ftue == true && ftue_step == 7)
        {
            Action action = () => {

                HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = top_panel.Find("Kit1").gameObject;
                hand_pointer_data.pointer_panel.transform.Find("KitActive").GetComponent<Image>().raycastTarget = false;
                hand_pointer_data.pointer_panel.transform.Find("KitActive/ClaimButton").GetComponent<Button>().enabled = false;
                hand_pointer_data.onClickListener = () =>
                {
                    top_panel.Find("Kit1").GetComponent<Button>().onClick.Invoke();
                };
                GameManager.instance.renderTutorial(hand_pointer_data);
            };
            StartCoroutine(waitAndAddTutorial(action));
        }
    }

    /// <summary>
    /// Fills the unlock popup for one chest, then waits 0.6 seconds before adding the step 4 or 7
    /// pointer so the popup is in place first.
    /// </summary>
    IEnumerator renderKitPop(Transform chest_popup, ChestData chest)
    {
        chest_popup.gameObject.SetActive(true);
        chest_popup.Find("ChestPop/Timer").GetComponent<CountDownTimer>().time_left = chest.time_left_to_collect;
        // The price text is the hitcoin count with nothing appended.
        chest_popup.Find("ChestPop/Buttons/CollectNow/Text").GetComponent<Text>().text = chest.hitcoins_needed_to_unlock + "";
        chest_popup.Find("ChestPop/Buttons/CollectNow").GetComponent<Button>().onClick.RemoveAllListeners();
        chest_popup.Find("ChestPop/Buttons/CollectNow").GetComponent<Button>().onClick.AddListener(delegate
        {
            // With enough hitcoins the kit is claimed and the unlock notification cancelled;
            // otherwise the shop opens. The popup is destroyed in both cases, so the next tap
            // clones a new one.
            if (GameManager.instance.current_user_data.availaible_hitcoins >= chest.hitcoins_needed_to_unlock)
            {
                StartCoroutine(collectKit(chest.chest_id, true));
            }
            else
            {
                GameManager.instance.popup_canvas.Find("Shop").gameObject.SetActive(true);
            }
            Destroy(chest_popup.gameObject);
        });
        chest_popup.Find("ChestPop/Chest").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.6f);

        if (is_ftue == true)
        {
            if (ftue_step == 4 || ftue_step == 7)
            {

                HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = chest_popup.Find("ChestPop/Buttons/CollectNow").gameObject;
                hand_pointer_data.onClickListener = () =>
                {
                    chest_popup.Find("ChestPop/Buttons/CollectNow").GetComponent<Button>().onClick.Invoke();
                };
                GameManager.instance.renderTutorial(hand_pointer_data);

            }
        }

        yield return null;
    }

    /// <summary>
    /// Reads the countdown on all four slot timers and returns true as soon as one is above zero;
    /// with none running it returns false.
    /// </summary>
    private bool checkAlreadyActive()
    {
        for (int i = 1; i <= 4; i++)
        {
            if(top_panel.Find("Kit" + i + "/KitActive/Timer/Text").GetComponent<CountDownTimer>().time_left > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Wires the lineup and match start buttons, removing old listeners first so a reload does not
    /// double them.
    /// </summary>
    void buttonListner()
    {
        transform.Find("Body/MidPanel/EditLineup").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Body/MidPanel/EditLineup").GetComponent<Button>().onClick.AddListener(delegate {
            // The lineup screen is opened with the id -1, the QUICK_MATCH source and the tutorial
            // flag.
            GameManager.instance.gotoSetOrder("-1", "QUICK_MATCH", is_ftue, "", null);
        });

        transform.Find("Body/BotPanel/MatchStart").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Body/BotPanel/MatchStart").GetComponent<Button>().onClick.AddListener(delegate {
            // With four or more chests every slot is full, so the player confirms before a match;
            // No leaves the page as it is.
            if (quick_match_page_data.chest_data.Count >= 4)
            {
                GameManager.instance.showDialogBoxTwoButton("KIT SLOTS FULL", "You cannot receive new kits.\nStart a match anyway?", "Yes", delegate
                {
                    StartCoroutine(GameManager.instance.getTeamsDataForQuickMatch());
                }, "No", delegate
                {
                    //do nothing, remain here
                });
                return;
            }
            StartCoroutine(GameManager.instance.getTeamsDataForQuickMatch());
        });

        // Step 8 points at the lineup button; its pointer unblocks app and map actions before
        // invoking the button, so the lineup screen can be used.
        if (is_ftue == true && ftue_step == 8)
        {
            HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = transform.Find("Body/MidPanel/EditLineup").gameObject;
                hand_pointer_data.onClickListener = () =>
                {GameManager.instance.blockAppActions(false);
                    GameManager.instance.blockMapActions(false);
                    transform.Find("Body/MidPanel/EditLineup").GetComponent<Button>().onClick.Invoke();
                };
                GameManager.instance.renderTutorial(hand_pointer_data);
        }
    }

    /// <summary>
    /// Hides the match start button and text, fills the opponent card from quick_match_opp_team,
    /// and starts the versus animation after two seconds. The user name row is hidden for bot
    /// opponents.
    /// </summary>
    public void startAnim()
    {
        StartCoroutine(GameManager.instance.fadeOut(bot_panel.Find("MatchStart"), 0.2f));
        StartCoroutine(GameManager.instance.fadeOut(bot_panel.Find("Text"), 0.2f));

        StartCoroutine(fetchAndRenderImageFromUrl(bot_panel.Find("OpponentTeam/LogoPH/Image").GetComponent<Image>(), quick_match_opp_team.logo_url));
        bot_panel.Find("OpponentTeam/TeamName").GetComponent<Text>().text = quick_match_opp_team.name;
        bot_panel.Find("OpponentTeam/UserName").gameObject.SetActive(false);
        bot_panel.Find("OpponentTeam/SquadStrength").GetComponent<Text>().text = quick_match_opp_team.ability.ToString();
        bot_panel.Find("OpponentTeam/Stars").GetComponent<Text>().text = quick_match_opp_team.top_players.Count.ToString();
        bot_panel.Find("OpponentTeam").gameObject.SetActive(true);

        StartCoroutine(startVsAnim());
    }

    IEnumerator startVsAnim()
    {
        yield return new WaitForSeconds(2.0f);
        GameManager.instance.startMatchvsAnimation();
    }

    /// <summary>
    /// Claims a chest with a PUT and an empty request model. cancel_local_pn_schedule is true only
    /// from the hitcoin unlock, and redirect_to is passed on to the chest animation.
    /// </summary>
    IEnumerator collectKit(string chest_id, bool cancel_local_pn_schedule = false, string redirect_to = "")
    {
        GameManager.instance.startLoader();

        RequestDataModel requestBody = new RequestDataModel();

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.collectKit(chest_id), requestBody.getRequestData());

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            // The error body is parsed as a response model to show its message. The loader is
            // stopped first, so a body that is not in that shape cannot leave it up.
            GameManager.instance.stopLoader();
            _ResponseDataModel response = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
            GameManager.instance.showToast(response != null ? response.message : "Something went wrong, please check your Internet connection");
        }
        else
        {
            // On success the parsed reward goes to the chest animation after any unlock
            // notification is cancelled.
            Debug.Log(www.downloadHandler.text);
            RewardData data = RewardData.createFromJSON(www.downloadHandler.text);
            // The notification is cancelled only when one was stored for kit unlocks; the stored
            // string is the id passed to the cancel call.
            if (cancel_local_pn_schedule == true && PlayerPrefs.HasKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_KIT_UNLOCKS)))
            {
                LocalNotificationHelper.cancelScheduledNotification(PlayerPrefs.GetString(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_KIT_UNLOCKS)), 
                    LocalNotificationHelper.TYPE_KIT_UNLOCKS);
            }
            GameManager.instance.stopLoader();
            // Outside the tutorial the page is hidden before the chest animation; in the tutorial
            // it stays active so the next step can follow.
            if (is_ftue == false)
            {
                transform.gameObject.SetActive(false);
            }
            // The current ftue_step is passed on, so a step 4 pointer click shows up here as step
            // 5.
            GameManager.instance.startChestAnim(data, is_ftue, redirect_to, ftue_step);
        }
    }

    /// <summary>
    /// Asks the server to create a match against one bot team and, on success, loads the match
    /// scene with the players and abilities the caller passed.
    /// </summary>
    IEnumerator getMatchIdForQuickMatch(string opponent_team_id, List<PlayerData> home_top_players, List<PlayerData> away_top_players, int home_ability, int away_ability)
    {

        RequestDataModel requestBody = new RequestDataModel();

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.createQuickMatch(opponent_team_id), requestBody.getRequestData());


        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            // On failure the versus overlay opened by the play button is closed and the map music
            // it paused is resumed.
            GameManager.instance.showToast("Something went wrong, please check your Internet connection");
            GameManager.instance.closeRivalsClash();
            GameObject.Find("MapCanvas/OrthoScroll").GetComponent<OrthoMapController>().background_sound_source.UnPause();
        }
        else
        {
            //temporary hack for stamina panel to sync with backend after match generation
            yield return new WaitForSeconds(2);
            Debug.Log(www.downloadHandler.text);
            // match_data must be set before loadMatchScene, which reads the match id and team
            // names from it.
            match_data = QuickMatchData.createFromJSON(www.downloadHandler.text);
            loadMatchScene(home_top_players, away_top_players, home_ability, away_ability);
        }
    }

    /// <summary>
    /// Draws one card per bot team, sets it as beaten, open or locked, and wires its button. It
    /// then scrolls to the open team or runs the tutorial step for this screen.
    /// </summary>
    void renderWorldTour()
    {
        int count = 0;
        int last_bot_team_index = 0;
        foreach (Team team in quick_match_page_data.bot_teams)
        {
            // count changes across iterations, so each listener captures this copy and keeps its
            // own index.
            int temp = count;
            Transform single_team = world_tour_panel.GetChild(count);

            single_team.Find("Info/Text").GetComponent<Text>().text = (count + 1) + "";

            single_team.gameObject.SetActive(true);
            single_team.Find("TeamName").GetComponent<Text>().text = team.name;
            single_team.Find("Strength").GetComponent<Text>().text = team.team_strength + "";

            // Only the first seven cards fetch a logo.
            if (temp < 7)
            {
                StartCoroutine(fetchAndRenderImageFromUrl(single_team.Find("LogoPH/Logo").GetComponent<Image>(), team.logo_url, "world_tour_bot_team_logo" + temp));
            }
            if (team.already_conquered == true)
            {
                single_team.Find("Locked").gameObject.SetActive(false);
                single_team.Find("Completed").gameObject.SetActive(true);
                single_team.Find("Play").gameObject.SetActive(false);
            }
            else if (team.open_to_challenge == true)
            {
                // Holds the index of the last open team seen, used below to scroll to it and point
                // at its play button.
                last_bot_team_index = count;
                single_team.Find("Locked").gameObject.SetActive(false);
                single_team.Find("Completed").gameObject.SetActive(false);
                single_team.Find("Play").gameObject.SetActive(true);
            }
            else
            {
                single_team.Find("Locked").gameObject.SetActive(true);
                single_team.Find("Completed").gameObject.SetActive(false);
                single_team.Find("Play").gameObject.SetActive(false);
            }

            // Beaten and open teams can both be played; locked teams only show a toast.
            if(team.already_conquered == true || team.open_to_challenge == true)
            {
                single_team.Find("Play").GetComponent<Button>().onClick.RemoveAllListeners();
                single_team.Find("Play").GetComponent<Button>().onClick.AddListener(delegate
                {
                    // Index 9 is the tenth team; playing it sends the player to the dashboard
                    // after the match.
                    if(temp == 9)
                    {
                        redirect_to_dashboard = true;
                    }
                    if (quick_match_page_data.chest_data.Count >= 4)
                    {
                        GameManager.instance.showDialogBoxTwoButton("KIT SLOTS FULL", "You cannot receive new kits.\nStart a match anyway?", "Yes", delegate
                        {
                            // The versus overlay opens and the map music pauses before the match
                            // request, so the overlay shows during the wait; failure undoes both.
                            GameManager.instance.openRivalsClash(quick_match_page_data.home_team_star_players, quick_match_page_data.home_team_ability,
                                team.top_players, team.name, team.team_strength);

                            //Pausing mapscene background_sound_track
                            GameObject.Find("MapCanvas/OrthoScroll").GetComponent<OrthoMapController>().background_sound_source.Pause();

                            StartCoroutine(getMatchIdForQuickMatch(team.id, quick_match_page_data.home_team_star_players, team.top_players, quick_match_page_data.home_team_ability, team.team_strength));
                        }, "No", delegate
                        {
                            //do nothing, remain here
                        });
                    }
                    else
                    {

                        GameManager.instance.openRivalsClash(quick_match_page_data.home_team_star_players, quick_match_page_data.home_team_ability,
                            team.top_players, team.name, team.team_strength);

                        //Pausing mapscene background_sound_track
                        GameObject.Find("MapCanvas/OrthoScroll").GetComponent<OrthoMapController>().background_sound_source.Pause();

                        StartCoroutine(getMatchIdForQuickMatch(team.id, quick_match_page_data.home_team_star_players, team.top_players, quick_match_page_data.home_team_ability, team.team_strength));
                    }
                });

            }
            else
            {
                single_team.Find("Locked").GetComponent<Button>().onClick.RemoveAllListeners();
                single_team.Find("Locked").GetComponent<Button>().onClick.AddListener(delegate
                {
                    GameManager.instance.showToast("Defeat Previous Teams First to Unlock this Team");
                });
            }
            count++;
        }

        // Outside the tutorial, when the open team is past the first, the row scrolls to the card
        // before it and adds a non-forced pointer on the open team's play button. Update closes it
        // on the next click.
        if (last_bot_team_index > 0 && is_ftue == false)
        {
            StartCoroutine(GameManager.instance.specificAutoScroll(world_tour_panel, world_tour_panel.parent.parent.GetComponent<ScrollRect>(),
                 world_tour_panel.GetChild(last_bot_team_index - 1), 0.5f, delegate
                      {
                          HandPointerData hand_pointer_data = new HandPointerData();
                          hand_pointer_data.pointer_panel = world_tour_panel.GetChild(last_bot_team_index).Find("Play").gameObject;
                          hand_pointer_data.position = "BOTTOM-LEFT";
                          hand_pointer_data.forced_hand_pointer = false;
                          hand_pointer_data.do_not_instantiate_panel = true;
                          GameManager.instance.renderTutorial(hand_pointer_data);
                          hide_hand_pointer = true;
                          callback_to_close_tutorial = () => {
                              // HUD actions are unblocked only if the player is not already in the
                              // match scene.
                              if (SceneManager.GetActiveScene().name != "MatchScene")
                              {
                                  GameManager.instance.blockUnblockHudActions(false);
                              }
                              GameManager.instance.tutorial_canvas.gameObject.SetActive(false);
                              GameManager.instance.tutorial_canvas.Find("CharacterTutorial").gameObject.SetActive(false);
                              GameManager.instance.tutorial_canvas.Find("HandPointer").gameObject.SetActive(false);
                              GameManager.instance.tutorial_canvas.Find("ClickPanel").gameObject.SetActive(true);
                          };
                      }));
        }

        // Step 8 scrolls the row to the fourth card, with no follow-up action.
        if (is_ftue == true && ftue_step == 8)
        {
            StartCoroutine(GameManager.instance.specificAutoScroll(world_tour_panel, world_tour_panel.parent.parent.GetComponent<ScrollRect>(), 
                world_tour_panel.GetChild(3), 0.5f, null));
        }

        // Step 1 starts the two part intro to the bot team row.
        if (is_ftue == true && ftue_step == 1)
        {
            StartCoroutine(scrollAndFirstTutorial(count++));
        }
        else if (is_ftue == true && ftue_step == 3)
        {
                HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = world_tour_panel.GetChild(1).Find("Play").gameObject;
                hand_pointer_data.position = "BOTTOM-LEFT";
                hand_pointer_data.onClickListener = () =>
                {
                    world_tour_panel.GetChild(1).Find("Play").GetComponent<Button>().onClick.Invoke();
                };

                GameManager.instance.renderTutorial(hand_pointer_data);

        }else if (is_ftue == true && ftue_step == 6)
        {
            HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = world_tour_panel.GetChild(2).Find("Play").gameObject;
                hand_pointer_data.position = "BOTTOM-LEFT";
                hand_pointer_data.onClickListener = () =>
                {
                    world_tour_panel.GetChild(2).Find("Play").GetComponent<Button>().onClick.Invoke();
                };
                GameManager.instance.renderTutorial(hand_pointer_data);
        }
        else if (is_ftue == true && ftue_step == 9)
        {
            TutorialData tutorial_data = new TutorialData();
            tutorial_data.message = "Remember, keep <color=#8a0c77>upgrading your players</color> regularly";
            tutorial_data.type = "natasha";
            tutorial_data.onClickListener = () =>
            {
                HandPointerData hand_pointer_data = new HandPointerData();
                hand_pointer_data.pointer_panel = world_tour_panel.GetChild(3).Find("Play").gameObject;
                hand_pointer_data.position = "BOTTOM";
                hand_pointer_data.forced_hand_pointer = false;
                hand_pointer_data.do_not_instantiate_panel = true;
                hand_pointer_data.onClickListener = () =>
                {
                    world_tour_panel.GetChild(3).Find("Play").GetComponent<Button>().onClick.Invoke();
                };
                hide_hand_pointer = true;
                callback_to_close_tutorial = () => {
                    if (SceneManager.GetActiveScene().name != "MatchScene")
                    {
                        GameManager.instance.blockUnblockHudActions(false);
                    }
                    GameManager.instance.tutorial_canvas.gameObject.SetActive(false);
                    GameManager.instance.tutorial_canvas.Find("CharacterTutorial").gameObject.SetActive(false);
                    GameManager.instance.tutorial_canvas.Find("HandPointer").gameObject.SetActive(false);
                    GameManager.instance.tutorial_canvas.Find("ClickPanel").gameObject.SetActive(true);
                };
                GameManager.instance.renderTutorial(hand_pointer_data);
            };

            GameManager.instance.renderTutorial(tutorial_data);
        }
    }

    /// <summary>
    /// Scrolls the row to its right end over 0.5 seconds and waits 0.6 seconds so the DOTween
    /// scroll ends before the message highlights the row.
    /// </summary>
    IEnumerator scrollAndFirstTutorial(int count)
    {
        world_tour_panel.parent.parent.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(1, 0.5f);

        yield return new WaitForSeconds(0.6f);

        TutorialData tutorial_data = new TutorialData();
        tutorial_data.message = "We need to beat these 10 teams to <color=#8a0c77>qualify for Premier League</color>";
        tutorial_data.type = "natasha";
        tutorial_data.highlight_panel = world_tour_panel;
        // Highlight color is semi-transparent black.
        tutorial_data.highlight_color = "#000000CC";
        tutorial_data.onClickListener = () =>
        {
            StartCoroutine(scrollAndSecondTutorial());
        };
        GameManager.instance.renderTutorial(tutorial_data);

        // The row is hidden right after the message is drawn; the second part turns it back on
        // when the message is clicked.
        world_tour_panel.gameObject.SetActive(false);

    }

    /// <summary>
    /// Shows the row again, scrolls it back to the start, and after the scroll points at the first
    /// team's play button.
    /// </summary>
    IEnumerator scrollAndSecondTutorial()
    {
        AppHelper app_helper = new AppHelper();

        world_tour_panel.gameObject.SetActive(true);

        world_tour_panel.parent.parent.GetComponent<ScrollRect>().DOHorizontalNormalizedPos(0, 0.5f);

        yield return new WaitForSeconds(0.6f);

        HandPointerData hand_pointer_data = new HandPointerData();
        hand_pointer_data.pointer_panel = world_tour_panel.GetChild(0).Find("Play").gameObject;
        hand_pointer_data.position = "BOTTOM-LEFT";
        hand_pointer_data.onClickListener = () =>
        {
            world_tour_panel.GetChild(0).Find("Play").GetComponent<Button>().onClick.Invoke();
        };

        GameManager.instance.renderTutorial(hand_pointer_data);

    }

    /// <summary>
    /// Packs the match into a bundle for the match scene: the id and team names come from
    /// match_data, while players and abilities come from the caller.
    /// </summary>
    void loadMatchScene(List<PlayerData> home_top_players, List<PlayerData> away_top_players, int home_ability, int away_ability)
    {
        Bundle bundle = new Bundle();

        bundle.setString("id", match_data.match.id);
        // Every match started here is sent as an F5Match and marked as a world tour match.
        bundle.setString("match_type", "F5Match");
        bundle.setBool("is_world_tour_match", true);
        bundle.setPlayerList("home_top_players", home_top_players);
        bundle.setString("home_team_name", match_data.match.home_team_name);
        bundle.setPlayerList("away_top_players", away_top_players);
        bundle.setString("away_team_name", match_data.match.away_team_name);
        bundle.setBool("is_ftue",is_ftue);
        bundle.setInt("home_ability", home_ability);
        bundle.setInt("away_ability", away_ability);
        bundle.setBool("redirect_to_dashboard", redirect_to_dashboard);
        GameManager.instance.loadMatchScene(bundle);

    }

    /// <summary>
    /// Turns on a kit effect. With a hex color, the main particle system and its two dot children
    /// take that start color and the lens burst is hidden; with no color the burst is shown.
    /// </summary>
    private void renderKitAnim(Transform kit_anim, bool first_time_kit, string color = "")
    {
        kit_anim.gameObject.SetActive(true);
        if (color != "")
        {
            Color new_color = GameManager.instance.hexToColor(color);
            //Change the color to respectively
            var main = kit_anim.GetComponent<ParticleSystem>().main;
            // main is a struct view on the particle system, so it is fetched again for each child
            // before setting its color.
            main.startColor = new_color;
            main = kit_anim.Find("P_Dot_01_Loop").GetComponent<ParticleSystem>().main;
            main.startColor = new_color;
            main = kit_anim.Find("P_Dot_02_Loop").GetComponent<ParticleSystem>().main;
            main.startColor = new_color;

            kit_anim.Find("P_LensExplode_0101_Open").gameObject.SetActive(false);
        }
        else
        {
            kit_anim.Find("P_LensExplode_0101_Open").gameObject.SetActive(true);
        }
        GameManager.instance.kit_anim_panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts a chest's unlock timer with a PUT. Errors show the response body, or a generic
    /// message when the body is empty.
    /// </summary>
    IEnumerator startKitTimer(string chest_id)
    {
        GameManager.instance.startLoader();

        RequestDataModel requestBody = new RequestDataModel();

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.startKitTimer(chest_id), requestBody.getRequestData());

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            if (www.downloadHandler.text == "")
            {
                GameManager.instance.showToast("Something went wrong, please check your Internet connection");
            }
            else
            {
                GameManager.instance.showToast(www.downloadHandler.text);
            }
            GameManager.instance.stopLoader();
        }
        else
        {
            GameManager.instance.stopLoader();
            ChestData data = ChestData.createFromJSON(www.downloadHandler.text);
            // The unlock notification is set for time_left_to_collect times 1000, turning seconds
            // into milliseconds: 10800 seconds gives 10800000.
            StartCoroutine(GameManager.instance.scheduleLocalNotificationAndSendToServer(LocalNotificationHelper.TYPE_KIT_UNLOCKS, data.time_left_to_collect * 1000, 
                    "SuperStars", "Kit unlocked!"));
            GameManager.instance.stopLoader();

            // The start reminder set by renderKits is cancelled, since a kit has now been started.
            if(PlayerPrefs.HasKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_KIT_STARTS_REMINDER)))
            {
                LocalNotificationHelper.cancelScheduledNotification(PlayerPrefs.GetString(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_KIT_STARTS_REMINDER)), 
                    LocalNotificationHelper.TYPE_KIT_STARTS_REMINDER);
            }

            // The page reloads from the server so every slot shows the new timer state.
            QuickMatchPageStart();
        }
    }

}
