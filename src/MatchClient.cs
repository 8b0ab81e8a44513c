using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using Newtonsoft.Json.Linq;

/// <summary>
/// Drives a match in MatchScene. MatchUIController starts it after the toss
/// (startGeneratingMatchEvents); from then on it asks the LocalMatchServer for the next event,
/// applies it to the Match (score, balls, wickets, strike, bowling figures, the innings change) and
/// hands it to MatchUIController to show. The first innings is simulated, so its events follow one
/// another frame by frame; later events come every WAIT_FOR_EVENT seconds while generation runs.
/// Without a MatchUIController (match_panel not set) the match still runs, nothing is shown.
/// The result of a quick or world tour match, which only the client played, goes to the server at
/// its end (matches/endQuickMatch). A league match is played on the server: the client hands its
/// events on (getLeagueMatchData).
/// </summary>
public class MatchClient : ActiveAbilityController
{
    public Transform match_panel;

    public MatchViewPage match_data;
    public LocalMatchServer local_match_server;
    public LeagueMatchData league_match_data;

    public string match_id;
    public string match_type;
    /// <summary>
    /// 1 to 3 are the scripted tutorial matches; 4 and above are the matches after the tutorial.
    /// In the tutorials it is also the match number the engine gets.
    /// </summary>
    public int ftue_match_step = 4;
    public string ftue_match_step_number = "";

    /// <summary>
    /// Seconds until the next event. Set to the shown event's duration after every event; the
    /// abilities lengthen it while their animations play.
    /// </summary>
    public float WAIT_FOR_EVENT = LocalMatchServer.TIME_FOR_EACH_RUN_EVENT;

    // Aggression the engine gets: the on-strike batsman's when the user bats, the bowler's when
    // the user bowls.
    public float batsman_1_aggression = 0.5f;
    public float batsman_2_aggression = 0.5f;
    public float bowler_aggression = 0.5f;
    public string batsman_id_1;
    public string batsman_id_2;
    public string bowler_id;

    public bool batsman_1_special_ability_applied;
    public bool batsman_2_special_ability_applied;
    public bool bowler_special_ability_applied;

    // Picked by the user on the next player panel; used by the next NEW_BATSMAN / PRE_OVER event.
    public string new_batsman_id = "";
    public string next_bowler_id = "";

    /// <summary>
    /// Holds the events while the user picks the next batsman or bowler (MatchUIController sets
    /// and clears it).
    /// </summary>
    public bool pause_event_generation_for_wicket;

    private bool is_generating_events;
    private float time_since_last_event;

    private string toss_winner = "";
    private string toss_choice = "";
    private List<MatchCard> match_cards;
    private bool is_card_active;

    // A run forced onto the next ball by an ability (handleRunsOnBall).
    private bool run_on_ball_forced;
    private int forced_run_on_ball;

    // The match number the engine gets after the tutorials, whose match data gives none: past
    // match 5, LocalMatchEngine no longer keeps STAR batsmen in.
    private const int LATER_MATCH_NUMBER = 6;

    // What the match earned, from the matches/endQuickMatch reply (nothing until it comes).
    private MatchRewardsData match_rewards = new MatchRewardsData();
    // The matches/endQuickMatch request, if one was sent; the summary opens once it is over.
    private Coroutine end_quick_match;

    private int partnership_runs;
    private int next_partnership_milestone = PARTNERSHIP_MILESTONE;
    private const int PARTNERSHIP_MILESTONE = 50;

    /// <summary>
    /// Opened through GameManager.loadMatchScene, the client is handed its bundle (setBundle): the
    /// match id, the match type and, for a tutorial match, ftue_match_step. It then loads the match
    /// (matches/quickMatchData, OfflineServer in the offline tutorial, or the server's league match
    /// in getLeagueMatchData) and shows the match panel, inactive until then, whose
    /// MatchUIController starts from that match. A client given no bundle plays the match_data it
    /// holds.
    /// </summary>
    void Start()
    {
        if (bundle == null)
        {
            return;
        }
        match_id = bundle.getString("id", "");
        match_type = bundle.getString("match_type", "");
        ftue_match_step = bundle.getInt("ftue_match_step", ftue_match_step);
        StartCoroutine(match_type == "LEAGUE" ? getLeagueMatchData() : getMatchData());
    }

