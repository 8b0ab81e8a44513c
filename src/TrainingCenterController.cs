/*
 * Drives the training center popup: on enable it hides its three panels, fetches the training
 * state from the server and shows one panel depending on whether training is ready to collect,
 * idle or still running. In the idle panel a tapped player row becomes the selection, which arms
 * the slot buttons; a slot tap sends that player and slot to the server and schedules a completion
 * notification plus an evening reminder. Ending training, by waiting or by paying hitcoins, is a
 * PUT request whose response feeds the upgrade animation, after which dashboard data is reloaded
 * and the popup closes. The field data holds the last parsed response and selected_player_id the
 * current choice, and click handlers read both at tap time rather than when they are attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class TrainingCenterController : BaseController {
	
	/// <summary>
	/// Last training state parsed from the server; every render method reads it, so it must be
	/// assigned before renderPopup runs.
	/// </summary>
	public TrainingCenterData data;
	/// <summary>
	/// Persona icons indexed as Unpredictable 0, Powerful 1, Balanced 2, Technical 3, so the list
	/// needs at least four entries.
	/// </summary>
	public List<Sprite> player_class_images;
	/// <summary>
	/// An empty string means no player is selected; playerSelectDeselect relies on this to tell a
	/// first selection from a switch.
	/// </summary>
	public string selected_player_id = "";
	public int selected_slot_id = -1;
	
	/// <summary>
	/// Maps each player id to its row; it is rebuilt on every list render, so ids from an older
	/// list are no longer keys.
	/// </summary>
	public Dictionary<string, Transform> player_transform_map;

	/// <summary>
	/// Selection is cleared and all panels are hidden before the fetch, so only the panel picked by
	/// renderPopup is visible once the response arrives.
	/// </summary>
	public void OnEnable()
	{
		selected_player_id = "";
		selected_slot_id = -1;
		transform.Find("MainPanel").gameObject.SetActive(false);
		transform.Find("MainPanel2").gameObject.SetActive(false);
		transform.Find("MainPanel3").gameObject.SetActive(false);
		StartFunction();
	}

	private void StartFunction(){
		firebaseSetScreen("training_center","TRAINING_CENTER");
		StartCoroutine(getTrainingCenterData());
		StartCoroutine(GameManager.instance.faderIn(transform, 0.4f, 1f, null));
	}
	
	/// <summary>
	/// On a network error it only shows a toast and stops the loader, leaving every panel hidden;
	/// on success it parses the body into data and renders.
	/// </summary>
	private IEnumerator getTrainingCenterData()
	{
		string url = ApiHelper.getTrainingCenterData();
		WWW www = new WWW(url, null, ApiHelper.getHeader());
		yield return www;
		if(www.error != null) {
			GameManager.instance.showToast(www.error);
			GameManager.instance.stopLoader();
		} else {
			Debug.Log(www.text);
			data = TrainingCenterData.createFromJSON(www.text);
			processServerResponse(data);
			renderPopup();
		}
	}
	
	/// <summary>
	/// ready_to_collect is checked first, so a collectable training is ended at once even if the
	/// idle flag is also set; an idle state also schedules the next 20:00 reminder.
	/// </summary>
	private void renderPopup(){
		if(data.ready_to_collect){
			StartCoroutine(getPlayerOutOfTraining());
		} else if(data.is_in_idle_state){
			renderIdleState();
			checkAndScheduleReminderPn();
		} else {
			renderPlayerUnderTrainingPanel();
		}
	}

	/// <summary>
	/// Fills MainPanel2 from the first slot and the player in training, so data.slots needs at
	/// least one entry.
	/// </summary>
	private void renderNonIdleState(){
		
		transform.Find("MainPanel").gameObject.SetActive(false);
		transform.Find("MainPanel2").gameObject.SetActive(true);
		
		Transform panel_body = transform.Find("MainPanel2/Body");
		
		panel_body.Find("TimeLeft").GetComponent<CountDownTimer>().time_left = data.time_left;
		panel_body.Find("Bar/Bar2").GetComponent<Image>().fillAmount = data.bar_fill;
		panel_body.Find("Hitcoins").GetComponent<Text>().text = ""+data.hitcoins_required;
		panel_body.Find("Text").GetComponent<Text>().text = data.slots[0].title ?? "";
		// Integer division of seconds into whole hours, e.g. 7200 gives "2H" and 5400 gives "1H".
		panel_body.Find("Details/ClockText").GetComponent<Text>().text = ""+(data.slots[0].time_required/3600)+"H";
		panel_body.Find("Mask/Slots/Slot"+data.slots[0].id).gameObject.SetActive(true);
		
		panel_body.Find("TrainNow").GetComponent<Button>().onClick.RemoveAllListeners();
		panel_body.Find("TrainNow").GetComponent<Button>().onClick.AddListener(()=>{
			StartCoroutine(getPlayerOutOfTrainingWithHitcoins());
		});
		
		renderPlayer(data.player_in_training);
		
		transform.Find("MainPanel2/Close").GetComponent<Button>().onClick.RemoveAllListeners();
		transform.Find("MainPanel2/Close").GetComponent<Button>().onClick.AddListener(()=>{
			transform.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Shows only the background child named Slot plus the given number; a number outside 1 to 3
	/// makes Find return null and the final line throws.
	/// </summary>
	private void renderPanelBg(int panel_number){
		transform.Find("MainPanel3/Mask/Slots/Slot1").gameObject.SetActive(false);
		transform.Find("MainPanel3/Mask/Slots/Slot2").gameObject.SetActive(false);
		transform.Find("MainPanel3/Mask/Slots/Slot3").gameObject.SetActive(false);
		transform.Find("MainPanel3/Mask/Slots/Slot"+panel_number).gameObject.SetActive(true);
	}

    /// <summary>
    /// The card is rendered unflagged and given an empty row listener, so taps on it do nothing
    /// here.
    /// </summary>
    private void renderPlayer(PlayerData player)
    {
		bool flagged = false;
        GameObject star_player_card = transform.Find("MainPanel2/Body/StarPlayerCard").gameObject;
		star_player_card.GetComponent<StarPlayerCardController>().renderStarPlayer(player, true, flagged,false,false,false,null);


        star_player_card.GetComponent<StarPlayerCardController>().onRowClickListener = (player_id) => {

        };
    }

	/// <summary>
	/// Players are rendered before slots; the automatic first-row selection arms the slot
	/// listeners, which read SlotController data only when tapped, so renderSlots filling that data
	/// afterwards is still in time.
	/// </summary>
	private void renderIdleState(){
		transform.Find("MainPanel").gameObject.SetActive(true);
		transform.Find("MainPanel2").gameObject.SetActive(false);
		
		transform.Find("MainPanel/Close").GetComponent<Button>().onClick.RemoveAllListeners();
		transform.Find("MainPanel/Close").GetComponent<Button>().onClick.AddListener(()=>{
			transform.gameObject.SetActive(false);
		});
		
		renderPlayers("MainPanel");
		renderSlots();
		
		// The tutorial runs while the pref is 0; in the code shown it becomes 1 only when SkipBtn
		// is tapped in the in-training panel.
		if(PlayerPrefs.GetInt("training_center_tutorial",0) == 0){
			TutorialData tutorial_data = new TutorialData();
			tutorial_data.message = "Training is cruicial for team's success. Let's do a quick session to improve our Superstar";
			tutorial_data.type = "natasha";
            firebaseTracker("ftue", "training_center_crucial_seen");
			// Each tutorial step starts the next one from its click listener: message, hand
			// pointer on the first slot, then a second message.
			tutorial_data.onClickListener = () => {
				firebaseTracker("ftue", "training_center_crucial_clicked");
				HandPointerData hand_data = new HandPointerData();
				hand_data.pointer_panel = transform.Find("MainPanel/Mask/Slots").GetChild(0).gameObject;
				hand_data.position = "BOTTOM";
				hand_data.use_default_scale = false;
				hand_data.local_scale = new Vector3(1.3f,1.3f,1.3f);
                firebaseTracker("ftue", "hand_pointer_train_center_seen");
                hand_data.onClickListener = () => {
                    firebaseTracker("ftue", "hand_pointer_train_center_seen");
                    // tutorial_data is a captured local, so reassigning it here replaces the
                    // object the outer closure refers to.
                    tutorial_data = new TutorialData();
					tutorial_data.message = "Training has begun! Come back after 2hrs to complete our player's training";
					tutorial_data.type = "natasha";
                    firebaseTracker("ftue", "natasha_training_center_2hours_seen");
                    tutorial_data.onClickListener = () => {
                        firebaseTracker("ftue", "natasha_training_center_2hours_clicked");
                        GameManager.instance.blockAppActions(false);
						GameManager.instance.blockMapActions(false);
						GameManager.instance.ortho_map.Find("Viewport/Content/Map/TrainingCenter").GetComponent<Button>().onClick.Invoke();
					};
					GameManager.instance.renderTutorial(tutorial_data);
					// Taps the first slot for the player, which sends the currently selected
					// player (the first row after the automatic selection) to training.
					transform.Find("MainPanel/Mask/Slots").GetChild(0).GetComponent<Button>().onClick.Invoke();
				};
				GameManager.instance.renderTutorial(hand_data);
			};
			GameManager.instance.renderTutorial(tutorial_data);
		}
	}
	
	/// <summary>
	/// Slots are filled in list order into existing children; if the server sends more slots than
	/// there are children, GetChild throws.
	/// </summary>
	private void renderSlots(){
		int index = 0;
		Transform slots = transform.Find("MainPanel/Mask/Slots");
		foreach(SlotsData slot_data in data.slots){
			Transform slot = slots.GetChild(index);
			slot.GetComponent<SlotController>().data = slot_data;
			slot.Find("Header").GetComponent<Text>().text = slot_data.title;
			slot.Find("Finance").GetComponent<Text>().text = slot_data.required_finance.ToString();
			// Hours are shown with integer division, so 9000 seconds displays as "2H".
			slot.Find("TimeToTrain").GetComponent<Text>().text = ""+(slot_data.time_required/3600)+"H";
			index++;
		}
	}

	/// <summary>
	/// Used for both MainPanel and MainPanel3, so panel_name picks the row container and decides
	/// whether the one-at-a-time toast can appear.
	/// </summary>
	private void renderPlayers(string panel_name){
		
		int count = 0;
		
		player_transform_map = new Dictionary<string, Transform>();
		Transform scroll_content = transform.Find(panel_name+"/Body/ViewPort/Content");
		
		foreach(PlayerData player in data.players_data){
			
			bool card_selected = false;
			bool playing_today = false;
			
			Transform player_row = null;
			// Existing rows are reused first. Extra rows are cloned from child 0, so the content
			// must always keep at least one row. Surplus rows from a longer earlier list are
			// hidden.
			if(count<scroll_content.childCount){
				player_row = scroll_content.GetChild(count);
			} else {
				player_row = Instantiate(scroll_content.GetChild(0).transform,scroll_content.GetChild(0).transform.position,Quaternion.identity);
				player_row.SetParent(scroll_content,false);
			}
			player_row.gameObject.SetActive(true);
			
			// Dictionary.Add throws on a repeated player id, so the server list must not contain
			// duplicates.
			player_transform_map.Add(player.id, player_row);
			player_row.GetComponent<StarPlayerCardController>().training_center = true;
			player_row.GetComponent<StarPlayerCardController>().renderStarPlayer(player,true,card_selected,false,playing_today,false,null);

			// count is declared outside the loop and shared by every row lambda, so at tap time it
			// holds the final row total, while the automatic tap below runs while it is still 0.
			player_row.GetComponent<StarPlayerCardController>().onRowClickListener = (player_id)=>{
				playerSelectDeselect(player_id);
				renderSelectedPlayer(player);
				
				if(count != 0 && panel_name == "MainPanel3"){
					GameManager.instance.showToast("Only One player can be trained at a time");
				}
			};

			// Triggers the first row's button during rendering so the list starts with that player
			// chosen, through whatever the card wires to that button.
			if(count == 0)
				player_row.GetComponent<Button>().onClick.Invoke();
				
			count++;
			
		}
		for(int i = count; i < scroll_content.childCount; i++){
			scroll_content.GetChild(i).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fills the MainPanel detail area; the batting style is shown for BATSMAN and the bowling
	/// style for every other classification, with null shown as empty text.
	/// </summary>
	private void renderSelectedPlayer(PlayerData player){
		
		transform.Find("MainPanel/SelectedPlayer").gameObject.SetActive(true);
		Transform player_image = transform.Find("MainPanel/Mask/PlayerImage");
		player_image.gameObject.SetActive(true);
		player_image.GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(player.image_id);
		
		Transform details = transform.Find("MainPanel/SelectedPlayer/Details");
		details.Find("Name").GetComponent<Text>().text = player.name;
		details.Find("NickName").GetComponent<Text>().text = player.nickname;
		details.Find("Power").GetComponent<Text>().text = ""+player.strength;
		details.Find("Level").GetComponent<Text>().text = ""+player.level;
		if(player.classification == "BATSMAN"){
			details.Find("Style").GetComponent<Text>().text = player.batting_style ?? "";
		} else {
			details.Find("Style").GetComponent<Text>().text = player.bowling_style ?? "";
		}
		
		// Each known persona sets a tint and icon; an unrecognised name hides the Type element,
		// and a null persona throws here.
		if(player.persona.name == "Technical"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#007FCF");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[3];
		} else if(player.persona.name == "Powerful"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#A30D21FF");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[1];
		} else if(player.persona.name == "Balanced"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#00A551");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[2];
		} else if(player.persona.name == "Unpredictable"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("F0D64A");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[0];
		} else {
			details.Find("Type").gameObject.SetActive(false);
		}
		
		renderStars(details.Find("StarPanel"), player.current_star, player.star);
		
		details.Find("Level").GetComponent<Text>().text = ""+player.level;
		
	}

	/// <summary>
	/// Tapping the selected player again does nothing; a first selection highlights the row and
	/// arms the slots, and a switch also resets the previous row to normal scale and no outline or
	/// shadow.
	/// </summary>
	private void playerSelectDeselect(string player_id){
		if(player_id!= selected_player_id){
			if(selected_player_id == ""){
				
				// Scale 1.16 with Outline and Shadow enabled marks the selected row; the id must
				// be a key in player_transform_map or the indexer throws.
				player_transform_map[player_id].GetComponent<RectTransform>().localScale = new Vector2(1.16f,1.16f);
				player_transform_map[player_id].Find("Panel").GetComponent<Outline>().enabled = true;
				player_transform_map[player_id].Find("Panel").GetComponent<Shadow>().enabled = true;
				selected_player_id = player_id;
				toggleSlotsState(true);
			} else {
				if(player_id != selected_player_id){
					player_transform_map[player_id].GetComponent<RectTransform>().localScale = new Vector2(1.16f,1.16f);
					player_transform_map[player_id].Find("Panel").GetComponent<Outline>().enabled = true;
					player_transform_map[player_id].Find("Panel").GetComponent<Shadow>().enabled = true;
					player_transform_map[selected_player_id].GetComponent<RectTransform>().localScale = new Vector2(1f,1f);
					player_transform_map[selected_player_id].Find("Panel").GetComponent<Outline>().enabled = false;
					player_transform_map[selected_player_id].Find("Panel").GetComponent<Shadow>().enabled = false;
					selected_player_id = player_id;
					toggleSlotsState(true);
				}
			}
		}
	}
	
    /// <summary>
    /// Children below star_number are drawn with #FFFFFF, those below potential_star with
    /// #FFFFFF65, and the rest are hidden; e.g. current 2, potential 4 and five children give two
    /// full, two tinted and one hidden.
    /// </summary>
    private void renderStars(Transform star_panel, int star_number, int potential_star){

        int star_index = 0;
        foreach (Transform star in star_panel)
        {
            if (star_index < star_number)
            {
                star_panel.GetChild(star_index).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF");
                star_panel.GetChild(star_index).gameObject.SetActive(true);
            }
            else if (star_index < potential_star)
            {
                star_panel.GetChild(star_index).GetComponent<Image>().color = GameManager.instance.hexToColor("#FFFFFF65");
                star_panel.GetChild(star_index).gameObject.SetActive(true);
            }
            else
            {
				star_panel.GetChild(star_index).gameObject.SetActive(false);
			}
            star_index++;
        }
    }

	/// <summary>
	/// With true, slots are fully opaque and start training; with the default false they are half
	/// transparent and only show a toast.
	/// </summary>
	private void toggleSlotsState(bool active_state = false){
		foreach(Transform slot in transform.Find("MainPanel/Mask/Slots")){
			if(active_state){
				slot.GetComponent<CanvasGroup>().alpha = 1f;
				slot.GetComponent<Button>().onClick.RemoveAllListeners();
				slot.GetComponent<Button>().onClick.AddListener(()=>{
					// StartCoroutine runs sendPlayerToTraining up to its first yield at once, so
					// selected_player_id is put in the request before the next line clears it.
					StartCoroutine(sendPlayerToTraining(slot.GetComponent<SlotController>().data.id, slot.GetComponent<SlotController>().data.time_required));
					selected_player_id = "";
				});
			}else{
				slot.GetComponent<CanvasGroup>().alpha = 0.5f;
				slot.GetComponent<Button>().onClick.RemoveAllListeners();
				slot.GetComponent<Button>().onClick.AddListener(()=>{
					GameManager.instance.showToast("Select a player first");
				});
			}
		}
	}

	/// <summary>
	/// Shows MainPanel3 for the training running in the first slot, with the remaining time, the
	/// skip cost and the trained player's details.
	/// </summary>
	private void renderPlayerUnderTrainingPanel(){
		
		transform.Find("MainPanel").gameObject.SetActive(false);
		transform.Find("MainPanel3").gameObject.SetActive(true);
		
		Transform slot_panel = transform.Find("MainPanel3/Mask/Slots/Slot"+data.slots[0].id);
		renderPanelBg(data.slots[0].id);
		
		slot_panel.Find("Header").GetComponent<Text>().text = data.slots[0].title;
		slot_panel.Find("TimeLeft").GetComponent<CountDownTimer>().time_left = data.time_left;
		slot_panel.Find("Hitcoins/Text").GetComponent<Text>().text = ""+data.hitcoins_required;
		
		slot_panel.Find("SkipBtn").GetComponent<Button>().onClick.RemoveAllListeners();
		slot_panel.Find("SkipBtn").GetComponent<Button>().onClick.AddListener(()=>{
			PlayerPrefs.SetInt("training_center_tutorial",1);
			StartCoroutine(getPlayerOutOfTrainingWithHitcoins());
		});
		
		// Schedules the reminder for 20:00 on the day the running training ends, using the
		// remaining seconds.
		checkAndScheduleReminderPn(data.time_left);
		
		PlayerData player = data.player_in_training;
		
		Transform player_image = transform.Find("MainPanel3/Mask/PlayerImage");
		player_image.gameObject.SetActive(true);
		player_image.GetComponent<Image>().sprite = GameManager.instance.getPlayerImage(player.image_id);
		
		Transform details = transform.Find("MainPanel3/SelectedPlayer/Details");
		renderStars(details.Find("StarPanel"), data.player_in_training.current_star, data.player_in_training.star);
		details.Find("Name").GetComponent<Text>().text = player.name;
		details.Find("NickName").GetComponent<Text>().text = player.nickname;
		details.Find("Power").GetComponent<Text>().text = ""+player.strength;
		details.Find("Level").GetComponent<Text>().text = ""+player.level;
		if(player.classification == "BATSMAN"){
			details.Find("Style").GetComponent<Text>().text = player.batting_style ?? "";
		} else {
			details.Find("Style").GetComponent<Text>().text = player.bowling_style ?? "";
		}
		
		if(player.persona.name == "Technical"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#007FCF");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[3];
		} else if(player.persona.name == "Powerful"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#A30D21FF");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[1];
		} else if(player.persona.name == "Balanced"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("#00A551");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[2];
		} else if(player.persona.name == "Unpredictable"){
			details.Find("Type").GetComponent<Image>().color = GameManager.instance.hexToColor("F0D64A");
			details.Find("Type/Icon").GetComponent<Image>().sprite = player_class_images[0];
		} else {
			details.Find("Type").gameObject.SetActive(false);
		}
		
		transform.Find("MainPanel3/Close").GetComponent<Button>().onClick.RemoveAllListeners();
		transform.Find("MainPanel3/Close").GetComponent<Button>().onClick.AddListener(()=>{
			transform.gameObject.SetActive(false);
		});
		
		// This pass fills the MainPanel3 rows and map; renderPlayers then repeats it over the same
		// rows, replacing the map and each row's listener and also showing rows and hiding surplus
		// ones.
		int count = 0;
		player_transform_map = new Dictionary<string, Transform>();
		Transform scroll_content = transform.Find("MainPanel3/Body/ViewPort/Content");
		foreach(PlayerData player_loop in data.players_data){
			bool card_selected = false;
			bool playing_today = false;
				
			Transform player_row = null;
			if(count<scroll_content.childCount){
				player_row = scroll_content.GetChild(count);
			} else {
				player_row = Instantiate(scroll_content.GetChild(0).transform,scroll_content.GetChild(0).transform.position,Quaternion.identity);
				player_row.SetParent(scroll_content,false);
			}
			
			player_transform_map.Add(player_loop.id, player_row);
			player_row.GetComponent<StarPlayerCardController>().training_center = true;
			player_row.GetComponent<StarPlayerCardController>().renderStarPlayer(player_loop,true,card_selected,false,playing_today,false,null);

			player_row.GetComponent<StarPlayerCardController>().onRowClickListener = (player_id)=>{
				playerSelectDeselect(player_id);
			};
			count++;
		}
		
		renderPlayers("MainPanel3");
		
		transform.Find("MainPanel3/SelectedPlayer").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Sends an empty body to the end-training endpoint; the local named data is a request body and
	/// hides the field of the same name inside this method.
	/// </summary>
	IEnumerator getPlayerOutOfTraining(){
		RequestDataModel data = new RequestDataModel();
		UnityWebRequest www = UnityWebRequest.Put(ApiHelper.endTraining(),data.getRequestData());
		www.SetRequestHeader("x-auth-token",GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type","application/json");
		yield return www.SendWebRequest();
		if(www.error != null){
			// On failure the error body is parsed as a message for the toast.
			_ResponseDataModel error_response = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
			GameManager.instance.showToast(error_response.message);
		} else {
			Debug.Log(www.downloadHandler.text);
			TrainingCenterResponseData data_ = TrainingCenterResponseData.createFromJSON(www.downloadHandler.text);

			// Runs after the upgrade animation: dashboard data is reloaded and the popup closes
			// when that finishes.
			System.Action callback = () => {
				System.Action close_callback = () => {
					closePopup();
				};
				StartCoroutine(GameManager.instance.setDashboardData(false,close_callback));
			};
			TrainingUpgradeAnimData anim_data = new TrainingUpgradeAnimData();
			// The first higher ability supplies the bar maximum, so higher_abilities must have at
			// least one entry.
			anim_data.max_points = data_.higher_abilities[0].req_points;
			anim_data.current_points = data_.player.current_training_progress;
			anim_data.previous_points = data_.previous_training_points;
			GameManager.instance.renderPlayerTraining(data_.player,data_.player.strength,callback,true,anim_data);
		}
	}

	/// <summary>
	/// Its arguments come from the tapped slot's SlotController data, while the player comes from
	/// selected_player_id.
	/// </summary>
	IEnumerator sendPlayerToTraining(int slot_id, int time_required){

		RequestDataModel data = new RequestDataModel();
		data.addField("slot_id",slot_id);
		data.addField("player_id",selected_player_id);

		UnityWebRequest www = UnityWebRequest.Put(ApiHelper.sendPlayerToTraining(),data.getRequestData());
		www.SetRequestHeader("x-auth-token",GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type","application/json");
		yield return www.SendWebRequest();
		if(www.error != null){
			_ResponseDataModel error_response = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
			GameManager.instance.showToast(error_response.message);
		} else {
			Debug.Log(www.downloadHandler.text);
            System.Action close_callback = () => { closePopup(); };
            // The delay is in milliseconds; time_required * 1000 is evaluated as int before it is
            // passed on, so it stays in range only for times below 2,147,484 seconds.
            StartCoroutine(GameManager.instance.scheduleLocalNotificationAndSendToServer(LocalNotificationHelper.TYPE_TRAINING_CENTER, (time_required * 1000), "Pelrovo Superstars", "Training Completed! \ud83d\udcaa"));
            // Besides the completion notification, a reminder is set for 20:00 on the day the
            // training ends.
            checkAndScheduleReminderPn(time_required);
			StartCoroutine(GameManager.instance.setDashboardData(false,close_callback));
		}
	}

	/// <summary>
	/// Picks the next 20:00 local time, after the training end when seconds are given or after now
	/// for the default -1. E.g. at 18:30 with 7200 seconds the end is 20:30, hour 20, so the
	/// reminder is next day at 20:00, about 25.5 hours away.
	/// </summary>
	private void checkAndScheduleReminderPn(int time_required = -1){
        DateTime now = DateTime.Now;
        DateTime altered_date = new DateTime(now.Year, now.Month, now.Day, 20, 0, 0);
		if(time_required != -1)
        {
            DateTime end_time = now.AddSeconds(time_required);
            altered_date = new DateTime(end_time.Year, end_time.Month, end_time.Day, 20, 0, 0);
            // An end at exactly 20:00 or later already passes that day's slot, so the reminder
            // moves to the following day.
            if (end_time.Hour >= 20)
            {
                altered_date = altered_date.AddDays(1);
            }
        }
        else
        {
            // Without a duration, e.g. at 21:00 the target becomes tomorrow 20:00, a delay of 23
            // hours or 82,800,000 ms.
            if (now.Hour >= 20)
            {
                altered_date = altered_date.AddDays(1);
            }
        }
        Debug.Log("altered_date " + altered_date);
        // The delay is in milliseconds, matching the unit of the completion notification's delay.
        long delay = (long)(altered_date - now).TotalMilliseconds;
        Debug.Log("delay " + delay);
		StartCoroutine(GameManager.instance.scheduleLocalNotificationAndSendToServer(LocalNotificationHelper.TYPE_TRAINING_CENTER_REMINDER, delay, "Pelrovo Superstars", "Train your players in the Training center, don't miss out!"));
		
	}

	/// <summary>
	/// Same flow as getPlayerOutOfTraining, with use_hitcoins set to 1 and a different endpoint.
	/// </summary>
	IEnumerator getPlayerOutOfTrainingWithHitcoins(){
		RequestDataModel data = new RequestDataModel();
		data.addField("use_hitcoins",1);
		UnityWebRequest www = UnityWebRequest.Put(ApiHelper.endTrainingUsingHitcoin(),data.getRequestData());
		www.SetRequestHeader("x-auth-token",GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type","application/json");
		yield return www.SendWebRequest();
		if(www.error != null){
			_ResponseDataModel error_response = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
			GameManager.instance.showToast(error_response.message);
		} else {
			Debug.Log(www.downloadHandler.text);
			TrainingCenterResponseData data_ = TrainingCenterResponseData.createFromJSON(www.downloadHandler.text);

			// Training has ended early, so the completion notification stored under the
			// TYPE_TRAINING_CENTER pref key is cancelled before it can fire.
			if(PlayerPrefs.HasKey(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_TRAINING_CENTER)))
            {
                LocalNotificationHelper.cancelScheduledNotification(PlayerPrefs.GetString(LocalNotificationHelper.getLocalPnPrefKeyFromType(LocalNotificationHelper.TYPE_TRAINING_CENTER)), LocalNotificationHelper.TYPE_TRAINING_CENTER);
            }
            System.Action callback = () => {
				System.Action close_callback = () => {
					closePopup();
				};
				StartCoroutine(GameManager.instance.setDashboardData(false,close_callback));
			};
			TrainingUpgradeAnimData anim_data = new TrainingUpgradeAnimData();
			anim_data.max_points = data_.higher_abilities[0].req_points;
			anim_data.current_points = data_.player.current_training_progress;
			anim_data.previous_points = data_.previous_training_points;
			GameManager.instance.renderPlayerTraining(data_.player,data_.player.strength,callback,true,anim_data);
		}
	}

	/// <summary>
	/// The popup is deactivated before the map button is invoked, so if that button reactivates
	/// this object, OnEnable runs again with fresh state and a new fetch.
	/// </summary>
	private void closePopup(){
		transform.gameObject.SetActive(false);
		GameManager.instance.ortho_map.Find("Viewport/Content/Map/TrainingCenter").GetComponent<Button>().onClick.Invoke();
	}
	
}
