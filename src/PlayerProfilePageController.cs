/*
 * Renders a cricket player's profile page and drives its level-up, training-card and promotion
 * flows. StartFunction reads the bundle and starts renderPlayerProfile. That coroutine fetches the
 * profile JSON, or in the first-time tutorial reads canned data from OfflineServer, and stores it
 * in player_profile_page_data, which every render method reads. renderPlayer then draws the player
 * row, progress bar and training panel, assigns the tutorial script to start_tutorial, and only
 * afterwards runs the reveal animation that calls it. Training, choke-card and trait actions send
 * authenticated PUT requests, and each success calls StartFunction again so the whole page is
 * refetched and redrawn. Card selection keeps its running totals in the counter fields and in
 * available_cards_list and selected_cards_list.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Coffee.UIExtensions;
using UnityEngine.Networking;

/// <summary>
/// Page controller built on BaseController, which supplies bundle, processServerResponse and the
/// analytics helpers used here.
/// </summary>
public class PlayerProfilePageController : BaseController
{
    /// <summary>
    /// Expanded card-training view. The button on training_slider_panel opens it and its Close
    /// button hides it again; only one of the two panels is shown at a time.
    /// </summary>
    public Transform training_container;
    public Transform training_slider_panel;
    public Transform training_expand_panel;
    /// <summary>
    /// Promotion popup root. renderChokeCardPopup fills it, the Close button hides it, and
    /// useChokeCards hides it after any server reply.
    /// </summary>
    public Transform choke_card_popup;

    [Space(20)]
    public Transform player_row;
    /// <summary>
    /// Lower part of the page. Most panels are found by relative paths under it, such as
    /// "Right/StatsNew", "Right/Bar/Fill" and "Right/TrainingNew/LevelBox/Level".
    /// </summary>
    public Transform bottom_panel;

    [Space(20)]
    public List<Sprite> player_images;
    public Sprite active_tab, inactive_tab;
    /// <summary>
    /// Indexed by getEAImages: entries 0 to 5 are picked by title keywords, so the array needs at
    /// least six entries.
    /// </summary>
    public Sprite[] ea_icons;

    [Space(20)]
    public AnimationCurve ease_in_curve;

    //Data to render
    [HideInInspector]
    public string player_id;
    [HideInInspector]
    public PlayerProfilePageData player_profile_page_data;
    /// <summary>
    /// Strength from the previous successful load; -1 means nothing has loaded yet.
    /// renderPlayerProfile compares it with the new strength to decide whether to play the training
    /// animation.
    /// </summary>
    int previous_ability = -1;
    /// <summary>
    /// Id of the player from the previous load. The strength comparison only applies when the same
    /// player is reloaded, for example right after a training request.
    /// </summary>
    string previous_player_id = "";

    PlayerStatsData player_stats;
    /// <summary>
    /// Progress values copied from the profile on each online load.
    /// current_training_progress_upper_limit is the req_points of the next ability level whenever
    /// one exists.
    /// </summary>
    int initial_training_progress, current_training_progress;
    int current_training_progress_upper_limit;
    int number_of_training_cards_applied;
    int total_points_to_be_added_in_ability;
    List<string> card_ids_selected = new List<string>();
    public List<Sprite> player_style_images, player_class_images;


    int higher_level_counter;
    bool max_level_reached;
    int max_balance_added;
    /// <summary>
    /// Becomes true after the first successful online load of this component, so later reloads do
    /// not treat the page as newly entered.
    /// </summary>
    bool inside_page_already;
    bool tutorial_stared;
    /// <summary>
    /// Set to true after a trait card is applied successfully.
    /// </summary>
    bool invoke_traits_panel;
    string tier_one = "", tier_two = "";
    /// <summary>
    /// Left-hand tab buttons, found in StartFunction. Every tab handler rebinds the other tabs'
    /// listeners and sets their scale and position.
    /// </summary>
    Transform stats_panel_btn, ea_panel_btn, level_up_panel_btn;
    Transform left_panel;

    /// <summary>
    /// Read from the bundle on every StartFunction call. When true, the profile comes from
    /// OfflineServer and the tutorial scripts in start_tutorial can run.
    /// </summary>
    public bool is_ftue;
    /// <summary>
    /// Tutorial stage from the bundle. Step 0 and step 1 each choose their own canned data, stored
    /// player name and tutorial script; any other value runs neither script.
    /// </summary>
    int ftue_step;

    /// <summary>
    /// Template text that handleTrainingPlus clones to fly the ability number toward the money icon
    /// on a level-up.
    /// </summary>
    public Transform AbilityAnimationText;


    /// <summary>
    /// The scroll view is made invisible here so that faderIn can fade it in once data arrives. The
    /// Animator is switched off so the reveal animation only plays when playFirstTimeAnimation
    /// turns it on.
    /// </summary>
    private void OnEnable()
    {
        transform.Find("Scroll View").GetComponent<CanvasGroup>().alpha = 0;

        player_row.Find("Players").gameObject.SetActive(true);
        // No child is named "Player-1", so this turns off every player image. renderPlayerRow
        // later turns on the one that matches image_id.
        switchOnPlayer(-1);

        GetComponent<Animator>().enabled = false;
        player_row.Find("AnimCommon").gameObject.SetActive(false);
        clearTraining();
        StartFunction();
    }
    /// <summary>
    /// Resets all card-selection counters and empties both collections. available_cards_list must
    /// be empty before renderTrainingExpandVersion runs, because that method uses Dictionary.Add
    /// with fixed keys and would throw on a duplicate key.
    /// </summary>
    void clearTraining()
    {
        Transform stats_bar = bottom_panel.Find("Right/StatsNew");
        training_slider_panel.gameObject.SetActive(true);
        training_expand_panel.gameObject.SetActive(false);
        stats_bar.gameObject.SetActive(true);
        selected_cards_list.Clear();
        level_numerator = 0;
        level_denominator = 0;
        points_numerator = 0;
        points_denominator = 0;
        total_selected_points = 0;
        previous_level = 0;
        total_finance_calculated = 0;
        available_cards_list.Clear();

    }

    /// <summary>
    /// Seeds the selection counters from the loaded profile and shows the collapsed training view.
    /// Example: level 5 with higher abilities up to level 8 and 70 of 100 points gives level 5 of 8
    /// and progress 70/100. This needs at least one higher ability, or the index lookups throw.
    /// </summary>
    void setTrainingVariable()
    {
        Transform stats_bar = bottom_panel.Find("Right/StatsNew");
        training_slider_panel.gameObject.SetActive(true);
        training_expand_panel.gameObject.SetActive(false);
        stats_bar.gameObject.SetActive(true);

        selected_cards_list.Clear();
        // Clearing here is what lets the Train button and trainPlayerByCards open the expanded
        // panel again without a duplicate-key error in renderTrainingExpandVersion.
        available_cards_list.Clear();


        bottom_panel.Find("Right/AbilityPanel").gameObject.SetActive(true);

        level_numerator = player_profile_page_data.player.level;
        // The last higher ability is the highest level reachable, so level_numerator equal to
        // level_denominator means the cap for the current star.
        level_denominator = player_profile_page_data.higher_abilities[player_profile_page_data.higher_abilities.Count - 1].level;
        points_numerator = player_profile_page_data.player.current_training_progress;
        points_denominator = (player_profile_page_data.higher_abilities[0].req_points);
        previous_level = player_profile_page_data.player.level;
        total_finance_calculated = 0;
        total_selected_points = 0;
    }

    /// <summary>
    /// Hides the player images so that a later OnEnable starts from a blank row.
    /// </summary>
    private void OnDisable()
    {
        player_row.Find("PlayerImage").gameObject.SetActive(false);
        player_row.Find("Players").gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point on enable and after every successful server action. A null bundle gives a null
    /// player_id, no tutorial and step 0.
    /// </summary>
    public void StartFunction()
    {
        firebaseSetScreen("player_profile_page", "PLAYER_PROFILE");

        player_id = bundle != null ? bundle.getString("player_id") : null;
        is_ftue = bundle != null ? bundle.getBool("is_ftue") : false;
        ftue_step = bundle != null ? bundle.getInt("player_profile_step") : 0;
        // These paths are resolved again on every call. The tab handlers depend on the buttons
        // found here.
        left_panel = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left");
        stats_panel_btn = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left/StatsInactive");
        ea_panel_btn = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left/SpecialSkillsInactive");
        level_up_panel_btn = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left/LevelUpInactive");
        
        // The fetch runs as a coroutine, so any code after a StartFunction call still sees the old
        // profile data until the response arrives.
        StartCoroutine(renderPlayerProfile());
    }


    /// <summary>
    /// Starts the ability-number flight on TweenController and ends after one frame. It does not
    /// wait for the tween to finish.
    /// </summary>
    IEnumerator callAbilityAnimation(Transform i, Transform e)
    {
        GetComponent<TweenController>().MoveAbility(i, e);
        yield return null;
    }



    /// <summary>
    /// Tutorial version of the page. No network calls and no stats request are made, so the stats
    /// number stays "-". It binds the same tab handlers, reveals the page and then renders from the
    /// canned data.
    /// </summary>
    private void renderOfflineProflePage()
    {
        stats_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        stats_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerStats();
        });

        level_up_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        level_up_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerLevelUp();
        });

        ea_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        ea_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerEA();
        });

        transform.Find("Scroll View").gameObject.SetActive(true);
        GameManager.instance.stopLoader();
        StartCoroutine(GameManager.instance.faderIn(transform.Find("Scroll View"), 0.4f));

        Transform stats_bar = bottom_panel.Find("Right/StatsNew");

        if (player_profile_page_data.player.classification == "BATSMAN")
        {
            stats_bar.Find("ClosedPanel/BasicInfo/Number").GetComponent<Text>().text = "-" ;
            stats_bar.Find("ClosedPanel/BasicInfo/Text").GetComponent<Text>().text = "RUNS";
        }
        else
        {
            stats_bar.Find("ClosedPanel/BasicInfo/Number").GetComponent<Text>().text = "-";
            stats_bar.Find("ClosedPanel/BasicInfo/Text").GetComponent<Text>().text = "WICKETS";
        }

        // The upper limit is only updated when another level exists. A player with no higher
        // abilities keeps the earlier value.
        if (player_profile_page_data.higher_abilities.Count > 0) {
            current_training_progress_upper_limit = player_profile_page_data.higher_abilities[0].req_points;
        }


        renderPlayer();
    }


    /// <summary>
    /// Fetches the profile and builds the page, using the offline tutorial data or a network
    /// request. The network error branch only shows a toast and stops the loader, so the scroll
    /// view stays at alpha 0.
    /// </summary>
    IEnumerator renderPlayerProfile()
    {

        if (is_ftue)
        {
            // Canned JSON for the tutorial step, parsed the same way as a live response.
            string str = OfflineServer.getPlayerProfileData(ftue_step);
            player_profile_page_data = PlayerProfilePageData.createFromJSON(str);

            // Replaces the canned name with the name stored for that tutorial step, so the dialogs
            // and row show it.
            if (ftue_step == 0) {
                player_profile_page_data.player.name = PlayerPrefs.GetString("player_1_name");
            }
            else if (ftue_step == 1)
            {
                player_profile_page_data.player.name = PlayerPrefs.GetString("player_2_name");
            }
            renderOfflineProflePage();
        }
        else
        {
            if (!inside_page_already)
                GameManager.instance.startLoader();
            GameManager.instance.startLoader();
            // Authenticated GET through the legacy WWW class. The coroutine resumes when the
            // download finishes or fails.
            WWW www = new WWW(ApiHelper.getPlayerProfileData(player_id), null, ApiHelper.getHeader());
            yield return www;

            if (www.error != null)
            {
                GameManager.instance.showToast("Player profile cannot be displayed, please check our Internet connection");
                GameManager.instance.stopLoader();
            }
            else
            {

                // Stats are requested in parallel. That coroutine cannot resume before this method
                // has finished its synchronous part, so the "-" placeholders written below are set
                // first and are replaced when the stats arrive.
                StartCoroutine(getAndRenderPlayerStats(player_id));

                stats_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
                stats_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    onClickPlayerStats();
                });

                level_up_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
                level_up_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    onClickPlayerLevelUp();
                });

                ea_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
                ea_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    onClickPlayerEA();
                });

                transform.Find("Scroll View").gameObject.SetActive(true);
                inside_page_already = true;
                GameManager.instance.stopLoader();
                StartCoroutine(GameManager.instance.faderIn(transform.Find("Scroll View"), 0.4f));
                Debug.Log(www.text);

                // The response is logged and parsed only after the page is made visible. Any parse
                // failure would therefore leave a visible but empty page.
                player_profile_page_data = PlayerProfilePageData.createFromJSON(www.text);

                // Shows the player images. It is passed as the completion callback of the training
                // animation, or run at once.
                Action show = () =>
                {
                    player_row.Find("Players").gameObject.SetActive(true);
                };


                // Same player reloaded with higher strength, for example 200 before training and
                // 300 now: the animation plays from 200 and show runs when it ends. Same player
                // with no gain does nothing here. A first load or a different player calls show
                // directly.
                if (previous_ability > 0 && previous_player_id == player_profile_page_data.player.id)
                {
                    if (player_profile_page_data.player.strength > previous_ability)
                    {
                        player_row.Find("Players").gameObject.SetActive(true);
                        GameManager.instance.renderPlayerTraining(player_profile_page_data.player, previous_ability, show);
                    }
                }
                else
                {
                    show();
                }

                // Remembered for the next reload, which StartFunction triggers after every
                // successful training request.
                previous_ability = player_profile_page_data.player.strength;
                previous_player_id = player_profile_page_data.player.id;

                processServerResponse(player_profile_page_data);

                Transform stats_bar = bottom_panel.Find("Right/StatsNew");

                if (player_profile_page_data.player.classification == "BATSMAN")
                {
                    stats_bar.Find("ClosedPanel/BasicInfo/Number").GetComponent<Text>().text = "-";
                    stats_bar.Find("ClosedPanel/BasicInfo/Text").GetComponent<Text>().text = "RUNS";
                }
                else
                {
                    stats_bar.Find("ClosedPanel/BasicInfo/Number").GetComponent<Text>().text = "-";
                    stats_bar.Find("ClosedPanel/BasicInfo/Text").GetComponent<Text>().text = "WICKETS";
                }


                // Progress is copied before renderPlayer so that both fields start equal for the
                // current level.
                initial_training_progress = player_profile_page_data.player.current_training_progress;
                current_training_progress = initial_training_progress;
                if (player_profile_page_data.higher_abilities.Count > 0)
                {
                    current_training_progress_upper_limit = player_profile_page_data.higher_abilities[0].req_points;
                }


                renderPlayer();
            }
        }
    }

    /// <summary>
    /// Loads career stats for the given id and renders them. On failure the "-" placeholders stay
    /// and a toast is shown.
    /// </summary>
    IEnumerator getAndRenderPlayerStats(string player_id)
    {
        WWW www = new WWW(ApiHelper.getPlayerStatsData(player_id), null, ApiHelper.getHeader());
        yield return www;

        if (www.error != null)
        {
            GameManager.instance.showToast("Player stats cannot be loaded at this moment");
        }
        else
        {
            Debug.Log(www.text);
            player_stats = PlayerStatsData.createFromJSON(www.text);
            renderPlayerStats(player_stats);
        }
    }


    /// <summary>
    /// Ids of players whose reveal animation has already played on this component. It lives only in
    /// memory, so a new instance plays the animation again.
    /// </summary>
    List<string> anims_played = new List<string>();

    /// <summary>
    /// About ten seconds of staged reveal: two seconds of Animator intro, a one-second fade of the
    /// player images with particles, the tutorial after four more seconds, and cleanup four seconds
    /// later. It runs only when the server asks for the reveal and this player has not had it yet.
    /// </summary>
    IEnumerator playFirstTimeAnimation()
    {
        if (player_profile_page_data.reveal_anim && !hasAlreadyPlayed(player_profile_page_data.player.id))
        {
            player_row.Find("AnimCommon").gameObject.SetActive(true);
            player_row.Find("AnimCommon/PlayerImage").gameObject.SetActive(false);
            player_row.Find("Players").GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<Animator>().enabled = true;
            yield return new WaitForSeconds(2f);
            StartCoroutine(GameManager.instance.faderIn(player_row.Find("Players"), 1f));
            player_row.Find("AnimCommon/BgEffects").gameObject.SetActive(true);
            player_row.Find("AnimCommon/BgEffects").GetComponent<ParticleSystem>().Play();

            yield return new WaitForSeconds(4f);

            // start_tutorial is assigned by renderTrainingNewPlaceHolder, which renderUpgrade
            // calls before starting this coroutine, so it is set by this point. Outside the
            // tutorial steps it does nothing.
            start_tutorial();

            yield return new WaitForSeconds(4f);
            player_row.Find("AnimCommon/BgEffects").gameObject.SetActive(false);
            player_row.Find("AnimCommon").gameObject.SetActive(false);
            GetComponent<Animator>().enabled = false;
            // Clearing the flag and recording the id stops later re-renders of this data, such as
            // those after training, from replaying the reveal.
            player_profile_page_data.reveal_anim = false;
            anims_played.Add(player_profile_page_data.player.id);

        }
    }

    /// <summary>
    /// Linear search of anims_played. Same result as List.Contains.
    /// </summary>
    bool hasAlreadyPlayed(string playerID)
    {
        foreach (string id in anims_played)
        {
            if (playerID == id)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// The closed panel shows runs for batsmen and wickets for everyone else. A zero count keeps
    /// the "-" placeholder instead of showing 0. The open panel always shows all six values,
    /// whatever the classification.
    /// </summary>
    void renderPlayerStats(PlayerStatsData stats)
    {
        Transform stats_bar_container = bottom_panel.Find("Right/StatsNew");

        if (player_profile_page_data.player.classification == "BATSMAN")
        {
            if (stats.runs_scored > 0) { 
                stats_bar_container.Find("ClosedPanel/BasicInfo/Number").GetComponent<Text>().text = stats.runs_scored.ToString();
            }
            stats_bar_container.Find("ClosedPanel/BasicInfo/Text").GetComponent<Text>().text = "RUNS";
        }
        else
        {
            if (stats.wickets > 0)
            {
                stats_bar_container.Find("ClosedPanel/BasicInfo/Number").GetComponent<Text>().text = stats.wickets.ToString();
            }
            stats_bar_container.Find("ClosedPanel/BasicInfo/Text").GetComponent<Text>().text = "WICKETS";
        }
        stats_bar_container.Find("OpenPanel/Data/BasicSkill1/Title/Value").GetComponent<Text>().text = stats.matches.ToString();
        stats_bar_container.Find("OpenPanel/Data/BasicSkill2/Title/Value").GetComponent<Text>().text = stats.wickets.ToString();
        // Economy and strike rate are formatted by AppHelper from the raw ball and run counts.
        stats_bar_container.Find("OpenPanel/Data/BasicSkill3/Title/Value").GetComponent<Text>().text = AppHelper.formatEconomyString(stats.balls_bowled, stats.runs_conceded);
        stats_bar_container.Find("OpenPanel/Data/BasicSkill4/Title/Value").GetComponent<Text>().text = stats.best_batting.ToString();
        stats_bar_container.Find("OpenPanel/Data/BasicSkill5/Title/Value").GetComponent<Text>().text = AppHelper.formatStrikeRate(stats.runs_scored, stats.balls_faced);
        stats_bar_container.Find("OpenPanel/Data/BasicSkill6/Title/Value").GetComponent<Text>().text = stats.century.ToString();

        renderStatsShowMore(stats_bar_container);
    }

    /// <summary>
    /// Wires the expand and collapse toggles. ClickPanel and ClosedPanel are always shown together
    /// and opposite to OpenPanel.
    /// </summary>
    void renderStatsShowMore(Transform stats_panel)
    {
        stats_panel.Find("ClickPanel").gameObject.SetActive(true);

        stats_panel.Find("ClickPanel").GetComponent<Button>().onClick.RemoveAllListeners();
        stats_panel.Find("ClickPanel").GetComponent<Button>().onClick.AddListener(() =>
        {
            stats_panel.Find("OpenPanel").gameObject.SetActive(true);
            stats_panel.Find("ClosedPanel").gameObject.SetActive(false);
            stats_panel.Find("ClickPanel").gameObject.SetActive(false);

        });

        stats_panel.Find("OpenPanel/Footer/MinusSign").GetComponent<Button>().onClick.RemoveAllListeners();
        stats_panel.Find("OpenPanel/Footer/MinusSign").GetComponent<Button>().onClick.AddListener(() =>
        {
            stats_panel.Find("OpenPanel").gameObject.SetActive(false);
            stats_panel.Find("ClosedPanel").gameObject.SetActive(true);
            stats_panel.Find("ClickPanel").gameObject.SetActive(true);

        });

    }

    IEnumerator renderStatsMore()
    {
        yield return null;
    }
    
    /// <summary>
    /// Draws the row, then the progress bar toward the next level (skipped when no higher level
    /// exists, so the bar keeps its old fill), then the training panel and the reveal.
    /// </summary>
    void renderPlayer()
    {
        renderPlayerRow(player_row, player_profile_page_data.player, player_profile_page_data.higher_abilities);
        if (player_profile_page_data.higher_abilities.Count > 0) {
            renderPlayerProgressBar(player_profile_page_data.player.current_training_progress, player_profile_page_data.higher_abilities[0].req_points);
        }
        renderUpgrade();
    }

    /// <summary>
    /// The order matters: renderTrainingNewPlaceHolder assigns start_tutorial, which
    /// playFirstTimeAnimation calls later.
    /// </summary>
    void renderUpgrade()
    {
        renderTrainingNewPlaceHolder();

        StartCoroutine(playFirstTimeAnimation());

    }

    /// <summary>
    /// Hides every trait row, then places each applicable trait in row count+1, one card per row.
    /// Traits that cannot be applied leave no gap. Example: applicable, blocked, applicable fills
    /// TraitRow1 and TraitRow2. The layout needs as many rows as there are applicable traits.
    /// </summary>
    void renderPlayerTraitsCards()
    {
        int count = 0;

        foreach (Transform child in bottom_panel.Find("Right/Scroll View/Viewport/Content"))
        {
            child.gameObject.SetActive(false);
        }

        foreach (TraitsData trait in player_profile_page_data.upgrades.player_traits)
        {
            if (trait.can_apply)
            {
                Transform trait_card = bottom_panel.Find("Right/Scroll View/Viewport/Content/TraitRow" + (count + 1) + "/TraitCard1");
                trait_card.Find("Head/Text").GetComponent<Text>().text = trait.title;
                trait_card.Find("InnerPanel/Icon").GetComponent<Image>().sprite = GameManager.instance.getEaIcon(trait.type);
                trait_card.Find("Points/Text").GetComponent<Text>().text = trait.classification;
                trait_card.Find("Count/Text").GetComponent<Text>().text = "X" + trait.count ;

                trait_card.gameObject.SetActive(true);
                trait_card.parent.gameObject.SetActive(true);

                count += 1;
            }

        }

        //NO CARDS PRESENT
        if (count == 0)
        {
            bottom_panel.Find("Right/Default").GetComponent<Text>().text = "NO TRAIT CARDS AVAILABLE\nPLAY QUICK MATCH TO WIN CARDS";
            bottom_panel.Find("Right/Default").gameObject.SetActive(true);
            bottom_panel.Find("Right/Scroll View").gameObject.SetActive(false);
        }
        else
        {
            bottom_panel.Find("Right/Default").gameObject.SetActive(false);
        }
    }

    void renderChokeCards()
    {
        
    }

    /// <summary>
    /// Animates the skill bar for one training card, then sends it. Nothing happens once the player
    /// is at max potential. Example: 70 of 100 points. A 20-point card fills from 0.7 to 0.9. A
    /// 50-point card covers the remaining 30, so the bar levels up. With a next level of 200 points
    /// it fills to full, then from 0 to 20/200 = 0.1.
    /// </summary>
    void handleTrainingPlus(TrainingCardData card_data, Transform row_panel)
    {
        if (!player_profile_page_data.player.has_reached_max_potential)
        {
            if ((player_profile_page_data.higher_abilities[0].req_points - player_profile_page_data.player.current_training_progress) <= card_data.points)
            {
                // Directly level up
                if(player_profile_page_data.higher_abilities.Count == 1)
                {
                    StartCoroutine(fillSkillBar(bottom_panel.Find("Right/Bar/Fill"), (float)player_profile_page_data.player.current_training_progress / (float)player_profile_page_data.higher_abilities[0].req_points, 1f, () =>
                    {
                        StartCoroutine(trainPlayer(card_data._id));
                    }));
                }
                else
                {
                    // The bump path passes true for bump, so fillSkillBar animates two bars. The
                    // carried-over points are divided by the next level's requirement.
                    StartCoroutine(fillSkillBar(bottom_panel.Find("Right/Bar/Fill"), (float)player_profile_page_data.player.current_training_progress / (float)player_profile_page_data.higher_abilities[0].req_points, (((float)card_data.points - (float)(player_profile_page_data.higher_abilities[0].req_points - player_profile_page_data.player.current_training_progress))) / (float)player_profile_page_data.higher_abilities[1].req_points, () => {

                        StartCoroutine(playerAnimation(card_data._id));
                        StartCoroutine(trainPlayer(card_data._id));
                    
                    
                        // Clones the ability text, copies the current strength value into it and
                        // sends it toward the money icon. The coin lookup goes two parents up, so
                        // this page must sit under a parent that has TopPanel/MoneyImg.
                        Transform ability = Instantiate(AbilityAnimationText);
                        ability.SetParent(this.transform.Find("Scroll View/Viewport/Content/PlayerRow/AbilityContainer"), false);
                        ability.gameObject.SetActive(false);
                        ability.GetComponent<Text>().text = this.transform.Find("Scroll View/Viewport/Content/PlayerRow/AbilityContainer/Ability").GetComponent<Text>().text;

                        Transform coin = transform.parent.parent.Find("TopPanel/MoneyImg");
                        StartCoroutine(callAbilityAnimation(ability, coin));
                      

                    }, true));

                }
                
            }
            else
            {
                StartCoroutine(fillSkillBar(bottom_panel.Find("Right/Bar/Fill"), (float)player_profile_page_data.player.current_training_progress / (float)player_profile_page_data.higher_abilities[0].req_points, (float)(player_profile_page_data.player.current_training_progress + card_data.points) / (float)player_profile_page_data.higher_abilities[0].req_points, () =>
                {
                    StartCoroutine(trainPlayer(card_data._id));
                }));

            }
        }
    }

    /// <summary>
    /// Turns on only the child named "Player{i}" and turns off the rest. An index with no matching
    /// child hides all of them.
    /// </summary>
    void switchOnPlayer(int i)
    {
        foreach (Transform child in player_row.Find("Players"))
        {
            if (child.name == string.Format("Player{0}", i))
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the GameManager player animation for one second.
    /// </summary>
    IEnumerator playerAnimation(string card_id="")
    {
        
        GameManager.instance.player_anim.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        GameManager.instance.player_anim.gameObject.SetActive(false);

    }

    /// <summary>
    /// Fills the player row and the shared bottom-panel labels from one player record. It also
    /// rebinds the row's buttons, so it is safe to call on every reload.
    /// </summary>
    void renderPlayerRow(Transform row_panel, PlayerData row_data, List<HigherAbilityData> higher_abilities)
    {
        row_panel.gameObject.SetActive(true);
        row_panel.Find("PlayerBottom/Type").GetComponent<Text>().text = row_data.name;
        string rarity_with_colorTag = "db9f1e";
        // Rarity level 1, level 2 and any other value each choose their own color tag for the
        // rarity title.
        if(row_data.rarity_level == 1)
        {
            rarity_with_colorTag = "db9f1e";
        }
        else if (row_data.rarity_level == 2)
        {
            rarity_with_colorTag = "94f717";
        }
        else
        {
            rarity_with_colorTag = "f111f5";
        }

        // Shows the player image that matches image_id. If no child has that name, Find returns
        // null and this line throws before the rest of the row is filled.
        row_panel.Find("Players/Player" + row_data.image_id).gameObject.SetActive(true);
        row_panel.Find("Name").GetComponent<Text>().text = row_data.name.ToUpper();
        // Example: nickname "ace" with rarity title "rare" renders as "ACE" | RARE, with the title
        // wrapped in a rich-text color tag.
        row_panel.Find("Nickname").GetComponent<Text>().text = "\""+row_data.nickname.ToUpper()+"\" | <color='#"+rarity_with_colorTag+"'>" + row_data.rarity_title.ToUpper() + "</color>";
        row_panel.Find("AbilityPlaceHolderBg").GetComponent<Button>().onClick.RemoveAllListeners();
        row_panel.Find("AbilityPlaceHolderBg").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameManager.instance.openPlayerPopup(row_data);
        });

        row_panel.Find("AbilityContainer/Ability").GetComponent<Text>().text = row_data.strength.ToString();

        if (row_data.classification == "BATSMAN")
        {
            // Overwrites the name written at the top of the method. Batsmen show their batting
            // style and everyone else their bowling style.
            row_panel.Find("PlayerBottom/Type").GetComponent<Text>().text = row_data.batting_style.ToUpper();
        }
        else
        {
            row_panel.Find("PlayerBottom/Type").GetComponent<Text>().text = row_data.bowling_style.ToUpper();
        }
        row_panel.Find("PlayerBottom/Salary").GetComponent<Text>().text = AppHelper.formatMoney( row_data.salary).ToString();
        row_panel.Find("PlayerBottom/Age").GetComponent<Text>().text = row_data.age.ToString();
        row_panel.Find("Classification").GetComponent<Text>().text = classifyPlayer(row_data.classification, row_data.batting_style, row_data.bowling_style);
        
        renderPlayerType(row_panel.Find("PlayerType"), row_data.persona.name);
        row_panel.Find("PlayerType").GetComponent<Button>().onClick.RemoveAllListeners();
        row_panel.Find("PlayerType").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameManager.instance.rpsPopup();
        });

        // Example: level 7 with max_level_in_rank 10 shows "7/10", with the 7 drawn at size 250.
        bottom_panel.Find("Right/TrainingNew/LevelBox/Level").GetComponent<Text>().text = "<size=250>" + row_data.level + "</size>/" + row_data.max_level_in_rank;
        bottom_panel.Find("Right/AbilityPanel/AbilityContainer/Ability").GetComponent<Text>().text = row_data.strength.ToString();

        // Stars are first all enabled, then filled up to current_star. If star is positive,
        // children from index star onward are hidden. Example: star 3, current_star 2 shows two
        // filled stars and one outline, with the rest hidden.
        activateStars(row_panel.Find("StarsPanel"));
        renderStars(row_panel.Find("StarsPanel"), row_data.current_star);
        if (row_data.star > 0)
        {
            hideStar(row_panel.Find("StarsPanel"), row_data.star);
        }

        renderStars(bottom_panel.Find("Right/StarPanel"), row_data.current_star);
        // The bottom panel shows the current star count out of a fixed 5 in rich text.
        bottom_panel.Find("Right/StarText").GetComponent<Text>().text = "<size=80><color=#E7AF00FF>" + row_data.current_star + "</color></size>/5";

        renderPlayerTraitsPanel(row_panel.Find("TraitsData/ScrollView/Viewport/Content"), row_data.passive_abilities);
        
        row_panel.Find("ChokeButton").GetComponent<Button>().onClick.RemoveAllListeners();
        row_panel.Find("ChokeButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Promotion is only offered below five stars. At five stars the button only shows a
            // toast.
            if (player_profile_page_data.player.current_star < 5) {
                renderChokeCardPopup();
            }
            else
            {
                GameManager.instance.showToast("Player already has maximum stars!");
            }
        });

        row_panel.Find("Share").GetComponent<Button>().onClick.RemoveAllListeners();
        // Shares a screenshot with a fixed invitation message through the NativeShare component on
        // GameManager.
        row_panel.Find("Share").GetComponent<Button>().onClick.AddListener(() =>
        {
            GameManager.instance.GetComponent<NativeShare>().shareScreenshot("", "You've been invited to a Pelrovo Superstars! Download now: http://invite.example/bbl?c=so");
        });
    }

    /// <summary>
    /// For each tier entry, fills the next EAPopup tier slot with every applicable trait whose
    /// title matches, advancing count per match. An entry with no match shows NoCards in slot
    /// count+1. When the first entry finds nothing, count is forced to 1 so that the next entry
    /// writes into Tier2.
    /// </summary>
    void renderPlayerTraitTierUpgrade(Dictionary<int, string> trait_and_name)
    {
        int count = 0;

        foreach (var kvp in trait_and_name)
        {
            bool add_new = true;
            foreach (TraitsData trait in player_profile_page_data.upgrades.player_traits)
            {
                if (trait.can_apply && trait.title == kvp.Value)
                {
                    Transform upgrade_box = transform.Find("EAPopup/Panel/Tier" + (count + 1) + "/UpgradeBox");
                    upgrade_box.Find("TraitCard/Head/Text").GetComponent<Text>().text = trait.title;
                    upgrade_box.Find("TraitCard/InnerPanel/Icon").GetComponent<Image>().sprite = GameManager.instance.getEaIcon(trait.type);
                    upgrade_box.Find("TraitCard/Points/Text").GetComponent<Text>().text = trait.classification;
                    upgrade_box.Find("TraitCard/Count/Text").GetComponent<Text>().text = trait.count.ToString();
                    upgrade_box.Find("Cost").GetComponent<Text>().text = trait.cost_to_upgrade.ToString();
                    upgrade_box.Find("Upgrade").GetComponent<Button>().onClick.RemoveAllListeners();
                    upgrade_box.Find("Upgrade").GetComponent<Button>().onClick.AddListener(() =>
                    {
                    });

                    upgrade_box.gameObject.SetActive(true);
                    count++;
                    add_new = false;
                }
            
            }
            if (add_new)
            {
                transform.Find("EAPopup/Panel/Tier" + (count + 1) + "/UpgradeBox").gameObject.SetActive(false);
                transform.Find("EAPopup/Panel/Tier" + (count + 1) + "/NoCards").gameObject.SetActive(true);

            }
            if (count == 0)
            {
                count += 1;
            }

        }
    }


    /// <summary>
    /// Stats tab: shows the Stats panel and hides the level, bar, star, default and training views.
    /// It then resets the level-up button's flip and rebinds the other two tabs.
    /// </summary>
    void onClickPlayerStats()
    {
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Stats").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Level").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Scroll View").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Bar").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarPanel").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarText").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Default").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/TrainingNew").gameObject.SetActive(false);
        // The first list holds the Stats tab's active image and the other tabs' inactive images,
        // the second holds their counterparts.
        AppHelper.showOrHideMultipleGameObjects(new List<Transform>() {
            left_panel.Find("StatsActive"),
            left_panel.Find("LevelUpInactive"),
            left_panel.Find("SpecialSkillsInactive")
        }, new List<Transform>() {
            left_panel.Find("StatsInactive"),
            left_panel.Find("LevelUpActive"),
            left_panel.Find("SpecialSkillsActive")
            });
        // Undoes the (1, -1) flip and offset that the special-skills tab gives this button.
        level_up_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(0, -15.2f);
        level_up_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);
        level_up_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1f, 1f);

        level_up_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        level_up_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerLevelUp();
        });

        ea_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        ea_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerEA();
        });
    }

    /// <summary>
    /// Sums req_points over the higher abilities until (selected_value - current level) levels are
    /// counted. Example: level 5 with requirements 100, 150, 200 gives 100 for level 6 and 250 for
    /// level 7. If the target count is never reached, for example selected_value at or below the
    /// current level, it returns the sum of all requirements. An empty list gives 0.
    /// </summary>
    int getTrainingPointsFromLevel( int selected_value)
    {
        int count = 0;
        int points = 0;
        foreach (HigherAbilityData ability in player_profile_page_data.higher_abilities)
        {
            points = ability.req_points + points;
            count += 1;
            if (count == (selected_value - player_profile_page_data.player.level))
            {
                return points;
            }

        }
        return points;
    }

    /// <summary>
    /// Builds the collapsed training panel in one of three states: maxed out, promotion needed, or
    /// normal upgrade. It also assigns start_tutorial. Every status node is hidden first, so only
    /// the branch taken shows one.
    /// </summary>
    void renderTrainingNewPlaceHolder()
    {

        int current_level = player_profile_page_data.player.level;
        string level = current_level.ToString();
        string next_level = (current_level + 1).ToString();
        // Two-digit padding, for example level 3 gives "03" and "04", and level 9 gives "09" and
        // "10".
        if (current_level < 10)
        {
            level = "0" + level;
            if (current_level != 9)
            {
                next_level = "0" + next_level;
            }
        }
        int total_points = player_profile_page_data.upgrades.total_training_points;
        int current_points = player_profile_page_data.player.current_training_progress;
        // Points for exactly the next level, which is the first ability's req_points. Called with
        // the current level, the helper finds no match and returns the full sum.
        int req_level_points = getTrainingPointsFromLevel(current_level + 1);
        int prev_level_points = getTrainingPointsFromLevel(current_level);
        int finance_per_point = player_profile_page_data.player.hitcoins_needed_per_training_point;

        // Listeners are cleared once here and added in the branches. The maxed-out branch adds
        // none, and its button is hidden on the next line.
        training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.RemoveAllListeners();
        training_slider_panel.Find("UsingGems/ChokeCard").gameObject.SetActive(false);
        training_slider_panel.Find("UsingGems/Finance").gameObject.SetActive(false);
        training_slider_panel.Find("UsingGems/TrainingPoints").gameObject.SetActive(false);
        training_slider_panel.Find("UsingGems/MaxedOut").gameObject.SetActive(false);

        training_slider_panel.Find("TrainButton").gameObject.SetActive(!player_profile_page_data.player.maxed_out);

        if (player_profile_page_data.player.maxed_out)
        {
            training_slider_panel.Find("UsingGems/MaxedOut").gameObject.SetActive(true);
        }
        else if (player_profile_page_data.upgrades.choke_card_data.requires)
        {

            training_slider_panel.Find("Bar/Fill").GetComponent<Image>().fillAmount = 1;

            training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                renderChokeCardPopup();
            });

        }
        else
        {
            // Normal state: counters are seeded from the profile, so the bar shows progress toward
            // the next level, for example 70/100 as 0.7.
            setTrainingVariable();

            training_slider_panel.Find("Bar/Text").GetComponent<Text>().text = points_numerator + "/" + points_denominator;
            training_slider_panel.Find("Bar/Fill").GetComponent<Image>().fillAmount = (float)(((float)points_numerator)/((float)points_denominator)); 
            
            training_slider_panel.Find("UsingGems/Finance").gameObject.SetActive(true);
            // Shows the finance cost of the next level: its required points times
            // finance_to_training_points_factor.
            training_slider_panel.Find("UsingGems/Finance/Amount").GetComponent<Text>().text = "" + ( req_level_points * player_profile_page_data.player.finance_to_training_points_factor);
            training_slider_panel.Find("UsingGems/TrainingPoints").gameObject.SetActive(true);
            string training_string = "" + total_points;
            // Example: 80 points owned and 100 required gives a red "80" followed by "/100".
            if (total_points < req_level_points)
            {
                training_string = "<color=\"#FF0000\">" + total_points + "</color>";
            }

            training_slider_panel.Find("UsingGems/TrainingPoints/Amount").GetComponent<Text>().text = training_string + "/" + (req_level_points);
            training_slider_panel.Find("TrainButton/Text").GetComponent<Text>().text = "UPGRADE";
            // Opening the expanded view reseeds the counters, which also clears
            // available_cards_list. It then hides the stats bar and ability panel and builds the
            // card list.
            training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                setTrainingVariable();

                training_expand_panel.Find("LevelBox/Level").GetComponent<Text>().text = player_profile_page_data.player.level.ToString();
                training_expand_panel.Find("LevelBox/NextLevel").GetComponent<Text>().text = "";
                training_expand_panel.Find("Bar/Text").GetComponent<Text>().text = (points_numerator) + "/" + points_denominator;
                training_expand_panel.Find("TrainButton/Text (1)").GetComponent<Text>().text = AppHelper.formatMoney(total_finance_calculated);
                training_expand_panel.Find("Bar/Fill").GetComponent<Image>().fillAmount = 0;
               
                training_slider_panel.gameObject.SetActive(false);

                training_expand_panel.gameObject.SetActive(true);
                bottom_panel.Find("Right/StatsNew").gameObject.SetActive(false);
                bottom_panel.Find("Right/AbilityPanel").gameObject.SetActive(false);
                renderTrainingExpandVersion();

            });
        }

        // Assigned on every render and called by playFirstTimeAnimation. Each dialog's click
        // handler builds and shows the next one and logs seen and clicked events. Step 0 ends by
        // opening the training view, marking the first player page in PlayerPrefs and going to
        // dashboard step 2. Step 1 ends with a hand pointer on the Train button.
        start_tutorial = () =>
        {
            if (is_ftue && ftue_step == 0)
            {
                TutorialData tutorial_data = new TutorialData();
               
                tutorial_data.message = "Hey there! This looks like a good Team for me";
                tutorial_data.type = "player";
                tutorial_data.image_id = player_profile_page_data.player.image_id;
                tutorial_data.player_name = player_profile_page_data.player.name;
                firebaseTracker("ftue", "scout_1_dialogue_good_team_seen");
                tutorial_data.onClickListener = () =>
                {
                    firebaseTracker("ftue", "scout_1_dialogue_good_team_clicked");
                    tutorial_data = new TutorialData();
                    tutorial_data.message = "This is my <color=#8a0c77>Batting Power</color>. Higher Power helps scoring more runs!";
                    tutorial_data.type = "player";
                    tutorial_data.image_id = player_profile_page_data.player.image_id;
                    tutorial_data.player_name = player_profile_page_data.player.name;
                    tutorial_data.highlight_panel = bottom_panel.Find("Right/AbilityPanel");
                    firebaseTracker("ftue", "scout_1_dialogue_power_seen");
                    tutorial_data.onClickListener = () =>
                    {
                        firebaseTracker("ftue", "scout_1_dialogue_power_clicked");
                        tutorial_data = new TutorialData();
                        tutorial_data.message = "These are my <color=#8a0c77>Special abilities!</color> There is no one else like me!";
                        tutorial_data.type = "player";
                        tutorial_data.image_id = player_profile_page_data.player.image_id;
                        tutorial_data.player_name = player_profile_page_data.player.name;
                        tutorial_data.position = "TOP";
                        tutorial_data.highlight_panel = player_row.Find("TraitsData");
                        firebaseTracker("ftue", "scout_1_dialogue_sa_seen");
                        tutorial_data.onClickListener = () =>
                        {
                            firebaseTracker("ftue", "scout_1_dialogue_sa_clicked");
                            tutorial_data = new TutorialData();
                            tutorial_data.message = "Let’s play a match and I will show you why people call me the <color=#8a0c77>'Master Blaster'</color>";
                            tutorial_data.type = "player";
                            tutorial_data.image_id = player_profile_page_data.player.image_id;
                            tutorial_data.player_name = player_profile_page_data.player.name;
                            firebaseTracker("ftue", "scout_1_dialogue_master_seen");
                            tutorial_data.onClickListener = () =>
                            {
                                firebaseTracker("ftue", "scout_1_dialogue_master_clicked");
                                PlayerPrefs.SetInt("ftue_first_player_page", 1);
                                // Invokes the Train button's handler just before leaving for the
                                // dashboard, so the expanded view is set up during the transition.
                                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.Invoke();
                                Bundle bundle = new Bundle();
                                bundle.setInt("dashboard_step", 2);
                                bundle.setBool("is_ftue", true);
                                GameManager.instance.gotoDashboard(false, bundle);
                            };
                            GameManager.instance.renderTutorial(tutorial_data);

                        };
                        GameManager.instance.renderTutorial(tutorial_data);

                    };
                    GameManager.instance.renderTutorial(tutorial_data);
                };
                GameManager.instance.renderTutorial(tutorial_data);

            }
            else if (is_ftue && ftue_step == 1)
            {
                TutorialData tutorial_data = new TutorialData();
                tutorial_data.message = "WoW! A Left-handed Batsman! Just what we needed";
                tutorial_data.type = "natasha";

                
                firebaseTracker("ftue", "natasha_scout_lhb_wow_seen");
                tutorial_data.onClickListener = () =>
                {
                    firebaseTracker("ftue", "natasha_scout_lhb_wow_seen");
                    tutorial_data = new TutorialData();
                    tutorial_data.message = "We got Training points from our victory! You can use these to <color=#8a0c77>level up</color> Players and make them more <color=#8a0c77>Powerful</color>";
                    tutorial_data.type = "natasha";

                    firebaseTracker("ftue", "natasha_use_levelup_seen");
                    tutorial_data.onClickListener = () =>
                    {
                        firebaseTracker("ftue", "natasha_use_levelup_clicked");
                        HandPointerData d = new HandPointerData();
                        d.pointer_panel = training_slider_panel.Find("TrainButton").gameObject;
                        d.position = "BOTTOM";
                        firebaseTracker("ftue", "hand_pointer_levelup_seen");
                        d.onClickListener = () =>
                        {
                            firebaseTracker("ftue", "hand_pointer_levelup_clicked");
                            // The pointer's click runs the real Train button handler, which opens
                            // the expanded card view where renderUpdatedCards shows the next
                            // pointer.
                            training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.Invoke();
                        };
                        GameManager.instance.renderTutorial(d);
                    };
                    GameManager.instance.renderTutorial(tutorial_data);

                };
                GameManager.instance.renderTutorial(tutorial_data);
            }
        };
    }

    /// <summary>
    /// After a 0.8-second pause, shows the player's post-training line. Its click hides the
    /// GameManager animation objects and goes to dashboard step 4.
    /// </summary>
    IEnumerator waitAndShowNatasha()
    {
        yield return new WaitForSeconds(0.8f);
        TutorialData tutorial_data = new TutorialData();
        tutorial_data.message = "Ahhh that felt good! I feel more powerful now";
        tutorial_data.type = "player";
        tutorial_data.image_id = player_profile_page_data.player.image_id;
        tutorial_data.player_name = player_profile_page_data.player.name;
        firebaseTracker("ftue", "player_levelup_feel_good_seen");
        tutorial_data.onClickListener = () =>
        {
            firebaseTracker("ftue", "player_levelup_feel_good_clicked");
            Bundle bundle = new Bundle();
            bundle.setInt("dashboard_step", 4);
            bundle.setBool("is_ftue", true);

            GameManager.instance.player_animation_popup.gameObject.SetActive(false);
            GameManager.instance.game_asset.Find("PlayerAnim").gameObject.SetActive(false);
            GameManager.instance.game_asset.Find("Confetti_03").gameObject.SetActive(false);
            GameManager.instance.gotoDashboard(false, bundle);
        };
        GameManager.instance.renderTutorial(tutorial_data);
    }

    // Choke cards Popup related

    public Sprite common;
    public Sprite uncommon;
    public Sprite rare;
    public Sprite epic;
    public Sprite legendary;
    /// <summary>
    /// Together with the rarity sprites above, these are chosen by choke card type in
    /// renderChokeCardPopup. The rarity sprites are also reused as training-card backgrounds in
    /// renderUpdatedCards.
    /// </summary>
    public Sprite choke_card_1, choke_card_2, choke_card_3, choke_card_4;

    /// <summary>
    /// Fills one popup card slot. The background's UIEffect is turned on when fewer cards are owned
    /// than needed, for example 2/3. Every slot gets its Forward arrow here, and
    /// renderChokeCardPopup then hides the last one.
    /// </summary>
    void renderCard(ChokeCard card, Sprite bg, Sprite choke_card, string card_name)
    {
        Transform container = choke_card_popup.Find("MainPanel/CardsPanel");
        container.Find(card_name + "/Bg").GetComponent<Image>().sprite = bg;
        container.Find(card_name + "/Ghost").GetComponent<Image>().sprite = choke_card;
        container.Find(card_name + "/Title").GetComponent<Text>().text = card.title;
        container.Find(card_name + "/BottomPanel/Text").GetComponent<Text>().text = card.available_quantity + "/" + card.quantity;

        if (card.available_quantity < card.quantity)
        {
            container.Find(card_name + "/Bg").GetComponent<UIEffect>().enabled = true;
        }
        else
        {
            container.Find(card_name + "/Bg").GetComponent<UIEffect>().enabled = false;
        }

        container.Find(card_name + "/Forward").gameObject.SetActive(true);
    }

    public bool pointer_shown;
    public Action start_tutorial;

    /// <summary>
    /// Fills slots Card1 to CardN from the required choke cards. Only types choke_card_1 to
    /// choke_card_4 are drawn, using the common, uncommon, rare and epic sprites; any other type
    /// leaves its slot active but unfilled. Slots after N are not touched here.
    /// </summary>
    void renderChokeCardPopup()
    {
        choke_card_popup.gameObject.SetActive(true);
        Transform card_container = choke_card_popup.Find("MainPanel/CardsPanel");
        int count = 1;
        string card_name = "";
        foreach (ChokeCard card in player_profile_page_data.upgrades.choke_card_data.required_choke_card_details)
        {
            card_name = "Card" + count.ToString();
            card_container.Find(card_name).gameObject.SetActive(true);
            if (card.type == "choke_card_1")
            {
                renderCard(card, common, choke_card_1, card_name);
                
            }
            else if (card.type == "choke_card_2")
            {
                renderCard(card, uncommon, choke_card_2, card_name);

            }else if (card.type == "choke_card_3")
            { 
                
                renderCard(card, rare, choke_card_3, card_name);
            }else if(card.type == "choke_card_4")
            {
               
                renderCard(card, epic, choke_card_4, card_name);
            }

            count += 1;
        }
        // After the loop, count is one past the last card, so count-1 is the last filled slot,
        // whose Forward arrow is hidden. With no required cards there is no slot to hide.
        card_name = "Card"+(count-1);
        if (count > 1)
        {
            card_container.Find(card_name + "/Forward").gameObject.SetActive(false);
        }

        choke_card_popup.Find("Close").GetComponent<Button>().onClick.RemoveAllListeners();
        choke_card_popup.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            choke_card_popup.gameObject.SetActive(false);
        });

        // The Promote button's UIEffect is off only when promotion is both required and
        // affordable. That is the same test the click handler uses to send the request.
        if (player_profile_page_data.upgrades.choke_card_data.requires && player_profile_page_data.upgrades.choke_card_data.has_enough_to_promote)
        {
            choke_card_popup.Find("MainPanel/Promote").GetComponent<UIEffect>().enabled = false;
        }
        else
        {
            choke_card_popup.Find("MainPanel/Promote").GetComponent<UIEffect>().enabled = true;
        }
        // Same star rendering as the player row, so the popup matches the current and maximum
        // stars.
        activateStars(choke_card_popup.Find("StarsPanel"));
        renderStars(choke_card_popup.Find("StarsPanel"), player_profile_page_data.player.current_star);
        if (player_profile_page_data.player.star > 0)
        {
            hideStar(choke_card_popup.Find("StarsPanel"), player_profile_page_data.player.star);
        }

        choke_card_popup.Find("TopPanel/FromLevel").GetComponent<Text>().text = player_profile_page_data.upgrades.choke_card_data.current_level.ToString();
        choke_card_popup.Find("TopPanel/ToLevel").GetComponent<Text>().text = player_profile_page_data.upgrades.choke_card_data.next_level.ToString();

        choke_card_popup.Find("MainPanel/Promote").GetComponent<Button>().onClick.RemoveAllListeners();
        // Three outcomes: send the promotion, report too few cards, or report that promotion is
        // not due yet.
        choke_card_popup.Find("MainPanel/Promote").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (player_profile_page_data.upgrades.choke_card_data.requires && player_profile_page_data.upgrades.choke_card_data.has_enough_to_promote)
            {
                StartCoroutine(useChokeCards());
            }
            else if (player_profile_page_data.upgrades.choke_card_data.requires)
            {
                GameManager.instance.showToast("You don't have enough choke cards to promote");
            }
            else
            {
                GameManager.instance.showToast("You haven't reached the level to promote");
            }
        });
    }

    /// <summary>
    /// Draws the bar for the seeded counters (no points selected yet), then copies each level's
    /// cards into available_cards_list. Copies are used so that selection can remove cards without
    /// changing the profile data. Add throws if the keys exist, so callers clear the dictionary
    /// first through setTrainingVariable.
    /// </summary>
    void renderTrainingExpandVersion()
    {
        fillBarAndUpdateNextLevel();
        List<TrainingData> level_1 = new List<TrainingData>();
        foreach (TrainingData data in player_profile_page_data.upgrades.training_cards.level_1.data)
        {
            level_1.Add(data);
        }
        available_cards_list.Add("level_1", level_1);
        List<TrainingData> level_2 = new List<TrainingData>();
        foreach (TrainingData data in player_profile_page_data.upgrades.training_cards.level_2.data)
        {
            level_2.Add(data);
        }
        available_cards_list.Add("level_2", level_2);
        List<TrainingData> level_3 = new List<TrainingData>();
        foreach (TrainingData data in player_profile_page_data.upgrades.training_cards.level_3.data)
        {
            level_3.Add(data);
        }
        available_cards_list.Add("level_3", level_3);
        List<TrainingData> level_4 = new List<TrainingData>();
        foreach (TrainingData data in player_profile_page_data.upgrades.training_cards.level_4.data)
        {
            level_4.Add(data);
        }
        available_cards_list.Add("level_4",level_4);
        
        renderUpdatedCards();
        
        training_expand_panel.Find("Close").GetComponent<Button>().onClick.RemoveAllListeners();
        // Close only reseeds the counters. That also restores the collapsed panel, stats bar and
        // ability panel and drops the current selection.
        training_expand_panel.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {
            setTrainingVariable();

        });

        training_expand_panel.Find("TrainButton").GetComponent<Button>().onClick.RemoveAllListeners();
        training_expand_panel.Find("TrainButton").GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(trainPlayerByCards());

        });
    }

    /// <summary>
    /// Sends the selected reward ids in one PUT. On failure the error body is parsed and its
    /// message shown. On success the response is processed and the page refetched.
    /// setTrainingVariable runs before that refetch returns, so it reseeds from the profile already
    /// loaded.
    /// </summary>
    IEnumerator trainPlayerByCards()
    {
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("user_rewards_ids", selected_cards_list);
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.trainPlayerNew(player_profile_page_data.player.id), request_data.getRequestData());

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            _ResponseDataModel response_data = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
            GameManager.instance.showToast(response_data.message);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            TrainingResponse response_data = TrainingResponse.createFromJSON(www.downloadHandler.text);
            processServerResponse(response_data);
            StartFunction();
            setTrainingVariable();
            
        }
    }

    /// <summary>
    /// Writes the remaining count as "x3", the points and the background. A count of 0 turns on
    /// UIEffect for both the background and the icon.
    /// </summary>
    void renderTrainingCardsWithData( int count, string card_name, Transform content, int points, Sprite sprite){
        
        content.Find(card_name+"/Count/Text").GetComponent<Text>().text = ("x"+count.ToString());
        content.Find(card_name + "/NameBar/TP").GetComponent<Text>().text = points.ToString();
        content.Find(card_name + "/Bg").GetComponent<Image>().sprite = sprite;
        if (count == 0) {
            content.Find(card_name + "/Bg").GetComponent<UIEffect>().enabled = true;
            content.Find(card_name + "/TrainingIcon").GetComponent<UIEffect>().enabled = true;
        }
        else
        {
            content.Find(card_name + "/Bg").GetComponent<UIEffect>().enabled = false;
            content.Find(card_name + "/TrainingIcon").GetComponent<UIEffect>().enabled = false;
        }

        
    }

    /// <summary>
    /// One slot per card_order entry: entry i goes to "Card (i+1)" and its value (1 to 4) chooses
    /// the level list and sprite. The count shown is what is left after earlier selections, so it
    /// drops each time a card is picked. It is re-run after every selection.
    /// </summary>
    void renderUpdatedCards()
    {
        Transform content = training_expand_panel.Find("Cards/ScrollView/Viewport/Content");

        for (int i = 0; i < player_profile_page_data.upgrades.card_order.Count; i++)
        {
            int level = player_profile_page_data.upgrades.card_order[i];
            string card_name = "Card (" + (i + 1) + ")";

            content.Find(card_name).gameObject.SetActive(true);

            if (player_profile_page_data.upgrades.card_order[i] == 1)
            {
                renderTrainingCardsWithData(available_cards_list["level_1"].Count, card_name, content, player_profile_page_data.upgrades.training_cards.level_1.points, common);
            }
            else if (player_profile_page_data.upgrades.card_order[i] == 2)
            {
                renderTrainingCardsWithData(available_cards_list["level_2"].Count, card_name, content, player_profile_page_data.upgrades.training_cards.level_2.points, uncommon);
            }
            else if (player_profile_page_data.upgrades.card_order[i] == 3)
            {
                renderTrainingCardsWithData(available_cards_list["level_3"].Count, card_name, content, player_profile_page_data.upgrades.training_cards.level_3.points, rare);
            }
            else if (player_profile_page_data.upgrades.card_order[i] == 4)
            {
                renderTrainingCardsWithData(available_cards_list["level_4"].Count, card_name, content, player_profile_page_data.upgrades.training_cards.level_4.points, epic);
            }

            // Copied so that each listener keeps its own index. The for variable is shared across
            // iterations and would read as its final value inside the lambda.
            int count = i;
            content.Find(card_name).GetComponent<Button>().onClick.RemoveAllListeners();
            content.Find(card_name).GetComponent<Button>().onClick.AddListener(() =>
            {
                // Tutorial step 1, second slot: shows a fixed cost and a hand pointer on Train.
                // Its click sets strength to 300 locally, plays the training animation from 200,
                // sets finance to 46000, refreshes the HUD and queues the closing dialog, with no
                // server call.
                if (count == 1 && is_ftue && ftue_step == 1)
                {
                    training_expand_panel.Find("TrainButton/Text (1)").GetComponent<Text>().text ="4k";
                    HandPointerData d = new HandPointerData();
                    d.pointer_panel = training_expand_panel.Find("TrainButton").gameObject;
                    d.position = "BOTTOM";
                    firebaseTracker("ftue", "hand_pointer_player_2_4k_train_seen");
                    d.onClickListener = () =>
                    {
                        firebaseTracker("ftue", "hand_pointer_player_2_4k_train_clicked");
                        PlayerPrefs.SetInt("ftue_second_player_page", 1);
                        Action empty_action = () => { };
                        player_profile_page_data.player.strength = 300;
                        GameManager.instance.renderPlayerTraining(player_profile_page_data.player, 200, empty_action);
                        GameManager.instance.current_user_data.finance = 46000;
                        GameManager.instance.updateHudWithCurrentUserData();
                        StartCoroutine(waitAndShowNatasha());
                    };
                    GameManager.instance.renderTutorial(d);
                }
                string level_string = "level_" + level;
                List<TrainingData> available_cards_list_level = available_cards_list[level_string];

                // The level cap is checked before availability, so a player at the cap sees the
                // cap message even when cards remain.
                if (level_numerator == level_denominator)
                {
                    GameManager.instance.showToast("You have reached maximum level for this star");
                }
                else if (available_cards_list_level.Count > 0)
                {
                    addCardToSelectedItem(level);
                }
                else
                {
                    GameManager.instance.showToast("You dont have cards");
                }

            });
        }

        // The next-level indicator appears only once at least one card is selected.
        if (selected_cards_list.Count > 0)
        {
            training_expand_panel.Find("LevelBox/Image").gameObject.SetActive(true);
            training_expand_panel.Find("LevelBox/NextLevel").gameObject.SetActive(true);
        }
        else
        {
            training_expand_panel.Find("LevelBox/Image").gameObject.SetActive(false);
            training_expand_panel.Find("LevelBox/NextLevel").gameObject.SetActive(false);
        }

        // Tutorial pointer on the second card. pointer_shown is set when it is tapped, which stops
        // the re-render after the selection from showing it again.
        if (is_ftue && ftue_step == 1 && !pointer_shown)
        {
            HandPointerData d = new HandPointerData();
            d.pointer_panel = content.Find("Card ("+2+")").gameObject;
            d.position = "BOTTOM";
            d.onClickListener = () =>
            {
                pointer_shown = true;
                content.Find("Card (" + 2 + ")").GetComponent<Button>().onClick.Invoke();
            };
            GameManager.instance.renderTutorial(d);
        }
    }

    /// <summary>
    /// Reward ids chosen in the expanded view, in selection order. trainPlayerByCards sends them.
    /// </summary>
    List<string> selected_cards_list = new List<string>();
    /// <summary>
    /// Remaining cards per key "level_1" to "level_4". addCardToSelectedItem replaces a level's
    /// list each time it takes a card.
    /// </summary>
    Dictionary<string, List<TrainingData>> available_cards_list = new Dictionary<string, List<TrainingData>>();

    /// <summary>
    /// Takes the first remaining card of a level if finance covers it on top of what is already
    /// committed. Example: factor 40 and a 50-point card adds 2000 to total_finance_calculated.
    /// Callers check first that the list is not empty; an empty list would throw on index 0.
    /// </summary>
    void addCardToSelectedItem(int level)
    {
        string level_string = "level_" + level;
        List<TrainingData> available_cards_list_level = new List<TrainingData>();
        foreach(TrainingData data in available_cards_list[level_string])
        {
            available_cards_list_level.Add(data);
        }
        // Holds only this card's points and not a running total. fillBarAndUpdateNextLevel uses it
        // as the amount to add.
        total_selected_points = (available_cards_list_level[0].points);
        if(GameManager.instance.current_user_data.finance >= total_finance_calculated + (int)((total_selected_points) * player_profile_page_data.player.finance_to_training_points_factor))
        {
            total_finance_calculated += (int)((total_selected_points) * player_profile_page_data.player.finance_to_training_points_factor);
            selected_cards_list.Add(available_cards_list_level[0].reward_id);
            available_cards_list_level.RemoveAt(0);
            // Removed and re-added because the filtered copy replaces the old list under the same
            // key.
            available_cards_list.Remove(level_string);
            available_cards_list.Add(level_string, available_cards_list_level);
            fillBarAndUpdateNextLevel();
            renderUpdatedCards();
        }
        else
        {
            GameManager.instance.openLockedPopup("Insufficient Finance", "You dont have enough finance, play more matches to earn finance!", "", true);
        }
        
    }

    /// <summary>
    /// Selection state: level reached so far out of the maximum level, progress within the level
    /// being filled, points of the card being added, the last level passed, and total finance
    /// committed. setTrainingVariable seeds these and clearTraining zeroes them.
    /// </summary>
    int level_numerator = 0;
    int level_denominator = 0;
    int points_numerator = 0;
    int points_denominator = 0;
    int total_selected_points = 0;
    int previous_level = 0;
    int total_finance_calculated = 0;

    /// <summary>
    /// Adds total_selected_points to the progress, moving through each ability level above
    /// previous_level. Example: 70/100 toward level 6, then 150 and 200 for levels 7 and 8, and a
    /// 50-point card. 30 finishes level 6, the remaining 20 gives 20/150 toward level 7, the next
    /// level shows 6, and the bar uses the bump animation.
    /// </summary>
    void fillBarAndUpdateNextLevel()
    {
        int level_points = total_selected_points;
        int i = 0;
        List<int> points_after_merge = new List<int>();
        int level_bump_count = 0;
        float slider_current_amount = (float)points_numerator / (float)points_denominator;
        foreach (HigherAbilityData ability in player_profile_page_data.higher_abilities)
        {
           
            if (ability.level > previous_level)
            {
               
                if (level_points > 0)
                {
                    
                    // The points fit inside the current level, so they are all used here and later
                    // levels are skipped.
                    if((points_numerator + level_points) < points_denominator)
                    {
                        points_numerator = points_numerator + level_points;

                        level_points = 0;
                    }
                    else
                    {
                        int temp = points_denominator - points_numerator;
                        points_numerator = 0;
                        
                        // At the last ability there is no following requirement, so the
                        // denominator stays at its own req_points.
                        if ((i + 1) == player_profile_page_data.higher_abilities.Count)
                        {
                            points_denominator = (player_profile_page_data.higher_abilities[i].req_points);
                        }
                        else
                        {
                            points_denominator = (player_profile_page_data.higher_abilities[i + 1].req_points);
                        }
                        level_points = level_points - temp;
                        level_numerator = ability.level;
                        previous_level = ability.level;
                        // Reaching the star's maximum level shows the bar as full instead of
                        // empty.
                        if (level_numerator == level_denominator)
                        {
                            points_numerator = points_denominator;
                        }
                        level_bump_count += 1;
                        
                    }
                }
                
            }
            
            i += 1;
        }

        // Any level gained animates to full and then refills from zero; otherwise it animates
        // straight to the new ratio.
        if (level_bump_count > 0)
        {
            
            StartCoroutine(fillBumpTrainingBar(slider_current_amount, 1));
        }
        else
        {
            float slider_final_amount = (float)((float)points_numerator / (float)points_denominator);
            StartCoroutine(fillTrainingBar(slider_current_amount, slider_final_amount));
        }

        training_expand_panel.Find("LevelBox/Level").GetComponent<Text>().text = player_profile_page_data.player.level.ToString();
        training_expand_panel.Find("LevelBox/NextLevel").GetComponent<Text>().text = level_numerator.ToString();
        
        training_expand_panel.Find("Bar/Text").GetComponent<Text>().text = points_numerator + "/" + points_denominator;
        training_expand_panel.Find("TrainButton/Text (1)").GetComponent<Text>().text = AppHelper.formatMoney(total_finance_calculated);
    }
    /// <summary>
    /// Fills over one second to slider_final_amount (1 when called from fillBarAndUpdateNextLevel),
    /// then resets and refills to the ratio read after the first phase. That ratio reflects any
    /// selection made during the animation.
    /// </summary>
    IEnumerator fillBumpTrainingBar(float slider_current_amount, float slider_final_amount)
    {
        float fill_time = 1f;

        float timer = 0;
        while (timer <= fill_time)
        {
            timer = timer + Time.deltaTime;
            training_expand_panel.Find("Bar/Fill").GetComponent<Image>().fillAmount = slider_current_amount + (((slider_final_amount) - slider_current_amount) * ease_in_curve.Evaluate(timer / fill_time));

            yield return null;
        }
        training_expand_panel.Find("Bar/Fill").GetComponent<Image>().fillAmount = 0;
        slider_final_amount = (float)((float)points_numerator / (float)points_denominator);
        StartCoroutine(fillTrainingBar(0, slider_final_amount));
    }

    /// <summary>
    /// One-second eased fill from the start ratio to the end ratio. The last frame can evaluate the
    /// curve slightly past 1 because the timer overshoots.
    /// </summary>
    IEnumerator fillTrainingBar(float slider_current_amount, float slider_final_amount)
    {
        float fill_time = 1f;

        float timer = 0;
        while (timer <= fill_time)
        {
            timer = timer + Time.deltaTime;
            training_expand_panel.Find("Bar/Fill").GetComponent<Image>().fillAmount = slider_current_amount + (((slider_final_amount) - slider_current_amount) * ease_in_curve.Evaluate(timer / fill_time));

            yield return null;
        }
    }

    /// <summary>
    /// Promotes when the player has enough cards. Otherwise it lists the shortfall in the resource
    /// popup, whose action opens the quick match page.
    /// </summary>
    void checkAndApplyChokeCard(bool has_enough, int required)
    {
        if (has_enough)
        {
            StartCoroutine(useChokeCards());
        }
        else
        {
            List<ResourceNotFoundData> resources = new List<ResourceNotFoundData>();
            ResourceNotFoundData info = new ResourceNotFoundData() { type = "ChokeCard", amount = required, is_hard_currency_type = false, title = "CHOKE CARD", resource_needed_text = "CARDS REQUIRED" };
            resources.Add(info);
            GameManager.instance.showResourceNotEnoughPopup(resources, () =>
            {
                GameManager.instance.gotoQuickMatchPage();
            }, false, "Get More");
        }
    }

    /// <summary>
    /// Trains only when points and finance are both enough, with cost = amount × finance factor.
    /// Missing points are priced in hitcoins as ceil(diff × per-point rate), for example 15 points
    /// at 2 gives 30. A finance shortfall switches the popup to a "Play Match" action; otherwise
    /// its action retries the training.
    /// </summary>
    void checkAndTrainPlayer(bool has_enough_points, int amount, int diff_in_points, bool is_ftue=false)
    {
        if (has_enough_points && GameManager.instance.current_user_data.finance >= amount * player_profile_page_data.player.finance_to_training_points_factor)
        {
            StartCoroutine(newTrainPlayer(amount, is_ftue));
        }
        else
        {
            List<ResourceNotFoundData> resources = new List<ResourceNotFoundData>();
            bool show_play_match = true;
            if (!has_enough_points)
            {
                ResourceNotFoundData info = new ResourceNotFoundData();
                info.type = "TrainingPoints";
                info.amount = diff_in_points;
                info.title = "Training Points";
                info.resource_needed_text = "points needed";
                info.hitcoins_needed = (int)Math.Ceiling((double)(((info.amount) * player_profile_page_data.player.hitcoins_needed_per_training_point)));
                resources.Add(info);
            }
            if(GameManager.instance.current_user_data.finance < amount * player_profile_page_data.player.finance_to_training_points_factor)
            {
                
                show_play_match = false;
                ResourceNotFoundData info = new ResourceNotFoundData();
                info.type = "Finance";
                info.title = "Finance";
                info.resource_needed_text = "Finance needed";
                // Shortfall in finance: the cost of the requested points minus the current
                // finance.
                info.amount = (int)(amount * player_profile_page_data.player.finance_to_training_points_factor) - GameManager.instance.current_user_data.finance;
                info.hitcoins_needed = 0;
                resources.Add(info);
            }
            if (show_play_match)
            {
                GameManager.instance.showResourceNotEnoughPopup(resources, () =>
                {
                    StartCoroutine(newTrainPlayer(amount, is_ftue));
                }, show_play_match, "Get More");
            }
            else
            {
                GameManager.instance.showResourceNotEnoughPopup(resources, () =>
                {
                    GameManager.instance.gotoQuickMatchPage();
                }, show_play_match, "Play Match");
            }
            
        }
    }

    /// <summary>
    /// Level slider from 0 to 20 with the fill set to level/20. Moving above the current level
    /// shows the points left after paying the cumulative cost and binds Train to that amount.
    /// Moving at or below it snaps back and dims the button.
    /// </summary>
    void renderTrainingSlider()
    {
        int req_ability_for_next_change = player_profile_page_data.higher_abilities[0].req_points;

        int current_points = player_profile_page_data.player.level;
        int available_total_points = player_profile_page_data.upgrades.total_training_points;
        int cost_per_extra_coin = 3;
        int extra_cost = 0;

        training_slider_panel.gameObject.SetActive(true);

        // Setting Initial Values
        training_slider_panel.Find("BarSlider/CurrentFillBar").GetComponent<Image>().fillAmount = (current_points) / 20f;
        training_slider_panel.Find("BarSlider/ExtraFillBar").GetComponent<Image>().fillAmount = (current_points) / 20f;
        training_slider_panel.Find("TrainingPoints").GetComponent<Text>().text = "AVAILAIBLE POINTS\n<size=50>" + available_total_points + "</size>";
        training_slider_panel.Find("BarSlider").GetComponent<Slider>().maxValue = 20;
        training_slider_panel.Find("BarSlider").GetComponent<Slider>().value = current_points;

        training_slider_panel.Find("BarSlider").GetComponent<Slider>().onValueChanged.AddListener((float val) =>
        {
            int selected_value = (int)training_slider_panel.Find("BarSlider").GetComponent<Slider>().value;

            // Updating Extra Fill bar
            training_slider_panel.Find("BarSlider/ExtraFillBar").GetComponent<Image>().fillAmount = (selected_value) / 20f;

            if (selected_value > current_points)
            {
                training_slider_panel.Find("TrainButton").GetComponent<CanvasGroup>().alpha = 1f;

                // Remaining points are clamped at 0 for display. The shortfall is priced
                // separately below.
                int updated_points = available_total_points - ((getTrainingPointsFromLevel(selected_value)));

                if (updated_points < 0)
                {
                    updated_points = 0;
                }

                training_slider_panel.Find("TrainingPoints").GetComponent<Text>().text = "AVAILAIBLE POINTS\n<size=50>" + updated_points + "</size>";
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.RemoveAllListeners();
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.AddListener(() => {
                    
                    StartCoroutine(newTrainPlayer(getTrainingPointsFromLevel(selected_value), false));
                });
            }
            else
            {
                training_slider_panel.Find("BarSlider").GetComponent<Slider>().value = current_points;
                training_slider_panel.Find("TrainButton").GetComponent<CanvasGroup>().alpha = 0.3f;
                training_slider_panel.Find("TrainingPoints").GetComponent<Text>().text = "AVAILAIBLE POINTS\n<size=50>" + available_total_points + "</size>";
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.RemoveAllListeners();
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.AddListener(() => {
                    GameManager.instance.showToast("Already At This Level");
                });
            }

            if (available_total_points >= (getTrainingPointsFromLevel(selected_value)))
            {
                training_slider_panel.Find("TrainButton/Text").gameObject.SetActive(true);
                training_slider_panel.Find("TrainButton/UsingGems").gameObject.SetActive(false);
            }
            else
            {
                // Example: 100 points available and 250 needed gives (250 - 100) × 3 = 450 on the
                // gem label.
                extra_cost = (getTrainingPointsFromLevel(selected_value) - available_total_points) * cost_per_extra_coin;
                training_slider_panel.Find("TrainButton/UsingGems/Amount").GetComponent<Text>().text = "" + extra_cost;
                training_slider_panel.Find("TrainButton/UsingGems").gameObject.SetActive(true);
                training_slider_panel.Find("TrainButton/Text").gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Special-skills tab: shows the trait scroll view, or the default message when there are no
    /// traits. It flips and moves the other two buttons and rebinds them.
    /// </summary>
    void onClickPlayerEA()
    {
        
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/TrainingNew").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Scroll View").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Stats").gameObject.SetActive(false);

        AppHelper.showOrHideMultipleGameObjects(new List<Transform>() {
            left_panel.Find("StatsInactive"),
            left_panel.Find("LevelUpInactive"),
            left_panel.Find("SpecialSkillsActive")
        }, new List<Transform>() {
            left_panel.Find("StatsActive"),
            left_panel.Find("LevelUpActive"),
                
            left_panel.Find("SpecialSkillsInactive")
        });
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarPanel").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarText").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Bar").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Level").gameObject.SetActive(false);

        if (player_profile_page_data.upgrades.player_traits.Count > 0)
        {
            
            renderPlayerTraitsCards();
        }
        else
        {
            // NO CARDS PRESENT
            bottom_panel.Find("Right/Default").GetComponent<Text>().text = "NO TRAIT CARDS AVAILABLE\nPLAY QUICK MATCH TO WIN CARDS";
            bottom_panel.Find("Right/Default").gameObject.SetActive(true);
            bottom_panel.Find("Right/Scroll View").gameObject.SetActive(false);
        }


        // The (1, -1) scale is paired with the same flip on the label, so the text still reads
        // upright.
        stats_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1f, -1f);
        stats_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1f, -1f);
        stats_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(-0.385f, 134f);
        stats_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        stats_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerStats();
        });

        level_up_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1f, -1f);
        level_up_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1f, -1f);
        level_up_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(0, 14.5f);
        level_up_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        level_up_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerLevelUp();
        });
    }

    /// <summary>
    /// Level-up tab: shows the bar and level views and hides stats, stars, traits and the default
    /// message, except when the player cannot be upgraded.
    /// </summary>
    void onClickPlayerLevelUp()
    {
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Stats").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Bar").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarPanel").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarText").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Bar").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Level").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Scroll View").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Default").gameObject.SetActive(false);
        

        AppHelper.showOrHideMultipleGameObjects(new List<Transform>() {
            left_panel.Find("StatsInactive"),
            left_panel.Find("LevelUpActive"),
            left_panel.Find("SpecialSkillsInactive")
        }, new List<Transform>() {
            left_panel.Find("StatsActive"),
            left_panel.Find("LevelUpInactive"),
            left_panel.Find("SpecialSkillsActive")
        });


        // The default message replaces the trait scroll view when the server says this player
        // cannot be upgraded.
        if (!player_profile_page_data.player.can_upgrade)
        {
            bottom_panel.Find("Right/Default").GetComponent<Text>().text = "PLAYER CANNOT BE UPGRADED";
            bottom_panel.Find("Right/Default").gameObject.SetActive(true);
            bottom_panel.Find("Right/Scroll View").gameObject.SetActive(false);
        }

        stats_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1f, -1f);
        stats_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1f, -1f);

        stats_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(-0.385f, 134f);
        stats_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        stats_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerStats();
        });

        ea_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        ea_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerEA();
        });

    }

    /// <summary>
    /// Four persona names choose an icon index (3, 1, 2, 0), a text color and a label. Any other
    /// name keeps the old icon and text, but the background color is always set.
    /// </summary>
    void renderPlayerType(Transform row_panel, string player_type)
    {
        row_panel.GetComponent<Image>().color = getPlayerPersonaColor(player_type);
        if (player_type == "Technical")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[3];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("265EA3FF");
            row_panel.Find("Text").GetComponent<Text>().text = "TECHNICAL";

        }
        else if (player_type == "Powerful")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[1];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("8D1A1AFF");
            row_panel.Find("Text").GetComponent<Text>().text = "POWERFUL";
        }
        else if (player_type == "Balanced")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[2];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("16902EFF");
            row_panel.Find("Text").GetComponent<Text>().text = "BALANCED";

        }
        else if (player_type == "Unpredictable")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[0];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("CCA800FF");
            row_panel.Find("Text").GetComponent<Text>().text = "UNPREDICTABLE";

        }
    }

    /// <summary>
    /// Anyone not classed "BATSMAN" is treated as a bowler. A batting style other than "LHB" means
    /// right-handed, and a bowling style other than "Fast" means spin.
    /// </summary>
    string classifyPlayer(string player_class, string bat, string bowl)
    {
        if(player_class == "BATSMAN")
        {
            if(bat == "LHB")
            {
                return "LEFT HANDED BATSMAN";
            }
            else
            {
                return "RIGHT HANDED BATSMAN";
            }
        }
        else
        {
            if (bowl == "Fast")
            {
                return "FAST BOWLER";
            }
            else
            {
                return "SPIN BOWLER";
            }
        }
    }

    /// <summary>
    /// Fill is the plain ratio. renderPlayer only calls this when a next ability exists, so the
    /// requirement comes from real data.
    /// </summary>
    void renderPlayerProgressBar(float current_progress, float req_progress)
    {
        bottom_panel.Find("Right/Bar/Fill").GetComponent<Image>().fillAmount = current_progress / req_progress;
    }

    /// <summary>
    /// Child 0 is turned on and the traits fill children 1 to n in order, so the panel needs one
    /// more child than there are traits. A trait with id -10 shows "???" placeholders and no
    /// upgrade button. An empty list changes nothing.
    /// </summary>
    void renderPlayerTraitsPanel(Transform panel, List<TraitsData> traits_data)
    {
        if (traits_data.Count > 0)
        {
            int i = 1;
            panel.GetChild(0).gameObject.SetActive(true);
            foreach (TraitsData trait in traits_data)
            {
                
                Transform trait_card = panel.GetChild(i);
                trait_card.Find("Title").GetComponent<Text>().text = trait.title;
                trait_card.Find("Icon").GetComponent<Image>().sprite = GameManager.instance.getEaIcon(trait.type);
                if (trait.id != -10)
                {
                    trait_card.Find("Level").GetComponent<Text>().text = "Level " + trait.level;
                    trait_card.Find("BoostPercentage").GetComponent<Text>().text = trait.performance_modifier  +"%";
                    trait_card.Find("Upgrade").gameObject.SetActive(canUpgradeTrait(trait, player_profile_page_data.upgrades.player_traits));
                }
                else
                {
                    trait_card.Find("Level").GetComponent<Text>().text = "???";
                    trait_card.Find("BoostPercentage").GetComponent<Text>().text ="? %";
                    trait_card.Find("Upgrade").gameObject.SetActive(false);
                }
                trait_card.gameObject.SetActive(true);
                i += 1;
            }
        }
    }

    /// <summary>
    /// Matches titles without regard to case, among applicable traits only.
    /// </summary>
    bool canUpgradeTrait(TraitsData trait, List<TraitsData> player_traits)
    {
        foreach (TraitsData trait_available in player_traits)
        {
            if (trait_available.can_apply && (trait_available.title.ToLower() == trait.title.ToLower()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Fills Star1 to star_number with opaque white and draws the rest as transparent with a
    /// border. Example: 3 gives three filled stars and two outlines. The panel needs children Star1
    /// to Star5, and a count above 5 would throw on the missing star.
    /// </summary>
    void renderStars(Transform star_panel, int star_number)
    {
        int pointer = 1;
        for (int i = 1; i <= star_number; i++)
        {
            star_panel.Find("Star" + i).GetComponent<Image>().color = AppHelper.hexToColor("FFFFFFFF");
            star_panel.Find("Star" + i + "/Border").gameObject.SetActive(false);
            pointer += 1;
        }
        for(int i = pointer;i <= 5; i++)
        {
            star_panel.Find("Star" + i).GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
            star_panel.Find("Star" + i + "/Border").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides children by index from star_to_be_hidden onward. Example: 3 keeps the first three
    /// children. This relies on the stars being the panel's children in order.
    /// </summary>
    void hideStar(Transform star_panel, int star_to_be_hidden)
    {
        for(int i = star_to_be_hidden; i < star_panel.childCount; i++)
        {
            star_panel.GetChild(i).gameObject.SetActive(false);
        }
    }

    void activateStars(Transform star_panel)
    {
        
        foreach (Transform star in star_panel)
        {
            star.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Without bump, eases from the current amount to the final amount over 0.75 seconds. With
    /// bump, fills to 1 over 0.3 seconds, then from 0 to the final amount over 0.45 seconds. The
    /// callback runs after the animation either way.
    /// </summary>
    public IEnumerator fillSkillBar(Transform skill_bar, float slider_current_amount, float slider_final_amount, System.Action callback, bool bump=false)
    {
        float fill_time;
        float timer;
        if (bump)
        {
            fill_time = 0.3f;
            timer = 0;
            while (timer <= fill_time)
            {
                timer = timer + Time.deltaTime;
                skill_bar.GetComponent<Image>().fillAmount = slider_current_amount + ((1 - slider_current_amount) * ease_in_curve.Evaluate(timer / fill_time));

                yield return null;
            }

            fill_time = 0.45f;
            timer = 0;
            while (timer <= fill_time)
            {
                timer = timer + Time.deltaTime;
                skill_bar.GetComponent<Image>().fillAmount = 0 + ((slider_final_amount - 0) * ease_in_curve.Evaluate(timer / fill_time));

                yield return null;
            }
        }
        else
        {
            timer = 0.75f;
            fill_time = 0;
            while (fill_time <= timer)
            {
                fill_time = fill_time + Time.deltaTime;
                skill_bar.GetComponent<Image>().fillAmount = slider_current_amount + ((slider_final_amount - slider_current_amount) * ease_in_curve.Evaluate(fill_time / timer));

                yield return null;
            }
        }

        callback();

    }

    /// <summary>
    /// Point-based training: PUT of the amount to the same endpoint used for card training. On
    /// failure the error body's message is shown; on success the response is processed and the page
    /// refetched.
    /// </summary>
    IEnumerator newTrainPlayer(int amount, bool is_ftue=false)
    {
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("amount", amount);
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.trainPlayerNew(player_profile_page_data.player.id), request_data.getRequestData());

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            _ResponseDataModel response_data = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
            GameManager.instance.showToast(response_data.message);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            TrainingResponse response_data = TrainingResponse.createFromJSON(www.downloadHandler.text);
            processServerResponse(response_data);
            StartFunction();
            
        }
    }

    /// <summary>
    /// Single-card training on its own endpoint. Any failure shows the same out-of-cards message,
    /// whatever the cause.
    /// </summary>
    IEnumerator trainPlayer(string training_card_id)
   {

      RequestDataModel request_data = new RequestDataModel();
      request_data.addField("training_card_id", training_card_id);
      UnityWebRequest www = UnityWebRequest.Put(ApiHelper.trainPlayer(player_profile_page_data.player.id), request_data.getRequestData());

      www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
      www.SetRequestHeader("Content-Type", "application/json");
      yield return www.SendWebRequest();

       if (www.error != null)
       {
           GameManager.instance.showToast("Oops, you are out of training cards. Play a quick match to get more.");
       }
       else
       {
            Debug.Log(www.downloadHandler.text);
            StartFunction();
       }
   }

    /// <summary>
    /// Sends an empty-body promotion PUT. The popup closes whatever the reply, and success
    /// refetches the page.
    /// </summary>
    IEnumerator useChokeCards()
    {
        GameManager.instance.startLoader();
        RequestDataModel request_data = new RequestDataModel();
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.useChokeCards(player_profile_page_data.player.id), request_data.getRequestData());

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();
        choke_card_popup.gameObject.SetActive(false);
        if (www.error != null)
        {
            Debug.Log(www.error);
            GameManager.instance.showToast("Unable to use choke card, please check Internet connection");
        }
        else
        {
            StartFunction();
        }
        GameManager.instance.stopLoader();
    }

    /// <summary>
    /// Applies one trait card. On failure the raw response body is shown as the toast text.
    /// </summary>
    IEnumerator applyTraits(string player_trait_card_id)
    {
        GameManager.instance.startLoader();
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("player_trait_card_id", player_trait_card_id);
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.applyTrait(player_profile_page_data.player.id), request_data.getRequestData());

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.error != null)
        {
            GameManager.instance.showToast(www.downloadHandler.text);
        }
        else
        {
            StartFunction();
            invoke_traits_panel = true;
        }

        GameManager.instance.stopLoader();
    }
    
    /// <summary>
    /// Case-insensitive match on the four style codes. Unknown styles fall back to the same image
    /// as "rhb", and a null style throws.
    /// </summary>
    Sprite getStyleImage(string style)
    {
        switch (style.ToLower())
        {
            case "lhb":
                return player_style_images[0];
            case "rhb":
                return player_style_images[1];
            case "spin":
                return player_style_images[2];
            case "fast":
                return player_style_images[3];
        }
        return player_style_images[1];
    }

    /// <summary>
    /// The first keyword found wins, in the listed order: a title containing both "left" and
    /// "blitz" gets index 0. No match also gives index 0.
    /// </summary>
    Sprite getEAImages(string title)
    {
        if (title.ToLower().Contains("blitz"))
        {
            return ea_icons[0];
        }
        else if (title.ToLower().Contains("chase"))
        {
            return ea_icons[1];
        }
        else if (title.ToLower().Contains("dasher"))
        {
            return ea_icons[2];
        }
        else if (title.ToLower().Contains("finisher"))
        {
            return ea_icons[3];
        }
        else if (title.ToLower().Contains("gladiator"))
        {
            return ea_icons[4];
        }
        else if (title.ToLower().Contains("left"))
        {
            return ea_icons[5];
        }

        return ea_icons[0];
    }


    /// <summary>
    /// Background color for a persona. Unknown names get the same color as "Unpredictable".
    /// </summary>
    Color getPlayerPersonaColor(string persona_name)
    {
        if (persona_name == "Technical")
        {
            return GameManager.instance.hexToColor("#007FCF");
        }
        if (persona_name == "Powerful")
        {
            return GameManager.instance.hexToColor("#A30D21FF");
        }
        if (persona_name == "Balanced")
        {
            return GameManager.instance.hexToColor("#00A551");

        }
        if (persona_name == "Unpredictable")
        {

            return GameManager.instance.hexToColor("F0D64A");

        }
        return GameManager.instance.hexToColor("F0D64A");
    }
}
