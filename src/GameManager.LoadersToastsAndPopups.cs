using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameManager, what is shown over the screens: the loader, toasts, the input blockers, the HUD's
/// bottom menu and header, and the popups on popup_canvas.
/// </summary>
public partial class GameManager
{
    // Counts the toasts shown, so that only the latest one's timer hides the panel.
    private int toast_count;

    public void startLoader()
    {
        loader.gameObject.SetActive(true);
    }

    public void stopLoader()
    {
        loader.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the message for two seconds; a newer message gets its own two seconds.
    /// </summary>
    public void showToast(string message)
    {
        toast_count++;
        toast_panel.gameObject.SetActive(true);
        toast_panel.Find("Toast/Text").GetComponent<Text>().text = message;
        StartCoroutine(waitAndRemoveToast(toast_count));
    }

    IEnumerator waitAndRemoveToast(int toast_number)
    {
        yield return new WaitForSeconds(2);
        if (toast_number == toast_count)
        {
            toast_panel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A transparent panel over the pages and the HUD takes every tap while blocked (the tutorial
    /// keeps the player on its path this way).
    /// </summary>
    public void blockAppActions(bool block)
    {
        app_blocker.gameObject.SetActive(block);
    }

    /// <summary>
    /// The same over the dashboard map: no scrolling and no building taps while blocked.
    /// </summary>
    public void blockMapActions(bool block)
    {
        map_blocker.gameObject.SetActive(block);
    }

    /// <summary>
    /// The same over the HUD only; it is on while a tutorial step is shown.
    /// </summary>
    public void blockUnblockHudActions(bool block)
    {
        hud_blocker.gameObject.SetActive(block);
    }

    /// <summary>
    /// hide true hides the bottom menu and the chat button (full-screen pages), false shows them.
    /// </summary>
    public void showOrHideBottomMenuAndChat(bool hide)
    {
        page_layout.Find("BottomMenu").gameObject.SetActive(!hide);
        page_layout.GetComponent<OrthoLayoutController>().chat_button.gameObject.SetActive(!hide);
    }

    /// <summary>
    /// The page title in the pages' HUD.
    /// </summary>
    public void setHeaderName(string header_name)
    {
        page_layout.Find("HUDTop/Header/Text").GetComponent<Text>().text = header_name;
    }

    public void openLockedPopup(string header, string description, string unlock = "", bool dont_add_locked_text = false)
    {
        popup_canvas.Find("LockedPopup").GetComponent<LockedPopupController>().renderLockedPopup(header, description, unlock, dont_add_locked_text);
    }

    /// <summary>
    /// A question with two answers; either button closes the box, then runs its action.
    /// </summary>
    public void showDialogBoxTwoButton(string title, string message, string yes_text, Action on_yes, string no_text, Action on_no)
    {
        Transform dialog_box = popup_canvas.Find("DialogBoxTwoButton");
        dialog_box.Find("Box/Header/Text").GetComponent<Text>().text = title;
        dialog_box.Find("Box/Message").GetComponent<Text>().text = message;
        dialog_box.Find("Box/Yes/Text").GetComponent<Text>().text = yes_text;
        dialog_box.Find("Box/No/Text").GetComponent<Text>().text = no_text;
        dialog_box.Find("Box/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
        dialog_box.Find("Box/Yes").GetComponent<Button>().onClick.AddListener(() =>
        {
            dialog_box.gameObject.SetActive(false);
            on_yes();
        });
        dialog_box.Find("Box/No").GetComponent<Button>().onClick.RemoveAllListeners();
        dialog_box.Find("Box/No").GetComponent<Button>().onClick.AddListener(() =>
        {
            dialog_box.gameObject.SetActive(false);
            on_no();
        });
        dialog_box.gameObject.SetActive(true);
    }

    /// <summary>
    /// Lists what is missing, one row per resource (Box/Resources holds the rows). The button,
    /// labelled button_text, closes the popup and runs on_continue; with show_play_match a second
    /// button leads to the quick match page, where matches earn the missing points.
    /// </summary>
    public void showResourceNotEnoughPopup(List<ResourceNotFoundData> resources, Action on_continue, bool show_play_match = false, string button_text = "Get More")
    {
        Transform resource_popup = popup_canvas.Find("ResourceNotEnoughPopup");
        Transform resource_rows = resource_popup.Find("Box/Resources");
        int count = 0;
        foreach (Transform row in resource_rows)
        {
            if (count < resources.Count)
            {
                ResourceNotFoundData resource = resources[count];
                row.Find("Title").GetComponent<Text>().text = resource.title;
                row.Find("Amount").GetComponent<Text>().text = resource.is_hard_currency_type ? resource.hitcoins_needed.ToString() : resource.amount.ToString();
                row.Find("Text").GetComponent<Text>().text = resource.resource_needed_text;
                row.gameObject.SetActive(true);
            }
            else
            {
                row.gameObject.SetActive(false);
            }
            count++;
        }
        resource_popup.Find("Box/Button/Text").GetComponent<Text>().text = button_text;
        resource_popup.Find("Box/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        resource_popup.Find("Box/Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            resource_popup.gameObject.SetActive(false);
            on_continue();
        });
        resource_popup.Find("Box/PlayMatch").gameObject.SetActive(show_play_match);
        resource_popup.Find("Box/PlayMatch").GetComponent<Button>().onClick.RemoveAllListeners();
        resource_popup.Find("Box/PlayMatch").GetComponent<Button>().onClick.AddListener(() =>
        {
            resource_popup.gameObject.SetActive(false);
            gotoQuickMatchPage();
        });
        resource_popup.Find("Box/Close").GetComponent<Button>().onClick.RemoveAllListeners();
        resource_popup.Find("Box/Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            resource_popup.gameObject.SetActive(false);
        });
        resource_popup.gameObject.SetActive(true);
    }

    /// <summary>
    /// The dashboard's one-off popup for universal_popup_data (UniversalPopupController reads it
    /// when it is shown).
    /// </summary>
    public void loadUniversalPopup()
    {
        Transform universal_popup = popup_canvas.Find("UniversalPopup");
        universal_popup.gameObject.SetActive(false);
        universal_popup.gameObject.SetActive(true);
    }

    /// <summary>
    /// The level reached and its rewards.
    /// </summary>
    public void showLevelUp(int finance, int hard_currency)
    {
        Transform level_up_popup = popup_canvas.Find("LevelUpPopup");
        level_up_popup.Find("Box/Level/Text").GetComponent<Text>().text = current_user_data.mrp_data.current_level.ToString();
        level_up_popup.Find("Box/Finance/Text").GetComponent<Text>().text = AppHelper.formatMoney(finance);
        level_up_popup.Find("Box/HitCoins/Text").GetComponent<Text>().text = hard_currency.ToString();
        level_up_popup.Find("Box/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        level_up_popup.Find("Box/Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            level_up_popup.gameObject.SetActive(false);
        });
        level_up_popup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Asks for a rating; Rate opens the game's store page.
    /// </summary>
    public void showRateUs()
    {
        Transform rate_us_popup = popup_canvas.Find("RateUsPopup");
        rate_us_popup.Find("Box/Rate").GetComponent<Button>().onClick.RemoveAllListeners();
        rate_us_popup.Find("Box/Rate").GetComponent<Button>().onClick.AddListener(() =>
        {
            rate_us_popup.gameObject.SetActive(false);
            Application.OpenURL("market://details?id=" + Application.identifier);
        });
        rate_us_popup.Find("Box/Later").GetComponent<Button>().onClick.RemoveAllListeners();
        rate_us_popup.Find("Box/Later").GetComponent<Button>().onClick.AddListener(() =>
        {
            rate_us_popup.gameObject.SetActive(false);
        });
        rate_us_popup.gameObject.SetActive(true);
    }

    /// <summary>
    /// The persona (rock-paper-scissors) explanation; RPSController closes it.
    /// </summary>
    public void rpsPopup()
    {
        popup_canvas.Find("RPSPopup").gameObject.SetActive(true);
    }

    /// <summary>
    /// A player's card on its own; a tap closes it. Locked players show the lock.
    /// </summary>
    public void openPlayerPopup(PlayerData player, bool is_in_playing_eleven = false, bool is_locked_player = false)
    {
        Transform player_popup = popup_canvas.Find("PlayerPopup");
        player_popup.gameObject.SetActive(true);
        player_popup.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(player, true, is_in_playing_eleven);
        player_popup.Find("Locked").gameObject.SetActive(is_locked_player);
        player_popup.GetComponent<Button>().onClick.RemoveAllListeners();
        player_popup.GetComponent<Button>().onClick.AddListener(() =>
        {
            player_popup.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// The next league match (users/futureMatchPage) in its popup: the two teams with their logos,
    /// the time left to start, and the lineup when the match allows it.
    /// </summary>
    public void openFutureMatchPopup(string match_id)
    {
        StartCoroutine(getFutureMatchData(match_id));
    }

    IEnumerator getFutureMatchData(string match_id)
    {
        startLoader();
        WWW www = new WWW(ApiHelper.getFutureMatchData(match_id), null, ApiHelper.getHeader());
        yield return www;
        stopLoader();
        if (www.error != null)
        {
            showToast("Something went wrong, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            MatchData future_match_data = MatchData.createFromJSON(www.text);
            processServerResponse(future_match_data);
            Transform future_match_popup = popup_canvas.Find("FutureMatchPopup");
            future_match_popup.Find("Box/Team1").GetComponent<Text>().text = future_match_data.home_team.name;
            future_match_popup.Find("Box/Team2").GetComponent<Text>().text = future_match_data.away_team.name;
            StartCoroutine(fetchAndRenderImageFromUrl(future_match_popup.Find("Box/Logo1").GetComponent<Image>(), future_match_data.home_team_logo_url, "", 1));
            StartCoroutine(fetchAndRenderImageFromUrl(future_match_popup.Find("Box/Logo2").GetComponent<Image>(), future_match_data.away_team_logo_url, "", 1));
            future_match_popup.Find("Box/Timer").GetComponent<CountDownTimer>().time_left = future_match_data.time_left_to_start;
            future_match_popup.Find("Box/SetLineup").gameObject.SetActive(future_match_data.can_set_lineup);
            future_match_popup.Find("Box/SetLineup").GetComponent<Button>().onClick.RemoveAllListeners();
            future_match_popup.Find("Box/SetLineup").GetComponent<Button>().onClick.AddListener(() =>
            {
                future_match_popup.gameObject.SetActive(false);
                gotoSetOrder(future_match_data.id, "QUICK_MATCH", false);
            });
            future_match_popup.Find("Box/Close").GetComponent<Button>().onClick.RemoveAllListeners();
            future_match_popup.Find("Box/Close").GetComponent<Button>().onClick.AddListener(() =>
            {
                future_match_popup.gameObject.SetActive(false);
            });
            future_match_popup.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens a chest: ChestAnimationController reveals reward_data and then goes to redirect_to
    /// ("dashboard", "quick_match_page", ...), at ftue_step during the tutorial.
    /// </summary>
    public void startChestAnim(RewardData reward_data, bool is_ftue, string redirect_to, int ftue_step)
    {
        // chest_animation is the template: ChestAnimationController destroys the chest it opened.
        Transform chest_animation_instance = Instantiate(chest_animation, chest_animation.parent);
        ChestAnimationController chest_animation_controller = chest_animation_instance.GetComponent<ChestAnimationController>();
        chest_animation_controller.reward_data = reward_data;
        chest_animation_controller.ftue_step = ftue_step;
        chest_animation_instance.gameObject.SetActive(true);
        chest_animation_controller.startAnimation(is_ftue, redirect_to);
    }

    /// <summary>
    /// The training celebration for player, from previous_ability to its strength; on_close runs
    /// when it is tapped away. anim_data fills the training points bar when
    /// show_training_points_increase is set.
    /// </summary>
    public void renderPlayerTraining(PlayerData player, int previous_ability, Action on_close, bool show_training_points_increase = false, TrainingUpgradeAnimData anim_data = null)
    {
        PlayerTrainingAnimationController training_animation = player_animation_popup.GetComponent<PlayerTrainingAnimationController>();
        training_animation.current_player = player;
        training_animation.previous_ability = previous_ability;
        training_animation.on_close = on_close;
        training_animation.show_training_points_increase = show_training_points_increase;
        training_animation.points_anim_data = anim_data;
        player_animation_popup.gameObject.SetActive(true);
        training_animation.startPlayerTrainAnimation();
    }

    /// <summary>
    /// The training centre popup (TrainingCenterController loads it when it is shown).
    /// </summary>
    public void renderTrainingCenter()
    {
        popup_canvas.Find("TrainingCenter").gameObject.SetActive(true);
    }
}
