using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The persona (rock-paper-scissors) popup that the player profile page opens from its persona
/// badge through GameManager.rpsPopup; RPSController closes it.
[Collection("engine")]
public class PersonaPopupTests
{
    /// <summary>
    /// The player profile page in main_container, hidden, with the objects its controller renders
    /// a player's row, stats bar and training panel into.
    /// </summary>
    internal static PlayerProfilePageController profilePage(GameManager game_manager)
    {
        Transform page = Scenes.node(game_manager.main_container, "PlayerProfilePage");
        page.gameObject.SetActive(false);
        page.gameObject.AddComponent<TweenController>();
        page.gameObject.AddComponent<Animator>();
        PlayerProfilePageController profile = page.gameObject.AddComponent<PlayerProfilePageController>();
        profile.player_class_images = new List<Sprite> { null, null, null, null };
        Scenes.add<CanvasGroup>(page, "Scroll View");
        foreach (string button in new string[] { "StatsInactive", "SpecialSkillsInactive", "LevelUpInactive" })
        {
            Scenes.add<Button>(page, "Scroll View/Viewport/Content/BottomPanel/Left/" + button);
        }
        Transform row = profile.player_row = Scenes.node(page, "Scroll View/Viewport/Content/PlayerRow");
        Scenes.add<CanvasGroup>(row, "Players");
        Scenes.node(row, "Players/Player1");
        foreach (string text in new string[] { "PlayerBottom/Type", "PlayerBottom/Salary", "PlayerBottom/Age", "Name", "Nickname",
            "AbilityContainer/Ability", "Classification", "PlayerType/Text" })
        {
            Scenes.add<Text>(row, text);
        }
        foreach (string button in new string[] { "AbilityPlaceHolderBg", "PlayerType", "ChokeButton", "Share" })
        {
            Scenes.add<Button>(row, button);
        }
        Scenes.add<Image>(row, "PlayerType");
        Scenes.add<Image>(row, "PlayerType/Icon");
        Scenes.node(row, "TraitsData/ScrollView/Viewport/Content");
        Scenes.node(row, "AnimCommon");
        Scenes.node(row, "PlayerImage");
        Transform right = Scenes.node(page, "Scroll View/Viewport/Content/BottomPanel/Right");
        profile.bottom_panel = right.parent;
        foreach (string text in new string[] { "StatsNew/ClosedPanel/BasicInfo/Number", "StatsNew/ClosedPanel/BasicInfo/Text",
            "TrainingNew/LevelBox/Level", "AbilityPanel/AbilityContainer/Ability", "StarText" })
        {
            Scenes.add<Text>(right, text);
        }
        Scenes.add<Image>(right, "Bar/Fill");
        for (int i = 1; i <= 5; i++)
        {
            Scenes.add<Image>(row, "StarsPanel/Star" + i);
            Scenes.node(row, "StarsPanel/Star" + i + "/Border");
            Scenes.add<Image>(right, "StarPanel/Star" + i);
            Scenes.node(right, "StarPanel/Star" + i + "/Border");
        }
        profile.training_slider_panel = Scenes.node(page, "TrainingSlider");
        profile.training_expand_panel = Scenes.node(page, "TrainingExpand");
        Scenes.add<Button>(profile.training_slider_panel, "TrainButton");
        Scenes.add<Text>(profile.training_slider_panel, "TrainButton/Text");
        Scenes.add<Text>(profile.training_slider_panel, "Bar/Text");
        Scenes.add<Image>(profile.training_slider_panel, "Bar/Fill");
        Scenes.node(profile.training_slider_panel, "UsingGems/ChokeCard");
        Scenes.node(profile.training_slider_panel, "UsingGems/MaxedOut");
        Scenes.add<Text>(profile.training_slider_panel, "UsingGems/Finance/Amount");
        Scenes.add<Text>(profile.training_slider_panel, "UsingGems/TrainingPoints/Amount");
        return profile;
    }

    /// <summary>
    /// The persona popup on the popup canvas, hidden: a backdrop button over its box's Close.
    /// </summary>
    static Transform personaPopup(GameManager game_manager)
    {
        Transform popup = Scenes.node(game_manager.popup_canvas, "RPSPopup");
        popup.gameObject.SetActive(false);
        popup.gameObject.AddComponent<Button>();
        Scenes.add<Button>(popup, "Popup/Close");
        popup.gameObject.AddComponent<RPSController>();
        return popup;
    }

    [Fact]
    public void ThePersonaBadgeOfAProfileOpensThePopupAndCloseAndTheBackdropCloseIt()
    {
        Host.Reset();
        GameManager game_manager = DashboardTests.mainScene("offline");
        PlayerProfilePageController profile = profilePage(game_manager);
        Transform popup = personaPopup(game_manager);
        Host.RunFrames(2);
        Transform badge = profile.player_row.Find("PlayerType");
        using (TestServer server = new TestServer())
        {
            server.replies["players/p7"] = "{\"player\":{\"id\":\"p7\",\"name\":\"Ravi Kumar\",\"nickname\":\"Rocket\",\"rarity_title\":\"Rare\","
                + "\"image_id\":1,\"classification\":\"BATSMAN\",\"batting_style\":\"RHB\",\"persona\":{\"name\":\"Powerful\"},\"level\":3,"
                + "\"current_star\":2,\"star\":3},\"higher_abilities\":[{\"level\":4,\"req_points\":100}],\"upgrades\":{}}";
            Bundle bundle = new Bundle();
            bundle.setString("player_id", "p7");

            game_manager.gotoPlayerProfilePage(bundle);
            Assert.True(Host.RunUntil(() => badge.Find("Text").GetComponent<Text>().text == "POWERFUL", 600));
        }
        badge.GetComponent<Button>().onClick.Invoke();
        Assert.True(popup.gameObject.activeSelf);
        popup.Find("Popup/Close").GetComponent<Button>().onClick.Invoke();
        Assert.False(popup.gameObject.activeSelf);

        badge.GetComponent<Button>().onClick.Invoke();
        Assert.True(popup.gameObject.activeSelf);
        popup.GetComponent<Button>().onClick.Invoke();
        Assert.False(popup.gameObject.activeSelf);
    }
}
