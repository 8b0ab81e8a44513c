/*
 * Builds the World Tour screen: it loads tour data, then draws the active campaign's header, map
 * and reward panel. When the screen is enabled, it reads the tutorial flags from the bundle and
 * starts a coroutine that gets the data, either offline or over HTTP. The loaded data drives
 * renderMainPage. That method sends each active campaign to the header and to the map, where every
 * opponent is drawn as conquered, current or locked. Drawing the current opponent also fills the
 * rewards panel and sets up the RivalsVsPage controller, and during the tutorial it adds guided
 * prompts that lead into the match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;
using static AppHelper;

public class WorldTourController : BaseController
{
    /// <summary>
    /// Scene slots the renderers look up by child name: the header panel, the map, the rewards
    /// panel and the parent of the StadiumN children.
    /// </summary>
    public Transform current_team_container;
    public Transform country_map;
    public Transform rewards_container;
    public Transform child_container;

    [Space(20)]
    public Sprite locked_stadium;
    public Sprite completed_stadium;
    public Sprite current_stadium;

    public List<Sprite> youth_scout_jerseys;
    /// <summary>
    /// Reward card slots that renderRewardsPanel switched on during the last render, so the next
    /// render can switch them off before filling new ones.
    /// </summary>
    public List<Transform> cards_list;

    Transform rivals_clash;
    WorldTourData world_tour_data;
    WorldTourCountry world_tour_country;
    /// <summary>
    /// Starts at -1 but is always overwritten in OnEnable: with the bundle's "world_tour_step", or
    /// 0 when there is no bundle.
    /// </summary>
    int ftue_step = -1;

    bool is_ftue;
    /// <summary>
    /// The opponent flagged as current in the latest render; renderEachMatch sets it.
    /// </summary>
    private WorldTourTeam opponent_team;

    void OnEnable()
    {
        // GameObject.Find only finds active objects, so the clash animation object must exist and
        // be active at this path when the screen opens; otherwise .transform throws.
        rivals_clash = GameObject.Find(
                "UICanvas/PageLayout/RivalsClashAnimation")
            .transform;
        // Both tutorial values default to off or zero when the page was opened without a bundle.
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;
        ftue_step = bundle != null ? bundle.getInt("world_tour_step", 0) : 0;
        GameManager.instance.showOrHideBottomMenuAndChat(true);
        GameManager.instance.setHeaderName("WORLD TOUR");
        firebaseSetScreen("world_tour", "WORLD_TOUR");
        // Rendering happens only after the coroutine has the data, so nothing on the page is
        // filled until then.
        StartCoroutine(getWorldTourData());
    }

    IEnumerator getWorldTourData()
    {
        // The offline branch runs only while both the tutorial and offline mode are on. It builds
        // the data from OfflineServer for the current step and renders at once, with no loader or
        // network wait.
        if (is_ftue && GameManager.instance.is_offline_ftue)
        {
            string json = OfflineServer.getWorldTourData(ftue_step);
            Debug.Log(json);
            world_tour_data = WorldTourData.createFromJSON(json);
            renderMainPage();
        }
        else
        {
            GameManager.instance.startLoader();
            // Request with no body plus the API headers; the yield below suspends the coroutine
            // until the response or an error arrives.
            WWW www = new WWW(
                ApiHelper.getWorldTour(),
                null,
                ApiHelper.getHeader());
            yield return www;
            // On failure the loader is stopped and a toast is shown, but world_tour_data keeps its
            // earlier value and nothing is re-rendered.
            if (www.error != null)
            {
                GameManager.instance.showToast(
                    "Cannot get World Tour data, please check Internet connection");
                GameManager.instance.stopLoader();
            }
            else
            {
                GameManager.instance.stopLoader();
                Debug.Log(www.text);
                world_tour_data = WorldTourData.createFromJSON(www.text);
                renderMainPage();
            }
        }
    }

    /// <summary>
    /// Fetches one campaign by id into world_tour_country. It stops the loader on both outcomes,
    /// and a successful response only stores the parsed data without rendering anything.
    /// </summary>
    IEnumerator getWorldTourCountryData(int id)
    {
        GameManager.instance.startLoader();
        WWW www = new WWW(
            ApiHelper.getWorldTourCountry(id),
            null,
            ApiHelper.getHeader());
        yield return www;
        if (www.error != null)
        {
            GameManager.instance.showToast(
                "Cannot get World Tour data, please check Internet connection");
            GameManager.instance.stopLoader();
        }
        else
        {
            GameManager.instance.stopLoader();
            world_tour_country = WorldTourCountry.createFromJSON(www.text);

            Debug.Log(www.text);
        }
    }

    void renderMainPage()
    {
        // Each active campaign renders into the same header and map slots, so if more than one is
        // active, the last one in the list is what remains on screen.
        foreach (WorldTourCountry country in world_tour_data.campaigns)
        {
            if (country.is_active)
            {
                renderIndividualCountry(country);
            }
        }
    }

    void renderIndividualCountry(WorldTourCountry country)
    {
        // The header panel is the "BG" child of current_team_container; the map is drawn from this
        // campaign's opponents.
        renderTopPanel(current_team_container.Find("BG"), country);
        renderMapPanel(country.opponents);
    }

    void renderTopPanel(Transform panel, WorldTourCountry country)
    {
        panel.Find("Name").GetComponent<Text>().text =
            country.name.ToUpper();

        // Progress 0 shows in white and anything higher in green. For example, 3 of 10 gives a
        // green "3", then "/10" and "COMPLETED" on the next line.
        string color = (country.current_progress == 0) ? "#FFFFFF" : "#2EFF00";
        panel.Find("Completion").GetComponent<Text>().text =
            $"<color={color}>{country.current_progress}</color>/{country.max_progress}\nCOMPLETED";
        // The flag loads asynchronously; the name-based key "flag_" plus the campaign name is
        // passed along with the image URL.
        StartCoroutine(fetchAndRenderImageFromUrl(
            panel.Find("Flag").GetComponent<Image>(),
            country.logo_url,
            $"flag_{country.name}",
            1f));
    }

    void renderRewardsPanel(Transform panel, WorldTourTeam opp_team)
    {
        // Points the RivalsVsPage controller at this opponent before the Play button is wired, so
        // the page has its data when it is opened.
        renderPopUp(transform.Find("Popup"), world_tour_data.home_team,
            opp_team);
        panel.Find("Vs/Text").GetComponent<Text>().text =
            "VS\n<size=65>" + opp_team.team.name.ToUpper() +
            "</size>\n<size=55>" + opp_team.team.team_strength +
            " Power </size>";
        // Old listeners are removed first because the panel is re-rendered each time the page is
        // enabled; otherwise one click would stack several navigations.
        panel.Find("Play/Button").GetComponent<Button>().onClick.RemoveAllListeners();

        panel.Find("Play/Button").GetComponent<Button>().onClick
            .AddListener(() =>
            {
                // Navigates without a bundle; the opponent data this class hands over is only what
                // renderPopUp set on the RivalsVsPage controller.
                GameManager.instance.gotoRivalsVsPage(null);
            });

        Transform card_panel = panel.Find("Cards");
        // A fresh list each render, in the order rewards are added: keys, choke cards, training
        // cards, fragments, hard currency, soft currency. Slots turned on by an earlier render are
        // turned off first.
        if (cards_list != null)
        {
            foreach (Transform old_card in cards_list)
            {
                if (old_card != null) old_card.gameObject.SetActive(false);
            }
        }
        cards_list = new List<Transform>();
        // ELITE_SPONSOR keys go to KeyCard2 and every other key id to KeyCard1. Two rewards of the
        // same kind overwrite one slot's count and add that slot to the list twice.
        foreach (KitKeysRewardData v in opp_team.rewards.kit_keys)
        {
            if (v.id == "ELITE_SPONSOR")
            {
                cards_list.Add(card_panel.Find("KeyCard2"));
                card_panel.Find("KeyCard2/Mask/Top/Text").GetComponent<Text>()
                    .text = "x" + v.count;
                card_panel.Find("KeyCard2").gameObject.SetActive(true);
            }
            else
            {
                cards_list.Add(card_panel.Find("KeyCard1"));
                card_panel.Find("KeyCard1/Mask/Top/Text").GetComponent<Text>()
                    .text = "x" + v.count;
                card_panel.Find("KeyCard1").gameObject.SetActive(true);
            }
        }

        int x = 1;
        // Choke cards fill ChokeCard1, ChokeCard2, and so on in reward order, so the panel needs
        // at least as many numbered slots as there are choke rewards, or Find returns null.
        foreach (ChokeCardRewardData v in opp_team.rewards.choke_cards)
        {
            cards_list.Add(card_panel.Find("ChokeCard" + x));
            card_panel.Find($"ChokeCard{x}/Icon").GetComponent<Image>().sprite
                = GameManager.instance.getChokeCardIcon(v.type);
            card_panel.Find($"ChokeCard{x}/Mask/Type").GetComponent<Image>()
                    .sprite =
                GameManager.instance.getRarityImage(v.rarity);
            card_panel.Find($"ChokeCard{x}/Mask/Bottom/Text").GetComponent<Text>()
                .text = v.name;
            card_panel.Find($"ChokeCard{x}/Mask/Top/Text").GetComponent<Text>()
                .text =
                v.tier.ToString();
            card_panel.Find("ChokeCard" + x).gameObject.SetActive(true);
            x++;
        }

        x = 1;
        // Training cards use their own counter from 1. The controller gets the card data before
        // renderCard draws it, and the tier label is set afterwards.
        foreach (TrainingCardData v in opp_team.rewards.training_cards)
        {
            cards_list.Add(card_panel.Find("TrainingCard" + x));
            card_panel.Find("TrainingCard" + x)
                .GetComponent<TrainingCardController>().card_data = v;
            card_panel.Find("TrainingCard" + x)
                .GetComponent<TrainingCardController>().renderCard();
            card_panel.Find("TrainingCard" + x + "/TypeText")
                .GetComponent<Text>()
                .text = getTierNameForTraining(v.tier);
            // The post-increment moves x to the next slot only after this slot is activated.
            card_panel.Find("TrainingCard" + x++).gameObject.SetActive(true);
        }

        // Every fragment reward shares the single ScoutFragmentCard slot, so with several
        // fragments the last one drawn is shown.
        foreach (PlayerFragmentRewardsData v in opp_team.rewards
            .player_fragments)
        {
            cards_list.Add(card_panel.Find("ScoutFragmentCard"));
            // Rarity 1 turns on the icon's UIEffect and shows the fixed "RELIABLE" label. Any
            // other rarity turns the effect off and shows that player's image and nickname.
            if (v.rarity == 1)
            {
                card_panel.Find("ScoutFragmentCard/Mask/Type")
                    .GetComponent<Image>().sprite =
                    GameManager.instance.getRarityImage(v.rarity);
                card_panel.Find("ScoutFragmentCard/Mask/Icon")
                    .GetComponent<UIEffect>().enabled = true;
                card_panel.Find("ScoutFragmentCard/Mask/Bottom/Text")
                    .GetComponent<Text>()
                    .text = "RELIABLE";
                card_panel.Find("ScoutFragmentCard/Mask/Top/Text")
                    .GetComponent<Text>().text = v.count.ToString();
            }
            else
            {
                card_panel.Find("ScoutFragmentCard/Mask/Icon")
                    .GetComponent<UIEffect>().enabled = false;
                card_panel.Find("ScoutFragmentCard/Mask/Icon")
                    .GetComponent<Image>().sprite =
                    GameManager.instance.getPlayerImage(
                        v.player.image_number);
                card_panel.Find("ScoutFragmentCard/Mask/Type")
                    .GetComponent<Image>()
                    .sprite = GameManager.instance.getRarityImage(v.rarity);
                card_panel.Find("ScoutFragmentCard/Mask/Bottom/Text")
                    .GetComponent<Text>().text =
                    v.player.nickname;
                card_panel.Find("ScoutFragmentCard/Mask/Top/Text")
                    .GetComponent<Text>()
                    .text = v.count.ToString();
            }

            card_panel.Find("ScoutFragmentCard").gameObject
                .SetActive(true);
        }

        // Hard and soft currencies each use a single card. An empty string is shown if formatMoney
        // returns null.
        foreach (CurrencyData v in opp_team.rewards.hard_currencies)
        {
            cards_list.Add(card_panel.Find("HitCoinCard"));
            card_panel.Find("HitCoinCard/Points/Text").GetComponent<Text>()
                .text = formatMoney(v.amount) ?? "";
            card_panel.Find("HitCoinCard").gameObject.SetActive(true);
        }

        foreach (CurrencyData v in opp_team.rewards.soft_currencies)
        {
            cards_list.Add(card_panel.Find("FinanceCard"));
            card_panel.Find("FinanceCard/Points/Text").GetComponent<Text>()
                .text = formatMoney(v.amount) ?? "";
            card_panel.Find("FinanceCard").gameObject.SetActive(true);
        }
    }

    void renderMapPanel(List<WorldTourTeam> opponents)
    {
        Transform stadium_child = child_container;
        int i = 1;
        // Opponents map to children by 1-based position: the first goes to Stadium1, the second to
        // Stadium2. There must be a StadiumN child for each opponent.
        foreach (WorldTourTeam c in opponents)
        {
            renderEachMatch(
                c,
                stadium_child.Find("Stadium" + i++));
        }
    }

    void renderEachMatch(WorldTourTeam opponent, Transform stadium)
    {
        // Conquered takes priority over current. A team flagged as both is drawn as conquered and
        // never fills the rewards panel.
        if (opponent.team.already_conquered)
        {
            renderAlreadyConqueredOpponent(opponent, stadium);
        }
        else if (opponent.team.is_current_opponent)
        {
            opponent_team = opponent;
            // The rewards panel is filled before the stadium, because the tutorial flow in
            // renderCurrentOpponent can navigate to the match page, which depends on the data
            // renderPopUp set.
            renderRewardsPanel(rewards_container.Find("BG"), opponent);
            renderCurrentOpponent(opponent, stadium);
        }
        else
        {
            renderLockedOpponent(opponent, stadium);
        }
    }

    void renderCurrentOpponent(WorldTourTeam opponent, Transform stadium)
    {
        stadium.Find("Pointer").gameObject.SetActive(true);
        // Scaling to twice the size marks the current opponent on the map.
        stadium.GetComponent<RectTransform>().localScale = new Vector2(2f, 2f);
        stadium.Find("Name/Text").GetComponent<Text>().text =
            opponent.team.name.ToUpper();
        // The name and strength texts are filled but their containers stay hidden, as they do for
        // the other stadium states.
        stadium.Find("Name").gameObject.SetActive(false);
        stadium.Find("Strength/Text").GetComponent<Text>().text =
            opponent.team.team_strength.ToString();
        stadium.Find("Strength").gameObject.SetActive(false);

        stadium.Find("StadiumImage").GetComponent<Image>().sprite =
            current_stadium;
        // Listeners are cleared first so repeated renders leave a single click action.
        stadium.GetComponent<Button>().onClick.RemoveAllListeners();
        stadium.GetComponent<Button>().onClick
            .AddListener(() =>
            {
                GameManager.instance.gotoRivalsVsPage(null);
            });

        // Step 0 shows a message first, and clicking it brings up a hand pointer on the stadium.
        // Steps 1 and 2 show only the delayed pointer, and other steps add no tutorial.
        if (is_ftue && ftue_step == 0)
        {
            TutorialData tutorialData = new TutorialData();
            tutorialData.message =
                "To join the <color=#8a0c77>Premier League</color> we need to defeat these other teams in India";
            tutorialData.type = "natasha";
            firebaseTracker("ftue", "natasha_world_tour1_seen");
            tutorialData.onClickListener = () =>
            {
                firebaseTracker("ftue", "natasha_world_tour1_clicked");
                HandPointerData handPointerData = new HandPointerData();
                handPointerData.pointer_panel =
                    stadium.Find("StadiumImage").gameObject;
                handPointerData.forced_hand_pointer = true;
                handPointerData.local_scale = new Vector3(2, 2, 2);
                handPointerData.use_default_scale = false;
                handPointerData.position = "BOTTOM";
                firebaseTracker("ftue", "hand_pointer_wt_match1_seen");
                handPointerData.onClickListener = () =>
                {
                    firebaseTracker("ftue","hand_pointer_wt_match1_clicked");
                    // The lambda reads the ftue_step field when it is clicked, not when it is
                    // created, and sends it to the match page under "ftue_step".
                    Bundle bundle = new Bundle();
                    bundle.setBool("is_ftue", true);
                    bundle.setInt("ftue_step", ftue_step);
                    Debug.Log("World TOURRR" + ftue_step);
                    GameManager.instance.gotoRivalsVsPage(bundle);
                };
                GameManager.instance.renderTutorial(handPointerData);
            };
            GameManager.instance.renderTutorial(tutorialData);
        }
        else if (is_ftue && ftue_step == 1)
        {
            StartCoroutine(waitAndAddHandPointer(stadium));
        } else if (is_ftue && ftue_step == 2)
        {
            StartCoroutine(waitAndAddHandPointer(stadium));
        } 
    }

    /// <summary>
    /// Waits one second and then shows a forced hand pointer under the stadium image at double
    /// scale. A click opens the match page with the tutorial bundle.
    /// </summary>
    IEnumerator waitAndAddHandPointer(Transform stadium)
    {
        yield return new WaitForSeconds(1f);
        HandPointerData handPointerData = new HandPointerData();
        handPointerData.pointer_panel =
            stadium.Find("StadiumImage").gameObject;
        handPointerData.forced_hand_pointer = true;

        handPointerData.position = "BOTTOM";
        handPointerData.local_scale = new Vector3(2, 2, 2);
        handPointerData.use_default_scale = false;
        // The event name is built by concatenation, so step 1 gives "hand_pointer_wt_match1seen".
        firebaseTracker("ftue","hand_pointer_wt_match" + ftue_step + "seen");
        handPointerData.onClickListener = () =>
        {
            firebaseTracker("ftue","hand_pointer_wt_match" + ftue_step + "clicked");
            Bundle bundle = new Bundle();
            bundle.setBool("is_ftue", true);
            bundle.setInt("ftue_step", ftue_step);
            GameManager.instance.gotoRivalsVsPage(bundle);
        };
        GameManager.instance.renderTutorial(handPointerData);
    }

    /// <summary>
    /// Conquered stadiums show the completed sprite and no pointer; a click only shows a toast
    /// naming the beaten team.
    /// </summary>
    void renderAlreadyConqueredOpponent(WorldTourTeam opponent, Transform stadium)
    {
        stadium.Find("Pointer").gameObject.SetActive(false);
        stadium.Find("Name/Text").GetComponent<Text>().text =
            opponent.team.name.ToUpper();
        stadium.Find("Name").gameObject.SetActive(false);
        stadium.Find("Strength/Text").GetComponent<Text>().text =
            opponent.team.team_strength.ToString();
        stadium.Find("Strength").gameObject.SetActive(false);

        stadium.Find("StadiumImage").GetComponent<Image>().sprite =
            completed_stadium;
        stadium.GetComponent<Button>().onClick.RemoveAllListeners();
        stadium.GetComponent<Button>().onClick
            .AddListener(() =>
            {
                GameManager.instance.showToast("You have already won against " + opponent.team.name);
            });
    }

    /// <summary>
    /// Locked stadiums show the locked sprite; a click shows a toast telling the player to beat the
    /// earlier team first.
    /// </summary>
    void renderLockedOpponent(WorldTourTeam opponent, Transform stadium)
    {
        stadium.Find("Pointer").gameObject.SetActive(false);
        stadium.Find("Name/Text").GetComponent<Text>().text =
            opponent.team.name.ToUpper();
        stadium.Find("Name").gameObject.SetActive(false);
        stadium.Find("Strength/Text").GetComponent<Text>().text =
            opponent.team.team_strength.ToString();
        stadium.Find("Strength").gameObject.SetActive(false);

        stadium.Find("StadiumImage").GetComponent<Image>().sprite =
            locked_stadium;
        stadium.GetComponent<Button>().onClick.RemoveAllListeners();
        stadium.GetComponent<Button>().onClick
            .AddListener(() =>
            {
                GameManager.instance.showToast("Beat previous team to unlock " + opponent.team.name);
            });
    }

    void renderPopUp(Transform panel, WorldTourTeam self, WorldTourTeam opp)
    {
        // Copies the opponent id, the campaign, both team records and both logos onto the
        // RivalsVsPageController under main_container. That page must exist as a child named
        // "RivalsVsPage".
        Transform rivals_page =
            GameManager.instance.main_container.Find("RivalsVsPage");
        rivals_page.GetComponent<RivalsVsPageController>().opp_id =
            opp.team.id;

        rivals_page.GetComponent<RivalsVsPageController>().campaign_data = opp.team.campaign;
        rivals_page.GetComponent<RivalsVsPageController>().self_wt_team =
            self;
        rivals_page.GetComponent<RivalsVsPageController>().opp_wt_team =
            opp;

        rivals_page.GetComponent<RivalsVsPageController>().home_logo_url =
            GameManager.instance.current_user_data.club_logo_url;
        // Next(0, 16) returns 0 to 15, so the away logo is one of sixteen chosen at random on each
        // render.
        rivals_page.GetComponent<RivalsVsPageController>().away_logo_url =
            getLogo(new System.Random().Next(0, 16));
    }

    /// <summary>
    /// Fills child slots from index 1, skipping child 0, and stops once x reaches 6. At most five
    /// players are shown, in children 1 to 5, and any extra players are ignored.
    /// </summary>
    void renderPlayers(List<PlayerData> players, Transform panel)
    {
        int x = 1;
        foreach (PlayerData v in players)
        {
            panel.GetChild(x).Find("Name").GetComponent<Text>().text =
                v.name.ToUpper();
            panel.GetChild(x).Find("Head/Image").GetComponent<Image>().sprite =
                GameManager.instance.getPlayerBustImage(v.image_id);
            panel.GetChild(x++).gameObject.SetActive(true);
            if (x == 6) return;
        }
    }

    /// <summary>
    /// Tiers 1 to 4 map to names; any other value, such as 0 or 5, falls back to "COMMON".
    /// </summary>
    string getTierName(int tier)
    {
        if (tier == 1) return "COMMON";
        if (tier == 2) return "UNCOMMON";
        if (tier == 3) return "RARE";
        if (tier == 4) return "EPIC";
        return "COMMON";
    }

    /// <summary>
    /// Same mapping for training cards; an out-of-range tier shows "LEVEL 1".
    /// </summary>
    string getTierNameForTraining(int tier)
    {
        if (tier == 1) return "LEVEL 1";
        if (tier == 2) return "LEVEL 2";
        if (tier == 3) return "LEVEL 3";
        if (tier == 4) return "LEVEL 4";
        return "LEVEL 1";
    }
    
    /// <summary>
    /// Loads both teams into the clash animation before triggering its entry, then starts the
    /// loader after a two-second pause.
    /// </summary>
    IEnumerator startVsAnim(WorldTourTeam self, WorldTourTeam opponent)
    {
        setRivalsData(self, opponent);
        rivals_clash.gameObject.SetActive(true);
        rivals_clash.GetComponent<Animator>().SetTrigger("entry");
        firebaseTracker("quick_match", "vs_page_seen");
        yield return new WaitForSeconds(2f);
        GameManager.instance.startLoader();
    }

    /// <summary>
    /// Copies players, names and team strength for both sides onto the RivalsClashController, with
    /// self as home and opponent as away.
    /// </summary>
    void setRivalsData(WorldTourTeam self, WorldTourTeam opponent)
    {
        rivals_clash.GetComponent<RivalsClashController>().home_players =
            self.players;
        rivals_clash.GetComponent<RivalsClashController>().away_players =
            opponent.players;
        rivals_clash.GetComponent<RivalsClashController>().home_team_name =
            self.team.name;
        rivals_clash.GetComponent<RivalsClashController>().away_team_name =
            opponent.team.name;
        rivals_clash.GetComponent<RivalsClashController>().home_ability =
            self.team.team_strength;
        rivals_clash.GetComponent<RivalsClashController>().away_ability =
            opponent.team.team_strength;
    }
}
