using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class MatchUIController : ActiveAbilityController
{
    /// <summary>
    /// Shows one event the match client has already applied to the match. League matches go to the
    /// league handlers, which apply the event themselves, animated unless to_be_simulated is false
    /// (an event the match view already held). Otherwise only the second innings is played on
    /// screen; the first one is simulated behind the toss page.
    /// </summary>
    public void renderEvent(MatchEvent match_event, Match match, bool to_be_simulated = true)
    {
        if (isLeagueMatch())
        {
            switch (match_event.type)
            {
                case "COIN_TOSS_EVENT": leagueMatchTossResult(match_event, to_be_simulated); break;
                case "PRE_INNINGS_EVENT": leagueMatchPreinnings(match_event); break;
                case "PRE_OVER_EVENT": leagueMatchPreOver(match_event, to_be_simulated); break;
                case "RUN_EVENT": leagueMatchRun(match_event, to_be_simulated); break;
                case "WICKET_EVENT": leagueMatchWicket(match_event, to_be_simulated); break;
                case "NEW_BATSMAN_EVENT": leagueMatchNewBatsman(match_event); break;
                case "POST_INNINGS_EVENT": leaguePostInnings(match_event); break;
                case "END_MATCH_EVENT":
                    leagueEndMatch(match_event);
                    // Continue goes back to MainScene.
                    continueToMatchSceneAfterMatchEnd(false);
                    break;
            }
            return;
        }

        MatchInning innings = match.getCurrentInnings();
        switch (match_event.type)
        {
            case "PRE_OVER_EVENT":
                if (match_event.inning_number != 2) break;
                startOfOver(false);
                updateHeaderAndPlayerCards(match, true);
                if (match_client_helper.ftue_match_step == 1 && ftue_step == 2 && innings.total_balls == 0)
                {
                    firstMatchFTUE(match, match_event);
                }
                else if (match_client_helper.ftue_match_step == 2 && ftue_step == 1 && innings.total_balls == 42)
                {
                    // The scripted dots and singles of tutorial match two end at ball 43.
                    secondMatchFTUE(match, match_event);
                    ftue_step = 2;
                }
                break;

            case "RUN_EVENT":
            case "WICKET_EVENT":
                if (match_event.inning_number != 2) break;
                StartCoroutine(play_area.GetComponent<PlayAreaController>().refreshBowler(match_event, match, on_strike_batsman_number));
                // While the innings goes on, the user picks the next batsman after a wicket, or the
                // next bowler at the end of an over. Events wait until the pick is made.
                if (innings.total_balls < MAX_BALLS && innings.total_wickets < LocalMatchServer.MAX_WICKETS && innings.total_runs <= match.first_innings.total_runs)
                {
                    bool user_batting = innings.batting_team_id == GameManager.instance.current_user_data.team_id;
                    Action select_next_player = null;
                    if (user_batting && match_event.type == "WICKET_EVENT")
                    {
                        select_next_player = renderNextBatsmen;
                    }
                    else if (!user_batting && innings.total_balls % 6 == 0)
                    {
                        select_next_player = renderNextBowlers;
                    }
                    if (select_next_player != null)
                    {
                        match_client_helper.pause_event_generation_for_wicket = true;
                        StartCoroutine(waitforTimer(select_next_player));
                    }
                }
                break;

            case "NEW_BATSMAN_EVENT":
                if (match_event.inning_number == 2) updateHeaderAndPlayerCards(match, true);
                break;

            case "POST_INNINGS_EVENT":
                // The match client has stopped; the chase starts from the simulation page, or from
                // the first tutorial.
                if (match_event.inning_number != 1) break;
                first_innings_over = true;
                if (match_client_helper.ftue_match_step == 1)
                {
                    firstMatchFTUE(match, match_event);
                }
                else if (toss_panel.Find("SimulationPage/Loader").gameObject.activeSelf)
                {
                    endOfSimulation();
                }
                break;

            case "END_MATCH_EVENT":
                StartCoroutine(victoryPopup(match_event.winner));
                // Past the tutorials Continue opens this match's summary (MatchSummaryController
                // loads it); the tutorial matches go back to MainScene.
                if (match_client_helper.ftue_match_step < 4)
                {
                    continueToMatchSceneAfterMatchEnd(false, true, match_client_helper.ftue_match_step);
                }
                else
                {
                    continueButtonVictoryPopup(null, match_client_helper.match_data);
                }
                break;
        }
    }

    /// <summary>
    /// Twin of addRunsForFirstThreeMatches for the matches after the tutorials, whose first innings
    /// the match client has already played: the score grows towards its real figures in about 40
    /// ticks, then the first innings is shown and the chase starts.
    /// </summary>
    public void addRunsForRestMatches()
    {
        MatchInning first_innings = match_client_helper.match_data.match.first_innings;
        Transform simulation_teams = toss_panel.Find("SimulationPage/Teams");
        Transform team = simulation_teams.Find(first_innings.batting_team_id == GameManager.instance.current_user_data.team_id ? "Team2" : "Team1");
        team.Find("ToChase").GetComponent<CanvasGroup>().alpha = 1f;
        team.Find("Overs").GetComponent<CanvasGroup>().alpha = 1f;
        total_runs_for_simulating_first_innings += first_innings.total_runs / 40f;
        total_balls_for_simulating_first_innings += first_innings.total_balls / 40f;
        total_wickets_for_simulating_first_innings += first_innings.total_wickets / 40f;
        team.Find("ToChase").GetComponent<Text>().text = (int)total_runs_for_simulating_first_innings + "/" + (int)total_wickets_for_simulating_first_innings;
        team.Find("Overs").GetComponent<Text>().text = oversFromBalls((int)total_balls_for_simulating_first_innings) + " OVERS";
        if ((int)total_runs_for_simulating_first_innings >= first_innings.total_runs)
        {
            CancelInvoke();
            team.Find("ToChase").GetComponent<Text>().text = first_innings.total_runs + "/" + first_innings.total_wickets;
            team.Find("Overs").GetComponent<Text>().text = oversFromBalls(first_innings.total_balls) + " OVERS";
            simulation_teams.parent.Find("FirstInnings").gameObject.SetActive(true);
            simulation_teams.parent.Find("SimulationPower").gameObject.SetActive(false);
            startSecondInnings(match_client_helper.match_data.match);
        }
    }

    /// <summary>
    /// Bowling twin of decreaseAbilityForPlayer, run on the repeating invoke that
    /// sledgeAnimationBowler starts: each tick takes one point off the sledged batsman's shown
    /// strength until decrease_amount_steal_bowler points are gone, then the cards shrink back.
    /// </summary>
    void decreaseAbilityForPlayerStealBowler()
    {
        if (ability_batsman_steal_bowler > initial_batsman_ability - decrease_amount_steal_bowler)
        {
            ability_batsman_steal_bowler--;
            players_panel.Find("Opponent/Batsman" + batsman_number_steal_bowler + "/Ability").GetComponent<Text>().text = ability_batsman_steal_bowler.ToString();
        }
        else
        {
            CancelInvoke("decreaseAbilityForPlayerStealBowler");
            StartCoroutine(sledgeAnimationBowler(batsman_number_steal_bowler, true));
        }
    }

    /// <summary>
    /// Enables the switcher's animator and fires the trigger ("entry" covers the screen, "exit"
    /// uncovers it). show_game_tip writes a random tip on the splash first.
    /// </summary>
    void sceneSwitcher(bool show, string animation_trigger, bool show_game_tip)
    {
        if (show_game_tip)
        {
            scene_switcher.Find("SplashScreen/Image/Text").GetComponent<Text>().text = AppHelper.getRandomGameTips();
        }
        scene_switcher.gameObject.SetActive(show);
        scene_switcher.GetComponent<Animator>().enabled = true;
        scene_switcher.GetComponent<Animator>().SetTrigger(animation_trigger);
    }

    /// <summary>
    /// Runs once the first-innings score has been shown: fades in Continue and wires it to start
    /// the second innings (with a hand pointer in tutorial match three).
    /// </summary>
    void afterAnimations(Transform first_innings_continue, Match match)
    {
        first_innings_continue.Find("Continue").gameObject.SetActive(true);
        first_innings_continue.Find("Continue").GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
        if (match_client_helper.ftue_match_step == 3)
        {
            thirdMatchHandPointerOnContinueButton(first_innings_continue, match);
        }
        else
        {
            continueButtonActionsAfterFirstInningsSimulation(first_innings_continue, match);
        }
    }

    /// <summary>
    /// Non-league twin of updateHeaderAndPlayerCardsLeague. Team1 is the opponent and Team2 the
    /// user. At the end of an over the bowler card is left until the next bowler is set.
    /// </summary>
    public void updateHeaderAndPlayerCards(Match match, bool render_bowler_card, bool is_pre_over = false)
    {
        MatchInning home_innings = match.first_innings.batting_team_id == match.home_team_id ? match.first_innings : match.second_innings;
        MatchInning away_innings = home_innings == match.first_innings ? match.second_innings : match.first_innings;
        setTeamScores(transform.Find("TeamDetails/Team2"), "YOU", "#FFFFFF", "" + home_innings.total_runs, "" + home_innings.total_wickets, oversFromBalls(home_innings.total_balls) + " OVERS");
        setTeamScores(transform.Find("TeamDetails/Team1"), AppHelper.truncateTeamName(match.away_team_name.ToUpper(), 8), "#FFFFFF", "" + away_innings.total_runs, "" + away_innings.total_wickets, oversFromBalls(away_innings.total_balls) + " OVERS");
        if (match.getCurrentInnings().number == 2)
        {
            transform.Find("Scores/Target").GetComponent<Text>().text = "TARGET\n" + (match.first_innings.total_runs + 1);
        }

        if (render_bowler_card)
        {
            renderBowlerCard(match);
        }
        // After a wicket no one is on strike until the new batsman comes (NEW_BATSMAN_EVENT),
        // which renders the cards.
        if (match.getOnstrikeBatsmanBattingRecord() != null)
        {
            setCurrentBatsmanCards(match, is_pre_over);
        }
    }

    /// <summary>
    /// League header: Team1 is the home team and Team2 the away team, as on the league toss page.
    /// </summary>
    public void updateLeagueHeader(Match match)
    {
        MatchInning home_innings = match.first_innings.batting_team_id == match.home_team_id ? match.first_innings : match.second_innings;
        MatchInning away_innings = home_innings == match.first_innings ? match.second_innings : match.first_innings;
        setTeamScores(transform.Find("TeamDetails/Team1"), AppHelper.truncateTeamName(match.home_team_name.ToUpper(), 8), "#FFFFFF", "" + home_innings.total_runs, "" + home_innings.total_wickets, oversFromBalls(home_innings.total_balls) + " OVERS");
        setTeamScores(transform.Find("TeamDetails/Team2"), AppHelper.truncateTeamName(match.away_team_name.ToUpper(), 8), "#FFFFFF", "" + away_innings.total_runs, "" + away_innings.total_wickets, oversFromBalls(away_innings.total_balls) + " OVERS");
        if (match.getCurrentInnings().number == 2)
        {
            transform.Find("Scores/Target").GetComponent<Text>().text = "TARGET\n" + (match.first_innings.total_runs + 1);
        }
    }

    /// <summary>
    /// League batting changes. With batsman_id empty the two openers come in; otherwise batsman_id
    /// replaces the dismissed striker, taking strike unless the wicket ended the over.
    /// </summary>
    void setBatsman(string batsman_id, string onstrike_id, string offstrike_id)
    {
        Match match = match_client_helper.league_match_data.match_data;
        // Read before the new batsman comes in: the batsman who survived the wicket.
        MatchBattingRecord other_batsman = match.getOffstrikeBatsmanBattingRecord();
        bool over_ended = match.getCurrentInnings().total_balls % 6 == 0;

        foreach (MatchBattingRecord record in match.getCurrentInnings().batting_score_card)
        {
            if (record.player_id == onstrike_id || record.player_id == offstrike_id)
            {
                record.setAsPlaying();
                record.is_on_strike = record.player_id == onstrike_id;
            }
            else if (record.player_id == batsman_id)
            {
                record.setAsPlaying();
                record.is_on_strike = !over_ended;
                if (over_ended) other_batsman.is_on_strike = true;
            }
        }
    }

    /// <summary>
    /// League bowler change: only this bowler's records are marked as bowling. A bowler missing
    /// from the card gets a new record.
    /// </summary>
    void setCurrentBowler(string bowler_id)
    {
        Match match = match_client_helper.league_match_data.match_data;
        bowler_in_records = false;
        foreach (MatchBowlingRecord record in match.getCurrentInnings().bowling_score_card)
        {
            record.currently_bowling = record.player_id == bowler_id;
            bowler_in_records = bowler_in_records || record.currently_bowling;
        }

        if (!bowler_in_records)
        {
            PlayerData bowler = match.returnPlayerByID(bowler_id);
            MatchBowlingRecord bowler_record = new MatchBowlingRecord();
            bowler_record.player_id = bowler.id;
            bowler_record.player_name = bowler.name;
            bowler_record.ability = bowler.strength;
            bowler_record.bowling_style_full_name = bowler.bowling_style;
            bowler_record.currently_bowling = true;
            match.getCurrentInnings().bowling_score_card.Add(bowler_record);
        }
    }

    /// <summary>
    /// Applies run_on_current_ball_league to the league match. Strike changes on an odd run and
    /// again at the end of the over, so an odd run off the last ball keeps the striker.
    /// </summary>
    void handleRunsOnBallLeague()
    {
        Match match = match_client_helper.league_match_data.match_data;
        MatchBattingRecord striker = match.getOnstrikeBatsmanBattingRecord();
        MatchBattingRecord non_striker = match.getOffstrikeBatsmanBattingRecord();
        MatchBowlingRecord bowler = match.getCurrentlyBowlingPlayersMatchBowlingRecords();
        int runs = run_on_current_ball_league;

        striker.runs_scored += runs;
        striker.balls_faced++;
        if (runs == 4) striker.fours++;
        if (runs == 6) striker.sixes++;
        bowler.runs_conceded += runs;
        bowler.balls_bowled++;
        match.getCurrentInnings().total_runs += runs;
        match.getCurrentInnings().total_balls++;

        if ((runs % 2 == 1) != (match.getCurrentInnings().total_balls % 6 == 0))
        {
            striker.is_on_strike = false;
            non_striker.is_on_strike = true;
        }
    }

    /// <summary>
    /// The striker is out; the ball counts for the batsman, the bowler and the innings.
    /// </summary>
    void handleWicketBallLeague()
    {
        Match match = match_client_helper.league_match_data.match_data;
        MatchBattingRecord striker = match.getOnstrikeBatsmanBattingRecord();
        MatchBowlingRecord bowler = match.getCurrentlyBowlingPlayersMatchBowlingRecords();

        striker.balls_faced++;
        striker.currently_batting = false;
        striker.is_on_strike = false;
        bowler.wickets++;
        bowler.balls_bowled++;
        match.getCurrentInnings().total_wickets++;
        match.getCurrentInnings().total_balls++;
    }

    void renderBatsmanLeague()
    {
        setCurrentBatsmanCards(match_client_helper.league_match_data.match_data);
    }

    /// <summary>
    /// League twin of victoryPopup: the result line is the event's own description.
    /// </summary>
    IEnumerator victoryPopupLeague(MatchEvent match_event)
    {
        disableAbilityAnimation();
        next_player_panel.gameObject.SetActive(false);
        players_panel.gameObject.SetActive(false);

        if (!victory_or_defeat_result_shown)
        {
            victory_or_defeat_result_shown = true;
            yield return new WaitForSeconds(0.1f);
            Time.timeScale = 1f;
            hideOrShowPlayArea(0, false);

            bool win = match_event.winner == GameManager.instance.current_user_data.team_id;
            victory_loss_panel.Find("Text").GetComponent<Text>().text = win ? "VICTORY" : "DEFEAT";
            victory_loss_panel.Find("Result").GetComponent<Text>().text = match_event.description;
            if (win)
            {
                match_background.clip = GameManager.instance.victory_clip;
                match_background.Play();
                star_particles.gameObject.SetActive(true);
            }
            victory_loss_panel.DOScale(1, 0.5f).OnComplete(delegate
            {
                victory_loss_panel.Find("Text").DOScale(2, 0.75f).OnComplete(delegate
                {
                    if (win) firework_particles.gameObject.SetActive(true);
                    else loss_particles.gameObject.SetActive(true);
                });
            });
        }
    }

    /// <summary>
    /// Bowling twin of increaseFillAmountInMatchRecord. Only level 1 is kept and drawn; a full
    /// meter arms the bowler's ability button.
    /// </summary>
    void increaseFillAmountInMatchRecordBowler(string bowler_id, Match match, float fill_amount, int player_number)
    {
        float level_1_fill_amount = 0f;
        foreach (MatchBowlingRecord record in match.getCurrentInnings().bowling_score_card)
        {
            if (record.player_id == bowler_id)
            {
                record.level_1_fill_amount = Math.Min(1f, record.level_1_fill_amount + fill_amount);
                level_1_fill_amount = record.level_1_fill_amount;
            }
        }

        Transform ability = players_panel.Find("Home/Bowler/SpecialAbility");
        ability.Find("Image").GetComponent<Image>().DOFillAmount(level_1_fill_amount, 0.3f).OnComplete(delegate
        {
            if (level_1_fill_amount < 1f) return;
            // Ability 5 is the sledge; every other bowler gets the wicket button.
            if (returnPlayerActiveAbilityIdBowler(current_bowler_data) != 5)
            {
                setWicketActiveAbilityBowler(player_number, 1);
                return;
            }
            ability.Find("TriggerAbility").GetComponent<Image>().raycastTarget = true;
            ability.Find("TriggerAbility").GetComponent<Button>().onClick.RemoveAllListeners();
            ability.Find("TriggerAbility").GetComponent<Button>().onClick.AddListener(delegate
            {
                ability.Find("Image").GetComponent<Image>().DOFillAmount(0, 0.2f);
                handleSledgeActiveAbilityBowler(player_number, 1);
            });
        });
    }

    /// <summary>
    /// Bowling twin of increaseFillAmount: dot balls charge the meter. Star bowlers use their fill
    /// factor over the level's maximum, others a sixth of the meter. The last ball is then cleared
    /// so it is counted once.
    /// </summary>
    float increaseFillAmountBowler(MatchBowlingRecord bowler_record, PlayerData bowler_data, int level_number)
    {
        float fill_amount = bowler_record.run_on_last_ball == 0 ? 16.67f / 100.0f : 0f;
        if (bowler_data.type.ToUpper() == "STAR" && bowler_data.classification.ToUpper() == "BOWLER")
        {
            fill_amount = returnFillFactorBowler(bowler_record.run_on_last_ball, bowler_data) / returnMaxFillAmount(bowler_data, level_number);
        }
        match_client_helper.changeRunOnLastBall("", bowler_record.player_id, -1);
        return fill_amount;
    }

    /// <summary>
    /// A meter that is not full yet answers a tap on its button with the given message.
    /// </summary>
    void callNotReadyYet(int player_number, string message)
    {
        Transform trigger = players_panel.Find("Home/Batsman" + player_number + "/SpecialAbility/TriggerAbility");
        trigger.GetComponent<Image>().raycastTarget = true;
        trigger.GetComponent<Button>().onClick.RemoveAllListeners();
        trigger.GetComponent<Button>().onClick.AddListener(delegate
        {
            StartCoroutine(showWarningMessage(message));
        });
    }

    /// <summary>
    /// Tutorial match one, before the chase: the target, then the first ball.
    /// </summary>
    void firstMatchStepOneTutorial(Match match, MatchEvent match_event)
    {
        hideOrShowPlayArea(1, false);

        TutorialData tutorial_data = new TutorialData();
        tutorial_data.message = "We need to chase " + (match.first_innings.total_runs + 1) + " Runs to Win. Let's Go!";
        tutorial_data.type = "player";
        tutorial_data.position = "center";
        tutorial_data.player_name = match.home_team_players[0].name;
        tutorial_data.image_id = match.home_team_players[0].image_id;
        tutorial_data.highlight_color = "#000000B4";
        firebaseTracker("ftue", "match_1_dialogue_1_seen");
        tutorial_data.onClickListener = delegate()
        {
            firebaseTracker("ftue", "match_1_dialogue_1_clicked");
            ftue_step = 2;
            FTUEMatchSimulation(1, match_event);
        };
        renderTutorial(tutorial_data);
    }

    /// <summary>
    /// Tutorial match one, first over: the striker's special ability makes the next ball a
    /// boundary, which leads on to step four.
    /// </summary>
    void firstMatchStepTwoTutorial(Match match, MatchEvent match_event)
    {
        match_client_helper.startOrStopGeneratingMatchEvents(false);

        TutorialData tutorial_data = new TutorialData();
        PlayerData current_batsman = match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id);
        tutorial_data.message = "Tap my <color=#8a0c77>Special Ability</color> to hit a Boundary";
        tutorial_data.type = "player";
        tutorial_data.image_id = current_batsman.image_id;
        tutorial_data.player_name = current_batsman.name;
        tutorial_data.highlight_color = "#000000B4";
        tutorial_data.highlight_panel = players_panel.Find("Home/Batsman1/SpecialAbility");
        firebaseTracker("ftue", "match_1_dialogue_2_seen");
        tutorial_data.onClickListener = delegate()
        {
            firebaseTracker("ftue", "match_1_dialogue_2_clicked");
            special_ability_batsman_1 = true;
            fireAnimation(true, 1);
            play_area.GetComponent<PlayAreaController>().sa_triggered = true;
            match_client_helper.handleRunsOnBall(true, 4);
            match_client_helper.startOrStopGeneratingMatchEvents(true);
        };
        renderTutorial(tutorial_data);
    }

    /// <summary>
    /// Tutorial match one, after the winning six: the victory, then the match plays out to its end
    /// event.
    /// </summary>
    void firstMatchStepThreeTutorial(Match match, MatchEvent match_event)
    {
        match_client_helper.startOrStopGeneratingMatchEvents(false);
        updateHeaderAndPlayerCards(match, true);

        TutorialData tutorial_data = new TutorialData();
        PlayerData current_batsman = match.returnPlayerByID(match.getOnstrikeBatsmanBattingRecord().player_id);
        tutorial_data.message = "What a finish! <color=#8a0c77>Special Abilities</color> win matches";
        tutorial_data.type = "player";
        tutorial_data.image_id = current_batsman.image_id;
        tutorial_data.player_name = current_batsman.name;
        tutorial_data.highlight_color = "#000000B4";
        firebaseTracker("ftue", "match_1_dialogue_7_seen");
        tutorial_data.onClickListener = delegate()
        {
            firebaseTracker("ftue", "match_1_dialogue_7_clicked");
            StartCoroutine(victoryPopup(match_event.winner));
            match_client_helper.startOrStopGeneratingMatchEvents(true);
        };
        renderTutorial(tutorial_data);
    }

    /// <summary>
    /// Tutorial match three opens with a dialogue before the toss.
    /// </summary>
    void thirdMatchTutorial()
    {
        players_panel.Find("Home/Batsman1/SpecialAbility/4Btn (1)").gameObject.SetActive(false);
        players_panel.Find("Home/Batsman2/SpecialAbility/4Btn (1)").gameObject.SetActive(false);

        TutorialData tutorial_data = new TutorialData();
        tutorial_data.message = "It's time for the <color=#C35323>Toss</color>. Call Heads or Tails!";
        tutorial_data.type = "natasha";
        tutorial_data.position = "center";
        tutorial_data.highlight_color = "#000000B4";
        firebaseTracker("ftue", "match_3_dialogue_1_seen");
        tutorial_data.onClickListener = delegate()
        {
            firebaseTracker("ftue", "match_3_dialogue_1_clicked");
            getTossResult();
            startOfOver(false);
        };
        renderTutorial(tutorial_data);
    }
}