    /// <summary>
    /// A league match (bundle id, match_type "LEAGUE") is loaded with matches/view and, when the
    /// server has no event of it yet, started with matches/play. The view's events rebuild the
    /// match so far, not animated. Then each next event of the server (matches/getNextEvent after
    /// the last one's id) goes to MatchUIController, whose league handlers apply it to
    /// league_match_data, until the end of the match.
    /// </summary>
    IEnumerator getLeagueMatchData()
    {
        WWW www = new WWW(ApiHelper.viewMatch(match_id), null, ApiHelper.getHeader());
        yield return www;
        if (!checkServerResponseAndHandleErrors(www))
        {
            yield break;
        }
        match_data = MatchViewPage.createFromJSON(www.text);
        league_match_data = new LeagueMatchData();
        league_match_data.match_data = match_data.match;
        MatchUIController match_ui_controller = getMatchUIController();
        if (match_ui_controller != null)
        {
            match_ui_controller.match_data = match_data;
            match_panel.gameObject.SetActive(true);
        }
        if (match_data.match.events.Count == 0)
        {
            UnityWebRequest play = UnityWebRequest.Put(ApiHelper.playHomeMatch(match_id), new RequestDataModel().getRequestData());
            play.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
            play.SetRequestHeader("Content-Type", "application/json");
            yield return play.SendWebRequest();
            if (!checkServerResponseAndHandleErrors(play))
            {
                yield break;
            }
        }

        // The events rebuild the innings from the toss on, over any figures the view holds; the
        // second innings is numbered 2 when it starts.
        league_match_data.match_data.first_innings = new MatchInning { number = 1 };
        league_match_data.match_data.second_innings = new MatchInning { number = 1 };
        MatchEvent match_event = new MatchEvent();
        // MatchUIController, its panel shown above, starts on the next frame; the past events wait.
        yield return null;
        foreach (MatchEvent past_event in match_data.match.events)
        {
            match_event = past_event;
            if (match_ui_controller != null)
            {
                match_ui_controller.renderEvent(match_event, league_match_data.match_data, false);
            }
        }
        // The play area shows 0.7 s after the panel starts (waitForPlayArea); the next event, which
        // may be a ball it bowls, waits for it, and the reply comes on a later frame, after its Start.
        yield return new WaitUntil(() => match_ui_controller == null || match_ui_controller.play_area.gameObject.activeInHierarchy);
        while (match_event.type != "END_MATCH_EVENT")
        {
            www = new WWW(ApiHelper.getNextMatchEvent(match_event.id.ToString()), null, ApiHelper.getHeader());
            yield return www;
            if (!checkServerResponseAndHandleErrors(www))
            {
                yield break;
            }
            match_event = JsonUtility.FromJson<MatchEvent>(www.text);
            WAIT_FOR_EVENT = match_event.duration;
            if (match_ui_controller != null)
            {
                match_ui_controller.renderEvent(match_event, league_match_data.match_data);
            }
            yield return new WaitForSeconds(WAIT_FOR_EVENT);
        }
    }

