/*
 * Loads one player's profile from the server and shows it on a page with three right-hand tabs:
 * stats, level-up training and trait cards. StartFunction reads the player id and the is_ftue flag
 * from the inherited bundle, finds the left-panel tab buttons, and starts renderPlayerProfile.
 * That coroutine fetches the profile, starts a separate stats request, fills the player row and
 * the progress bar, and then opens the level-up tab. Every click handler and render method reads
 * player_profile_page_data, which each successful load replaces. Successful training, choke-card
 * and trait requests call StartFunction again, so the page reloads from the server instead of
 * patching the data it already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Inputs come from the inherited bundle field. All UI is found by hierarchy path under this
/// transform, bottom_panel, training_container or training_slider_panel, so renaming or moving a
/// child breaks these lookups: Find returns null and the next GetComponent call throws.
/// </summary>
public class OldPlayerProfilePageController : BaseController {
    /// <summary>
    /// Parent of ChokeRow1 and TrainingRow1 through TrainingRow9, which renderChokeCards looks up
    /// by these names.
    /// </summary>
    public Transform training_container;
    /// <summary>
    /// Holds BarSlider (with CurrentFillBar and ExtraFillBar images), the TrainingPoints text and
    /// TrainButton (with Text and UsingGems children), all read by renderTrainingSlider.
    /// </summary>
    public Transform training_slider_panel;
    [Space(20)]
    public Transform player_row;
    /// <summary>
    /// Base for every "Right/..." lookup: the stats scroll, the level bar, the level text, the star
    /// panel, the trait card scroll view and the Default message.
    /// </summary>
    public Transform bottom_panel;
    [Space(20)]
    public List<Sprite> player_images;
    public Sprite active_tab;
    public Sprite inactive_tab;
    /// <summary>
    /// Indexed by casting EA_ICONS values, so the array needs an entry at every index that
    /// getEAImages uses.
    /// </summary>
    public Sprite[] ea_icons;
    //Animation
    [Space(20)]
    public AnimationCurve ease_in_curve;

    [HideInInspector]
    public string player_id;
    [HideInInspector]
    public PlayerProfilePageData player_profile_page_data;
    private PlayerStatsData player_stats;
    /// <summary>
    /// Copied from the server's current_training_progress after each load, and
    /// current_training_progress starts equal to it.
    /// </summary>
    private int initial_training_progress;
    private int current_training_progress;
    /// <summary>
    /// Set to the first higher ability's req_points only when that list is non-empty. Otherwise it
    /// keeps its value from an earlier load.
    /// </summary>
    private int current_training_progress_upper_limit;
    private int number_of_training_cards_applied;
    private int total_points_to_be_added_in_ability;
    public List<Sprite> player_style_images;
    public List<Sprite> player_class_images;
    private List<string> card_ids_selected = new List<string>();
    private string tier_one = "";
    private string tier_two = "";
    //
    private int higher_level_counter;
    private bool max_level_reached;
    private int max_balance_added;
    //
    private bool inside_page_already = false;
    /// <summary>
    /// Set the first time the tutorial pointer is pushed. Nothing here resets it, so the pointer is
    /// shown at most once per component instance.
    /// </summary>
    bool tutorial_stared = false;
    /// <summary>
    /// Set by applyTraits after a successful request. renderPlayerRow then clicks the trait panel
    /// automatically on the reload.
    /// </summary>
    private bool invoke_traits_panel = false;
    //Panels
    private Transform stats_panel_btn;
    private Transform ea_panel_btn;
    private Transform level_up_panel_btn;
    private Transform left_panel;

    //
    public bool is_ftue = false;
    /// <summary>
    /// Template cloned on the level-up path of handleTrainingPlus so the ability number can be
    /// animated toward the top panel.
    /// </summary>
    public Transform AbilityAnimationText;

    /// <summary>
    /// Runs every time the object is enabled, so re-showing the page always fetches fresh data.
    /// </summary>
    void OnEnable()
    {
        StartFunction();
    }

    /// <summary>
    /// Also used as the reload entry point by newTrainPlayer, trainPlayer, useChokeCards and
    /// applyTraits after a successful request.
    /// </summary>
    public void StartFunction()
    {
        // With no bundle, player_id becomes null and is_ftue becomes false.
        player_id = bundle != null ? bundle.getString("player_id", "") : null;
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;
        //Panels Init
        left_panel = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left");
        stats_panel_btn = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left/StatsInactive");
        ea_panel_btn = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left/SpecialSkillsInactive");
        level_up_panel_btn = transform.Find("Scroll View/Viewport/Content/BottomPanel/Left/LevelUpInactive");
        //

        StartCoroutine(renderPlayerProfile());
    }

    /// <summary>
    /// Hands the cloned text and the target to TweenController on this same object, then yields one
    /// frame. The coroutine wrapper adds only that single-frame delay to the call.
    /// </summary>
    IEnumerator callAbilityAnimation(Transform textObject,Transform money_icon)
    {
        transform.GetComponent<TweenController>().MoveAbility(textObject, money_icon);

        yield return null;
    }

    /// <summary>
    /// Flow of one load: GET the profile, wire the tab buttons, parse the response, set the
    /// training progress fields, render the player row and upgrade UI, then open the level-up tab.
    /// On a failed request only a toast is shown. The Scroll View stays as it was and
    /// inside_page_already does not change.
    /// </summary>
    IEnumerator renderPlayerProfile()
    {
        if (!inside_page_already)
        {
            GameManager.instance.startLoader();
        }
        // A WWW built with null post data is a GET request. ApiHelper supplies both the URL and
        // the headers.
        WWW www = new WWW(ApiHelper.getPlayerProfileData(player_id), null, ApiHelper.getHeader());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.showToast("Player profile cannot be displayed, please check our Internet connection");
            GameManager.instance.stopLoader();
        }
        else
        {
            //Stats Panel
            StartCoroutine(getAndRenderPlayerStats(player_id));
            // Listeners are cleared before being added so that repeated loads do not stack
            // duplicate handlers on the same button.
            stats_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
            stats_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                onClickPlayerStats();
            });

            //Level up Panel
            level_up_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
            level_up_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                    onClickPlayerLevelUp();
            });

            //EA Panel
            ea_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
            ea_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                onClickPlayerEA();
            });
            transform.Find("Scroll View").gameObject.SetActive(true);

            // Set here and not on failure, so a failed first attempt keeps showing the loader on
            // the next try.
            inside_page_already = true;

            GameManager.instance.stopLoader();
            Debug.Log(www.text);

            player_profile_page_data = PlayerProfilePageData.createFromJSON(www.text);
            processServerResponse(player_profile_page_data);

            initial_training_progress = player_profile_page_data.player.current_training_progress;
            current_training_progress = initial_training_progress;
            // With no higher abilities left, the upper limit is not updated and renderPlayer skips
            // the progress bar.
            if (player_profile_page_data.higher_abilities.Count > 0)
            {
                current_training_progress_upper_limit = player_profile_page_data.higher_abilities[0].req_points;

            }
            renderPlayer();

            // Clicking the level-up button in code runs onClickPlayerLevelUp. Every load therefore
            // ends on the level-up tab, whichever tab was open before.
            level_up_panel_btn.GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>
    /// The parameter shadows the field of the same name. On failure the stats panel keeps whatever
    /// text it already had.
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
            player_stats = PlayerStatsData.createFromJSON(www.text);
            renderPlayerStats(player_stats);
        }
    }

    /// <summary>
    /// Number formatting is done by AppHelper. This method only places each value in its named Text
    /// child under BodyBat or BodyBall.
    /// </summary>
    void renderPlayerStats(PlayerStatsData stats)
    {
        //Batting
        Transform batting_panel = bottom_panel.Find("Right/Stats/Viewport/Content/BodyBat");
        batting_panel.Find("Runs").GetComponent<Text>().text = stats.runs_scored.ToString();
        batting_panel.Find("Average").GetComponent<Text>().text = AppHelper.formatBatsmanAverage(stats.runs_scored, stats.bat_innings, stats.not_out);
        batting_panel.Find("SR").GetComponent<Text>().text = AppHelper.formatStrikeRate(stats.runs_scored, stats.balls_faced);
        // An out flag of 0 appends an asterisk, so a best score of 87 with out_in_best_batting 0
        // shows "87*".
        batting_panel.Find("HS").GetComponent<Text>().text = stats.best_batting + (stats.out_in_best_batting == 0 ? "*" : "");
        batting_panel.Find("100").GetComponent<Text>().text = stats.century.ToString();
        batting_panel.Find("50").GetComponent<Text>().text = stats.fifty.ToString();

        //Bowling
        Transform bowling_panel = bottom_panel.Find("Right/Stats/Viewport/Content/BodyBall");
        bowling_panel.Find("Wickets").GetComponent<Text>().text = stats.wickets.ToString();
        bowling_panel.Find("Average").GetComponent<Text>().text = AppHelper.formatBowlerAverage(stats.runs_conceded, stats.wickets);
        // Shown as runs, then wickets: 24 runs for 3 wickets gives "24/3".
        bowling_panel.Find("Best").GetComponent<Text>().text = stats.runs_conceded_with_best_wickets + "/" + stats.best_wickets;
        bowling_panel.Find("Economy").GetComponent<Text>().text = AppHelper.formatEconomyString(stats.balls_bowled, stats.runs_conceded);
        bowling_panel.Find("SR").GetComponent<Text>().text = AppHelper.calculateBowlerStrikeRate(stats.balls_bowled, stats.wickets);
        bowling_panel.Find("4W").GetComponent<Text>().text = stats.four_wicket_haul.ToString();
    }

    /// <summary>
    /// The bar is filled from the server's progress only when a next ability exists. Otherwise it
    /// keeps its previous fill amount.
    /// </summary>
    void renderPlayer()
    {
        renderPlayerRow(player_row, player_profile_page_data.player);
        if (player_profile_page_data.higher_abilities.Count > 0)
        {
            renderPlayerProgressBar(player_profile_page_data.player.current_training_progress, player_profile_page_data.higher_abilities[0].req_points);
        }
        renderUpgrade();
    }

    /// <summary>
    /// The training slider is built only when the server marks the player as upgradable.
    /// </summary>
    void renderUpgrade()
    {
        if (player_profile_page_data.player.can_upgrade)
        {
            renderTrainingSlider();
        }
    }

    /// <summary>
    /// Hides every row under the card scroll content, then shows one row per applicable trait.
    /// Cards go in order into TraitRow1, TraitRow2 and so on, each using its TraitCard1 child.
    /// Example: traits [A can apply, B cannot, C can apply] put A in TraitRow1 and C in TraitRow2,
    /// and index ends at 2. The hierarchy needs one TraitRow for each applicable trait.
    /// </summary>
    void renderPlayerTraitsCards()
    {
        int index = 0;
        //Disabling All Player Containers
        foreach (Transform container in bottom_panel.Find("Right/Scroll View/Viewport/Content"))
        {
            container.gameObject.SetActive(false);
        }

        

        foreach (TraitsData trait in player_profile_page_data.upgrades.player_traits)
        {
            if (trait.can_apply)
            {
                // Uses index + 1 because the row names start at 1 while index starts at 0.
                Transform trait_card = bottom_panel.Find("Right/Scroll View/Viewport/Content/TraitRow" + (index + 1) + "/TraitCard1");
                trait_card.Find("Head/Text").GetComponent<Text>().text = trait.title ?? "";
                trait_card.Find("InnerPanel/Icon").GetComponent<Image>().sprite = getEAImages(trait.title);
                trait_card.Find("Points/Text").GetComponent<Text>().text = trait.classification;
                // The count is shown with an "X" prefix, so a count of 3 reads "X3".
                trait_card.Find("Count/Text").GetComponent<Text>().text = "X" + trait.count;
                trait_card.gameObject.SetActive(true);
                trait_card.parent.gameObject.SetActive(true);
                index++;
            }
        }

        // Zero applicable cards replaces the message text and hides the scroll view, even when the
        // server listed traits.
        if (index == 0)
        {
            bottom_panel.Find("Right/Default").GetComponent<Text>().text = "NO TRAIT CARDS AVAILABLE\nPLAY QUICK MATCH TO WIN CARDS";
            bottom_panel.Find("Right/Scroll View").gameObject.SetActive(false);
        }
        else
        {
            bottom_panel.Find("Right/Default").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows ChokeRow1 and hides the level text and all nine TrainingRow children. Its Upgrade
    /// button starts useChokeCards.
    /// </summary>
    void renderChokeCards()
    {
        bottom_panel.Find("Right/ChokeText").gameObject.SetActive(true);
        bottom_panel.Find("Right/Level").gameObject.SetActive(false);
        int index = 1;
        Transform choke_row = training_container.Find("ChokeRow" + index);
        choke_row.gameObject.SetActive(true);
        choke_row.Find("Upgrade").GetComponent<Button>().onClick.RemoveAllListeners();
        choke_row.Find("Upgrade").GetComponent<Button>().onClick.AddListener(() =>
        {
            StartCoroutine(useChokeCards());
        });
        for (int i = 1; i <= 9; i++)
        {
            training_container.Find("TrainingRow" + i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Animates the level bar for one training card and sends the training request when the
    /// animation ends. Three cases apply: the card does not reach the next ability; it reaches the
    /// last remaining ability; or it reaches a level and spills into the next one. Nothing happens
    /// once the player has reached max potential. The method reads higher_abilities[0], so that
    /// list must not be empty.
    /// </summary>
    void handleTrainingPlus(TrainingCardData card_data, Transform row_panel)
    {
        if (!player_profile_page_data.player.has_reached_max_potential)
        {
            // Level-up test: the points still missing are at most the card's points. Example:
            // progress 70, req_points 100, card 50 gives 30 <= 50, so a level is reached.
            if (player_profile_page_data.higher_abilities[0].req_points - player_profile_page_data.player.current_training_progress <= card_data.points)
            {
                //Level Up on the way, animation required
                if (player_profile_page_data.higher_abilities.Count == 1)
                {
                    StartCoroutine(fillSkillBar(bottom_panel.Find("Right/Bar/Fill"),
                                               (float)player_profile_page_data.player.current_training_progress / (float)player_profile_page_data.higher_abilities[0].req_points,
                                               1f,
                                               () =>
                                               {
                                                   StartCoroutine(trainPlayer(card_data._id));
                                               })
                    );
                    return;
                }
                // The bump animation fills to 1, then restarts from 0 up to the leftover share of
                // the next level. Continuing the example with next req_points 120: (50 - 30) / 120
                // ≈ 0.167.
                StartCoroutine(fillSkillBar(bottom_panel.Find("Right/Bar/Fill"),
                                               (float)player_profile_page_data.player.current_training_progress / (float)player_profile_page_data.higher_abilities[0].req_points,
                                               (float)(card_data.points - (player_profile_page_data.higher_abilities[0].req_points - player_profile_page_data.player.current_training_progress)) / (float)player_profile_page_data.higher_abilities[1].req_points,
                                               () =>
                                               {
                                                   // On the level-up path, the callback plays the
                                                   // player animation and the floating ability text. It
                                                   // also calls trainPlayer, so this path sends the
                                                   // training request.
                                                   StartCoroutine(playerAnimation(card_data._id));
                                                   StartCoroutine(trainPlayer(card_data._id));

                                                   //*****Ability Animation Start*******
                                                   Transform abilityTextObject = Instantiate(AbilityAnimationText);

                                                    // Passing false keeps the clone's local position,
                                                    // scale and anchors, so it lines up inside
                                                    // AbilityContainer as the template was designed.
                                                    abilityTextObject.SetParent(transform.Find("Scroll View/Viewport/Content/PlayerRow/AbilityContainer"), false);
                                                    abilityTextObject.gameObject.SetActive(false);
                                                   // Copies the ability value shown before the reload
                                                   // that trainPlayer starts, so the floating text
                                                   // shows the old number.
                                                   abilityTextObject.GetComponent<Text>().text = transform.Find("Scroll View/Viewport/Content/PlayerRow/AbilityContainer/Ability").GetComponent<Text>().text;

                                                   // The target lies two levels above this page, under
                                                   // TopPanel, so the page must be nested at that
                                                   // depth.
                                                   Transform target = transform.parent.parent.Find("TopPanel/MoneyImg");
                                                   StartCoroutine(callAbilityAnimation(abilityTextObject,target));

                                                   //*****Ability Animation End******

                                               }, bump: true)
                );
                return;
            }

            //Add points to Skill Bar
            StartCoroutine(fillSkillBar(bottom_panel.Find("Right/Bar/Fill"),
                                           (float)player_profile_page_data.player.current_training_progress / (float)player_profile_page_data.higher_abilities[0].req_points,
                                           (float)(player_profile_page_data.player.current_training_progress + card_data.points) / (float)player_profile_page_data.higher_abilities[0].req_points,
                                           () =>
                                           {
                                               StartCoroutine(trainPlayer(card_data._id));
                                           })
            );
        }
    }

    /// <summary>
    /// Shows GameManager's shared player animation object for one second of scaled time, then hides
    /// it. The card_id argument is not read.
    /// </summary>
    IEnumerator playerAnimation(string card_id = "")
    {
        GameManager.instance.player_anim.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        GameManager.instance.player_anim.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the player row from one PlayerData. It also writes the level text and the right-hand
    /// star panel under bottom_panel, so it changes content outside row_panel too.
    /// </summary>
    void renderPlayerRow(Transform row_panel, PlayerData row_data)
    {
        row_panel.gameObject.SetActive(true);
        row_panel.Find("PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(row_data.image_id);
        row_panel.Find("PlayerImage").GetComponent<Image>().color = AppHelper.hexToColor("#FFFFFF");
        row_panel.Find("Name").GetComponent<Text>().text = row_data.name;
        row_panel.Find("Nickname").GetComponent<Text>().text = "\"" + row_data.nickname + "\"";
        //AbilityBox
        row_panel.Find("AbilityContainer/Ability").GetComponent<Text>().text = row_data.strength.ToString();
        // Only the exact string "BATSMAN" uses the batting style icon. Any other classification
        // uses the bowling style.
        if (row_data.classification == "BATSMAN")
        {
            row_panel.Find("AbilityContainer/Ability/AbilityType").GetComponent<Image>().sprite = getStyleImage(row_data.batting_style);
        }
        else
        {
            row_panel.Find("AbilityContainer/Ability/AbilityType").GetComponent<Image>().sprite = getStyleImage(row_data.bowling_style);
        }
        

        row_panel.Find("Classification").GetComponent<Text>().text = classifyPlayer(row_data.classification, row_data.batting_style, row_data.bowling_style);
        renderPlayerType(row_panel.Find("PlayerType"), row_data.persona.name);
        //Level
        bottom_panel.Find("Right/Level").GetComponent<Text>().text = "LEVEL <size=50>" + row_data.level + "</size>/20";
        //
        activateStars(row_panel.Find("StarsPanel"));
        renderStars(row_panel.Find("StarsPanel"), row_data.current_star);
        hideStar(row_panel.Find("StarsPanel"), row_data.star);

        //Stars panel in the right
        renderStars(bottom_panel.Find("Right/StarPanel"), row_data.current_star);
        bottom_panel.Find("Right/StarText").GetComponent<Text>().text = "<size=80><color=#E7AF00FF>" + row_data.current_star + "</color></size>/5";

        //Traits
        renderPlayerTraitsPanel(row_panel.Find("TraitPanel"), row_data.passive_abilities);
        // Cleared on every render and re-added only when there are traits, so a player with no
        // traits has a trait panel button that does nothing.
        row_panel.Find("TraitPanel").GetComponent<Button>().onClick.RemoveAllListeners();
        if (row_data.passive_abilities.Count > 0)
        {
            row_panel.Find("TraitPanel").GetComponent<Button>().onClick.AddListener(() =>
            {
                onClickTraitPanel(row_data.passive_abilities);
            });
        }
        // After applyTraits succeeds, this opens the trait popup again on the reload so the new
        // state is visible.
        if (invoke_traits_panel)
        {
            row_panel.Find("TraitPanel").GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>
    /// Fills one Tier block per trait in list order (Tier1, Tier2, ...), then fills the upgrade
    /// boxes, then fades in the popup from alpha 0. tier_count ends one higher than the number of
    /// traits. Only the two-trait and one-trait layouts switch the divider and Tier2, so the
    /// hierarchy is laid out for at most two tiers.
    /// </summary>
    void onClickTraitPanel(List<TraitsData> traits)
    {
        Transform panel = transform.Find("EAPopup/Panel");
        int upgrade_amount = 4;
        int tier_count = 1;
        Dictionary<int, string> trait_and_name = new Dictionary<int, string>();

        foreach (TraitsData trait in traits)
        {
            //Image

            panel.Find("Tier" + tier_count + "/TraitBox/EABox/Trait").GetComponent<Image>().sprite = getEAImages(trait.title);

            //Text
            panel.Find("Tier" + tier_count + "/TraitBox/EAName").GetComponent<Text>().text = trait.title;
            panel.Find("Tier" + tier_count + "/TraitBox/TierLevel").GetComponent<Text>().text = "(LEVEL " + trait.level + ")";
            // Shows progress as a share of the next level's requirement. Example: 3 of 5 gives a
            // fill of 0.6.
            panel.Find("Tier" + tier_count + "/TraitBox/Bar/Fill").GetComponent<Image>().fillAmount = (float)trait.current_progress / (float)trait.required_progress_for_next_level;
            // The boost label shows the gain to the next level. Example: current 10 and next 15
            // show "%5 BOOST". The initial value 4 is always overwritten inside the loop.
            upgrade_amount = trait.next_level_boost - trait.current_level_boost;
            panel.Find("Tier" + tier_count + "/TraitBox/BoostText").GetComponent<Text>().text = "%" + upgrade_amount + " BOOST";
            panel.Find("Tier" + tier_count + "/TraitBox/TraitsReq").GetComponent<Text>().text = "(" + trait.current_progress + "/" + trait.required_progress_for_next_level + ")";
            panel.Find("Tier" + tier_count).gameObject.SetActive(true);
            // Keys come from the incrementing tier_count, so they never collide, and each maps a
            // tier number to its trait title.
            trait_and_name.Add(tier_count, trait.title);
            tier_count++;
        }
        // A value of 3 means two traits were shown, so the divider and Tier2 stay visible. A value
        // of 2 means one trait, so both are hidden to clear what a previous player may have left
        // there.
        if (tier_count == 3)
        {
            panel.Find("Divider").gameObject.SetActive(true);
            panel.Find("Tier2").gameObject.SetActive(true);
        }
        if (tier_count == 2)
        {
            panel.Find("Divider").gameObject.SetActive(false);
            panel.Find("Tier2").gameObject.SetActive(false);
        }

        // Must run after the tiers are filled, since it writes into the same Tier blocks.
        renderPlayerTraitTierUpgrade(trait_and_name);
        transform.Find("EAPopup").GetComponent<CanvasGroup>().alpha = 0;
        StartCoroutine(transform.Find("EAPopup").GetComponent<SelfDisableOnButtonPress>().startFadeInProcess());
    }

    /// <summary>
    /// For each tier title, looks for applicable trait cards with exactly that title
    /// (case-sensitive, unlike canUpgradeTrait). Each match fills the UpgradeBox of Tier(counter +
    /// 1) and advances counter. When a title has no card, that tier shows NoCards instead.
    /// </summary>
    void renderPlayerTraitTierUpgrade(Dictionary<int, string> trait_and_name)
    {
        int counter = 0;

        foreach (KeyValuePair<int, string> list in trait_and_name)
        {
            bool show_no_card = true;
            foreach (TraitsData trait in player_profile_page_data.upgrades.player_traits)
            {

                if (trait.can_apply && trait.title == list.Value)
                {
                    Transform upgrade_box = transform.Find("EAPopup/Panel/Tier" + (counter + 1) + "/UpgradeBox");
                    upgrade_box.Find("TraitCard/Head/Text").GetComponent<Text>().text = trait.title ?? "";
                    upgrade_box.Find("TraitCard/InnerPanel/Icon").GetComponent<Image>().sprite = getEAImages(trait.title);
                    upgrade_box.Find("TraitCard/Points/Text").GetComponent<Text>().text = trait.classification;
                    upgrade_box.Find("TraitCard/Count/Text").GetComponent<Text>().text = trait.count.ToString();
                    upgrade_box.Find("Cost").GetComponent<Text>().text = trait.cost_to_upgrade.ToString();
                    upgrade_box.Find("Upgrade").GetComponent<Button>().onClick.RemoveAllListeners();
                    upgrade_box.Find("Upgrade").GetComponent<Button>().onClick.AddListener(() =>
                    {
                    });
                    upgrade_box.gameObject.SetActive(true);
                    counter++;
                    show_no_card = false;
                }
            }
            if (show_no_card)
            {
                transform.Find("EAPopup/Panel/Tier" + (counter + 1) + "/UpgradeBox").gameObject.SetActive(false);
                transform.Find("EAPopup/Panel/Tier" + (counter + 1) + "/NoCards").gameObject.SetActive(true);
            }

            // Ensures the second title writes to Tier2 even when the first title had no card.
            // Example: first title has no card, so Tier1 gets NoCards and counter becomes 1; the
            // second title then uses Tier2.
            if (counter == 0)
            {
                counter++;
            }

        }

    }
    /// <summary>
    /// Shows the stats block and hides every level-up and trait element on the right. It then swaps
    /// which left tab objects are visible, and moves the level-up button back to its default
    /// position and scale.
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

        AppHelper.showOrHideMultipleGameObjects(new List<Transform>() { left_panel.Find("StatsActive"), left_panel.Find("LevelUpInactive"), left_panel.Find("SpecialSkillsInactive") }, new List<Transform>() { left_panel.Find("StatsInactive"), left_panel.Find("LevelUpActive"), left_panel.Find("SpecialSkillsActive") });

        // Undoes the (1, -1) flip and the moved position that the EA and level-up handlers apply
        // to this button.
        level_up_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(0, -15.2f);
        level_up_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        level_up_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1, 1);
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
    /// Adds up req_points along higher_abilities until the number of summed steps equals
    /// selected_value minus the current level. The result is the points needed to reach the
    /// selected level. Example: level 5, selected 7 and req_points [100, 150, 200] give 100, then
    /// 250 at two steps, so the result is 250. When the target is zero, negative or longer than the
    /// list, the loop never matches and the full sum is returned.
    /// </summary>
    int getTrainingPointsFromLevel(int selected_value)
    {
        int counter = 0;
        int points = 0;
        foreach (HigherAbilityData higher_ability in player_profile_page_data.higher_abilities)
        {
            points = higher_ability.req_points + points;
            counter++;
            if (counter == selected_value - player_profile_page_data.player.level)
            {
                return points;
            }
        }
        return points;
    }

    /// <summary>
    /// Sets up the slider from the player's level and available training points, and prices each
    /// selection in its change handler. The handler captures these locals, so they keep the values
    /// from the moment this method ran. A reload builds a new set from fresh data.
    /// </summary>
    void renderTrainingSlider()
    {
        int req_progress = player_profile_page_data.higher_abilities[0].req_points;
        int current_points = player_profile_page_data.player.level;
        int available_total_points = player_profile_page_data.upgrades.total_training_points;
        int cost_per_extra_coin = 3;
        int extra_cost = 0;

        training_slider_panel.gameObject.SetActive(true);
        // Both bars start at level / 20. The extra bar then follows the slider while the current
        // bar stays at the player's level.
        training_slider_panel.Find("BarSlider/CurrentFillBar").GetComponent<Image>().fillAmount = (float)current_points / 20f;
        training_slider_panel.Find("BarSlider/ExtraFillBar").GetComponent<Image>().fillAmount = (float)current_points / 20f;
        training_slider_panel.Find("TrainingPoints").GetComponent<Text>().text = "AVAILAIBLE POINTS\n<size=50>" + available_total_points + "</size>";
        training_slider_panel.Find("BarSlider").GetComponent<Slider>().maxValue = 20f;
        training_slider_panel.Find("BarSlider").GetComponent<Slider>().value = current_points;
        // Each change rewires TrainButton, so the button always acts on the last selected value.
        training_slider_panel.Find("BarSlider").GetComponent<Slider>().onValueChanged.AddListener(delegate
        {
            // The cast truncates the slider value. A whole-number slider leaves the cast with
            // nothing to round.
            int selected_value = (int)training_slider_panel.Find("BarSlider").GetComponent<Slider>().value;
            training_slider_panel.Find("BarSlider/ExtraFillBar").GetComponent<Image>().fillAmount = (float)selected_value / 20f;
            if (selected_value > current_points)
            {
                //additional cost
                training_slider_panel.Find("TrainButton").GetComponent<CanvasGroup>().alpha = 1f;
                // Shows what would remain after training. A negative result is clamped to 0
                // because the shortfall is paid in gems instead.
                int totalPoints = available_total_points - getTrainingPointsFromLevel(selected_value);
                if (totalPoints < 0)
                {
                    totalPoints = 0;
                }
                training_slider_panel.Find("TrainingPoints").GetComponent<Text>().text = "AVAILAIBLE POINTS\n<size=50>" + totalPoints + "</size>";
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.RemoveAllListeners();
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    // The points are recomputed at click time for the captured selection. The
                    // request sends the total points needed for that level.
                    StartCoroutine(newTrainPlayer(getTrainingPointsFromLevel(selected_value)));
                });
            }
            else
            {
                // Snaps the slider back to the current level. Setting Slider.value raises
                // onValueChanged again, but with the selection equal to the level, so the same
                // branch runs and no further change follows.
                training_slider_panel.Find("BarSlider").GetComponent<Slider>().value = current_points;
                training_slider_panel.Find("TrainButton").GetComponent<CanvasGroup>().alpha = 0.3f;
                training_slider_panel.Find("TrainingPoints").GetComponent<Text>().text = "AVAILAIBLE POINTS\n<size=50>" + available_total_points + "</size>";
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.RemoveAllListeners();
                training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.AddListener(() =>
                {
                    GameManager.instance.showToast("Already At This Level");
                });
            }
            // Chooses between the plain label and the gem price. Example: 200 available, 250
            // needed, 3 per point gives (250 - 200) * 3 = 150 shown as the amount.
            if (available_total_points >= getTrainingPointsFromLevel(selected_value))
            {
                training_slider_panel.Find("TrainButton/Text").gameObject.SetActive(true);
                training_slider_panel.Find("TrainButton/UsingGems").gameObject.SetActive(false);
            }
            else
            {
                extra_cost = (getTrainingPointsFromLevel(selected_value) - available_total_points) * cost_per_extra_coin;
                training_slider_panel.Find("TrainButton/UsingGems/Amount").GetComponent<Text>().text = "" + extra_cost;
                training_slider_panel.Find("TrainButton/UsingGems").gameObject.SetActive(true);
                training_slider_panel.Find("TrainButton/Text").gameObject.SetActive(false);
            }
        });

        //push FTUE
        if (is_ftue && !tutorial_stared)
        {
            tutorial_stared = true;
            HandPointerData hand_pointer_data = new HandPointerData();
            hand_pointer_data.pointer_panel = training_slider_panel.Find("BarSlider").gameObject;
            hand_pointer_data.second_action_panel = training_slider_panel.Find("TrainButton").gameObject;
            hand_pointer_data.is_training_pointer = true;
            hand_pointer_data.onClickListener = () =>
            {

                StartCoroutine(newTrainPlayer((getTrainingPointsFromLevel(2)),is_ftue: true));
            };
            GameManager.instance.renderTutorial(hand_pointer_data);
        }
    }

    /// <summary>
    /// Shows the trait card scroll and the star panel, and hides training, stats, level bar and
    /// level text. It then flips and rewires the other two tab buttons.
    /// </summary>
    void onClickPlayerEA()
    {
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/TrainingNew").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Scroll View").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Stats").gameObject.SetActive(false);

        AppHelper.showOrHideMultipleGameObjects(new List<Transform>() { left_panel.Find("StatsInactive"), left_panel.Find("LevelUpInactive"), left_panel.Find("SpecialSkillsActive") }, new List<Transform>() { left_panel.Find("StatsActive"), left_panel.Find("LevelUpActive"), left_panel.Find("SpecialSkillsInactive") });

        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarPanel").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarText").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Bar").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Level").gameObject.SetActive(false);

        // With traits listed, renderPlayerTraitsCards decides between cards and the empty message.
        // With none listed, the empty message is shown here directly.
        if (player_profile_page_data.upgrades.player_traits.Count > 0)
        {
            renderPlayerTraitsCards();
        }
        else
        {
            bottom_panel.Find("Right/Default").GetComponent<Text>().text = "NO TRAIT CARDS AVAILABLE\nPLAY QUICK MATCH TO WIN CARDS";
            bottom_panel.Find("Right/Default").gameObject.SetActive(true);
            bottom_panel.Find("Right/Scroll View").gameObject.SetActive(false);
        }

        //Panel Change
        stats_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1, -1);
        stats_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1, -1);
        stats_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(-.385f, 134f);
        stats_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        stats_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerStats();
        });

        level_up_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1, -1);
        level_up_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1, -1);
        level_up_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(0, 14.5f);
        level_up_panel_btn.GetComponent<Button>().onClick.RemoveAllListeners();
        level_up_panel_btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            onClickPlayerLevelUp();
        });
    }
    /// <summary>
    /// Shows the level bar and level text and hides stats, stars, trait cards and the default
    /// message. It then either builds the training slider or shows that the player cannot be
    /// upgraded.
    /// </summary>
    void onClickPlayerLevelUp()
    {
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Stats").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Bar").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Level").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarPanel").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/StarText").gameObject.SetActive(false);

        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Bar").gameObject.SetActive(true);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Level").gameObject.SetActive(true);

        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Scroll View").gameObject.SetActive(false);
        transform.Find("Scroll View/Viewport/Content/BottomPanel/Right/Default").gameObject.SetActive(false);
        AppHelper.showOrHideMultipleGameObjects(new List<Transform>() { left_panel.Find("StatsInactive"), left_panel.Find("LevelUpActive"), left_panel.Find("SpecialSkillsInactive") }, new List<Transform>() { left_panel.Find("StatsActive"), left_panel.Find("LevelUpInactive"), left_panel.Find("SpecialSkillsActive") });
        // Each call to renderTrainingSlider adds another onValueChanged listener to the same
        // slider.
        if (player_profile_page_data.player.can_upgrade)
        {
            renderTrainingSlider();
        }
        else
        {
            bottom_panel.Find("Right/Default").GetComponent<Text>().text = "PLAYER CANNOT BE UPGRADED";
            bottom_panel.Find("Right/Default").gameObject.SetActive(true);
            bottom_panel.Find("Right/Scroll View").gameObject.SetActive(false);
        }

        //Panel Change
        stats_panel_btn.GetComponent<RectTransform>().localScale = new Vector2(1, -1);
        stats_panel_btn.Find("Text").GetComponent<RectTransform>().localScale = new Vector2(1, -1);
        stats_panel_btn.GetComponent<RectTransform>().localPosition = new Vector2(-.385f, 134f);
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
    /// Matches the persona name exactly, including case. Any other name changes only the background
    /// colour (through getPlayerPersonaColor's fallback) and leaves the icon and text as they were.
    /// </summary>
    void renderPlayerType(Transform row_panel, string player_type)
    {
        row_panel.GetComponent<Image>().color = getPlayerPersonaColor(player_type);
        if (player_type == "Technical")
        {
            // player_class_images is indexed by casting PLAYER_PERSONA values, so the list needs a
            // sprite at each of those positions.
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[(int)PLAYER_PERSONA.TECHNICAL];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("265EA3FF");
            row_panel.Find("Text").GetComponent<Text>().text = "TECHNICAL";
        }
        else if (player_type == "Powerful")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[(int)PLAYER_PERSONA.POWERFUL];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("8D1A1AFF");
            row_panel.Find("Text").GetComponent<Text>().text = "POWERFUL";
        }
        else if (player_type == "Balanced")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[(int)PLAYER_PERSONA.BALANCED];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("16902EFF");
            row_panel.Find("Text").GetComponent<Text>().text = "BALANCED";
        }
        else if (player_type == "Unpredictable")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[(int)PLAYER_PERSONA.UNPREDICTABLE];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("CCA800FF");
            row_panel.Find("Text").GetComponent<Text>().text = "UNPREDICTABLE";
        }
    }

    /// <summary>
    /// Any classification other than "BATSMAN" is treated as a bowler. Within each group, only the
    /// exact "LHB" or "Fast" picks the first label, and every other value falls to the second.
    /// </summary>
    string classifyPlayer(string player_class, string bat, string bowl)
    {
        if (player_class == "BATSMAN")
        {
            if (bat == "LHB")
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
    /// Takes floats so the division is fractional. Example: 30 of 100 gives 0.3. Unity clamps
    /// Image.fillAmount into 0 to 1.
    /// </summary>
    void renderPlayerProgressBar(float current_progress, float req_progress)
    {
        bottom_panel.Find("Right/Bar/Fill").GetComponent<Image>().fillAmount = (current_progress / req_progress);
    }
    /// <summary>
    /// Writes each trait into the panel child at the same index, so the child order must start with
    /// one slot per trait. NoTraits is found by name. With no traits, the size fitter is turned off
    /// and a fixed size is set so the empty message fits.
    /// </summary>
    void renderPlayerTraitsPanel(Transform panel, List<TraitsData> traits_data)
    {

        if (traits_data.Count > 0)
        {
            panel.Find("NoTraits").gameObject.SetActive(false);
            panel.GetComponent<ContentSizeFitter>().enabled = true;
            int index = 0;
            foreach (TraitsData trait in traits_data)
            {
                Transform child = panel.GetChild(index);
                child.Find("Title").GetComponent<Text>().text = trait.title;
                child.Find("Icon").GetComponent<Image>().sprite = getEAImages(trait.title);
                // The upgrade marker appears only when an applicable card with the same title,
                // ignoring case, exists in the upgrade data.
                child.Find("Upgrade").gameObject.SetActive(canUpgradeTrait(trait, player_profile_page_data.upgrades.player_traits));
                child.gameObject.SetActive(true);
                index++;
            }
        }
        else
        {
            panel.GetComponent<ContentSizeFitter>().enabled = false;
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(411.9f, 160f);
            panel.Find("NoTraits").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Compares titles case-insensitively against cards marked can_apply, and returns true on the
    /// first match.
    /// </summary>
    bool canUpgradeTrait(TraitsData trait, List<TraitsData> player_traits)
    {
        foreach (TraitsData upgrade_trait in player_traits)
        {
            if (upgrade_trait.can_apply && upgrade_trait.title.ToLower() == trait.title.ToLower())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Assumes five children named Star1 to Star5 and star_number between 0 and 5. The first
    /// star_number stars are made fully opaque and the rest fully transparent. Example: 3 gives
    /// Star1 to Star3 visible and Star4 and Star5 transparent.
    /// </summary>
    void renderStars(Transform star_panel, int star_number)
    {
        int star_rendered = 1;
        for (int i = 1; i <= star_number; i++)
        {
            star_panel.Find("Star" + i).GetComponent<Image>().color = AppHelper.hexToColor("FFFFFFFF");
            star_rendered++;
        }
        for (int i = star_rendered; i <= 5; i++)
        {
            star_panel.Find("Star" + (i)).GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
        }
    }

    /// <summary>
    /// Uses zero-based child indices. A value of 4 deactivates the fifth child and everything after
    /// it, and 5 or more hides nothing in a five-star panel.
    /// </summary>
    void hideStar(Transform star_panel, int star_to_be_hidden)
    {
        for (int i = star_to_be_hidden; i < star_panel.childCount; i++)
        {
            star_panel.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-enables every star before hideStar runs, so stars hidden for a previous player do not
    /// stay hidden.
    /// </summary>
    void activateStars(Transform star_panel)
    {
        foreach (Transform star in star_panel)
        {
            star.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Animates an Image fillAmount with ease_in_curve and calls callback on the frame the
    /// animation ends. In bump mode it fills to 1 over 0.3 s, then restarts from 0 to the final
    /// amount over 0.45 s. Otherwise it moves from the current to the final amount over 0.75 s. The
    /// timing uses Time.deltaTime, which follows the game's time scale.
    /// </summary>
    public IEnumerator fillSkillBar(Transform skill_bar, float slider_current_amount, float slider_final_amount, Action callback, bool bump = false)
    {
        float fill_time;
        float timer;
        if (bump)
        {
            fill_time = 0.3f;
            timer = 0;
            while (timer <= fill_time)
            {
                timer += Time.deltaTime;
                skill_bar.GetComponent<Image>().fillAmount = slider_current_amount + (1f - slider_current_amount) * ease_in_curve.Evaluate(timer / fill_time);
                yield return null;
            }
            fill_time = 0.45f;
            timer = 0;
            while (timer <= fill_time)
            {
                timer += Time.deltaTime;
                // The second bump phase starts from empty, so the final amount should be the share
                // of the new level, not of the old one.
                skill_bar.GetComponent<Image>().fillAmount = 0 + (slider_final_amount - 0) * ease_in_curve.Evaluate(timer / fill_time);
                yield return null;
            }
        }
        else
        {
            // In this branch timer holds the duration and fill_time the elapsed time, the reverse
            // of the bump branch. Example: from 0.2 to 0.5 with a curve value of 0.5 gives 0.2 +
            // 0.3 * 0.5 = 0.35.
            timer = 0.75f;
            fill_time = 0;
            while (fill_time <= timer)
            {
                fill_time += Time.deltaTime;
                skill_bar.GetComponent<Image>().fillAmount = slider_current_amount + (slider_final_amount - slider_current_amount) * ease_in_curve.Evaluate(fill_time / timer);
                yield return null;
            }
        }
        callback();

    }

    /// <summary>
    /// Sends a PUT with the training amount as JSON and the stored auth token. On success it plays
    /// the player animation. In the tutorial flow it shows two chained dialogs and moves to the
    /// dashboard. Otherwise it reloads the page. Any request error shows the same training-card
    /// toast. The is_ftue parameter shadows the field.
    /// </summary>
    IEnumerator newTrainPlayer(int amount, bool is_ftue = false)
    {
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("amount", amount);

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.trainPlayerNew(player_profile_page_data.player.id), request_data.getRequestData());
        //Header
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
            StartCoroutine(playerAnimation());

            if (is_ftue)
            {
                TutorialData tutorial_data = new TutorialData();
                tutorial_data.message = "I think I can manage now";
                tutorial_data.type = "manager";
                tutorial_data.position = "TOP";
                // The listener reassigns the captured tutorial_data variable to build the second
                // dialog, whose listener then leaves the page.
                tutorial_data.onClickListener = () =>
                {
                    tutorial_data = new TutorialData();
                    tutorial_data.message = "Okay Sir, I will be there if you need. But before I go, Let’s give our team a cool name so other lads know that we are in the GAME!";
                    tutorial_data.type = "natasha";
                    tutorial_data.onClickListener = () =>
                    {
                        // Passes dashboard_step 5 and is_ftue true so the dashboard continues the
                        // tutorial at that step.
                        Bundle bundle = new Bundle();
                        bundle.setInt("dashboard_step", 5);
                        bundle.setBool("is_ftue", true);
                        GameManager.instance.gotoDashboard(false, bundle, false);
                    };
                    GameManager.instance.renderTutorial(tutorial_data);
                };
                GameManager.instance.renderTutorial(tutorial_data);
            }
            else
            {
                StartFunction();
            }
        }
    }

    /// <summary>
    /// Same request pattern as newTrainPlayer, but the body sends one training card id instead of
    /// an amount, and on success it always reloads.
    /// </summary>
    IEnumerator trainPlayer(string training_card_id)
    {
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("training_card_id", training_card_id);

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.trainPlayer(player_profile_page_data.player.id), request_data.getRequestData());
        //Header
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
    /// A WWW with null data is a GET request. A successful response reloads the whole page.
    /// </summary>
    IEnumerator useChokeCards()
    {
        WWW www = new WWW(ApiHelper.useChokeCards(player_profile_page_data.player.id), null, ApiHelper.getHeader());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.showToast("Unable to use choke card, please check Internet connection");
        }
        else
        {
            StartFunction();
        }
    }

    /// <summary>
    /// Shows the loader for the whole request and hides it on either outcome. On failure the
    /// response body text itself is shown as the toast.
    /// </summary>
    IEnumerator applyTraits(string player_trait_card_id)
    {
        GameManager.instance.startLoader();
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("player_trait_card_id", player_trait_card_id);

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.applyTrait(player_profile_page_data.player.id), request_data.getRequestData());
        //Header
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
            // Set after StartFunction, which is still safe: renderPlayerProfile yields on its
            // request before it renders, so the flag is already true when renderPlayerRow reads
            // it.
            invoke_traits_panel = true;
        }
        GameManager.instance.stopLoader();
    }

    /// <summary>
    /// Matches the style ignoring case. Any unrecognised style falls back to the RHB sprite.
    /// </summary>
    Sprite getStyleImage(string style)
    {
        if (style.ToLower() == "lhb")
        {
            return player_style_images[(int)PLAYER_STYLE.LHB];
        }
        else if (style.ToLower() == "rhb")
        {
            return player_style_images[(int)PLAYER_STYLE.RHB];
        }
        else if (style.ToLower() == "spin")
        {
            return player_style_images[(int)PLAYER_STYLE.SPIN];
        }
        else if (style.ToLower() == "fast")
        {
            return player_style_images[(int)PLAYER_STYLE.FAST];
        }
        else
        {
            return player_style_images[(int)PLAYER_STYLE.RHB];
        }
    }

    /// <summary>
    /// Picks the icon by substring of the lower-cased title, checked in this order, and the first
    /// hit wins. A title containing both "chase" and "left" gets the Chase icon. Titles with no
    /// known keyword fall back to the Blitz icon.
    /// </summary>
    Sprite getEAImages(string title)
    {
        if (title.ToLower().Contains("blitz"))
        {
            return ea_icons[(int)EA_ICONS.Blitz];
        }
        else if (title.ToLower().Contains("chase"))
        {
            return ea_icons[(int)EA_ICONS.Chase];
        }
        else if (title.ToLower().Contains("dasher"))
        {
            return ea_icons[(int)EA_ICONS.Duster];
        }
        else if (title.ToLower().Contains("finisher"))
        {
            return ea_icons[(int)EA_ICONS.Finisher];
        }
        else if (title.ToLower().Contains("gladiator"))
        {
            return ea_icons[(int)EA_ICONS.Gladiator];
        }
        else if (title.ToLower().Contains("left"))
        {
            return ea_icons[(int)EA_ICONS.Leftypie];
        }
        return ea_icons[(int)EA_ICONS.Blitz];
    }

    /// <summary>
    /// Exact, case-sensitive persona match. An unknown name logs a message and returns the same
    /// colour as "Unpredictable".
    /// </summary>
    Color getPlayerPersonaColor(string persona_name)
    {
        if (persona_name == "Technical")
        {
            return GameManager.instance.hexToColor("#007FCF");
        }
        else if (persona_name == "Powerful")
        {
            return GameManager.instance.hexToColor("#A30D21FF");
        }
        else if (persona_name == "Balanced")
        {
            return GameManager.instance.hexToColor("#00A551");
        }
        else if (persona_name == "Unpredictable")
        {
            return GameManager.instance.hexToColor("F0D64A");
        }
        Debug.Log("Persona Color Mismatch");
        return GameManager.instance.hexToColor("F0D64A");
    }
}
