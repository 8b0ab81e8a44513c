using System.Collections.Generic;
using UnityEngine;
using System;

public class LocalMatchServer : MonoBehaviour
{
	public Match match;
	public LocalMatchEngine match_engine;

	public const int TIME_FOR_TOSS_EVENT = 3;
	public const int TIME_FOR_EACH_RUN_EVENT = 3;
	public const int MAX_BALLS = 60;
	public const int MAX_WICKETS = 10;

	public List<MatchEvent> processed_match_events = new List<MatchEvent>();

	public List<MatchEvent> unprocessed_match_events = new List<MatchEvent>();

	//Runs incurred during previous ball 
	private int previous_ball_run;

	public static LocalMatchServer initializeMatch(Match match)
	{
		LocalMatchServer game_server = new LocalMatchServer();
		game_server.match = match;
		match.initialisePlayersForQuickMatch();
		return game_server;
	}

	public void processEvents(string toss_winner = "", string toss_choice = "", float aggression = 0.5f, List<MatchCard> using_match_cards = null, bool is_card_active = false, //if user has already selected cards
						  int match_number = -1, bool special_ability_boost_applied = false, string ftue_match_step_number = "", string new_batsman_id = "", string bowler_id="")
	{
		//set up for each step so that no leftover variables are present. 
		match_engine = new LocalMatchEngine();
		long event_time = getCurrentEpochTime();
		int last_processed_event_index;
		MatchClient match_client = new MatchClient();
		MatchUIController match_ui_controller = new MatchUIController();
		MatchEvent last_event = new MatchEvent();
		if (processed_match_events.Count != 0) //setup for normal round
		{
			last_processed_event_index = processed_match_events.Count - 1;
			last_event = this.processed_match_events[last_processed_event_index];
		}
		// The checks are tried in this order, and it matters. isPostInningsEvent ignores
		// last_event and only looks at match totals, so it must come before the new batsman, pre
		// over and run checks. End of match must come before pre innings, because both react to
		// POST_INNINGS_EVENT in innings 2.
		if (isCoinTossEvent())
		{
			if(toss_winner == "home")
				addEvent("COIN_TOSS_EVENT", event_time, match.home_team_user_name, match.away_team_user_name, match.home_team_name, match.home_team_id, toss_choice);
			else
				addEvent("COIN_TOSS_EVENT", event_time, match.away_team_user_name, match.home_team_user_name, match.away_team_name, match.away_team_id, toss_choice);
		}
		else if (isEndMatchEvent(last_event))
		{
			// Runs are compared strictly, so equal totals give the win to the second innings
			// batting side.
			match.winner_team_id = match.first_innings.total_runs > match.second_innings.total_runs ? match.first_innings.batting_team_id : match.second_innings.batting_team_id;
			addEvent(event_time, match.winner_team_id, match.result_message);
		}
		else if (isPreInningsEvent(last_event))
		{
			string batsman1 = getBatsmanFromBattingScoreCard(match.getCurrentInnings(), 0);
			string batsman2 = getBatsmanFromBattingScoreCard(match.getCurrentInnings(), 1);
			addEvent("PRE_INNINGS_EVENT", event_time, match.getCurrentInnings().batting_team_id, batsman1, batsman2);
		}
		else if (isPostInningsEvent(last_event))
		{
			addEvent("POST_INNINGS_EVENT", event_time, match.getCurrentInnings().total_runs, match.getCurrentInnings().total_balls, match.getCurrentInnings().total_wickets);
		}
		else if (isNewBatsmanEvent(last_event))
		{
			string newBatsmanIdToSend = getNewBatsmanId();
			addEvent("NEW_BATSMAN_EVENT", event_time, newBatsmanIdToSend);
		}
		else if (isPreOverEvent(last_event))
		{
			//select new bowler
			if (!match.isHomeTeamBatting())
			{
				// Over numbers start at 1. For example, 13 balls bowled gives over 13/6+1 = 3. The
				// home side bowls when the away side bats.
				match_client.setCurrentBowler((match.getCurrentInnings().total_balls / 6) + 1, match.home_team_match_order.bowling_order, match.getCurrentInnings().bowling_score_card, bowler_id);
			}
			else
			{
				match_client.setCurrentBowler((match.getCurrentInnings().total_balls / 6) + 1, match.away_team_match_order.bowling_order, match.getCurrentInnings().bowling_score_card, bowler_id);
			}

			// Read after setCurrentBowler so the event carries the newly chosen bowler.
			addEvent("PRE_OVER_EVENT", event_time, match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id, match.getCurrentInnings().total_balls / 6 + 1);
		}
		else if (isRunOrWicketEvent(last_event))
		{ 
			
			// Run codes: 0 to 6 except 5 are runs off the bat, 7 is a wicket, and 5 or any other
			// value is sent as an extra.
			int run = match_engine.getRun(match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id), match.getOnstrikeBatsmanBattingRecord(),
											match.returnPlayerByID(match.getCurrentlyBowlingPlayersMatchBowlingRecords().player_id), match.getCurrentlyBowlingPlayersMatchBowlingRecords(),
											match.match_type, match.getCurrentInnings().number == 1, match.getCurrentInnings().total_balls, previous_ball_run, getCurrentRunRate(), getRequiredRunRate(), aggression,
											is_card_active, using_match_cards, match_number,
											match.getCurrentInnings().batting_team_id == GameManager.instance.current_user_data.team_id || (match_number == 2 || match_number == 3) && match.getCurrentInnings().number == 2,
											match_number == 2 || match_number == 3, //tutorial matches
											false);
			// In tutorial match 1 a wicket in the second innings is turned into a dot ball.
			if (match_number == 1 && match.getCurrentInnings().number == 2)
			{
				if (run == 7)
				{
					run = 0; //dot ball because in first tutorial match we don't want the ftue to lose, they're 45/1 at the time of wicket ball
				}

			}
			// This runs after the tutorial override, so it also applies in tutorial match 1. A
			// level second innings on its last ball, or on a wicket ball with nine down, becomes a
			// six so the match is never tied.
			if (isTieHappening(run))
			{
				run = 6;
			}
			//if we're using the third tutorial match, we do not want the user to get a wicket ball >43 balls so we create wicket within 1 and 2 ball movement
			if (match_number == 2 && match.getCurrentInnings().number == 2 && match.getCurrentInnings().total_balls < 43)
			{
				//should be after 4th ball while bowling
				//these would be 3 and 9 ball deliveries
				if (match.getCurrentInnings().total_balls % 6 == 3) //1 occurs always after 4 bowled, so 1:5 2:11 3:17
				{
					run = 1; //2 hand 6 opposite pad to keep the required run rate down since we lose a wicket
				}
				else {
					run = 0; //dot balls
				}

			}
			// Stored after all overrides, so the engine sees the run that was actually sent on the
			// next ball.
			previous_ball_run = run;
			if (run == 7)
			{
				string wickettype = "CAUGHT";
				addEvent("WICKET_EVENT", event_time, run, match.getOnstrikeBatsmanBattingRecord().player_id,"", true, wickettype);
			}
			else if ((run >= 0 && run <= 6) && run != 5)
			{
				addEvent("RUN_EVENT", event_time, run, match.getOnstrikeBatsmanBattingRecord().player_id);
			}
			else
			{
				addEvent("EXTRA_RUNS_EVENT", event_time, run.ToString(), match.getOnstrikeBatsmanBattingRecord().player_id);
			}
		}
	}

	/// <summary>
	/// Every bowler is cleared first, so at most the one whose id matches bowler_id is marked as
	/// bowling. If no id matches, nobody is bowling.
	/// </summary>
	public void setCurrentBowler(int over, List<BowlingPosition> positions, List<MatchBowlingRecord> bowling_guys, string bowler_id="")
	{
		foreach (MatchBowlingRecord bowling_record in bowling_guys)
		{
			if (bowling_record.currently_bowling)
			{
				bowling_record.currently_bowling = false;
			}

		}
		foreach (MatchBowlingRecord bowling_record in bowling_guys)
		{
			if (bowling_record.player_id == bowler_id)
			{
				bowling_record.currently_bowling = true;
			}
		}
	}

	/// <summary>
	/// True when the second innings is level on its final ball (ball index 59) or would be left level
	/// by it, or level with nine down and this ball is a wicket (code 7).
	/// </summary>
	private bool isTieHappening(int wicket_ball)
	{
		if (match.getCurrentInnings().number == 2)
		{
			if (match.getCurrentInnings().total_balls == LocalMatchServer.MAX_BALLS - 1 &&
			(match.first_innings.total_runs == match.getCurrentInnings().total_runs
			|| match.first_innings.total_runs == match.getCurrentInnings().total_runs + (wicket_ball == 7 ? 0 : wicket_ball)))
			{
				return true;
			}
			else if (match.getCurrentInnings().total_wickets == LocalMatchServer.MAX_WICKETS - 1
				&& match.first_innings.total_runs == match.getCurrentInnings().total_runs
				&& wicket_ball == 7)
			{
				return true;
			}
		}
		return false;
	}

	public void addEvent(string type, long epoch_time, string home_captains_name = "", string away_captains_name = "", string toss_winner = "", string toss_winner_id = "", string toss_winner_selection = "")
	{
		MatchEvent my_event = buildEvent(type, epoch_time);
		my_event.home_captains_name = home_captains_name;
		my_event.away_captains_name = away_captains_name;
		my_event.toss_winner = toss_winner;
		my_event.toss_winner_team = toss_winner_id;
		my_event.toss_winner_selection = toss_winner_selection;
		addEvent(my_event);
	}

	public void addEvent(string type, long epoch_time, string batting_team_id, string on_strike_batsman, string off_strike_batsman)
	{
		MatchEvent my_event = buildEvent(type, epoch_time);
		my_event.batting_team = batting_team_id;
		my_event.on_strike_batsman = on_strike_batsman;
		my_event.off_strike_batsman = off_strike_batsman;
		addEvent(my_event);
	}

	public void addEvent(string type, long epoch_time, string bowler_id, int over_no)
	{
		// Every over event uses the same 0.1 second duration.
		MatchEvent my_event = buildEvent(type, epoch_time);
		my_event.bowler = bowler_id;
		//duration set to 0.1 to avoid the possibilty of it being 0
		my_event.over_no = over_no;
		my_event.duration = 0.1f;
		addEvent(my_event);
	}

	public void addEvent(string type, long epoch_time, int runs_scored, string batsman_id, string extra_run_event_type = "", bool is_wicket = false, string wicket_type = "", string fielder_id = "")
	{
		MatchEvent my_event = buildEvent(type, epoch_time);
		my_event.batsman = batsman_id;
		if (is_wicket)
		{
			my_event.wicket_type = wicket_type;
			my_event.fielder = fielder_id;
			// A wicket is shown for TIME_FOR_TOSS_EVENT (3) seconds. Boundaries below get 4
			// seconds. Other runs keep the default from MatchEvent.
			my_event.duration = TIME_FOR_TOSS_EVENT;
		}
		else
		{
			my_event.runs_scored = runs_scored;
			if (runs_scored == 6 || runs_scored == 4)
			{
				my_event.duration = 4f;
			}
			my_event.extra_run_event_type = extra_run_event_type;
		}
		addEvent(my_event);
	}

	public void addEvent(string type, long epoch_time, int total_runs, int total_balls_bowled, int total_wickets) //post innings event 
	{
		MatchEvent my_event = buildEvent(type, epoch_time);
		my_event.total_runs = total_runs;
		my_event.total_balls_bowled = total_balls_bowled;
		my_event.total_wickets = total_wickets;
		addEvent(my_event);
	}

	public void addEvent(string type, long epoch_time, string next_batsman_id) //new batsman event 
	{
		MatchEvent my_event = buildEvent(type, epoch_time);
		my_event.next_batsman_id = next_batsman_id;
		//duration set to 0.1 to avoid the possibilty of it being 0
		my_event.duration = 0.1f;
		addEvent(my_event);
	}

	public void addEvent(long epoch_time, string match_winner_id, string match_win_description) //match end event 
	{
		MatchEvent my_event = buildEvent("END_MATCH_EVENT", epoch_time);
		my_event.winner = match_winner_id;
		my_event.description = match_win_description;
		addEvent(my_event);
	}

	public void addEvent(MatchEvent mEvent)
	{
		unprocessed_match_events.Add(mEvent);
	}

	/// <summary>
	/// Score and bowling records are attached only once some event exists. The first event, the
	/// coin toss, carries none of them.
	/// </summary>
	public MatchEvent buildEvent(string event_type, long epoch_time = 0)
	{
		MatchEvent match_event = new MatchEvent();
		match_event.type = event_type;
		if(unprocessed_match_events.Count != 0 || processed_match_events.Count != 0)
		{
			match_event.inning_number = match.getCurrentInnings().number;
			match_event.onstrike_record = match.getOnstrikeBatsmanBattingRecord();
			match_event.offstrike_record = match.getOffstrikeBatsmanBattingRecord();
			match_event.bowling_record = match.getCurrentlyBowlingPlayersMatchBowlingRecords();
		}
		match_event.time = epoch_time;
		return match_event;
	}

	public long getCurrentEpochTime()
	{
		// Whole seconds since the Unix epoch in UTC. The fractional part is truncated.
		long unix_timestamp = (long) (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		return unix_timestamp;
	}

	public string getBatsmanFromBattingScoreCard(MatchInning inning, int i)
	{
		return inning.batting_score_card[i].player_id;
	}

	/// <summary>
	/// Only the very first call in innings 1 gets here, because the toss is decided while both
	/// event lists are empty.
	/// </summary>
	public bool isCoinTossEvent()
	{
		if(processed_match_events.Count == 0 && unprocessed_match_events.Count == 0 && match.getCurrentInnings().number == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Innings 2 opens straight after innings 1 reports POST_INNINGS_EVENT.
	/// </summary>
	public bool isPreInningsEvent(MatchEvent last_event)
	{
		if (last_event.type.Equals("COIN_TOSS_EVENT"))
		{
			return true;
		}
		else if (last_event.type.Equals("POST_INNINGS_EVENT") && match.getCurrentInnings().number == 2)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// A new over starts after every sixth ball, but never at ball 0 or at MAX_BALLS, and never
	/// twice in a row.
	/// </summary>
	public bool isPreOverEvent(MatchEvent last_event)
	{
		if (last_event.type.Equals("PRE_INNINGS_EVENT"))
		{
			// Pre innings event is a pre over event
			return true;
		}
		else if (last_event.type.Equals("PRE_OVER_EVENT"))
		{
			// Last event is a pre over event so the next pre over event will be after 1 ball (run or wicket)
			return false;
		}
		else if (match.getCurrentInnings().total_balls == 0 || match.getCurrentInnings().total_balls == LocalMatchServer.MAX_BALLS) //0 balls in means starting of an innings, max balls means this there are no more balls to bowl left
		{
			return false;
		}
		else if (!last_event.type.Equals("PRE_INNINGS_EVENT") && match.getCurrentInnings().total_balls % 6 == 0)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// Any ball count below MAX_BALLS makes the != test pass, so a ball follows a run, wicket or
	/// new batsman whenever the innings is not yet at 60 balls.
	/// </summary>
	public bool isRunOrWicketEvent(MatchEvent last_event)
	{
		if (match.getCurrentInnings().total_balls == LocalMatchServer.MAX_BALLS)
		{
			//Innings is complete, no more balls can be bowled
			return false;
		}
		else if (last_event.type.Equals("PRE_OVER_EVENT"))
		{
			//Over was about to start, so we are now bowling one ball (run or wicket)
			return true;
		}
		else if (last_event.type.Equals("RUN_EVENT"))
		{
			//One ball (run/wicket) has been bowled. Further balls need to be bowled until the innings is complete or wickets are complete.
			if (match.getCurrentInnings().total_balls != LocalMatchServer.MAX_BALLS || match.getCurrentInnings().total_wickets != LocalMatchServer.MAX_WICKETS)
				return true;
		}
		else if (last_event.type.Equals("WICKET_EVENT"))
		{
			//One ball (run/wicket) has been bowled. Further balls need to be bowled until the innings is complete OR wickets run out.
			if (match.getCurrentInnings().total_balls != LocalMatchServer.MAX_BALLS || match.getCurrentInnings().total_wickets != LocalMatchServer.MAX_WICKETS)
				return true;
		}
		else if (last_event.type.Equals("NEW_BATSMAN_EVENT"))
		{
			//One ball (run/wicket) has been bowled. Further balls need to be bowled until the innings is complete OR wickets run out.
			if (match.getCurrentInnings().total_balls != LocalMatchServer.MAX_BALLS || match.getCurrentInnings().total_wickets != LocalMatchServer.MAX_WICKETS)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Every wicket before ball 60 calls in the next batsman.
	/// </summary>
	public bool isNewBatsmanEvent(MatchEvent last_event)
	{
		if (last_event.type.Equals("WICKET_EVENT"))
		{
			//One ball (run/wicket) has been bowled. Further balls need to be bowled until the innings is complete OR wickets run out.
			if (match.getCurrentInnings().total_balls != LocalMatchServer.MAX_BALLS || match.getCurrentInnings().total_wickets != LocalMatchServer.MAX_WICKETS)
				return true;
		}
		return false;
	}

	/// <summary>
	/// An innings ends at 60 balls, at 10 wickets, or when the second innings has passed the first
	/// innings total.
	/// </summary>
	public bool isPostInningsEvent(MatchEvent last_event)
	{
		//Match has progressed to current point - an innings is complete
		if (match.getCurrentInnings().total_balls == LocalMatchServer.MAX_BALLS || match.getCurrentInnings().total_wickets == LocalMatchServer.MAX_WICKETS || match.first_innings.total_runs < match.second_innings.total_runs)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The match ends only after the second innings has posted its totals, and only when one of the
	/// innings-ending conditions holds.
	/// </summary>
	public bool isEndMatchEvent(MatchEvent last_event)
	{
		if (last_event.type.Equals("POST_INNINGS_EVENT") && match.getCurrentInnings().number == 2)
		{
			if(match.getCurrentInnings().total_balls == LocalMatchServer.MAX_BALLS || match.getCurrentInnings().total_wickets == LocalMatchServer.MAX_WICKETS || match.first_innings.total_runs < match.second_innings.total_runs )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first batsman in card order who is still marked yet_to_bat, or null when
	/// everyone has batted.
	/// </summary>
	public string getNewBatsmanId()
	{
		foreach(MatchBattingRecord batting_score_card_record in match.getCurrentInnings().batting_score_card)
		{
			if(batting_score_card_record.yet_to_bat == true)
			{
				return batting_score_card_record.player_id;
			}
		}
		return null;
	}

	/// <summary>
	/// Runs per over. For example, 30 runs off 24 balls gives 30*6/24 = 7.5. This is float
	/// division, so with 0 balls the result is not finite and no exception is thrown.
	/// </summary>
	public float getCurrentRunRate()
	{
		float n1 = match.getCurrentInnings().total_runs;
		float n2 = match.getCurrentInnings().total_balls;
		return (n1*6/n2);
	}

	/// <summary>
	/// Runs per over needed to win, which is one more than the first innings total. For example, a
	/// target of 120 with 100 scored off 48 balls gives 21*6/12 = 10.5. In the first innings it
	/// returns -1.
	/// </summary>
	public float getRequiredRunRate()
	{
		if(match.getCurrentInnings().number == 2)
		{
			float n1 = match.first_innings.total_runs -  match.getCurrentInnings().total_runs + 1;
			float n2 = LocalMatchServer.MAX_BALLS - match.getCurrentInnings().total_balls;
			return (n1*6/n2);
		}
		return -1;
	}
}

/// <summary>
/// Pairs an input type name with an optional Bundle. createWithoutData leaves input_data null.
/// </summary>
public class LocalMatchServerInput
{
	public string input_type;
	public Bundle input_data;

	public static LocalMatchServerInput createWithoutData(string input_type)
	{
		LocalMatchServerInput mInput = new LocalMatchServerInput{ input_type = input_type};
		return mInput;
	}

	public static LocalMatchServerInput create(string input_type, Bundle data_bundle)
	{
		LocalMatchServerInput mInput = new LocalMatchServerInput{ input_type = input_type, input_data = data_bundle };
		return mInput;
	}
}
