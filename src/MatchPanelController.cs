/*
 * Runs the on-screen quick match: player cards, per-ball scoring, over tracking, timed tactic
 * cards and the tactics and result panels. Start wires the buttons and sliders and fills the
 * header from match_data, which must be assigned before Start runs. For each ball, generateRuns
 * stores the ball count and outcome, and setScore and checkIfOverComplete read them: setScore
 * writes the outcome into the over strip, and checkIfOverComplete rotates players every six balls
 * and updates the score. An outcome of 7 is treated as a wicket throughout. Opening the tactics
 * card hides the play area, and the Okay button's fade-out shows it again.
 */
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Newtonsoft.Json;


public class MatchPanelController : BaseController
{
    public Transform tactics_panel;
    public Transform play_area;
    public Transform trail;
    public Transform overs;
    public Transform victory_loss_panel;
    public Transform particles;

    /// <summary>
    /// Flipped by every HideOrShowPlayArea call whatever its argument, so it tracks the panel only
    /// while hide and show calls alternate.
    /// </summary>
    bool tactics_panel_active = false;
    bool is_first_innings;
    int number_of_wickets;
    /// <summary>
    /// Outcome of the latest ball: runs scored, or 7 for a wicket.
    /// </summary>
    int next_ball;
    int team_score;
    /// <summary>
    /// Over slot and over boundaries come from this count mod 6, and the bowler choice comes from
    /// mod 4.
    /// </summary>
    int no_of_balls_in_innings;
    /// <summary>
    /// Decides which star batsman swapBatsman puts in the first card next; flipped on every swap.
    /// </summary>
    bool batsman_card_to_be_changed;
    int overs_completed;
    int first_innings_runs;
    int second_innings_runs;

    public Transform cards_animation_position;
    public Transform cards_animation_content;

    [Space(20)]
    public Transform team_details;
    public Transform players_panel;
    public Transform ongoing_cards;
    public Transform cards_panel;
    public Transform cards_panel_content;
    public Transform scene_switcher;

    [Space(20)]
    public AnimationCurve curve;
    public AnimationCurve negative_curve;
    public AnimationCurve fadeout_curve;

    public MatchViewPage match_data;
    /// <summary>
    /// Shared by both batsman sliders, so a move on one is compared against whichever slider
    /// changed last.
    /// </summary>
    private float current_slider_val;

    // Start is called before the first frame update
    void Start()
    {
        tactics_panel_active = false;
        startFirstInnings();
        // With this true, the first swapBatsman call moves the second star batsman into the first
        // card.
        batsman_card_to_be_changed = true;
        // next_ball is still 0 here, so this only writes a 0/0 score and 0.0 overs.
        updateTeamScore();
        transform.parent.Find("SceneSwitcher").GetComponent<Animator>().enabled = true;
        transform.parent.Find("SceneSwitcher").GetComponent<Animator>().SetTrigger("exit");
        cards_panel.Find("Tactics").GetComponent<Button>().onClick.RemoveAllListeners();
        cards_panel.Find("Tactics").GetComponent<Button>().onClick.AddListener(() => {
            tactics_panel.gameObject.SetActive(true);
            HideOrShowPlayArea(0);
        });
        renderTacticsPanel();
        // Batsman sliders pass their handle, whose Arrow children get recoloured, and their
        // number, which selects the bar formulas.
        tactics_panel.Find("Header/PressurePanel/Slider").GetComponent<Slider>().onValueChanged.AddListener((float a)=>{
            pressurePanelSlider(tactics_panel.Find("Header/PressurePanel/Slider").GetComponent<Slider>().value);
        });
        tactics_panel.Find("Players/Batsman1/PlayerAggPanel/Slider").GetComponent<Slider>().onValueChanged.AddListener((float a)=>{
            handlePlayerPanelSlider(tactics_panel.Find("Players/Batsman1/PlayerAggPanel/Slider").GetComponent<Slider>().value,
            tactics_panel.Find("Players/Batsman1/PlayerAggPanel/Slider/Handle Slide Area/Handle"),1);
        });
        tactics_panel.Find("Players/Batsman2/PlayerAggPanel/Slider").GetComponent<Slider>().onValueChanged.AddListener((float a)=>{
            handlePlayerPanelSlider(tactics_panel.Find("Players/Batsman2/PlayerAggPanel/Slider").GetComponent<Slider>().value,
            tactics_panel.Find("Players/Batsman2/PlayerAggPanel/Slider/Handle Slide Area/Handle"),2);
        });
        renderTopPanel();
        // The play area appears 0.7 seconds after Start rather than at once.
        StartCoroutine(waitForPlayArea());
        startOfOver();
    }

