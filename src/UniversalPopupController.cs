/*
 * Shows one kind of popup each time this object is enabled, based on the popup data stored on
 * GameManager, which must be set before enabling. It switches on the data's type string. A league
 * result is built by cloning a prefab and filling its header, team scores and reward cards through
 * fixed child paths. Level-up and rate-us popups are handed to GameManager. The collectKit
 * coroutine sends an authenticated PUT to collect a kit, then shows either an error toast or the
 * chest animation, and finally deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Coffee.UIExtensions;

public class UniversalPopupController : BaseController
{
    

    public Transform generic_popup;
    /// <summary>
    /// Prefab cloned for each league result; its children must match the paths looked up in
    /// renderLeagueWinPopup, or Find returns null and the following GetComponent call throws.
    /// </summary>
    public Transform league_result_popup;
    
    private LeagueMatchResultData data;
    
    // new data 

    [HideInInspector]
    public UniversalPopupData universal_popup_data;

    [HideInInspector]
    public LeagueMatchResultData league_match_result_data;


    /// <summary>
    /// Looked up by name under the popup canvas on every enable and switched on there.
    /// </summary>
    private Transform universal_container;

    /// <summary>
    /// Runs on every activation, so enabling the object again with a league result type clones
    /// another result popup. The type comparison is exact and case-sensitive; a type matching none
    /// of the strings renders nothing.
    /// </summary>
    private void OnEnable()
    {
        universal_popup_data = GameManager.instance.universal_popup_data;
        league_match_result_data = GameManager.instance.universal_popup_data.league_match_data;

        universal_container = GameManager.instance.popup_canvas.Find("UniversalPopup");
        universal_container.gameObject.SetActive(true);

        if (universal_popup_data.type == "GENERIC")
        {
            
        } else if (universal_popup_data.type == "LEAGUE_MATCH_RESULT") {
            renderLeagueWinPopup(league_match_result_data, universal_popup_data.rewards);
        } else if (universal_popup_data.type == "LEVEL_UP") {
            renderLevelUpPopup();
        } else if (universal_popup_data.type == "RATE_US") {
            renderRateUsPopup();
        }
    }


    /// <summary>
    /// Passing false to SetParent keeps the prefab's local layout instead of its world position, so
    /// the clone sits inside this object as authored.
    /// </summary>
    void renderLeagueWinPopup(LeagueMatchResultData data, RewardData rewards) {

        Transform popup_instance = Instantiate(league_result_popup);
        popup_instance.SetParent(transform, false);

        // The winner flag alone picks both the glow and the header word.
        if (data.is_winner)
        {
            popup_instance.Find("Glow").gameObject.SetActive(true);
            popup_instance.Find("Dialog/Header/Text").GetComponent<Text>().text = "VICTORY";

        }
        else
        {
            popup_instance.Find("Glow").gameObject.SetActive(false);
            popup_instance.Find("Dialog/Header/Text").GetComponent<Text>().text = "LOSS";
        }

        popup_instance.Find("Dialog/Body/Team1/TeamName").GetComponent<Text>().text = data.home_team_name.ToUpper();
        popup_instance.Find("Dialog/Body/Team1/Score").GetComponent<Text>().text = data.home_team_performance;

        popup_instance.Find("Dialog/Body/Team2/TeamName").GetComponent<Text>().text = data.away_team_name.ToUpper();
        popup_instance.Find("Dialog/Body/Team2/Score").GetComponent<Text>().text = data.away_team_performance;

        popup_instance.Find("Dialog/Body/Text/Text").GetComponent<Text>().text = data.win_loss_text.ToUpper();



        // Every reward kind writes into fixed, pre-built slots under this node, and each slot is
        // shown once it is filled.
        Transform reward = popup_instance.Find("Dialog/Body/Reward");
        
        List < Transform > reward_instaces = new List < Transform > ();

        // An id of "ELITE_SPONSOR" goes to KeyCard2 and any other id goes to KeyCard1. Several
        // entries of one kind rewrite the same card, so only the last count shows; for example,
        // two ordinary keys with counts 3 then 5 display "x5".
        foreach (var item in rewards.kit_keys)
        {
            if (item.id == "ELITE_SPONSOR")
            {
                reward_instaces.Add(reward.Find("KeyCard2"));
                reward.Find("KeyCard2/Mask/Top/Text").GetComponent<Text>().text = "x" + item.count;
                reward.Find("KeyCard2").gameObject.SetActive(true);
            }
            else
            {
                reward_instaces.Add(reward.Find("KeyCard1"));
                reward.Find("KeyCard1/Mask/Top/Text").GetComponent<Text>().text = "x" + item.count;
                reward.Find("KeyCard1").gameObject.SetActive(true);
            }
        }

        // Choke cards fill numbered slots in list order (ChokeCard1, ChokeCard2, ...), so the
        // prefab needs as many slots as the list has items.
        int i = 1;
        foreach (var item in rewards.choke_cards)
        {
            reward_instaces.Add(reward.Find("ChokeCard" + i));
            reward.Find("ChokeCard" + i + "/Icon").GetComponent<Image>().sprite = GameManager.instance.getChokeCardIcon(item.type);
            reward.Find("ChokeCard" + i + "/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(item.rarity);

            reward.Find("ChokeCard" + i + "/Mask/Bottom/Text").GetComponent<Text>().text = item.name;
            reward.Find("ChokeCard" + i + "/Mask/Top/Text").GetComponent<Text>().text = item.tier.ToString();
            
            reward.Find("ChokeCard" + i).gameObject.SetActive(true);
            i++;
        }

        i = 1;
        // The card controller renders its data first, and the tier label is written afterwards, so
        // it replaces whatever renderCard put in TypeText.
        foreach (var item in rewards.training_cards)
        {
            reward_instaces.Add(reward.Find("TrainingCard" + i));
            reward.Find("TrainingCard" + i).GetComponent<TrainingCardController>().card_data = item;
            reward.Find("TrainingCard" + i).GetComponent<TrainingCardController>().renderCard();
            
            reward.Find("TrainingCard" + i + "/TypeText").GetComponent<Text>().text = getTierNameForTraining(item.tier);
            // The post-increment inside Find activates the current slot before i moves on to the
            // next one.
            reward.Find("TrainingCard" + i++).gameObject.SetActive(true);
        }

        foreach (var item in rewards.player_fragments)
        {
            reward_instaces.Add(reward.Find("ScoutFragmentCard"));

            // Rarity 1 keeps the prefab's icon with the UIEffect on and the label "RELIABLE". Any
            // other rarity turns the effect off and shows the player's portrait and nickname
            // instead.
            if (item.rarity == 1)
            {
                reward.Find("ScoutFragmentCard/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(item.rarity);
                reward.Find("ScoutFragmentCard/Mask/Icon").GetComponent<UIEffect>().enabled = true;

                reward.Find("ScoutFragmentCard/Mask/Bottom/Text").GetComponent<Text>().text = "RELIABLE";
                reward.Find("ScoutFragmentCard/Mask/Top/Text").GetComponent<Text>().text = item.count.ToString();
            } else
            {
                reward.Find("ScoutFragmentCard/Mask/Icon").GetComponent<UIEffect>().enabled = false;
                reward.Find("ScoutFragmentCard/Mask/Icon").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(item.player.image_number);
                reward.Find("ScoutFragmentCard/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(item.rarity);

                reward.Find("ScoutFragmentCard/Mask/Bottom/Text").GetComponent<Text>().text = item.player.nickname;
                reward.Find("ScoutFragmentCard/Mask/Top/Text").GetComponent<Text>().text = item.count.ToString();
            }

            

            reward.Find("ScoutFragmentCard").gameObject.SetActive(true);
        }

        foreach (var item in rewards.hard_currencies)
        {
            reward_instaces.Add(reward.Find("HitCoinCard"));
            // The ?? "" fallback means a null result from formatMoney leaves the text empty.
            reward.Find("HitCoinCard/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(item.amount) ?? "";
            reward.Find("HitCoinCard").gameObject.SetActive(true);
        }

        foreach (var item in rewards.soft_currencies)
        {
            reward_instaces.Add(reward.Find("FinanceCard"));
            reward.Find("FinanceCard/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(item.amount) ?? "";
            reward.Find("FinanceCard").gameObject.SetActive(true);
        }


        // Clearing the listeners first leaves the Claim button with exactly one handler, which
        // destroys only this popup instance and leaves the container active.
        popup_instance.Find("Dialog/Body/Claim").GetComponent<Button>().onClick.RemoveAllListeners();
        popup_instance.Find("Dialog/Body/Claim").GetComponent<Button>().onClick.AddListener(() =>
        {
            Destroy(popup_instance.gameObject);
        });
    }

    /// <summary>
    /// The loader is stopped on both branches before any UI is shown. On error, the body is parsed
    /// for a server message, with a fixed fallback text if that parse returns null. The final
    /// deactivation runs after either branch.
    /// </summary>
    IEnumerator collectKit(string chest_id)
    {
        GameManager.instance.startLoader();

        RequestDataModel data = new RequestDataModel();

        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.collectKit(chest_id), data.getRequestData());
        
        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        if (www.error != null)
        {
            GameManager.instance.stopLoader();
            _ResponseDataModel errorData = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
            GameManager.instance.showToast(errorData != null ? errorData.message : "Something went wrong, please check your Internet connection");
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
            RewardData rewards = RewardData.createFromJSON(www.downloadHandler.text);
            GameManager.instance.stopLoader();
            GameManager.instance.startChestAnim(rewards, false, "dashboard", 0);
        }

        transform.gameObject.SetActive(false);
    }


    void renderLevelUpPopup()
    {
        GameManager.instance.showLevelUp(universal_popup_data.finance, universal_popup_data.hard_currency);
    }

    void renderRateUsPopup()
    {
        GameManager.instance.showRateUs();
    }

    /// <summary>
    /// Maps tiers 1 to 4 to their labels. Any other value, such as 0 or 5, falls back to "LEVEL 1".
    /// </summary>
    private string getTierNameForTraining(int tier)
    {
        if (tier == 1)
            return "LEVEL 1";
        if (tier == 2)
            return "LEVEL 2";
        if (tier == 3)
            return "LEVEL 3";        
        if (tier == 4)
            return "LEVEL 4";
        else
            return "LEVEL 1";
    }
}