    IEnumerator getMatchData()
    {
        string match_json;
        // The offline tutorial has no server account yet: its match comes from OfflineServer.
        if (GameManager.instance.is_offline_ftue)
        {
            match_json = OfflineServer.getMatchData(ftue_match_step);
        }
        else
        {
            WWW www = new WWW(ApiHelper.getQuickMatchData(match_id), null, ApiHelper.getHeader());
            yield return www;
            if (!checkServerResponseAndHandleErrors(www))
            {
                yield break;
            }
            match_json = www.text;
        }
        match_data = MatchViewPage.createFromJSON(match_json);
        MatchUIController match_ui_controller = getMatchUIController();
        if (match_ui_controller != null)
        {
            match_ui_controller.match_data = match_data;
            match_panel.gameObject.SetActive(true);
        }
        // Tutorial matches 1 and 2 show no toss: the opponent bats first, as tossResult has it
        // for the tutorials, and the first innings is played at once.
        if (ftue_match_step == 1 || ftue_match_step == 2)
        {
            startGeneratingMatchEvents("away", "BAT", null, false);
        }
    }

    void Update()
    {
        if (!is_generating_events || pause_event_generation_for_wicket)
        {
            return;
        }
        time_since_last_event += Time.deltaTime;
        // The first innings is not shown ball by ball, so it does not wait between events.
        if (match_data.match.getCurrentInnings().number == 1 || time_since_last_event >= WAIT_FOR_EVENT)
        {
            time_since_last_event = 0f;
            generateNextEvent();
        }
    }

    /// <summary>
    /// Called once the toss is decided: winner is "home" or "away", choice "BAT" or "BOWL" (any
    /// case).
    /// </summary>
    public void startGeneratingMatchEvents(string winner, string choice, List<MatchCard> using_match_cards, bool is_card_active)
    {
        matchDataForTossAndCards(winner, choice, bowler_aggression, batsman_1_aggression, using_match_cards, is_card_active);
        local_match_server = LocalMatchServer.initializeMatch(match_data.match);
        startOrStopGeneratingMatchEvents(true);
    }

    public void startOrStopGeneratingMatchEvents(bool start)
    {
        is_generating_events = start;
    }

    /// <summary>
    /// Keeps what the next processEvents call is given: the toss, the bowling and batting
    /// aggression, and the match cards in use.
    /// </summary>
    public void matchDataForTossAndCards(string toss_winner, string toss_choice, float bowling_aggression, float batting_aggression, List<MatchCard> using_match_cards, bool is_card_active)
    {
        this.toss_winner = toss_winner;
        this.toss_choice = toss_choice;
        bowler_aggression = bowling_aggression;
        batsman_1_aggression = batting_aggression;
        batsman_2_aggression = batting_aggression;
        match_cards = using_match_cards;
        this.is_card_active = is_card_active;
    }

    /// <summary>
    /// Asks the server for the next event, applies it and hands it on to be shown.
    /// </summary>
    private void generateNextEvent()
    {
        Match match = match_data.match;
        local_match_server.processEvents(toss_winner, toss_choice, getAggression(), match_cards, is_card_active,
            ftue_match_step < 4 ? ftue_match_step : LATER_MATCH_NUMBER, isSpecialAbilityApplied(), ftue_match_step_number, new_batsman_id, next_bowler_id);

        List<MatchEvent> new_events = new List<MatchEvent>(local_match_server.unprocessed_match_events);
        local_match_server.unprocessed_match_events.Clear();
        foreach (MatchEvent match_event in new_events)
        {
            applyEvent(match, match_event);
            local_match_server.processed_match_events.Add(match_event);
            WAIT_FOR_EVENT = match_event.duration;

            MatchUIController match_ui_controller = getMatchUIController();
            if (match_ui_controller != null)
            {
                match_ui_controller.renderEvent(match_event, match);
            }
        }
    }

