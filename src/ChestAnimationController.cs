/*
 * Plays a chest-opening sequence and reveals its rewards one card at a time. startAnimation hides
 * the map and UI canvases, fills up to five card slots from reward_data, and starts the lighting
 * coroutine that shows the first card. Each later button click reveals the next card, with a
 * particle effect from renderEffect. Once every card has been shown, the next click destroys the
 * chest, restores the scene and navigates according to chest_redirect_to, is_ftue and ftue_step.
 * cards_opened is shared by all these steps as both the count of revealed cards and the index of
 * the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

#pragma warning disable 649

public class ChestAnimationController : BaseController
{
    public RewardData reward_data; // each chest gets some reward 
    public List<Transform> cards_list; // these reward data are rendered from the card list
    /// <summary>
    /// Indexed by scout tier minus one, so tier 1 uses element 0.
    /// </summary>
    public List<Sprite> youth_scout_jerseys;
    /// <summary>
    /// The effect object currently shown, hidden when the next card's effect appears.
    /// </summary>
    public Transform previous_effect;
    private Transform map_canvas;
    private Transform ui_canvas;
    /// <summary>
    /// Starts at 0; startLighting moves it to 1 after the first card is shown by renderButton.
    /// </summary>
    private int cards_opened;
    private bool is_ftue;
    public int ftue_step; // flag indicates the ftue step    
    private string chest_redirect_to = "";

    void Start()
    {

    }

    /// <summary>
    /// ui_canvas and map_canvas are looked up here, so hideOrShowCanvases can only run after this
    /// call.
    /// </summary>
    public void startAnimation(bool is_from_ftue = false, string redirect_to = "")
    {
        GameManager.instance.god_rays.gameObject.SetActive(false);
        GameManager.instance.god_rays.parent.Find("LightBeamL").gameObject.SetActive(false);
        GameManager.instance.god_rays.parent.Find("LightBeamR").gameObject.SetActive(false);
        transform.GetComponent<AudioSource>().clip = GameManager.instance.chest_opening;
        transform.GetComponent<AudioSource>().Play();
        this.is_ftue = is_from_ftue;
        this.chest_redirect_to = redirect_to;
        map_canvas = GameObject.Find("MapCanvas").transform;
        ui_canvas = GameObject.Find("UICanvas").transform;
        hideOrShowCanvases(false);
        GameManager.instance.chest_anim_bg.gameObject.SetActive(true);
        GameObject.Find("BoxAimBg").gameObject.SetActive(true);
        transform.Find("Sci_Fi_01").GetComponent<Animator>().enabled = true;
        renderCards();
        StartCoroutine(startLighting());
    }

    /// <summary>
    /// Slots are numbered 1 to 5 and filled in a fixed order: training, traits, scouts, choke
    /// cards, hard currency, then soft currency. The child used is the reward type's name plus the
    /// slot number, so TrainingCard3 is used only when a training card lands third. Example: 2
    /// training cards, 1 trait and 4 hard-currency rewards fill TrainingCard1, TrainingCard2,
    /// TraitCard3, HitCoinCard4 and HitCoinCard5, and the remaining reward gets no slot.
    /// </summary>
    public void renderCards()
    {
        cards_list = new List<Transform>();
        int count = 1;
        foreach (TrainingCardData training_card in reward_data.training_cards)
        {
            if (count >= 6) break;
            cards_list.Add(transform.Find("Canvas/CardPanel/TrainingCard" + count));
            transform.Find("Canvas/CardPanel/TrainingCard" + count).GetComponent<TrainingCardController>().card_data = training_card;
            transform.Find("Canvas/CardPanel/TrainingCard" + count).GetComponent<TrainingCardController>().renderCard();
            transform.Find("Canvas/CardPanel/TrainingCard" + count + "/TypeText").GetComponent<Text>().text = getTierNameForTraining(training_card.tier);
            count++;
        }
        foreach (TraitsData player_trait in reward_data.player_traits)
        {
            if (count >= 6) break;
            cards_list.Add(transform.Find("Canvas/CardPanel/TraitCard" + count));
            transform.Find("Canvas/CardPanel/TraitCard" + count + "/Head/Text").GetComponent<Text>().text = "PRIMARY ABILITY\n" + player_trait.title;
            // A trait count of 0 is shown as "X01".
            if (player_trait.count != 0)
            {
                transform.Find("Canvas/CardPanel/TraitCard" + count + "/Count/Text").GetComponent<Text>().text = "X" + player_trait.count;
            }
            else
            {
                transform.Find("Canvas/CardPanel/TraitCard" + count + "/Count/Text").GetComponent<Text>().text = "X01";
            }
            count++;
        }
        foreach (YouthScoutCardData youth_scout_data in reward_data.scout_cards)
        {
            if (count >= 6) break;
            cards_list.Add(transform.Find("Canvas/CardPanel/YouthScoutCard" + count));
            // The tier selects which background child (Bg1, Bg2, …) is turned on.
            transform.Find("Canvas/CardPanel/YouthScoutCard" + count + "/Type/Bg" + youth_scout_data.tier).gameObject.SetActive(true);
            transform.Find("Canvas/CardPanel/YouthScoutCard" + count + "/Points").GetComponent<Text>().text = "+" + youth_scout_data.points;
            transform.Find("Canvas/CardPanel/YouthScoutCard" + count + "/Icon").GetComponent<Image>().sprite = youth_scout_jerseys[youth_scout_data.tier - 1];
            transform.Find("Canvas/CardPanel/YouthScoutCard" + count + "/TypeText").GetComponent<Text>().text = getTierName(youth_scout_data.tier);
            count++;
        }
        for (int i = 0; i < reward_data.available_choke_cards; i++)
        {
            if (count >= 6) break;
            cards_list.Add(transform.Find("Canvas/CardPanel/ChokeCard" + count));
            count++;
        }
        foreach (CurrencyData hard_currency_data in reward_data.hard_currencies)
        {
            if (count >= 6) break;
            cards_list.Add(transform.Find("Canvas/CardPanel/HitCoinCard" + count));
            // An empty string is shown if formatMoney returns null.
            transform.Find("Canvas/CardPanel/HitCoinCard" + count + "/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(hard_currency_data.amount) ?? "";
            count++;
        }
        foreach (CurrencyData soft_currency_data in reward_data.soft_currencies)
        {
            if (count >= 6) break;
            cards_list.Add(transform.Find("Canvas/CardPanel/FinanceCard" + count));
            transform.Find("Canvas/CardPanel/FinanceCard" + count + "/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(soft_currency_data.amount) ?? "";
            count++;
        }
        renderButton();
    }

    /// <summary>
    /// Tiers outside 1 to 4 fall back to "COMMON".
    /// </summary>
    private string getTierName(int tier)
    {
        if (tier == 1)
        {
            return "COMMON";
        }
        else if (tier == 2)
        {
            return "UNCOMMON";
        }
        else if (tier == 3)
        {
            return "RARE";
        }
        else if (tier == 4)
        {
            return "EPIC";
        }
        return "COMMON";
    }

    /// <summary>
    /// Tiers outside 1 to 4 fall back to "LEVEL 1".
    /// </summary>
    private string getTierNameForTraining(int tier)
    {
        if (tier == 1)
        {
            return "LEVEL 1";
        }
        else if (tier == 2)
        {
            return "LEVEL 2";
        }
        else if (tier == 3)
        {
            return "LEVEL 3";
        }
        else if (tier == 4)
        {
            return "LEVEL 4";
        }
        return "LEVEL 1";
    }

    IEnumerator startLighting()
    {
        // The map audio stays at this level until the closing click sets it to 0.7.
        GameManager.instance.ortho_map.GetComponent<AudioSource>().volume = .1f; // this is done to give no disturbing noise for the chest animation sound
        transform.Find("Canvas/Button").GetComponent<Button>().interactable = false;
        // The same clip is already playing from startAnimation; setting and playing it again
        // restarts it from the beginning.
        transform.GetComponent<AudioSource>().clip = GameManager.instance.chest_opening;
        transform.GetComponent<AudioSource>().Play();
        transform.Find("ChestEffect").gameObject.SetActive(true);
        transform.Find("ChestEffect2").gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        transform.Find("P_Plasma_01_Epic").gameObject.SetActive(true);
        yield return new WaitForSeconds(.5f);
        // Shows Effect1 for the first card, which renderButton has already turned on.
        // renderEffect's own 0.3 s wait turns the button back on about 0.6 s before the last line
        // here does.
        StartCoroutine(renderEffect(cards_opened + 1));
        cards_opened++;
        transform.Find("Canvas/CardPanel").gameObject.SetActive(true);
        transform.Find("P_Plasma_01_Epic").gameObject.SetActive(true);
        yield return new WaitForSeconds(.5f);
        yield return new WaitForSeconds(.4f);
        transform.Find("ChestEffect").gameObject.SetActive(false);
        transform.Find("Canvas/Button/Text").gameObject.SetActive(true);
        transform.Find("Canvas/Button").GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// With an empty cards_list no listener is added, so the button shown by startLighting does
    /// nothing when clicked.
    /// </summary>
    private void renderButton()
    {
        if (cards_list.Count > 0)
        {
            cards_list[cards_opened].gameObject.SetActive(true);
            transform.Find("Canvas/Button").gameObject.SetActive(true);
            transform.Find("Canvas/Button").GetComponent<Button>().onClick.RemoveAllListeners();
            transform.Find("Canvas/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Example with 3 cards: startLighting leaves cards_opened at 1; the first click
                // shows card index 1 (count 2), the second shows index 2 (count 3, so the button
                // text appears), and the third click reaches this branch and closes.
                if (cards_opened >= cards_list.Count)
                {
                    transform.GetComponent<AudioSource>().clip = GameManager.instance.chest_card;
                    transform.GetComponent<AudioSource>().Play();
                    // Unity destroys the object at the end of the frame, so the rest of this
                    // handler still runs.
                    Destroy(transform.gameObject);
                    GameManager.instance.ortho_map.GetComponent<AudioSource>().volume = .7f;
                    hideOrShowCanvases(true);
                    GameManager.instance.chest_anim_bg.gameObject.SetActive(false);
                    GameManager.instance.god_rays.gameObject.SetActive(true);
                    GameManager.instance.god_rays.parent.Find("LightBeamL").gameObject.SetActive(true);
                    GameManager.instance.god_rays.parent.Find("LightBeamR").gameObject.SetActive(true);
                    // Redirect targets are checked first; only with no recognised target do
                    // is_ftue and ftue_step decide. In the tutorial, step 2 goes to dashboard step
                    // 4, step 7 to step 11, and any other step to step 6.
                    if (chest_redirect_to == "quick_match_page")
                    {
                        Bundle quick_match_page_data = new Bundle();
                        quick_match_page_data.setBool("is_ftue", this.is_ftue);
                        if (this.is_ftue)
                        {
                            quick_match_page_data.setInt("quick_match_step", 6);
                        }
                        GameManager.instance.gotoQuickMatchPage(quick_match_page_data);
                    }
                    else if (chest_redirect_to == "dashboard")
                    {
                        GameManager.instance.gotoDashboard();
                    }
                    else if (!is_ftue)
                    {
                        GameManager.instance.gotoQuickMatchPage(null);
                    }
                    else
                    {
                        Bundle dashboard_step_data = new Bundle();
                        if (ftue_step == 2)
                        {
                            dashboard_step_data.setInt("dashboard_step", 4);
                            dashboard_step_data.setBool("is_ftue", this.is_ftue);
                        }
                        else if (ftue_step == 7)
                        {
                            dashboard_step_data.setInt("dashboard_step", 11);
                            dashboard_step_data.setBool("is_ftue", this.is_ftue);
                        }
                        else
                        {
                            dashboard_step_data.setInt("dashboard_step", 6);
                            dashboard_step_data.setBool("is_ftue", this.is_ftue);
                        }
                        GameManager.instance.gotoDashboard(false, dashboard_step_data);
                    }
                }
                else
                {
                    cards_list[cards_opened].gameObject.SetActive(true);
                    StartCoroutine(renderEffect(cards_opened + 1));
                    cards_opened++;
                    if (cards_opened >= cards_list.Count)
                    {
                        transform.Find("Canvas/Button/Text").gameObject.SetActive(true);
                        transform.Find("P_Plasma_01_Epic").gameObject.SetActive(false);
                    }
                }
            });
        }
    }

    /// <summary>
    /// count is 1-based and names the effect child, so the first card uses Effect1. The button is
    /// disabled for 0.3 s around each switch.
    /// </summary>
    private IEnumerator renderEffect(int count)
    {
        transform.GetComponent<AudioSource>().clip = GameManager.instance.chest_card;
        transform.GetComponent<AudioSource>().Play();
        transform.Find("Canvas/Button").GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(.3f);
        transform.Find("Canvas/Button").GetComponent<Button>().interactable = true;
        if (previous_effect != null)
        {
            previous_effect.gameObject.SetActive(false);
        }
        transform.Find("Effect" + count).gameObject.SetActive(true);
        previous_effect = transform.Find("Effect" + count);
    }

    /// <summary>
    /// Alternative closing handler. In the tutorial at any step other than 7, the dashboard opens
    /// at step 4 for step 2 and step 5 otherwise; in every other case it opens plainly.
    /// </summary>
    private void renderExit()
    {
        transform.Find("Canvas/Button").gameObject.SetActive(true);
        transform.Find("Canvas/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Canvas/Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(transform.gameObject);
            hideOrShowCanvases(false);
            GameManager.instance.chest_anim_bg.gameObject.SetActive(false);
            if (is_ftue && ftue_step != 7)
            {
                Bundle dashboard_step_data = new Bundle();
                if (ftue_step == 2)
                {
                    dashboard_step_data.setInt("dashboard_step", 4);
                    dashboard_step_data.setBool("is_ftue", this.is_ftue);
                }
                else if (ftue_step == 7)
                {
                    dashboard_step_data.setInt("dashboard_step", 11);
                    dashboard_step_data.setBool("is_ftue", this.is_ftue);
                }
                else
                {
                    dashboard_step_data.setInt("dashboard_step", 5);
                    dashboard_step_data.setBool("is_ftue", this.is_ftue);
                }
                GameManager.instance.gotoDashboard(false, dashboard_step_data);
            }
            else
            {
                GameManager.instance.gotoDashboard();
            }
        });
    }

    /// <summary>
    /// Hiding turns the map image transparent by setting its alpha to zero rather than deactivating
    /// it, and turns off the two construction canvases. Showing restores full alpha and those
    /// canvases.
    /// </summary>
    private void hideOrShowCanvases(bool show)
    {
        if (show)
        {
            ui_canvas.gameObject.SetActive(true);
            map_canvas.Find("OrthoScroll/Viewport/Content/Map").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFFFF");
            map_canvas.Find("OrthoScroll/Viewport/Content/Map/Stadium/Construction2/Canvas").gameObject.SetActive(true);
            map_canvas.Find("OrthoScroll/Viewport/Content/Map/Stadium/Construction3/Canvas").gameObject.SetActive(true);
            return;
        }
        ui_canvas.gameObject.SetActive(false);
        map_canvas.Find("OrthoScroll/Viewport/Content/Map").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
        map_canvas.Find("OrthoScroll/Viewport/Content/Map/Stadium/Construction2/Canvas").gameObject.SetActive(false);
        map_canvas.Find("OrthoScroll/Viewport/Content/Map/Stadium/Construction3/Canvas").gameObject.SetActive(false);
    }
}
