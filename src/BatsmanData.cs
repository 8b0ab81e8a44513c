/*
 * Serializable data holders: BatsmanData holds one batsman's star rating, type and name, and
 * CurrentMatchData tracks the current bowler's runs and wickets, both batsmen's ids, runs and
 * balls faced, and which batsman is on strike.
 */
using UnityEngine;

[System.Serializable]
public class BatsmanData
{
    public int batting_stars;
    public string batsman_type = "";
    public string batsman_name = "";

    public BatsmanData(int stars, string type, string name)
    {
        batting_stars = stars;
        batsman_type = type;
        batsman_name = name;
    }
}
[System.Serializable]
public class CurrentMatchData
{
    public int bowler_id = 0;
	public int bowler_runs_conceeded = 0;
    public int bowler_wickets_taken = 0;

    public int batsman_one_id = 0;
    public int batsman_one_runs = 0;
    public int batsman_one_balls_faced = 0;

    public int batsman_two_id = 0;
    public int batsman_two_runs = 0;
    public int batsman_two_balls_faced = 0;

    public int on_strike_batsman_id = 0;
}