    /// <summary>
    /// The state changes an event brings; the server only decides the next event from them.
    /// </summary>
    private void applyEvent(Match match, MatchEvent match_event)
    {
        MatchInning innings = match.getCurrentInnings();
        switch (match_event.type)
        {
            case "COIN_TOSS_EVENT":
                // The home side bats first when it won and chose to bat, or lost and the opponent
                // chose to bowl.
                bool home_won_toss = match_event.toss_winner_team == match.home_team_id;
                bool winner_bats = match_event.toss_winner_selection.ToUpper() == "BAT";
                match.initializeMatch(match.first_innings, home_won_toss == winner_bats);
                break;

            case "PRE_INNINGS_EVENT":
                foreach (MatchBattingRecord batting_record in innings.batting_score_card)
                {
                    if (batting_record.player_id == match_event.on_strike_batsman)
                    {
                        batting_record.setAsPlaying();
                        batting_record.is_on_strike = true;
                    }
                    else if (batting_record.player_id == match_event.off_strike_batsman)
                    {
                        batting_record.setAsPlaying();
                    }
                }
                partnership_runs = 0;
                next_partnership_milestone = PARTNERSHIP_MILESTONE;
                break;

            case "PRE_OVER_EVENT":
                // The bowler was marked by setCurrentBowler while the event was made.
                next_bowler_id = "";
                break;

            case "RUN_EVENT":
            case "WICKET_EVENT":
                if (run_on_ball_forced)
                {
                    match_event.type = "RUN_EVENT";
                    match_event.runs_scored = forced_run_on_ball;
                    match_event.wicket_type = null;
                    run_on_ball_forced = false;
                }
                if (match_event.type == "RUN_EVENT")
                {
                    applyRunBall(match, innings, match_event.runs_scored);
                }
                else
                {
                    applyWicketBall(match, innings, match_event.wicket_type);
                }
                resetSpecialAbilityApplied(match);
                break;

            case "EXTRA_RUNS_EVENT":
                int extra_runs = int.Parse(match_event.extra_run_event_type);
                innings.total_runs += extra_runs;
                match.getCurrentlyBowlingPlayersMatchBowlingRecords().runs_conceded += extra_runs;
                break;

            case "NEW_BATSMAN_EVENT":
                MatchBattingRecord not_out_batsman = match.getOffstrikeBatsmanBattingRecord();
                foreach (MatchBattingRecord batting_record in innings.batting_score_card)
                {
                    if (batting_record.player_id == match_event.next_batsman_id)
                    {
                        batting_record.setAsPlaying();
                        // After a wicket on the last ball of an over the batsman at the other end
                        // faces the next ball.
                        if (innings.total_balls % 6 == 0)
                        {
                            not_out_batsman.is_on_strike = true;
                        }
                        else
                        {
                            batting_record.is_on_strike = true;
                        }
                    }
                }
                new_batsman_id = "";
                break;

            case "POST_INNINGS_EVENT":
                if (innings.number == 1)
                {
                    match.second_innings.started = true;
                    match.second_innings.number = 2;
                    match.initializeMatch(match.second_innings, !match.first_innings.is_home_team);
                    // The first innings was simulated; MatchUIController starts the chase when
                    // the user is ready.
                    if (getMatchUIController() != null)
                    {
                        startOrStopGeneratingMatchEvents(false);
                    }
                }
                break;

            case "END_MATCH_EVENT":
                // The server has set match.winner_team_id.
                startOrStopGeneratingMatchEvents(false);
                // A quick or world tour match was played here only; the game server keeps its
                // result (and the summary). Tutorial and league matches are not reported.
                if (ftue_match_step >= 4 && match_type != "LEAGUE")
                {
                    end_quick_match = StartCoroutine(endQuickMatch(match));
                }
                break;
        }
    }

    /// <summary>
    /// Sends the result to matches/endQuickMatch; the reply's rewards (the XP the match earned)
    /// go to the summary (matchSummary).
    /// </summary>
    private IEnumerator endQuickMatch(Match match)
    {
        UnityWebRequest www = UnityWebRequest.Put(ApiHelper.endQuickMatch(), getMatchResult(match).getRequestData());
        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();
        if (checkServerResponseAndHandleErrors(www))
        {
            match_rewards = EndQuickMatchData.createFromJSON(www.downloadHandler.text).rewards;
        }
    }

