/*
 * Tests the older quick-match viewer: viewer builds a canvas holding a MatchManager given a match
 * id through a Bundle, a hidden match panel with a MatchPanelController, and a scene switcher.
 * Once the manager fetches matches/quickMatchData for that id from the TestServer, the panel is
 * expected to turn active and to fill its team details, score texts and player cards from the
 * reply. One test then opens, closes and reopens the tactics panel to check it comes back fully
 * opaque. The other gives an id the server has no reply for and expects the panel to stay hidden
 * and the game's error message on the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The legacy quick-match viewer: MatchManager loads a match by its id into its match panel
/// (MatchPanelController), which shows the teams, the batsmen and the bowler.
[Collection("engine")]
public class MatchPanelTests
{
    /// <summary>
    /// The viewer's canvas in MainScene's company: MatchManager given the match id, its match panel
    /// (hidden until the match is loaded) and the scene switcher beside it.
    /// </summary>
    static MatchManager viewer(string match_id)
    {
        // MainScene is built in its offline form first, and the viewer's canvas is then made
        // beside it.
        DashboardTests.mainScene("offline");
        Transform canvas = new GameObject("MatchCanvas").transform;
        MatchManager manager = Scenes.add<MatchManager>(canvas, "MatchManager");
        Bundle bundle = new Bundle();
        bundle.setString("id", match_id);
        // The match id reaches the manager only through the bundle; the fetch path is built from
        // it.
        manager.setBundle(bundle);
        manager.match_panel = Scenes.node(canvas, "MatchPanel");
        // The panel starts hidden, and its becoming active is later used as the sign that the
        // match was loaded.
        manager.match_panel.gameObject.SetActive(false);
        manager.match_panel.gameObject.AddComponent<MatchPanelController>();
        Scenes.add<Animator>(canvas, "SceneSwitcher");
        return manager;
    }

    /// <summary>
    /// Builds one player's JSON by hand; batting and bowling styles are the same for every player.
    /// </summary>
    static string player(string id, string name, string type, string classification, int strength)
    {
        return "{\"id\":\"" + id + "\",\"name\":\"" + name + "\",\"type\":\"" + type + "\",\"classification\":\"" + classification
            + "\",\"strength\":" + strength + ",\"batting_style\":\"RHB\",\"bowling_style\":\"Spin\"}";
    }

    [Fact]
    public void AMatchIdLoadsItsMatchIntoThePanel()
    {
        Host.Reset();
        MatchManager manager = viewer("m9");
        Transform panel = manager.match_panel;
        MatchPanelController match_panel = panel.GetComponent<MatchPanelController>();
        // The play area is a sibling of the panel under the canvas, not a child of it, and starts
        // hidden.
        match_panel.play_area = Scenes.node(panel.parent, "PlayArea");
        match_panel.play_area.gameObject.SetActive(false);
        match_panel.tactics_panel = Scenes.node(panel, "Tactics");
        foreach (string slider in new string[] { "Header/PressurePanel/Slider", "Players/Batsman1/PlayerAggPanel/Slider", "Players/Batsman2/PlayerAggPanel/Slider" })
        {
            Scenes.add<Slider>(match_panel.tactics_panel, slider);
        }
        Scenes.add<Button>(match_panel.tactics_panel, "Header/OkayButton");
        Scenes.add<Button>(match_panel.tactics_panel, "Header/CloseButton");
        CanvasGroup tactics_group = match_panel.tactics_panel.gameObject.AddComponent<CanvasGroup>();
        // An empty curve is given so the fade has a curve to read.
        match_panel.fadeout_curve = new AnimationCurve();
        // What the play area fades behind the tactics panel.
        foreach (string sprite in new string[] { "BG", "Bowler", "Ball" })
        {
            Scenes.add<SpriteRenderer>(match_panel.play_area, sprite);
        }
        foreach (string part in new string[] { "Players/Fielding/Neutral", "Players/Batsman", "Wicket", "Boundary" })
        {
            Scenes.node(match_panel.play_area, part);
        }
        match_panel.trail = Scenes.add<TrailRenderer>(match_panel.play_area, "Ball/Trail").transform;
        match_panel.cards_panel = Scenes.node(panel, "Cards");
        foreach (string button in new string[] { "Tactics", "ScrollView/Viewport/Content/Card1", "ScrollView/Viewport/Content/Card2" })
        {
            Scenes.add<Button>(match_panel.cards_panel, button);
        }
        match_panel.team_details = Scenes.node(panel, "TeamDetails");
        foreach (string team in new string[] { "Team1/", "Team2/" })
        {
            foreach (string text in new string[] { "TeamName", "ManagerName", "Score", "Overs" })
            {
                Scenes.add<Text>(match_panel.team_details, team + text);
            }
            Scenes.add<Image>(match_panel.team_details, team + "Logo");
        }
        match_panel.players_panel = Scenes.node(panel, "Players");
        foreach (string card in new string[] { "Bowler/Card", "Batsman/Card1", "Batsman/Card2" })
        {
            // Each player card slot is built with the same helper the squad tests use for star
            // player cards.
            SquadTests.starPlayerCard(match_panel.players_panel, card);
        }
        foreach (string text in new string[] { "Scores/Team1/Batsman1", "Scores/Team1/Batsman2", "Scores/Team2/Bowler" })
        {
            Scenes.add<Text>(panel, text);
        }
        match_panel.overs = Scenes.node(panel, "Scores/Over");
        for (int i = 1; i <= 6; i++)
        {
            Scenes.add<Text>(match_panel.overs, "Ball" + i + "/Text");
        }
        using (TestServer server = new TestServer())
        {
            // The home side has two star batsmen then nine local bowlers, h3 to h11
            // (Enumerable.Range(3, 9) yields 3 through 11), with strengths from 57 down to 49; the
            // away side has only two star bowlers.
            string home = player("h1", "Rohit Sharma", "STAR", "BATSMAN", 90) + "," + player("h2", "Virat Kohli", "STAR", "BATSMAN", 85) + ","
                + string.Join(",", Enumerable.Range(3, 9).Select(i => player("h" + i, "Local " + i, "LOCAL", "BOWLER", 60 - i)));
            string away = player("a1", "Jasprit Bumrah", "STAR", "BOWLER", 88) + "," + player("a2", "Rashid Khan", "STAR", "BOWLER", 86);
            // Both innings objects are empty, so the panel shows the match before any ball.
            server.replies["matches/quickMatchData/m9"] = "{\"match\":{\"id\":\"m9\",\"home_team_name\":\"Mumbai Tigers\",\"home_team_user_name\":\"arjun\","
                + "\"away_team_name\":\"Kabul Kings\",\"away_team_user_name\":\"zia\",\"home_team_players\":[" + home + "],\"away_team_players\":["
                + away + "],\"first_innings\":{},\"second_innings\":{}}}";

            Assert.True(Host.RunUntil(() => panel.gameObject.activeSelf, 600));
            // The request is matched up to the "?" because the client adds a query string to each
            // request.
            Assert.Contains(server.requests, request => request.StartsWith("GET matches/quickMatchData/m9?"));
        }
        // The frames after the panel turns active let it finish filling before the checks.
        Host.RunFrames(60);
        Assert.Equal("Mumbai Tigers", match_panel.team_details.Find("Team1/TeamName").GetComponent<Text>().text);
        Assert.Equal("arjun", match_panel.team_details.Find("Team1/ManagerName").GetComponent<Text>().text);
        Assert.Equal("Kabul Kings", match_panel.team_details.Find("Team2/TeamName").GetComponent<Text>().text);
        Assert.Equal("Rohit Sharma", panel.Find("Scores/Team1/Batsman1").GetComponent<Text>().text);
        Assert.Equal("Virat Kohli", panel.Find("Scores/Team1/Batsman2").GetComponent<Text>().text);
        // The bowler the test expects is the second away player, not the first.
        Assert.Equal("Rashid Khan", panel.Find("Scores/Team2/Bowler").GetComponent<Text>().text);
        // The player card shows the batsman's name in upper case.
        Assert.Equal("ROHIT SHARMA", match_panel.players_panel.Find("Batsman/Card1/Name").GetComponent<Text>().text);
        Assert.True(match_panel.play_area.gameObject.activeSelf);

        // Tactics closed with Okay (which fades the panel out) and opened again shows the panel whole.
        match_panel.cards_panel.Find("Tactics").GetComponent<Button>().onClick.Invoke();
        // Okay starts the tactics panel's fade-out, which the 60 frames after it let finish.
        match_panel.tactics_panel.Find("Header/OkayButton").GetComponent<Button>().onClick.Invoke();
        Host.RunFrames(60);
        match_panel.cards_panel.Find("Tactics").GetComponent<Button>().onClick.Invoke();
        Assert.True(match_panel.tactics_panel.gameObject.activeSelf);
        // After reopening, the CanvasGroup's alpha must be back at 1, so a finished fade-out does
        // not leave the panel invisible.
        Assert.Equal(1f, tactics_group.alpha);
    }

    [Fact]
    public void ABadMatchIdLeavesThePanelHiddenWithTheCodesMessage()
    {
        Host.Reset();
        // Console output is swapped for a StringWriter to catch the message the failed load
        // prints.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            using (TestServer server = new TestServer())
            {
                // The server has no reply set for this id, so its fetch fails.
                MatchManager manager = viewer("no-such-match");

                // The wait is on the request having been made, since the panel never turns active
                // in this case.
                Assert.True(Host.RunUntil(() => server.requests.Any(request => request.StartsWith("GET matches/quickMatchData/no-such-match?")), 600));
                Host.RunFrames(60);

                Assert.False(manager.match_panel.gameObject.activeSelf);
            }
        }
        finally
        {
            // Console output is put back in finally so later tests write to the real console even
            // if an assertion above fails.
            Console.SetOut(console);
        }
        // The check on the log comes after the restore, outside the try.
        Assert.Contains("Something went wrong, please try again later!", log.ToString());
    }
}
