/*
 * Holds a match's teams, players, batting and bowling orders and two innings, and prepares them
 * for local simulation. initialisePlayersForQuickMatch indexes every player by id, starts the
 * first innings and picks the 11 strongest home players. initializeMatch fills one innings'
 * scorecards from the two match orders, with the home side either batting or bowling. The query
 * methods read the current innings, preferring a started second innings, to find the batsmen at
 * the crease and the current bowler, and returnPlayerByID searches home players before away
 * players.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;

[Serializable]
public class Match
{
    public string id = "";
    public string status = "";
    public string home_team_id = "";
    public string away_team_id = "";
    public string home_team_name = "";
    public string away_team_name = "";
    public string home_team_logo;
    public string away_team_logo;
    public string home_team_city;
    public string away_team_city;
    public string home_team_performance;
    public string away_team_performance;
    public string home_team_overs;
    public string away_team_overs;
    public string first_batting_team_id;
    public bool is_f5_captain_mode_match;
    public List<PlayerData> home_team_players;
    public List<PlayerData> away_team_players;
    public MatchOrder away_team_match_order;
    public MatchOrder home_team_match_order;
    public int home_team_ability;
    public int away_team_ability;
    public string home_team_user_name;
    public string away_team_user_name;
    public string home_team_club_logo_url;
    public string away_team_club_logo_url;
    public string home_team_user_profile_picture_url;
    public string away_team_user_profile_picture_url;
    public MatchInning first_innings;
    public MatchInning second_innings;
    /// <summary>
    /// Both event lists start empty, so entries can be added without a null check.
    /// </summary>
    public List<MatchEvent> events = new List<MatchEvent>();
    public List<long> processed_event_ids = new List<long>();
    public int start_time;
    public int time_left;
    public string match_type;
    public string type;
    /// <summary>
    /// Replaced by initialisePlayersForQuickMatch with the ids of the 11 highest-strength home
    /// players.
    /// </summary>
    public List<string> playing_xi_ids = new List<string>();
    public string winner_team_id;
    public string result_message;
    public string home_team_jersey_type;
    public string away_team_jersey_type;
    /// <summary>
    /// Caps a playing XI at 11 players, and 10 wickets end an innings.
    /// </summary>
    private const int max_number_of_players = 11;
    private const int max_number_of_wickets = 10;
    public RewardData rewards;

    /// <summary>
    /// Sorts the home players by strength in descending order and returns the ids of the first
    /// max_number_of_players, which is 11. For example, strengths 40, 90, 70 and so on put the 90
    /// player first.
    /// </summary>
    public List<string> getHomeTeamPlayerIdsSortedBySkillIndexForPlayingXiSelection(bool is_undergoing_tutorial_match, int max_players = -1, int max_wickets = -1)
    {
        List<PlayerData> playing_xi_player_data = new List<PlayerData>();
        List<string> playing_xi_ids = new List<string>();
        List<PlayerData> home_players = home_team_players;
        // home_players is the same list as home_team_players, not a copy, so this reorders
        // home_team_players for every later reader.
        home_players.Sort((a, b) => a.strength > b.strength ? -1 : 1);
        // GetRange needs at least 11 home players; with fewer, it throws an ArgumentException.
        foreach (var player_data in home_players.GetRange(0, max_number_of_players))
        {
            playing_xi_ids.Add(player_data.id);
        }

        return playing_xi_ids;
    }

    /// <summary>
    /// Runs the setup in order: it indexes the players, marks the first innings as started with
    /// number 1, then picks the playing XI. first_innings must already be non-null.
    /// </summary>
    public void initialisePlayersForQuickMatch()
    {
        // This has to run only once per Match, because a second call adds the same ids to the
        // dictionaries again and throws.
        initializeLocalsimulationMatch();
        first_innings.started = true;
        first_innings.number = 1;
        playing_xi_ids = getHomeTeamPlayerIdsSortedBySkillIndexForPlayingXiSelection(false, max_number_of_players, max_number_of_wickets);
    }

    /// <summary>
    /// Keyed by player id; initializeLocalsimulationMatch fills them from the home and away player
    /// lists.
    /// </summary>
    public Dictionary<string, PlayerData> user_player_id_model_dictionary = new Dictionary<string, PlayerData>();
    public Dictionary<string, PlayerData> opponent_player_id_model_dictionary = new Dictionary<string, PlayerData>();

    /// <summary>
    /// Clears short_bowling_style on each player and indexes the home players into
    /// user_player_id_model_dictionary and the away players into
    /// opponent_player_id_model_dictionary.
    /// </summary>
    public void initializeLocalsimulationMatch()
    {
        foreach (PlayerData home_player in home_team_players)
        {
            home_player.short_bowling_style = null;
            // Dictionary.Add throws an ArgumentException if two players share an id, or if this
            // method has already run.
            user_player_id_model_dictionary.Add(home_player.id, home_player);
        }
        foreach (PlayerData away_player in away_team_players)
        {
            away_player.short_bowling_style = null;
            opponent_player_id_model_dictionary.Add(away_player.id, away_player);
        }
    }

    /// <summary>
    /// Resets the innings with the home team batting. It builds one batting record for each entry
    /// in the home batting order and one bowling record for each entry in the away bowling order.
    /// </summary>
    public void setHomeAsBattingInInnings(MatchInning inning)
    {
        inning.batting_team_id = home_team_id;
        inning.started = true;
        inning.batting_team_name = home_team_name;
        inning.is_home_team = true;
        inning.batting_score_card = new List<MatchBattingRecord>();
        inning.bowling_score_card = new List<MatchBowlingRecord>();
        // Batting positions follow list order, not BattingPosition.position, so the third entry
        // gets position 3 whatever its stored value.
        int position = 1;
        foreach (BattingPosition battingPosition in home_team_match_order.batting_order)
        {
            MatchBattingRecord matchBattingRecord = new MatchBattingRecord();
            // Returns null when the id is in neither team, and the next lines then throw, so every
            // id in the orders must belong to a listed player.
            PlayerData playerDataFromBattingPosition = returnPlayerByID(battingPosition.player_id);
            matchBattingRecord.player_id = battingPosition.player_id;
            matchBattingRecord.player_name = playerDataFromBattingPosition.name;
            matchBattingRecord.ability = playerDataFromBattingPosition.strength;
            matchBattingRecord.batting_style_full_name = playerDataFromBattingPosition.batting_style;
            matchBattingRecord.batting_position = position;
            inning.batting_score_card.Add(matchBattingRecord);
            position++;
        }

        // The away bowlers' records take bowling_position from each entry's over number rather
        // than from a counter.
        foreach (BowlingPosition battingPosition in away_team_match_order.bowling_order)
        {
            MatchBowlingRecord matchBowlingRecord = new MatchBowlingRecord();
            PlayerData playerDataFromBattingPosition = returnPlayerByID(battingPosition.player_id);
            matchBowlingRecord.player_id = playerDataFromBattingPosition.id;
            matchBowlingRecord.player_name = playerDataFromBattingPosition.name;
            matchBowlingRecord.ability = playerDataFromBattingPosition.strength;
            // short_bowling_style is cleared just before getBowlingStyleShortForm reads the
            // player.
            playerDataFromBattingPosition.short_bowling_style = null;
            matchBowlingRecord.bowler_type = playerDataFromBattingPosition.getBowlingStyleShortForm();
            matchBowlingRecord.bowling_style_full_name = playerDataFromBattingPosition.bowling_style;
            matchBowlingRecord.bowling_position = battingPosition.over;
            // Every away bowler in this setup gets aggression_level 2.
            matchBowlingRecord.aggression_level = 2;
            inning.bowling_score_card.Add(matchBowlingRecord);
        }
    }

    /// <summary>
    /// Resets the innings with the away team batting. The home bowling order feeds the bowling
    /// card, and the away batting order feeds the batting card.
    /// </summary>
    public void setHomeAsBowlingInInnings(MatchInning inning)
    {
        inning.batting_team_id = away_team_id;
        inning.started = true;
        inning.batting_team_name = away_team_name;
        inning.is_home_team = false;
        inning.batting_score_card = new List<MatchBattingRecord>();
        inning.bowling_score_card = new List<MatchBowlingRecord>();
        int position = 1;
        foreach (BowlingPosition battingPosition in home_team_match_order.bowling_order)
        {
            MatchBowlingRecord matchBowlingRecord = new MatchBowlingRecord();
            PlayerData playerDataFromBattingPosition = returnPlayerByID(battingPosition.player_id);
            matchBowlingRecord.player_id = playerDataFromBattingPosition.id;
            matchBowlingRecord.player_name = playerDataFromBattingPosition.name;
            matchBowlingRecord.ability = playerDataFromBattingPosition.strength;
            playerDataFromBattingPosition.short_bowling_style = null;
            matchBowlingRecord.bowler_type = playerDataFromBattingPosition.getBowlingStyleShortForm();
            matchBowlingRecord.bowling_style_full_name = playerDataFromBattingPosition.bowling_style;
            // Here bowling positions follow list order, 1, 2, 3 and so on, instead of the over
            // numbers.
            matchBowlingRecord.bowling_position = position;
            inning.bowling_score_card.Add(matchBowlingRecord);
            position++;
        }

        foreach (BattingPosition battingPosition in away_team_match_order.batting_order)
        {
            MatchBattingRecord matchBattingRecord = new MatchBattingRecord();
            PlayerData playerDataFromBattingPosition = returnPlayerByID(battingPosition.player_id);
            matchBattingRecord.player_id = playerDataFromBattingPosition.id;
            matchBattingRecord.player_name = playerDataFromBattingPosition.name;
            matchBattingRecord.ability = playerDataFromBattingPosition.strength;
            // The short batting style name is filled only when the away side bats.
            matchBattingRecord.batting_style_name = playerDataFromBattingPosition.getBattingStyleShortForm();
            matchBattingRecord.batting_style_full_name = playerDataFromBattingPosition.batting_style;
            // The batting position is taken from the order entry's own position value, not from
            // list order.
            matchBattingRecord.batting_position = battingPosition.position;
            inning.batting_score_card.Add(matchBattingRecord);
        }
    }

    /// <summary>
    /// Chooses which side bats in the given innings; either branch replaces both of that innings'
    /// scorecards.
    /// </summary>
    public void initializeMatch(MatchInning innings, bool set_home_as_batting)
    {
        if (set_home_as_batting)
        {
            setHomeAsBattingInInnings(innings);
        }
        else
        {
            setHomeAsBowlingInInnings(innings);
        }
    }

    /// <summary>
    /// Returns the second innings once it exists and has started; until then it returns
    /// first_innings, even if that is null.
    /// </summary>
    public MatchInning getCurrentInnings()
    {
        return second_innings != null && second_innings.started ? second_innings : first_innings;
    }

    /// <summary>
    /// Returns the first on-strike record among the current batsmen in ascending batting position,
    /// or null if none is on strike.
    /// </summary>
    public MatchBattingRecord getOnstrikeBatsmanBattingRecord()
    {
        foreach (MatchBattingRecord matchBattingRecord in this.getCurrentlyBattingPlayersMatchBattingRecords())
        {
            if (matchBattingRecord.is_on_strike)
            {
                return matchBattingRecord;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first record in the current innings' bowling card marked currently_bowling, or
    /// null.
    /// </summary>
    public MatchBowlingRecord getCurrentlyBowlingPlayersMatchBowlingRecords()
    {
        foreach (MatchBowlingRecord matchBowlingRecord in this.getCurrentInnings().bowling_score_card)
        {
            if (matchBowlingRecord.currently_bowling)
            {
                return matchBowlingRecord;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first current batsman who is not on strike, or null.
    /// </summary>
    public MatchBattingRecord getOffstrikeBatsmanBattingRecord()
    {
        foreach (MatchBattingRecord matchBattingRecord in this.getCurrentlyBattingPlayersMatchBattingRecords())
        {
            if (matchBattingRecord.currently_batting && !matchBattingRecord.is_on_strike)
            {
                return matchBattingRecord;
            }
        }
        return null;
    }

    public List<MatchBattingRecord> getCurrentlyBattingPlayersMatchBattingRecords()
    {
        List<MatchBattingRecord> currentlyBattingPlayers = new List<MatchBattingRecord>();
        foreach (MatchBattingRecord matchBattingRecord in this.getCurrentInnings().batting_score_card)
        {
            if (matchBattingRecord.currently_batting)
            {
                currentlyBattingPlayers.Add(matchBattingRecord);
            }
        }
        // Sorts ascending by batting_position, so batsmen at positions 4 and 2 come out as 2 then
        // 4.
        currentlyBattingPlayers.Sort((a, b) => a.batting_position > b.batting_position ? 1 : -1);
        return currentlyBattingPlayers;
    }

    /// <summary>
    /// Searches home players first, so if a home and an away player share an id, the home player is
    /// returned. Returns null if the id matches no player.
    /// </summary>
    public PlayerData returnPlayerByID(string id)
    {
        PlayerData playerById = null;
        foreach (PlayerData player in this.home_team_players)
        {
            if (player.id == id)
            {
                return player;
            }
        }
        foreach (PlayerData player in this.away_team_players)
        {
            if (player.id == id)
            {
                return player;
            }
        }
        return playerById;
    }

    /// <summary>
    /// Compares the current innings' batting team id with home_team_id, so it reads the second
    /// innings once that has started.
    /// </summary>
    public bool isHomeTeamBatting()
    {
        return getCurrentInnings().batting_team_id == home_team_id;
    }
}
