using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;

/// <summary>
/// GameManager, coroutine helpers (fades, scrolling, the scene switcher, coroutines that must
/// outlive their page), local notifications, and the match requests that lead to MatchScene.
/// </summary>
public partial class GameManager
{
    /// <summary>
    /// Fades the panel's CanvasGroup from its alpha to final_alpha over duration seconds, then
    /// calls callback.
    /// </summary>
    public IEnumerator faderIn(Transform panel, float duration, float final_alpha = 1f, Action callback = null)
    {
        CanvasGroup canvas_group = panel.GetComponent<CanvasGroup>();
        float start_alpha = canvas_group.alpha;
        float time_passed = 0f;
        while (time_passed < duration)
        {
            canvas_group.alpha = start_alpha + (final_alpha - start_alpha) * (time_passed / duration);
            time_passed += Time.deltaTime;
            yield return null;
        }
        canvas_group.alpha = final_alpha;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Fades the panel's CanvasGroup out to 0 over duration seconds.
    /// </summary>
    public IEnumerator fadeOut(Transform panel, float duration)
    {
        return faderIn(panel, duration, 0f);
    }

    /// <summary>
    /// Scrolls the horizontal scroll_rect over duration seconds so that target, one of content's
    /// shown children, is in view, then calls callback.
    /// </summary>
    public IEnumerator specificAutoScroll(Transform content, ScrollRect scroll_rect, Transform target, float duration, Action callback)
    {
        int target_index = 0;
        int shown_children = 0;
        foreach (Transform child in content)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            if (child == target)
            {
                target_index = shown_children;
            }
            shown_children++;
        }
        float normalized_position = shown_children > 1 ? (float)target_index / (shown_children - 1) : 0f;
        scroll_rect.DOHorizontalNormalizedPos(normalized_position, duration);
        yield return new WaitForSeconds(duration);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Plays the scene switcher's entry (it covers the screen) and calls callback once it has
    /// covered it, one second later; the callback loads the next scene.
    /// </summary>
    public IEnumerator waitForSceneSwitcherEntry(Transform scene_switcher, Action callback)
    {
        scene_switcher.gameObject.SetActive(true);
        scene_switcher.GetComponent<Animator>().SetTrigger("entry");
        yield return new WaitForSeconds(1f);
        callback();
    }

    /// <summary>
    /// Runs the coroutine on GameManager, which stays when the page or popup that asked is closed
    /// (the payment checks of the shop).
    /// </summary>
    public void executeCouroutine(IEnumerator coroutine)
    {
        StartCoroutine(coroutine);
    }

    /// <summary>
    /// OnBoardingController, kept from the splash, schedules the notification and tells the server.
    /// </summary>
    public IEnumerator scheduleLocalNotificationAndSendToServer(string type, long delayMs, string title, string message)
    {
        return OnBoardingController.instance.scheduleLocalNotificationAndSendToServer(type, delayMs, title, message);
    }

    /// <summary>
    /// The quick match page's MatchStart: loads the teams to play (matches/getTeamsToPlay), picks
    /// the opponent and lets the page show it (QuickMatchController.startAnim, which then starts
    /// the versus animation).
    /// </summary>
    public IEnumerator getTeamsDataForQuickMatch()
    {
        startLoader();
        WWW www = new WWW(ApiHelper.getTeamsData(), null, ApiHelper.getHeader());
        yield return www;
        stopLoader();
        if (www.error != null)
        {
            showToast("Something went wrong, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            QuickMatchController quick_match_page = main_container.Find("QuickMatchPage").GetComponent<QuickMatchController>();
            quick_match_page.quick_match_data = JsonUtility.FromJson<QuickMatchTeamsData>(www.text);
            List<QuickMatchTeam> teams = quick_match_page.quick_match_data.teams;
            quick_match_page.quick_match_opp_team = teams[UnityEngine.Random.Range(0, teams.Count)];
            quick_match_page.startAnim();
        }
    }

    /// <summary>
    /// The versus animation between the player's stars and the picked quick match opponent, shown
    /// while the match is created; MatchScene follows.
    /// </summary>
    public void startMatchvsAnimation()
    {
        QuickMatchController quick_match_page = main_container.Find("QuickMatchPage").GetComponent<QuickMatchController>();
        openRivalsClash(quick_match_page.quick_match_page_data.home_team_star_players, quick_match_page.quick_match_page_data.home_team_ability,
            quick_match_page.quick_match_opp_team.top_players, quick_match_page.quick_match_opp_team.name, quick_match_page.quick_match_opp_team.ability);
        StartCoroutine(getMatchIdForQuickMatch(quick_match_page.quick_match_opp_team.id, "QUICK_MATCH", null, false));
    }

    /// <summary>
    /// The versus animation of the two sides on a copy of the rivals_clash template (it fills
    /// itself in its Start), so each match shows its own; the copy goes once MatchScene loads, or
    /// when its match request fails (closeRivalsClash).
    /// </summary>
    public void openRivalsClash(List<PlayerData> home_players, int home_ability, List<PlayerData> away_players, string away_team_name, int away_ability)
    {
        Destroy(rivals_clash_instance);
        RivalsClashController rivals_clash_controller = Instantiate(rivals_clash, rivals_clash.parent).GetComponent<RivalsClashController>();
        rivals_clash_controller.home_players = home_players;
        rivals_clash_controller.home_ability = home_ability;
        rivals_clash_controller.away_players = away_players;
        rivals_clash_controller.away_team_name = away_team_name;
        rivals_clash_controller.away_ability = away_ability;
        rivals_clash_instance = rivals_clash_controller.gameObject;
        rivals_clash_instance.SetActive(true);
        rivals_clash_instance.GetComponent<Animator>().SetTrigger("entry");
    }

    public void closeRivalsClash()
    {
        Destroy(rivals_clash_instance);
    }

    /// <summary>
    /// Creates the match against opponent_team_id (matches/createQuickMatch) and loads MatchScene
    /// with it. match_type "CAMPAIGN" is a world tour match, whose teams come from the rivals page;
    /// the other type comes from the quick match page. A tutorial match plays tutorial match
    /// ftue_step + 1 (MatchClient.ftue_match_step); in the offline tutorial it needs no server.
    /// </summary>
    public IEnumerator getMatchIdForQuickMatch(string opponent_team_id, string match_type, CampaignData campaign_data, bool is_ftue, int ftue_step = -1)
    {
        Bundle bundle = new Bundle();
        bundle.setString("match_type", match_type);
        bundle.setBool("is_ftue", is_ftue);
        if (is_ftue)
        {
            bundle.setInt("ftue_match_step", ftue_step + 1);
        }
        setMatchTeams(bundle, match_type);

        if (is_ftue && is_offline_ftue)
        {
            bundle.setString("id", "");
            loadMatchScene(bundle);
            yield break;
        }

        startLoader();
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("type", match_type);
        request_data.addField("campaign_data", campaign_data);
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.createQuickMatch(opponent_team_id), request_data.getRequestData());
        www.SetRequestHeader("x-auth-token", getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();
        stopLoader();
        if (www.error != null)
        {
            showToast("Something went wrong, please check your Internet connection");
            closeRivalsClash();
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            QuickMatchData match_data = QuickMatchData.createFromJSON(www.downloadHandler.text);
            bundle.setString("id", match_data.match.id);
            loadMatchScene(bundle);
        }
    }

    /// <summary>
    /// The two teams' names, abilities and top players, as the quick match page's ladder puts them
    /// in its match bundle.
    /// </summary>
    private void setMatchTeams(Bundle bundle, string match_type)
    {
        if (match_type == "CAMPAIGN")
        {
            RivalsVsPageController rivals_page = main_container.Find("RivalsVsPage").GetComponent<RivalsVsPageController>();
            bundle.setBool("is_world_tour_match", true);
            bundle.setString("home_team_name", rivals_page.self_wt_team.team.name);
            bundle.setString("away_team_name", rivals_page.opp_wt_team.team.name);
            bundle.setInt("home_ability", rivals_page.self_wt_team.team.team_strength);
            bundle.setInt("away_ability", rivals_page.opp_wt_team.team.team_strength);
            bundle.setPlayerList("home_top_players", rivals_page.self_wt_team.players);
            bundle.setPlayerList("away_top_players", rivals_page.opp_wt_team.players);
        }
        else
        {
            QuickMatchController quick_match_page = main_container.Find("QuickMatchPage").GetComponent<QuickMatchController>();
            bundle.setString("home_team_name", current_user_data.team_name);
            bundle.setString("away_team_name", quick_match_page.quick_match_opp_team.name);
            bundle.setInt("home_ability", quick_match_page.quick_match_page_data.home_team_ability);
            bundle.setInt("away_ability", quick_match_page.quick_match_opp_team.ability);
            bundle.setPlayerList("home_top_players", quick_match_page.quick_match_page_data.home_team_star_players);
            bundle.setPlayerList("away_top_players", quick_match_page.quick_match_opp_team.top_players);
        }
    }
}
