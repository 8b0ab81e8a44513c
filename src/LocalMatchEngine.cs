/*
 * Simulates one delivery of a ten-over cricket match and returns the result as a run count, with 7
 * standing for a wicket. getRun copies its arguments into fields and starts a fixed chain of
 * calls: pressure, confidence, passive traits, persona matchups and optional cards each produce a
 * percentage boost. Those boosts are applied in place to the batsman's and bowler's ability
 * values. The ball is then drawn from wicket, run and boundary bands out of 10000, and the boosts
 * are undone so the PlayerData returns to its starting values up to float rounding. The drawn
 * result is then reshaped by strike-rate limits, a dot-ball guard, player-type rules, user win or
 * lose steering and, for early matches, scripted sequences.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalMatchEngine : MonoBehaviour
{   
    private const int MAX_OVERS = 10;
    /// <summary>
    /// Balls in the innings, 10 overs of 6. Trait 6 counts the balls remaining from this value.
    /// </summary>
    private const int MAX_BALLS = 60;
    private const int MAX_WICKETS = 10;
    /// <summary>
    /// Percentage cut, applied through applySkillLevelBoost, when the run-rate gap crosses a
    /// player's pressure threshold.
    /// </summary>
    private const int PRESSURE_DEBUFF = -5;
    /// <summary>
    /// Persona matchup percentages: the winning persona gains RPS_BUFF and the losing one gets
    /// RPS_DEBUFF.
    /// </summary>
    private const int RPS_DEBUFF = -5;
    private const int RPS_BUFF = 10;
    /// <summary>
    /// Compared with a draw of 0 to 100 inclusive, so a boundary is a four for 66 of the 101 values
    /// and a six otherwise.
    /// </summary>
    private const int BOUNDARY_4_CHANCE = 65;

    /// <summary>
    /// Per-ball inputs copied in by getRun. Every later step of the chain reads these fields,
    /// because none of them takes parameters.
    /// </summary>
    PlayerData batsman;
    PlayerData bowler; 
    MatchBattingRecord onStrikeBatsman;
    MatchBowlingRecord currentBowler;
    string match_type;
    bool is_first_innings;
    int ball_number;
    int previous_ball;
    float current_run_rate;
    float req_run_rate;
    /// <summary>
    /// Second-innings gap, current_run_rate minus req_run_rate; a negative value means the batting
    /// side is behind the rate.
    /// </summary>
    float current_match_pressure;
    float batsman_settling_factor; 
    float batsman_confidence_factor;  
    float batting_trait_boost;
    float bowling_trait_boost;
    float batsman_rps_boost;  
    float bowling_rps_boost; 
    float batting_card_boost; 
    float bowling_card_boost;
    /// <summary>
    /// Sums of the separate percentage boosts, applied to the abilities before the draw and
    /// reversed after it.
    /// </summary>
    float total_batting_boost;
    float total_bowling_boost;
    /// <summary>
    /// Pressure percentages are kept so accumulateAllBoosts can undo the change that
    /// calculatePressure made directly.
    /// </summary>
    float batting_pressure_boost;
    float bowling_pressure_boost;
    /// <summary>
    /// Wicket and boundary chances, first as percents and then scaled to parts of 10000 for the
    /// draw. The debug getters read them after a call.
    /// </summary>
    float prob_w;
    float prob_4_6;
    /// <summary>
    /// Batting intent from the caller. Bands between 0 and 1 pick the probability multiplier, and
    /// values outside that range leave the probabilities unscaled.
    /// </summary>
    float aggression;
    bool user_needs_to_win = false;
    bool is_user_batting = false;
    bool user_needs_to_lose = false;
    bool is_card_active = false;
    List<MatchCard> match_cards;
    /// <summary>
    /// Outcome produced at the end of the chain. getRun returns it once calculatePressure unwinds.
    /// </summary>
    int ball_result;

    /*
    * This function takes the arguments and returns the runs scored in a specefic condition
    Args = 
    batsman, (from campaign player list / ipl player list)
    bowler, (from campaign player list / ipl player list)
    match_type, (return from title screen - playerPrefs)
    is_first_innings, 
    ball_number, (current over and balls)
    previous_ball, (this is previous ball but wont be the next ball)
    current_run_rate, (current run / current over)
    req_run_rate, (required run / remaining over)
    Return = run (as in int where wicket = 7)
    */
    public int getRun(PlayerData batsman, MatchBattingRecord onStrikeBatsman, PlayerData bowler,MatchBowlingRecord currentBowler, string match_type, bool is_first_innings, int ball_number, int previous_ball, float current_run_rate, float req_run_rate, float aggression_value = 0, bool is_card_active = false,List<MatchCard> match_cards = null, int match_number = -1, bool is_user_batting = false, bool user_needs_to_win = false, bool user_needs_to_lose = false)
    {
        this.batsman = batsman;
        this.bowler = bowler;
        this.match_type = match_type;
        this.is_first_innings = is_first_innings;
        this.ball_number = ball_number;
        this.previous_ball = previous_ball;
        this.current_run_rate = current_run_rate;
        this.req_run_rate = req_run_rate;
        this.onStrikeBatsman = onStrikeBatsman;
        this.currentBowler = currentBowler;
        this.is_card_active = is_card_active;
        this.match_cards = match_cards;
        this.aggression = aggression_value;
        this.match_number = match_number;
        this.is_user_batting = is_user_batting;
        this.user_needs_to_win = user_needs_to_win;
        this.user_needs_to_lose = user_needs_to_lose;
        // Starts the chain: calculatePressure, batsmanSettlingFactor, batsmanConfidenceFactor,
        // setTraitBoosts, rpsBoost, calculateCardsBoost when cards are active, and finally
        // accumulateAllBoosts, which sets ball_result. ball_result is only valid after this call
        // returns.
        calculatePressure();

        return ball_result;
    }

    /// <summary>
    /// In the second innings, applies a -5 percent pressure change straight to one player's
    /// abilities, then continues the chain. A batsman whose side is behind is hit when his
    /// threshold exceeds the floored gap. A bowler whose side is behind is hit when his threshold
    /// is below it.
    /// </summary>
    public void calculatePressure()
    {
        // Reset on each ball so that accumulateAllBoosts never reverses a pressure change made on
        // an earlier ball.
        batting_pressure_boost = 0f;
        bowling_pressure_boost = 0f;
        // The first innings has no target, so no pressure is applied and both pressure boosts stay
        // at 0.
        if(!is_first_innings)
        {
            current_match_pressure = current_run_rate - req_run_rate;   //current run rate - req run rate
            if(current_match_pressure < 0) //affects batsman
            {
                // Example: current 6 and required 9.5 give -3.5, floored to -4. A threshold of -3
                // is above that, so the batsman's abilities against this bowler's style are cut by
                // 5 percent.
                if(batsman.player_abilities.batting.pressure_threshold > Mathf.Floor(current_match_pressure))  //curr - req
                {   
                    batting_pressure_boost = PRESSURE_DEBUFF;
                    // The bowler's bowling style decides whether the batsman's fast or spin values
                    // are cut.
                    applySkillLevelBoost(batsman,PRESSURE_DEBUFF,returnStyleOfBatOrBall(bowler,true));
                }
            }
            else if(current_match_pressure > 0)
            {
                // A gap of exactly 0 reaches neither branch. Example: current 10 and required 6
                // give +4; a bowler threshold of 3 is below 4, so his bowling against this
                // batsman's hand drops 5 percent.
                if(bowler.player_abilities.bowling.pressure_threshold < Mathf.Floor(current_match_pressure))  //curr - req
                {   
                    bowling_pressure_boost = PRESSURE_DEBUFF;
                    // Here the batsman's hand decides whether the bowler's vs-LHB or vs-RHB values
                    // are cut.
                    applySkillLevelBoost(bowler,PRESSURE_DEBUFF,returnStyleOfBatOrBall(batsman,false));
                }
            }
        }

        // Continues the chain whether or not pressure was applied.
        batsmanSettlingFactor();
    }

    /// <summary>
    /// Only passes control straight on to batsmanConfidenceFactor.
    /// </summary>
    public void batsmanSettlingFactor()  // for batsmam
    {
        batsmanConfidenceFactor();
    }

    public void batsmanConfidenceFactor()   //batsman
    {
        float confidence_value = 0;
        // Starts from confidence_start and adds confidence_rate_per_run for each run not scored in
        // fours or sixes, plus a boundary term weighted by confidence_rate_per_boundary. Example:
        // 30 runs with 3 fours and 1 six leave 30 - (12 + 6) = 12 non-boundary runs.
        confidence_value =   (batsman.player_abilities.batting.confidence_start) +
                            (((onStrikeBatsman.runs_scored) - ((onStrikeBatsman.fours * 4) + (onStrikeBatsman.sixes * 6))) * (batsman.player_abilities.batting.confidence_rate_per_run)) +
                            (((onStrikeBatsman.fours * 4) - (onStrikeBatsman.sixes * 6)) * (batsman.player_abilities.batting.confidence_rate_per_boundary));

        // Capped from above only; there is no lower bound.
        if(confidence_value > (float) batsman.player_abilities.batting.confidence_max)
            confidence_value = (float) batsman.player_abilities.batting.confidence_max;

         batsman_confidence_factor = confidence_value - 100;
         batsman_confidence_factor = 0f;

        setTraitBoosts();
    }

    public void setTraitBoosts()
    {
        // Both trait sums are recomputed on every ball, because several traits depend on
        // ball_number and on the innings.
        batting_trait_boost = getBattingTraitValue();
        bowling_trait_boost = getBowlingTraitValue();
        rpsBoost();
    }

    /// <summary>
    /// Sums the modifiers of the batsman's traits classed as batting, compared case-insensitively.
    /// Traits of other classes are skipped even when their id would match.
    /// </summary>
    private float getBattingTraitValue()
    {
        float battingBoostvalue = 0f;
        //iterate through each batting trait and boost batting_trait_boost as per TraitData
        foreach(TraitsData trait in batsman.passive_abilities)
        {
            if(trait.classification.ToLower()=="batting"){
                battingBoostvalue += getBattingTraitBoost(trait);
            }
        }
        return battingBoostvalue;
    }

    /// <summary>
    /// Returns the trait's performance_modifier only while its condition holds, otherwise 0. Id 1
    /// needs batting position 1 or 2. Id 2 needs ball_number at or below the match type's impact
    /// limit. Id 3 needs the second innings. Example: id 2 with impacts.campaign 18 in a CAMPAIGN
    /// match pays through ball 18 and stops at ball 19.
    /// </summary>
    private float getBattingTraitBoost(TraitsData trait){
        float battingBoostvalue=0;
        if(trait.id == 1){
            if(onStrikeBatsman.batting_position == 1 || onStrikeBatsman.batting_position == 2){
                battingBoostvalue = trait.performance_modifier;
            }
        }else if(trait.id == 2){
            // Match types other than CAMPAIGN and IPL get no time-limited boost.
            if(match_type=="CAMPAIGN"){
                if(ball_number <= trait.impacts.campaign){
                    battingBoostvalue = trait.performance_modifier;
                }
            }else if(match_type=="IPL"){
                if(ball_number <= trait.impacts.city){
                    battingBoostvalue = trait.performance_modifier;
                }
            }
        }else if(trait.id ==3){
            if(!is_first_innings){
                battingBoostvalue = trait.performance_modifier;
            }
        }else{
            battingBoostvalue = 0;
        }
        return battingBoostvalue;
    }

    /// <summary>
    /// Same summation as on the batting side, over the bowler's traits classed as bowling.
    /// </summary>
    private float getBowlingTraitValue()
    {
        float bowlingBoostvalue = 0f;
        //iterate through each bowling trait and boost bowling_trait_boost as per TraitData
        foreach(TraitsData trait in bowler.passive_abilities)
        {
            if(trait.classification.ToLower()=="bowling"){
                bowlingBoostvalue += getBowlingTraitBoost(trait);
            }
        }
        return bowlingBoostvalue;
    }

    /// <summary>
    /// Id 4 pays in the second innings and id 7 in the first. Id 5 pays while ball_number is at or
    /// below the impact limit. Id 6 pays while the balls remaining out of MAX_BALLS are at least
    /// the limit. Example: id 6 with impacts.city 12 in an IPL match pays while 60 - ball_number
    /// &gt;= 12, that is, up to ball 48.
    /// </summary>
    private float getBowlingTraitBoost(TraitsData trait){
        float bowlingBoostvalue =0;
        if(trait.id == 4){
            if(!is_first_innings){
                bowlingBoostvalue = trait.performance_modifier;
            }
        }else if(trait.id == 5){
            if(match_type=="CAMPAIGN"){
                if(ball_number <= trait.impacts.campaign){
                    bowlingBoostvalue = trait.performance_modifier;
                }
            }else if(match_type=="IPL"){
                if(ball_number<=trait.impacts.city){
                    bowlingBoostvalue = trait.performance_modifier;
                }
            }
        }else if(trait.id == 6){
            if(match_type=="CAMPAIGN"){
                if(((MAX_BALLS) - ball_number)>= trait.impacts.campaign){
                    bowlingBoostvalue = trait.performance_modifier;
                }
            }else if(match_type=="IPL"){
                if(((MAX_BALLS) - ball_number) >= trait.impacts.city){
                    bowlingBoostvalue = trait.performance_modifier;
                }
            }
        }else if(trait.id == 7){
            if(is_first_innings){
                bowlingBoostvalue = trait.performance_modifier;
            }
        }else{
            bowlingBoostvalue = 0;
        }
        return bowlingBoostvalue;
    }

    /// <summary>
    /// Resets the matchup and card boosts on each ball, then sets the matchup pair only when both
    /// players are STAR.
    /// </summary>
    public void rpsBoost()
    {
        batsman_rps_boost = 0f;
        bowling_rps_boost = 0f;
        // Zeroed here because calculateCardsBoost adds with +=. Without this reset, card boosts
        // would accumulate from ball to ball.
        batting_card_boost = 0f;
        bowling_card_boost = 0f;
        if(batsman.type == "STAR" && bowler.type == "STAR")
        {
            // The four personas form a cycle, so at most one of the two checks can be true. Equal
            // personas, and the pairs balanced-technical and powerful-unpredictable, leave both
            // boosts at 0.
            if(checkForRPSBoost(batsman, bowler))   //bat - rps boost 10%       ball - rps boost -5%
            {
                batsman_rps_boost = (float) RPS_BUFF;
                bowling_rps_boost = (float) RPS_DEBUFF;
            }
            if(checkForRPSBoost(bowler,batsman))   //ball - rps boost 10%       bat - rps boost -5%
            {
                batsman_rps_boost = (float) RPS_DEBUFF;
                bowling_rps_boost = (float) RPS_BUFF;
            }
        }

        // Both branches end in accumulateAllBoosts, so the ball is drawn either way; active cards
        // only add their boosts first.
        if(is_card_active)
        {
            calculateCardsBoost();
        }
        else
        {
            accumulateAllBoosts();
        }
    }

    /// <summary>
    /// True when player1's persona beats player2's, compared in upper case: balanced over
    /// unpredictable, powerful over balanced, technical over powerful and unpredictable over
    /// technical.
    /// </summary>
    private bool checkForRPSBoost(PlayerData player1, PlayerData player2)
    {
        if(player1.persona.name.ToUpper() == "BALANCED" && player2.persona.name.ToUpper() == "UNPREDICTABLE")   //balanced beats unpredictable   challenger
            return true;
        
        if(player1.persona.name.ToUpper() == "POWERFUL" && player2.persona.name.ToUpper() == "BALANCED")   //powerful beats balanced         challenger
            return true;

        if(player1.persona.name.ToUpper() == "TECHNICAL" && player2.persona.name.ToUpper() == "POWERFUL")   //technical beats powerful    challenger
            return true;

        if(player1.persona.name.ToUpper() == "UNPREDICTABLE" && player2.persona.name.ToUpper() == "TECHNICAL")   //unpredictable beats technical    challenger
            return true;

        return false;
    }

    /// <summary>
    /// Adds each card's modifier to the side it targets when the card's style matches the current
    /// batsman's hand or the bowler's style. Several matching cards stack. A null list leaves both
    /// card boosts at 0.
    /// </summary>
    private void calculateCardsBoost()
    {
        if(match_cards!=null){
            foreach(MatchCard card in match_cards){
                // getPlayerTypeString maps the card's classification and style codes to one of the
                // four labels compared below.
                string card_type=getPlayerTypeString(card);
                if(card_type == "BAT-LHB" && batsman.batting_style.ToUpper()=="LHB"){
                    batting_card_boost += card.performance_modifier;
                }else if(card_type == "BAT-RHB" && batsman.batting_style.ToUpper()=="RHB"){
                    batting_card_boost += card.performance_modifier;
                }else if(card_type == "BOWL-SEAM" && bowler.bowling_style.ToUpper()=="SEAM"){
                    bowling_card_boost += card.performance_modifier;
                }else if(card_type == "BOWL-SPIN" && bowler.bowling_style.ToUpper()=="SPIN"){
                    bowling_card_boost += card.performance_modifier;
                }
            }
        }
        accumulateAllBoosts();
    }

    /// <summary>
    /// Applies the summed boosts in place, draws the ball with the boosted abilities, then undoes
    /// every change, including the pressure one. A change of b percent is undone by -100b/(100+b)
    /// percent. Example: 1000 boosted by 10 percent becomes 1100, and -100 x 10 / 110, about -9.09
    /// percent, takes it back to 1000. The undo needs each boost to be above -100.
    /// </summary>
    private void accumulateAllBoosts()
    {
        total_batting_boost = batsman_settling_factor + batsman_confidence_factor + batting_trait_boost + batsman_rps_boost + batting_card_boost;
        total_bowling_boost = bowling_trait_boost + bowling_rps_boost + bowling_card_boost;
        // The batsman's values are scaled against the bowler's style, and the bowler's values
        // against the batsman's hand. These are the same values the draw reads.
        applySkillLevelBoost(batsman,total_batting_boost,returnStyleOfBatOrBall(bowler,true));
        applySkillLevelBoost(bowler,total_bowling_boost,returnStyleOfBatOrBall(batsman,false));
        // Must sit between the apply and undo calls, or the draw would see unboosted abilities.
        ball_result = (getRunsForCurrentBall(ball_number/6));
        applySkillLevelBoost(batsman,-100f * total_batting_boost / (100 + total_batting_boost),returnStyleOfBatOrBall(bowler,true));
        applySkillLevelBoost(bowler,-100f * total_bowling_boost / (100 + total_bowling_boost),returnStyleOfBatOrBall(batsman,false));
        // Pressure was applied in calculatePressure but is undone here. A zero pressure boost
        // yields 0, which applySkillLevelBoost skips.
        applySkillLevelBoost(batsman,-100f * batting_pressure_boost / (100 + batting_pressure_boost),returnStyleOfBatOrBall(bowler,true));
        applySkillLevelBoost(bowler,-100f * bowling_pressure_boost / (100 + bowling_pressure_boost),returnStyleOfBatOrBall(batsman,false));
    }
    /// <summary>
    /// Draws one outcome from bands out of 10000, built from ability gaps and aggression, then
    /// passes it through a series of rules. Later rules override earlier ones, and the scripted
    /// sequence in returnFakeRuns overrides all of them.
    /// </summary>
    public int getRunsForCurrentBall(int current_over )
    {
        //CALCULATE PROBABILITY     which outcome will be selected
            // 1. WICKET
                // boost values are on the top ^     // run base rate is already there
                float bat_attack = returnBatAbility(batsman,bowler,true);
                // These reads come after accumulateAllBoosts applied the boosts, so they include
                // the pressure, trait, matchup and card changes.
                float bat_defense = returnBatAbility(batsman,bowler,false);
                float ball_attack = returnBallAbility(bowler,batsman,true);
                float ball_defense = returnBallAbility(bowler,batsman,false);
                System.Random rr = new System.Random();
                // The wicket chance starts at 8 percent and drops 1 point for every 100 by which
                // the batsman's defence exceeds the bowler's. Example: defence 1200 against 800
                // gives 8 - 4 = 4 percent. The boundary chance starts at 16 percent and moves the
                // same way with the attack gap.
                prob_w = (8 - ((bat_defense - ball_defense)/100));
                prob_4_6 = (16 + ((bat_attack - ball_attack)/100));

                // A negative value becomes 0.1. A value between 0 and 0.1 is left as it is.
                if(prob_w < 0)   //always positive
                    prob_w = 0.1f;

                if(prob_w > 18)      // at most 18% chance for wicket
                    prob_w = 18;


                if(prob_4_6 < 2)  //2% minimum chance for boundaries
                    prob_4_6 = 2;

                if(prob_4_6 > 40) //40% maximum chance for boundaries
                    prob_4_6 = 40;

                // Converted to parts of 10000 so they can be compared with the integer draw below;
                // 4 percent becomes 400.
                prob_w *= 100;
                prob_4_6 *= 100;
            // 2. AGRESSION
            if(aggression >= 0 && aggression <0.2f)     //prob values reduce
            {
                // Cautious batting scales both chances down together, so the freed share goes to
                // dots and running.
                prob_w *= 0.6f;
                prob_4_6 *= 0.6f;
            }
            else if(aggression >= 0.2f && aggression < 0.4f)
            {
                prob_w *= 0.85f;
                prob_4_6 *= 0.85f;
            }                
            else if(aggression >= 0.4f && aggression < 0.6f)
            {
                prob_w *= 1.0f;
                prob_4_6 *= 1.0f;
            }               
            else if (aggression >= 0.6f && aggression < 0.8f)     //prob values high
            {
                // Above 1.15, the record's own aggression_level is the multiplier. It drops by
                // 0.09 whenever the previous ball was a 4 or 6 and stays lowered on the record.
                // Example: 1.30 becomes 1.21 and then 1.12, after which the flat 1.15 applies.
                if(onStrikeBatsman.aggression_level > 1.15f)
                {
                    prob_w *= (onStrikeBatsman.aggression_level);
                    prob_4_6 *= (onStrikeBatsman.aggression_level);
                    if(previous_ball == 4 || previous_ball == 6)
                        onStrikeBatsman.aggression_level -= 0.09f;
                }
                else
                {
                    prob_w *= 1.15f;
                    prob_4_6 *= 1.15f;
                }
            }               
            else if(aggression >= 0.8f && aggression <= 1.0)
            {
                // Same as the band above, with a floor of 1.40 in place of 1.15.
                if(onStrikeBatsman.aggression_level > 1.40f)
                {
                    prob_w *= (onStrikeBatsman.aggression_level);
                    prob_4_6 *= (onStrikeBatsman.aggression_level);
                    if(previous_ball == 4 || previous_ball == 6)
                        onStrikeBatsman.aggression_level -= 0.09f;
                }
                else
                {
                    prob_w *= 1.4f;
                    prob_4_6 *= 1.4f;
                }
            }   

            // Whatever the wicket and boundaries leave is split 45 percent singles, 15 percent
            // twos, 3 percent threes and the remaining 37 percent dots. Example: 400 wicket and
            // 1600 boundary leave 8000, giving 3600 singles, 1200 twos, 240 threes and 2960 dots.
            float remaining_chance = 10000 - (prob_w + prob_4_6);
            float one_run_chance = (45 * remaining_chance) / 100;
            float two_run_chance = (15 * remaining_chance) / 100;  
            float three_run_chance = (3 * remaining_chance) / 100;
            float dot_ball_chance = remaining_chance - (one_run_chance + two_run_chance + three_run_chance);

            // Next(0,10001) returns 0 to 10000 inclusive. The bands sum to 10000, so a draw of
            // exactly 10000 matches none of them and run_selected stays 0. With the example above:
            // under 400 is a wicket, under 3360 a dot, under 6960 one, under 8160 two, under 8400
            // three and under 10000 a boundary.
            float select_value = (float)rr.Next(0,10001);    //randomize

            int run_selected = 0;
            if(select_value < prob_w )
            {
                // 7 encodes a wicket everywhere in the engine.
                run_selected = 7;    //wicket
            }
            else if(select_value < prob_w + dot_ball_chance)
            {
                run_selected = 0;
            }
            else if(select_value < prob_w + dot_ball_chance + one_run_chance)
            {
                run_selected = 1;
            }
            else if(select_value < prob_w + dot_ball_chance + one_run_chance + two_run_chance)
            {
                run_selected = 2;
            }
            else if(select_value < prob_w + dot_ball_chance + one_run_chance + two_run_chance + three_run_chance)
            {
                run_selected = 3;
            }
            else if(select_value < prob_w + dot_ball_chance + one_run_chance + two_run_chance + three_run_chance + prob_4_6)
            {
                // Boundaries are split between four and six by BOUNDARY_4_CHANCE.
                if(rr.Next(0,101) <= BOUNDARY_4_CHANCE)
                    run_selected = 4;
                else
                    run_selected = 6;
            }

            //keep the strike rate of local batsmen and batting bowlers within limits
            if(batsman.type=="LOCAL" || (batsman.type == "STAR" && batsman.classification == "BOWLER")){
                // The limit applies only after the batsman has faced more than 2 balls, and never
                // to wickets. Strike rate here is runs per ball, between 0.4 and 1.2.
                if(onStrikeBatsman.balls_faced > 2 && run_selected!=7){
                    run_selected=strikeRateLimit(batsman,onStrikeBatsman,run_selected,0.4f,1.2f);
                }
            }

            //safety auto logic if something goes wrong
            if(onStrikeBatsman.balls_faced < 3 && !user_needs_to_lose && !user_needs_to_win)   //dont have the data first 3 balls return normal run
            {
                // During the first three balls, the outcome fills the window slot indexed by
                // balls_faced. No slot is filled while a win or lose override is active.
                onStrikeBatsman.last_three_balls[onStrikeBatsman.balls_faced] = run_selected;    
            }
            // From the fourth ball on, the window shifts left and takes the drawn outcome. Three
            // zeros force a single, but the zero stays in the window. The next drawn dot is then
            // forced to 1 again, until a non-zero draw enters the window.
            if(onStrikeBatsman.balls_faced >= 3)  //we have the data of last 3 balls to chk
            {
                onStrikeBatsman.last_three_balls[0] = onStrikeBatsman.last_three_balls[1];    //update the db
                onStrikeBatsman.last_three_balls[1] = onStrikeBatsman.last_three_balls[2];    
                onStrikeBatsman.last_three_balls[2] = run_selected;    
                // Outcomes are never negative, and a wicket counts as 7, so the sum is 0 only
                // after three dots.
                if(onStrikeBatsman.last_three_balls[0] + onStrikeBatsman.last_three_balls[1] + onStrikeBatsman.last_three_balls[2] == 0)
                {
                    run_selected = 1;
                }
            }

            //LOCAL batsmen do not hit sixes
            if(batsman.type == "LOCAL" && run_selected == 6)
            {
                // Catches any six reaching this point, including one left unchanged by the
                // strike-rate limit.
                run_selected = 4;
            }

            //wicket exception
            if(batsman.type == "STAR" && bowler.type == "LOCAL" && run_selected == 7 && rr.Next(0,101) > 30)
            {
                // Next(0,101) > 30 holds for 70 of the 101 values, so a LOCAL bowler keeps only 31
                // of 101 wickets against a STAR batsman. The others become a dot or a single,
                // since Next(0,2) returns 0 or 1.
                run_selected = rr.Next(0,2);
            }

            // STAR batsmen cannot be dismissed in matches numbered 5 or below. The default
            // match_number of -1 falls in this range.
            if(match_number <= 5 && batsman.type == "STAR" && run_selected == 7)
            {
                run_selected = rr.Next(0,2);
            }
            //User personal calculation
            if(run_selected==4 || run_selected==6 || run_selected==7){
                // Very cautious batting keeps a boundary or wicket only when the draw is 4 or
                // less, 5 of 101 values; otherwise it becomes 0 or 1.
                if(aggression >= 0 && aggression <0.2f)     
                {
                    if(rr.Next(0,101) > 4){
                        run_selected = rr.Next(0,2);
                    }
                }
            }
            // If both flags are set, both steering steps run in order, and the lose step sees the
            // win step's result.
            if(user_needs_to_win)
            {
                run_selected = makeUserWin(run_selected);
            }
            if(user_needs_to_lose)
            {
                run_selected = makeUserLose(run_selected);
            }
            // Scripted first-innings results for matches 1 to 3 replace everything computed above;
            // other matches pass through unchanged.
            if(match_number > 0)
            {
                run_selected = returnFakeRuns(run_selected);
            }

        return run_selected;
    }

    /// <summary>
    /// Returns run unchanged if runs per ball stay between min_str and max_str. Otherwise it tries
    /// adding 6, 4, 3, 2 and 1 in turn; the first total at or under max_str sets the range of the
    /// replacement, and 0 is returned if none fits. Example: 2 runs off 8 balls with a dot gives
    /// 2/9, about 0.22, which is below 0.4; adding 6 gives 8/9, within 1.2, so 4 or 2 is chosen. 10
    /// runs off 8 with a four gives 14/9, about 1.56; even adding 1 gives 11/9, about 1.22, so the
    /// result is 0.
    /// </summary>
    private int strikeRateLimit(PlayerData bat, MatchBattingRecord record, int run,float min_str, float max_str){
        float strike_rate = (float)(record.runs_scored + run) / (float)(record.balls_faced + 1);
        System.Random rr = new System.Random();
        if(strike_rate >= min_str && strike_rate <= max_str){
            return run;
        }else{
            if(((float)(record.runs_scored + 6) / (float)(record.balls_faced+1)) <= max_str){
                run = ((rr.Next(0,2)==0)?4:2);
            }else if(((float)(record.runs_scored + 4) / (float)(record.balls_faced+1)) <= max_str){
                run = ((rr.Next(0,2)==0)?3:1);
            }else if(((float)(record.runs_scored + 3) / (float)(record.balls_faced+1)) <= max_str){
                // Next(0,4) gives 0 to 3, matching the +3 bound just checked.
                run = (rr.Next(0,4));
            }else if(((float)(record.runs_scored + 2) / (float)(record.balls_faced+1)) <= max_str){
                run = (rr.Next(0,3));
            }else if(((float)(record.runs_scored + 1) / (float)(record.balls_faced+1)) <= max_str){
                run = (rr.Next(0,2));
            }else{
                run = 0;
            }
        }
        return run;
    }

    /// <summary>
    /// Pushes the result toward the user's side. When the user bats and the rate is poor, scoring
    /// is inflated: 0 or 1 becomes 2, 2 or 3 becomes 4, 4 becomes 6, and a wicket stands 2 times in
    /// 11, else 4. Otherwise wickets stand 4 times in 11, else 2. When the user bowls, scoring is
    /// deflated: 0 or 1 becomes 0, 2 or 3 becomes 1, 4 becomes 2, and sixes are trimmed.
    /// </summary>
    private int makeUserWin(int runs_scored)
    {
        System.Random rr = new System.Random();
        if (user_needs_to_win)
        {
            if (is_user_batting)
            {
                // The first innings after ball 1 is judged by current_run_rate below 8. The second
                // innings, and balls 0 and 1 of the first, are judged by req_run_rate above 8.
                if (is_first_innings && this.ball_number > 1)
                {
                    if (current_run_rate < 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 2;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 4;
                        else if (runs_scored == 4)
                            runs_scored = 6;
                        else if (runs_scored == 7)
                        {
                            // Next(0,11) > 8 holds only for 9 and 10, so the wicket stands 2 times
                            // in 11. The > 6 checks below keep it 4 times in 11.
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                    }
                    else
                    {
                        if (runs_scored == 7)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                             
                    }
                }
                else
                {

                    if (req_run_rate > 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 2;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 4;
                        else if (runs_scored == 4)
                            runs_scored = 6;
                        else if (runs_scored == 7)//wicket
                        {
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                    }
                    else
                    {
                        if(runs_scored == 7)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                    }
                }
            }
            else
            {
                // When the user bowls, wickets pass through unchanged and only the opponent's runs
                // are cut. This happens when the opponent's current rate is above 8 in the first
                // innings or the required rate is below 8 in the second; otherwise only sixes are
                // trimmed.
                if (is_first_innings)
                {
                    if (current_run_rate > 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 0;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 1;
                        else if (runs_scored == 4)
                            runs_scored = 2;
                        else if (runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 6;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                    }
                    else
                    {
                        if(runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 6;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                    }
                }
                else
                {
                    if (req_run_rate < 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 0;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 1;
                        else if (runs_scored == 4)
                            runs_scored = 2;
                        else if (runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 6;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                    }
                    else
                    {
                        if (runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 6;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                    }
                }
            }
        }
        return runs_scored;
    }

    /// <summary>
    /// Mirror of makeUserWin: it deflates the user's scoring when the user bats and inflates the
    /// opponent's when the user bowls. It uses the same 8-run thresholds and the same 2-in-11 or
    /// 4-in-11 keep rates.
    /// </summary>
    private int makeUserLose(int runs_scored)
    {
        System.Random rr = new System.Random();
        if (user_needs_to_lose)
        {
            if (is_user_batting)
            {
                // For a batting user, the first innings after ball 1 cuts runs when
                // current_run_rate exceeds 8. Other balls cut runs when req_run_rate is below 8.
                // Outside those cases, only sixes are trimmed to fours.
                if (is_first_innings && ball_number > 1)
                {
                    if (current_run_rate > 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 0;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 1;
                        else if (runs_scored == 4)
                            runs_scored =  2;
                        else if (runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 6;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                        
                    }
                    else
                    {
                        if(runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 6;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                            
                    }
                }
                else
                {
                    if (req_run_rate < 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 0;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 1;
                        else if (runs_scored == 4)
                            runs_scored = 2;
                        else if (runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 4;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                    }
                    else
                    {
                        if(runs_scored == 6)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 6;
                            }
                            else
                            {
                                runs_scored = 4;
                            }
                        }
                    }
                }
            }
            else
            {
                // For a bowling user, the opponent's runs are raised when their rate is under 8 in
                // the first innings or their requirement is over 8 in the second. Otherwise only
                // wickets are softened, to 2.
                if (is_first_innings )
                {
                    if (current_run_rate < 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 2;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 4;
                        else if (runs_scored == 4)
                            runs_scored = 6;
                        else if (runs_scored == 7)
                        {
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                    }
                    else
                    {
                        if(runs_scored == 7)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                    }
                }
                else
                {
                    if (req_run_rate > 8)
                    {
                        if (runs_scored == 0 || runs_scored == 1)
                            runs_scored = 2;
                        else if (runs_scored == 2 || runs_scored == 3)
                            runs_scored = 4;
                        else if (runs_scored == 4)
                            runs_scored = 6;
                        else if (runs_scored == 7)
                        {
                            if (rr.Next(0, 11) > 8)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                    }
                    else
                    {
                        if (runs_scored == 7)
                        {
                            if (rr.Next(0, 11) > 6)
                            {
                                runs_scored = 7;
                            }
                            else
                            {
                                runs_scored = 2;
                            }
                        }
                    }
                }
            }
        }
        return runs_scored;
    }
    /// <summary>
    /// Indexes the scripted arrays by ball_number, so ball_number must stay below the array length:
    /// 45 entries for matches 1 and 2 and 51 for match 3. Match numbers above 3, and every second
    /// innings, return the computed result.
    /// </summary>
    private int returnFakeRuns(int runs_scored)
    {
        if(match_number == 1 && is_first_innings) 
        {
            return match_one_first_inn[ball_number];
        }
        if(match_number == 2 && is_first_innings) 
        {
            return match_two_first_inn[ball_number];
        }
        if(match_number == 3 && is_first_innings) 
        {
            return match_three_first_inn[ball_number];
        }
        return runs_scored;
    }
    private int runningBetweenWicket(int run)
    {
        return run;
    }

    private int activeCardChanges(int run)     //not activated yet
    {
        return run;
    }

    //SOME GETTERS FOR DEBUG
    public float getWicketProbability(PlayerData batsman, MatchBattingRecord onStrikeBatsman, PlayerData bowler,MatchBowlingRecord currentBowler, bool is_first_innings, int ball_number, int previous_ball, float current_run_rate, float req_run_rate, float aggression_value = 0, bool is_card_active = false,List<MatchCard> match_cards = null)
    {
        
        // Runs a full ball through getRun, with all its effects on the records and aggression
        // levels, and returns the wicket chance left in prob_w. match_type comes from the field
        // set by the previous call, and match_number and the user flags take their defaults.
        getRun(batsman, onStrikeBatsman, bowler, currentBowler, match_type, is_first_innings, ball_number, previous_ball, current_run_rate, req_run_rate,aggression_value,is_card_active,match_cards);
        return prob_w;
    }

    public float getBoundariesProbability(PlayerData batsman, MatchBattingRecord onStrikeBatsman, PlayerData bowler,MatchBowlingRecord currentBowler, bool is_first_innings, int ball_number, int previous_ball, float current_run_rate, float req_run_rate, float aggression_value = 0, bool is_card_active = false,List<MatchCard> match_cards = null)
    {
        // Same as getWicketProbability, but returns the boundary chance.
        getRun(batsman, onStrikeBatsman, bowler,currentBowler, match_type, is_first_innings, ball_number, previous_ball, current_run_rate, req_run_rate,aggression_value,is_card_active,match_cards);
        return prob_4_6;
    }

    public float getConfidenceValue(PlayerData batsman, MatchBattingRecord onStrikeBatsman, PlayerData bowler,MatchBowlingRecord currentBowler, bool is_first_innings, int ball_number, int previous_ball, float current_run_rate, float req_run_rate, float aggression_value = 0, bool is_card_active = false,List<MatchCard> match_cards = null)
    {
        // Same full ball run, returning the confidence factor left by the chain.
        getRun(batsman, onStrikeBatsman, bowler, currentBowler, match_type, is_first_innings, ball_number, previous_ball, current_run_rate, req_run_rate,aggression_value,is_card_active,match_cards);
        return batsman_confidence_factor;
    }

    public float getSettlingValue(PlayerData batsman, MatchBattingRecord onStrikeBatsman, PlayerData bowler,MatchBowlingRecord currentBowler, bool is_first_innings, int ball_number, int previous_ball, float current_run_rate, float req_run_rate, float aggression_value = 0, bool is_card_active = false,List<MatchCard> match_cards = null)
    {
        // Same full ball run, returning batsman_settling_factor.
        getRun(batsman, onStrikeBatsman, bowler,currentBowler, match_type, is_first_innings, ball_number, previous_ball, current_run_rate, req_run_rate,aggression_value,is_card_active,match_cards);
        return batsman_settling_factor;
    }

    //BASE FUNCTIONS

    public string getPlayerTypeString(MatchCard card)
    {
        // card always buff the player
        string type = "";
        // Classification 1 marks a batting card and any other value a bowling card. Style 0 means
        // RHB or SEAM, and any other value means LHB or SPIN.
        if(card.boost.player_classification == 1)
        {
            type = "BAT-";
            if(card.boost.player_style == 0)
            {
                type += "RHB";
            }
            else
            {
                type += "LHB";
            }
        }
        else
        {
            type = "BOWL-";
            if(card.boost.player_style == 0)
            {
                type += "SEAM";
            }
            else
            {
                type += "SPIN";
            }
        }
        return type;
    }


    /// <summary>
    /// Picks attack or defence against fast bowling when the bowler's style is SEAM, and against
    /// spin for every other style.
    /// </summary>
    public float returnBatAbility(PlayerData bat, PlayerData ball, bool attack)
    {
        float bat_ability;
        if(attack)
        {
            if(returnStyleOfBatOrBall(ball, true) == "SEAM")
                bat_ability = bat.player_abilities.batting.attack_vs_fast_bowlers;
            else
                bat_ability = bat.player_abilities.batting.attack_vs_spin_bowlers;
                
        }
        else
        {
            if(returnStyleOfBatOrBall(ball, true) == "SEAM")
                bat_ability = bat.player_abilities.batting.defence_vs_fast_bowlers;
            else
                bat_ability = bat.player_abilities.batting.defence_vs_spin_bowlers;
        }
        return bat_ability;
    }

    /// <summary>
    /// Picks the bowler's values against left-handers when the batsman's hand is LHB, and against
    /// right-handers for any other hand.
    /// </summary>
    public float returnBallAbility(PlayerData ball, PlayerData bat, bool attack)
    {
        float ball_ability;
        if(attack)
        {
            if(returnStyleOfBatOrBall(bat, false) == "LHB")
                ball_ability = ball.player_abilities.bowling.attack_vs_lhb;
            else
                ball_ability = ball.player_abilities.bowling.attack_vs_rhb;
        }
        else
        {
            if(returnStyleOfBatOrBall(bat, false) == "LHB")
                ball_ability = ball.player_abilities.bowling.defence_vs_lhb;
            else
                ball_ability = ball.player_abilities.bowling.defence_vs_rhb;
        }
        return ball_ability;
    }
    /// <summary>
    /// Scales the two abilities for one matchup in place by boost_value percent; for example, 800
    /// with -5 becomes 760. A zero boost changes nothing.
    /// </summary>
    public void applySkillLevelBoost(PlayerData player, float boost_value, string against)
    {
        if(boost_value != 0)
        {
            // A boost against a bowling style changes batting values; one against a batting hand changes bowling values.
            if(against != "LHB" && against != "RHB")
            {
                // Any bowling style other than SEAM scales the spin values.
                if( against == "SEAM")
                {
                    player.player_abilities.batting.attack_vs_fast_bowlers += (player.player_abilities.batting.attack_vs_fast_bowlers * boost_value) / 100;
                    player.player_abilities.batting.defence_vs_fast_bowlers += (player.player_abilities.batting.defence_vs_fast_bowlers * boost_value) / 100;
                }
                else
                {
                    player.player_abilities.batting.attack_vs_spin_bowlers += (player.player_abilities.batting.attack_vs_spin_bowlers * boost_value) / 100;
                    player.player_abilities.batting.defence_vs_spin_bowlers += (player.player_abilities.batting.defence_vs_spin_bowlers * boost_value) / 100;
                }
            }
            else
            {
                if(against == "LHB")
                {
                    player.player_abilities.bowling.attack_vs_lhb += (player.player_abilities.bowling.attack_vs_lhb * boost_value ) / 100;
                    player.player_abilities.bowling.defence_vs_lhb += (player.player_abilities.bowling.defence_vs_lhb * boost_value ) / 100;
                }
                else
                {
                    player.player_abilities.bowling.attack_vs_rhb += (player.player_abilities.bowling.attack_vs_rhb * boost_value ) / 100;
                    player.player_abilities.bowling.defence_vs_rhb += (player.player_abilities.bowling.defence_vs_rhb * boost_value ) / 100;
                }
            }
        }
    }

    /// <summary>
    /// Upper-cases the style so that comparisons with SEAM, LHB and the other labels ignore case.
    /// is_bowler picks the player's bowling style instead of his batting hand.
    /// </summary>
    public string returnStyleOfBatOrBall(PlayerData player, bool is_bowler)
    {

        if(is_bowler)
        {
            return player.bowling_style.ToUpper();   //return seam or spin
        }
        else
        {
            return player.batting_style.ToUpper();   //return lhb or rhb
        }
    }


    /// <summary>
    /// Draws 0 to 7 and redraws on 5, so 0, 1, 2, 3, 4, 6 and 7 each come up one time in seven.
    /// </summary>
    public int getRuns(PlayerData batsman, PlayerData bowler)
    {
        System.Random rr = new System.Random();
        int run = 5;
        while(run == 5){
            run = rr.Next(0,8);
        }
        if(run == 8)
        {
            run = 3;
        }
        return run;
    }

    /// <summary>
    /// Scripted outcomes for the first innings of matches 1 to 3, read by returnFakeRuns at index
    /// ball_number, with 7 meaning a wicket.
    /// </summary>
    private readonly int[] match_one_first_inn = { 1,0,0,0,4,0,0,7,1,4,
                                                    0,0,7,1,0,0,0,0,4,7,
                                                    1,4,0,0,7,1,0,6,4,7,
                                                    1,4,7,1,4,7,1,4,7,1,
                                                    4,7,0,4,7};
    private readonly int[] match_two_first_inn = { 1,0,0,0,4,0,0,7,1,4,
                                                   0,0,7,1,0,0,0,0,4,7,
                                                   1,4,0,0,7,1,4,6,4,7,
                                                   1,4,7,1,4,7,1,4,7,1,
                                                   4,7,3,4,7};
    private readonly int[] match_three_first_inn = { 1,0,0,0,4,0,0,7,1,4,
                                                     0,4,0,7,1,4,1,4,2,1,
                                                     0,0,0,0,4,7,1,4,0,0,
                                                     7,1,4,6,4,7,1,4,7,1,
                                                     4,7,1,4,7,1,4,7,6,4,7};
    private readonly int[] match_one_second_inn = { 0,0,1,2,0,3,2,0,4,2,
                                                    0,2,0,0,0,0,2,3,4,1,
                                                    6,4,4,6,4,3,4,6};
    private readonly int[] match_two_second_inn = {};
    private readonly int[] match_three_second_inn = {};
    /// <summary>
    /// Set on each ball by getRun. Values 1 to 3 select scripted first innings, and 5 or below
    /// protects STAR batsmen from wickets.
    /// </summary>
    private int match_number = -1;
}