    /// <summary>
    /// Hides the Text under each child of overs; runs at Start and after every over.
    /// </summary>
    void startOfOver() {
        foreach (Transform play in overs) {
            play.Find("Text").gameObject.SetActive(false);
        }
    }

    IEnumerator waitForPlayArea() {
        yield return new WaitForSeconds(0.7f);
        play_area.gameObject.SetActive(true);
    }

    /// <summary>
    /// hide is 0 or 1 and is used directly as alpha, scale and trail factor: 0 makes sprites
    /// transparent, shrinks Wicket and Boundary to nothing and sets trail time to 0; 1 restores
    /// full alpha, unit scale and a 5 second trail.
    /// </summary>
    void HideOrShowPlayArea(int hide) {
        play_area.Find("BG").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
        foreach (Transform fielding in play_area.Find("Players/Fielding/Neutral")) {
            fielding.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1 ,hide);
        }
        foreach(Transform batsman in play_area.Find("Players/Batsman"))
        {
            batsman.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
        }
        play_area.Find("Bowler").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
        play_area.Find("Wicket").GetComponent<Transform>().localScale = new Vector3(hide, hide, hide);
        play_area.Find("Boundary").GetComponent<Transform>().localScale = new Vector3(hide, hide, hide);
        play_area.Find("Ball").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, hide);
        trail.GetComponent<TrailRenderer>().time = 5 * hide;

        tactics_panel_active = !tactics_panel_active;
    }

    void renderTopPanel() {
        team_details.Find("Team1/TeamName").GetComponent<Text>().text = match_data.match.home_team_name;
        team_details.Find("Team1/ManagerName").GetComponent<Text>().text = match_data.match.home_team_user_name ;
        StartCoroutine(fetchAndRenderImageFromUrl(team_details.Find("Team1/Logo").GetComponent<Image>(),match_data.match.home_team_club_logo_url, "", 1));

        team_details.Find("Team2/TeamName").GetComponent<Text>().text = match_data.match.away_team_name;
        team_details.Find("Team2/ManagerName").GetComponent<Text>().text = match_data.match.away_team_user_name ;
        StartCoroutine(fetchAndRenderImageFromUrl(team_details.Find("Team2/Logo").GetComponent<Image>(),match_data.match.away_team_club_logo_url, "", 1));

        updateScoreOnHeader();
    }

    /// <summary>
    /// The card wiring done here is redone by startCardTimerCircle after each countdown ends.
    /// </summary>
    void updateScoreOnHeader() {
        team_details.Find("Team1/Score").GetComponent<Text>().text = "" ;
        team_details.Find("Team1/Overs").GetComponent<Text>().text = "" ;
        team_details.Find("Team2/Score").GetComponent<Text>().text = "" ;
        team_details.Find("Team2/Overs").GetComponent<Text>().text = "" ;

        renderBowler();

        renderBatsman();

        handlingCardsDummy(1);
        handlingCardsDummy(2);

    }

    void renderBowler() {
        // Bowler is chosen by balls mod 4: index 1 at 0 balls, index 0 after 6 balls (6 % 4 = 2),
        // index 1 again after 12, so the two alternate each over when overCompleted calls this.
        if (no_of_balls_in_innings % 4 == 0)
        {
            players_panel.Find("Bowler").GetChild(0).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.away_team_players,0)[1],true,false,false,false,false,null);
            transform.Find("Scores/Team2/Bowler").GetComponent<Text>().text = getStarPlayers(match_data.match.away_team_players,0)[1].name ;
        }
        else {
            players_panel.Find("Bowler").GetChild(0).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.away_team_players,0)[0],true,false,false,false,false,null);
            transform.Find("Scores/Team2/Bowler").GetComponent<Text>().text = getStarPlayers(match_data.match.away_team_players,0)[0].name ;
        }
        
    }

    void renderBatsman() {
        // Index 0 goes to the first card with the second flag set, and index 1 to the second card;
        // swapBatsman later exchanges them.
        players_panel.Find("Batsman").GetChild(0).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.home_team_players,1)[0],true,true,false,false,false,null);
        transform.Find("Scores/Team1/Batsman1").GetComponent<Text>().text = getStarPlayers(match_data.match.home_team_players,1)[0].name ;

        players_panel.Find("Batsman").GetChild(1).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.home_team_players,1)[1],true,false,false,false,false,null);
        transform.Find("Scores/Team1/Batsman2").GetComponent<Text>().text = getStarPlayers(match_data.match.home_team_players,1)[1].name ;
    }

    /// <summary>
    /// Two passes: first the stars of the asked role (0 bowler, anything else batsman), then every
    /// star again, so a star of that role appears twice. With one star batsman A and one star
    /// bowler B, classification 1 gives [A, A, B]. Callers read [0] and [1], so two entries are
    /// needed; ToLower also requires type and classification to be non-null.
    /// </summary>
    List<PlayerData> getStarPlayers(List<PlayerData> players, int classification) {
        List<PlayerData> list_of_players = new List<PlayerData>();
        if (classification == 0) {
            foreach (PlayerData player in players) {
                if (player.type.ToLower()=="star" && player.classification.ToLower() == "bowler")
                    list_of_players.Add(player);
            }
            foreach (PlayerData player in players) {
                if (player.type.ToLower()=="star")
                    list_of_players.Add(player);
            }
        }
        else {
            foreach (PlayerData player in players) {
                if (player.type.ToLower()=="star" && player.classification.ToLower() == "batsman")
                    list_of_players.Add(player);
            }
            foreach (PlayerData player in players) {
                if (player.type.ToLower()=="star")
                    list_of_players.Add(player);
            }
        }

        return list_of_players;
        
    }

    /// <summary>
    /// The lambda captures i. A click starts a panel countdown of 6 - i seconds and an ongoing-card
    /// fade of i + 1 seconds: 5 s and 2 s for card 1, 4 s and 3 s for card 2.
    /// </summary>
    void handlingCardsDummy(int i) {
        cards_panel.Find("ScrollView/Viewport/Content/Card" + i).GetComponent<Button>().onClick.RemoveAllListeners();
        cards_panel.Find("ScrollView/Viewport/Content/Card" + i).GetComponent<Button>().onClick.AddListener(()=> {
            ongoing_cards.Find("Card" + i).gameObject.SetActive(true);
            StartCoroutine(startCardTimerCircle(cards_panel.Find("ScrollView/Viewport/Content/Card" + i),6-i, i));
            StartCoroutine(startCardTimerLinear(ongoing_cards.Find("Card" + i),(i+1)));
            cards_animation_content.Find("Card" + i).DOScale(1f, 0.5f);
            // Captured at click time so the animated copy can snap back after flying and
            // shrinking, ready for the next play.
            Vector3 initial_position = cards_animation_content.Find("Card" + i).position;
            cards_animation_content.Find("Card" + i).DOMove(cards_animation_position.position, 0.5f).OnComplete(()=> {
            cards_animation_content.Find("Card" + i).DOScale(0, 0.125f).OnComplete(()=> {
                cards_animation_content.Find("Card" + i).DOMove(initial_position, 0.01f);
            });
            });
        });
    }

    /// <summary>
    /// Clearing listeners blocks replaying the card until the countdown ends and handlingCardsDummy
    /// re-adds them. exact_time counts whole seconds passed: with anim_time 5 the label reads 5s
    /// until timer passes 1, then 4s, down to 1s.
    /// </summary>
    IEnumerator startCardTimerCircle(Transform card, float anim_time, int num) {
        card.GetComponent<Button>().onClick.RemoveAllListeners();
        float timer = 0;
        int exact_time = 0;
        card.Find("Timer").gameObject.SetActive(true);
        card.Find("Timer").GetComponent<Text>().text = ((int)anim_time) + "s";
        while (timer < anim_time) {
            timer += Time.deltaTime;
            card.Find("TimerImg").GetComponent<Image>().fillAmount = 1 - curve.Evaluate(timer/anim_time);
            card.Find("Timer").GetComponent<Text>().text = ((int)(anim_time - (exact_time))) + "s";
            if (timer > (exact_time + 1)) {
                exact_time++;
            }
            yield return null;
        }
        card.Find("Timer").gameObject.SetActive(false);
        handlingCardsDummy(num);
    }
    
    /// <summary>
    /// Drives the timer fill with negative_curve and fades the card with 1 - curve, then
    /// deactivates it so a later click can show it again.
    /// </summary>
    IEnumerator startCardTimerLinear(Transform card, float anim_time) {
        float timer = 0;
        while (timer < anim_time) {
            timer += Time.deltaTime;
            card.Find("Timer").GetComponent<Image>().fillAmount = negative_curve.Evaluate(timer/anim_time);
            card.GetComponent<CanvasGroup>().alpha = 1 - curve.Evaluate(timer/anim_time);
            yield return null;
        }
        card.gameObject.SetActive(false);
    }

    void renderTacticsPanel() {
        tactics_panel.Find("Header/OkayButton").GetComponent<Button>().onClick.RemoveAllListeners();
        tactics_panel.Find("Header/OkayButton").GetComponent<Button>().onClick.AddListener(()=>{
            StartCoroutine(fadeOut());
        });
        tactics_panel.Find("Header/CloseButton").GetComponent<Button>().onClick.RemoveAllListeners();
        tactics_panel.Find("Header/CloseButton").GetComponent<Button>().onClick.AddListener(()=>{
            StartCoroutine(victoryPopup());
        });
    }

    void pressurePanelSlider(float val) {
        changeSemiCircleValue(tactics_panel.Find("Header/PressurePanel/MeterArrow"), val);
    }

    /// <summary>
    /// An increase over current_slider_val gets the first colour at normal scale; a decrease or no
    /// change gets the second colour mirrored on x. As val goes from 0 to 1, batsman 1's boundary
    /// bar runs 0.45 to 0.9 and wicket bar 0.3 to 0.55, while batsman 2's run 0.2 to 0.95 and 0.45
    /// to 0.75.
    /// </summary>
    void handlePlayerPanelSlider(float val, Transform slide,int i = 0) {
        if (current_slider_val < val) {
            slide.Find("Arrow").GetComponent<Image>().color = AppHelper.hexToColor("FF0000FF");
            slide.Find("Arrow2").GetComponent<Image>().color = AppHelper.hexToColor("FF0000FF");
            slide.Find("Arrow").GetComponent<RectTransform>().localScale = new Vector2(1, 1);
            slide.Find("Arrow2").GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        }
        else {
            slide.Find("Arrow").GetComponent<Image>().color = AppHelper.hexToColor("116B11FF");
            slide.Find("Arrow2").GetComponent<Image>().color = AppHelper.hexToColor("116B11FF");
            slide.Find("Arrow").GetComponent<RectTransform>().localScale = new Vector2(-1, 1);
            slide.Find("Arrow2").GetComponent<RectTransform>().localScale = new Vector2(-1, 1);     
        }
        
        current_slider_val = val;

        tactics_panel.Find("Players/Batsman" + i +"/PlayerAggPanel/BoundaryBar/Fill").GetComponent<Image>().fillAmount = i == 1 ? 0.45f * val + 0.45f : 0.75f * val + 0.2f;
        tactics_panel.Find("Players/Batsman" + i +"/PlayerAggPanel/WicketBar/Fill").GetComponent<Image>().fillAmount = i == 1 ? 0.25f * val + 0.3f : 0.30f * val + 0.45f;
    }

    private void changeCircleAndBarValue(Image img, float val) {
        img.fillAmount = val;
    }

    private void changeSemiCircleValue(Transform pointer, float rotation_value) {
        pointer.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, returnRotationValue(rotation_value));
    }

    /// <summary>
    /// Angle in degrees: below 0.5 it falls from 60 at 0 toward 0 (0.25 gives 30); from 0.5 it is
    /// -60 * val, so 0.5 gives -30 and 1 gives -60.
    /// </summary>
    private float returnRotationValue(float val) {
        float rotation_value = 0;
        if (val < 0.5f) {
            rotation_value = 60-(60 * (val/0.5f));
        }
        else {
            rotation_value = -(60 * val);
        }
        return rotation_value;
    }

    /// <summary>
    /// Alpha is zeroed so the fade starts from fadeout_curve's first value. It is reset to 1 once
    /// the panel is hidden, so the next opening is fully visible.
    /// </summary>
    IEnumerator fadeOut() {


        CanvasGroup mCanvasGroup = tactics_panel.GetComponent<CanvasGroup>();
        mCanvasGroup.alpha = 0;

        float anim_time = 0.3f;
        float timer = 0;
        float res = 1f;
        while (timer < anim_time) {
            timer += Time.deltaTime;
            res = fadeout_curve.Evaluate(timer / anim_time);
            mCanvasGroup.alpha = res;
            yield return null;
        }
        mCanvasGroup.alpha = 0;

        tactics_panel.gameObject.SetActive(false);
        mCanvasGroup.alpha = 1;

        HideOrShowPlayArea(1);

    }

    /// <summary>
    /// Int Range excludes its maximum, so the draw is 0 to 7. 5 becomes 3, leaving 0, 1, 2, 3
    /// (twice as likely), 4, 6 or 7.
    /// </summary>
    public int generateRuns() {
        no_of_balls_in_innings++;
        next_ball = UnityEngine.Random.Range(0, 8);
        if (next_ball == 5 || next_ball == 8)
            next_ball = 3;

        return next_ball;
    }

    /// <summary>
    /// checkIfOverComplete calls updateTeamScore after this, so at 6 balls the header reads 1.0
    /// overs.
    /// </summary>
    private void overCompleted() {
        renderBowler();
        swapBatsman();
        startOfOver();
        overs_completed++;
    }

    /// <summary>
    /// Balls 1 to 5 of an over go to Ball1..Ball5 by count mod 6 (ball 7 of the innings lands in
    /// Ball1), multiples of 6 go to Ball6, and nothing is written at 0 balls.
    /// </summary>
    public void setScore() {
        if (no_of_balls_in_innings !=0 && no_of_balls_in_innings % 6 != 0) {
            overs.Find("Ball" + (no_of_balls_in_innings%6) + "/Text").gameObject.SetActive(true);
            if (next_ball != 7)
                overs.Find("Ball" + (no_of_balls_in_innings%6) + "/Text").GetComponent<Text>().text = next_ball.ToString();
            else
                overs.Find("Ball" + (no_of_balls_in_innings%6) +"/Text").GetComponent<Text>().text = "W";
        }

        if (no_of_balls_in_innings != 0 && no_of_balls_in_innings % 6 == 0) {
            overs.Find("Ball6/Text").gameObject.SetActive(true);
            if (next_ball != 7)
                overs.Find("Ball6/Text").GetComponent<Text>().text = next_ball.ToString();
            else
                overs.Find("Ball6/Text").GetComponent<Text>().text = "W";
        }
    }

    /// <summary>
    /// At 120 balls is_first_innings is cleared. updateTeamScore runs on every call, so each call
    /// adds next_ball to the score once.
    /// </summary>
    public void checkIfOverComplete() {
        if (no_of_balls_in_innings % 6 == 0 && no_of_balls_in_innings != 0) {
            overCompleted();
        }  

        if (no_of_balls_in_innings % 120 == 0) {
            is_first_innings = false;
        }
        
        updateTeamScore();
    }

    /// <summary>
    /// Scales the result panel in, shows particles, pulses the text to 3 and then 2, and pops the
    /// button before wiring it to return to the main scene through the scene switcher.
    /// </summary>
    IEnumerator victoryPopup() {
        victory_loss_panel.DOScale(1f, 0.5f).OnComplete(() => {
            particles.gameObject.SetActive(true);
            victory_loss_panel.Find("Text").DOScale(3f, 0.75f).OnComplete(()=> {
                victory_loss_panel.Find("Text").DOScale(2f, 0.75f);
                victory_loss_panel.Find("Button").DOScale(1.25f, 0.25f).OnComplete(()=> {
                    victory_loss_panel.Find("Button").DOScale(1.5f, 0.25f);
                    victory_loss_panel.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                    victory_loss_panel.Find("Button").GetComponent<Button>().onClick.AddListener(()=>{
                        StartCoroutine(GameManager.instance.waitForSceneSwitcherEntry(scene_switcher,() => {
                            GameManager.instance.loadMainScene("","",false,-1,false);
                        }));
                    });
                });
            });
        });
        yield return new WaitForSeconds(1f);
        StartCoroutine(victoryPopup());
    }

    /// <summary>
    /// Overs are shown as completed.balls; 1 completed over and 8 balls gives (1.2 OVERS).
    /// </summary>
    void updateTeamScore() {
        if (next_ball != 7) {
            team_score += next_ball;
        }
        else {
            number_of_wickets++;
        }
        transform.Find("TeamDetails/Team1/Score").GetComponent<Text>().text = team_score + "/" + number_of_wickets ;
        transform.Find("TeamDetails/Team1/Overs").GetComponent<Text>().text = "(" + overs_completed + "."+ no_of_balls_in_innings % 6 + " OVERS)" ;
    }

    /// <summary>
    /// With the flag true, as Start leaves it, index 1 goes to the first card; the flag then flips,
    /// so the next over puts index 0 back.
    /// </summary>
    public void swapBatsman() {
        if (!batsman_card_to_be_changed)
        {
            players_panel.Find("Batsman").GetChild(0).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.home_team_players,1)[0],true,true,false,false,false,null);
            players_panel.Find("Batsman").GetChild(1).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.home_team_players,1)[1],true,false,false,false,false,null);
        }
        else
        {
            players_panel.Find("Batsman").GetChild(0).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.home_team_players,1)[1],true,true,false,false,false,null);
            players_panel.Find("Batsman").GetChild(1).GetComponent<StarPlayerCardController>().renderStarPlayer(getStarPlayers(match_data.match.home_team_players,1)[0],true,false,false,false,false,null);
        }
        batsman_card_to_be_changed = !batsman_card_to_be_changed;
    }

    private void startFirstInnings() {
    }

    /// <summary>
    /// The target is taken from team_score before the counters reset; team_score itself is not
    /// reset here.
    /// </summary>
    void startSecondInnings() {
        transform.Find("Scores/Target").GetComponent<Text>().text = "TARGET\n"+ team_score.ToString(); 
        no_of_balls_in_innings = 0;
        number_of_wickets = 0;
        second_innings_runs = 0;
        is_first_innings = false;
        overs_completed = 0;
    }
}
