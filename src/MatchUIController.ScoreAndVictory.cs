/*
 * Drives the in-match screen: a timed fire effect for a batsman's special ability, a five-step
 * aggression slider, the per-ball over strip and the end-of-match victory or defeat popup.
 * Aggression moves two ways. A changed slider value sets the label, the current innings score-card
 * record and the engine values on match_client_helper. Otherwise the stored record is read back
 * onto the slider. setScore reads total_balls with the new ball already counted and uses 7 runs as
 * a wicket marker. victoryPopup fills the popup once, guarded by victory_or_defeat_result_shown,
 * and the two continue methods then wire the popup's button.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class MatchUIController : ActiveAbilityController
{
	/*
	 * SPECIAL ABILITY RELATED STUFF
	 * increase my team's strength
	 */
	private IEnumerator callFireAnimation(
		bool turn_on_fire = false,
		int level = 1,
		float time = 3f,
		int player_number = 0,
		bool play_area_or_not = false,
		bool show_card_animation = false
	)
	{
		Time.timeScale = 0.7f;
		Vector3 trail_end = play_area.Find("Players/Batsman/OnStrikeBatsmanAnimation").position;
		// The trail moves only after the 0.5 s camera zoom finishes. A player_number other than 1
		// or 2 moves no trail, and neither does play_area_or_not being true.
		cam.DOOrthoSize(4.5f, 0.5f).OnComplete(() => {
			if (player_number == 1)
			{
				if (!play_area_or_not)
				{
					// The trail flies to the on-strike batsman animation position captured before
					// the zoom started.
					players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/FireTrail").DOMove(
						trail_end, 0.5f
					).OnComplete(() => {
						// After arriving, the trail is hidden, set back to scale 12 and moved back
						// to its marker position, so the next trigger starts from the same place.
						players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/FireTrail").gameObject.SetActive(false);
						players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/FireTrail").localScale = new Vector3(12, 12, 12);
						players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/FireTrail").position = players_panel.Find("Home/Batsman1/SpecialAbility/TriggerAbility/FireTrailOriginalPosition").position;
					});
				}
			}
			else if (player_number == 2 && !play_area_or_not)
			{
				// This is the same trail sequence for the second batsman slot.
				players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/FireTrail").DOMove(
						trail_end, 0.5f
					).OnComplete(() => {
						players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/FireTrail").gameObject.SetActive(false);
						players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/FireTrail").localScale = new Vector3(12, 12, 12);
						players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/FireTrail").position = players_panel.Find("Home/Batsman2/SpecialAbility/TriggerAbility/FireTrailOriginalPosition").position;
					});
			}
		});

		// Only one slot is drained. If both flags are set, batsman 1 wins. The slot's ability
		// image empties over 0.2 s and drainActiveAbilityLevels gets the slot name.
		if (special_ability_batsman_1)
		{
			players_panel.Find("Home/Batsman1/BatsmanCardAnimation").gameObject.SetActive(show_card_animation);
			(players_panel.Find("Home/Batsman1/SpecialAbility/Image").GetComponent<Image>()).DOFillAmount(0, 0.2f);
			drainActiveAbilityLevels("Batsman1");
		}
		else if (special_ability_batsman_2)
		{
			players_panel.Find("Home/Batsman2/BatsmanCardAnimation").gameObject.SetActive(show_card_animation);
			(players_panel.Find("Home/Batsman2/SpecialAbility/Image").GetComponent<Image>()).DOFillAmount(0, 0.2f);
			drainActiveAbilityLevels("Batsman2");
		}
		yield return new WaitForSeconds(time);
		Time.timeScale = 1f;
		// Once the camera zooms back out, every effect object for both slots is hidden, whichever
		// slot triggered it.
		cam.DOOrthoSize(5f, 0.5f).OnComplete(() => {
			play_area.Find("Players/Batsman/OnStrikeBatsmanAnimation").gameObject.SetActive(false);
			play_area.Find("Players/Batsman/OnStrikeBatsmanAnimation/Fire").gameObject.SetActive(false);
			players_panel.Find("Home/Batsman1/BatsmanCardAnimation").gameObject.SetActive(false);
			play_area.Find("BatsmanFootAnimation").gameObject.SetActive(false);
			play_area.Find("BatsmanCardAnimation").gameObject.SetActive(false);
			players_panel.Find("Home/Batsman2/BatsmanCardAnimation").gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// This is the public entry point. Turning fire on starts the coroutine with
	/// show_card_animation always passed as false. Turning it off hides only the Fire object under
	/// OnStrikeBatsman.
	/// </summary>
	public void fireAnimation(
		bool turn_on_fire = false,
		int level = 1,
		float time = 3f,
		int player_number = 0,
		bool play_area_or_not = false,
		bool show_card_animation = false
	)
	{
		if (turn_on_fire)
		{
			StartCoroutine(callFireAnimation(turn_on_fire, level, time, player_number, play_area_or_not, false));
		}
		else
		{
			play_area.Find("Players/Batsman/OnStrikeBatsman/Fire").gameObject.SetActive(false);
		}
	}

	// NORMAL ABILITY
	public void setAggressionText(
		Transform aggressionBox = null,
		bool aggression_level_changed = false,
		PlayerData player = null,
		string batsman_or_bowler = "",
		float val = 0f,
		int player_number = 0,
		Match match = null
	)
	{
		// In changed mode, val, the slider step from 1 to 5, drives everything. Otherwise the
		// player's stored score-card level is read back onto the slider.
		if (aggression_level_changed)
		{
			// Steps map to a record level, a flat value and an engine value. For example, val 4.6
			// fails >= 5 and passes >= 4, giving "aggressive", record 1.4, flat 2.5 and engine
			// 0.7. Below 3 the flat value falls to the default 0. A val below 1 changes nothing.
			if (val >= 5)
			{
				changeAggressionText("ultra aggressive", "ed6130", aggressionBox);
				setAggressionForMatchRecord(player, batsman_or_bowler, 1.85f, 5f);
				setAggressionValueOfBatsmanForMatchEngine(player_number, 0.9f);
			}
			else if (val >= 4)
			{
				changeAggressionText("aggressive", "ed9230", aggressionBox);
				setAggressionForMatchRecord(player, batsman_or_bowler, 1.4f, 2.5f);
				setAggressionValueOfBatsmanForMatchEngine(player_number, 0.7f);
			}
			else if (val >= 3)
			{
				changeAggressionText("neutral", "d0ed30", aggressionBox);
				setAggressionForMatchRecord(player, batsman_or_bowler, 1f);
				setAggressionValueOfBatsmanForMatchEngine(player_number, 0.5f);
			}
			else if (val >= 2)
			{
				changeAggressionText("defensive", "66ed30", aggressionBox);
				setAggressionForMatchRecord(player, batsman_or_bowler, 0.85f);
				setAggressionValueOfBatsmanForMatchEngine(player_number, 0.3f);
			}
			else if (val >= 1)
			{
				changeAggressionText("ultra defensive", "30ed8d", aggressionBox);
				setAggressionForMatchRecord(player, batsman_or_bowler, 0.4f);
				setAggressionValueOfBatsmanForMatchEngine(player_number, 0.1f);
			}

			// A tracking event is sent only when val differs from the value last stored for that
			// slot, so repeated calls with the same val report once. The event carries the
			// slider's live value.
			if (batsman_1_aggression_value != val && player_number == 1)
			{
				firebaseTracker("qm_aggression", returnPlayerTypeAndClassificationAndAgressionValue(batsman1, players_panel.Find("Home/Batsman1/Slider").GetComponent<Slider>().value));
				batsman_1_aggression_value = val;
			}
			else if (batsman_2_aggression_value != val && player_number == 2)
			{
				firebaseTracker("qm_aggression", returnPlayerTypeAndClassificationAndAgressionValue(batsman2, players_panel.Find("Home/Batsman2/Slider").GetComponent<Slider>().value));
				batsman_2_aggression_value = val;
			}
		}
		else
		{
			if (batsman_or_bowler == "bat")
			{
				// If no score-card entry matches, the fresh record's level is compared instead.
				// Unless it equals one of the five levels, nothing is updated.
				MatchBattingRecord new_batsman = new MatchBattingRecord();
				int player_number_ = 0;
				foreach (MatchBattingRecord entry in match_client_helper.match_data.match.getCurrentInnings().batting_score_card)
				{
					if (entry.player_id == player.id)
					{
						new_batsman = entry;
						// The slot is 1 when the matched player is batsman1 and 2 for any other
						// match.
						if (player.id == batsman1.id)
						{
							player_number_ = 1;
							break;
						}
						player_number_ = 2;
						break;
					}
				}
				// The exact float comparisons rely on the stored levels being written from the
				// same literals that setAggressionForMatchRecord receives in this method.
				if (new_batsman.aggression_level == 1.85f)
				{
					aggressionBox.GetComponent<Slider>().value = 5;
					changeAggressionText("ultra aggressive", "ed6130", aggressionBox);
					setAggressionValueOfBatsmanForMatchEngine(player_number_, 0.9f);
					// Only the two aggressive levels rewrite the record here, restoring its flat
					// value. The lower three leave the record untouched.
					setAggressionForMatchRecord(player, batsman_or_bowler, 1.85f, 5f);
				}
				else if (new_batsman.aggression_level == 1.4f)
				{
					aggressionBox.GetComponent<Slider>().value = 4;
					changeAggressionText("aggressive", "ed9230", aggressionBox);
					setAggressionValueOfBatsmanForMatchEngine(player_number_, 0.7f);
					setAggressionForMatchRecord(player, batsman_or_bowler, 1.4f, 2.5f);
				}
				else if (new_batsman.aggression_level == 1f)
				{
					aggressionBox.GetComponent<Slider>().value = 3;
					changeAggressionText("neutral", "d0ed30", aggressionBox);
					setAggressionValueOfBatsmanForMatchEngine(player_number_, 0.5f);
				}
				else if (new_batsman.aggression_level == 0.85f)
				{
					aggressionBox.GetComponent<Slider>().value = 2;
					changeAggressionText("defensive", "66ed30", aggressionBox);
					setAggressionValueOfBatsmanForMatchEngine(player_number_, 0.3f);
				}
				else if (new_batsman.aggression_level == 0.4f)
				{
					aggressionBox.GetComponent<Slider>().value = 1;
					changeAggressionText("ultra defensive", "30ed8d", aggressionBox);
					setAggressionValueOfBatsmanForMatchEngine(player_number_, 0.1f);
				}
			}
			else
			{
				// Bowlers use the same scale, but the engine value goes straight to
				// match_client_helper.bowler_aggression.
				MatchBowlingRecord new_bowler = new MatchBowlingRecord();
				foreach (MatchBowlingRecord entry in match_client_helper.match_data.match.getCurrentInnings().bowling_score_card)
				{
					if (entry.player_id == player.id)
					{
						new_bowler = entry;
						break;
					}
				}
				if (new_bowler.aggression_level == 1.85f)
				{
					aggressionBox.GetComponent<Slider>().value = 5;
					changeAggressionText("ultra aggressive", "ed6130", aggressionBox);
					match_client_helper.bowler_aggression = 0.9f;
				}
				else if (new_bowler.aggression_level == 1.4f)
				{
					aggressionBox.GetComponent<Slider>().value = 4;
					changeAggressionText("aggressive", "ed9230", aggressionBox);
					match_client_helper.bowler_aggression = 0.7f;
				}
				else if (new_bowler.aggression_level == 1f)
				{
					aggressionBox.GetComponent<Slider>().value = 3;
					changeAggressionText("neutral", "d0ed30", aggressionBox);
					match_client_helper.bowler_aggression = 0.5f;
				}
				else if (new_bowler.aggression_level == 0.85f)
				{
					aggressionBox.GetComponent<Slider>().value = 2;
					changeAggressionText("defensive", "66ed30", aggressionBox);
					match_client_helper.bowler_aggression = 0.3f;
				}
				else if (new_bowler.aggression_level == 0.4f)
				{
					aggressionBox.GetComponent<Slider>().value = 1;
					changeAggressionText("ultra defensive", "30ed8d", aggressionBox);
					match_client_helper.bowler_aggression = 0.1f;
				}
			}
		}
	}

	/// <summary>
	/// Any player_number other than 1, including 0, writes the batsman 2 value.
	/// </summary>
	private void setAggressionValueOfBatsmanForMatchEngine(int player_number, float aggression_val)
	{
		if (player_number == 1)
		{
			match_client_helper.batsman_1_aggression = aggression_val;
		}
		else
		{
			match_client_helper.batsman_2_aggression = aggression_val;
		}
	}

	/// <summary>
	/// Updates the first entry in the current innings score card whose player_id matches. Batting
	/// records also take the flat value; bowling records ignore it. If nothing matches, nothing
	/// changes.
	/// </summary>
	public void setAggressionForMatchRecord(
		PlayerData player,
		string batsman_or_bowler,
		float aggression_val = 1f,
		float flat_aggression = 0f
	)
	{
		if (batsman_or_bowler == "bat")
		{
			foreach (MatchBattingRecord entry in match_client_helper.match_data.match.getCurrentInnings().batting_score_card)
			{
				if (player.id == entry.player_id)
				{
					entry.aggression_level = aggression_val;
					entry.flat_aggression_value = flat_aggression;
					break;
				}
			}
		}
		else
		{
			foreach (MatchBowlingRecord entry in match_client_helper.match_data.match.getCurrentInnings().bowling_score_card)
			{
				if (player.id == entry.player_id)
				{
					entry.aggression_level = aggression_val;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Strength grows only if the player's id is among the home team players, and the passed object
	/// is changed. The gain is truncated: 47 becomes 47 + (int)2.35 = 49, and any strength under 20
	/// gains nothing.
	/// </summary>
	private void increasePlayerAbility(PlayerData player)
	{
		foreach (PlayerData entry in match_client_helper.match_data.match.home_team_players)
		{
			if (player.id == entry.id)
			{
				player.strength += (int)(player.strength * 0.05f); // Increasing strength by 5 percentage
				break;
			}
		}
	}

	public void startOfOver(
		bool is_ftue = false
	)
	{
		if (is_ftue)
		{
			// The first-time flow shows a fixed sequence in slots 1 to 5 and makes those slots
			// visible.
			string[] ftue_match_balls = new string[5] { "0", "0", "0", "1", "1" };
			for (int i = 1; i <= 5; i++)
			{
				overNumberSet(i, ftue_match_balls[i - 1]);
				overs.Find("Ball" + i).gameObject.SetActive(true);
			}
		}
		else
		{
			// Otherwise each child whose name contains "Ball" has its text, 2x text and fill
			// hidden. Other children are left alone.
			foreach (Transform over in overs)
			{
				if (over.name.Contains("Ball"))
				{
					over.Find("Text").gameObject.SetActive(false);
					over.Find("2xText").gameObject.SetActive(false);
					over.Find("Fill").gameObject.SetActive(false);
				}
			}
		}
	}

	private void overNumberSet(int ball_number, string text)
	{
		overs.Find("Ball" + ball_number + "/Text").GetComponent<Text>().text = text;
	}

	public void setOverBalls()
	{
		// Shows the text of the first total_balls % 6 children by index. For example, 14 balls
		// gives 2, so children 0 and 1. A multiple of 6 shows none. This assumes the first
		// children are the ball slots in order.
		for (int i = match_client_helper.match_data.match.getCurrentInnings().total_balls, j = 0; j < (i % 6); j++)
			overs.GetChild(j).Find("Text").gameObject.SetActive(true);
	}

	public string oversFromBalls(int balls)
	{
		// 14 balls gives "2.2" and 6 gives "1.0".
		return (balls / 6) + "." + (balls % 6);
	}

	private void setBallScoreAndColor(string ball_number, string next_ball = "0", string background_color = "FFFFFF", string text_color = "FFFFFF")
	{
		// Both colours are hex without '#'. The text colour goes into a rich-text tag, for example
		// <color=#19A0B3>4</color>.
		Color fill_color = AppHelper.hexToColor(background_color);
		overs.Find("Ball" + ball_number + "/Fill").GetComponent<Image>().color = fill_color;
		overs.Find("Ball" + ball_number + "/Text").GetComponent<Text>().text = "<color=#" + text_color + ">" + next_ball + "</color>";
	}

	// Here, we are setting the score accordingly which triggered the 2x and for that we are adding animations.
	private void moveScoreForTwoX(
		int ball,
		int run
	)
	{
		// The floating "+run" label starts at its marker, moves to the slot's 2xText in 0.4 s,
		// hides and returns to 2xTextOriginalPosition. Only then does the slot's own 2xText show.
		overs.Find("2xTextOriginal").GetComponent<Text>().text = "+" + run;
		overs.Find("2xTextOriginal").gameObject.SetActive(true);
		overs.Find("2xTextOriginal").DOMove(overs.Find("Ball" + ball + "/2xText").position, 0.4f).OnComplete(() => {
			overs.Find("2xTextOriginal").gameObject.SetActive(false);
			overs.Find("2xTextOriginal").position = overs.Find("2xTextOriginalPosition").position;
			overs.Find("Ball" + ball + "/2xText").GetComponent<Text>().text = "+" + run;
			overs.Find("Ball" + ball + "/2xText").gameObject.SetActive(true);
		});
	}

	public void setScore(
		Match match,
		MatchEvent match_event,
		bool twox_triggered = false,
		bool is_pre_over = false
	)
	{
		// total_balls already includes this ball. For example, 13 maps to slot 1 through the first
		// block, and 12 (or 0) falls to the slot 6 block.
		int balls = match.getCurrentInnings().total_balls;
		int runs = match_event.runs_scored;
		if (match_event.type.Equals("WICKET_EVENT"))
		{
			// From here on, 7 stands for a wicket, both in the strip and in the tracking call.
			runs = 7;
		}
		// Cricket Insights
		if (match_client_helper.ftue_match_step < 4)
		{
			// Ball tracking is sent only while ftue_match_step is below 4.
			firebaseTracker("ball_info", returnOverInfo(match, runs));
		}

		//================ REGULAR OVER SCORE CALCULATION START ==================//
		if (balls % 6 != 0)
		{
			overs.Find("Ball" + (balls % 6) + "/Text").gameObject.SetActive(true);
			// A four gets a blue fill with white text and a six a yellow fill with black text.
			// Other runs keep a white fill with teal text, and a wicket shows "W" on red.
			if (runs != 7)
			{
				if (twox_triggered)
				{
					moveScoreForTwoX((balls % 6), runs);
				}
				if (runs == 4)
				{
					overs.Find("Ball" + (balls % 6) + "/Fill").gameObject.SetActive(true);
					setBallScoreAndColor((balls % 6).ToString(), runs.ToString(), "0077fc", "FFFFFF");
				}
				else if (runs == 6)
				{
					overs.Find("Ball" + (balls % 6) + "/Fill").gameObject.SetActive(true);
					setBallScoreAndColor((balls % 6).ToString(), runs.ToString(), "fed700", "000000");
				}
				else
				{
					setBallScoreAndColor((balls % 6).ToString(), runs.ToString(), "FFFFFF", "19A0B3");
				}
			}
			else
			{
				overs.Find("Ball" + (balls % 6) + "/Fill").gameObject.SetActive(true);
				setBallScoreAndColor((balls % 6).ToString(), "W", "FF0000", "FFFFFF");
			}
			// The flags passed here mark a mid-over ball; the slot 6 block passes the opposite
			// pair at over end.
			updateHeaderAndPlayerCards(match, true, false);
		}
		//================ REGULAR OVER SCORE CALCULATION END ==================//

		//================ 6th BALL OF THE OVER SCORE CALCULATION START ==================//
		if (balls % 6 == 0)
		{
			overs.Find("Ball6/Text").gameObject.SetActive(true);
			if (runs != 7)
			{
				if (twox_triggered)
				{
					// On slot 6 the 2x text appears at once, without the tween that
					// moveScoreForTwoX gives the other slots.
					overs.Find("Ball6/2xText").GetComponent<Text>().text = "+" + runs;
					overs.Find("Ball6/2xText").gameObject.SetActive(true);
				}

				if (runs == 4)
				{
					overs.Find("Ball6/Fill").gameObject.SetActive(true);
					setBallScoreAndColor("6", runs.ToString(), "0077fc", "FFFFFF");
				}
				else if (runs == 6)
				{
					overs.Find("Ball6/Fill").gameObject.SetActive(true);
					setBallScoreAndColor("6", runs.ToString(), "fed700", "000000");
				}
				else
				{
					setBallScoreAndColor("6".ToString(), runs.ToString(), "FFFFFF", "19A0B3");
				}
			}
			else
			{
				overs.Find("Ball6/Fill").gameObject.SetActive(true);
				setBallScoreAndColor("6", "W", "FF0000", "FFFFFF");
			}
			updateHeaderAndPlayerCards(match, false, true);
		}
		//================ 6th BALL OF THE OVER SCORE CALCULATION END ==================//
	}
	//================ SCORE CALCULATION END ==================//

	//================ VICTORY POPUP START ==================//
	public IEnumerator victoryPopup(string winner_id)
	{
		// The teardown runs on every call, even when the result was already shown.
		disableAbilityAnimation();

		transform.Find("2xAnimation").gameObject.SetActive(false);
		play_area.Find("BatsmanFootAnimation").gameObject.SetActive(false);
		play_area.Find("BatsmanCardAnimation").gameObject.SetActive(false);
		play_area.Find("LightningBoltAnimation").gameObject.SetActive(false);
		play_area.Find("LightningBoltAnimationBatsman").gameObject.SetActive(false);
		next_player_panel.gameObject.SetActive(false);
		players_panel.gameObject.SetActive(false);

		if (!victory_or_defeat_result_shown)
		{
			// After a short wait, time scale is restored in case a fire effect left it at 0.7.
			yield return new WaitForSeconds(0.1f);
			if (Time.timeScale != 1f) Time.timeScale = 1f;
			hideOrShowPlayArea(0, false);
			bool win_or_loss = false;
			// The result depends on whether the winner id equals the current user's team id.
			if (winner_id == GameManager.instance.current_user_data.team_id)
			{
				victory_loss_panel.Find("Text").GetComponent<Text>().text = "VICTORY";
				win_or_loss = true;
			}
			else
			{
				victory_loss_panel.Find("Text").GetComponent<Text>().text = "DEFEAT";
				win_or_loss = false;
			}
			victory_loss_panel.DOScale(1, 0.5f).OnComplete(() =>
			{
				// Tutorial steps 1 and 2 show VICTORY and a wickets margin whatever winner_id was.
				switch (match_client_helper.ftue_match_step)
				{
					case 1:
						victory_loss_panel.Find("Text").GetComponent<Text>().text = "VICTORY";
						match_background.clip = GameManager.instance.victory_clip;
						match_background.Play();
						star_particles.gameObject.SetActive(true);
						victory_loss_panel.Find("Text").DOScale(2, 0.75f).OnComplete(() =>
						{
							addTracker("QUICK_MATCH", "VICTORY_POPUP", "SEEN", returnMatchIDJSON());
							firework_particles.gameObject.SetActive(true);
						});
						// The wickets margin is MAX_WICKETS minus second-innings wickets.
						victory_loss_panel.Find("Result").GetComponent<Text>().text = "<color=#C35323>CONGRATULATIONS!</color>\nYOU WON BY " + (LocalMatchServer.MAX_WICKETS - match_client_helper.match_data.match.second_innings.total_wickets) + " WICKETS";
						break;

					case 2:
						victory_loss_panel.Find("Text").GetComponent<Text>().text = "VICTORY";
						match_background.clip = GameManager.instance.victory_clip;
						match_background.Play();
						star_particles.gameObject.SetActive(true);
						victory_loss_panel.Find("Text").DOScale(2, 0.75f).OnComplete(() =>
						{
							firebaseTracker("victory_pop", returnFirebaseParameterVictoryPopup("win", "yes", match_client_helper.ftue_match_step));
							firework_particles.gameObject.SetActive(true);
						});
						victory_loss_panel.Find("Result").GetComponent<Text>().text = "<color=#C35323>CONGRATULATIONS!</color>\nYOU WON BY " + (LocalMatchServer.MAX_WICKETS - match_client_helper.match_data.match.second_innings.total_wickets) + " WICKETS";

						// Step 2 overlays a tutorial that highlights the Rewards panel, with an
						// empty click handler.
						TutorialData tutorial = new TutorialData();
						tutorial.message = "Fantastic! We've got <color=#C35323>Scout points</color>" +
							" which can be used to <color=#C35323>Recruit</color> a new Player";
						tutorial.type = "natasha";
						tutorial.position = "center";
						tutorial.highlight_color = "#000000B4";
						tutorial.highlight_panel = victory_loss_panel.Find("Rewards");
						tutorial.onClickListener = () => {
						};
						renderTutorial(tutorial);
						// The cloned Rewards object is looked up only after renderTutorial and
						// enlarged 2.5 times.
						tutorial_canvas.Find("CharacterTutorial/Rewards(Clone)").localScale = new Vector3(2.5f, 2.5f, 2.5f);
						break;

					default:
						if (win_or_loss == true)
						{
							match_background.clip = GameManager.instance.victory_clip;
							match_background.Play();
							star_particles.gameObject.SetActive(true);
							victory_loss_panel.Find("Text").DOScale(2, 0.75f).OnComplete(() =>
							{
								firebaseTracker("victory_pop", returnFirebaseParameterVictoryPopup("win", "no"));
								firework_particles.gameObject.SetActive(true);
							});

							// If the user's team batted first, it won by runs: first minus second
							// innings runs, for example 150 − 132 = 18 RUNS. Otherwise it won the
							// chase by wickets.
							if (match_client_helper.match_data.match.first_innings.batting_team_id == GameManager.instance.current_user_data.team_id)
							{
								victory_loss_panel.Find("Result").GetComponent<Text>().text = "<color=#C35323>CONGRATULATIONS!</color>\nYOU WON BY " + (match_client_helper.match_data.match.first_innings.total_runs - match_client_helper.match_data.match.second_innings.total_runs) + " RUNS";
							}
							else
							{
								victory_loss_panel.Find("Result").GetComponent<Text>().text = "<color=#C35323>CONGRATULATIONS!</color>\nYOU WON BY " + (LocalMatchServer.MAX_WICKETS - match_client_helper.match_data.match.second_innings.total_wickets) + " WICKETS";
							}
						}
						else
						{
							victory_loss_panel.Find("Text").DOScale(2, 0.75f).OnComplete(() =>
							{
								firebaseTracker("victory_pop", returnFirebaseParameterVictoryPopup("loss", "no"));
								loss_particles.gameObject.SetActive(true);
							});

							// The loss branch mirrors this. If the user batted first, the opponent
							// chased and won by wickets; otherwise by runs.
							if (match_client_helper.match_data.match.first_innings.batting_team_id == GameManager.instance.current_user_data.team_id)
							{
								victory_loss_panel.Find("Result").GetComponent<Text>().text = "OPPONENT WON BY " + (LocalMatchServer.MAX_WICKETS - match_client_helper.match_data.match.second_innings.total_wickets) + " WICKETS";
							}
							else
							{
								victory_loss_panel.Find("Result").GetComponent<Text>().text = "OPPONENT WON BY " + (match_client_helper.match_data.match.first_innings.total_runs - match_client_helper.match_data.match.second_innings.total_runs) + " RUNS";
							}
						}
						break;
				}
			});
			// The flag is set right after the tween starts, before its callback runs, so a second
			// call during the 0.5 s scale skips the body.
			victory_or_defeat_result_shown = true;
			// The switch has only a default case, so every step waits 1 s.
			switch (match_client_helper.ftue_match_step)
			{
				default:
					yield return new WaitForSeconds(1f);
					break;
			}
		}
		yield break;
	}

	// CONTINUE CLICK
	public void continueButtonVictoryPopup(
		MatchSummaryData match_summary_data,
		MatchViewPage match_data,
		bool is_ftue = false,
		int ftue_step_to_send = -1
	)
	{
		// The button fades in, and its listeners are replaced rather than added to, so repeated
		// calls leave a single handler.
		victory_loss_panel.Find("Button").GetComponent<CanvasGroup>().DOFade(1, 0.5f);
		victory_loss_panel.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
		victory_loss_panel.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
		{
			// In the first-time flow the click loads the main scene with the given step. Otherwise
			// it hides the match panel, music, popup and particles, then hands both data objects
			// to match_client_helper.matchSummary.
			if (is_ftue == true)
			{
				GameManager.instance.loadMainScene("", "", is_ftue, ftue_step_to_send);
			}
			else
			{
				showMatchPanel(false);
				match_background.Stop();
				victory_loss_panel.gameObject.SetActive(false);
				switch (match_client_helper.ftue_match_step)
				{
					default:
						star_particles.gameObject.SetActive(false);
						firework_particles.gameObject.SetActive(false);
						loss_particles.gameObject.SetActive(false);
						match_client_helper.matchSummary(match_summary_data, match_data);
						break;
				}
			}
		});
	}

	public void continueToMatchSceneAfterMatchEnd(
		bool show_rewards,
		bool is_ftue = false,
		int ftue_step_to_send = -1
	)
	{
		// The button is reset here the same way as in continueButtonVictoryPopup.
		victory_loss_panel.Find("Button").GetComponent<CanvasGroup>().DOFade(1, 0.5f);
		victory_loss_panel.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
		victory_loss_panel.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
		{
			if (is_ftue == true)
			{
				// Both click paths go through the scene switcher and set coming_from_match_scene
				// before the main scene loads.
				StartCoroutine(GameManager.instance.waitForSceneSwitcherEntry(scene_switcher, () =>
				{
					GameManager.instance.coming_from_match_scene = true;
					GameManager.instance.loadMainScene("", "", is_ftue, ftue_step_to_send);
				}));
			}
			else
			{
				showMatchPanel(false);
				match_background.Stop();
				victory_loss_panel.gameObject.SetActive(false);
				switch (match_client_helper.ftue_match_step)
				{
					default:
						star_particles.gameObject.SetActive(false);
						firework_particles.gameObject.SetActive(false);
						loss_particles.gameObject.SetActive(false);
						// A random tip is written to the splash text before the transition starts,
						// so it shows while the switcher runs.
						scene_switcher.Find("SplashScreen/Image/Text").GetComponent<Text>().text = AppHelper.getRandomGameTips();
						StartCoroutine(GameManager.instance.waitForSceneSwitcherEntry(scene_switcher, () =>
						{
							GameManager.instance.coming_from_match_scene = true;
							GameManager.instance.loadMainScene();
						}));
						break;
				}
			}
		});
	}
}
