/*
 * Holds one batter's state for a match innings and turns it into display text and outgoing data.
 * setAsPlaying moves the batter from yet-to-bat to currently batting. Both encodeToJSON and
 * toSendData map that flag to a batting_status of 1 when batting and 2 otherwise, and rename fours
 * and sixes to fours_hit and sixes_hit.
 */
using System;

[Serializable]
public class MatchBattingRecord
{
	/// <summary>
	/// Checks captain first and keeper second, so a player who is both gets "Name (c) (wk)".
	/// </summary>
	public string displayName(string inning_captain_id, string inning_wicket_keeper_id)
	{
		string text = this.player_name;
		if (this.player_id == inning_captain_id)
		{
			text += " (c)";
		}
		if (this.player_id == inning_wicket_keeper_id)
		{
			text += " (wk)";
		}
		return text;
	}

	public void setAsPlaying()
	{
		this.yet_to_bat = false;
		this.currently_batting = true;
	}

	public string encodeToJSON()
	{
		// Any batter not currently batting, including one still yet to bat, is encoded as 2.
		int num = (!this.currently_batting) ? 2 : 1;
		return string.Concat(new object[]
		{
			"{\"player_id\":",
			this.player_id,
			",\"runs_scored\":",
			this.runs_scored,
			",\"balls_faced\":",
			this.balls_faced,
			",\"fours_hit\":",
			this.fours,
			",\"sixes_hit\":",
			this.sixes,
			",\"batting_status\":",
			num,
			"}"
		});
	}

	public SendMatchBattingRecordData toSendData()
	{
		int batting_status = (!this.currently_batting) ? 2 : 1;
		return new SendMatchBattingRecordData
		{
			player_id = this.player_id,
			runs_scored = this.runs_scored,
			balls_faced = this.balls_faced,
			fours_hit = this.fours,
			sixes_hit = this.sixes,
			batting_status = batting_status
		};
	}

	public string getFirstName()
	{
		// Splits at the first space only, so "First Middle Last" gives "First"; with no space the
		// whole name is returned.
		int index = this.player_name.IndexOf(" ");
		if (index < 0)
		{
			return this.player_name;
		}
		return this.player_name.Substring(0, index);
	}

	public string getLastName()
	{
		// When there is no space, IndexOf returns -1 and Substring(0) returns the full name;
		// "First Middle Last" yields "Middle Last".
		return this.player_name.Substring(this.player_name.IndexOf(" ") + 1);
	}

	public string getBattingStyleShortForm()
	{
		// Lowercases before matching, and any style without "left" falls back to "RHB".
		if (this.batting_style_full_name.ToLower().Contains("left"))
		{
			return "LHB";
		}
		return "RHB";
	}

	public string player_id;

	public int ability;

	public int batting_position;

	public string player_name;

	public string mode_of_dismissal;

	public int runs_scored;

	public int balls_faced;

	public int fours;

	public int sixes;

	public bool currently_batting;

	public int form_level;

	public int fitness_level;

	public int experience_level;

	public string batting_style_name;

	public string batting_style_full_name;

	public int stars;

	public float batting_vs_seam_stars;

	public float batting_vs_spin_stars;

	public string form_skill;

	public string fitness_skill;

	public string experience_skill;

	public int form_boost;

	public int fitness_boost;

	public int experience_boost;

	public int batting_pitch_boost;

	public string player_full_name;

	public bool is_on_strike;

	public float flat_aggression_value;

	public int special_abilities_runs_scored;

	public float level_2_fill_amount;

	public int run_on_last_ball;

	public int two_x_runs_duration;

	public float strike_rate;

	public float bat_power = -1f;

	public bool yet_to_bat = true;

	public float aggression_level = 1f;

	public int[] runs_scored_per_field_segment = new int[6];

	public float level_1_fill_amount = 0.5f;

	public int[] last_three_balls = new int[]
	{
		-1,
		-1,
		-1
	};
}
