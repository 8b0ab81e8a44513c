/*
 * Plays a timed, multi-step kit-opening reveal, shows up to three reward cards, and then offers to
 * open another kit or return to the shop. Call setRewardData before playAnimation, because it
 * renders the cards into CardPanel, which startCardAnim later reveals. playAnimation stores the
 * kit type and kit string, then starts a chain of coroutines: startStepTwo, then startCardAnim,
 * then setButtons. The OpenAnother button either spends a key and calls openKitWithKey, which
 * renders the new rewards and replays the animation, or opens the not-enough-keys popup.
 * resetAnimations hides every piece between runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Coffee.UIExtensions;
using System.Collections;
using System;
using UnityEngine.Networking;
using System.Text;

public class KitAnimationController : BaseController
{
	public List<RewardData> reward_data;
	public StoreKitData store_kit_data;
	/// <summary>
	/// Remaining key counts for the type 1 (silver) and type 2 (gold) kits; they stay at -1 until
	/// setRewardData assigns them.
	/// </summary>
	int kit1_val = -1;
	int kit2_val = -1;
	/// <summary>
	/// Kit identifier sent to the server by openKitWithKey and checked for "BASIC" to choose silver
	/// or gold.
	/// </summary>
	string kit_type;

	// Param - 1 - Silver, Param - 2 - gold

	int type = 1;


	/// <summary>
	/// Replaces the rewards and key counts and renders the cards at once. When the counts are left
	/// at their default of 0, setButtons takes the not-enough-keys branch.
	/// </summary>
	public void setRewardData(List<RewardData> rewards, int kit1 = 0, int kit2 = 0)
	{
		reward_data = rewards;
		kit1_val = kit1;
		kit2_val = kit2;

		renderCards();
	}


	// Play SHop Animation

	public void playAnimation(int type_of_kit, string kit)
	{
		// Shows the root and the first-step objects that startStepTwo hides again later.
		gameObject.SetActive(true);
		transform.Find("BG").gameObject.SetActive(true);
		transform.Find("Elite").gameObject.SetActive(true);
		transform.Find("Sponsor").gameObject.SetActive(true);
		type = type_of_kit;
		kit_type = kit;

		// A type other than 1 or 2 plays no Animator state, but the coroutine chain still runs.
		if (type == 1)
		{
			transform.GetComponent<Animator>().Play("Step1_Silver", -1, 0);
		}
		else if (type == 2)
		{
			transform.GetComponent<Animator>().Play("Step1_GoldAnim", -1, 0);
		}
		StartCoroutine(startStepTwo());
	}


	IEnumerator startStepTwo()
	{

		// Timing: 1.2 s of step one, then 1.0 s of the step-two object, then 2.0 s with the card
		// panel shown, so the buttons appear about 4.2 s after playAnimation.
		yield return new WaitForSeconds(1.2f);
		transform.Find("Elite").gameObject.SetActive(false);
		transform.Find("Sponsor").gameObject.SetActive(false);
		if (type == 1)
		{
			transform.Find("Step2_Silver").gameObject.SetActive(true);
		}
		else if (type == 2)
		{
			transform.Find("Step2_Gold").gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(1.0f);

		// Both step-two objects are hidden whatever the type, so only one branch needs to know
		// which was shown.
		transform.Find("Step2_Silver").gameObject.SetActive(false);
		transform.Find("Step2_Gold").gameObject.SetActive(false);
		transform.Find("Kit").gameObject.SetActive(true);
		StartCoroutine(startCardAnim());

	}

	IEnumerator startCardAnim()
	{

		transform.Find("CardPanel").gameObject.SetActive(true);
		yield return new WaitForSeconds(2.0f);

		setButtons();
	}

	private void setButtons()
	{

		// Fetch shop info
		StartCoroutine(GameManager.instance.popup_canvas.Find("Shop").GetComponent<ShopController>().getAndRenderKits());

		// Listeners are cleared before each AddListener so that repeated openings do not stack
		// duplicate handlers on the same button.
		transform.Find("Confirm").gameObject.SetActive(true);
		transform.Find("Confirm").GetComponent<Button>().onClick.RemoveAllListeners();
		transform.Find("Confirm").GetComponent<Button>().onClick.AddListener(() =>
		{
			resetAnimations();
			GameManager.instance.popup_canvas.Find("Shop/Menu/Sponsor").GetComponent<Button>().onClick.Invoke();
		});

		// Example: with kit1_val = 2 and type 1, the silver key is shown and a click lowers the
		// count to 1 before fetching a new kit. openKitWithKey passes kit1_val back into
		// setRewardData, so the lowered count carries over to the next run.
		if (kit1_val > 0 && type == 1)
		{
			transform.Find("OpenAnother").gameObject.SetActive(true);
			transform.Find("OpenAnother/SilverKey").gameObject.SetActive(true);
			transform.Find("OpenAnother/GoldKey").gameObject.SetActive(false);
			transform.Find("OpenAnother").GetComponent<Button>().onClick.RemoveAllListeners();
			transform.Find("OpenAnother").GetComponent<Button>().onClick.AddListener(() =>
			{
				resetAnimations();
				kit1_val--;
				StartCoroutine(openKitWithKey(kit_type));
			});
		}
		else if (kit2_val > 0 && type == 2)
		{
			transform.Find("OpenAnother").gameObject.SetActive(true);
			transform.Find("OpenAnother/SilverKey").gameObject.SetActive(false);
			transform.Find("OpenAnother/GoldKey").gameObject.SetActive(true);
			transform.Find("OpenAnother").GetComponent<Button>().onClick.RemoveAllListeners();
			transform.Find("OpenAnother").GetComponent<Button>().onClick.AddListener(() =>
			{
				resetAnimations();
				kit2_val--;
				StartCoroutine(openKitWithKey(kit_type));
			});
		}
		else
		{
			// No keys are left for this kit type. The button stays visible, but a click switches
			// the shop to its Sponsor tab and opens the not-enough-keys popup.
			transform.Find("OpenAnother").gameObject.SetActive(true);
			if (type == 1)
			{
				transform.Find("OpenAnother/SilverKey").gameObject.SetActive(true);
				transform.Find("OpenAnother/GoldKey").gameObject.SetActive(false);
			}
			else
			{
				transform.Find("OpenAnother/SilverKey").gameObject.SetActive(false);
				transform.Find("OpenAnother/GoldKey").gameObject.SetActive(true);
			}

			transform.Find("OpenAnother").GetComponent<Button>().onClick.RemoveAllListeners();
			transform.Find("OpenAnother").GetComponent<Button>().onClick.AddListener(() =>
			{
				GameManager.instance.popup_canvas.Find("Shop/Menu/Sponsor").GetComponent<Button>().onClick.Invoke();
				if (type == 1)
				{
					resetAnimations();
					// Silver uses kits[0] and gold uses kits[1], so store_kit_data must be set and
					// hold at least two kits before this click.
					GameManager.instance.popup_canvas.Find("Shop").GetComponent<ShopController>().renderNotEnoughKeysPopup(kit_type, store_kit_data.kits[0].hitcoins_needed, store_kit_data.kits[0].title);
				}
				else
				{
					resetAnimations();
					GameManager.instance.popup_canvas.Find("Shop").GetComponent<ShopController>().renderNotEnoughKeysPopup(kit_type, store_kit_data.kits[1].hitcoins_needed, store_kit_data.kits[1].title);
				}
				// Hides this controller so that the shop popup is left in view.
				gameObject.SetActive(false);
			});
		}
	}


	void renderCards()
	{
		// Slots are numbered Card1 to Card3, and card_count picks the next one. A break only
		// leaves the inner loop, but each later loop checks the limit too, so rewards past the
		// third are dropped. Category order decides which rewards fit: training, choke, fragments,
		// hard currency, soft currency, then keys. Example: 2 training and 2 choke cards fill
		// Card1 and Card2 with training cards and Card3 with a choke card, and the second choke
		// card is dropped.
		int card_count = 1;
		Transform step;
		foreach (var data in reward_data)
		{

			foreach (var card in data.training_cards)
			{
				if (card_count > 3)
				{
					break;
				}
				step = transform.Find("CardPanel" + "/Card" + card_count + "/TrainingCard");
				step.gameObject.SetActive(true);
				step.GetComponent<TrainingCardController>().card_data = card;
				step.GetComponent<TrainingCardController>().renderCard();
				step.Find("TypeText").GetComponent<Text>().text = getTierNameForTraining(card.tier);
				card_count++;
			}

			foreach (var card in data.choke_cards)
			{
				if (card_count > 3)
				{
					break;
				}
				step = transform.Find("CardPanel" + "/Card" + card_count + "/ChokeCard");
				step.gameObject.SetActive(true);
				step.Find("Icon").GetComponent<Image>().sprite = GameManager.instance.getChokeCardIcon(card.type);
				step.Find("Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(card.rarity);
				step.Find("Mask/Bottom/Text").GetComponent<Text>().text = card.name;
				step.Find("Mask/Top/Text").GetComponent<Text>().text = card.tier.ToString();
				card_count++;
			}

			foreach (var card in data.player_fragments)
			{
				if (card_count > 3)
				{
					break;
				}
				step = transform.Find("CardPanel" + "/Card" + card_count + "/ScoutFragmentCard");
				step.gameObject.SetActive(true);
				// Rarity 1 fragments show a generic "RELIABLE" label and enable the UIEffect on
				// the icon. Other rarities show the player's image and nickname with the effect
				// turned off.
				if (card.rarity == 1)
				{
					step.Find("Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(card.rarity);
					step.Find("Mask/Icon").GetComponent<UIEffect>().enabled = true;
					step.Find("Mask/Bottom/Text").GetComponent<Text>().text = "RELIABLE";
					step.Find("Mask/Top/Text").GetComponent<Text>().text = card.count.ToString();
					card_count++;
				}
				else
				{
					step.Find("Mask/Icon").GetComponent<UIEffect>().enabled = false;
					step.Find("Mask/Icon").GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(card.player.image_number);
					step.Find("Mask/Type").GetComponent<Image>().sprite = GameManager.instance.getRarityImage(card.rarity);
					step.Find("Mask/Bottom/Text").GetComponent<Text>().text = card.player.nickname;
					step.Find("Mask/Top/Text").GetComponent<Text>().text = card.count.ToString();
					card_count++;
				}
			}

			foreach (var card in data.hard_currencies)
			{
				if (card_count > 3)
				{
					break;
				}
				step = transform.Find("CardPanel" + "/Card" + card_count + "/HitCoinCard");
				step.gameObject.SetActive(true);
				// Falls back to an empty label if formatMoney returns null.
				step.Find("Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(card.amount) ?? "";
				card_count++;
			}

			foreach (var card in data.soft_currencies)
			{
				if (card_count > 3)
				{
					break;
				}
				step = transform.Find("CardPanel" + "/Card" + card_count + "/FinanceCard");
				step.gameObject.SetActive(true);
				step.Find("Points/Text").GetComponent<Text>().text = AppHelper.formatMoney(card.amount) ?? "";
				card_count++;
			}


			foreach (var card in data.kit_keys)
			{
				if (card_count > 3)
				{
					break;
				}
				step = transform.Find("CardPanel" + "/Card" + card_count + "/KeyCard");
				step.gameObject.SetActive(true);
				// Both branches currently set the same text.
				if (card.id == "ELITE_SPONSOR")
				{
					step.Find("Mask/Top/Text").GetComponent<Text>().text = "x" + card.count;
					card_count++;
				}
				else
				{
					step.Find("Mask/Top/Text").GetComponent<Text>().text = "x" + card.count;
					card_count++;
				}
			}



		}
	}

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
		// Any tier outside 1 to 4 also shows "LEVEL 1".
		return "LEVEL 1";
	}



	// Reset Animations

	public void resetAnimations()
	{
		// renderCards only activates card variants and never deactivates them, so every variant in
		// all three slots is hidden here to keep leftovers from the last kit out of the next
		// render.
		for (int i = 1; i <= 3; i++)
		{
			transform.Find("CardPanel" + "/Card" + i + "/BasePlatform").gameObject.SetActive(false);
			transform.Find("CardPanel" + "/Card" + i + "/TrainingCard").gameObject.SetActive(false);
			transform.Find("CardPanel" + "/Card" + i + "/ChokeCard").gameObject.SetActive(false);
			transform.Find("CardPanel" + "/Card" + i + "/ScoutFragmentCard").gameObject.SetActive(false);
			transform.Find("CardPanel" + "/Card" + i + "/HitCoinCard").gameObject.SetActive(false);
			transform.Find("CardPanel" + "/Card" + i + "/FinanceCard").gameObject.SetActive(false);
			transform.Find("CardPanel" + "/Card" + i + "/KeyCard").gameObject.SetActive(false);
		}
		transform.Find("CardPanel").gameObject.SetActive(false);
		transform.Find("Kit").gameObject.SetActive(false);
		transform.Find("Confirm").gameObject.SetActive(false);
		transform.Find("Confirm2").gameObject.SetActive(false);
		transform.Find("OpenAnother").gameObject.SetActive(false);
		transform.Find("BG").gameObject.SetActive(false);

	}


	private IEnumerator openKitWithKey(string kit_type)
	{

		// The loader is stopped in both the error and the success branch.
		GameManager.instance.startLoader();
		RequestDataModel call_data = new RequestDataModel();
		call_data.addField("kit_type", kit_type);

		UnityWebRequest www = new UnityWebRequest(ApiHelper.getStoreKeyKits(), "POST");
		byte[] jsonToSend = new UTF8Encoding().GetBytes(call_data.getRequestData());
		www.uploadHandler = (UploadHandler)new UploadHandlerRaw(jsonToSend);
		www.downloadHandler = new DownloadHandlerBuffer();

		//setting Headers
		www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type", "application/json");

		yield return www.SendWebRequest();
		// A transport or HTTP error only produces a toast. No rewards are rendered and the
		// animation is not replayed.
		if (www.error != null)
		{
			GameManager.instance.showToast("Something went wrong, please check your Internet connection");
			GameManager.instance.stopLoader();
		}

		else
		{
			GameManager.instance.stopLoader();
			Debug.Log(www.downloadHandler.text);
			KitData data = KitData.createFromJSON(www.downloadHandler.text);
			// The current key counts are passed back in so that the remaining keys survive the
			// re-render.
			setRewardData(data.rewards, kit1_val, kit2_val);

			// Kit identifiers containing "BASIC" use the silver animation (type 1); all others use
			// gold (type 2).
			if (kit_type.Contains("BASIC"))
			{
				playAnimation(1, kit_type);
			}
			else
			{
				playAnimation(2, kit_type);
			}
		}

	}


}