    /// <summary>
    /// What matches/endQuickMatch gets: the match, its winner and each innings' totals and
    /// batting records.
    /// </summary>
    private RequestDataModel getMatchResult(Match match)
    {
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("match_id", match.id);
        request_data.addField("winner_team_id", match.winner_team_id);
        request_data.addField("first_innings", getInningsResult(match.first_innings));
        request_data.addField("second_innings", getInningsResult(match.second_innings));
        return request_data;
    }

    private JObject getInningsResult(MatchInning innings)
    {
        List<SendMatchBattingRecordData> batting_score_card = new List<SendMatchBattingRecordData>();
        foreach (MatchBattingRecord batting_record in innings.batting_score_card)
        {
            batting_score_card.Add(batting_record.toSendData());
        }
        JObject innings_result = new JObject();
        innings_result["batting_team_id"] = innings.batting_team_id;
        innings_result["total_runs"] = innings.total_runs;
        innings_result["total_balls"] = innings.total_balls;
        innings_result["total_wickets"] = innings.total_wickets;
        innings_result["batting_score_card"] = JToken.FromObject(batting_score_card);
        return innings_result;
    }

    private void applyRunBall(Match match, MatchInning innings, int runs)
    {
        MatchBattingRecord on_strike = match.getOnstrikeBatsmanBattingRecord();
        MatchBowlingRecord bowler = match.getCurrentlyBowlingPlayersMatchBowlingRecords();

        // A batsman under the 2x ability gets the runs of the ball twice.
        int two_x_runs = 0;
        if (on_strike.two_x_runs_duration > 0)
        {
            two_x_runs = runs;
            on_strike.two_x_runs_duration--;
        }
        MatchUIController match_ui_controller = getMatchUIController();
        if (match_ui_controller != null)
        {
            match_ui_controller.play_area.GetComponent<PlayAreaController>().twox_triggered = two_x_runs > 0;
            match_ui_controller.play_area.GetComponent<PlayAreaController>().twox_run = two_x_runs;
        }

        on_strike.runs_scored += runs + two_x_runs;
        on_strike.balls_faced++;
        on_strike.run_on_last_ball = runs;
        on_strike.special_abilities_runs_scored += runs;
        if (runs == 4)
        {
            on_strike.fours++;
            bowler.fours_conceded++;
        }
        else if (runs == 6)
        {
            on_strike.sixes++;
            bowler.sixes_conceded++;
        }

        bowler.balls_bowled++;
        bowler.runs_conceded += runs + two_x_runs;
        bowler.run_on_last_ball = runs;
        if (runs == 0)
        {
            bowler.dots++;
            bowler.special_abilities_dot_balls++;
        }

        innings.total_runs += runs + two_x_runs;
        innings.total_balls++;
        partnership_runs += runs + two_x_runs;

        // The batsmen cross on an odd run, and change ends at the end of the over.
        if (runs % 2 == 1)
        {
            switchStrike(match);
        }
        if (innings.total_balls % 6 == 0)
        {
            switchStrike(match);
        }
    }

    private void applyWicketBall(Match match, MatchInning innings, string wicket_type)
    {
        MatchBattingRecord on_strike = match.getOnstrikeBatsmanBattingRecord();
        MatchBowlingRecord bowler = match.getCurrentlyBowlingPlayersMatchBowlingRecords();

        on_strike.balls_faced++;
        on_strike.currently_batting = false;
        on_strike.is_on_strike = false;
        on_strike.mode_of_dismissal = wicket_type;
        on_strike.run_on_last_ball = 0;

        bowler.balls_bowled++;
        bowler.wickets++;
        bowler.run_on_last_ball = 0;

        innings.total_wickets++;
        innings.total_balls++;
        partnership_runs = 0;
        next_partnership_milestone = PARTNERSHIP_MILESTONE;
    }

