/*
 * Drives both forms of the scout page through the test server. In the first, fragment cards show
 * current over required fragments. A star that is short shows a toast with the number still
 * needed. A star with all its fragments is recruited with a POST of its character_id, and the new
 * player opens on the profile page, which then sends a GET for that player. In the second, a
 * jersey with enough fabric is clicked, which sends a PUT. The scouted player appears in a popup,
 * and clicking the popup closes it and opens his profile.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using Xunit;

/// The scout page in its two forms: the star cards recruited from fragments (ScoutController) and
/// the youth scout's jerseys (ScoutPageController); each opens the player it gets on the profile page.
[Collection("engine")]
public class ScoutTests
{
    [Fact]
    public void AStarWithAllItsFragmentsIsRecruitedAndOpensAndOneShortSaysHowManyMore()
    {
        Host.Reset();
        GameManager game_manager = DashboardTests.mainScene("offline");
        PlayerProfilePageController profile = SquadTests.profilePage(game_manager);
        Transform page = Scenes.node(game_manager.main_container, "ScoutPage");
        page.gameObject.SetActive(false);
        // Five empty back sprites are given to the controller.
        page.gameObject.AddComponent<ScoutController>().back_images = new Sprite[5];
        Transform cards = Scenes.node(page, "Players/ScrollView/Viewport/Content");
        // Builds two cards, Card1 and Card2, one for each fragment in the reply.
        for (int i = 1; i <= 2; i++)
        {
            Transform card = Scenes.add<Button>(cards, "Card" + i).transform;
            card.gameObject.AddComponent<Image>();
            Scenes.add<Image>(card, "PlayerImageMask/PlayerImage").gameObject.AddComponent<UIEffect>();
            Scenes.node(card, "PlayerImageMask/ReliablePlayer");
            Scenes.add<Image>(card, "BGMask/StarBg");
            Scenes.add<Text>(card, "NickName");
            Scenes.add<Text>(card, "Status");
            Scenes.add<Button>(card, "Recruit");
        }
        Transform focus = Scenes.node(page, "PlayerInFocus");
        foreach (string image in new string[] { "Player", "WeakPlayer", "Bar/Image" })
        {
            Scenes.add<Image>(focus, image);
        }
        Scenes.add<Text>(focus, "NickName");
        Scenes.add<Text>(focus, "Type");
        Scenes.add<Button>(focus, "Recruit");
        Scenes.add<Button>(focus, "RecruitLock");
        foreach (string part in new string[] { "WeakText", "TypeText", "SkillsText", "SkillBox/ScrollView/Viewport/Content/Passive1",
            "SkillBox/ScrollView/Viewport/Content/Passive2", "SkillBox/ScrollView/Viewport/Content/Passive3", "SkillBox/ScrollView/Viewport/Content/Passive4" })
        {
            Scenes.node(focus, part);
        }
        // Lets the new components run their first frames before the page is opened.
        Host.RunFrames(2);
        using (TestServer server = new TestServer())
        {
            // Blaze has 3 of 12 fragments and Ace has 10 of 10. The order in the reply decides
            // which card each goes to.
            server.replies["players/recruit"] = "{\"player_fragments\":[{\"id\":9,\"nickname\":\"Blaze\",\"image_id\":2,\"rarity\":2,\"player_style\":\"Spin\","
                + "\"current_fragments\":3,\"fragments_required\":12},{\"id\":7,\"nickname\":\"Ace\",\"image_id\":1,\"rarity\":1,"
                + "\"player_style\":\"Rhb\",\"current_fragments\":10,\"fragments_required\":10}]}";

            game_manager.gotoScoutPage(null);
            // Status reads "current/required", so Ace's card shows "10/10".
            Assert.True(Host.RunUntil(() => cards.Find("Card2/Status").GetComponent<Text>().text == "10/10", 600));
            Assert.Equal("3/12", cards.Find("Card1/Status").GetComponent<Text>().text);
            // Blaze is short of fragments, so his card's Recruit button is hidden.
            Assert.False(cards.Find("Card1/Recruit").gameObject.activeSelf);
            // The focus panel shows the first card's nickname, upper-cased and in quotes.
            Assert.Equal("\"BLAZE\"", focus.Find("NickName").GetComponent<Text>().text);
            focus.Find("RecruitLock").GetComponent<Button>().onClick.Invoke();
            // 12 required minus 3 held leaves 9 more.
            Assert.Equal("You need 9 more fragments to recruit this player", game_manager.toast_panel.Find("Toast/Text").GetComponent<Text>().text);

            // The same path now answers the recruit POST with the new player.
            server.replies["players/recruit"] = "{\"id\":\"p70\",\"name\":\"Ace Singh\"}";
            cards.Find("Card2/Recruit").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => profile.player_id == "p70", 600));
            // The body carries only the character_id, 7, as a number.
            Assert.Equal("{\"character_id\":7}", server.bodies["players/recruit"]);
            Assert.Single(server.requests, request => request.StartsWith("POST players/recruit"));
            // The profile page then requests the new player with a query string.
            Assert.True(Host.RunUntil(() => server.requests.Any(request => request.StartsWith("GET players/p70?")), 600));
        }
    }

    [Fact]
    public void AFullJerseyScoutsAPlayerWhoseCardOpensHisProfile()
    {
        Host.Reset();
        GameManager game_manager = DashboardTests.mainScene("offline");
        // Gives the youth scout an animation object on the ortho map.
        game_manager.youth_player_animation = Scenes.node(game_manager.ortho_map, "YouthPlayerAnimation");
        PlayerProfilePageController profile = SquadTests.profilePage(game_manager);
        Transform page = Scenes.node(game_manager.main_container, "ScoutPage");
        page.gameObject.SetActive(false);
        page.gameObject.AddComponent<Animator>();
        ScoutPageController scout = page.gameObject.AddComponent<ScoutPageController>();
        Scenes.node(page, "Header");
        Scenes.add<CanvasGroup>(page, "Container");
        scout.fragments_container = Scenes.node(page, "Container/Jerseys");
        Scenes.add<Button>(scout.fragments_container, "Jersey1");
        Scenes.add<Text>(scout.fragments_container, "Jersey1/Title");
        Scenes.add<Text>(scout.fragments_container, "Jersey1/Points");
        scout.new_player_popup = Scenes.add<Button>(page, "NewPlayerPopup").transform;
        scout.new_player_popup.gameObject.SetActive(false);
        Transform card = SquadTests.starPlayerCard(scout.new_player_popup, "StarPlayerCard");
        Host.RunFrames(2);
        Transform jersey = scout.fragments_container.Find("Jersey1");
        using (TestServer server = new TestServer())
        {
            // The jersey's level is 2400, above the min_fabric_required of 2000.
            server.replies["jerseys/"] = "{\"scout_page_data\":[{\"id\":\"j1\",\"title\":\"Common Jersey\",\"type\":\"common\","
                + "\"level\":2400,\"min_fabric_required\":2000,\"jersey_status\":1}]}";
            server.replies["jerseys/scoutPlayer"] = "{\"id\":\"p31\",\"name\":\"Young Gun\",\"type\":\"LOCAL\",\"classification\":\"BATSMAN\","
                + "\"batting_style\":\"LHB\",\"strength\":55}";

            game_manager.gotoScoutPage(null);
            Assert.True(Host.RunUntil(() => jersey.Find("Title").GetComponent<Text>().text == "Common Jersey", 600));
            // Here the points show as 2000/2000 in the highlight colour, so the level of 2400 is
            // not shown as it is.
            Assert.Equal("<color=#FFED00>2000</color>/2000", jersey.Find("Points").GetComponent<Text>().text);
            jersey.GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => scout.new_player_popup.gameObject.activeSelf, 600));
            Assert.Contains(server.requests, request => request.StartsWith("PUT jerseys/scoutPlayer"));
            // The PUT body sends ftue_player_count as -1 together with the jersey's id.
            Assert.Equal("{\"ftue_player_count\":-1,\"jersey_id\":\"j1\"}", server.bodies["jerseys/scoutPlayer"]);
            // The popup's card shows the name upper-cased and the batting style as "LHB".
            Assert.Equal("YOUNG GUN", card.Find("Name").GetComponent<Text>().text);
            Assert.Equal("LHB", card.Find("Style/Text").GetComponent<Text>().text);

            // The click that closes the popup also sets the profile page's player, which then
            // requests him.
            scout.new_player_popup.GetComponent<Button>().onClick.Invoke();
            Assert.False(scout.new_player_popup.gameObject.activeSelf);
            Assert.Equal("p31", profile.player_id);
            Assert.True(Host.RunUntil(() => server.requests.Any(request => request.StartsWith("GET players/p31?")), 600));
        }
    }
}
