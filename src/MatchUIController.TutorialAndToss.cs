/*
 * Runs the scripted tutorial steps for the first three matches and the coin-toss screens that come
 * before play. Each tutorial step fills a TutorialData or HandPointerData with a click callback
 * and passes it to renderTutorial, which forwards it to the TutorialController on tutorial_canvas.
 * The callbacks chain further dialogs, stop or restart match event generation through
 * match_client_helper, and call startOfOver. The toss path runs coinTossSelection, which wires the
 * Heads and Tails buttons to coinSpinAnimation. battingOrBowlingSelection then sets the header and
 * result coin, and tossWinnerAndSelection starts the gotoMatchClient and tossResultText
 * coroutines. All of these work on the shared toss_panel, players_panel and tutorial_canvas
 * transforms.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class MatchUIController : ActiveAbilityController
{
	/// <summary>
	/// Shows a dialog from the on-strike batsman that highlights Batsman2's special ability. Its
	/// callback fires the ability, runs the tutorial simulation and then locks both trigger buttons
	/// and empties both ability meters. The dialog's batsman is read from match_client_helper's
	/// match, while the callback writes to the batting records of the match parameter.
	/// </summary>
	void firstMatchStepFourTutorial(Match match, MatchEvent match_event)
	{
		updateHeaderAndPlayerCards(match, true);

		hideOrShowPlayArea(1, false);

		TutorialData tutorial_data = new TutorialData();
		PlayerData current_batsman = match_client_helper.match_data.match.returnPlayerByID(match_client_helper.match_data.match.getOnstrikeBatsmanBattingRecord().player_id);
		tutorial_data.message = "<color=#8a0c77>My Special Ability</color> is recharged now, let's use it";
		tutorial_data.type = "player";
		tutorial_data.image_id = current_batsman.image_id;
		tutorial_data.player_name = current_batsman.name;
		tutorial_data.highlight_color = "#000000B4";
		// The highlight panel is Batsman2's ability icon, which the dialog's player is expected to
		// use.
		tutorial_data.highlight_panel = players_panel.transform.Find("Home/Batsman2/SpecialAbility");
		firebaseTracker("ftue","match_1_dialogue_6_seen");
		tutorial_data.onClickListener = delegate() {
			firebaseTracker("ftue","match_1_dialogue_6_clicked");
			// The flag is set before fireAnimation and FTUEMatchSimulation are called in this
			// callback.
			special_ability_batsman_2 = true;
			fireAnimation(true, 2);
			FTUEMatchSimulation(2, match_event);
			// Both batsmen's trigger buttons are disabled and their red and yellow pulse objects
			// hidden, so no ability button remains pressable or animated after this click.
			players_panel.transform.Find("Home/Batsman1/SpecialAbility/TriggerAbility").GetComponent<Button>().interactable = false;
			players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Button>().interactable = false;
			players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
			players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);
			players_panel.transform.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
			players_panel.transform.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);
			players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility").gameObject.SetActive(false);
			match.getOnstrikeBatsmanBattingRecord().special_abilities_runs_scored = -6;
			// Zeroing both batsmen's level_1_fill_amount restarts their meters from empty after
			// the ability is used.
			match.getOnstrikeBatsmanBattingRecord().level_1_fill_amount = 0.0f;
			match.getOffstrikeBatsmanBattingRecord().level_1_fill_amount = 0.0f;
		};

		renderTutorial(tutorial_data);
		// The lookup depends on renderTutorial having already created a SpecialAbility(Clone)
		// child under CharacterTutorial. If that child is missing, Find returns null and the
		// .transform access throws.
		tutorial_canvas.transform.Find("CharacterTutorial/SpecialAbility(Clone)").transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);

		// Tweens the ability fill image to full over 0.2 seconds so the meter reads as recharged
		// while the dialog is up.
		players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>().DOFillAmount(1.0f, 0.2f);
		// Turning off raycastTarget on these three overlay images lets taps pass through them to
		// the UI underneath, instead of the overlay catching them.
		tutorial_canvas.Find("ClickPanel").GetComponent<Image>().raycastTarget = false;
		tutorial_canvas.Find("CharacterTutorial").GetComponent<Image>().raycastTarget = false;
		tutorial_canvas.Find("HighLightPanel").GetComponent<Image>().raycastTarget = false;
	}

	/// <summary>
	/// Pauses match event generation and walks the player through three stages. First a dialog,
	/// then a hand pointer on Batsman2's aggression slider, then a second dialog whose click
	/// restarts events and begins the over.
	/// </summary>
	void secondMatchStepOneTutorial(Match match, MatchEvent match_event = null)
	{
		// Both team logo sprites are replaced and then tinted with hexToColor("FFFFFF00").
		transform.Find("TeamDetails/Team2/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo("dubai");
		transform.Find("TeamDetails/Team2/Logo").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
		transform.Find("TeamDetails/Team1/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo("delhi");
		transform.Find("TeamDetails/Team1/Logo").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");

		hideOrShowPlayArea(1, false);
		updateHeaderAndPlayerCards(match, true);

		players_panel.transform.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
		players_panel.transform.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);
		players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
		players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);

		// Events stay stopped until the innermost callback below calls
		// startOrStopGeneratingMatchEvents(true).
		match_client_helper.startOrStopGeneratingMatchEvents(false);
		PlayerData player = match_client_helper.match_data.match.returnPlayerByID(match_client_helper.match_data.match.getOnstrikeBatsmanBattingRecord().player_id);
		TutorialData tutorial_data = new TutorialData();

		tutorial_data.message = "The Required Run Rate is climbing, let's play more Aggressively";
		tutorial_data.type = "player";
		tutorial_data.position = "center";
		tutorial_data.image_id = player.image_id;
		tutorial_data.player_name = player.name;
		tutorial_data.highlight_color = "#000000B4";
		firebaseTracker("ftue","match_2_dialogue_2_seen");
		tutorial_data.onClickListener = delegate() {
			firebaseTracker("ftue","match_2_dialogue_2_clicked");
			// Enables raycasts on Batsman2's trigger image before the slider pointer is shown.
			players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility").GetComponent<Image>().raycastTarget = true;
			HandPointerData hand_pointer_data = new HandPointerData();
			hand_pointer_data.pointer_panel = players_panel.transform.Find("Home/Batsman2/Slider").gameObject;
			hand_pointer_data.position = "TOP";
			hand_pointer_data.is_slider = true;
			firebaseTracker("ftue","match_2_hand_pointer_agg_seen");
			hand_pointer_data.onClickListener = delegate() {
				firebaseTracker("ftue","match_2_hand_pointer_agg_clicked");
				// The slider is set to 4.0 in code rather than by the player. setAggressionText
				// then reads that same value back from the Slider, so the label matches 4.0.
				players_panel.transform.Find("Home/Batsman2/Slider").GetComponent<Slider>().value = 4.0f;
				setAggressionText(players_panel.transform.Find("Home/Batsman2/Slider"), true, batsman2, "bat", players_panel.transform.Find("Home/Batsman2/Slider").GetComponent<Slider>().value);
				// Reassigns the captured local, not a new variable, so later reads of
				// tutorial_data in these closures see the second dialog. The first dialog was
				// already rendered at the end of the method.
				tutorial_data = new TutorialData();
				tutorial_data.message = "Higher Aggression means more Boundaries but also a higher chance of Losing a wicket";
				tutorial_data.type = "player";
				tutorial_data.player_name = player.name;
				tutorial_data.image_id = player.image_id;
				tutorial_data.position = "center";
				tutorial_data.highlight_color = "#000000B4";
				firebaseTracker("ftue","match_2_dialogue_3_seen");
				tutorial_data.onClickListener = delegate() {
					firebaseTracker("ftue","match_2_dialogue_3_clicked");
					players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
					players_panel.transform.Find("Home/Batsman2/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);
					players_panel.transform.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationRed").gameObject.SetActive(false);
					players_panel.transform.Find("Home/Batsman1/SpecialAbility/TriggerAbility/AnimationYellow").gameObject.SetActive(false);
					// Restarts event generation before startOfOver. That reverses the stop issued
					// when this step began.
					match_client_helper.startOrStopGeneratingMatchEvents(true);
					startOfOver();
					hideOrShowPlayArea(1, false);
				};
				renderTutorial(tutorial_data);
			};
			renderTutorial(hand_pointer_data);
			// These position and scale overrides run after renderTutorial, because the HandPointer
			// children, including Slider(Clone), are looked up only after the pointer is rendered.
			tutorial_canvas.transform.Find("HandPointer/ArrowPanel").transform.localPosition = new Vector3(488.6127f, -803f, -12322.27f);
			// The training arrow sits at y = 46 on iPad and at y = -195 otherwise.
			if(is_ipad)
			{
				tutorial_canvas.transform.Find("HandPointer/TrainingArrow").transform.localPosition = new Vector3(0, 46, 0);
			}
			else
			{
				tutorial_canvas.transform.Find("HandPointer/TrainingArrow").transform.localPosition = new Vector3(0, -195, 0);
			}
			tutorial_canvas.Find("HandPointer/Slider(Clone)").transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		};

		renderTutorial(tutorial_data);
	}

	/// <summary>
	/// Closes the scene switcher, shows the match UI and the tactics page, then waits three
	/// seconds. After that it zooms and fades out the toss panel and shows the "chase" dialog,
	/// whose click restarts events and the over.
	/// </summary>
	void secondMatchTutorialAtBeginningOfSecondInnings(Match match)
	{
		scene_switcher.GetComponent<Animator>().enabled = true;
		scene_switcher.GetComponent<Animator>().SetTrigger("exit");
		scene_switcher.gameObject.SetActive(false);
		toss_panel.Find("SimulationPage/FirstInnings/Continue").gameObject.SetActive(false);
		transform.Find("TeamDetails/Team1/TeamName").GetComponent<Text>().text = "";
		transform.Find("TeamDetails/Team2/TeamName").GetComponent<Text>().text = "";
		showMatchPanel(true);
		callTacticsPage(match);
		// Moving the panel to its own current position over 3 seconds changes nothing on screen.
		// The tween acts only as a 3-second delay before OnComplete.
		toss_panel.DOMove(toss_panel.transform.position, 3.0f).OnComplete(delegate {
			// If the toss panel was deactivated during the delay, no logo swap, dialog or event
			// restart happens here.
			if(toss_panel.gameObject.activeSelf)
			{
				// The scale-up to 10x and the fade to zero both take 0.5 seconds. Only the fade's
				// completion deactivates the panel and shows the dialog.
				toss_panel.DOScale(10.0f, 0.5f);
				toss_panel.GetComponent<CanvasGroup>().DOFade(0.0f, 0.5f).OnComplete(delegate
				{
					toss_panel.gameObject.SetActive(false);
					transform.Find("TeamDetails/Team1/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo("delhi");
					transform.Find("TeamDetails/Team2/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo("dubai");
					TutorialData tutorial_data = new TutorialData();
					tutorial_data.type = "player";
					tutorial_data.position = "center";
					// The target in this message is fixed text and is not read from the match.
					tutorial_data.message = "We need to chase 62 Runs to Win. Let's Go!";
					// Uses the first home team player as the speaker, so home_team_players must be
					// non-empty.
					tutorial_data.player_name = match.home_team_players[0].name;
					tutorial_data.image_id = match.home_team_players[0].image_id;
					tutorial_data.highlight_color = "#000000B4";
					firebaseTracker("ftue","match_2_dialogue_1_seen");
					tutorial_data.onClickListener = delegate() {
						firebaseTracker("ftue","match_2_dialogue_1_clicked");
						match_client_helper.startOrStopGeneratingMatchEvents(true);
						hideOrShowPlayArea(1, false);
						startOfOver();
					};
					renderTutorial(tutorial_data);
				});
			}
		});
	}

	/// <summary>
	/// Points at the Simulate button. The click starts the startSimulation coroutine and hides the
	/// button so it cannot be pressed twice.
	/// </summary>
	void thirdMatchHandPointerOnSimulateButton()
	{
		HandPointerData tutorial_data = new HandPointerData();
		tutorial_data.pointer_panel = toss_panel.transform.Find("SimulationPage/Simulate").gameObject;
		tutorial_data.is_slider = false;
		tutorial_data.is_training_pointer = false;
		tutorial_data.forced_hand_pointer = false;

		tutorial_data.onClickListener = delegate() {
			StartCoroutine(startSimulation());
			toss_panel.transform.Find("SimulationPage/Simulate").gameObject.SetActive(false);
		};
		renderTutorial(tutorial_data);
	}

	/// <summary>
	/// Points at the first-innings Continue button. On click it shows the match UI and tactics
	/// page, and if the toss panel is active it zooms and fades it out before starting the over.
	/// </summary>
	void thirdMatchHandPointerOnContinueButton(Transform first_innings_continue, Match match)
	{
		HandPointerData tutorial_data = new HandPointerData();
		tutorial_data.pointer_panel = first_innings_continue.Find("Continue").gameObject;
		tutorial_data.is_slider = false;
		tutorial_data.is_training_pointer = false;
		tutorial_data.forced_hand_pointer = false;

		tutorial_data.onClickListener = delegate() {
			toss_panel.Find("SimulationPage/FirstInnings/Continue").gameObject.SetActive(false);
			transform.Find("TeamDetails/Team1/TeamName").GetComponent<Text>().text = "";
			transform.Find("TeamDetails/Team2/TeamName").GetComponent<Text>().text = "";
			showMatchPanel(true);
			callTacticsPage(match);
			// When the toss panel is already inactive, the click neither restarts event generation
			// nor calls startOfOver.
			if(toss_panel.gameObject.activeSelf)
			{
				toss_panel.DOScale(10.0f, 0.5f);
				toss_panel.GetComponent<CanvasGroup>().DOFade(0.0f, 0.5f).OnComplete(delegate {
					toss_panel.gameObject.SetActive(false);
					hideOrShowPlayArea(1, false);
					startOfOver();
					// The bowler card waits for the chase's first over (PRE_OVER_EVENT).
					updateHeaderAndPlayerCards(match, false);
				});
				// This runs at once, about 0.5 seconds before the fade's OnComplete calls
				// startOfOver and updateHeaderAndPlayerCards.
				match_client_helper.startOrStopGeneratingMatchEvents(true);
			}
		};
		renderTutorial(tutorial_data);
	}

	/// <summary>
	/// The two renderTutorial overloads are chosen by argument type. TutorialData goes to
	/// renderCharacterTutorial and HandPointerData goes to renderHandPointer.
	/// </summary>
	public void renderTutorial(TutorialData tutorial_data)
	{
		tutorial_canvas.GetComponent<TutorialController>().renderCharacterTutorial(tutorial_data);
	}

	public void renderTutorial(HandPointerData tutorial_data)
	{
		tutorial_canvas.GetComponent<TutorialController>().renderHandPointer(tutorial_data);
	}

	/// <summary>
	/// Team1 on the toss intro is the away side, with its upper-cased name truncated by
	/// AppHelper.truncateTeamName with 8 as the limit. Team2 is always the home side and is
	/// labelled "YOU".
	/// </summary>
	void setTeamLogosAndNameBeforeTossStarts()
	{
		toss_panel.Find("Team1Logo/TeamName/Text").GetComponent<Text>().text = AppHelper.truncateTeamName(match_data.match.away_team_name.ToUpper(), 8);
		toss_panel.Find("Team2Logo/TeamName/Text").GetComponent<Text>().text = "YOU";
		toss_panel.Find("Team1Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(match_client_helper.match_data.match.away_team_city);
		toss_panel.Find("Team2Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(match_client_helper.match_data.match.home_team_city);
	}

	/// <summary>
	/// Fills in the toss intro, slides both logos into place, then fades in the choice panel. After
	/// that it shows either the Heads/Tails choice or the opponent panel and wires the coin
	/// buttons.
	/// </summary>
	void coinTossSelection(bool home_team_toss_call = true)
	{
		setTeamLogosAndNameBeforeTossStarts();
		// Both logo moves take 0.3 seconds, so chaining on Team2's move alone is enough for both
		// to arrive.
		toss_panel.Find("Team1Logo").DOMove(toss_panel.Find("Team1LogoFinalPosition").position, 0.3f);
		toss_panel.Find("Team2Logo").DOMove(toss_panel.Find("Team2LogoFinalPosition").position, 0.3f).OnComplete(delegate {
			toss_panel.Find("Choice").GetComponent<CanvasGroup>().DOFade(1.0f, 0.75f).OnComplete(delegate {
				hideOrShowPlayArea(0, false);
				// Only the activated object depends on home_team_toss_call. The Heads and Tails
				// listeners below are wired in both cases.
				if(home_team_toss_call)
				{
					toss_panel.Find("Choice").gameObject.SetActive(true);
				}
				else
				{
					toss_panel.Find("Opponent").gameObject.SetActive(true);
				}
				// RemoveAllListeners clears listeners added at runtime, so calling this method
				// again does not stack duplicate handlers on the same button.
				toss_panel.Find("Choice/Heads").GetComponent<Button>().onClick.RemoveAllListeners();
				toss_panel.Find("Choice/Heads").GetComponent<Button>().onClick.AddListener(delegate {
					// The pressed coin is disabled and the other is hidden. coinSpinAnimation then
					// gets 0 for heads or 1 for tails, with make_toss_happen set to true.
					toss_panel.Find("Choice/Heads").GetComponent<Button>().interactable = false;
					toss_panel.Find("Choice/Tails").gameObject.SetActive(false);
					StartCoroutine(coinSpinAnimation(0, true));
				});
				toss_panel.Find("Choice/Tails").GetComponent<Button>().onClick.RemoveAllListeners();
				toss_panel.Find("Choice/Tails").GetComponent<Button>().onClick.AddListener(delegate {
					toss_panel.Find("Choice/Tails").GetComponent<Button>().interactable = false;
					toss_panel.Find("Choice/Heads").gameObject.SetActive(false);
					StartCoroutine(coinSpinAnimation(1, true));
				});
			});
		});
	}

	/// <summary>
	/// Fills the simulation page team cards. Team1 takes the away logo, name and ability, and Team2
	/// takes the home logo, "YOU" and the home ability, with the numbers turned to text by string
	/// concatenation.
	/// </summary>
	void setTeamLogosForToss()
	{
		toss_panel.Find("SimulationPage/Teams/Team1/LogoBackground/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(match_client_helper.match_data.match.away_team_city);
		toss_panel.Find("SimulationPage/Teams/Team2/LogoBackground/Logo").GetComponent<Image>().sprite = GameManager.instance.getCityLogo(match_client_helper.match_data.match.home_team_city);
		toss_panel.Find("SimulationPage/Teams/Team2/Name").GetComponent<Text>().text = "YOU";
		toss_panel.Find("SimulationPage/Teams/Team1/Name").GetComponent<Text>().text = match_data.match.away_team_name.ToUpper();
		toss_panel.Find("SimulationPage/Teams/Team2/TeamPower/PowerNumber").GetComponent<Text>().text = "" + match_data.match.home_team_ability;
		toss_panel.Find("SimulationPage/Teams/Team1/TeamPower/PowerNumber").GetComponent<Text>().text = "" + match_data.match.away_team_ability;
	}

	/// <summary>
	/// Locks all four Bat/Bowl buttons and hides the match panel. It then slides both team cards to
	/// their original positions over 0.75 seconds and starts the coin spin once Team2 arrives.
	/// </summary>
	void tossAnimationsStepOne(int heads_or_tails, bool make_toss_happen = true)
	{
		toss_panel.Find("Choice/Heads/Bat").GetComponent<Button>().interactable = false;
		toss_panel.Find("Choice/Heads/Bowl").GetComponent<Button>().interactable = false;
		toss_panel.Find("Choice/Tails/Bat").GetComponent<Button>().interactable = false;
		toss_panel.Find("Choice/Tails/Bowl").GetComponent<Button>().interactable = false;
		showMatchPanel(false);
		toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "IT'S TIME FOR THE TOSS";
		setTeamLogosForToss();
		toss_panel.Find("SimulationPage/Teams/Team1").DOMove(toss_panel.Find("SimulationPage/Teams/Team1OriginalPosition").position, 0.75f);
		toss_panel.Find("SimulationPage/Teams/Team2").DOMove(toss_panel.Find("SimulationPage/Teams/Team2OriginalPosition").position, 0.75f).
		OnComplete(delegate
		{
			StartCoroutine(coinSpinAnimation(heads_or_tails, make_toss_happen));
		});
	}

	/// <summary>
	/// Clears both header lines, plays the opponent toss animation and writes which side the user
	/// called. It then picks the Result coin sprite from the call and the toss_winner code.
	/// </summary>
	void battingOrBowlingSelection(int head_or_tails, int toss_winner, bool make_toss_happen = true)
	{
		toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "";
		toss_panel.Find("Choice/Header/Decision").GetComponent<Text>().text = "";
		toss_panel.Find("Opponent").GetComponent<Animator>().Play("TossAnimation");
		// Only the colour of the Heads and Tails images changes here. Their sprites stay in place
		// and are read below for the Result coin.
		toss_panel.Find("Choice/Heads").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
		toss_panel.Find("Choice/Tails").GetComponent<Image>().color = AppHelper.hexToColor("FFFFFF00");
		if(head_or_tails == 0)
		{
			toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "YOU CALLED HEADS";
		}
		else
		{
			toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "YOU CALLED TAILS";
		}
		// Examples of the sprite choice: calling heads (0) with toss_winner 0 or 2 shows the Heads
		// sprite, and calling tails (1) with toss_winner 1 also shows Heads. Calling heads with
		// toss_winner 1 shows Tails. Any pair outside these cases, such as toss_winner 3, leaves
		// the Result sprite unchanged.
		if((head_or_tails == 0 && (toss_winner == 0 || toss_winner == 2)) || (head_or_tails == 1 && toss_winner == 1))
		{
			toss_panel.Find("Result").GetComponent<Image>().sprite = toss_panel.Find("Choice/Heads").GetComponent<Image>().sprite;
		}
		else if((head_or_tails == 0 && toss_winner == 1) || (head_or_tails == 1 && (toss_winner == 0 || toss_winner == 2)))
		{
			toss_panel.Find("Result").GetComponent<Image>().sprite = toss_panel.Find("Choice/Tails").GetComponent<Image>().sprite;
		}
	}

	/// <summary>
	/// coin_side must match a child name under Choice that has Bat and Bowl buttons. When the user
	/// wins, the winner and selection are set only inside the button listeners. When the opponent
	/// wins, they are set at once, and only for ftue_match_step 1, 2 or 3.
	/// </summary>
	void tossWinnerAndSelection(bool user_win_toss, string coin_side)
	{
		string winner = "";
		string selection = "";
		if(user_win_toss)
		{
			tossInstruction();
			toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "YOU WON THE TOSS";
			toss_panel.Find("Choice/Header/Decision").GetComponent<Text>().text = "OR";
			toss_panel.Find("Choice/" + coin_side +"/Bat").gameObject.SetActive(true);
			toss_panel.Find("Choice/" + coin_side +"/Bowl").gameObject.SetActive(true);
			toss_panel.Find("Choice/" + coin_side +"/Bat").GetComponent<Button>().interactable = true;
			toss_panel.Find("Choice/" + coin_side +"/Bowl").GetComponent<Button>().interactable = true;
			// Listeners are cleared before adding, so each toss wires exactly one Bat and one Bowl
			// handler.
			toss_panel.Find("Choice/" + coin_side +"/Bat").GetComponent<Button>().onClick.RemoveAllListeners();
			toss_panel.Find("Choice/" + coin_side +"/Bat").GetComponent<Button>().onClick.AddListener(delegate
			{
				winner = "home";
				selection = "BAT";
				toss_panel.Find("Choice").gameObject.SetActive(false);
				// playerSpriteSwap gets true when the user bats and false when the user bowls. The
				// opponent-bats branch below also passes false.
				playerSpriteSwap(true);
				// Both coroutines are started in the same frame with the same winner and selection
				// values.
				StartCoroutine(gotoMatchClient(winner, selection));
				StartCoroutine(tossResultText(winner, selection));
			});
			toss_panel.Find("Choice/" + coin_side + "/Bowl").GetComponent<Button>().onClick.RemoveAllListeners();
			toss_panel.Find("Choice/" + coin_side + "/Bowl").GetComponent<Button>().onClick.AddListener(delegate
			{
				winner = "home";
				selection = "BOWL";
				toss_panel.Find("Choice").gameObject.SetActive(false);
				playerSpriteSwap(false);
				StartCoroutine(gotoMatchClient(winner, selection));
				StartCoroutine(tossResultText(winner, selection));
			});
		}
		else
		{
			toss_panel.Find("Choice/Header/Text").GetComponent<Text>().text = "OPPONENT WON THE TOSS";
			toss_panel.Find("Choice/" + coin_side + "/Bat").gameObject.SetActive(false);
			toss_panel.Find("Choice/" + coin_side + "/Bowl").gameObject.SetActive(false);
			// For any other ftue_match_step value, winner and selection keep their initial values
			// when the header text and the coroutines use them below.
			if(match_client_helper.ftue_match_step == 1 || match_client_helper.ftue_match_step == 2 || match_client_helper.ftue_match_step == 3)
			{
				winner = "away";
				selection = "BAT";
				playerSpriteSwap(false);
			}
			toss_panel.Find("Choice/Header/Decision").GetComponent<Text>().text = "AND CHOSE TO " + selection;
			StartCoroutine(gotoMatchClient(winner, selection));
	        StartCoroutine(tossResultText(winner, selection));
		}
	}

	/// <summary>
	/// The card named by team_1 gets the bat icon and "BATTING POWER", and the card named by team_2
	/// gets the bowl icon and "BOWLING POWER". The defaults give Team1, the away side, batting;
	/// passing the names in reverse swaps the roles.
	/// </summary>
	void battingOrBowlingIconsAndTeamPower(string team_1 = "Team1", string team_2 = "Team2")
	{
		toss_panel.Find("SimulationPage/Teams/" + team_1 + "/TeamPower/Bat").gameObject.SetActive(true);
		toss_panel.Find("SimulationPage/Teams/" + team_1 + "/TeamPower/Bowl").gameObject.SetActive(false);
		toss_panel.Find("SimulationPage/Teams/" + team_1 + "/TeamPower/Power").GetComponent<Text>().text = "BATTING POWER";
		toss_panel.Find("SimulationPage/Teams/" + team_2 + "/TeamPower/Bat").gameObject.SetActive(false);
		toss_panel.Find("SimulationPage/Teams/" + team_2 + "/TeamPower/Bowl").gameObject.SetActive(true);
		toss_panel.Find("SimulationPage/Teams/" + team_2 + "/TeamPower/Power").GetComponent<Text>().text = "BOWLING POWER";
	}

	/// <summary>
	/// Shows or hides every direct child of this transform except the cards panel and the Tactics,
	/// WarningMessage, Stadium and 2xAnimation objects.
	/// </summary>
	void showMatchPanel(bool show)
	{
		foreach (Transform child in transform)
		{
			// Matching is by name, so any child that shares cards_panel's name is also left
			// untouched.
			if(cards_panel.name != child.name && child.name != "Tactics" &&  child.name != "WarningMessage" &&  child.name != "Stadium" && child.name != "2xAnimation")
			{
				child.gameObject.SetActive(show);
			}
		}
	}
}
