/*
 * Opens the persona popup from a profile page and closes it. The test builds a hidden popup with a
 * backdrop button on its root and a Close button inside it. It loads a player from the test server
 * until the persona badge shows the persona name. It then clicks the badge twice, closing the
 * popup first with Close and then with the backdrop.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The persona (rock-paper-scissors) popup that the player profile page opens from its persona
/// badge through GameManager.rpsPopup; RPSController closes it.
[Collection("engine")]
public class PersonaPopupTests
{
    /// <summary>
    /// The persona popup on the popup canvas, hidden: a backdrop button over its box's Close.
    /// </summary>
    static Transform personaPopup(GameManager game_manager)
    {
        Transform popup = Scenes.node(game_manager.popup_canvas, "RPSPopup");
        // The popup starts hidden, so only the badge's click can show it.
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
        PlayerProfilePageController profile = SquadTests.profilePage(game_manager);
        Transform popup = personaPopup(game_manager);
        // Lets the new components run their first frames before the profile is requested.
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
            // Waits up to 600 frames for the badge to show the reply's persona "Powerful"
            // upper-cased as "POWERFUL".
            Assert.True(Host.RunUntil(() => badge.Find("Text").GetComponent<Text>().text == "POWERFUL", 600));
        }
        // The clicks come after the server is disposed, so opening and closing the popup sends no
        // request that the test depends on.
        badge.GetComponent<Button>().onClick.Invoke();
        Assert.True(popup.gameObject.activeSelf);
        popup.Find("Popup/Close").GetComponent<Button>().onClick.Invoke();
        Assert.False(popup.gameObject.activeSelf);

        // A second round checks that the popup opens again after a close and that the backdrop
        // also closes it.
        badge.GetComponent<Button>().onClick.Invoke();
        Assert.True(popup.gameObject.activeSelf);
        popup.GetComponent<Button>().onClick.Invoke();
        Assert.False(popup.gameObject.activeSelf);
    }
}
