/*
 * Fills a reusable announcement popup from announcement_data each time it is enabled. OnEnable
 * calls resizePopup, which sizes the background and shows or hides the image area, then calls
 * renderPopup to set the texts, wire both buttons and lay out the reward cards. Set the data
 * before enabling the object, because changes appear only on the next enable; button clicks,
 * however, read the field when they are pressed. Button actions go to gotoPages, which turns an
 * action name into a GameManager page call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementPopupController : BaseController
{
    /// <summary>
    /// Source of every text, image URL, button action and reward shown; it is read again on each
    /// enable and on each button click.
    /// </summary>
    public AnnouncementPopupData announcement_data;
    void OnEnable()
    {
        transform.gameObject.SetActive(true);
        resizePopup();
    }

    void resizePopup(){
      // Height depends only on whether an image URL is set: 1200 with an image, 700 without. The
      // width set below is always 1600.
      float popup_height = (announcement_data.image_url != "")?1200:700;
      if(announcement_data.image_url != ""){
        StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("BG/Content/ImageSupport/Image").GetComponent<Image>(),announcement_data.image_url));
        transform.Find("BG/Content/ImageSupport").gameObject.SetActive(true);
      }else{
        transform.Find("BG/Content/ImageSupport").gameObject.SetActive(false);
      }
      transform.Find("BG").GetComponent<RectTransform>().sizeDelta = new Vector2(1600,popup_height);
      renderPopup();
    }

    void renderPopup(){
      transform.Find("BG/Header/Text").GetComponent<Text>().text = announcement_data.title;
      transform.Find("BG/Content/Description").GetComponent<Text>().text = announcement_data.description;
      transform.Find("BG/Buttons/ButtonActive").GetComponent<Text>().text = announcement_data.button_one_text;
      // Listeners are cleared before one is added because the popup is re-rendered on every
      // enable; otherwise a single click would run one handler for each earlier enable.
      transform.Find("BG/Buttons/ButtonActive").GetComponent<Button>().onClick.RemoveAllListeners();
      transform.Find("BG/Buttons/ButtonActive").GetComponent<Button>().onClick.AddListener(delegate {
        // An empty action only closes the popup; any other value goes to gotoPages with
        // button_one_id, which only the player page uses.
        if(announcement_data.button_one_action == ""){
            transform.gameObject.SetActive(false);
        }else{
          gotoPages(announcement_data.button_one_action,announcement_data.button_one_id);
        }
      });
      // An empty second label hides that button, so its earlier listener stays attached but cannot
      // be clicked.
      if(announcement_data.button_two_text != ""){
        transform.Find("BG/Buttons/ButtonDisabled").GetComponent<Text>().text = announcement_data.button_two_text;
        transform.Find("BG/Buttons/ButtonDisabled").gameObject.SetActive(true);
        transform.Find("BG/Buttons/ButtonDisabled").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("BG/Buttons/ButtonDisabled").GetComponent<Button>().onClick.AddListener(delegate {
          if(announcement_data.button_two_action == ""){
              transform.gameObject.SetActive(false);
          }else{
            gotoPages(announcement_data.button_two_action,announcement_data.button_two_id);
          }
        });
      }else{
        transform.Find("BG/Buttons/ButtonDisabled").gameObject.SetActive(false);
      }
      if(announcement_data.rewards != null){
        transform.Find("BG/Content/Rewards").gameObject.SetActive(true);
        Transform Rewards = transform.Find("BG/Content/Rewards");
        // The popup is reused, so the cards of an earlier announcement are turned off first.
        foreach(Transform old_card in Rewards){
          old_card.gameObject.SetActive(false);
        }
        List<Transform> active_cards = new List<Transform>();
        // There is one card per key kind: ELITE_SPONSOR keys go to KeyCard2 and every other id to
        // KeyCard1. A later entry of the same kind overwrites the count text, so two non-elite
        // entries of 3 and 5 leave "x5".
        foreach(KitKeysRewardData key_rewards in announcement_data.rewards.kit_keys){
          if(key_rewards.id == "ELITE_SPONSOR"){
            active_cards.Add(Rewards.Find("KeyCard2"));
            Rewards.Find("KeyCard2/Mask/Top/Text").GetComponent<Text>().text = "x"+key_rewards.count;
            Rewards.Find("KeyCard2").gameObject.SetActive(true);
          }else{
            active_cards.Add(Rewards.Find("KeyCard1"));
            Rewards.Find("KeyCard1/Mask/Top/Text").GetComponent<Text>().text = "x"+key_rewards.count;
            Rewards.Find("KeyCard1").gameObject.SetActive(true);
          }
          
        }
        // Choke cards fill numbered slots in list order, ChokeCard1 for the first entry and
        // ChokeCard2 for the second, so the layout needs one such child per entry; Find returns
        // null for a missing slot.
        int i = 1;
        foreach(ChokeCardRewardData choke_card in announcement_data.rewards.choke_cards){
            active_cards.Add(Rewards.Find("ChokeCard"+i));
            Rewards.Find("ChokeCard"+i+"/Icon").GetComponent<Image>().sprite = GameManager.instance.getChokeCardIcon(choke_card.type);
            Rewards.Find("ChokeCard"+i+"/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(choke_card.rarity);
            Rewards.Find("ChokeCard"+i+"/Mask/Bottom/Text").GetComponent<Text>().text = choke_card.name;
            Rewards.Find("ChokeCard"+i+"/Mask/Top/Text").GetComponent<Text>().text = choke_card.tier.ToString();
            Rewards.Find("ChokeCard"+i).gameObject.SetActive(true);
            i++;
        }
        // The counter restarts so training cards also begin at slot 1, in their own TrainingCardN
        // children.
        i = 1;
        foreach(TrainingCardData training_card in announcement_data.rewards.training_cards){
            active_cards.Add(Rewards.Find("TrainingCard"+i));
            // The card controller renders from card_data, so the data is assigned before
            // renderCard is called.
            Rewards.Find("TrainingCard"+i).GetComponent<TrainingCardController>().card_data = training_card;
            Rewards.Find("TrainingCard"+i).GetComponent<TrainingCardController>().renderCard();
            Rewards.Find("TrainingCard"+i+"/TypeText").GetComponent<Text>().text = getTierNameForTraining(training_card.tier);
            // The post-increment uses the current slot number for this card and then advances i
            // for the next entry.
            Rewards.Find("TrainingCard"+i++).gameObject.SetActive(true);
        }
        // All fragments share the single ScoutFragmentCard, so with several entries the last one's
        // values remain. Rarity 1 shows the fixed label RELIABLE with the icon effect on and
        // leaves the icon sprite unchanged; other rarities turn the effect off and show that
        // player's image and nickname.
        foreach(PlayerFragmentRewardsData player_fragment in announcement_data.rewards.player_fragments){
          active_cards.Add(Rewards.Find("ScoutFragmentCard"));
          if(player_fragment.rarity == 1){
            Rewards.Find("ScoutFragmentCard/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(player_fragment.rarity);
            Rewards.Find("ScoutFragmentCard/Mask/Icon").GetComponent<Coffee.UIExtensions.UIEffect>().enabled = true;
            Rewards.Find("ScoutFragmentCard/Mask/Bottom/Text").GetComponent<Text>().text = "RELIABLE";
            Rewards.Find("ScoutFragmentCard/Mask/Top/Text").GetComponent<Text>().text = player_fragment.count.ToString();
          }else{
            Rewards.Find("ScoutFragmentCard/Mask/Icon").GetComponent<Coffee.UIExtensions.UIEffect>().enabled = false;
            Rewards.Find("ScoutFragmentCard/Mask/Icon").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(player_fragment.player.image_number);
            Rewards.Find("ScoutFragmentCard/Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(player_fragment.rarity);
            Rewards.Find("ScoutFragmentCard/Mask/Bottom/Text").GetComponent<Text>().text = player_fragment.player.nickname;
            Rewards.Find("ScoutFragmentCard/Mask/Top/Text").GetComponent<Text>().text = player_fragment.count.ToString();
          }
          
          Rewards.Find("ScoutFragmentCard").gameObject.SetActive(true);
        }
        // Hard and soft currencies each have one card, so only the last entry's amount stays
        // visible in each.
        foreach(CurrencyData currency_data in announcement_data.rewards.hard_currencies){
          active_cards.Add(Rewards.Find("HitCoinCard"));
          Rewards.Find("HitCoinCard/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(currency_data.amount);
          Rewards.Find("HitCoinCard").gameObject.SetActive(true);
        }
        foreach(CurrencyData currency_data in announcement_data.rewards.soft_currencies){
          active_cards.Add(Rewards.Find("FinanceCard"));
          Rewards.Find("FinanceCard/Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(currency_data.amount);
          Rewards.Find("FinanceCard").gameObject.SetActive(true);
        }
      }else{
        transform.Find("BG/Content/Rewards").gameObject.SetActive(false);
      }
    }
    /// <summary>
    /// The action name must match exactly; an unmatched name does nothing and leaves the popup
    /// open. Only "player" uses id, passing it in a Bundle under player_id.
    /// </summary>
    void gotoPages(string gotoPage, string id = ""){
      if(gotoPage == "city"){
        GameManager.instance.gotoCityPage();
      }else if(gotoPage == "world_tour"){
        GameManager.instance.gotoWorldTourPage(null);
      }else if(gotoPage == "squad"){
        GameManager.instance.gotoPlayerPage(null);
      }else if(gotoPage == "player"){
        Bundle tempBundle = new Bundle();
        tempBundle.setString("player_id",id);
        GameManager.instance.gotoPlayerProfilePage(tempBundle);
      }else if(gotoPage == "fixtures"){
        GameManager.instance.gotoFixturePage();
      }else if(gotoPage == "league"){
        
        GameManager.instance.gotoLeaguePage(null);
      }else if(gotoPage == "alliance"){
        GameManager.instance.gotoAlliancePage();
      }else if(gotoPage == "tournament"){
        GameManager.instance.gotoTournamentPage();
      }
    }

    /// <summary>
    /// Tiers 1 to 4 map to LEVEL 1 to LEVEL 4; any other value, such as 0 or 5, also gives LEVEL 1.
    /// </summary>
    string getTierNameForTraining(int tier){
        if(tier == 1){
            return "LEVEL 1";
        }else if(tier == 2){
            return "LEVEL 2";
        }else if(tier == 3){
            return "LEVEL 3";
        }else if(tier == 4){
            return "LEVEL 4";
        }else{
            return "LEVEL 1";
        }
    }
}
