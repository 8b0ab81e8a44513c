/*
 * Drives a cricket tactics overlay. When the home side bats, it shows the two batsmen at the
 * crease with an aggression slider for each and the players still to bat, and any two of those can
 * be swapped in the batting order. Otherwise it shows the current bowler and up to four other
 * bowlers. renderTacticsPanel is the entry point and is called again for each showing: it rebuilds
 * cards and listeners, and it remembers across calls which batsmen fill the two slots, so a later
 * call only refills a slot whose batsman has left the crease. Moving a slider refreshes bars from
 * LocalMatchEngine probabilities and writes an aggression level into the batting records held by
 * MatchClient. The Okay button fades the panel out, restores the time scale and restarts match
 * event generation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class TacticsPageController : MonoBehaviour
{
	/// <summary>
	/// Source of the live Match, read through its MatchClient component by the swap, stats and
	/// aggression code.
	/// </summary>
	public Transform match_client;
	/// <summary>
	/// Holds the MatchUIController that the Okay button and the end of the fade call back into.
	/// </summary>
	public Transform match_panel;
	/// <summary>
	/// Sampled with inputs from 0 to 1 by fadeOut, so its time axis should span that range.
	/// </summary>
	public AnimationCurve fadeout_curve;
	/// <summary>
	/// Strike-farming switch state. The buttons on both batsman panels flip this one flag.
	/// </summary>
	public bool isOn = false;
	/// <summary>
	/// First batsman picked for a swap. The empty string means nothing is picked yet, and
	/// saveAndSwapPlayerID relies on that.
	/// </summary>
	string p1_id = "";
	/// <summary>
	/// Second pick; filling it triggers the swap right away.
	/// </summary>
	string p2_id = "";
	/// <summary>
	/// Set by checkIfBatsmanAreOut: true when it has just cleared a slot, false when both shown
	/// batsmen are still in.
	/// </summary>
	bool to_be_checked = true;
	/// <summary>
	/// Last value reported by either player slider. Both sliders share it, so the arrow direction
	/// compares against whichever slider moved last.
	/// </summary>
	float current_slider_val;
	/// <summary>
	/// True while slot 1 holds a batsman still at the crease. renderCurrentBatsman fills slots
	/// whose flag is false.
	/// </summary>
	bool batsman_position_1 = false;
	/// <summary>
	/// Same as batsman_position_1, for slot 2.
	/// </summary>
	bool batsman_position_2 = false;
	/// <summary>
	/// Player shown in slot 1. It is kept between calls so the slot keeps the same batsman while he
	/// stays in.
	/// </summary>
	PlayerData batsman1;
	/// <summary>
	/// Player shown in slot 2, kept between calls like batsman1.
	/// </summary>
	PlayerData batsman2;
	public int previous_ball = 0;

	void Start()
	{
	}

	/// <summary>
	/// Rebuilds the whole panel for the current state of the match and wires every button and
	/// slider. It should be called each time the panel is opened.
	/// </summary>
	public void renderTacticsPanel(Match match)
	{
		// Saved so the Okay handler can restore it. Forcing 1 makes the fade and the overlay
		// timers, which run on scaled time, play at normal speed while the panel is up.
		float def_time_scale = Time.timeScale;
		if (Time.timeScale != 1.0f)
			Time.timeScale = 1.0f;

		// Both slots start hidden. Each branch below turns on only the slots it fills.
		transform.Find("Players/Batsman1").gameObject.SetActive(false);
		transform.Find("Players/Batsman2").gameObject.SetActive(false);
        // Every wiring step here removes the old listeners first. The panel is rendered again and
        // again, and without this each click would run one more handler per earlier render.
        transform.Find("Header/OkayButton").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Header/OkayButton").GetComponent<Button>().onClick.AddListener(() => {
			
		    // The fade is started before the time scale is restored, so every frame of the fade
		    // after its first runs under the restored scale.
		    StartCoroutine(fadeOut());
		    Time.timeScale = def_time_scale;
			match_panel.GetComponent<MatchUIController>().startOfOver(false);
			match_panel.GetComponent<MatchUIController>().setOverBalls();

			match_client.GetComponent<MatchClient>().startOrStopGeneratingMatchEvents(true);
		});

		// The home team batting selects the batsman layout. In every other case the Batsman1 slot
		// is reused to show the bowler currently bowling.
		if (match.getCurrentInnings().batting_team_id == match.home_team_id)
		{
			renderCurrentBatsman(match);
			switchToBatsman();
		}
		else
		{
			switchToBowler();

			PlayerData bowler = match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id);
			// The test upper-cases the type, so "local" and "Local" also pick the local card. Any
			// other type gets the star card.
			if (bowler.type.ToUpper() == "LOCAL")
			{
				transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(false);
				transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(true);

				transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(bowler, true, false, true, false);
			}
			else
			{
				transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(false);
				transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(true);

				transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(bowler, true, false, true, false);
			}

			// Passing false fills the slot with bowling stats and leaves the confidence and
			// settling widgets alone. nextBowler hides those widgets next.
			playerStats(bowler, false, transform.Find("Players/Batsman1/PlayerAttribPanel/PlayerStats/StatsBox"), transform.Find("Players/Batsman1/PlayerAggPanel"));
			nextBowler(match);

			transform.Find("Players/Batsman1").gameObject.SetActive(true);
			transform.Find("Players/Batsman2").gameObject.SetActive(false);
		}

		// Both strike-farming buttons call the same toggle, so both drive the single isOn flag.
		transform.Find("Players/Batsman1/PlayerAggPanel/SFToggle/Background/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Players/Batsman1/PlayerAggPanel/SFToggle/Background/Button").GetComponent<Button>().onClick.AddListener(() => {
			strikeFarmingToggle();
		});

		transform.Find("Players/Batsman2/PlayerAggPanel/SFToggle/Background/Button").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Players/Batsman2/PlayerAggPanel/SFToggle/Background/Button").GetComponent<Button>().onClick.AddListener(() => {
			strikeFarmingToggle();
		});

		transform.Find("Header/PressurePanel/Slider").GetComponent<Slider>().onValueChanged.RemoveAllListeners();
		// The handler ignores val and reads the slider by path, which gives the same number.
		transform.Find("Header/PressurePanel/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate(float val)
		{
			pressurePanelSlider(GetComponent<TacticsPageController>().transform.Find("Header/PressurePanel/Slider").GetComponent<Slider>().value);
		});

		transform.Find("Players/Batsman1/PlayerAggPanel/Slider").GetComponent<Slider>().onValueChanged.RemoveAllListeners();
		// The match captured here belongs to this render. The next render replaces the listener,
		// so a slider always works on the latest match passed in.
		transform.Find("Players/Batsman1/PlayerAggPanel/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate(float val)
		{
			handlePlayerPanelSlider(match, GetComponent<TacticsPageController>().transform.Find("Players/Batsman1/PlayerAggPanel/Slider").GetComponent<Slider>().value, GetComponent<TacticsPageController>().transform.Find("Players/Batsman1/PlayerAggPanel/Slider/Handle Slide Area/Handle"), 1);
		});

		transform.Find("Players/Batsman2/PlayerAggPanel/Slider").GetComponent<Slider>().onValueChanged.RemoveAllListeners();
		transform.Find("Players/Batsman2/PlayerAggPanel/Slider").GetComponent<Slider>().onValueChanged.AddListener(delegate(float val)
		{
			handlePlayerPanelSlider(match, GetComponent<TacticsPageController>().transform.Find("Players/Batsman2/PlayerAggPanel/Slider").GetComponent<Slider>().value, GetComponent<TacticsPageController>().transform.Find("Players/Batsman2/PlayerAggPanel/Slider/Handle Slide Area/Handle"), 2);
		});
	}

	/// <summary>
	/// Keeps the two batsman slots stable across calls. The first call fills both, and later calls
	/// only replace a batsman who is no longer at the crease. The branches depend on the two
	/// position flags. Both false: slot 1 gets the on-strike batsman and slot 2 the off-strike one.
	/// One false: the empty slot gets whichever role the surviving batsman does not hold. Both
	/// true: look for a dismissal and refill.
	/// </summary>
	void renderCurrentBatsman(Match match)
	{
		if (!batsman_position_1 && !batsman_position_2)
		{
			MatchBattingRecord onStrikeMBR = match.getOnstrikeBatsmanBattingRecord();
			MatchBattingRecord offStrikeMBR = match.getOffstrikeBatsmanBattingRecord();

			// Both player lookups come before playerStats, because playerStats reads the records
			// by matching these players' ids.
			batsman1 = match.returnPlayerByID(onStrikeMBR.player_id);
			batsman2 = match.returnPlayerByID(offStrikeMBR.player_id);

			playerStats(batsman1, true, transform.Find("Players/Batsman1/PlayerAttribPanel/PlayerStats/StatsBox"), transform.Find("Players/Batsman1/PlayerAggPanel"));
			playerStats(batsman2, true, transform.Find("Players/Batsman2/PlayerAttribPanel/PlayerStats/StatsBox"), transform.Find("Players/Batsman2/PlayerAggPanel"));

			if (batsman1.type.ToUpper() == "LOCAL")
			{
				transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(false);
				transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(true);

				transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman1, true, false, true, true);
			}
			else
			{
				transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(false);
				transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(true);

				transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman1, true, false, true, true);

			}

			if (batsman2.type.ToUpper() == "LOCAL")
			{
				transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(false);
				transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(true);

				transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman2, true, false, true, true);
			}
			else
			{
				transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(false);
				transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(true);

				transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman2, true, false, true, true);

			}
			nextBatsmen(match);

			batsman_position_1 = true;
			batsman_position_2 = true;

			transform.Find("Players/Batsman1").gameObject.SetActive(true);
			transform.Find("Players/Batsman2").gameObject.SetActive(true);

		}

		else if (!batsman_position_1 && batsman_position_2)
		{
			// The new batsman's role follows from the survivor's role: off strike if batsman2 is
			// on strike, otherwise on strike.
			if (batsman2.id == match.getOnstrikeBatsmanBattingRecord().player_id)
			{
				batsman1 = match.returnPlayerByID(match.getOffstrikeBatsmanBattingRecord().player_id);
				playerStats(batsman1, true, transform.Find("Players/Batsman1/PlayerAttribPanel/PlayerStats/StatsBox"), transform.Find("Players/Batsman1/PlayerAggPanel"));

				if (batsman1.type.ToUpper() == "LOCAL")
				{
					transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman1, true, false, true, true);
				}
				else
				{
					transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman1, true, false, true, true);
				}
				nextBatsmen(match);

				batsman_position_1 = true;
			}
			else
			{
				batsman1 = match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id);
				playerStats(batsman1, true, transform.Find("Players/Batsman1/PlayerAttribPanel/PlayerStats/StatsBox"), transform.Find("Players/Batsman1/PlayerAggPanel"));

				if (batsman1.type.ToUpper() == "LOCAL")
				{
					transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman1, true, false, true, true);
				}
				else
				{
					transform.Find("Players/Batsman1/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman1/PlayerAttribPanel/StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman1, true, false, true, true);
				}
				nextBatsmen(match);

				batsman_position_1 = true;
			}
		}
		else if (batsman_position_1 && !batsman_position_2)
		{
			if (batsman1.id == match.getOnstrikeBatsmanBattingRecord().player_id)
			{
				batsman2 = match.returnPlayerByID(match.getOffstrikeBatsmanBattingRecord().player_id);
				playerStats(batsman2, true, transform.Find("Players/Batsman2/PlayerAttribPanel/PlayerStats/StatsBox"), transform.Find("Players/Batsman2/PlayerAggPanel"));

				if (batsman2.type.ToUpper() == "LOCAL")
				{
					transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman2, true, false, true, true);
				}
				else
				{
					transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman2, true, false, true, true);
				}
				nextBatsmen(match);

				batsman_position_2 = true;
			}
			else
			{
				batsman2 = match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id);
				playerStats(batsman2, true, transform.Find("Players/Batsman2/PlayerAttribPanel/PlayerStats/StatsBox"), transform.Find("Players/Batsman2/PlayerAggPanel"));

				if (batsman2.type.ToUpper() == "LOCAL")
				{
					transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman2, true, false, true, true);
				}
				else
				{
					transform.Find("Players/Batsman2/PlayerAttribPanel/LocalPlayerCard").gameObject.SetActive(false);
					transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").gameObject.SetActive(true);

					transform.Find("Players/Batsman2/PlayerAttribPanel/StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(batsman2, true, false, true, true);
				}
				nextBatsmen(match);

				batsman_position_2 = true;
			}
		}
		else if (batsman_position_1 && batsman_position_2)
		{
			checkIfBatsmanAreOut(match);

			// Reached only when checkIfBatsmanAreOut has just cleared a flag. When neither batsman
			// is out, to_be_checked goes false and the recursion stops.
			if (!batsman_position_1 || !batsman_position_2)
			{
				if (to_be_checked)
				{
					renderCurrentBatsman(match);
					// The second call checks the other slot again, in case both were dismissed.
					renderCurrentBatsman(match);
				}
			}
		}

		// Reached on every path, so the batsman view always ends with both slots visible.
		transform.Find("Players/Batsman1").gameObject.SetActive(true);
		transform.Find("Players/Batsman2").gameObject.SetActive(true);
	}

	/// <summary>
	/// Treats a shown batsman as out when his id matches neither the current on-strike nor the
	/// off-strike record. The else-if clears at most one slot per call, and slot 1 is checked
	/// first.
	/// </summary>
	void checkIfBatsmanAreOut(Match match)
	{
		MatchBattingRecord onStrikeMBR = match.getOnstrikeBatsmanBattingRecord();
		MatchBattingRecord offStrikeMBR = match.getOffstrikeBatsmanBattingRecord();

		if (batsman1.id != onStrikeMBR.player_id && batsman1.id != offStrikeMBR.player_id)
		{
			// The slider goes back to the middle for the incoming batsman. Setting value raises
			// onValueChanged when the value changes, so any listener already attached runs with
			// 0.5, which falls in the NORMAL band.
			transform.Find("Players/Batsman1/PlayerAggPanel/Slider").GetComponent<Slider>().value = 0.5f;
			batsman_position_1 = false;
			to_be_checked = true;
		}
		else if (batsman2.id != onStrikeMBR.player_id && batsman2.id != offStrikeMBR.player_id)
		{
			transform.Find("Players/Batsman2/PlayerAggPanel/Slider").GetComponent<Slider>().value = 0.5f;
			batsman_position_2 = false;
			to_be_checked = true;
		}
		else
		{
			to_be_checked = false;
		}
	}

	/// <summary>
	/// Switches the panel to batting mode and lists every yet-to-bat player as a clickable card.
	/// Clicking two cards swaps those players through saveAndSwapPlayerID.
	/// </summary>
	void nextBatsmen(Match match)
	{



		transform.Find("NextPlayers/Heading").GetComponent<Text>().text = "TO BAT";
		// These batting-only widgets are shown again here because nextBowler hides them.
		transform.Find("Header/PressurePanel").gameObject.SetActive(true);
		transform.Find("Players/Batsman1/PlayerAggPanel/ConfCircle").gameObject.SetActive(true);
		transform.Find("Players/Batsman1/PlayerAggPanel/ConfText").gameObject.SetActive(true);
		transform.Find("Players/Batsman1/PlayerAggPanel/SettleCircle").gameObject.SetActive(true);
		transform.Find("Players/Batsman1/PlayerAggPanel/SettleText").gameObject.SetActive(true);
		transform.Find("Players/Batsman1/PlayerAggPanel/SFToggle").gameObject.SetActive(true);
		transform.Find("Players/Batsman1/PlayerAggPanel/SFText").gameObject.SetActive(true);

		Transform next_player_card = transform.Find("NextPlayers/Container/Scroll View/Viewport/Content");

		//deactivte
		foreach (Transform child in next_player_card)
		{
			child.gameObject.SetActive(false);
		}

		List<MatchBattingRecord> batting_score_card = match.getCurrentInnings().batting_score_card;
		// i counts the cards shown so far, and one index is shared by both card kinds. Star,
		// local, star in scorecard order gives StarPlayerCard1, LocalPlayerCard2, StarPlayerCard3.
		// The content must contain a card of each kind for every index reached.
		int i = 1;
		foreach (MatchBattingRecord next_player in batting_score_card)
		{
			if (next_player.yet_to_bat)
			{
				// Only a type of exactly "STAR" after upper-casing gets a star card. Every other
				// type, not just "LOCAL", gets a local card.
				if (match.returnPlayerByID(next_player.player_id).type.ToUpper() == "STAR")
				{
					next_player_card.Find("StarPlayerCard" + i).GetComponent<StarPlayerCardController>().renderStarPlayer(match.returnPlayerByID(next_player.player_id), true, false, true, true);
					next_player_card.Find("StarPlayerCard" + i).Find("SelectedForSwap").gameObject.SetActive(false);

					next_player_card.Find("StarPlayerCard" + i).GetComponent<Button>().onClick.RemoveAllListeners();
					// Each loop pass gets its own next_player variable, so each button passes the
					// id of its own player.
					next_player_card.Find("StarPlayerCard" + i).GetComponent<Button>().onClick.AddListener(() => {
					saveAndSwapPlayerID(next_player.player_id);
					});
					next_player_card.Find("StarPlayerCard" + i).gameObject.SetActive(true);
					i++;
				}
				else
				{
					next_player_card.Find("LocalPlayerCard" + i).GetComponent<StarPlayerCardController>().renderStarPlayer(match.returnPlayerByID(next_player.player_id), true, false, true, true);
					next_player_card.Find("LocalPlayerCard" + i).Find("SelectedForSwap").gameObject.SetActive(false);

					next_player_card.Find("LocalPlayerCard" + i).GetComponent<Button>().onClick.RemoveAllListeners();
					next_player_card.Find("LocalPlayerCard" + i).GetComponent<Button>().onClick.AddListener(() => {
						saveAndSwapPlayerID(next_player.player_id);
					});
					next_player_card.Find("LocalPlayerCard" + i).gameObject.SetActive(true);
					i++;
				}
			}
		}
	}

	/// <summary>
	/// Switches the panel to bowling mode and lists up to four bowlers who are not bowling now.
	/// These cards get no click handler, so no swap is offered.
	/// </summary>
	void nextBowler(Match match)
	{
		transform.Find("NextPlayers/Heading").GetComponent<Text>().text = "TO BOWL";
		transform.Find("Header/PressurePanel").gameObject.SetActive(false);
		transform.Find("Players/Batsman1/PlayerAggPanel/SettleCircle").gameObject.SetActive(false);
		transform.Find("Players/Batsman1/PlayerAggPanel/ConfCircle").gameObject.SetActive(false);
		transform.Find("Players/Batsman1/PlayerAggPanel/ConfText").gameObject.SetActive(false);
		transform.Find("Players/Batsman1/PlayerAggPanel/SettleText").gameObject.SetActive(false);
		transform.Find("Players/Batsman1/PlayerAggPanel/SFToggle").gameObject.SetActive(false);
		transform.Find("Players/Batsman1/PlayerAggPanel/SFText").gameObject.SetActive(false);

		Transform next_player_card = transform.Find("NextPlayers/Container/Scroll View/Viewport/Content");

		//deactivte
		foreach (Transform child in next_player_card)
		{
			child.gameObject.SetActive(false);
		}

		List<MatchBowlingRecord> bowling_score_card = match.getCurrentInnings().bowling_score_card;
		int i = 1;
		foreach (MatchBowlingRecord next_player in bowling_score_card)
		{
			if (!next_player.currently_bowling)
			{
				// The check comes before a card is filled, so at most four cards, indices 1 to 4,
				// are used.
				if (i == 5) break;
                    if (match.returnPlayerByID(next_player.player_id).type.ToUpper() == "STAR")
                    {
                        next_player_card.Find("StarPlayerCard" + i).GetComponent<StarPlayerCardController>().renderStarPlayer(match.returnPlayerByID(next_player.player_id), true, false, true, false);
					    next_player_card.Find("StarPlayerCard" + i).gameObject.SetActive(true);
					    i++;
                    }
                    else
                    {
						next_player_card.Find("LocalPlayerCard" + i).GetComponent<StarPlayerCardController>().renderStarPlayer(match.returnPlayerByID(next_player.player_id), true, false, true, false);
					    next_player_card.Find("LocalPlayerCard" + i).gameObject.SetActive(true);
					    i++;
                    }
			}
		}
	}

	/// <summary>
	/// Two clicks make a swap. The first stores an id, and the second stores another and swaps at
	/// once. Clicking the same card twice passes the same id twice, and swapBatsmen then rewrites
	/// that record with its own values.
	/// </summary>
	void saveAndSwapPlayerID(string id)
	{
		if (p1_id == "")
		{
			p1_id = id;
		}
		else
		{
			p2_id = id;
			swapBatsmen(p1_id, p2_id);
		}
	}

	/// <summary>
	/// Swaps two players' places in the batting scorecard. It exchanges the five identity fields of
	/// their two records and leaves every other field of each record in place. Example: if A's
	/// record comes before B's, afterwards that first record holds B's id, name, ability, style and
	/// position number, and the later record holds A's.
	/// </summary>
	void swapBatsmen(string p1, string p2)
	{
		bool p1Done = false;
		bool p2Done = false;

		// The first pass saves both players' details before anything is overwritten, because the
		// second pass destroys the originals as it writes.
		string[] p1_details = new string[5];
		string[] p2_details = new string[5];

		foreach (MatchBattingRecord card in match_client.GetComponent<MatchClient>().match_data.match.getCurrentInnings().batting_score_card)
		{
			if (p1 == card.player_id)
			{
				p1_details[0] = card.player_id;
				p1_details[1] = card.player_name;
				// Numbers are kept as text in the arrays and read back with int.Parse below.
				p1_details[2] = card.ability.ToString();
				p1_details[3] = card.batting_style_full_name;
				p1_details[4] = card.batting_position.ToString();
			}

			if (p2 == card.player_id)
			{
				p2_details[0] = card.player_id;
				p2_details[1] = card.player_name;
				p2_details[2] = card.ability.ToString();
				p2_details[3] = card.batting_style_full_name;
				p2_details[4] = card.batting_position.ToString();
			}
		}

		foreach (MatchBattingRecord card in match_client.GetComponent<MatchClient>().match_data.match.getCurrentInnings().batting_score_card)
		{
			// Once a record has been rewritten it carries p2's id. swapped stops that same record
			// from also matching p2 in this pass and being turned back into p1.
			bool swapped = false;
			// The Done flags ensure each side is written once, even though the record rewritten
			// first now also carries the other player's id.
			if (p1 == card.player_id && !p1Done)
			{
				card.player_id = p2_details[0];
				card.player_name = p2_details[1];
				card.ability = int.Parse(p2_details[2]);
				card.batting_style_full_name = p2_details[3];
				card.batting_position = int.Parse(p2_details[4]);
				p1Done = true;
				swapped = true;
			}

			if (p2 == card.player_id && !p2Done && !swapped)
			{
				card.player_id = p1_details[0];
				card.player_name = p1_details[1];
				card.ability = int.Parse(p1_details[2]);
				card.batting_style_full_name = p1_details[3];
				card.batting_position = int.Parse(p1_details[4]);
				p2Done = true;
			}
		}

		// Clearing both ids starts a fresh two-click selection.
		p1_id = "";
		p2_id = "";

		// The card list is rebuilt so the new order shows at once.
		nextBatsmen(match_client.GetComponent<MatchClient>().match_data.match);

	}

	/// <summary>
	/// Over 0.3 s of scaled time the canvas alpha follows fadeout_curve sampled on 0 to 1. For
	/// example, at 0.15 s it takes the curve's value at 0.5. The panel is then forced to alpha 0
	/// and deactivated, whatever the curve's last value was, and set back to alpha 1 for its next
	/// opening.
	/// </summary>
	IEnumerator fadeOut()
	{
		CanvasGroup mCanvasGroup = transform.GetComponent<CanvasGroup>();
		// The alpha is zeroed before the loop. The first frame then sets it from the curve.
		mCanvasGroup.alpha = 0f;

		float anim_time = 0.3f;
		float timer = 0f;
		float alpha = 1f;

		while (timer < anim_time)
		{
			timer += Time.deltaTime;
			alpha = fadeout_curve.Evaluate(timer / anim_time);
			mCanvasGroup.alpha = alpha;
			yield return null;
		}

		mCanvasGroup.alpha = 0f;
		// Deactivating this GameObject stops the coroutines running on this component, including
		// any attackStance or ConfSettle still waiting. The rest of this method still runs,
		// because nothing yields after it.
		this.transform.gameObject.SetActive(false);
		mCanvasGroup.alpha = 1f;
		match_panel.GetComponent<MatchUIController>().hideOrShowPlayArea(1, false);

		match_panel.Find("Scores/Target").gameObject.SetActive(true);
	}

	/// <summary>
	/// Flips isOn and moves only Batsman1's knob to the matching end over 0.5 s with DOTween. A
	/// click on Batsman2's button also moves Batsman1's knob.
	/// </summary>
	void strikeFarmingToggle()
	{

		isOn = !isOn;

		Transform positionOn = transform.Find("Players/Batsman1/PlayerAggPanel/SFToggle/OnPosition").GetComponent<Transform>();
		Transform positionOff = transform.Find("Players/Batsman1/PlayerAggPanel/SFToggle/OffPosition").GetComponent<Transform>();
		Transform Knob = transform.Find("Players/Batsman1/PlayerAggPanel/SFToggle/Checkmark").GetComponent<Transform>();

		if (isOn)
		{
			// The move is to the marker's world position, so the knob lines up with the OnPosition
			// and OffPosition markers wherever the layout puts them.
			Knob.DOMove(positionOn.position, 0.5f, false);
		}
		else
		{
			Knob.DOMove(positionOff.position, 0.5f, false);
		}
	}

	/// <summary>
	/// Turns the pressure slider into a needle angle through returnRotationValue.
	/// </summary>
	void pressurePanelSlider(float val)
	{
		changeSemiCircleValue(transform.Find("Header/PressurePanel/MeterArrow"), val);
	}

	/// <summary>
	/// Handles a move of player slider i, 1 or 2. It sets the arrow colour and direction, shows the
	/// stance band and pushes aggression into the match. When the home side bats it also writes the
	/// level into one batsman's record, and in every case it refills the boundary and wicket bars
	/// from LocalMatchEngine.
	/// </summary>
	void handlePlayerPanelSlider(Match match, float val, Transform slide, int i = 0)
	{
		LocalMatchEngine localMatchEngine = new LocalMatchEngine();

		//Change colours and change arrow position
		if (current_slider_val < val)
		{
			slide.Find("Arrow").GetComponent<Image>().color = AppHelper.hexToColor("FF0000FF");
			slide.Find("Arrow2").GetComponent<Image>().color = AppHelper.hexToColor("FF0000FF");
			slide.Find("Arrow").GetComponent<RectTransform>().localScale = new Vector2(1, 1);
			slide.Find("Arrow2").GetComponent<RectTransform>().localScale = new Vector2(1, 1);
		}
		else
		{
			slide.Find("Arrow").GetComponent<Image>().color = AppHelper.hexToColor("116B11FF");
			slide.Find("Arrow2").GetComponent<Image>().color = AppHelper.hexToColor("116B11FF");
			slide.Find("Arrow").GetComponent<RectTransform>().localScale = new Vector2(-1, 1);
			slide.Find("Arrow2").GetComponent<RectTransform>().localScale = new Vector2(-1, 1);
		}

		current_slider_val = val;

		// Provisional fills. With val 0.5, slot 1 gets a boundary bar of 0.45 × 0.5 + 0.45 = 0.675
		// and a wicket bar of 0.425. Each branch below overwrites both with engine probabilities.
		transform.Find("Players/Batsman" + i + "/PlayerAggPanel/BoundaryBar/Fill").GetComponent<Image>().fillAmount = (i == 1) ? 0.45f * val + 0.45f : 0.75f * val + 0.20f;
		transform.Find("Players/Batsman" + i + "/PlayerAggPanel/WicketBar/Fill").GetComponent<Image>().fillAmount = (i == 1) ? 0.25f * val + 0.30f : 0.30f * val + 0.45f;

		float agLevel = 1.0f;

		//Text updates
		if (val > 0.8)
		{
			slide.parent.parent.Find("Fill Area/Fill").GetComponent<Image>().color = AppHelper.hexToColor("FF00008D");
			agLevel = 1.85f;
			StartCoroutine(attackStance("ULTRA AGGRESSIVE", AppHelper.hexToColor("FF00008D")));
		}
		else if (val > 0.6)
		{
			slide.parent.parent.Find("Fill Area/Fill").GetComponent<Image>().color = AppHelper.hexToColor("FF80008D");
			agLevel = 1.4f;
			StartCoroutine(attackStance("AGGRESSIVE", AppHelper.hexToColor("FF80008D")));
		}
		else if (val > 0.4)
		{
			slide.parent.parent.Find("Fill Area/Fill").GetComponent<Image>().color = AppHelper.hexToColor("FFFF008D");
			agLevel = 1.0f;
			StartCoroutine(attackStance("NORMAL", AppHelper.hexToColor("FFFF008D")));
		}
		else if (val > 0.2)
		{
			slide.parent.parent.Find("Fill Area/Fill").GetComponent<Image>().color = AppHelper.hexToColor("80FF008D");
			agLevel = 0.85f;
			StartCoroutine(attackStance("DEFENSIVE", AppHelper.hexToColor("80FF008D")));
		}
		else
		{
			slide.parent.parent.Find("Fill Area/Fill").GetComponent<Image>().color = AppHelper.hexToColor("00FF008D");
			agLevel = 0.4f;
			StartCoroutine(attackStance("ULTRA DEFENSIVE", AppHelper.hexToColor("00FF008D")));
		}

		// When the home side bats, val goes in the fourth argument of matchDataForTossAndCards and
		// the third is fixed at 0.5. When the away side bats, the two are reversed.
		if (match.getCurrentInnings().batting_team_id == match.home_team_id && i == 1)
		{
			match_client.GetComponent<MatchClient>().matchDataForTossAndCards("", "", 0.50f, val, null, false);

			// Both bars use the on-strike batsman and the current bowler, whichever slider moved.
			// Dividing by 10000 maps the engine's result onto fillAmount's 0 to 1 range, so 2500
			// fills a quarter of the bar.
			transform.Find("Players/Batsman" + i + "/PlayerAggPanel/BoundaryBar/Fill").GetComponent<Image>().fillAmount =
			localMatchEngine.getBoundariesProbability(match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id), match.getOnstrikeBatsmanBattingRecord(),
			match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id), match.getCurrentlyBowlingPlayersMatchBowlingRecords(),
			match.getCurrentInnings().number == 1, match.getCurrentInnings().total_balls, 0, getCurrentRunRate(match), getRequiredRunRate(match), val) / 10000f;

			transform.Find("Players/Batsman" + i + "/PlayerAggPanel/WicketBar/Fill").GetComponent<Image>().fillAmount =
			localMatchEngine.getWicketProbability(match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id), match.getOnstrikeBatsmanBattingRecord(),
			match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id), match.getCurrentlyBowlingPlayersMatchBowlingRecords(),
			match.getCurrentInnings().number == 1, match.getCurrentInnings().total_balls, 0, getCurrentRunRate(match), getRequiredRunRate(match), val) / 10000f;

			// The shown name on the star card (as the card writes it), or an inactive star card,
			// decides which record receives the aggression level. A match or an inactive star card
			// writes batsman1's record, and anything else writes batsman2's.
			if (!transform.Find("Players/Batsman" + i + "/PlayerAttribPanel/StarPlayerCard").gameObject.activeSelf || AppHelper.truncatePlayerName(batsman1.name, 12).ToUpper() == transform.Find("Players/Batsman" + i + "/PlayerAttribPanel/StarPlayerCard/Name").GetComponent<Text>().text)
			{
				// The level goes to every currently batting record whose id matches batsman1.
				foreach (MatchBattingRecord card in match_client.GetComponent<MatchClient>().match_data.match.getCurrentlyBattingPlayersMatchBattingRecords())
				{
					if (card.player_id == batsman1.id)
					{
						card.aggression_level = agLevel;
					}
				}
			}
			else
			{
				foreach (MatchBattingRecord card in match_client.GetComponent<MatchClient>().match_data.match.getCurrentlyBattingPlayersMatchBattingRecords())
				{
					if (card.player_id == batsman2.id)
					{
						card.aggression_level = agLevel;
					}
				}
			}
		}
		else if (match.getCurrentInnings().batting_team_id == match.home_team_id && i == 2)
		{

			// Slot 2 follows the same steps as slot 1. Only the test that picks the record
			// differs.
			match_client.GetComponent<MatchClient>().matchDataForTossAndCards("", "", 0.5f, val, null, false);
			transform.Find("Players/Batsman" + i + "/PlayerAggPanel/BoundaryBar/Fill").GetComponent<Image>().fillAmount =
			localMatchEngine.getBoundariesProbability(match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id), match.getOnstrikeBatsmanBattingRecord(),
			match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id), match.getCurrentlyBowlingPlayersMatchBowlingRecords(),
			match.getCurrentInnings().number == 1, match.getCurrentInnings().total_balls, 0, getCurrentRunRate(match), getRequiredRunRate(match), val) / 10000f;

			transform.Find("Players/Batsman" + i + "/PlayerAggPanel/WicketBar/Fill").GetComponent<Image>().fillAmount =
			localMatchEngine.getWicketProbability(match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id), match.getOnstrikeBatsmanBattingRecord(),
			match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id), match.getCurrentlyBowlingPlayersMatchBowlingRecords(),
			match.getCurrentInnings().number == 1, match.getCurrentInnings().total_balls, 0, getCurrentRunRate(match), getRequiredRunRate(match), val) / 10000f;

			// The test compares batsman1's full name, not truncated or upper-cased, with the name
			// on slot 2's star card. If they are equal the level goes to batsman1's record,
			// otherwise to batsman2's.
			if (batsman1.name == transform.Find("Players/Batsman" + i + "/PlayerAttribPanel/StarPlayerCard/Name").GetComponent<Text>().text)
			{
				foreach (MatchBattingRecord card in match_client.GetComponent<MatchClient>().match_data.match.getCurrentlyBattingPlayersMatchBattingRecords())
				{
					if (card.player_id == batsman1.id)
					{
						card.aggression_level = agLevel;
					}
				}
			}
			else
			{
				foreach (MatchBattingRecord card in match_client.GetComponent<MatchClient>().match_data.match.getCurrentlyBattingPlayersMatchBattingRecords())
				{
					if (card.player_id == batsman2.id)
					{
						card.aggression_level = agLevel;
					}
				}
			}

		}
		else if (match.getCurrentInnings().batting_team_id != match.home_team_id)
		{
			match_client.GetComponent<MatchClient>().matchDataForTossAndCards("", "", val, 0.5f, null, false);

			transform.Find("Players/Batsman" + i + "/PlayerAggPanel/BoundaryBar/Fill").GetComponent<Image>().fillAmount =
			localMatchEngine.getBoundariesProbability(match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id), match.getOnstrikeBatsmanBattingRecord(),
			match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id), match.getCurrentlyBowlingPlayersMatchBowlingRecords(),
			match.getCurrentInnings().number == 1, match.getCurrentInnings().total_balls, 0, getCurrentRunRate(match), getRequiredRunRate(match), val) / 10000f;

			transform.Find("Players/Batsman" + i + "/PlayerAggPanel/WicketBar/Fill").GetComponent<Image>().fillAmount =
			localMatchEngine.getWicketProbability(match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id), match.getOnstrikeBatsmanBattingRecord(),
			match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id), match.getCurrentlyBowlingPlayersMatchBowlingRecords(),
			match.getCurrentInnings().number == 1, match.getCurrentInnings().total_balls, 0, getCurrentRunRate(match), getRequiredRunRate(match), val) / 10000f;
		}
	}

	/// <summary>
	/// Shows the stance label in the band colour for one second of scaled time, then hides it. Each
	/// slider move starts its own copy.
	/// </summary>
	IEnumerator attackStance(string text, Color panelColor)
	{
		transform.Find("Attack/Text").GetComponent<Text>().text = text;
		transform.Find("Attack").GetComponent<Image>().color = panelColor;
		transform.Find("Attack").gameObject.SetActive(true);
		yield return new WaitForSeconds(1.0f);
		transform.Find("Attack").gameObject.SetActive(false);
	}

	/// <summary>
	/// Same pattern as attackStance, for the confidence and settling hints, held for two seconds.
	/// </summary>
	IEnumerator ConfSettle(string text, Color panelColor)
	{
		transform.Find("ConfSettle/Text").GetComponent<Text>().text = text;
		transform.Find("ConfSettle").GetComponent<Image>().color = panelColor;
		transform.Find("ConfSettle").gameObject.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		transform.Find("ConfSettle").gameObject.SetActive(false);
	}

	void changeCircleAndBarValue(Image img, float val)
	{
		img.fillAmount = val;
	}

	/// <summary>
	/// Rotates the meter needle about z. Positive angles turn it counter-clockwise in Unity UI.
	/// </summary>
	void changeSemiCircleValue(Transform pointer, float rotation_value)
	{
		pointer.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, returnRotationValue(rotation_value));

	}

	/// <summary>
	/// Maps a 0 to 1 slider value to a needle angle in degrees. Below 0.5 the angle is 60 − 120 ×
	/// val, so 0 gives 60 and 0.25 gives 30. From 0.5 up it is −60 × val, so 0.75 gives −45 and 1
	/// gives −60.
	/// </summary>
	float returnRotationValue(float val)
	{
		float angle = 0f;
		if (val < 0.5f)
		{
			angle = 60f - 60 * (val / 0.5f);
		}
		else
		{
			angle = -60f * val;
		}
		return angle;
	}

	/// <summary>
	/// Fills the six labelled stat boxes for a batsman, or five for a bowler, into player_stats.
	/// For a batsman it also fills the confidence and settling circles and wires their hint
	/// buttons.
	/// </summary>
	void playerStats(PlayerData player, bool batsman, Transform player_stats, Transform playerAggressionAttributes)
	{
		if (batsman)
		{
			Match match = match_client.GetComponent<MatchClient>().match_data.match;
			// The record is chosen by matching the on-strike id. Any player who does not match
			// gets the off-strike record.
			MatchBattingRecord record = (player.id == match.getOnstrikeBatsmanBattingRecord().player_id) ? match.getOnstrikeBatsmanBattingRecord() : match.getOffstrikeBatsmanBattingRecord();

			player_stats.Find("SS1/Name").GetComponent<Text>().text = "ATK F";
			player_stats.Find("SS2/Name").GetComponent<Text>().text = "ATK S";
			player_stats.Find("SS3/Name").GetComponent<Text>().text = "DEF F";
			player_stats.Find("SS4/Name").GetComponent<Text>().text = "DEF S";
			player_stats.Find("SS5/Name").GetComponent<Text>().text = "RUN";
			player_stats.Find("SS6/Name").GetComponent<Text>().text = "PRE";

			player_stats.Find("SS1/Stat").GetComponent<Text>().text = player.player_abilities.batting.attack_vs_fast_bowlers.ToString();
			player_stats.Find("SS2/Stat").GetComponent<Text>().text = player.player_abilities.batting.attack_vs_spin_bowlers.ToString();
			player_stats.Find("SS3/Stat").GetComponent<Text>().text = player.player_abilities.batting.defence_vs_fast_bowlers.ToString();
			player_stats.Find("SS4/Stat").GetComponent<Text>().text = player.player_abilities.batting.defence_vs_spin_bowlers.ToString();
			player_stats.Find("SS5/Stat").GetComponent<Text>().text = player.player_abilities.batting.running_between_wickets.ToString();
			player_stats.Find("SS6/Stat").GetComponent<Text>().text = player.player_abilities.batting.pressure_threshold.ToString();

			// By operator precedence, only the boundary term is divided by the confidence range.
			// Example: 20 runs at 0.2 per run, 3 boundaries at 2 each, and a range of 10 give 4 +
			// 0.6 = 4.6.
			float confidence = record.runs_scored * player.player_abilities.batting.confidence_rate_per_run + (record.fours + record.sixes) * player.player_abilities.batting.confidence_rate_per_boundary / (player.player_abilities.batting.confidence_max - player.player_abilities.batting.confidence_start);

			// With 4.6, the circle fills to 0.46 and the label shows "4%", because the int cast
			// truncates.
			playerAggressionAttributes.Find("ConfCircle/Fill").GetComponent<Image>().fillAmount = confidence / 10f;
			// settling_down_start is read as a percentage: 35 gives a fill of 0.35 and the label
			// "35%".
			playerAggressionAttributes.Find("SettleCircle/Fill").GetComponent<Image>().fillAmount = player.player_abilities.batting.settling_down_start / 100f;
			playerAggressionAttributes.Find("ConfCircle/Text").GetComponent<Text>().text = (int)confidence + "%";
			playerAggressionAttributes.Find("SettleCircle/Text").GetComponent<Text>().text = player.player_abilities.batting.settling_down_start + "%";

			playerAggressionAttributes.Find("ConfCircle").GetComponent<Button>().onClick.RemoveAllListeners();
			playerAggressionAttributes.Find("ConfCircle").GetComponent<Button>().onClick.AddListener(() => {
				StartCoroutine(ConfSettle("Confidence increases with runs scored \nand boundaries smashed", AppHelper.hexToColor("A5CFFF")));
			});

			playerAggressionAttributes.Find("SettleCircle").GetComponent<Button>().onClick.RemoveAllListeners();
			playerAggressionAttributes.Find("SettleCircle").GetComponent<Button>().onClick.AddListener(() => {
				StartCoroutine(ConfSettle("Settling increases with number of balls faced", AppHelper.hexToColor("A5CFFF")));
			});
		}
		else
		{
			player_stats.Find("SS1/Name").GetComponent<Text>().text = "ATK R";
			player_stats.Find("SS2/Name").GetComponent<Text>().text = "ATK L";
			player_stats.Find("SS3/Name").GetComponent<Text>().text = "DEF R";
			player_stats.Find("SS4/Name").GetComponent<Text>().text = "DEF L";
			player_stats.Find("SS5/Name").GetComponent<Text>().text = "PRE";
			// Bowlers have five stats, so the sixth box is blanked. Otherwise it would keep a
			// batsman's label from an earlier render.
			player_stats.Find("SS6/Name").GetComponent<Text>().text = "";

			player_stats.Find("SS1/Stat").GetComponent<Text>().text = player.player_abilities.bowling.attack_vs_rhb.ToString();
			player_stats.Find("SS2/Stat").GetComponent<Text>().text = player.player_abilities.bowling.attack_vs_lhb.ToString();
			player_stats.Find("SS3/Stat").GetComponent<Text>().text = player.player_abilities.bowling.defence_vs_rhb.ToString();
			player_stats.Find("SS4/Stat").GetComponent<Text>().text = player.player_abilities.bowling.defence_vs_lhb.ToString();
			player_stats.Find("SS5/Stat").GetComponent<Text>().text = player.player_abilities.bowling.pressure_threshold.ToString();
			player_stats.Find("SS6/Stat").GetComponent<Text>().text = "";
		}
	}

	/// <summary>
	/// Signed gap between two abilities as a percentage of their mean. 60 against 40 gives (20 /
	/// 100) × 200 = 40, swapping them gives −40, and equal values give 0. Two zeros give 0/0, which
	/// is NaN in float.
	/// </summary>
	public float returnAbilityDifference(float abilityLeft, float abilityRight)
	{
		return ((abilityLeft - abilityRight) / (abilityLeft + abilityRight)) * 200f;
	}

	/// <summary>
	/// Runs per six balls. 45 runs off 30 balls gives 45 × 6 / 30 = 9. With zero balls, float
	/// division gives Infinity, or NaN when runs are also zero.
	/// </summary>
	public float getCurrentRunRate(Match match)
	{
		float runs = match.getCurrentInnings().total_runs;
		float balls = match.getCurrentInnings().total_balls;

		float rr = runs * 6 / balls;

		return rr;
	}

	/// <summary>
	/// Only the second innings has a target. There, the runs needed are the first innings total
	/// plus one minus the current total, spread over what is left of 120 balls. Example: 150
	/// against 100 after 90 balls gives 51 × 6 / 30 = 10.2. Any other innings returns −1.
	/// </summary>
	public float getRequiredRunRate(Match match)
	{
		if (match.getCurrentInnings().number == 2)
		{
			float runs = match.first_innings.total_runs - match.getCurrentInnings().total_runs + 1;
			float balls = 120 - match.getCurrentInnings().total_balls;

			float rrr = runs * 6 / balls;

			return rrr;
		}
		return -1f;
	}

	/// <summary>
	/// Batting layout: two player slots in the taller Players area and the bowler block hidden. The
	/// two heights add up to 1520 in both layouts, so the overall size stays the same.
	/// </summary>
	void switchToBatsman()
	{
		transform.Find("Players").GetComponent<LayoutElement>().preferredHeight = 760;
		transform.Find("Players/Batsman2").gameObject.SetActive(true);
		transform.Find("NextPlayers").GetComponent<LayoutElement>().preferredHeight = 760;
		transform.Find("NextPlayers/Bowler").gameObject.SetActive(false);
	}

	/// <summary>
	/// Bowling layout: one slot, 380 high, and a taller NextPlayers area, 1140, with the bowler
	/// block shown.
	/// </summary>
	void switchToBowler()
	{
		transform.Find("Players").GetComponent<LayoutElement>().preferredHeight = 380;
		transform.Find("Players/Batsman2").gameObject.SetActive(false);
		transform.Find("NextPlayers").GetComponent<LayoutElement>().preferredHeight = 1140;
		transform.Find("NextPlayers/Bowler").gameObject.SetActive(true);
	}
}
