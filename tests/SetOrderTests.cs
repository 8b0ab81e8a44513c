/*
 * Drives SetOrderController, the lineup page, through the engine host. The first test hands it a
 * lineup directly and checks how initiateSetOrder sorts players and numbers the order. The second
 * test builds the page node by node inside the main scene and serves replies from a TestServer
 * keyed by request path. In that test each reply is put in server.replies before gotoSetOrder, the
 * test waits on Host.RunUntil, and the saved lineup is read back from server.bodies. Both tests
 * call Host.Reset first, and the shared "engine" collection keeps xUnit from running them in
 * parallel with other tests in that collection.
 */
using System.Collections.Generic;
using System.Linq;
using Coffee.UIExtensions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class SetOrderTests
{
    [Fact]
    public void LineupSplitsStarsFromLocalsAndNumbersTheBattingOrderFromOne()
    {
        Host.Reset();
        // No scene is loaded here: the controller gets only the three fields set below before
        // initiateSetOrder is called.
        SetOrderController set_order = new GameObject("SetOrderPage").AddComponent<SetOrderController>();
        // The lists the scene holds for the page.
        set_order.initial_playing_eleven = new List<string>();
        set_order.playing_eleven = new PlayingElevenPlayers();
        // Four players, one of each type and classification pair; the batting order names three of
        // them and leaves l1 out, so l1 shows up only among the local bowlers.
        set_order.set_order_data = SetOrderData.createFromJSON(
            "{\"players_data\":[" +
            "{\"id\":\"s1\",\"type\":\"STAR\",\"classification\":\"BATSMAN\"}," +
            "{\"id\":\"l1\",\"type\":\"LOCAL\",\"classification\":\"BOWLER\"}," +
            "{\"id\":\"l2\",\"type\":\"LOCAL\",\"classification\":\"BATSMAN\"}," +
            "{\"id\":\"s2\",\"type\":\"STAR\",\"classification\":\"BOWLER\"}]," +
            "\"batting_order\":[\"l2\",\"s1\",\"s2\"]}");

        set_order.initiateSetOrder();

        Assert.Equal("s1", set_order.star_players.batsmen[0].id);
        Assert.Equal("s2", set_order.star_players.bowlers[0].id);
        Assert.Equal("l2", set_order.local_players.batsmen[0].id);
        Assert.Equal("l1", set_order.local_players.bowlers[0].id);
        // The playing eleven is built from the batting order, not from players_data: of l2, s1 and
        // s2, the batsmen l2 and s1 keep their order, the bowler s2 goes to bowlers, and l1 is in
        // neither list.
        Assert.Equal(new List<string> { "l2", "s1" }, set_order.playing_eleven.batsmen);
        Assert.Equal(new List<string> { "s2" }, set_order.playing_eleven.bowlers);
        // initial_playing_eleven keeps the batting order's ids exactly as the reply lists them.
        Assert.Equal(new List<string> { "l2", "s1", "s2" }, set_order.initial_playing_eleven);
        // Positions count from 1, one per id in the batting order, so three ids give 1, 2 and 3.
        Assert.Equal(new List<int> { 1, 2, 3 }, set_order.batting_order.ConvertAll(b => b.position));
    }

    [Fact]
    public void TheLineupOpensTwiceWithItsOpponentAndTheOpponentButtonShowsTheOpponentsLineupAndOvers()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            GameManager game_manager = DashboardTests.mainScene("offline");
            Scenes.node(game_manager.page_layout, "HUDTop/BackButtonSetOrder");
            // The lineup page as the scene holds it, with one opponent strip and one row in the
            // opponent's lineup.
            Transform page = Scenes.node(game_manager.main_container, "SetOrderPage");
            page.gameObject.SetActive(false);
            page.gameObject.AddComponent<Animator>();
            Scenes.node(page, "HeaderNew/Opponent");
            foreach (string part in new string[] { "Footer", "Container", "Power" })
            {
                Scenes.add<CanvasGroup>(page, part);
            }
            // Buttons the page hooks its handlers to; Footer/Opponent is invoked later to show the
            // opponent lineup and Footer/Next to save.
            foreach (string button in new string[] { "Header/Exit", "Header/BackButtonap", "Tabs/BattingOrder", "Tabs/BowlingOrder", "Footer/Next", "Footer/Opponent", "OpponentLineup/Close" })
            {
                Scenes.add<Button>(page, button);
            }
            Transform lineup = page.Find("OpponentLineup");
            // Starts inactive, so the assertion after Footer/Opponent shows that the tap is what
            // opened it.
            lineup.gameObject.SetActive(false);
            // One row is enough as the opponent has a single player, o1; its Overs/1 and Overs/2
            // texts receive the overs he bowls.
            Transform row = Scenes.node(lineup, "Container/ScrollView/Viewport/Content/PlayerRow1");
            foreach (string part in new string[] { "Name", "Overs/1/No", "Overs/2/No" })
            {
                Scenes.add<Text>(row, part);
            }
            Scenes.node(row, "Star");
            Scenes.node(row, "Batsman");
            // The controller is added once its nodes exist, and its references are assigned by
            // hand right after.
            SetOrderController set_order = page.gameObject.AddComponent<SetOrderController>();
            set_order.header = page.Find("Header");
            set_order.tabs = page.Find("Tabs");
            set_order.footer = page.Find("Footer");
            set_order.team_name_ap = Scenes.add<Text>(page, "Header/TeamName");
            set_order.opponent_batting_order = new List<PlayerData>();
            set_order.batting_order_panel = Scenes.node(page, "Container/Orders/BattingOrder");
            set_order.bowling_order_panel = Scenes.node(page, "Container/Orders/BowlingOrder");
            set_order.playing_eleven_panel = Scenes.add<PlayingElevenController>(page, "Container/PlayingEleven").transform;
            Scenes.add<HorizontalLayoutGroup>(set_order.playing_eleven_panel, "Content");
            Scenes.node(set_order.playing_eleven_panel, "Content/Extras");
            // The eleven's slots (3 top, 4 mid, 4 bottom), one bench card, and the details of the picked player.
            Transform top = Scenes.node(set_order.playing_eleven_panel, "Content/SelectedPlayers/TopPanel/Card");
            Transform bench = Scenes.node(set_order.playing_eleven_panel, "Content/Extras/Players/ViewPort/Content/Card");
            List<Transform> cards = new List<Transform> { top, bench };
            // For i from 1 to 10, Card1 and Card2 go to TopPanel, Card3 to Card6 to MidPanel and
            // Card7 to Card10 to BottomPanel; the list also starts with the unnumbered top Card
            // and the bench card.
            for (int i = 1; i < 11; i++)
            {
                cards.Add(Scenes.node(set_order.playing_eleven_panel, "Content/SelectedPlayers/" + (i < 3 ? "TopPanel" : i < 7 ? "MidPanel" : "BottomPanel") + "/Card" + i));
            }
            // Every slot and the bench card get the same parts: a Button to tap, the card
            // controller and the texts and images it fills.
            foreach (Transform card in cards)
            {
                card.gameObject.AddComponent<Button>();
                card.gameObject.AddComponent<StarPlayerCardController>();
                Scenes.add<Text>(card, "Details/Name");
                Scenes.add<Text>(card, "Details/Ability");
                Scenes.add<Image>(card, "ImageMask/PlayerImage");
                Scenes.add<Image>(card, "Rarity/Image").gameObject.AddComponent<UIEffect>();
                Scenes.node(card, "Details/Type");
                Scenes.node(card, "Shadow");
                Scenes.node(card, "Selected");
            }
            Transform details = Scenes.node(set_order.playing_eleven_panel, "Content/SelectedPlayer/Content/Details");
            Scenes.node(details.parent, "LocalPlayerDetails");
            Scenes.add<Image>(details, "PlayerImage");
            foreach (string text in new string[] { "Name", "NickName", "Power", "Level", "Style" })
            {
                Scenes.add<Text>(details, text);
            }
            Scenes.node(details, "Type");
            Scenes.node(details, "StarPanel");
            // The opponent strip in the playing eleven panel; its local card's PlayerName is the
            // text the open loop below waits on.
            Transform opponent = Scenes.node(set_order.playing_eleven_panel, "Content/OpponentLineup/Row1");
            Scenes.node(opponent, "StarPlayerCard");
            Scenes.add<Button>(opponent, "LocalPlayerCard").gameObject.AddComponent<LocalPlayerCardController>();
            foreach (string text in new string[] { "PlayerName", "Type", "Ability" })
            {
                Scenes.add<Text>(opponent, "LocalPlayerCard/" + text);
            }
            Scenes.add<Button>(opponent, "LocalPlayerCard/Info");
            Host.RunFrames(2);

            // The opponent bowls the 1st and the 3rd of the 20 overs.
            foreach (string name in new string[] { "Kiran", "Ravi" })
            {
                // The reply is set again on each pass, so the second open carries a different
                // opponent name; the bowling order is o1, o2, o1 followed by seventeen more o2.
                server.replies["matches/lineup/PRIMARY"] = "{\"players_data\":[{\"id\":\"p1\",\"name\":\"Rohit\",\"type\":\"STAR\",\"classification\":\"BATSMAN\"},"
                    + "{\"id\":\"p2\",\"name\":\"Dhoni\",\"type\":\"STAR\",\"classification\":\"BATSMAN\"}],\"batting_order\":[\"p1\"],\"bowling_order\":[],"
                    + "\"opponent_players_data\":[{\"id\":\"o1\",\"name\":\"" + name + "\",\"type\":\"LOCAL\",\"classification\":\"BOWLER\",\"batting_style\":\"RHB\"}],"
                    + "\"opponent_batting_order\":[\"o1\"],\"opponent_bowling_order\":[\"o1\",\"o2\",\"o1\"" + string.Concat(Enumerable.Repeat(",\"o2\"", 17)) + "]}";
                // Each open requests matches/lineup/PRIMARY again, and the wait ends only when the
                // strip shows that pass's name, so what follows sees the second open's data.
                game_manager.gotoSetOrder("m1", "PRIMARY", false);
                Assert.True(Host.RunUntil(() => opponent.Find("LocalPlayerCard/PlayerName").GetComponent<Text>().text == name, 60 * 5));
            }
            page.Find("Footer/Opponent").GetComponent<Button>().onClick.Invoke();

            Assert.True(lineup.gameObject.activeSelf);
            // The row shows the second pass's opponent; o1 sits at indexes 0 and 2 of the bowling
            // order, shown 1-based as overs 1 and 3.
            Assert.Equal("Ravi", row.Find("Name").GetComponent<Text>().text);
            Assert.Equal("1", row.Find("Overs/1/No").GetComponent<Text>().text);
            Assert.Equal("3", row.Find("Overs/2/No").GetComponent<Text>().text);

            // The bench card tapped (swapping in for the card picked on open), then the eleven shown
            // again as on coming back from the batting order: each card shows its own player again.
            bench.GetComponent<Button>().onClick.Invoke();
            // Handing back the page's own batting_order acts as a return from the batting order
            // tab with no change.
            set_order.OnCompletionOfBattingOrder(set_order.batting_order);
            // Only p1 is in the batting order, so p1 belongs on the top slot and p2 on the bench
            // card; both must show their own names again after the tap.
            Assert.Equal("Rohit", top.Find("Details/Name").GetComponent<Text>().text);
            Assert.Equal("Dhoni", bench.Find("Details/Name").GetComponent<Text>().text);

            // A full eleven whose bowlers s7 and s8 hold four overs each; both are swapped for the
            // bench stars n1 and n2 and the lineup is saved: each takes all four overs of his man.
            string stars = string.Concat(Enumerable.Range(1, 11).Select(i => "{\"id\":\"s" + i + "\",\"name\":\"S" + i + "\",\"type\":\"STAR\",\"classification\":\""
                + (i < 7 ? "BATSMAN" : "BOWLER") + "\",\"batting_style\":\"RHB\"},"));
            server.replies["matches/lineup/PRIMARY"] = "{\"players_data\":[" + stars + "{\"id\":\"n1\",\"name\":\"N1\",\"type\":\"STAR\",\"classification\":\"BOWLER\",\"batting_style\":\"RHB\"},"
                + "{\"id\":\"n2\",\"name\":\"N2\",\"type\":\"STAR\",\"classification\":\"BOWLER\",\"batting_style\":\"RHB\"}],\"batting_order\":[" + string.Join(",", Enumerable.Range(1, 11).Select(i => "\"s" + i + "\""))
                + "],\"bowling_order\":[" + string.Join(",", Enumerable.Range(0, 20).Select(over => "\"s" + (7 + over / 4) + "\"")) + "],\"opponent_players_data\":[],\"opponent_batting_order\":[],\"opponent_bowling_order\":[]}";
            game_manager.gotoSetOrder("m1", "PRIMARY", false);
            // Waiting for S1, the first id of the new batting order, on the top slot makes sure
            // the eleven on show comes from this reply.
            Assert.True(Host.RunUntil(() => top.Find("Details/Name").GetComponent<Text>().text == "S1", 60 * 5));
            Transform bench_cards = bench.parent;
            // With the top Card holding s1, Card6 in MidPanel holds s7 and Card7 in BottomPanel
            // holds s8; the first bench card is "Card" and the second is "Card(Clone)", the name
            // Unity gives an instantiated copy. Each pair taps the slot first, then the bench
            // card.
            foreach (string[] swap in new[] { new[] { "MidPanel/Card6", "Card" }, new[] { "BottomPanel/Card7", "Card(Clone)" } })
            {
                set_order.playing_eleven_panel.Find("Content/SelectedPlayers/" + swap[0]).GetComponent<Button>().onClick.Invoke();
                bench_cards.Find(swap[1]).GetComponent<Button>().onClick.Invoke();
            }
            // Next sends the lineup; the test then waits until a body has been posted to
            // matches/lineup.
            page.Find("Footer/Next").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => server.bodies.ContainsKey("matches/lineup"), 60 * 5));
            JToken bowling = JObject.Parse(server.bodies["matches/lineup"])["match_order_object"]["bowling_players"];
            // Only the first nine overs are checked: n1 and n2 take overs 0 to 7 in place of s7
            // and s8, and over 8 stays with s9, whom the swaps left alone.
            Assert.Equal(new[] { "n1", "n1", "n1", "n1", "n2", "n2", "n2", "n2", "s9" }, bowling.Take(9).Select(over => (string)over));

            // The batting order tab, a row for each of the eleven (its star card first, then its
            // local card): a tapped star row marks its star card as selected.
            BattingOrderController batting = set_order.batting_order_panel.gameObject.AddComponent<BattingOrderController>();
            batting.content = Scenes.node(set_order.batting_order_panel, "LeftPanel/BattingOrderPanel/ViewPort/Content");
            batting.footer = Scenes.node(set_order.batting_order_panel, "Footer");
            Scenes.add<Button>(batting.footer, "Save");
            Scenes.add<Text>(set_order.header, "Text");
            // The page's back button and a UI camera carrying UIElementDragger2 are set up before
            // the batting order tab is opened.
            set_order.back_button.gameObject.AddComponent<Button>();
            game_manager.ui_camera = new GameObject("UICamera").transform;
            game_manager.ui_camera.gameObject.AddComponent<UIElementDragger2>();
            // Eleven rows, Row0 to Row10, one per batting position; each Selected marker starts
            // inactive, so an active one after the tap comes from the tap.
            for (int i = 0; i < 11; i++)
            {
                Transform batting_row = Scenes.node(batting.content, "Row" + i);
                Scenes.add<StarPlayerCardController>(batting_row, "StarPlayerCard");
                Scenes.add<Image>(batting_row, "StarPlayerCard/Player/Image");
                Scenes.add<LocalPlayerCardController>(batting_row, "LocalPlayerCard");
                foreach (string card in new string[] { "StarPlayerCard", "LocalPlayerCard" })
                {
                    Scenes.add<Button>(batting_row, card);
                    Scenes.add<Button>(batting_row, card + "/Info");
                    Scenes.node(batting_row, card + "/Selected/Bg").parent.gameObject.SetActive(false);
                    foreach (string text in new string[] { "PlayerName", "Type", "Ability" })
                    {
                        Scenes.add<Text>(batting_row, card + "/" + text);
                    }
                }
                Scenes.add<Text>(batting_row, "Position/Text");
            }
            page.Find("Tabs/BattingOrder").GetComponent<Button>().onClick.Invoke();
            // GetChild(2) is the third row, Row2.
            Transform star_row = batting.content.GetChild(2);
            star_row.Find("StarPlayerCard").GetComponent<Button>().onClick.Invoke();
            Assert.True(star_row.Find("StarPlayerCard/Selected").gameObject.activeSelf);
        }
    }
}
