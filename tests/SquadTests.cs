/*
 * Tests the squad page and the training of a star through the engine host and a TestServer that
 * answers by request path. squadPage, playerCard, starPlayerCard and profilePage build the nodes
 * the page controllers fill, and PLAYERS is the squad reply shared by the squad and training
 * tests. Each test resets the host, sets its replies, builds the dashboard through DashboardTests
 * and these helpers, then taps Squad in the bottom menu. After that it waits with Host.RunUntil
 * and checks the texts, star colours, toast and posted request bodies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using Xunit;

/// The squad page (PlayerPageController) opened from the bottom menu, and the training of a star
/// on the player profile page (PlayerProfilePageController).
[Collection("engine")]
public class SquadTests
{
    /// <summary>
    /// Star strengths 91 and 88 decide the order of the star cards, and current_star against star
    /// (3 of 3, 1 of 3) decides how many star icons are shown lit; the locked star list is empty.
    /// </summary>
    const string PLAYERS = "{\"players_data\":["
        + "{\"id\":\"s1\",\"name\":\"Virat Kohli\",\"type\":\"STAR\",\"classification\":\"BATSMAN\",\"batting_style\":\"RHB\",\"strength\":88,\"current_star\":3,\"star\":3},"
        + "{\"id\":\"s2\",\"name\":\"Jasprit Bumrah\",\"type\":\"STAR\",\"classification\":\"BOWLER\",\"bowling_style\":\"Fast\",\"strength\":91,\"current_star\":1,\"star\":3},"
        + "{\"id\":\"l1\",\"name\":\"Ravi Teja\",\"type\":\"LOCAL\",\"classification\":\"BATSMAN\",\"batting_style\":\"LHB\",\"strength\":40},"
        + "{\"id\":\"l2\",\"name\":\"Amit Rao\",\"type\":\"LOCAL\",\"classification\":\"BOWLER\",\"bowling_style\":\"Spin\",\"strength\":35}],"
        + "\"locked_star_players_data\":[]}";

    /// <summary>
    /// The squad page in main_container (one star card, which the page copies for more stars, and
    /// two local cards); returns it once the dashboard is shown.
    /// </summary>
    static Transform squadPage(GameManager game_manager)
    {
        // Found, not created: the page is expected to exist already, built by the dashboard call
        // that names it.
        Transform page = game_manager.main_container.Find("PlayerPage");
        page.gameObject.AddComponent<Animator>();
        Scenes.node(page, "Header");
        Scenes.add<CanvasGroup>(page, "Body");
        Scenes.add<Button>(page, "SetLineup");
        PlayerPageController squad = page.gameObject.AddComponent<PlayerPageController>();
        squad.star_panel = Scenes.node(page, "Body/ViewPort/Content/Stars");
        squad.local_panel = Scenes.node(page, "Body/ViewPort/Content/Locals");
        squad.locked_star_panel = Scenes.node(page, "Body/ViewPort/Content/LockedStars");
        Scenes.node(page, "Body/ViewPort/Content/Header1");
        Scenes.node(page, "Body/ViewPort/Content/Header2");
        // Card1 is the only star card, so in the squad test the second star's card is the page's
        // copy of it.
        starPlayerCard(squad.star_panel, "Card1");
        foreach (string card_path in new string[] { "Card1", "Card2" })
        {
            Transform card = playerCard(squad.local_panel, card_path);
            // Four null sprites, as no assertion in these tests reads a style image.
            card.gameObject.AddComponent<LocalPlayerCardController>().player_style_images = new List<Sprite> { null, null, null, null };
        }
        // The map's background sound source being set is the sign taken here that the dashboard is
        // up.
        Assert.True(Host.RunUntil(() => game_manager.ortho_map.GetComponent<OrthoMapController>().background_sound_source != null, 600));
        return page;
    }

    /// <summary>
    /// The parts a player card shows, local or star: name, power, style, portrait and tick.
    /// </summary>
    static Transform playerCard(Transform parent, string path)
    {
        // The card is made as a Button so the tests can tap it; Style is both an Image and the
        // parent of Style/Text.
        Transform card = Scenes.add<Button>(parent, path).transform;
        foreach (string text in new string[] { "Name", "Ability", "Style/Text" })
        {
            Scenes.add<Text>(card, text);
        }
        Scenes.add<Image>(card, "Style");
        Scenes.add<Image>(card, "InnerPanel/PlayerImageMask/PlayerImage");
        Scenes.node(card, "Selected/Image");
        return card;
    }

    /// <summary>
    /// A star player's card (StarPlayerCardController) at path under parent: a player card with the
    /// star's type, stars and star bar, the parts renderStarPlayer fills.
    /// </summary>
    internal static Transform starPlayerCard(Transform parent, string path)
    {
        Transform card = playerCard(parent, path);
        card.gameObject.AddComponent<StarPlayerCardController>().player_style_images = new List<Sprite> { null, null, null, null };
        card.Find("InnerPanel/PlayerImageMask/PlayerImage").gameObject.AddComponent<Animator>();
        Scenes.node(card, "Type/Icon");
        Scenes.add<Image>(card, "InnerPanel/PlayerImageMask2/StarBg");
        // Three star images, Star1 to Star3, one for each star of the maximum of 3 in PLAYERS; the
        // squad test reads their alpha to tell lit stars from faded ones.
        for (int i = 1; i <= 3; i++)
        {
            Scenes.add<Image>(card, "InnerPanel/StarPanel/Star" + i);
        }
        Scenes.node(card, "InnerPanel/StarBarMask/StarBar");
        return card;
    }

    /// <summary>
    /// The player profile page in main_container, hidden, with what it shows of a player and his
    /// training: the player row, the stats, the training bar with its Upgrade button and the
    /// training cards of two tiers.
    /// </summary>
    internal static PlayerProfilePageController profilePage(GameManager game_manager)
    {
        // Unlike PlayerPage this page is created here, and it stays inactive until a star card is
        // tapped in the training test.
        Transform page = Scenes.node(game_manager.main_container, "PlayerProfilePage");
        page.gameObject.SetActive(false);
        page.gameObject.AddComponent<Animator>();
        Scenes.add<CanvasGroup>(page, "Scroll View");
        PlayerProfilePageController profile = page.gameObject.AddComponent<PlayerProfilePageController>();
        profile.player_class_images = new List<Sprite> { null, null, null, null };
        // A curve running from 0 at time 0 to 1 at time 1 for the page's eased animation.
        profile.ease_in_curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        Transform content = page.Find("Scroll View");
        profile.player_row = Scenes.node(content, "Viewport/Content/PlayerRow");
        profile.bottom_panel = Scenes.node(content, "Viewport/Content/BottomPanel");
        profile.training_slider_panel = Scenes.node(page, "TrainingSlider");
        profile.training_expand_panel = Scenes.node(page, "TrainingExpand");
        foreach (string button in new string[] { "PlayerRow/AbilityPlaceHolderBg", "PlayerRow/PlayerType", "PlayerRow/ChokeButton", "PlayerRow/Share",
            "BottomPanel/Left/StatsInactive", "BottomPanel/Left/SpecialSkillsInactive", "BottomPanel/Left/LevelUpInactive",
            "BottomPanel/Right/StatsNew/ClickPanel", "BottomPanel/Right/StatsNew/OpenPanel/Footer/MinusSign" })
        {
            Scenes.add<Button>(content, "Viewport/Content/" + button);
        }
        List<string> texts = new List<string> { "PlayerRow/PlayerBottom/Type", "PlayerRow/PlayerBottom/Salary", "PlayerRow/PlayerBottom/Age",
            "PlayerRow/Name", "PlayerRow/Nickname", "PlayerRow/Classification", "PlayerRow/AbilityContainer/Ability", "PlayerRow/PlayerType/Text",
            "BottomPanel/Right/StatsNew/ClosedPanel/BasicInfo/Number", "BottomPanel/Right/StatsNew/ClosedPanel/BasicInfo/Text",
            "BottomPanel/Right/TrainingNew/LevelBox/Level", "BottomPanel/Right/AbilityPanel/AbilityContainer/Ability", "BottomPanel/Right/StarText" };
        // Six basic skill values for the open stats panel.
        for (int i = 1; i <= 6; i++)
        {
            texts.Add("BottomPanel/Right/StatsNew/OpenPanel/Data/BasicSkill" + i + "/Title/Value");
        }
        // Five stars, each with a Border, in both the player row and the right panel.
        for (int i = 1; i <= 5; i++)
        {
            foreach (string stars in new string[] { "PlayerRow/StarsPanel/Star", "BottomPanel/Right/StarPanel/Star" })
            {
                Scenes.add<Image>(content, "Viewport/Content/" + stars + i);
                Scenes.node(content, "Viewport/Content/" + stars + i + "/Border");
            }
        }
        foreach (string path in texts)
        {
            Scenes.add<Text>(content, "Viewport/Content/" + path);
        }
        profile.player_row.Find("PlayerType").gameObject.AddComponent<Image>();
        Scenes.add<Image>(profile.player_row, "PlayerType/Icon");
        Scenes.add<Image>(profile.bottom_panel, "Right/Bar/Fill");
        Scenes.node(profile.player_row, "Players/Player1");
        Scenes.node(profile.player_row, "Players/Player2");
        Scenes.node(profile.player_row, "AnimCommon");
        // Both training panels get the same train button, bar text and fill; the expand panel's
        // bar text is where the training test reads 80/100.
        foreach (Transform panel in new Transform[] { profile.training_slider_panel, profile.training_expand_panel })
        {
            Scenes.add<Button>(panel, "TrainButton");
            Scenes.add<Text>(panel, "Bar/Text");
            Scenes.add<Image>(panel, "Bar/Fill");
        }
        foreach (string text in new string[] { "TrainButton/Text", "UsingGems/Finance/Amount", "UsingGems/TrainingPoints/Amount" })
        {
            Scenes.add<Text>(profile.training_slider_panel, text);
        }
        Scenes.node(profile.training_slider_panel, "UsingGems/ChokeCard");
        Scenes.node(profile.training_slider_panel, "UsingGems/MaxedOut");
        foreach (string text in new string[] { "TrainButton/Text (1)", "LevelBox/Level", "LevelBox/NextLevel" })
        {
            Scenes.add<Text>(profile.training_expand_panel, text);
        }
        Scenes.node(profile.training_expand_panel, "LevelBox/Image");
        Scenes.add<Button>(profile.training_expand_panel, "Close");
        // Two training cards; in the training test Card (2) gives the no-cards toast, and level_2
        // is the tier with an empty data list in the reply.
        for (int i = 1; i <= 2; i++)
        {
            Transform card = Scenes.add<Button>(profile.training_expand_panel, "Cards/ScrollView/Viewport/Content/Card (" + i + ")").transform;
            Scenes.add<Text>(card, "Count/Text");
            Scenes.add<Text>(card, "NameBar/TP");
            Scenes.add<Image>(card, "Bg").gameObject.AddComponent<UIEffect>();
            Scenes.add<UIEffect>(card, "TrainingIcon");
        }
        return profile;
    }

    [Fact]
    public void SquadListsTheStarsByPowerAndTheLocalPlayersAndSetLineupOpensTheLineup()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // The closing brace is appended to DashboardTests.DASHBOARD to complete the dashboard
            // reply.
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            server.replies["players"] = PLAYERS;
            GameManager game_manager = DashboardTests.dashboard("PlayerPage", "SetOrderPage");
            Transform page = squadPage(game_manager);

            game_manager.page_layout.Find("BottomMenu/Squad").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => page.Find("SetLineup").gameObject.activeSelf, 600));

            Transform stars = page.Find("Body/ViewPort/Content/Stars");
            // Two children, Card1 and its copy; the 91-strength bowler comes first and the
            // 88-strength batsman second, so stars go by strength, highest first.
            Assert.Equal(2, stars.childCount);
            Assert.Equal("J. BUMRAH", CityPageTests.text(stars.GetChild(0), "Name"));
            Assert.Equal("91", CityPageTests.text(stars.GetChild(0), "Ability"));
            Assert.Equal("FAST", CityPageTests.text(stars.GetChild(0), "Style/Text"));
            Assert.Equal("VIRAT KOHLI", CityPageTests.text(stars.GetChild(1), "Name"));
            // Kohli's card is copied from Bumrah's, whose last two stars are faded: his three are earned.
            Assert.Equal(0.4f, stars.GetChild(0).Find("InnerPanel/StarPanel/Star2").GetComponent<Image>().color.a, 2);
            foreach (Transform star in stars.GetChild(1).Find("InnerPanel/StarPanel"))
            {
                Assert.Equal(1f, star.GetComponent<Image>().color.a);
            }
            Transform locals = page.Find("Body/ViewPort/Content/Locals");
            // Local cards keep the reply's order: l1 with strength 40 first, then l2, whose card
            // shows its bowling style.
            Assert.Equal("Ravi Teja", CityPageTests.text(locals.GetChild(0), "Name"));
            Assert.Equal("40", CityPageTests.text(locals.GetChild(0), "Ability"));
            Assert.Equal("Spin", CityPageTests.text(locals.GetChild(1), "Style/Text"));

            page.Find("SetLineup").GetComponent<Button>().onClick.Invoke();
            // Asserted without waiting: the lineup page is already active when the click handler
            // returns.
            Assert.True(game_manager.main_container.Find("SetOrderPage").gameObject.activeSelf);
        }
    }

    [Fact]
    public void WithoutTheSquadReplyTheToastSaysSo()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            // No players reply is set, so the squad request fails; the page shows a toast and
            // never shows SetLineup.
            server.replies["users/features"] = "{\"unlocked_features\":[]}";
            GameManager game_manager = DashboardTests.dashboard("PlayerPage");
            Transform page = squadPage(game_manager);

            game_manager.page_layout.Find("BottomMenu/Squad").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => game_manager.toast_panel.gameObject.activeSelf, 600));

            Assert.Equal("Cannot get players data, please check Internet connection", CityPageTests.text(game_manager.toast_panel, "Toast/Text"));
            Assert.False(page.Find("SetLineup").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TrainingAStarWithTheChosenCardsSendsTheirIdsAndTheHUDShowsTheReplysFigures()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            server.replies["users/features"] = "{\"unlocked_features\":[]}";
            server.replies["players"] = PLAYERS;
            // The star's training base is progress 20 against 100 points for level 4. level_1
            // offers two cards worth 30 points each, r1 and r2, and level_2 offers none. The
            // points factor is 10 and finance is 50000.
            server.replies["players/s2"] = "{\"player\":{\"id\":\"s2\",\"name\":\"Jasprit Bumrah\",\"nickname\":\"Boom\",\"rarity_title\":\"Epic\","
                + "\"classification\":\"BOWLER\",\"bowling_style\":\"Fast\",\"strength\":91,\"image_id\":2,\"level\":3,\"current_star\":2,"
                + "\"current_training_progress\":20,\"finance_to_training_points_factor\":10},"
                + "\"higher_abilities\":[{\"level\":4,\"req_points\":100},{\"level\":5,\"req_points\":150}],"
                + "\"upgrades\":{\"player_traits\":[],\"card_order\":[1,2],\"choke_card_data\":{\"requires\":false},\"training_cards\":{"
                + "\"level_1\":{\"points\":30,\"data\":[{\"reward_id\":\"r1\",\"points\":30},{\"reward_id\":\"r2\",\"points\":30}]},"
                + "\"level_2\":{\"points\":60,\"data\":[]},\"level_3\":{\"data\":[]},\"level_4\":{\"data\":[]}}},"
                + "\"current_user_data\":{\"finance\":50000}}";
            server.replies["players/stats/s2"] = "{\"matches\":12,\"wickets\":20}";
            // The train reply's net_worth and finance are the figures the HUD must show
            // afterwards.
            server.replies["players/train/s2"] = "{\"status\":\"success\",\"current_user_data\":{\"net_worth\":2450000,\"finance\":49400}}";
            GameManager game_manager = DashboardTests.dashboard("PlayerPage");
            Transform squad = squadPage(game_manager);
            PlayerProfilePageController profile = profilePage(game_manager);
            game_manager.page_layout.Find("BottomMenu/Squad").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => squad.Find("SetLineup").gameObject.activeSelf, 600));

            // The star's card opens his profile; Upgrade opens his training cards.
            squad.Find("Body/ViewPort/Content/Stars").GetChild(0).GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => CityPageTests.text(profile.training_slider_panel, "TrainButton/Text") == "UPGRADE", 600));
            profile.training_slider_panel.Find("TrainButton").GetComponent<Button>().onClick.Invoke();
            Transform cards = profile.training_expand_panel.Find("Cards/ScrollView/Viewport/Content");
            // Card (2) has no cards to give and only raises the toast.
            cards.Find("Card (2)").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("You dont have cards", CityPageTests.text(game_manager.toast_panel, "Toast/Text"));
            // Two taps on Card (1) pick its two rewards, r1 then r2.
            cards.Find("Card (1)").GetComponent<Button>().onClick.Invoke();
            cards.Find("Card (1)").GetComponent<Button>().onClick.Invoke();
            // 20 of progress plus 30 and 30 from the two picked cards makes 80 of the 100 needed
            // for level 4.
            Assert.Equal("80/100", CityPageTests.text(profile.training_expand_panel, "Bar/Text"));
            // 600 equals the 60 picked points times the factor of 10, and 50000 less 600 is the
            // 49400 finance of the train reply.
            Assert.Equal("600", CityPageTests.text(profile.training_expand_panel, "TrainButton/Text (1)"));
            profile.training_expand_panel.Find("TrainButton").GetComponent<Button>().onClick.Invoke();
            Text power = game_manager.page_layout.Find("HUDTop/Data/Energy/Text").GetComponent<Text>();
            // The Energy text shows the reply's net_worth of 2450000 as 2450.
            Assert.True(Host.RunUntil(() => power.text == "2450", 600));

            // The body lists the picked reward ids in the order they were tapped.
            Assert.Equal("{\"user_rewards_ids\":[\"r1\",\"r2\"]}", server.bodies["players/train/s2"]);
            // The finance of 49400 is shown as 49.4k.
            Assert.Equal("49.4k", CityPageTests.text(game_manager.page_layout, "TopHUD/Data/Finance/Text"));
        }
    }
}