    private void switchStrike(Match match)
    {
        MatchBattingRecord on_strike = match.getOnstrikeBatsmanBattingRecord();
        MatchBattingRecord off_strike = match.getOffstrikeBatsmanBattingRecord();
        on_strike.is_on_strike = false;
        off_strike.is_on_strike = true;
    }

    /// <summary>
    /// Marks the bowler of the over. LocalMatchServer calls this before each over; the bowler is
    /// the one the user picked (bowler_id) or else the one the bowling order names for the over,
    /// and LocalMatchServer.setCurrentBowler marks that bowler's records.
    /// </summary>
    public void setCurrentBowler(int over, List<BowlingPosition> positions, List<MatchBowlingRecord> bowling_guys, string bowler_id = "")
    {
        if (string.IsNullOrEmpty(bowler_id))
        {
            foreach (BowlingPosition bowling_position in positions)
            {
                if (bowling_position.over == over)
                {
                    bowler_id = bowling_position.player_id;
                    break;
                }
            }
        }
        // LocalMatchServer calls this on a MatchClient of its own making, which holds no server.
        new LocalMatchServer().setCurrentBowler(over, positions, bowling_guys, bowler_id);
    }

    /// <summary>
    /// With is_forced set, the next ball scores runs whatever the engine decides (the hustle
    /// abilities); false clears a forced run.
    /// </summary>
    public void handleRunsOnBall(bool is_forced, int runs)
    {
        run_on_ball_forced = is_forced;
        forced_run_on_ball = runs;
    }

    public void changeRunOnLastBall(string batsman_id, string bowler_id, int run)
    {
        foreach (MatchBattingRecord batting_record in match_data.match.getCurrentInnings().batting_score_card)
        {
            if (batting_record.player_id == batsman_id)
            {
                batting_record.run_on_last_ball = run;
            }
        }
        foreach (MatchBowlingRecord bowling_record in match_data.match.getCurrentInnings().bowling_score_card)
        {
            if (bowling_record.player_id == bowler_id)
            {
                bowling_record.run_on_last_ball = run;
            }
        }
    }

    /// <summary>
    /// Starts the count towards the next special ability again for the batsman or the bowler (""
    /// for the other).
    /// </summary>
    public void setSpecialAbilityRunsForPlayer(string batsman_id, string bowler_id)
    {
        foreach (MatchBattingRecord batting_record in match_data.match.getCurrentInnings().batting_score_card)
        {
            if (batting_record.player_id == batsman_id)
            {
                batting_record.special_abilities_runs_scored = 0;
            }
        }
        foreach (MatchBowlingRecord bowling_record in match_data.match.getCurrentInnings().bowling_score_card)
        {
            if (bowling_record.player_id == bowler_id)
            {
                bowling_record.special_abilities_dot_balls = 0;
            }
        }
    }

    /// <summary>
    /// The batsman's runs count double for the next duration balls.
    /// </summary>
    public void setTwoXDurationFOrPlayer(string batsman_id, int duration)
    {
        foreach (MatchBattingRecord batting_record in match_data.match.getCurrentInnings().batting_score_card)
        {
            if (batting_record.player_id == batsman_id)
            {
                batting_record.two_x_runs_duration = duration;
            }
        }
    }

    /// <summary>
    /// Takes value (whole points, at most the player's strength) from the player and returns what
    /// was taken; the engine skills drop with it.
    /// </summary>
    public int decreasePlayerStrength(PlayerData player, float value)
    {
        int decrease_amount = Mathf.Min((int)value, player.strength);
        player.strength -= decrease_amount;
        strengthOpponentDecrease(player, decrease_amount);
        return decrease_amount;
    }

    public void increasePlayerStrength(PlayerData player, int value)
    {
        player.strength += value;
        strengthIncrease(player, value);
    }

    /// <summary>
    /// Shows the batsman's milestone (PlayAreaController calls it every 30 runs).
    /// </summary>
    public void callMilestoneAnim(string player_id, int runs_scored)
    {
        PlayerData player = match_data.match.returnPlayerByID(player_id);
        showInGameAnimation("Milestone", AppHelper.truncatePlayerNameInMatch(player.name.ToUpper(), 1) + "\n" + runs_scored + " RUNS");
    }

