/*
 * Opens the own team's profile popup from the HUD and renames the user. A hidden popup is built
 * with every path its controller finds by name. The dashboard reply names team t1, and the HUD's
 * Profile button loads users/profilePage/t1. A name shorter than three letters is refused with a
 * toast and no PUT request. A longer name is sent with a PUT, and the profile is reloaded. The
 * name shown comes from the reloaded reply, not from the typed text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The team profile popup (ProfilePageController): the own team's profile from the HUD and its
/// rename.
[Collection("engine")]
public class ProfileTests
{
    /// <summary>
    /// The profile popup on the popup canvas, hidden, with the parts its controller looks up; its
    /// star cards and performance slots stay empty (replies with no players_data).
    /// </summary>
    internal static Transform profilePage(GameManager game_manager)
    {
        // The popup starts inactive until the HUD button opens it.
        Transform page = Scenes.node(game_manager.popup_canvas, "ProfilePage");
        page.gameObject.SetActive(false);
        page.gameObject.AddComponent<ProfilePageController>();
        Scenes.add<Button>(page, "Content/Heading/CloseButton");
        Transform top_panel = Scenes.node(page, "Content/TopPanel");
        Scenes.add<Image>(top_panel, "LogoHolder/Logo");
        // Adds the four Text labels under the top panel that the controller fills: the shown user
        // name, the edit field's text, the team and the city.
        foreach (string text in new string[] { "UserName/BG/Name", "UserName/InputField/Text", "TeamName/Name", "City/Name" })
        {
            Scenes.add<Text>(top_panel, text);
        }
        Scenes.add<InputField>(top_panel, "UserName/InputField");
        Scenes.add<Button>(top_panel, "UserName/Check");
        Scenes.add<Button>(top_panel, "UserName/Box");
        Transform bottom_panel = Scenes.node(page, "Content/BottomPanel");
        foreach (string text in new string[] { "TeamPower", "LeaguePosition", "LeagueScore/Score", "PlayersUnlocked/Score" })
        {
            Scenes.add<Text>(bottom_panel, text);
        }
        // The suffixes "", " (1)" and " (2)" make three star card slots and three performance
        // slots.
        foreach (string slot in new string[] { "", " (1)", " (2)" })
        {
            Scenes.node(bottom_panel, "StarPlayerPanel/StarPlayerPanel/StarPlayerCard" + slot);
            Scenes.node(bottom_panel, "BottomPlayerPanel/Panel/Performance" + slot);
        }
        return page;
    }

    [Fact]
    public void ANewNameGoesOutWithItsPutAndTheReloadedProfileShowsItButAShortOneIsNotSent()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // DASHBOARD is left open so the test can add fields. Here it adds current_user_data
            // with team_id "t1", which selects the users/profilePage/t1 reply.
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + ",\"current_user_data\":{\"team_id\":\"t1\"}}";
            server.replies["users/profilePage/t1"] = "{\"user_name\":\"arjun\",\"team_name\":\"Mumbai Tigers\",\"city_name\":\"Mumbai\",\"team_strength\":540}";
            server.replies["users/changeUserName"] = "{}";
            GameManager game_manager = DashboardTests.dashboard();
            Transform page = profilePage(game_manager);
            Transform user_name = page.Find("Content/TopPanel/UserName");
            Text shown_name = user_name.Find("BG/Name").GetComponent<Text>();
            // The ortho map's background sound being set is used as the sign that the dashboard
            // has finished loading.
            Assert.True(Host.RunUntil(() => game_manager.ortho_map.GetComponent<OrthoMapController>().background_sound_source != null, 600));

            game_manager.page_layout.Find("TopHUD/Profile").GetComponent<Button>().onClick.Invoke();

            Assert.True(Host.RunUntil(() => shown_name.text == "arjun", 600));
            // team_strength 540 from the reply shows as the text "540".
            Assert.Equal("540", page.Find("Content/BottomPanel/TeamPower").GetComponent<Text>().text);
            // "ab" is refused where it is typed, and the profile reloads.
            user_name.Find("Box").GetComponent<Button>().onClick.Invoke();
            user_name.Find("InputField").GetComponent<InputField>().text = "ab";
            user_name.Find("Check").GetComponent<Button>().onClick.Invoke();
            // The toast is checked right after the click, with no frames run, so the refusal
            // happens within the click.
            Assert.Equal("Username should be atleast 3 letters", game_manager.toast_panel.Find("Toast/Text").GetComponent<Text>().text);
            Assert.True(Host.RunUntil(() => !user_name.Find("InputField").gameObject.activeSelf, 600));
            // No PUT request of any kind went out for the short name.
            Assert.DoesNotContain(server.requests, request => request.StartsWith("PUT"));

            // The profile reply is switched before the rename, so the reload that follows the PUT
            // brings back "rohit".
            server.replies["users/profilePage/t1"] = "{\"user_name\":\"rohit\",\"team_name\":\"Mumbai Tigers\",\"city_name\":\"Mumbai\"}";
            user_name.Find("Box").GetComponent<Button>().onClick.Invoke();
            user_name.Find("InputField").GetComponent<InputField>().text = "rohit";
            user_name.Find("Check").GetComponent<Button>().onClick.Invoke();

            Assert.True(Host.RunUntil(() => shown_name.text == "rohit", 600));
            // Exactly one PUT is made. Its body holds only the new name.
            Assert.Single(server.requests, request => request.StartsWith("PUT users/changeUserName"));
            Assert.Equal("{\"name\":\"rohit\"}", server.bodies["users/changeUserName"]);
        }
    }
}
