/*
 * Turns league match events into updates of the match screen: toss, opening pair, start of over,
 * each run or wicket, a new batsman, the end of an innings and the end of the match. Each public
 * handler writes shared fields such as onstrike_batsman_id, current_bowler_id and the innings
 * flags. When to_be_simulated is true it plays DOTween or coroutine animations, and otherwise it
 * redraws the header, cards and over strip at once from
 * match_client_helper.league_match_data.match_data. leagueMatchTossResult is the one method here
 * that assigns match_client_helper, which the other handlers read. The card renderers choose the
 * Home or Opponent panel by comparing the batting team with the user's team.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public partial class MatchUIController : ActiveAbilityController
{
	/// <summary>
	/// Marks the latest delivery on the six-slot over strip. The slot is the current innings' total
	/// ball count modulo 6, and a remainder of 0 (ball 6, 12 and so on, and also a count of 0)
	/// lands on Ball6. For example, a total of 9 balls with a four lights Ball3 with a yellow 4.
	/// </summary>
	public void setScoreLeague(MatchEvent match_event) {
		int total_balls_this_innings = match_client_helper.league_match_data.match_data.getCurrentInnings().total_balls;
		int run_on_ball = match_event.runs_scored;

		// A wicket becomes the value 7, which no branch below treats as runs, so one integer
		// carries both cases; the event's runs_scored is ignored for a wicket.
		if (match_event.type.Equals("WICKET_EVENT")) {
			run_on_ball = 7;
		}

		// This block and the one at the Ball6 check test opposite conditions on the same count, so
		// exactly one of them runs per call.
		if (total_balls_this_innings % 6 != 0) {

			// Only the text child is switched on here. The fill child is switched on just for
			// boundaries and wickets, so an ordinary run shows no fill.
			overs.Find("Ball" + total_balls_this_innings % 6 + "/Text").gameObject.SetActive(true);
			
			if (run_on_ball != 7) {  
				if (run_on_ball == 4 || run_on_ball == 6) {
					overs.Find("Ball" + total_balls_this_innings % 6 + "/Fill").gameObject.SetActive(true);
                    // The yellow and dark hex pair matches the fill colour and the rich-text
                    // colour that the Ball6 branch also writes directly, so both paths draw a
                    // boundary the same way.
                    setBallScoreAndColor((total_balls_this_innings % 6).ToString(), run_on_ball.ToString(), "FCDE2A", "2B1200");
				} 
				else {
					// An ordinary run (0, 1, 2, 3 or 5) gets white for both colours, and the fill
					// child is left as it was.
					setBallScoreAndColor((total_balls_this_innings % 6).ToString(), run_on_ball.ToString(), "FFFFFF", "FFFFFF");
				}
			} 
			else {
				overs.Find("Ball" + total_balls_this_innings % 6 + "/Fill").gameObject.SetActive(true);
                // A wicket shows the letter W on a red fill with white text instead of a number.
                setBallScoreAndColor((total_balls_this_innings % 6).ToString(), "W", "FF0A00", "FFFFFF");
				AppHelper.hexToColor("FF0A00");
			}
		}

		// Ball6 is addressed by a fixed path rather than by the remainder, because the remainder
		// here is 0 and there is no Ball0 slot.
		if (total_balls_this_innings % 6 == 0) {
			overs.Find("Ball6/Text").gameObject.SetActive(true);

			if (run_on_ball != 7) {
				if (run_on_ball == 4 || run_on_ball == 6) {
					overs.Find("Ball6/Fill").gameObject.SetActive(true);

                    // Besides calling setBallScoreAndColor, this branch writes the yellow fill and
                    // the colour tag by hand. A six, for example, ends with the text
                    // <color=#2B1200>6</color>.
                    setBallScoreAndColor("6", run_on_ball.ToString(), "FCDE2A", "2B1200");
					
					Color color = AppHelper.hexToColor("FCDE2A");
					overs.Find("Ball6/Fill").GetComponent<Image>().color = color;
					overs.Find("Ball6/Text").GetComponent<Text>().text = "<color=#2B1200>" + run_on_ball.ToString() + "</color>";
				} else if (run_on_ball == 6) {
					overs.Find("Ball6/Fill").gameObject.SetActive(true);
					
					Color color_1 = AppHelper.hexToColor("FCDE2A");
					overs.Find("Ball6/Fill").GetComponent<Image>().color = color_1;
					overs.Find("Ball6/Text").GetComponent<Text>().text = "<color=#2B1200>" + run_on_ball.ToString() + "</color>";
                } else {
					// A non-boundary run on the sixth slot writes only the number, without calling
					// setBallScoreAndColor and without touching the fill.
					overs.Find("Ball6/Text").GetComponent<Text>().text = run_on_ball.ToString();
				}
			} else {
				overs.Find("Ball6/Fill").gameObject.SetActive(true);
                setBallScoreAndColor("6", "W", "FF0A00", "FFFFFF");
			}
		}
	}

     /// <summary>
     /// Redraws the header, the bowler card and both batsman cards from the league match data, in
     /// that order. The run and pre-over handlers call it, so an event that is not animated and the
     /// end of an animation show the same figures.
     /// </summary>
     public void updateHeaderAndPlayerCardsLeague() {
        updateLeagueHeader(match_client_helper.league_match_data.match_data);
        renderBowlerCardLeague(match_client_helper.league_match_data.match_data);
        setCurrentBatsmanCards(match_client_helper.league_match_data.match_data, false);
    }


	/// <summary>
	/// Fills the bowler card on the fielding side. When the user's team is batting, the bowler
	/// belongs to the opponent and goes into the Opponent panel; otherwise into Home. The bowler is
	/// looked up from the current bowling record and stored in current_bowler_data and
	/// match_client_helper.bowler_id before either panel is drawn.
	/// </summary>
	void renderBowlerCardLeague(Match match)
	{
		bool is_home_team = false;

		if (match.getCurrentInnings().batting_team_id == GameManager.instance.current_user_data.team_id) {
			is_home_team = true;
		}

		MatchBowlingRecord bowler_record = match.getCurrentlyBowlingPlayersMatchBowlingRecords();
		current_bowler_data = match.returnPlayerByID(bowler_record.player_id);
		match_client_helper.bowler_id = current_bowler_data.id;

		if (is_home_team) {
			setPlayerCard(match, "Opponent", "Home", true);

			// A STAR player shows a truncated upper-case name, and every other type shows the word
			// COMMON instead.
			if (current_bowler_data.type.ToUpper() == "STAR") {
                players_panel.Find("Opponent/Bowler/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(current_bowler_data.name.ToUpper(), 1);
			} else {
                players_panel.Find("Opponent/Bowler/Name").GetComponent<Text>().text = "COMMON";
			}

            players_panel.Find("Opponent/Bowler/Style").GetComponent<Text>().text = current_bowler_data.bowling_style.ToUpper();
			// Any type other than LOCAL, including STAR, gets the mask with the bust image for its
			// image_id.
			if (current_bowler_data.type == "LOCAL") {
                players_panel.Find("Opponent/Bowler/Player/Mask").gameObject.SetActive(false);
			} else {
                players_panel.Find("Opponent/Bowler/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Opponent/Bowler/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(current_bowler_data.image_id);
            }
            players_panel.Find("Opponent/Bowler/Ability").GetComponent<Text>().text = current_bowler_data.strength.ToString();
            // The score reads runs conceded, a slash and wickets, then the result of
            // oversFromBalls in brackets. For example, 24 runs and 2 wickets give text that starts
            // with 24/2 (.
            players_panel.Find("Opponent/Bowler/Score").GetComponent<Text>().text = bowler_record.runs_conceded + "/" + bowler_record.wickets + " (" + oversFromBalls(bowler_record.balls_bowled) + ")";

			// The star background is cleared first and set again only for STAR players, so a card
			// reused from an earlier STAR bowler does not keep that background. The local image
			// shows only for non-STAR types.
			if (current_bowler_data.type.ToUpper() == "STAR") {
                hideOrShowStarPlayerBackground(false, "Opponent", "Bowler");
				checkPotentialStarAndSetBackground("Opponent", current_bowler_data, "Bowler");
                players_panel.Find("Opponent/Bowler/Player/PlayerImageLocal").gameObject.SetActive(false);
			} else {
                hideOrShowStarPlayerBackground(false, "Opponent", "Bowler");
                players_panel.Find("Opponent/Bowler/Player/PlayerImageLocal").gameObject.SetActive(true);
			}
		} else {
			// This branch draws a bowler from the user's own side, and only here are the
			// special-ability dot balls read and a tap handler attached.
			setPlayerCard(match, "Home", "Opponent", false);

			if (current_bowler_data.type.ToUpper() == "STAR") {
                players_panel.Find("Home/Bowler/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(current_bowler_data.name.ToUpper(), 1);
            } else {
                players_panel.Find("Home/Bowler/Name").GetComponent<Text>().text = "COMMON";
			}

            players_panel.Find("Home/Bowler/Style").GetComponent<Text>().text = current_bowler_data.bowling_style.ToUpper();

			if (current_bowler_data.type == "LOCAL") {
                players_panel.Find("Home/Bowler/Player/Mask").gameObject.SetActive(false);
			} else {
                players_panel.Find("Home/Bowler/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Home/Bowler/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(current_bowler_data.image_id);
            }

            hideOrShowStarPlayerBackground(false, "Home", "Bowler");
			if (current_bowler_data.type.ToUpper() == "STAR") {
				checkPotentialStarAndSetBackground("Home", current_bowler_data, "Bowler");
                players_panel.Find("Home/Bowler/Player/PlayerImageLocal").gameObject.SetActive(false);
            } else {
                hideOrShowStarPlayerBackground(false, "Home", "Bowler");
                players_panel.Find("Home/Bowler/Player/PlayerImageLocal").gameObject.SetActive(true);
            }

            players_panel.Find("Home/Bowler/Ability").GetComponent<Text>().text = current_bowler_data.strength.ToString();
            players_panel.Find("Home/Bowler/Score").GetComponent<Text>().text = bowler_record.runs_conceded + "/" + bowler_record.wickets + " (" + oversFromBalls(bowler_record.balls_bowled) + ")";

            // The dot-ball count is taken again from the current bowling record and kept in a
            // field for use outside this method.
            bowler_special_abilities_dot_balls = match.getCurrentlyBowlingPlayersMatchBowlingRecords().special_abilities_dot_balls;

            // Old listeners are removed before one is added, so redrawing every over leaves a
            // single handler. The lambda reads current_bowler_data when tapped, so it opens
            // whichever bowler was rendered last.
            players_panel.Find("Home/Bowler/Player").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Bowler/Player").GetComponent<Button>().onClick.AddListener(() => {
                battle_card.GetComponent<BattleCardController>().renderBattleCard(current_bowler_data, true, false);
                battle_card.gameObject.SetActive(true);
            });
        }
	}

	/// <summary>
	/// Fills both batsman cards from the batsman1 and batsman2 fields. The two records passed in
	/// supply only the score text and the left-handed check. The side follows the bowler-card rule
	/// in reverse: Home when the user's team is batting, else Opponent.
	/// </summary>
	public void renderBatsmanCardLeague(
	    Match match, 
        MatchBattingRecord onStrikeBatsmanRecordForRendering,
        MatchBattingRecord offStrikeBatsmanRecordForRendering,
        bool is_pre_over = false
    )
	{
		// The striker's record decides whether the batsman view is mirrored for a left-hander,
		// before any card is drawn.
		mirrorBatsmanForLHB(isLHB(onStrikeBatsmanRecordForRendering));

		if (match.getCurrentInnings().batting_team_id == GameManager.instance.current_user_data.team_id) {
            setPlayerCard(match, "Opponent", "Home", true);

            if (batsman1.type.ToUpper() == "STAR") {
                    players_panel.Find("Home/Batsman1/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman1.name.ToUpper(), 1);
            } else {
                players_panel.Find("Home/Batsman1/Name").GetComponent<Text>().text = "COMMON";
            }
            players_panel.Find("Home/Batsman1/Style").GetComponent<Text>().text = batsman1.batting_style.ToUpper();

            // On the Home cards the background is cleared and then set again only for STAR, and
            // the bust mask shows only for STAR. Other types get the local image.
            hideOrShowStarPlayerBackground(false, "Home", "Batsman1");

            if (batsman1.type.ToUpper() == "STAR")
            {
                checkPotentialStarAndSetBackground("Home", batsman1, "Batsman1");
                players_panel.Find("Home/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(false);
                players_panel.Find("Home/Batsman1/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman1.image_id);
                players_panel.Find("Home/Batsman1/Player/Mask").gameObject.SetActive(true);
            } else {
                players_panel.Find("Home/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(true);
                players_panel.Find("Home/Batsman1/Player/Mask").gameObject.SetActive(false);
            }
            players_panel.Find("Home/Batsman1/Ability").GetComponent<Text>().text = batsman1.strength.ToString();
            // Listeners are cleared before one is added, so repeated rendering leaves one handler
            // per card. The lambda reads the batsman1 field at tap time.
            players_panel.Find("Home/Batsman1/Player").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman1/Player").GetComponent<Button>().onClick.AddListener(() => {
                battle_card.GetComponent<BattleCardController>().renderBattleCard(batsman1, true, false);
                battle_card.gameObject.SetActive(true);
            });

            // The card whose id matches the striker's record shows runs (balls)* (for example, 32
            // runs off 20 balls shows 32 (20)*). The other card shows the non-striker's figures
            // without the asterisk. If neither id matches, both show the non-striker's figures and
            // on_strike_batsman_number keeps its old value.
            if (batsman1.id == onStrikeBatsmanRecordForRendering.player_id) {
                players_panel.Find("Home/Batsman1/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
                on_strike_batsman_number = 1;
			} else {
                players_panel.Find("Home/Batsman1/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")";
			}
            
			if (batsman2.type == "STAR") {
                players_panel.Find("Home/Batsman2/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman2.name.ToUpper(), 1);
            } else {
                players_panel.Find("Home/Batsman2/Name").GetComponent<Text>().text = "COMMON";
			}
            players_panel.Find("Home/Batsman2/Style").GetComponent<Text>().text = batsman2.batting_style.ToUpper();
            
            players_panel.Find("Home/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman1.image_id);
			
            hideOrShowStarPlayerBackground(false, "Home", "Batsman2");
			if (batsman2.type.ToUpper() == "STAR") {
				checkPotentialStarAndSetBackground("Home", batsman2, "Batsman2");
                players_panel.Find("Home/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(false);
                players_panel.Find("Home/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman2.image_id);
                players_panel.Find("Home/Batsman2/Player/Mask").gameObject.SetActive(true);
            } else {
                players_panel.Find("Home/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(true);
                players_panel.Find("Home/Batsman2/Player/Mask").gameObject.SetActive(false);
			}
            players_panel.Find("Home/Batsman2/Ability").GetComponent<Text>().text = batsman2.strength.ToString();
            players_panel.Find("Home/Batsman2/Player").GetComponent<Button>().onClick.RemoveAllListeners();
            players_panel.Find("Home/Batsman2/Player").GetComponent<Button>().onClick.AddListener(()=> {
                battle_card.GetComponent<BattleCardController>().renderBattleCard(batsman2, true, false);
                battle_card.gameObject.SetActive(true);
            });

            // Setting on_strike_batsman_number to 2 here, after card 1 may have set 1, means the
            // last matching card wins.
            if (batsman2.id == onStrikeBatsmanRecordForRendering.player_id) {
                players_panel.Find("Home/Batsman2/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
                on_strike_batsman_number = 2;
            } else {
                players_panel.Find("Home/Batsman2/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")";
			}
            
            // Only the Home branch calls switchStrike, after both cards and
            // on_strike_batsman_number have been set.
            switchStrike(true);
		} else
        {
            // In the Opponent branch no tap listeners are attached, on_strike_batsman_number is
            // left unchanged and switchStrike is not called.
            setPlayerCard(match, "Home", "Opponent", false);

            if (batsman1.type.ToUpper() == "STAR") {
                players_panel.Find("Opponent/Batsman1/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman1.name.ToUpper(), 1);
            } else {
                players_panel.Find("Opponent/Batsman1/Name").GetComponent<Text>().text = "COMMON";
			}
            players_panel.Find("Opponent/Batsman1/Style").GetComponent<Text>().text = batsman1.batting_style.ToUpper();

            hideOrShowStarPlayerBackground(false, "Opponent", "Batsman1");
            // On the Opponent cards the bust mask shows for every type except LOCAL, whereas the
            // Home cards show it only for STAR.
            if (batsman1.type == "LOCAL") {
                players_panel.Find("Opponent/Batsman1/Player/Mask").gameObject.SetActive(false);
			} else {
                players_panel.Find("Opponent/Batsman1/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Opponent/Batsman1/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman1.image_id);
			}

            players_panel.Find("Opponent/Batsman1/Ability").GetComponent<Text>().text = batsman1.strength.ToString();

            // Same striker rule as on the Home side: the asterisk marks the card whose id matches
            // the striker's record.
            if (batsman1.id == onStrikeBatsmanRecordForRendering.player_id) {
                players_panel.Find("Opponent/Batsman1/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
            } else {
                players_panel.Find("Opponent/Batsman1/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")";
            }

            if (batsman1.type.ToUpper() == "STAR") {
					checkPotentialStarAndSetBackground("Opponent", batsman1, "Batsman1");
                players_panel.Find("Opponent/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(false);
            } else {
                players_panel.Find("Opponent/Batsman1/Player/PlayerImageLocal").gameObject.SetActive(true);
            }
            
			if (batsman2.type.ToUpper() == "STAR") {
                players_panel.Find("Opponent/Batsman2/Name").GetComponent<Text>().text = AppHelper.truncatePlayerNameInMatch(batsman2.name.ToUpper(), 1);
            } else {
                players_panel.Find("Opponent/Batsman2/Name").GetComponent<Text>().text = "COMMON";
			}
            players_panel.Find("Opponent/Batsman2/Style").GetComponent<Text>().text = batsman2.batting_style.ToUpper();
            players_panel.Find("Opponent/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman2.image_id);

            if (batsman2.type == "LOCAL") {
                players_panel.Find("Opponent/Batsman2/Player/Mask").gameObject.SetActive(false);
			} else {
                players_panel.Find("Opponent/Batsman2/Player/Mask").gameObject.SetActive(true);
                players_panel.Find("Opponent/Batsman2/Player/Mask/Image/PlayerImage").GetComponent<Image>().sprite = GameManager.instance.getPlayerBustImage(batsman2.image_id);
			}

            hideOrShowStarPlayerBackground(false, "Opponent", "Batsman2");

            if (batsman2.type.ToUpper() == "STAR")
            {
                checkPotentialStarAndSetBackground("Opponent", batsman2, "Batsman2");
                players_panel.Find("Opponent/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(false);
            } else
            {
                players_panel.Find("Opponent/Batsman2/Player/PlayerImageLocal").gameObject.SetActive(true);
            }

            players_panel.Find("Opponent/Batsman2/Ability").GetComponent<Text>().text = batsman2.strength.ToString();
            if (batsman2.id == onStrikeBatsmanRecordForRendering.player_id) {
                players_panel.Find("Opponent/Batsman2/Score").GetComponent<Text>().text = onStrikeBatsmanRecordForRendering.runs_scored + " (" + onStrikeBatsmanRecordForRendering.balls_faced + ")*";
            } else
            {
                players_panel.Find("Opponent/Batsman2/Score").GetComponent<Text>().text = offStrikeBatsmanRecordForRendering.runs_scored + " (" + offStrikeBatsmanRecordForRendering.balls_faced + ")";
            }

        }
    }

	/// <summary>
	/// Fills the toss screen's two team columns: Team1 is always the home team and Team2 the away
	/// team. Names are upper-cased and the power comes from calculateTeamAbility. The logos load in
	/// coroutines, so they may appear after the names and power.
	/// </summary>
	void setTeamLogosForTossLeague()
	{
        // The third argument is a key string built from the match id, and it differs between the
        // two logos.
        StartCoroutine(fetchAndRenderImageFromUrl(toss_panel.Find("SimulationPage/Teams/Team1/LogoBackground/Logo").GetComponent<Image>(), match_client_helper.league_match_data.match_data.home_team_logo, "match_id_home_team_logo_" + match_client_helper.league_match_data.match_data.id, 1f));
        StartCoroutine(fetchAndRenderImageFromUrl(toss_panel.Find("SimulationPage/Teams/Team2/LogoBackground/Logo").GetComponent<Image>(), match_client_helper.league_match_data.match_data.away_team_logo, "match_id_" + match_client_helper.league_match_data.match_data.id, 1f));
		
        toss_panel.Find("SimulationPage/Teams/Team1/Name").GetComponent<Text>().text = match_client_helper.league_match_data.match_data.home_team_name.ToUpper();
        toss_panel.Find("SimulationPage/Teams/Team2/Name").GetComponent<Text>().text = match_client_helper.league_match_data.match_data.away_team_name.ToUpper();

        toss_panel.Find("SimulationPage/Teams/Team1/TeamPower/PowerNumber").GetComponent<Text>().text = calculateTeamAbility(true).ToString();
        toss_panel.Find("SimulationPage/Teams/Team2/TeamPower/PowerNumber").GetComponent<Text>().text = calculateTeamAbility(false).ToString();
	}

	/// <summary>
	/// Sums strength over the home players when the flag is true and over the away players when it
	/// is false. An empty list gives 0; strengths 70, 80 and 90 give 240.
	/// </summary>
	int calculateTeamAbility(bool home_or_away)
	{
		int total_team_ability = 0;

		if (home_or_away) {
			for (int i = 0; i < match_client_helper.league_match_data.match_data.home_team_players.Count; i++) {
				total_team_ability += match_client_helper.league_match_data.match_data.home_team_players[i].strength;
			}
		} else {
			for (int i = 0; i < match_client_helper.league_match_data.match_data.away_team_players.Count; i++) {
				total_team_ability += match_client_helper.league_match_data.match_data.away_team_players[i].strength;
			}
		}

		return total_team_ability;
    }

    /// <summary>
    /// This handles the toss event. It resets the match to the first innings, writes the toss
    /// message, and starts the innings with the side the toss winner's choice sends in to bat.
    /// </summary>
    public void leagueMatchTossResult(MatchEvent match_event, bool to_be_simulated = false) {
        // The helper is fetched from the match client on each toss, before any of the match data
        // below is read through it.
        match_client_helper = match_client.GetComponent<MatchClient>();
		play_area.GetComponent<PlayAreaController>().match_type = "LEAGUE";

		// Resets the innings flags so the screen starts in the first innings.
		is_first_innings = true;
		is_second_innings = false;

		toss_panel.Find("Choice").gameObject.SetActive(false);

		string team1, team2;

		// team1 and team2 name the toss-screen column of the user's side and of the other side.
		// Team1 is the home column, so when the user is the away team the names swap. Each
		// battingOrBowlingIconsAndTeamPower call below gets the column of the side batting first,
		// then the other column.
		if (match_client_helper.league_match_data.match_data.home_team_id == GameManager.instance.current_user_data.team_id) {
			team1 = "Team1";
			team2 = "Team2";
		} else {
            team1 = "Team2";
			team2 = "Team1";
		}

		// The user's side bats first in two cases: the user won the toss and chose to bat, or the
		// opponent won and chose to bowl. Only those two branches set home_team_bat_first.
		if (match_event.toss_winner == GameManager.instance.current_user_data.team_id)
		{
			// toss_winner_selection arrives as a string, so it is compared with the Bat enum's
			// integer value turned into a string.
			if (match_event.toss_winner_selection == ((int)CricketEnums.TossSelection.Bat).ToString()) {
				toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "YOU WON THE TOSS AND CHOSE TO BAT";
				home_team_bat_first = true;
				battingOrBowlingIconsAndTeamPower(team1, team2);
			} else {
                toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "YOU WON THE TOSS AND CHOSE TO BOWL";
				battingOrBowlingIconsAndTeamPower(team2, team1);
			}
		} else {
			if (match_event.toss_winner_selection == ((int)CricketEnums.TossSelection.Bat).ToString()) {
				toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "OPPONENT WON THE TOSS AND CHOSE TO BAT";
				battingOrBowlingIconsAndTeamPower(team2, team1);
			} else {
                toss_panel.Find("SimulationPage/TossResult/Text").GetComponent<Text>().text = "OPPONENT WON THE TOSS AND CHOSE TO BOWL";
				home_team_bat_first = true;
				battingOrBowlingIconsAndTeamPower(team1, team2);
			}
		}
		// initializeMatch takes whether the home side bats: it does when it won the toss and chose
		// to bat, or lost it and the winner chose to bowl.
		match_client_helper.league_match_data.match_data.initializeMatch(match_client_helper.league_match_data.match_data.getCurrentInnings(),
			(match_event.toss_winner == match_client_helper.league_match_data.match_data.home_team_id) == (match_event.toss_winner_selection == ((int)CricketEnums.TossSelection.Bat).ToString()));

        // For an animated toss, the team columns slide to their resting positions and the result
        // text slides in over 0.75 seconds. Only when the text arrives does the VS label grow to
        // full size over one second. A toss that is not animated sets only the data and the text.
        if (to_be_simulated) {
			setTeamLogosForTossLeague();

			toss_panel.Find("SimulationPage/TossResult").gameObject.SetActive(true);

			toss_panel.Find("SimulationPage/Teams/Team1").DOMove(toss_panel.Find("SimulationPage/Teams/Team1OriginalPosition").position, 0.75f, false);
            toss_panel.Find("SimulationPage/Teams/Team2").DOMove(toss_panel.Find("SimulationPage/Teams/Team2OriginalPosition").position, 0.75f, false);

			toss_panel.Find("SimulationPage/TossResult").DOMove(toss_panel.Find("SimulationPage/TossResultEndPosition").position, 0.75f, false).OnComplete(() => {
				toss_panel.Find("SimulationPage/Teams/VS").DOScale(1f, 1f);
			});

        }
    }

    /// <summary>
    /// Stores the opening pair's ids from the event and passes them to setBatsman with an empty
    /// first argument.
    /// </summary>
    public void leagueMatchPreinnings(MatchEvent match_event) {
        onstrike_batsman_id = match_event.on_strike_batsman;
        offstrike_batsman_id = match_event.off_strike_batsman;

        setBatsman("", onstrike_batsman_id, offstrike_batsman_id);
    }


    /// <summary>
    /// Records the over's bowler both here and in PlayAreaController before anything is drawn. The
    /// animated path reverses the toss animation: the columns and result text slide back, the
    /// result is hidden and VS shrinks to nothing. Only then are the cards redrawn and the toss
    /// panel swapped for the play area and the match panel.
    /// </summary>
    public void leagueMatchPreOver(MatchEvent match_event, bool to_be_simulated = false) {
        current_bowler_id = match_event.bowler;
        play_area.GetComponent<PlayAreaController>().bowler_id = current_bowler_id;

        setCurrentBowler(match_event.bowler);

        if (to_be_simulated) {
            // startOfOver runs at once, while the tweens below still play.
            startOfOver(false);

			toss_panel.Find("SimulationPage/Teams/Team1").DOMove(toss_panel.Find("SimulationPage/Teams/Team1StartPosition").position, 0.75f, false);
            toss_panel.Find("SimulationPage/Teams/Team2").DOMove(toss_panel.Find("SimulationPage/Teams/Team2StartPosition").position, 0.75f, false);

			toss_panel.Find("SimulationPage/TossResult").DOMove(toss_panel.Find("SimulationPage/TossResultStartPosition").position, 0.75f, false).OnComplete(() => {
                toss_panel.Find("SimulationPage/TossResult").gameObject.SetActive(false);
				
				toss_panel.Find("SimulationPage/Teams/VS").DOScale(0f, 1f).OnComplete(() => {                    
					updateHeaderAndPlayerCardsLeague();

					toss_panel.gameObject.SetActive(false);
					hideOrShowPlayArea(1, false);
					showMatchPanel(true);
				});
            });
        } else {
            // A past over: the match screen shows at once.
            startOfOver(false);
            updateHeaderAndPlayerCardsLeague();
            toss_panel.gameObject.SetActive(false);
            hideOrShowPlayArea(1, false);
            showMatchPanel(true);
        }
    }

    /// <summary>
    /// Stores the striker's id and the runs before handleRunsOnBallLeague runs. In the animated
    /// path refreshBowler starts first as a coroutine, and the over strip and cards are not updated
    /// in this method.
    /// </summary>
    public void leagueMatchRun(MatchEvent match_event, bool to_be_simulated = false) {
        onstrike_batsman_id = match_event.batsman;

		if (to_be_simulated) {
            StartCoroutine(play_area.GetComponent<PlayAreaController>().refreshBowler(match_event, match_client_helper.league_match_data.match_data, 0));
        }

		run_on_current_ball_league = match_event.runs_scored;
        handleRunsOnBallLeague();
        if (!to_be_simulated) {
            // A past ball shows its figures at once, as the animated one does when it lands.
            updateHeaderAndPlayerCardsLeague();
            setScoreLeague(match_event);
        }
    }

	/// <summary>
	/// handleWicketBallLeague runs first on both paths. The animated path then starts refreshBowler
	/// with the same arguments as a run.
	/// </summary>
	public void leagueMatchWicket(MatchEvent match_event, bool to_be_simulated = false) {
		handleWicketBallLeague();

        if (to_be_simulated) {
            StartCoroutine(play_area.GetComponent<PlayAreaController>().refreshBowler(match_event, match_client_helper.league_match_data.match_data, 0));
        } else {
            // A past wicket shows its figures at once, as a past run does; the batsman cards wait
            // for the new batsman, as the striker is out.
            updateLeagueHeader(match_client_helper.league_match_data.match_data);
            renderBowlerCardLeague(match_client_helper.league_match_data.match_data);
            setScoreLeague(match_event);
        }
    }

	/// <summary>
	/// Passes the incoming batsman's id from the event with empty strings for the other two
	/// arguments, then redraws the batsman cards through renderBatsmanLeague.
	/// </summary>
	public void leagueMatchNewBatsman(MatchEvent match_event) {
       setBatsman(match_event.batsman, "", "");
       renderBatsmanLeague();
    }

	/// <summary>
	/// Acts only when the current innings is number 1. It marks the second innings started,
	/// re-initialises the match, then increments the number of the innings getCurrentInnings
	/// returns. Calls in any other innings do nothing.
	/// </summary>
	public void leaguePostInnings(MatchEvent match_event) {

		if (match_client_helper.league_match_data.match_data.getCurrentInnings().number == 1) {
			match_client_helper.league_match_data.match_data.second_innings.started = true;
			
			// The home side bats in the second innings exactly when it did not bat in the first.
			// For example, if home batted first, false is passed and the away side bats.
			if (match_client_helper.league_match_data.match_data.first_innings.batting_team_id == match_client_helper.league_match_data.match_data.home_team_id) {
				match_client_helper.league_match_data.match_data.initializeMatch(match_client_helper.league_match_data.match_data.getCurrentInnings(), false);
			} else {
				match_client_helper.league_match_data.match_data.initializeMatch(match_client_helper.league_match_data.match_data.getCurrentInnings(), true);
			}

			match_client_helper.league_match_data.match_data.getCurrentInnings().number++;
		}
	}

	public void leagueEndMatch(MatchEvent match_event) {
        // Hands the event to victoryPopupLeague, which runs as a coroutine, so this method returns
        // before the popup finishes.
        StartCoroutine(victoryPopupLeague(match_event));
    }
}
