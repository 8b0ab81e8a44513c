using System;

[Serializable]
public class MatchBowlingRecord
{
	public string player_id;

	public int ability;

	/// <summary>
	/// Over number from the bowling order for the away side, list position for the home side (see
	/// Match.setHomeAsBattingInInnings / setHomeAsBowlingInInnings).
	/// </summary>
	public int bowling_position;

	public string player_name;

	public string bowler_type;

	public string bowling_style_full_name;

	public int balls_bowled;

	public int runs_conceded;

	public int wickets;

	public int dots;

	public int fours_conceded;

	public int sixes_conceded;

	public bool currently_bowling;

	/// <summary>
	/// Dot balls bowled since the bowler's special ability was last used; set back by
	/// MatchClient.setSpecialAbilityRunsForPlayer.
	/// </summary>
	public int special_abilities_dot_balls;

	public float level_2_fill_amount;

	/// <summary>
	/// Runs conceded on the last ball, read by the ability meter and cleared through
	/// MatchClient.changeRunOnLastBall.
	/// </summary>
	public int run_on_last_ball;

	public float aggression_level = 1f;

	public float level_1_fill_amount = 0.5f;
}
