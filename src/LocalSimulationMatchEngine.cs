/*
 * Produces one simulated cricket ball outcome per call as an integer code, where 0, 1, 2, 4 and 6
 * are runs and 7 is a wicket. runPerball rolls against fixed probability bands that shift with
 * star difference and aggression, with separate rules for a tutorial match and two world-tour
 * matches. runScoredPerball and runScoredPerBallForArena first fill the prob_ fields through
 * getWicketAndBoundaryProbability and then draw from them with getRunsScoredOnCurrentBall, so
 * those two calls must stay in that order. Both methods then reshape the draw with make_user_win
 * rate checks, scripted arrays and last-ball rules tied to the chase target. State persists on the
 * instance between balls: tutorial counters reset on ball 0, first_innings_target is chosen once,
 * and total_overs stays at 20 for every later call once the arena method has run.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalSimulationMatchEngine  {

    /// <summary>
    /// Previous ball's code as passed in by the caller; getRunsScoredOnCurrentBall reads it to
    /// soften a second wicket or a second six in a row. It stays -1 until a showdown method sets
    /// it.
    /// </summary>
    int runs_scored_on_previous_ball = -1;

    int match_one_target = 51, match_two_target = 57;

    /// <summary>
    /// Innings length in overs, used by requiredRunRate and by the last-overs checks; with 5 overs
    /// the innings has ball indexes 0 to 29. runScoredPerBallForArena sets it to 20 and nothing
    /// here sets it back, so later calls on the same instance use 20.
    /// </summary>
    int total_overs = 5;

    /// <summary>
    /// Scripted user batting runs, indexed by ball number in f5_first_match_script_batsmen;
    /// runScoredPerball replaces the whole array with the caller's array the first time scripted
    /// runs are requested.
    /// </summary>
    int[] batting_runs_scored_in_first_f5 = new int[12];

    /// <summary>
    /// Scripted opponent runs, indexed by ball number in f5_first_match_script_bowler, with no
    /// length check there; replaced together with the batting array.
    /// </summary>
    int[] opponent_runs_scored_in_first_f5 = new int[6];
    // five over match users.
    int[] f5_match_automated_script = new int[] { 1, 0, 4, 2, 0, 1, 2, 2, 0, 1, 4, 0, 6, 7, 1, 1, 0, 4, 1, 2, 0, 0, 6, 1, 2, 7, 0, 1, 2, 4 };

    
    /// <summary>
    /// Arena script: 120 codes, six per over for 20 overs, read by runScoredPerBallForArena at
    /// total_ball_number, so an index outside 0 to 119 throws. A 7 here is a wicket.
    /// </summary>
    int[] f5_match_automated_script_arena = new int[]
{
   4, 0, 1, 2, 0, 1,// 1st over
   2, 1, 0, 1, 4, 0, //2nd over
   2, 0, 1, 2, 0, 1, // 3rd over
   1, 2, 0,  0, 6, 1, //4th over
    1, 7, 0, 1, 2, 1, //5th over
   1, 2, 4, 2, 0, 1, // 6th over
   2, 2, 0, 1, 4, 0, // 7th over
   2, 0, 1, 2, 1, 4, // 8th over
   1, 4, 0, 0, 1, 6, // 9th over
   1, 1, 0, 1, 2, 0, // 10th over
    0, 4, 1, 2, 0, 1, // 11th over
    2, 6, 0, 1, 4, 0, // 12th over
    2, 0, 4, 1, 2, 4, // 13th over
    1, 2, 0, 0, 4, 1, // 14th over
    4, 0, 2, 1, 2, 4, // 15th over
    1, 0, 4, 2, 0, 1,// 16th over
    2, 0, 2, 1, 4, 6, // 17th over
    6, 2, 1, 1, 0, 4, // 18 over
     1, 2, 0, 0, 6, 1, // 19th over
     6, 4, 6, 4, 6, 6 // 20th over
};
   
    /// <summary>
    /// -1 means no generated target yet; generateTagret fills it once, and the make_user_win rate
    /// checks in runScoredPerball chase this value.
    /// </summary>
    int first_innings_target = - 1;

    /// <summary>
    /// Overwritten with the caller's target on every first-innings showdown ball; generateTagret
    /// also writes it.
    /// </summary>
    int second_innings_target = - 1;
    
    /// <summary>
    /// Forced wickets from dot results in the tutorial branch, capped at two and reset on ball 0.
    /// </summary>
    int count_of_wicket_lost_due_to_dot_ball = 0;

    // cap on how much wicket can user lose in case of bad worst rating ?
    int count_of_wicket_lost_due_to_rating_diff = 0;

    /// <summary>
    /// Tutorial-branch tallies of dots, singles and twos for defensive user batting, reset on ball
    /// 0; every sixth one is upgraded one step.
    /// </summary>
    int number_of_dot = 0, number_of_single = 0, number_of_doubles = 0;

    /// <summary>
    /// Written only in the tutorial branch of runPerball and read by its later tutorial checks.
    /// </summary>
    float current_run_rate = 0.0f, required_run_rate = 0.0f;

    /// <summary>
    /// Tutorial-branch runs still needed, counted against a fixed 12 runs an over (60 for five
    /// overs) minus the current score.
    /// </summary>
    float requied_runs_to_win = 0.0f;

    /// <summary>
    /// Wickets the user has lost in the current over; reset when total_ball_number is a multiple of
    /// 6 and read by the world-tour rules.
    /// </summary>
    int current_over_wickets_lost = 0;

    /// <summary>
    /// Latches true once scripted arrays have been copied in, so later calls do not replace them
    /// again.
    /// </summary>
    bool use_scripted_runs_for_first_f5 = false;

    /// <summary>
    /// Set on ball 0 of world_tour_win_match_1 with the elixir flag, and cleared once the user
    /// leaves aggression 3 after the early balls.
    /// </summary>
    bool user_tutorial_script_running = false;

    /// <summary>
    /// Shared result slot: the draw, the helpers preventUserFromLosingWickets and the f5 script
    /// methods write it, and both showdown methods return it.
    /// </summary>
    int runs_scored_on_current_ball = 0;

    /// <summary>
    /// Aggression code that updateProbabilitiesBasedOnAggression matches against 0, 1, 3 and 4; any
    /// other value, such as 2, leaves the base probabilities unchanged.
    /// </summary>
    double user_player_in_action_agg_value = 0;

    int last_ball_runs_scored = 0;

    bool is_user_bowling = false;

    int current_over_number = 0;

    int current_over_ball = 0;

    /// <summary>
    /// Copy of the star difference last passed to getWicketAndBoundaryProbability.
    /// </summary>
    double bat_vs_bowler_star_difference = 0;

    /// <summary>
    /// Percentage points; together with prob_4_and_6 and prob_0, prob_1 and prob_2 it forms the
    /// table that getRunsScoredOnCurrentBall draws from, and after getWicketAndBoundaryProbability
    /// the five add up to 100.
    /// </summary>
    double prob_w = 0;  // if user is batsman then means wicket and if user is bowler then means wicket decreased

    double prob_4_and_6 = 0 ; // if user is on strike playing then prob of 4,6 run else if user is bowling then it means wickets.
    
    /// <summary>
    /// prob_4 and prob_6 are changed only by the two updateRunsProbability methods; the draw reads
    /// the combined prob_4_and_6 instead.
    /// </summary>
    double prob_0 = 0 , prob_1 = 0, prob_2 = 0, prob_4 = 0, prob_6 = 0;

    /// <summary>
    /// Run rates worked out as if the current ball were already bowled, for the make_user_win
    /// adjustments.
    /// </summary>
    float innings_current_run_rate, innings_required_run_rate;

    /// <summary>
    /// Returns one ball's code from a 0 to 100 roll. The tutorial match splits the roll into a
    /// boundary/wicket group and a run/dot group. Other matches use cumulative bands red (wicket),
    /// blue (dot), white (single) and purple (two), with anything above them a boundary. Shared
    /// last-ball target rules run at the end. total_ball_number is the zero-based ball index in the
    /// innings.
    /// </summary>
    public int runPerball(string match_type, int total_ball_number, bool is_user_bowling, double star_difference, int current_innings_total_score, int current_inning_wickets, float current_strike_aggression_value , float bowling_aggression, int target_for_second_innings, int max_no_of_wickets_allowed , int last_ball_result)
    {
        // Start-of-roll band widths; white is recomputed below, and the tutorial branch reuses
        // blue, purple and white as sub-bands.
        double blue = 15;
        double purple = 15, white = 15;
        // Despite its name this is the zero-based over index. Example: ball index 17 gives over 2
        // here and ball 5 of that over in the next line.
        int current_ball_number = total_ball_number / 6;
        int last_digit_total_ball_number = total_ball_number % 6;
        int score = 0;

        int out_come_type = 0;
        int wicket_type = 0;
        
        double red_probability = 0, yellow_probability = 0;
        // Tutorial split: 20 points go to the boundary/wicket group and 80 to the run/dot group
        // before aggression scales them.
        double green_probability = 20, orange_probability = 80;

        // Clamps star difference to the range -4 to 4, which keeps the band formulas below
        // bounded.
        if(star_difference > 4)
        {
            star_difference = 4;
        }
        else if(star_difference < -4)
        {
            star_difference = -4;
        }

        // Wicket band as a quadratic in star difference, rounded to a whole point. Examples: 0
        // gives 14, 4 gives 0 (5.96 - 19.6 + 14.07 = 0.43) and -4 gives 40.
        red_probability = Math.Round((0.3723 * star_difference * star_difference) - (4.9 * star_difference) + 14.074, 0);

        // Example: star difference 0 gives 30, 4 gives 46 and -4 gives 14; this band is not tested
        // in the roll and only narrows white.
        yellow_probability = 30 + (4 * star_difference);

        // With star difference 0: 70 - (14 + 30) = 26 points for a single.
        white = 70 - (red_probability + yellow_probability);

        // The user's own aggression drives the bands: batting aggression when batting, bowling
        // aggression when bowling.
        float current_strike_aggression = 0;

        if (!is_user_bowling)
        {
            current_strike_aggression = current_strike_aggression_value;
        }
        else if (is_user_bowling)
        {
            current_strike_aggression = bowling_aggression;
        }
        // Ball 0 starts an innings, so the tutorial counters and forced-wicket caps start over.
        if (total_ball_number == 0)
        {
            count_of_wicket_lost_due_to_dot_ball = 0;
            count_of_wicket_lost_due_to_rating_diff = 0;
            number_of_dot = 0;
            number_of_single = 0;
            number_of_doubles = 0;
        }

        // At the start of each over the previous ball's result is dropped, so after-wicket and
        // after-run band shifts never carry across overs, and the per-over wicket count restarts.
        if (total_ball_number % 6 == 0)
        {
            last_ball_result = -1;
            current_over_wickets_lost = 0;
        }

        #region Probablility Calculations
        if (match_type == "tutorial_match_1")
        {
            // Aggression 2 moves the split to 30/70, and aggression 0 moves it to 10/90.
            if (current_strike_aggression == 2)
            {
                green_probability *= 1.5f;
                orange_probability *= 0.875f;
            }
            else if (current_strike_aggression == 0)
            {
                green_probability *= 0.5f;
                orange_probability *= 1.125f;
            }

            // Sub-bands inside the boundary/wicket group: four, six, then wicket. Example at green
            // 20 and star difference 0: blue 10, purple 5, white 5.
            blue = (green_probability / 2);
            purple = (green_probability / 4 + (green_probability / 16) * star_difference);
            white = ((green_probability / 2) - purple);

            // Sub-bands inside the run/dot group: single, two, then dot. At 80 and star difference
            // 0 these are 40, 20 and 20.
            double orange = (orange_probability / 2);
            double green = (orange_probability / 4 +  (orange_probability / 16) * star_difference);
            double yellow = (orange_probability / 2 - green);

            System.Random rand = new System.Random();

            // Next(0, 101) yields 0 to 100 inclusive, 101 values.
            int randomnumber = rand.Next(0, 101);

            // Example at 20: rolls 0 to 20 (21 of 101 values) fall into the boundary/wicket group.
            if (randomnumber <= green_probability)
            {
                wicket_type = 1;

                // Example at 20: 0 to 10 gives a four, 11 to 15 a six, and 16 to 20 a wicket. The
                // extra 1 in the last bound makes the three bands cover the whole sub-roll.
                int random_boundary_number = rand.Next(0, (int) green_probability + 1);
                
                if (random_boundary_number >= 0 && random_boundary_number <= blue)
                {
                    out_come_type = 1;
                    score = 4;
                }
                else if (random_boundary_number > blue && random_boundary_number <= blue + purple)
                {
                    out_come_type = 2;
                    score = 6;
                }
                else if (random_boundary_number > blue + purple && random_boundary_number <= blue + purple + 1 + white)
                {
                    out_come_type = 3;
                    score = 7;//for wicket
                }
            }
            else if (randomnumber > green_probability)
            {
                wicket_type = 2;

                // Example at 80: 0 to 40 gives a single, 41 to 60 a two and 61 to 80 a dot.
                int random_run_or_wicket_number = rand.Next(0, (int)orange_probability + 1);

                if (random_run_or_wicket_number >= 0 && random_run_or_wicket_number <= orange)
                {
                    out_come_type = 1;
                    score = 1;
                }
                else if (random_run_or_wicket_number > orange && random_run_or_wicket_number <= orange + green)
                {
                    out_come_type = 2;
                    score = 2;
                }
                else if (random_run_or_wicket_number > orange + green && random_run_or_wicket_number <= orange + green + yellow)
                {
                    out_come_type = 3;
                    score = 0; // for wicket
                }
            }
            if (!is_user_bowling)
            {
                // For defensive batting the tally counts the rolled result, and the sixth of each
                // kind is upgraded: a dot becomes 1, a single becomes 2 and a two becomes 4.
                if (wicket_type == 2 && current_strike_aggression == 0)
                {
                    if (score == 0)
                    {
                        number_of_dot++;
                    }
                    else if (score == 1)
                    {
                        number_of_single++;
                    }
                    else if (score == 2)
                    {
                        number_of_doubles++;
                    }
                    if (number_of_dot % 6 == 0 && score == 0 && number_of_dot != 0)
                    {
                        score = 1;
                    }
                    else if (number_of_single % 6 == 0 && score == 1 && number_of_single != 0)
                    {
                        score = 2;
                    }
                    else if (number_of_doubles % 6 == 0 && score == 2 && number_of_doubles != 0)
                    {
                        score = 4;
                    }
                }

                // When the batter is rated two or more stars worse, each ball has an even chance
                // of becoming a wicket, at most twice per innings.
                if (star_difference <= -2 && count_of_wicket_lost_due_to_rating_diff < 2 && rand.Next(0, 2) == 0)
                {
                    score = 7;
                    count_of_wicket_lost_due_to_rating_diff++;
                }

                // Dot results may turn into wickets, with odds of 1 in 2 for aggression 2, 1 in 4
                // for aggression 1 and 1 in 5 for aggression 0, sharing a cap of two per innings.
                if (count_of_wicket_lost_due_to_dot_ball < 2)
                {
                    if (wicket_type == 2 && out_come_type == 3 && current_strike_aggression == 2 )
                    {
                        if (rand.Next(0, 2) == 0)
                        {
                            score = 7;
                            count_of_wicket_lost_due_to_dot_ball++;
                        }
                    }
                    else if (wicket_type == 2 && out_come_type == 3 && current_strike_aggression == 1 )
                    {
                        if (rand.Next(0, 4) == 0)
                        {
                            score = 7;
                            count_of_wicket_lost_due_to_dot_ball++;
                        }
                    }
                    else if (wicket_type == 2 && out_come_type == 3 && current_strike_aggression == 0 && rand.Next(0, 5) == 0)
                    {
                        score = 7;
                        count_of_wicket_lost_due_to_dot_ball++;
                    }
                }
            }
            // This repeats the outer match_type condition, so inside this branch it always holds.
            if (match_type == "tutorial_match_1")
            {
                requied_runs_to_win = (total_overs * 12) - current_innings_total_score;//how many run required n current innings
                // Example with five overs: 60 - 30 = 30 runs needed at ball 18 leaves 12 balls,
                // giving a required rate of 15.
                required_run_rate = requiredRunRate((int)requied_runs_to_win, total_ball_number);
                // On ball 0 this divides by zero in float arithmetic; with a score of 0 the result
                // is NaN, which makes each later comparison with it false.
                current_run_rate = currentRunRate(current_innings_total_score, total_ball_number);
                // Fours and sixes are kept; any other result may be upgraded when the user is
                // behind the rate.
                switch (score)
                {
                    case 4:
                    case 6:
                        break;
                    default:
                        if (!is_user_bowling)
                        {
                            // Applies to the third- and fourth-last overs (overs 2 and 3 of five)
                            // on the third and sixth ball of the over.
                            if (current_ball_number >= total_overs - 3 && current_ball_number < total_overs - 1)
                            {
                                if ((last_digit_total_ball_number == 2 || last_digit_total_ball_number == 5))
                                {
                                    // Example: current 6 against required 10 gives 9 <= 10, so a
                                    // four. At current 8 the first test fails and the second gives
                                    // a two.
                                    if ((1.5f * current_run_rate) <= required_run_rate)
                                    {
                                        score = 4;
                                        break;
                                    }
                                    else if (current_run_rate <= required_run_rate)
                                    {
                                        score = 2;
                                        break;
                                    }
                                    // Leaving the switch here skips the second-last-over checks on
                                    // these two balls.
                                    break;
                                }
                            }
                            // Second-last over: on its second ball with more than 21 needed the
                            // ball becomes a four (defensive) or a six; on its fourth ball with
                            // more than 13 needed it becomes a six.
                            if (current_ball_number == total_overs - 2)
                            {
                                if (current_run_rate < required_run_rate && score != 4 && score != 6)
                                {
                                    if (requied_runs_to_win > 21 && last_digit_total_ball_number == 1)
                                    {
                                        if (current_strike_aggression == 0)
                                        {
                                            score = 4;
                                        }
                                        else
                                        {
                                            score = 6;
                                        }
                                    }
                                    else if (requied_runs_to_win > 13 && last_digit_total_ball_number == 3)
                                    {
                                        score = 6;
                                    }
                                }
                            }
                            else if (current_ball_number == total_overs - 1)
                            {
                                // Final over: when the current rate is below 70% of the required
                                // rate, a non-boundary becomes a six at aggression 1 or 2, or a
                                // four at aggression 0.
                                if (current_run_rate < (0.7 * required_run_rate) && score != 4 && score != 6)
                                {

                                    if (current_strike_aggression == 2 || current_strike_aggression == 1)
                                    {
                                        score = 6;
                                    }
                                    else if (current_strike_aggression == 0)
                                    {
                                        score = 4;
                                    }
                                }
                            }
                        }

                        break;
                }

                // From the third ball of the final over, every non-boundary result, wickets
                // included and whoever bowls, becomes a six at star difference 0 or above, or a
                // four below it.
                if (current_ball_number == total_overs - 1 && last_digit_total_ball_number > 1 && score != 4 && score != 6)
                {
                    if (star_difference >= 0)
                    {
                        score = 6;
                    }
                    else
                    {
                        score = 4;
                    }
                }
                
            }

            // A user wicket on ball 0, 1 or 2 is replaced. score is 7 on entry, so a non-negative
            // star difference gives 1; otherwise an even draw gives 0, 1, 2 or 4.
            if (total_ball_number < 3 && !is_user_bowling && score == 7)
            {
                if (star_difference >= 0)
                {
                    if (score == 2)
                    {
                        score = 4;
                    }
                    else if (score == 1)
                    {
                        score = 2;
                    }
                    else
                    {
                        score = 1;
                    }
                }
                else
                {
                    int num = rand.Next(0, 4);
                    if (num == 0)
                    {
                        score = 0;
                    }
                    else if (num == 1)
                    {
                        score = 1;
                    }
                    else if (num == 2)
                    {
                        score = 2;
                    }
                    else if (num == 3)
                    {
                        score = 4;
                    }
                }
            }
           

            // On entry score is 7 and the user is batting, so the first test (score < 4) fails and
            // the seven-way draw runs: 0, 1, 2, 2, 4, 4 or 6. The last wicket is not lost here.
            if (current_inning_wickets == max_no_of_wickets_allowed && score == 7 && !is_user_bowling)
            {
                if (score < 4 && current_run_rate <= required_run_rate && !is_user_bowling)
                {
                    int score_formation = rand.Next(0, 2);
                    if (score_formation == 0)
                    {
                        score = 4;
                    }
                    else if (score_formation == 1)
                    {
                        score = 6;
                    }
                }
                else if (!is_user_bowling)
                {
                    int score_formation = rand.Next(0, 7);
                    if (score_formation == 0)
                    {
                        score = 0;
                    }
                    else if (score_formation == 1)
                    {
                        score = 1;
                    }
                    else if (score_formation == 2)
                    {
                        score = 2;
                    }
                    else if (score_formation == 3)
                    {
                        score = 2;
                    }
                    else if (score_formation == 4)
                    {
                        score = 4;
                    }
                    else if (score_formation == 5)
                    {
                        score = 4;
                    }
                    else if (score_formation == 6)
                    {
                        score = 6;
                    }
                }
                else
                {
                    int score_formation = rand.Next(0, 5);
                    if (score_formation == 0)
                    {
                        score = 0;
                    }
                    else if (score_formation == 1)
                    {
                        score = 1;
                    }
                    else if (score_formation == 2)
                    {
                        score = 2;
                    }
                    else if (score_formation == 3)
                    {
                        score = 2;
                    }
                    else if (score_formation == 4)
                    {
                        score = 4;
                    }
                    // Bowling-side shaping: if fewer than 3 runs would be left, the ball becomes a
                    // dot; if 4 to 7 would be left, it becomes a 1 or a 2.
                    if ((requied_runs_to_win - score) < 3)
                    {
                        score = 0;
                    }
                    if (((requied_runs_to_win - score) < 8) && (requied_runs_to_win - score) > 3)
                    {
                        if (rand.Next(0, 2) == 0)
                        {
                            score = 1;
                        }
                        else
                        {
                            score = 2;
                        }
                    }
                }
            }
            // Every over index of a five-over innings is below 6, so a user wicket becomes a six
            // or a four with even odds.
            if (match_type == "tutorial_match_1" && !is_user_bowling && score == 7)
            {
                if (current_ball_number < 6)
                {
                    randomnumber = rand.Next(0, 2);
                    if (randomnumber == 0)
                    {
                        score = 6;
                    }
                    else
                    {
                        score = 4;
                    }
                }
            }
            if (match_type == "tutorial_match_1" && !is_user_bowling )
            {
                // The first ball of the user's tutorial innings is always a four.
                if(total_ball_number == 0)
                {
                    score = 4;
                }
            }
        }
        else
        {
            // Non-tutorial bands. Example: star difference 0, defensive user batting gives red
            // -11, blue 45, white 51 and purple 15, cumulative -11, 34, 85 and 100. That means no
            // wicket, 35 of 101 dots, 51 singles, 15 twos and no boundaries.
            if (current_strike_aggression == 0)
            {
                if (!is_user_bowling)
                {
                    red_probability -= 25;
                    yellow_probability -= 30;
                    blue += 30;
                    white += 25;
                    // Straight after a wicket, 5 more points move from wicket to dot.
                    if (last_ball_result == 7)
                    {
                        red_probability -= 5;
                        blue += 5;
                    }
                }
                else
                {
                    // Defensive bowling moves wicket and yellow points into dots, singles and
                    // mostly twos.
                    red_probability -= 25;
                    yellow_probability -= 30;
                    blue += 10;
                    white += 25;
                    purple += 20;
                    if (last_ball_result == 7)
                    {
                        red_probability -= 5;
                        purple += 5;
                    }
                }
            }
            else if (current_strike_aggression == 1)
            {
                if (!is_user_bowling)
                {
                    // Normal aggression widens dots and singles at the cost of wickets; no points
                    // are added to the boundary region.
                    red_probability -= 10;
                    yellow_probability -= 25;
                    blue += 20;
                    white += 15;
                }
                else
                {
                    red_probability -= 10;
                    yellow_probability -= 25;
                    blue += 5;
                    white += 5;
                    purple += 25;
                }

            }
            else if (current_strike_aggression == 3)
            {
                // Attack play: 10 points taken from dots and singles lift the boundary region, and
                // 3 points go to wickets.
                red_probability += 3;
                yellow_probability += 7;

                blue -= 5;
                white -= 5;
            }
            else if (current_strike_aggression == 4)
            {
                // Aggressive play: wickets +10, with dots and singles each losing 10 so the
                // boundary region grows.
                red_probability += 10;
                yellow_probability = yellow_probability + 10;

                blue -= 10;
                white -= 10;
                purple -= 0;
                // After a 0, 1 or 2 the bands shift further, adding 5 wicket points and taking 15
                // from dot, single and two.
                if (last_ball_result == 0 || last_ball_result == 1 || last_ball_result == 2)
                {
                    red_probability += 5;
                    yellow_probability += 10;
                    blue -= 5;
                    white -= 5;
                    purple -= 5;
                }
            }

            System.Random rand = new System.Random();
            int randomnumber = rand.Next(0, 101);

            // Bands are cumulative thresholds on a 0 to 100 roll. A negative red band means no
            // roll can be a wicket.
            if (randomnumber <= red_probability) // Wicket True
            {
                score = 7;
            }
            else if (randomnumber > red_probability && randomnumber <= red_probability + blue) // Run Score 0
            {
                score = 0;
            }
            else if (randomnumber > red_probability + blue && randomnumber <= red_probability + blue + white) // Run Score 1
            {
                score = 1;
            }
            else if (randomnumber > red_probability + blue + white && randomnumber <= red_probability + blue + white + purple) // Run Score 2
            {
                score = 2;
            }
            else
            {
                // Rolls 0 to 69, 70 of 101, make the boundary a four; the rest make it a six.
                if (rand.Next(0, 101) < 70) // 4 Run
                {
                    score = 4;
                }
                else  // 6 Run 
                {
                    score = 6;
                }
            }

            // Scripted world-tour matches keep user wickets rare early and stop the opponent from
            // nearing the target too easily.
            if (match_type == "world_tour_win_match_1" || match_type == "world_tour_win_match_2")
            {
                if (score == 7 && !is_user_bowling)
                {
                    // Counted before the decision below, so in the later overs the second wicket
                    // in an over is the first one to be converted.
                    current_over_wickets_lost++;
                    bool is_to_avoid_wicket = false;

                    // In match 1 every user wicket in overs 0 and 2 is converted; in overs 1, 3
                    // and 4 only the second and later wickets of the over are converted.
                    if (match_type == "world_tour_win_match_1")
                    {
                        if (current_ball_number == 0 || current_ball_number == 2)
                        {
                            is_to_avoid_wicket = true;
                        }
                        else
                        {

                            switch (current_ball_number)
                            {
                                case 1:
                                case 3:
                                case 4:
                                    if (current_over_wickets_lost > 1)
                                    {
                                        is_to_avoid_wicket = true;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            
                        }
                    }
                    else if (match_type == "world_tour_win_match_2")
                    {
                        // In match 2 every wicket in over 0 is converted, and in overs 1 to 4 the
                        // second and later wickets in an over are converted.
                        if (current_ball_number == 0)
                        {
                            is_to_avoid_wicket = true;
                        }
                        else if (current_ball_number == 1 || current_ball_number == 2 || current_ball_number == 3 || current_ball_number == 4)
                        {
                            if (current_over_wickets_lost > 1)
                            {
                                is_to_avoid_wicket = true;
                            }
                        }
                    }
                  
                    if(is_to_avoid_wicket)
                    { 
                        is_to_avoid_wicket = false;
                        // A converted wicket becomes a six with 1 in 5 odds, a four with 2 in 5
                        // and a two with 2 in 5.
                        int randomvalue = rand.Next(0, 5);
                        if (randomvalue == 0)
                        {
                            score = 6;
                        }
                        else if (randomvalue < 3)
                        {
                            score = 4;
                        }
                        else
                        {
                            score = 2;
                        }
                    }
                }
                else if(score != 7 && is_user_bowling)
                {
                    // Opponent batting near a target: example target 50, score 40, rolled 4 gives
                    // 44, which is at least 35, so the ball is flagged; 44 is also at least 43
                    // with more than 1 run, so it becomes a dot and the flag clears.
                    bool set_score_to_zero_on_dumb_wicket_chance = false;
                    if(current_innings_total_score + score >= target_for_second_innings - 15 && target_for_second_innings != 0)
                    {
                       
                        if (score > 3)
                        {
                            set_score_to_zero_on_dumb_wicket_chance = true;
                        }
                        if (current_innings_total_score + score >= target_for_second_innings - 7 && score > 1)
                        {
                            score = 0;
                            set_score_to_zero_on_dumb_wicket_chance = false;
                        }
                    }
                    else if(target_for_second_innings == 0 && (current_innings_total_score + score) >= 45)
                    {
                        // With no target (value 0), a total reaching 45 flags the ball.
                        set_score_to_zero_on_dumb_wicket_chance = true;
                    }

                    if(set_score_to_zero_on_dumb_wicket_chance)
                    {
                        set_score_to_zero_on_dumb_wicket_chance = false;
                        // A flagged ball becomes a wicket with 1 in 6 odds, a dot with 2 in 6 and
                        // a single with 3 in 6.
                        int randomvalue = rand.Next(0, 6);
                        if (randomvalue == 0)
                        {
                            score = 7;
                        }
                        else if (randomvalue < 3)
                        {
                            score = 0;
                        }
                        else
                        {
                            score = 1;
                        }
                    }
                }
            }
        }

        // In world_tour_win_match_1 the user's first ball when batting is always a four, whichever
        // branch rolled it.
        if (match_type == "world_tour_win_match_1" && !is_user_bowling)
        {
            if(total_ball_number == 0)
            {
                score = 4;
            }
        }
        // Ball index 29 is the last ball of a five-over innings. A result that would land exactly
        // on the target becomes a six, or a four if it was already a six, so the total finishes
        // past that value. Example: target 50, score 48 and a 2 becomes 6, giving 54.
        if (total_ball_number == 29 && current_innings_total_score + score ==  target_for_second_innings &&
            target_for_second_innings != 0 && score != 7)
        {
            if(score != 6)
            {
                score = 6;
            }
            else
            {
                score = 4;
            }
        }
        // On the last ball, with the score already at the target, a wicket becomes a single.
        if (total_ball_number == 29 && current_innings_total_score ==  target_for_second_innings &&
            target_for_second_innings != 0 && score == 7)
        {
            score = 1;
        }
        // On any ball with the score at the target, a two is cut to a single.
        if (current_innings_total_score ==  target_for_second_innings && 
            score == 2 && target_for_second_innings != 0)
        {
            score = 1;
        }
        // With the score at the target and one wicket short of max_no_of_wickets_allowed, a wicket
        // becomes a single.
        if (current_innings_total_score ==  target_for_second_innings &&
            score == 7 && current_inning_wickets == (max_no_of_wickets_allowed-1) && target_for_second_innings != 0)
        {
            score = 1;
        }
        #endregion
        // Every assignment above uses 0, 1, 2, 4, 6 or 7, so only these codes come out of this
        // method.
        return score;   // 0 means 0 run , 1 means 1 run, 2 means 2 run or + 3 to change overs , 4 means 4 RUN , 5 means 5 RUN + 3 to change overs , 6 + 3 to change overs , 7 means Out, 8 means Out + 3 to change overs, 9 means wide , 10 means wide + 3 to change overs, 11 means no ball + 3 to change overs, 12 means no ball, 13 means 3 , 14 means 3 + 3 to change overs
    }

    /// <summary>
    /// Runs per over: score divided by balls times 6. Example: 30 off 18 balls gives 10. Zero balls
    /// gives infinity or NaN rather than an exception.
    /// </summary>
    float currentRunRate(int current_inning_total_score, int total_ball_number)
    {
        return (float)current_inning_total_score / (float)total_ball_number * 6;
    }

    /// <summary>
    /// Runs still needed per over across the remaining balls of total_overs; returns 0 when nothing
    /// is needed or no balls remain. Example: 20 needed after ball 18 of 30 gives 20 / 12 * 6 = 10.
    /// </summary>
    float requiredRunRate(int innings_target, int total_ball_number)
    {
        int number_of_balls_remaining = (total_overs * 6) - total_ball_number;
        if (innings_target > 0 && number_of_balls_remaining > 0)
        {
            return (float)innings_target / (float)number_of_balls_remaining * 6;
        }
        else
        {
            return 0;
        }
    }

    
    /// <summary>
    /// Same wicket band formula and aggression offsets as runPerball, without the after-ball
    /// shifts, clamped to 2 to 50. Example: star difference -4 with aggression 4 gives 40 + 10 =
    /// 50; 0 with aggression 0 gives -11, raised to 2.
    /// </summary>
    public double wicketProbability(double star_difference , float aggression_value)
    {
        if (star_difference > 4)
        {
            star_difference = 4;
        }
        else if (star_difference < -4)
        {
            star_difference = -4;
        }
        double red_probability = Math.Round((0.3723 * star_difference * star_difference) - (4.9 * star_difference) + 14.074, 0); //Wickets probability

        if (aggression_value == 0f) // hard play
        {
            red_probability -= 25;
        }
        else if (aggression_value == 1f) // normal play
        {
            red_probability -= 10;
        }
        else if (aggression_value == 3f) // attack play
        {
            red_probability += 3;
        }
        else if (aggression_value == 4f)   // aggresive play
        {
            red_probability += 10;
        }


        if (red_probability <= 2)
        {
            red_probability = 2;
        }
        else if (red_probability > 50)
        {
            red_probability = 50;
        }
        return red_probability;
    }


    /// <summary>
    /// Rebuilds the five prob_ fields that getRunsScoredOnCurrentBall reads. It starts from bowling
    /// or batting bases, moves points between wicket and boundary by star difference, splits the
    /// rest 40/40/20 into dot, single and two, and then applies the aggression tweak. Only the
    /// returned copies are clamped to 2 to 50; the fields keep their unclamped values.
    /// </summary>
    public Dictionary<string, double> getWicketAndBoundaryProbability(double star_difference, float aggression_value , bool is_user_bowling)
    {
        if (is_user_bowling)
        {
            prob_4_and_6 = 10;  // Boundaries probability
            prob_w = 10;       // wickets probability
            prob_0 = 28;
            prob_1 = 38;
            prob_2 = 14;
        }
        else // reversed for user strike play
        {
            prob_4_and_6 = 15;  // Boundaries probability
            prob_w = 10;       // wickets probability
            prob_0 = 31;
            prob_1 = 30;
            prob_2 = 14;
        }
    
        // Star difference is not clamped here, so large values are bounded only by the two
        // fallback branches below.
        bat_vs_bowler_star_difference = star_difference;

        // Each star shifts 2 points onto boundaries and takes 1.5 points off wickets; a negative
        // star difference does the reverse.
        double prob_4_and_6_Deafult = 2 * bat_vs_bowler_star_difference;
        double prob_w_Deafault = (1.5) * bat_vs_bowler_star_difference; ;

        // If wickets would drop to zero or below, they become 0 and boundaries gain the full
        // 1.5-per-star amount. Example: star difference 8 gives 10 - 12 <= 0, so wicket 0 and
        // batting boundaries 15 + 12 = 27.
        if ((prob_w - prob_w_Deafault) <= 0)
        {
            prob_w = 0;
            prob_4_and_6 += ((prob_w - prob_w_Deafault)*-1);
        }
        else if ((prob_4_and_6 + prob_4_and_6_Deafult) <= 0)
        {
            // If boundaries would drop to zero or below, they become 0 and wickets gain the
            // 2-per-star amount. Example: star difference -10 when batting gives 15 - 20 <= 0, so
            // boundaries 0 and wickets 10 + 20 = 30.
            prob_4_and_6 = 0;
            prob_w += ((prob_4_and_6 + prob_4_and_6_Deafult) * -1);
        }
        else
        {
            // Example: star difference 2 when batting gives wickets 10 - 3 = 7 and boundaries 15 +
            // 4 = 19.
            prob_w -= prob_w_Deafault;
            prob_4_and_6 += prob_4_and_6_Deafult;
        }
        
        // Always overwrites the preset dot, single and two values. Example: 100 - 26 = 74 gives
        // 29.6, 29.6 and 14.8.
        double remaining_prob = 100 - (prob_w + prob_4_and_6);
        prob_0 = ((remaining_prob * 40) / 100);
        prob_1 = ((remaining_prob * 40) / 100);
        prob_2 = ((remaining_prob * 20) / 100);

        // This overwrites the field with the argument, so the caller's earlier assignment is
        // replaced by the same or another aggression code.
        user_player_in_action_agg_value = aggression_value;

        updateProbabilitiesBasedOnAggression();

        Dictionary<string, double> return_dictionary = new Dictionary<string, double>();
        // Clamping to 2 to 50 applies only to the returned values.
        return_dictionary.Add("six_and_four_prob", prob_4_and_6 < 2 ? 2 : prob_4_and_6 > 50 ? 50 : prob_4_and_6);
        return_dictionary.Add("wicket_prob", prob_w < 2 ? 2 : prob_w > 50 ? 50 : prob_w);

        return return_dictionary;
    }


    /// <summary>
    /// The base version returns 0 whatever match is given; being virtual, a derived engine can
    /// supply its own outcome.
    /// </summary>
    public virtual int getEventOutCome(Match given_match_data)
    {

        return 0;
    }


    // for showdown match 
    public int runScoredPerball(int run_scored_on_previous_ball , string match_type, int total_ball_number, bool is_user_bowling, double star_difference, int current_innings_total_score, int current_inning_wickets, float current_strike_aggression_value, float bowling_aggression, int target_for_second_innings, int max_no_of_wickets_allowed, int last_ball_result, MatchBattingRecord onstrike_batsman_record , bool show_elixir_in_f5, bool use_scripted_runs_for_match,int [] batting_runs_scored_in_match , int []opponent_runs_scored_in_match,
        bool make_user_win , bool is_first_innings, bool run_f5_automated_runs_script) // 0 means 0 run , 1 means 1 run, 2 means 2 run or + 3 to change overs , 4 means 4 RUN , 5 means 5 RUN + 3 to change overs , 6 + 3 to change overs , 7 means Out, 8 means Out + 3 to change overs, 9 means wide , 10 means wide + 3 to change overs, 11 means no ball + 3 to change overs, 12 means no ball, 13 means 3 , 14 means 3 + 3 to change overs
    {
        // Showdown per-ball outcome. The steps run in this order: store the previous result, build
        // the table, set up targets and scripts, draw, make_user_win reshaping, the optional
        // scripted override, then the last-ball target rules.
        runs_scored_on_previous_ball = run_scored_on_previous_ball;

        if (!is_user_bowling)
        {
            user_player_in_action_agg_value = current_strike_aggression_value;
        }
        else if (is_user_bowling)
        {
            user_player_in_action_agg_value = bowling_aggression;
        }

        // The returned dictionary is not read here; the call matters because it refills the prob_
        // fields that the draw below uses.
        Dictionary<string,double> probabilities = getWicketAndBoundaryProbability(star_difference, is_user_bowling ? bowling_aggression : current_strike_aggression_value, is_user_bowling);

        // The target is picked once per instance, on the first make_user_win call where it is
        // still -1; generateTagret only sets it during a first innings.
        if(make_user_win && first_innings_target == -1)
        {
            generateTagret(is_user_bowling, is_first_innings , true);
        }

        if(is_first_innings)
        {
            second_innings_target = target_for_second_innings;
        }

        // The caller's scripted arrays are copied in only once, on the first call that asks for
        // them.
        if (use_scripted_runs_for_match && !use_scripted_runs_for_first_f5)
        {
            use_scripted_runs_for_first_f5 = true;
            batting_runs_scored_in_first_f5 = batting_runs_scored_in_match;
            opponent_runs_scored_in_first_f5 = opponent_runs_scored_in_match;
        }

        // The tutorial script starts on ball 0 and stops when the user is not on aggression 3,
        // from ball 7 when batting or from ball 3 when bowling.
        if (match_type == "world_tour_win_match_1" && show_elixir_in_f5 && use_scripted_runs_for_first_f5)
        {
            if(total_ball_number == 0)
            {
                user_tutorial_script_running = true;
            }
            if(total_ball_number >= 7 && user_player_in_action_agg_value != 3)
            {
                user_tutorial_script_running = false;
            }
            if(is_user_bowling && total_ball_number >= 3 && user_player_in_action_agg_value != 3)
            {
                user_tutorial_script_running = false;
            }
            
        }

        // All three branches draw with getRunsScoredOnCurrentBall, so the script flag does not
        // change the result here.
        if (match_type == "world_tour_win_match_1" && user_tutorial_script_running && show_elixir_in_f5 && use_scripted_runs_for_first_f5)
        {
            if (is_user_bowling && total_ball_number < 6)
            {
                runs_scored_on_current_ball = getRunsScoredOnCurrentBall();
            }
            else if(!is_user_bowling && total_ball_number < 12)
            {
                runs_scored_on_current_ball = getRunsScoredOnCurrentBall();
            }
            else
            {
                runs_scored_on_current_ball = getRunsScoredOnCurrentBall();
            }
        }
        else
        {
            runs_scored_on_current_ball = getRunsScoredOnCurrentBall();
        }

        // In world_tour_win_match_1 a user wicket in the first 12 balls becomes a single.
        if (match_type == "world_tour_win_match_1" && runs_scored_on_current_ball == 7 && !is_user_bowling && total_ball_number < 12)
        {
            runs_scored_on_current_ball = 1;
        }

        // for making user win 

        if (make_user_win)
        {
            // Because any ball after 12 is also after 6, this in effect starts from ball index 7
            // for every match type.
            if ((match_type == "world_tour_win_match_1" && total_ball_number > 12) || total_ball_number > 6)
            {
               
                // Ball index total_overs * 6 lies past the innings, so no reshaping happens there.
                if (total_ball_number != (total_overs * 6))
                {
                    // Rates are taken as if this ball were already counted, against
                    // first_innings_target; a wicket adds no runs.
                    if (runs_scored_on_current_ball != 7)
                    {
                        innings_current_run_rate = currentRunRate(current_innings_total_score + runs_scored_on_current_ball, total_ball_number + 1);
                        innings_required_run_rate = requiredRunRate(first_innings_target - (current_innings_total_score + runs_scored_on_current_ball), total_ball_number + 1);

                    }
                    else
                    {
                        innings_current_run_rate = currentRunRate(current_innings_total_score, total_ball_number + 1);
                        innings_required_run_rate = requiredRunRate(first_innings_target - (current_innings_total_score), total_ball_number + 1);
                    }

                    // Opponent batting: scoring faster than needed is throttled. Example: required
                    // 8, current 13 gives 12 < 13, so nerf level 3 (0 or 1); at current 11 the
                    // second test gives a single.
                    if (is_user_bowling)
                    {
                        if (innings_required_run_rate * 1.5f < innings_current_run_rate )
                        {
                            runs_scored_on_current_ball = nerfRuns(is_user_bowling, 3);
                        }
                        else if (innings_required_run_rate * 1.3f < innings_current_run_rate)
                        {
                            runs_scored_on_current_ball = nerfRuns(is_user_bowling, 2);
                        }
                        else if (innings_required_run_rate < innings_current_run_rate)
                        {
                            runs_scored_on_current_ball = nerfRuns(is_user_bowling, 1);
                        }
                        
                    }
                    else if (runs_scored_on_current_ball == 7  )
                    {
                        // A user wicket is reshaped only with 3 or more wickets down before ball
                        // 22, or with exactly 4 down; otherwise it stands here until the later
                        // make_user_win check.
                        if (current_inning_wickets >= 3 && total_ball_number < 22)
                        {
                            runs_scored_on_current_ball = preventUserFromLosingWickets(is_user_bowling, innings_current_run_rate, innings_required_run_rate);
                        }
                        else if (current_inning_wickets == 4)
                        {
                            runs_scored_on_current_ball = preventUserFromLosingWickets(is_user_bowling, innings_current_run_rate, innings_required_run_rate);
                        }
                    }

                    else if (innings_required_run_rate * 0.55f > innings_current_run_rate)
                    {
                        // give 6
                        runs_scored_on_current_ball = buffRuns(is_user_bowling, 3);
                    }
                    else if (innings_required_run_rate * 0.9f > innings_current_run_rate)
                    {
                        // give 4
                        runs_scored_on_current_ball = buffRuns(is_user_bowling, 2);
                    }
                    else if (innings_required_run_rate * 1.3f > innings_current_run_rate)
                    {
                        // give 2
                        runs_scored_on_current_ball = buffRuns(is_user_bowling, 1);
                    }
                }

            }
        }

        // The 30-entry script overrides every choice above; ball indexes outside 0 to 29 throw.
        if (run_f5_automated_runs_script)
        {
            runs_scored_on_current_ball = f5_match_automated_script[total_ball_number];
        }

        // Opponent batting under make_user_win: above 9.6 an over the ball becomes 0 or 1 (Range
        // with an int max excludes it); below 7.2 it becomes a four. On ball 0 with no runs the
        // NaN rate fails both tests.
        if (make_user_win && is_user_bowling)
        {
            if (currentRunRate(current_innings_total_score, total_ball_number) > 9.6f)
            {
                int random_run = UnityEngine.Random.Range(0, 2);
                runs_scored_on_current_ball = random_run;
            }
            else if (currentRunRate(current_innings_total_score, total_ball_number  ) < 7.2f)
            {
                runs_scored_on_current_ball = 4;
            }
        }

        // Every user wicket under make_user_win ends as a two, including the ones
        // preventUserFromLosingWickets left as 7.
        if (make_user_win && runs_scored_on_current_ball == 7 && !is_user_bowling) // so that user will get wickets less , instead gets more 1s 2s runs.
        {
            runs_scored_on_current_ball = 2;
        }

        // Same last-ball and at-target rules as runPerball, with ball index 29 as the final ball
        // and 0 meaning no target.
        if (total_ball_number == 29 && current_innings_total_score + runs_scored_on_current_ball == target_for_second_innings &&
            target_for_second_innings != 0 && runs_scored_on_current_ball != 7)
        {
            if (runs_scored_on_current_ball != 6)
            {
                runs_scored_on_current_ball = 6;
            }
            else
            {
                runs_scored_on_current_ball = 4;
            }
        }
        if (total_ball_number == 29 && current_innings_total_score == target_for_second_innings &&
            target_for_second_innings != 0 && runs_scored_on_current_ball == 7)
        {
            runs_scored_on_current_ball = 1;
        }
        if (current_innings_total_score == target_for_second_innings &&
            runs_scored_on_current_ball == 2 && target_for_second_innings != 0)
        {
            runs_scored_on_current_ball = 1;
        }
        if (current_innings_total_score == target_for_second_innings &&
            runs_scored_on_current_ball == 7 && current_inning_wickets == (max_no_of_wickets_allowed - 1) && target_for_second_innings != 0)
        {
            runs_scored_on_current_ball = 1;
        }
       
        return runs_scored_on_current_ball;
    }

    /// <summary>
    /// Maps aggression codes to tweaks: 0 subtracts 10 wicket points and removes boundaries, 1
    /// subtracts 4 wicket and 10 boundary points, 3 raises wickets by 24% and boundaries by 18%,
    /// and 4 raises them by 60% and 42%.
    /// </summary>
    void updateProbabilitiesBasedOnAggression()
    {
        if (user_player_in_action_agg_value == 0)
        {
            updateProbabilityDueToAggression(false, -10, 0, true);
        }
        else if (user_player_in_action_agg_value == 1)
        {
            updateProbabilityDueToAggression(false, -4, -10, false);
        }
        else if (user_player_in_action_agg_value == 3)
        {
            updateProbabilityDueToAggression(true, 24, 18, false);
        }
        else if (user_player_in_action_agg_value == 4)   // aggresive play
        {
            updateProbabilityDueToAggression(true, 60, 42, false);
        }
    }

    /// <summary>
    /// Draws an integer from 1 up to, but not including, the floored table total (99 at most for a
    /// total of 100) and walks cumulative thresholds. Example with wicket 10, dot 30, single 30,
    /// two 15 and boundary 15: 1 to 9 wicket, 10 to 39 dot, 40 to 69 single, 70 to 85 two, 86 to 99
    /// boundary.
    /// </summary>
    int getRunsScoredOnCurrentBall()
    {
        System.Random random = new System.Random();
        double total_prob = Math.Floor(prob_w + prob_0 + prob_1 + prob_2 + prob_4_and_6);
        int random_num = random.Next(1, Convert.ToInt32(total_prob));
        if (random_num < prob_w)
        {
            runs_scored_on_current_ball = 7; // out
            // After a wicket on the previous ball, another wicket stands only for draws 50 to 99
            // (50 of 99 values); otherwise it becomes a dot.
            if (runs_scored_on_previous_ball == 7 && (random.Next(1, 100) >= 50))
            {
                runs_scored_on_current_ball = 7;
            }
            else if (runs_scored_on_previous_ball == 7)
            {
                runs_scored_on_current_ball = 0;
            }
            else
            {
                runs_scored_on_current_ball = 7;
            }
        }
        else if (random_num < prob_w + prob_0)
        {
            runs_scored_on_current_ball = 0; // 0 run
        }
        else if (random_num < prob_w + prob_0 + prob_1)
        {
            runs_scored_on_current_ball = 1; // 1 run
        }
        else if (random_num <= prob_w + prob_0 + prob_1 + prob_2)
        {
            runs_scored_on_current_ball = 2; // 2 run
        }
        else if (random_num <= prob_w + prob_0 + prob_1 + prob_2 + prob_4_and_6)
        {
            // Draws 1 to 69 (69 of 99 values) give a four; the rest give a six.
            if (random.Next(1, 100) < 70) // 4 Run
            {
                runs_scored_on_current_ball = 4;
            }
            else
            {
                // Straight after a six, a second six is kept only for draws 60 to 99; draws 1 to
                // 19 give 0, 20 to 39 give 1 and 40 to 59 give 2.
                if (runs_scored_on_previous_ball == 6)
                {
                    int random_num_check = random.Next(1, 100);
                    if (random_num_check < 20)
                    {
                        runs_scored_on_current_ball = 0;
                    }
                    else if (random_num_check >= 20 && random_num_check < 40)
                    {
                        runs_scored_on_current_ball = 1;
                    }
                    else if (random_num_check >= 40 && random_num_check < 60)
                    {
                        runs_scored_on_current_ball = 2;
                    }
                    else
                    {
                        runs_scored_on_current_ball = 6;
                    }
                }
                else
                {
                    runs_scored_on_current_ball = 6;
                }
            }
        }
        return runs_scored_on_current_ball;
    }
    /// <summary>
    /// Picks one of four paired targets at random, only during a first innings. A bowling user gets
    /// the low value (24 to 30 for five overs) as first_innings_target and the high one as second.
    /// Example: index 2 for a batting user gives 61 and 28.
    /// </summary>
    void generateTagret(bool is_user_bowling , bool is_first_innings , bool is_five_over_match = true)
    {
        int[] first_innings_targets = new int[4];
        int[] second_innings_targets = new int[4];
        if (is_five_over_match) 
        {
             first_innings_targets = new int[] { 55, 59, 61, 62 };
             second_innings_targets = new int[] { 24, 26, 28, 30 };
        }
        else
        {
             first_innings_targets = new int[] { 255, 259, 261, 262 };
             second_innings_targets = new int[] { 124, 126, 128, 130 };
        }
        int num = new System.Random().Next(0, 4);
        if (is_first_innings)
        {
            if (is_user_bowling)
            {
                first_innings_target = second_innings_targets[num];
                second_innings_target = first_innings_targets[num];
            }
            else
            {
                first_innings_target = first_innings_targets[num];
                second_innings_target = second_innings_targets[num];

            }
        }
    }

    /// <summary>
    /// Both sides use the same map: level 1 gives 2, level 2 gives 1, level 3 gives 0 or 1 with
    /// even odds, and any other level gives 1.
    /// </summary>
    int nerfRuns(bool is_user_bowling ,int degree_nerf)
    {
        int runs = 1;
        System.Random random = new System.Random();
        if (is_user_bowling)
        {
            if (degree_nerf == 1)
            {
                runs = 2;
            }
            else if(degree_nerf == 2)
            {
                runs = 1;
            }
            else if(degree_nerf == 3)
            {
                if (random.Next(0,2) == 0)
                {
                    runs = 0;
                }
                else
                {
                    runs = 1;
                }
            }
        }
        else
        {
            if (degree_nerf == 1)
            {
                runs = 2;
            }
            else if (degree_nerf == 2)
            {
                runs = 1;
            }
            else if (degree_nerf == 3)
            {
                if (random.Next(0, 2) == 0)
                {
                    runs = 0;
                }
                else
                {
                    runs = 1;
                }
            }
        }
        
        return runs;
    }
    /// <summary>
    /// Both sides use the same map: level 1 gives a four on 1 draw in 4 (only 3 exceeds 2) and a
    /// two otherwise, level 2 gives 4, level 3 gives 6, and any other level gives 2.
    /// </summary>
    int buffRuns(bool is_user_bowling ,int degree_buff)
    {
        int runs = 2;
        System.Random random = new System.Random();
        if (is_user_bowling)
        {
            if (degree_buff == 1)
            {
                if (random.Next(0, 4) > 2)
                {
                    runs = 4;
                }
                else
                {
                    runs = 2;
                }
            }
            else if (degree_buff == 2)
            {
                runs = 4;
            }
            else if (degree_buff == 3)
            {
                runs = 6;
            }
        }
        else
        {
            if (degree_buff == 1)
            {
                if (random.Next(0, 4) > 2)
                {
                    runs = 4;
                }
                else
                {
                    runs = 2;
                }
            }
            else if (degree_buff == 2)
            {
                runs = 4;
            }
            else if (degree_buff == 3)
            {
                runs = 6;
            }
        }
        return runs;
    }

    /// <summary>
    /// Replaces a wicket by how far behind the rate the user is: below 65% of the required rate
    /// gives a six, below 100% a four, below 130% a four or two, else a single. It writes the
    /// shared field as well as returning it.
    /// </summary>
    int preventUserFromLosingWickets(bool is_user_bowling , float innings_current_run_rate , float innings_required_run_rate)
    {
        if (innings_required_run_rate * 0.65f > innings_current_run_rate)
        {
            // give 6
            runs_scored_on_current_ball = buffRuns(is_user_bowling, 3);
        }
        else if (innings_required_run_rate * 1f > innings_current_run_rate)
        {
            // give 4
            runs_scored_on_current_ball = buffRuns(is_user_bowling, 2);
        }
        else if (innings_required_run_rate * 1.3f > innings_current_run_rate)
        {
            // give 2
            runs_scored_on_current_ball = buffRuns(is_user_bowling, 1);
        }
        else
        {
            runs_scored_on_current_ball = 1;
        }
        return runs_scored_on_current_ball;
    }

    /// <summary>
    /// Takes one point off the probability matching last_ball_runs_scored; a dot ball subtracts 0,
    /// and -1 skips every change.
    /// </summary>
    void updateRunsProbabilityIfBowlerIsBetter()
    {
        if (last_ball_runs_scored != -1)
        {
            if (last_ball_runs_scored == 0)  // Dot Ball
            {
                prob_w -= 0;
                prob_6 -= 0;
                prob_4 -= 0;
                prob_2 -= 0;
                prob_1 -= 0;
                prob_0 -= 0;
            }
            else if (last_ball_runs_scored == 1)  // running single
            {
                prob_1 -= 1;
            }
            else if (last_ball_runs_scored == 2)    // running double
            {
                prob_2 -= 1;
            }
            else if (last_ball_runs_scored == 4)   // four 
            {
                prob_4 -= 1;
            }
            else if (last_ball_runs_scored == 6)     // Six
            {
                prob_6 -= 1;
            }
            else if (last_ball_runs_scored == 7)   // Wicket
            {
                prob_w -= 1;
            }
        }
    }

    /// <summary>
    /// Same adjustments as the bowler-better version, step for step.
    /// </summary>
    void updateRunsProbabilityIfBatsmanIsBetter()
    {
        if (last_ball_runs_scored != -1)
        {
            if (last_ball_runs_scored == 0)  // Dot Ball
            {
                prob_w -= 0;
                prob_6 -= 0;
                prob_4 -= 0;
                prob_2 -= 0;
                prob_1 -= 0;
                prob_0 -= 0;
            }
            else if (last_ball_runs_scored == 1)  // running single
            {
                prob_1 -= 1;
            }
            else if (last_ball_runs_scored == 2)    // running double
            {
                prob_2 -= 1;
            }
            else if (last_ball_runs_scored == 4)   // four 
            {
                prob_4 -= 1;
            }
            else if (last_ball_runs_scored == 6)     // Six
            {
                prob_6 -= 1;
            }
            else if (last_ball_runs_scored == 7)   // Wicket
            {
                prob_w -= 1;
            }
        }
    }

    /// <summary>
    /// Reads the opponent script at the ball index with no bounds check; the default array holds 6
    /// entries.
    /// </summary>
    void f5_first_match_script_bowler(int number_of_balls, bool is_user_bowling)
    {
        runs_scored_on_current_ball = opponent_runs_scored_in_first_f5[number_of_balls];
    }

    /// <summary>
    /// An empty batting script yields a single; otherwise the entry at the ball index is used, and
    /// the default array holds 12.
    /// </summary>
    void  f5_first_match_script_batsmen(int number_of_balls, bool is_user_bowling)
    {
        if (batting_runs_scored_in_first_f5.Length == 0)
        {
            runs_scored_on_current_ball = 1;
            return;
        }
        
            runs_scored_on_current_ball = batting_runs_scored_in_first_f5[number_of_balls];
         
    }

    

    /// <summary>
    /// The defensive kinds add point offsets, with each probability floored at 0; the aggressive
    /// kinds scale by a percentage. The remainder is then split into dot, single and two so the
    /// table again totals 100.
    /// </summary>
    void updateProbabilityDueToAggression(bool aggresive_play , double percentage_change_in_wicket , double percentage_change_in_4_and_6 , bool on_ultra_defensive)
    {
        if (!aggresive_play)
        {
            if (prob_w + percentage_change_in_wicket < 0)
            {
                prob_w = 0;
            }
            else
            {
                prob_w += percentage_change_in_wicket;
            }

            if (prob_4_and_6 + percentage_change_in_4_and_6 < 0)
            {
                prob_4_and_6 = 0;
            }
            else
            {
                prob_4_and_6 += percentage_change_in_4_and_6;
            }
        }
        else
        {
            // Example: 24 gives a factor of 1.24, so 10 wicket points become 12.4.
            prob_w *= (1 + (percentage_change_in_wicket / 100));
            prob_4_and_6 *= (1 + (percentage_change_in_4_and_6 / 100));
        }
        double remaining_prob;
        if (!on_ultra_defensive)
        {
            remaining_prob = 100 - (prob_w + prob_4_and_6);
            prob_0 = ((remaining_prob * 40) / 100);
            prob_1 = ((remaining_prob * 40) / 100);
            prob_2 = ((remaining_prob * 20) / 100);
        }
        else
        {
            // Ultra-defensive play drops boundaries and splits the rest evenly between dots and
            // singles. Example: wicket 0 gives 50 and 50.
            prob_4_and_6 = 0;
            remaining_prob = 100 - (prob_w + prob_4_and_6);
            prob_0 = ((remaining_prob * 50) / 100);
            prob_1 = ((remaining_prob * 50) / 100);
            prob_2 = 0;
        }
     
    }
    // for showdown match 
    public int runScoredPerBallForArena(int run_scored_on_previous_ball, 
        int total_ball_number, bool is_user_bowling, double star_difference, int current_innings_total_score, 
        int current_inning_wickets, int target_for_second_innings, int max_no_of_wickets_allowed,
        bool make_user_win, bool is_first_innings, bool run_f5_automated_runs_script , int first_innings_expected_score = -1) {
        // Arena innings are 20 overs (ball indexes 0 to 119), and the field keeps this value for
        // later calls.
        total_overs = 20;
        // make_user_win pins star difference to 4 or -4, which the bucketing below turns into 1 or
        // -1; otherwise a bowling user adds about 2.1 stars.
        if (make_user_win)
        {
            if (is_user_bowling)
            {
                star_difference = -4;
            }
            else
            {
                star_difference = 4;
            }
        }
        else if (is_user_bowling)
        {
            star_difference += 1.1f + 1;
        }
        // A scripted arena ball skips every rule below, including the target rules.
        if (run_f5_automated_runs_script)
        {
            runs_scored_on_current_ball = f5_match_automated_script_arena[total_ball_number];
        }
        else
        {
            runs_scored_on_previous_ball = run_scored_on_previous_ball;

            // Both sides use aggression 1, and the table is built with 1 as well.
            if (is_user_bowling)
            {
                user_player_in_action_agg_value = 1;
            }
            else
            {
                user_player_in_action_agg_value = 1;
            }
            // Buckets star difference: above 10 gives 2, above 3 gives 1, above -3 gives 0, above
            // -9 gives -1, otherwise -2. Example: 1 when batting leads to wicket 8.5 and boundary
            // 17, then 4.5 and 7 after the aggression-1 tweak.
            if (star_difference > 10)
            {
                star_difference = 2;
            }
            else if (star_difference > 3)
            {
                star_difference = 1;
            }
            else if (star_difference > -3)
            {
                star_difference = 0;
            }
            else if (star_difference > -9)
            {
                star_difference = -1;
            }
            else
            {
                star_difference = -2;
            }

            Dictionary<string, double> probabilities = getWicketAndBoundaryProbability(star_difference, 1, is_user_bowling);
            if (is_first_innings)
            {
                second_innings_target = target_for_second_innings;
            }

            runs_scored_on_current_ball = getRunsScoredOnCurrentBall();

            if (is_user_bowling && first_innings_expected_score != -1 && ( make_user_win && total_ball_number != (total_overs * 6)))
            {
                if (runs_scored_on_current_ball == 7)
                {
                    // The draw covers wickets + 2 values, and only a draw equal to wickets - 1
                    // turns the wicket into a single. Example: 2 wickets gives 1 in 4 odds; with 0
                    // wickets the wicket always stands.
                    int val = new System.Random().Next(0, current_inning_wickets + 2);
                    runs_scored_on_current_ball = (val == current_inning_wickets -1) ? 1 : runs_scored_on_current_ball;
                }
                
                if (runs_scored_on_current_ball != 7)
                {
                    // Same rate check as runScoredPerball, but against
                    // first_innings_expected_score.
                    innings_current_run_rate = currentRunRate(current_innings_total_score + runs_scored_on_current_ball, total_ball_number + 1);
                    innings_required_run_rate = requiredRunRate(first_innings_expected_score - (current_innings_total_score + runs_scored_on_current_ball), total_ball_number + 1);

                }
                else
                {
                    innings_current_run_rate = currentRunRate(current_innings_total_score, total_ball_number + 1);
                    innings_required_run_rate = requiredRunRate(first_innings_expected_score - (current_innings_total_score), total_ball_number + 1);
                }

                if (innings_required_run_rate * 1.5f < innings_current_run_rate)
                {
                    runs_scored_on_current_ball = nerfRuns(is_user_bowling, 3);
                }
                else if (innings_required_run_rate * 1.3f < innings_current_run_rate)
                {
                    runs_scored_on_current_ball = nerfRuns(is_user_bowling, 2);
                }
                else if (innings_required_run_rate < innings_current_run_rate)
                {
                    runs_scored_on_current_ball = nerfRuns(is_user_bowling, 1);
                }
            }
           
            // Last-ball and at-target rules as in runScoredPerball, using ball index 119 and -1 as
            // the no-target value.
            if (total_ball_number == ((total_overs * 6) - 1) && current_innings_total_score + runs_scored_on_current_ball == 
                target_for_second_innings && target_for_second_innings != -1 && runs_scored_on_current_ball != 7)
            {
                if (runs_scored_on_current_ball != 6)
                {
                    runs_scored_on_current_ball = 6;
                }
                else
                {
                    runs_scored_on_current_ball = 4;
                }
            }
            if (total_ball_number == ((total_overs * 6) - 1) && current_innings_total_score == target_for_second_innings && target_for_second_innings != -1 && runs_scored_on_current_ball == 7)
            {
                runs_scored_on_current_ball = 1;
            }
            if (current_innings_total_score == target_for_second_innings && runs_scored_on_current_ball == 2 && target_for_second_innings != -1)
            {
                runs_scored_on_current_ball = 1;
            }
            if (current_innings_total_score == target_for_second_innings && runs_scored_on_current_ball == 7 &&
                current_inning_wickets == (max_no_of_wickets_allowed - 1) && target_for_second_innings != -1)
            {
                runs_scored_on_current_ball = 1;
            }

        }
        // Returns the shared field, which holds either the scripted value or the reshaped draw.
        return runs_scored_on_current_ball;
    }


}
