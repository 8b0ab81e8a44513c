/*
 * Serves fixed JSON replies for the first-time flow, built once by concatenating the string
 * fragments below into static arrays indexed by step. Each public getter picks the entry for a
 * step and passes it through withPlayerNames, which fills in the two star names from PlayerPrefs.
 * Many fragments are not complete JSON on their own. Some are bare key-value pairs, some are lists
 * without brackets, and the opponent fragments leave their object open for a status suffix to
 * close. The order of pieces in each concatenation therefore decides whether the result parses.
 */
using UnityEngine;

/// <summary>
/// The replies of the offline first-time flow, in place of the server: the recruit and youth scout
/// pages, the two star players' profiles, the World Tour and the first tutorial match, one reply per
/// tutorial step. The two stars carry the names stored at the first launch (PlayerPrefs
/// player_1_name and player_2_name).
/// </summary>
public class OfflineServer
{
    // The two stars: the "Master Blaster" recruited at scout step 0 and the left-handed batsman
    // recruited at scout step 1, whose fragments the first World Tour win gives.
    const string PLAYER_1 = @"{ ""id"": ""ftue_player_1"", ""name"": ""#player_1_name#"", ""nickname"": ""Master Blaster"",
        ""type"": ""STAR"", ""classification"": ""BATSMAN"", ""batting_style"": ""RHB"", ""bowling_style"": ""Spin"",
        ""image_id"": 1, ""strength"": 250, ""age"": 24, ""salary"": 5000, ""level"": 1, ""max_level_in_rank"": 10,
        ""star"": 5, ""current_star"": 1, ""rarity_level"": 3, ""rarity_title"": ""Epic"", ""current_training_progress"": 0,
        ""hitcoins_needed_per_training_point"": 1, ""finance_to_training_points_factor"": 40, ""can_upgrade"": true,
        ""has_reached_max_potential"": false, ""maxed_out"": false, ""persona"": { ""name"": ""Powerful"" },
        ""active_abilities"": [],
        ""passive_abilities"": [
            { ""id"": 1, ""title"": ""Opener"", ""type"": ""opener"", ""classification"": ""batting"", ""triggered_when"": ""Opening the innings"",
              ""performance_modifier"": 10, ""impacts"": { ""campaign"": 0, ""city"": 0 }, ""level"": 1 },
            { ""id"": 2, ""title"": ""Top Overs"", ""type"": ""top_overs"", ""classification"": ""batting"", ""triggered_when"": ""In the first overs"",
              ""performance_modifier"": 8, ""impacts"": { ""campaign"": 12, ""city"": 18 }, ""level"": 1 } ] }";

    /// <summary>
    /// Profile of the second star, carrying the #player_2_name# placeholder. It joins the home
    /// side's players from World Tour step 1 onward, after the first win's MATCH_REWARDS give ten
    /// fragments of the Southpaw nickname with image 2. It is also the player in the step-1
    /// profile, which already holds the 100 training points from that win.
    /// </summary>
    const string PLAYER_2 = @"{ ""id"": ""ftue_player_2"", ""name"": ""#player_2_name#"", ""nickname"": ""Southpaw"",
        ""type"": ""STAR"", ""classification"": ""BATSMAN"", ""batting_style"": ""LHB"", ""bowling_style"": ""Seam"",
        ""image_id"": 2, ""strength"": 200, ""age"": 21, ""salary"": 4000, ""level"": 1, ""max_level_in_rank"": 10,
        ""star"": 5, ""current_star"": 1, ""rarity_level"": 3, ""rarity_title"": ""Epic"", ""current_training_progress"": 0,
        ""hitcoins_needed_per_training_point"": 1, ""finance_to_training_points_factor"": 40, ""can_upgrade"": true,
        ""has_reached_max_potential"": false, ""maxed_out"": false, ""persona"": { ""name"": ""Balanced"" },
        ""active_abilities"": [],
        ""passive_abilities"": [
            { ""id"": 3, ""title"": ""Chaser"", ""type"": ""chaser"", ""classification"": ""batting"", ""triggered_when"": ""Chasing a target"",
              ""performance_modifier"": 10, ""impacts"": { ""campaign"": 0, ""city"": 0 }, ""level"": 1 } ] }";

    /// <summary>
    /// Two player objects with no surrounding brackets and no leading comma. The caller must put a
    /// comma before the splice, as world_tour_data does after the star entries, and close the array
    /// after it. Their ids ftue_local_1 and ftue_local_2 are reused in the tutorial match roster.
    /// There, each id gets a separate, shorter entry built from MATCH_LOCAL.
    /// </summary>
    const string LOCAL_PLAYERS = @"
        { ""id"": ""ftue_local_1"", ""name"": ""Ravi Kumar"", ""nickname"": ""Ravi"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Seam"", ""image_id"": 5, ""strength"": 150, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Technical"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_local_2"", ""name"": ""Sunil Yadav"", ""nickname"": ""Sunil"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Spin"", ""image_id"": 6, ""strength"": 140, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Unpredictable"" }, ""passive_abilities"": [] }";

    // The other stars on the recruit page, still short of fragments.
    const string OTHER_FRAGMENTS = @"
        { ""id"": 3, ""nickname"": ""Swing King"", ""image_id"": 3, ""rarity"": 2, ""player_style"": ""Fast Bowler"",
          ""current_fragments"": 2, ""fragments_required"": 10, ""active_abilities"": [],
          ""passive_abilities"": [ { ""id"": 7, ""title"": ""Blitz"", ""type"": ""blitz"", ""classification"": ""bowling"" } ] },
        { ""id"": 4, ""nickname"": ""Spin Wizard"", ""image_id"": 4, ""rarity"": 1, ""player_style"": ""Spin Bowler"",
          ""current_fragments"": 1, ""fragments_required"": 10, ""active_abilities"": [],
          ""passive_abilities"": [ { ""id"": 9, ""title"": ""Gladiator"", ""type"": ""gladiator"", ""classification"": ""bowling"" } ] }";

    // The youth scout jerseys; the common one is full, so it can be used.
    const string JERSEYS = @"""scout_page_data"": [
        { ""id"": ""ftue_jersey_1"", ""title"": ""Common Jersey"", ""type"": ""common"", ""level"": 2000, ""min_fabric_required"": 2000, ""jersey_status"": 1 },
        { ""id"": ""ftue_jersey_2"", ""title"": ""Uncommon Jersey"", ""type"": ""uncommon"", ""level"": 600, ""min_fabric_required"": 2000, ""jersey_status"": 0 },
        { ""id"": ""ftue_jersey_3"", ""title"": ""Rare Jersey"", ""type"": ""rare"", ""level"": 150, ""min_fabric_required"": 2000, ""jersey_status"": 0 },
        { ""id"": ""ftue_jersey_4"", ""title"": ""Epic Jersey"", ""type"": ""epic"", ""level"": 0, ""min_fabric_required"": 2000, ""jersey_status"": 0 } ]";

    // Levels 2 to 10 of the first star and the points each needs.
    const string HIGHER_ABILITIES = @"""higher_abilities"": [
        { ""level"": 2, ""req_points"": 100 }, { ""level"": 3, ""req_points"": 150 }, { ""level"": 4, ""req_points"": 200 },
        { ""level"": 5, ""req_points"": 250 }, { ""level"": 6, ""req_points"": 300 }, { ""level"": 7, ""req_points"": 350 },
        { ""level"": 8, ""req_points"": 400 }, { ""level"": 9, ""req_points"": 450 }, { ""level"": 10, ""req_points"": 500 } ]";

    /// <summary>
    /// A bare "choke_card_data" key-value pair rather than an object. It is spliced into each
    /// profile's upgrades object just before its closing brace. Promotion needs no choke cards and
    /// none are available, so the profile step cannot stall on them.
    /// </summary>
    const string NO_CHOKE_CARDS = @"""choke_card_data"": { ""requires"": false, ""has_enough_to_promote"": false, ""current_level"": 1,
        ""next_level"": 2, ""required_choke_card_details"": [] }";

    /// <summary>
    /// A complete reward object with every list empty and no choke cards. It keeps the same keys as
    /// MATCH_REWARDS, so every team's rewards parse to the same shape. It is used for the home side
    /// and for every opponent that is not current.
    /// </summary>
    const string NO_REWARDS = @"{ ""kit_keys"": [], ""choke_cards"": [], ""available_choke_cards"": 0, ""training_cards"": [],
        ""player_traits"": [], ""player_fragments"": [], ""scout_cards"": [], ""hard_currencies"": [], ""soft_currencies"": [] }";

    // What beating the current World Tour opponent gives: the training card the second profile
    // step spends, the second star's fragments, hitcoins and finance.
    const string MATCH_REWARDS = @"{ ""kit_keys"": [], ""choke_cards"": [], ""available_choke_cards"": 0,
        ""training_cards"": [ { ""_id"": ""ftue_training_card"", ""type"": ""style"", ""sub_type"": ""lhb"", ""tier"": 2, ""count"": 1, ""points"": 100 } ],
        ""player_traits"": [],
        ""player_fragments"": [ { ""rarity"": 3, ""count"": 10, ""player"": { ""image_number"": 2, ""nickname"": ""Southpaw"" } } ],
        ""scout_cards"": [], ""hard_currencies"": [ { ""amount"": 50 } ], ""soft_currencies"": [ { ""amount"": 5000 } ] }";

    /// <summary>
    /// A bare "team" pair, not an object. Each home_team entry wraps it in braces together with a
    /// players array and a rewards object, giving the same team, players and rewards layout as
    /// every opponent entry.
    /// </summary>
    const string HOME_TEAM = @"""team"": { ""id"": ""ftue_home_team"", ""name"": ""YOUR TEAM"", ""city_name"": ""Mumbai"", ""logo_url"": """",
        ""team_strength"": 1000, ""top_players"": [], ""already_conquered"": false, ""open_to_challenge"": false,
        ""is_current_opponent"": false, ""campaign"": {} }";

    /// <summary>
    /// The "players" pair for the first opponent. It comes after a status suffix that has already
    /// closed the team object, so it sits beside "team" inside the opponent entry, not inside the
    /// team. Its three ids match the first three away players of the tutorial match, which fields
    /// eleven.
    /// </summary>
    const string OPPONENT_1_PLAYERS = @"""players"": [
        { ""id"": ""ftue_opp_1_1"", ""name"": ""Manoj Tiwari"", ""nickname"": ""Manoj"", ""type"": ""STAR"", ""classification"": ""BATSMAN"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Spin"", ""image_id"": 7, ""strength"": 220, ""star"": 5, ""current_star"": 1,
          ""persona"": { ""name"": ""Technical"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_1_2"", ""name"": ""Pankaj Singh"", ""nickname"": ""Pankaj"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Seam"", ""image_id"": 5, ""strength"": 130, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Balanced"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_1_3"", ""name"": ""Ajay Negi"", ""nickname"": ""Ajay"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Spin"", ""image_id"": 6, ""strength"": 120, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Unpredictable"" }, ""passive_abilities"": [] } ]";

    /// <summary>
    /// Second opponent's squad. It is headed by a bowling star of strength 260, up from 220 for the
    /// first opponent. It is current at World Tour step 1.
    /// </summary>
    const string OPPONENT_2_PLAYERS = @"""players"": [
        { ""id"": ""ftue_opp_2_1"", ""name"": ""Srinivas Reddy"", ""nickname"": ""Srini"", ""type"": ""STAR"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Seam"", ""image_id"": 3, ""strength"": 260, ""star"": 5, ""current_star"": 1,
          ""persona"": { ""name"": ""Powerful"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_2_2"", ""name"": ""Bala Murugan"", ""nickname"": ""Bala"", ""type"": ""LOCAL"", ""classification"": ""BATSMAN"",
          ""batting_style"": ""LHB"", ""bowling_style"": ""Spin"", ""image_id"": 5, ""strength"": 140, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Technical"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_2_3"", ""name"": ""Karthik Raman"", ""nickname"": ""Karthik"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Spin"", ""image_id"": 6, ""strength"": 130, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Balanced"" }, ""passive_abilities"": [] } ]";

    /// <summary>
    /// Third opponent's squad. Its star has strength 300 and two current stars. It becomes current
    /// only at World Tour step 2.
    /// </summary>
    const string OPPONENT_3_PLAYERS = @"""players"": [
        { ""id"": ""ftue_opp_3_1"", ""name"": ""Sourav Das"", ""nickname"": ""Dada"", ""type"": ""STAR"", ""classification"": ""BATSMAN"",
          ""batting_style"": ""LHB"", ""bowling_style"": ""Seam"", ""image_id"": 8, ""strength"": 300, ""star"": 5, ""current_star"": 2,
          ""persona"": { ""name"": ""Unpredictable"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_3_2"", ""name"": ""Abhishek Bose"", ""nickname"": ""Abhi"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Seam"", ""image_id"": 5, ""strength"": 150, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Powerful"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_3_3"", ""name"": ""Tanmay Sen"", ""nickname"": ""Tanmay"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Spin"", ""image_id"": 6, ""strength"": 140, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Technical"" }, ""passive_abilities"": [] } ]";

    /// <summary>
    /// Fourth opponent's squad, the strongest, with a star of strength 340. It is locked in all
    /// three World Tour entries, so the tutorial never makes it current.
    /// </summary>
    const string OPPONENT_4_PLAYERS = @"""players"": [
        { ""id"": ""ftue_opp_4_1"", ""name"": ""Prasanna Hegde"", ""nickname"": ""Prasi"", ""type"": ""STAR"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Spin"", ""image_id"": 4, ""strength"": 340, ""star"": 5, ""current_star"": 2,
          ""persona"": { ""name"": ""Balanced"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_4_2"", ""name"": ""Girish Shetty"", ""nickname"": ""Giri"", ""type"": ""LOCAL"", ""classification"": ""BATSMAN"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Seam"", ""image_id"": 5, ""strength"": 160, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Powerful"" }, ""passive_abilities"": [] },
        { ""id"": ""ftue_opp_4_3"", ""name"": ""Mahesh Gowda"", ""nickname"": ""Mahesh"", ""type"": ""LOCAL"", ""classification"": ""BOWLER"",
          ""batting_style"": ""RHB"", ""bowling_style"": ""Seam"", ""image_id"": 6, ""strength"": 150, ""star"": 0, ""current_star"": 0,
          ""persona"": { ""name"": ""Unpredictable"" }, ""passive_abilities"": [] } ]";

    /// <summary>
    /// The open start of a team object: no braces and no trailing comma. The status constant that
    /// follows adds the last two flags and closes it. Only this opponent sets open_to_challenge;
    /// the other three omit the field.
    /// </summary>
    const string OPPONENT_1 = @"""id"": ""ftue_team_1"", ""name"": ""Delhi Falcons"", ""city_name"": ""Delhi"", ""logo_url"": """", ""team_strength"": 900, ""top_players"": [], ""open_to_challenge"": true, ""campaign"": {}";
    /// <summary>
    /// Team strength 1100. The strengths go up by 200 per opponent: 900, 1100, 1300 and 1500.
    /// </summary>
    const string OPPONENT_2 = @"""id"": ""ftue_team_2"", ""name"": ""Chennai Chargers"", ""city_name"": ""Chennai"", ""logo_url"": """", ""team_strength"": 1100, ""top_players"": [], ""campaign"": {}";
    /// <summary>
    /// Team strength 1300; the current opponent at World Tour step 2.
    /// </summary>
    const string OPPONENT_3 = @"""id"": ""ftue_team_3"", ""name"": ""Kolkata Tigers"", ""city_name"": ""Kolkata"", ""logo_url"": """", ""team_strength"": 1300, ""top_players"": [], ""campaign"": {}";
    /// <summary>
    /// Team strength 1500; always followed by LOCKED.
    /// </summary>
    const string OPPONENT_4 = @"""id"": ""ftue_team_4"", ""name"": ""Bengaluru Blasters"", ""city_name"": ""Bengaluru"", ""logo_url"": """", ""team_strength"": 1500, ""top_players"": [], ""campaign"": {}";

    /// <summary>
    /// Status suffixes for an opponent. Each starts with a comma after the team's last field, sets
    /// already_conquered and is_current_opponent, closes the team object with "}" and ends with ",
    /// " so the players pair can follow. CONQUERED is used for every opponent before the step's
    /// current one.
    /// </summary>
    const string CONQUERED = @", ""already_conquered"": true, ""is_current_opponent"": false }, ";
    /// <summary>
    /// Exactly one opponent per World Tour entry uses this suffix, and it is the one paired with
    /// MATCH_REWARDS. For example, step 1 marks the second opponent current and gives it the
    /// rewards.
    /// </summary>
    const string CURRENT = @", ""already_conquered"": false, ""is_current_opponent"": true }, ";
    /// <summary>
    /// Used for every opponent after the current one, with both flags false.
    /// </summary>
    const string LOCKED = @", ""already_conquered"": false, ""is_current_opponent"": false }, ";

    /// <summary>
    /// Recruit page (player_fragments) and youth scout page (scout_page_data) by scout step: the
    /// star to recruit at that step comes first and has all its fragments.
    /// </summary>
    static string[] scout_data = new string[]
    {
        @"{ ""player_fragments"": [
            { ""id"": 1, ""nickname"": ""Master Blaster"", ""image_id"": 1, ""rarity"": 3, ""player_style"": ""Right Handed Batsman"",
              ""current_fragments"": 10, ""fragments_required"": 10, ""active_abilities"": [],
              ""passive_abilities"": [ { ""id"": 1, ""title"": ""Opener"", ""type"": ""opener"", ""classification"": ""batting"" },
                                      { ""id"": 2, ""title"": ""Top Overs"", ""type"": ""top_overs"", ""classification"": ""batting"" } ] },"
            + OTHER_FRAGMENTS + @" ],
          " + JERSEYS + " }",

        @"{ ""player_fragments"": [
            { ""id"": 2, ""nickname"": ""Southpaw"", ""image_id"": 2, ""rarity"": 3, ""player_style"": ""Left Handed Batsman"",
              ""current_fragments"": 10, ""fragments_required"": 10, ""active_abilities"": [],
              ""passive_abilities"": [ { ""id"": 3, ""title"": ""Chaser"", ""type"": ""chaser"", ""classification"": ""batting"" } ] },"
            + OTHER_FRAGMENTS + @" ],
          " + JERSEYS + " }"
    };

    /// <summary>
    /// Profile of the star recruited at each step. Step 0 holds no training cards; step 1 holds
    /// the 100-point card won in the first match, whose 4k finance (100 x 40) the tutorial spends.
    /// </summary>
    static string[] player_profile_data = new string[]
    {
        @"{ ""player"": " + PLAYER_1 + @", " + HIGHER_ABILITIES + @",
            ""upgrades"": { ""player_traits"": [], ""total_training_points"": 0,
                ""training_cards"": { ""level_1"": { ""points"": 25, ""data"": [] }, ""level_2"": { ""points"": 100, ""data"": [] },
                                      ""level_3"": { ""points"": 250, ""data"": [] }, ""level_4"": { ""points"": 500, ""data"": [] } },
                ""card_order"": [ 1, 2, 3, 4 ], " + NO_CHOKE_CARDS + @" },
            ""reveal_anim"": true }",

        @"{ ""player"": " + PLAYER_2 + @", " + HIGHER_ABILITIES + @",
            ""upgrades"": { ""player_traits"": [], ""total_training_points"": 100,
                ""training_cards"": { ""level_1"": { ""points"": 25, ""data"": [] },
                                      ""level_2"": { ""points"": 100, ""data"": [ { ""reward_id"": ""ftue_training_card"", ""points"": 100 } ] },
                                      ""level_3"": { ""points"": 250, ""data"": [] }, ""level_4"": { ""points"": 500, ""data"": [] } },
                ""card_order"": [ 1, 2, 3, 4 ], " + NO_CHOKE_CARDS + @" },
            ""reveal_anim"": true }"
    };

    /// <summary>
    /// The India tour by World Tour step: the opponents before the step are conquered, the one at
    /// the step is current and the rest are locked. The home side gains the second star after the
    /// first match.
    /// </summary>
    static string[] world_tour_data = new string[]
    {
        @"{ ""home_team"": { " + HOME_TEAM + @", ""players"": [ " + PLAYER_1 + ", " + LOCAL_PLAYERS + @" ], ""rewards"": " + NO_REWARDS + @" },
            ""campaigns"": [ { ""name"": ""India"", ""logo_url"": """", ""is_active"": true, ""current_progress"": 0, ""max_progress"": 4, ""opponents"": [
                { ""team"": { " + OPPONENT_1 + CURRENT + OPPONENT_1_PLAYERS + @", ""rewards"": " + MATCH_REWARDS + @" },
                { ""team"": { " + OPPONENT_2 + LOCKED + OPPONENT_2_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" },
                { ""team"": { " + OPPONENT_3 + LOCKED + OPPONENT_3_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" },
                { ""team"": { " + OPPONENT_4 + LOCKED + OPPONENT_4_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" } ] } ] }",

        @"{ ""home_team"": { " + HOME_TEAM + @", ""players"": [ " + PLAYER_1 + ", " + PLAYER_2 + ", " + LOCAL_PLAYERS + @" ], ""rewards"": " + NO_REWARDS + @" },
            ""campaigns"": [ { ""name"": ""India"", ""logo_url"": """", ""is_active"": true, ""current_progress"": 1, ""max_progress"": 4, ""opponents"": [
                { ""team"": { " + OPPONENT_1 + CONQUERED + OPPONENT_1_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" },
                { ""team"": { " + OPPONENT_2 + CURRENT + OPPONENT_2_PLAYERS + @", ""rewards"": " + MATCH_REWARDS + @" },
                { ""team"": { " + OPPONENT_3 + LOCKED + OPPONENT_3_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" },
                { ""team"": { " + OPPONENT_4 + LOCKED + OPPONENT_4_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" } ] } ] }",

        @"{ ""home_team"": { " + HOME_TEAM + @", ""players"": [ " + PLAYER_1 + ", " + PLAYER_2 + ", " + LOCAL_PLAYERS + @" ], ""rewards"": " + NO_REWARDS + @" },
            ""campaigns"": [ { ""name"": ""India"", ""logo_url"": """", ""is_active"": true, ""current_progress"": 2, ""max_progress"": 4, ""opponents"": [
                { ""team"": { " + OPPONENT_1 + CONQUERED + OPPONENT_1_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" },
                { ""team"": { " + OPPONENT_2 + CONQUERED + OPPONENT_2_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" },
                { ""team"": { " + OPPONENT_3 + CURRENT + OPPONENT_3_PLAYERS + @", ""rewards"": " + MATCH_REWARDS + @" },
                { ""team"": { " + OPPONENT_4 + LOCKED + OPPONENT_4_PLAYERS + @", ""rewards"": " + NO_REWARDS + @" } ] } ] }"
    };

    // What the match engine reads of a player in a tutorial match, the same for every player: the
    // batting and bowling abilities; no traits.
    const string MATCH_ABILITIES = @"""passive_abilities"": [], ""player_abilities"": {
        ""batting"": { ""attack_vs_fast_bowlers"": 5000, ""attack_vs_spin_bowlers"": 5000, ""defence_vs_fast_bowlers"": 4600,
            ""defence_vs_spin_bowlers"": 4600, ""pressure_threshold"": -3, ""confidence_start"": 100, ""confidence_rate_per_run"": 1,
            ""confidence_rate_per_boundary"": 1, ""confidence_max"": 150 },
        ""bowling"": { ""attack_vs_lhb"": 5000, ""attack_vs_rhb"": 5000, ""defence_vs_lhb"": 5000, ""defence_vs_rhb"": 5000, ""pressure_threshold"": -3 } } }";

    // The special ability of a star batsman in the match (id 1, the six), whose meter the match
    // screen fills.
    const string SIX_HITTER = @"""active_abilities"": [ { ""id"": 1, ""title"": ""Six Hitter"", ""type"": ""six"", ""classification"": ""batting"",
        ""fill_factor"": [ { ""value"": 1, ""fill"": 1 }, { ""value"": 2, ""fill"": 2 }, { ""value"": 3, ""fill"": 3 }, { ""value"": 4, ""fill"": 4 }, { ""value"": 6, ""fill"": 6 } ],
        ""outcome"": [ { ""level"": 1, ""max_fill"": 12 }, { ""level"": 2, ""max_fill"": 24 } ] } ], ";

    /// <summary>
    /// Tail of a local player's match entry. The entry itself supplies the opening brace, id, name
    /// and bowling_style. Every match local therefore shares the type, BOWLER classification, RHB
    /// batting, strength 120 and Balanced persona. Through MATCH_ABILITIES it also shares the same
    /// ratings. The final "} }" of MATCH_ABILITIES closes player_abilities and then the player
    /// object, so no entry adds its own closing brace.
    /// </summary>
    const string MATCH_LOCAL = @"""type"": ""LOCAL"", ""classification"": ""BOWLER"", ""batting_style"": ""RHB"", ""image_id"": 5, ""strength"": 120,
        ""persona"": { ""name"": ""Balanced"" }, " + MATCH_ABILITIES;

    /// <summary>
    /// The tutorial match by tutorial match number (MatchClient.ftue_match_step), as
    /// matches/quickMatchData sends a match: the player's team, its two stars and locals, against
    /// the World Tour's current opponent, each side with its batting order and a bowler per over.
    /// Only match 1 is played before the player has a server account.
    /// </summary>
    static string[] match_data = new string[]
    {
        @"{ ""match"": { ""id"": ""ftue_match_1"", ""match_type"": ""CAMPAIGN"",
            ""home_team_id"": ""ftue_home_team"", ""home_team_name"": ""YOUR TEAM"", ""away_team_id"": ""ftue_team_1"", ""away_team_name"": ""Delhi Falcons"",
            ""home_team_players"": [
                { ""id"": ""ftue_player_1"", ""name"": ""#player_1_name#"", ""type"": ""STAR"", ""classification"": ""BATSMAN"", ""batting_style"": ""RHB"",
                  ""bowling_style"": ""Spin"", ""image_id"": 1, ""strength"": 250, ""rarity_level"": 3, ""persona"": { ""name"": ""Powerful"" }, " + SIX_HITTER + MATCH_ABILITIES + @",
                { ""id"": ""ftue_player_2"", ""name"": ""#player_2_name#"", ""type"": ""STAR"", ""classification"": ""BATSMAN"", ""batting_style"": ""LHB"",
                  ""bowling_style"": ""Seam"", ""image_id"": 2, ""strength"": 200, ""rarity_level"": 3, ""persona"": { ""name"": ""Balanced"" }, " + SIX_HITTER + MATCH_ABILITIES + @",
                { ""id"": ""ftue_local_1"", ""name"": ""Ravi Kumar"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_2"", ""name"": ""Sunil Yadav"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_3"", ""name"": ""Deepak Joshi"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_4"", ""name"": ""Imran Qureshi"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_5"", ""name"": ""Nitin Patil"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_6"", ""name"": ""Vikas Rana"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_7"", ""name"": ""Arun Pillai"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_8"", ""name"": ""Harish Nair"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_local_9"", ""name"": ""Mohit Sharma"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @" ],
            ""away_team_players"": [
                { ""id"": ""ftue_opp_1_1"", ""name"": ""Manoj Tiwari"", ""type"": ""STAR"", ""classification"": ""BATSMAN"", ""batting_style"": ""RHB"",
                  ""bowling_style"": ""Spin"", ""image_id"": 7, ""strength"": 220, ""rarity_level"": 2, ""persona"": { ""name"": ""Technical"" }, " + SIX_HITTER + MATCH_ABILITIES + @",
                { ""id"": ""ftue_opp_1_2"", ""name"": ""Pankaj Singh"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_3"", ""name"": ""Ajay Negi"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_4"", ""name"": ""Rahul Bisht"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_5"", ""name"": ""Sanjay Rawat"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_6"", ""name"": ""Aman Gill"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_7"", ""name"": ""Kunal Jain"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_8"", ""name"": ""Vivek Tyagi"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_9"", ""name"": ""Rohit Chauhan"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_10"", ""name"": ""Gaurav Sethi"", ""bowling_style"": ""Seam"", " + MATCH_LOCAL + @",
                { ""id"": ""ftue_opp_1_11"", ""name"": ""Nikhil Kapoor"", ""bowling_style"": ""Spin"", " + MATCH_LOCAL + @" ],
            ""home_team_match_order"": {
                ""batting_order"": [ { ""position"": 1, ""player_id"": ""ftue_player_1"" }, { ""position"": 2, ""player_id"": ""ftue_player_2"" },
                    { ""position"": 3, ""player_id"": ""ftue_local_1"" }, { ""position"": 4, ""player_id"": ""ftue_local_2"" }, { ""position"": 5, ""player_id"": ""ftue_local_3"" },
                    { ""position"": 6, ""player_id"": ""ftue_local_4"" }, { ""position"": 7, ""player_id"": ""ftue_local_5"" }, { ""position"": 8, ""player_id"": ""ftue_local_6"" },
                    { ""position"": 9, ""player_id"": ""ftue_local_7"" }, { ""position"": 10, ""player_id"": ""ftue_local_8"" }, { ""position"": 11, ""player_id"": ""ftue_local_9"" } ],
                ""bowling_order"": [ { ""over"": 1, ""player_id"": ""ftue_local_5"" }, { ""over"": 2, ""player_id"": ""ftue_local_6"" },
                    { ""over"": 3, ""player_id"": ""ftue_local_7"" }, { ""over"": 4, ""player_id"": ""ftue_local_8"" }, { ""over"": 5, ""player_id"": ""ftue_local_9"" },
                    { ""over"": 6, ""player_id"": ""ftue_local_5"" }, { ""over"": 7, ""player_id"": ""ftue_local_6"" }, { ""over"": 8, ""player_id"": ""ftue_local_7"" },
                    { ""over"": 9, ""player_id"": ""ftue_local_8"" }, { ""over"": 10, ""player_id"": ""ftue_local_9"" } ] },
            ""away_team_match_order"": {
                ""batting_order"": [ { ""position"": 1, ""player_id"": ""ftue_opp_1_1"" }, { ""position"": 2, ""player_id"": ""ftue_opp_1_2"" },
                    { ""position"": 3, ""player_id"": ""ftue_opp_1_3"" }, { ""position"": 4, ""player_id"": ""ftue_opp_1_4"" }, { ""position"": 5, ""player_id"": ""ftue_opp_1_5"" },
                    { ""position"": 6, ""player_id"": ""ftue_opp_1_6"" }, { ""position"": 7, ""player_id"": ""ftue_opp_1_7"" }, { ""position"": 8, ""player_id"": ""ftue_opp_1_8"" },
                    { ""position"": 9, ""player_id"": ""ftue_opp_1_9"" }, { ""position"": 10, ""player_id"": ""ftue_opp_1_10"" }, { ""position"": 11, ""player_id"": ""ftue_opp_1_11"" } ],
                ""bowling_order"": [ { ""over"": 1, ""player_id"": ""ftue_opp_1_7"" }, { ""over"": 2, ""player_id"": ""ftue_opp_1_8"" },
                    { ""over"": 3, ""player_id"": ""ftue_opp_1_9"" }, { ""over"": 4, ""player_id"": ""ftue_opp_1_10"" }, { ""over"": 5, ""player_id"": ""ftue_opp_1_11"" },
                    { ""over"": 6, ""player_id"": ""ftue_opp_1_7"" }, { ""over"": 7, ""player_id"": ""ftue_opp_1_8"" }, { ""over"": 8, ""player_id"": ""ftue_opp_1_9"" },
                    { ""over"": 9, ""player_id"": ""ftue_opp_1_10"" }, { ""over"": 10, ""player_id"": ""ftue_opp_1_11"" } ] },
            ""first_innings"": { ""number"": 1 }, ""second_innings"": { ""number"": 2 } } }"
    };

    /// <summary>
    /// Returns the recruit and youth scout page for a scout step. Only steps 0 and 1 exist; any
    /// other value throws IndexOutOfRangeException from the array access.
    /// </summary>
    public static string getScoutData(int ftue_step)
    {
        // The scout entries name stars only by nickname and hold no placeholders, so the
        // replacement returns the same text. It is applied anyway so that every getter goes
        // through one path.
        return withPlayerNames(scout_data[ftue_step]);
    }

    /// <summary>
    /// Returns the profile of the star recruited at the given step: 0 gives the first star with no
    /// training points, and 1 gives the second with 100. Other values throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static string getPlayerProfileData(int ftue_step)
    {
        // The profile embeds the whole PLAYER_1 or PLAYER_2 text, so its placeholder is replaced
        // here.
        return withPlayerNames(player_profile_data[ftue_step]);
    }

    /// <summary>
    /// Returns the World Tour for steps 0 to 2. Each entry's current_progress equals the step, and
    /// the opponent at that index is marked current. Step 3 or higher throws
    /// IndexOutOfRangeException, so the fourth opponent is never reached.
    /// </summary>
    public static string getWorldTourData(int ftue_step)
    {
        // Replace builds a new string, so the stored array entry keeps its placeholders. A later
        // call with changed PlayerPrefs therefore shows the new names.
        return withPlayerNames(world_tour_data[ftue_step]);
    }

    /// <summary>
    /// Match numbers start at 1, so number 1 reads index 0. Only that match exists; 0 or 2 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string getMatchData(int ftue_match_step)
    {
        // The subtraction maps the one-based match number to the zero-based array, as in 1 minus 1
        // gives index 0.
        return withPlayerNames(match_data[ftue_match_step - 1]);
    }

    /// <summary>
    /// Puts the stored names of the two stars into the reply, escaped as JSON text.
    /// </summary>
    static string withPlayerNames(string json)
    {
        // Replaces every occurrence of each placeholder. A single World Tour entry holds the first
        // star's placeholder once, and the match entry holds each name once in the home roster.
        // PlayerPrefs.GetString returns an empty string for a key that was never set, so the name
        // is then blank but the JSON still parses.
        return json.Replace("#player_1_name#", jsonText(PlayerPrefs.GetString("player_1_name")))
            .Replace("#player_2_name#", jsonText(PlayerPrefs.GetString("player_2_name")));
    }

    /// <summary>
    /// Makes a stored name safe to place between the quotes already in the fragments. Without it, a
    /// quote in a name would end the JSON string early and the reply would fail to parse.
    /// </summary>
    static string jsonText(string text)
    {
        // Backslashes must be doubled before quotes are escaped. For a"b this gives a\"b. If
        // quotes went first, the backslash added for the quote would then be doubled to give
        // a\\"b, and the quote would end the string.
        return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
    }
}