    /// <summary>
    /// Called after a ball that brought no batsman's milestone (runs_on_ball is the boundary hit,
    /// 0 for runs between the wickets); shows the partnership, kept from the applied balls, once
    /// it passes the next 50.
    /// </summary>
    public void partnershipCheck(int runs_on_ball)
    {
        if (partnership_runs >= next_partnership_milestone)
        {
            showInGameAnimation("Partnership", partnership_runs + " RUNS PARTNERSHIP");
            next_partnership_milestone = (partnership_runs / PARTNERSHIP_MILESTONE + 1) * PARTNERSHIP_MILESTONE;
        }
    }

    private void showInGameAnimation(string animation_name, string text)
    {
        Transform animation = getMatchUIController().ingame_animations_canvas.Find(animation_name);
        animation.Find("Text").GetComponent<Text>().text = text;
        animation.gameObject.SetActive(true);
        animation.GetComponent<CanvasGroup>().alpha = 1f;
        animation.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).SetDelay(2f).OnComplete(() => {
            animation.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Opens the match summary of this match (MatchSummaryController loads it when enabled), after
    /// the matches/endQuickMatch reply, if one is awaited; from there the player leaves the scene
    /// as the match bundle asked (redirect_to_dashboard).
    /// </summary>
    public void matchSummary(MatchSummaryData match_summary_data, MatchViewPage match_data)
    {
        StartCoroutine(openMatchSummary(match_summary_data, match_data));
    }

    private IEnumerator openMatchSummary(MatchSummaryData match_summary_data, MatchViewPage match_data)
    {
        yield return end_quick_match;
        MatchSummaryController match_summary = getMatchUIController().match_summary_popup.GetComponent<MatchSummaryController>();
        match_summary.match_id = match_data.match.id;
        match_summary.match_data = match_summary_data;
        match_summary.rewards = match_rewards;
        match_summary.redirect_to_dashboard = bundle.getBool("redirect_to_dashboard");
        match_summary.gameObject.SetActive(true);
    }

    private float getAggression()
    {
        Match match = match_data.match;
        if (!isUserBatting(match))
        {
            return bowler_aggression;
        }
        MatchBattingRecord on_strike = match.getOnstrikeBatsmanBattingRecord();
        if (on_strike != null && on_strike.player_id == batsman_id_2)
        {
            return batsman_2_aggression;
        }
        return batsman_1_aggression;
    }

    private bool isSpecialAbilityApplied()
    {
        Match match = match_data.match;
        if (!isUserBatting(match))
        {
            return bowler_special_ability_applied;
        }
        MatchBattingRecord on_strike = match.getOnstrikeBatsmanBattingRecord();
        if (on_strike != null && on_strike.player_id == batsman_id_2)
        {
            return batsman_2_special_ability_applied;
        }
        return batsman_1_special_ability_applied;
    }

    /// <summary>
    /// An ability counts for the one ball it was used on.
    /// </summary>
    private void resetSpecialAbilityApplied(Match match)
    {
        if (isUserBatting(match))
        {
            batsman_1_special_ability_applied = false;
            batsman_2_special_ability_applied = false;
        }
        else
        {
            bowler_special_ability_applied = false;
        }
    }

    private bool isUserBatting(Match match)
    {
        return match.getCurrentInnings().batting_team_id == GameManager.instance.current_user_data.team_id;
    }

    private MatchUIController getMatchUIController()
    {
        if (match_panel == null)
        {
            return null;
        }
        return match_panel.GetComponent<MatchUIController>();
    }
}

/// <summary>
/// A league match as MatchUIController's league path reads it.
/// </summary>
[System.Serializable]
public class LeagueMatchData
{
    public Match match_data;
}
