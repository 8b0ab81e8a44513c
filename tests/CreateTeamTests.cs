/*
 * Runs a first launch through team creation. The splash loads MainScene, whose build hook adds the
 * create-team page and the tutorial's hand pointer; the page suggests a name from the catalogue,
 * the city list is opened from both of its buttons, Pune is chosen, and Next leads to sign-up and
 * a name update on the TestServer. The test ends once the dashboard tutorial reaches step 5,
 * checking the request bodies, the stored token and the tutorial's text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class CreateTeamTests
{
    /// <summary>
    /// The city list is opened from the city (CityImg) and from its name (CityNameBg); the list
    /// holds fewer cities than the catalogue.
    /// </summary>
    [Fact]
    public void TeamCreationShowsEveryCitySignsUpWithTheChosenCityAndGoesOnAtDashboardStep5()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // Five cities while only four City nodes are built, so the page must add a fifth row
            // for the check below to pass.
            server.replies["catalogues/initialize"] = "{\"status\":\"success\",\"team_names\":{\"prefix\":[\"Royal\"],\"suffix\":[\"Strikers\"]},"
                + "\"cities\":[{\"id\":1,\"name\":\"Mumbai\"},{\"id\":2,\"name\":\"Delhi\"},{\"id\":3,\"name\":\"Chennai\"},{\"id\":4,\"name\":\"Kolkata\"},{\"id\":5,\"name\":\"Pune\"}]}";
            // The token sent back here is the one expected in PlayerPrefs at the end.
            server.replies["site/signup"] = "{\"status\":\"success\",\"token\":\"server-token\",\"is_registered_user\":false}";
            server.replies["users/updateName"] = "{\"status\":\"success\"}";
            Transform page = null;
            // Called with the name of each scene being loaded; only MainScene gets the page, kept
            // in page for the checks.
            Host.buildScene = name =>
            {
                if (name == "MainScene")
                {
                    page = buildCreateTeamPage(Scenes.buildMainScene());
                }
            };
            // A first launch: the splash stores the "offline" token and loads MainScene.
            Scenes.buildSplash();
            // 60 * 20 is the limit given to Host.RunUntil for the splash to switch scenes.
            Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 60 * 20));
            GameManager game_manager = GameManager.instance;

            // Natasha's "lets give it a nice name" at dashboard step 4 opens the page; it suggests a
            // name from the catalogue.
            game_manager.openCreateTeamPage();
            // With one prefix and one suffix in the catalogue, the suggested name can only be
            // Royal Strikers.
            Assert.True(Host.RunUntil(() => page.Find("TeamName/Text").GetComponent<Text>().text == "Royal Strikers", 60 * 60));
            Transform cities = page.Find("PopupSection/CitySelection/CityList/ViewPort/Content");
            // Both buttons must open the same list; Skip(1) passes over LaterText, Content's first
            // child.
            foreach (string button in new string[] { "CityImg", "CityNameBg" })
            {
                page.Find(button).GetComponent<Button>().onClick.Invoke();
                Assert.Equal(new string[] { "Mumbai", "Delhi", "Chennai", "Kolkata", "Pune" },
                    cities.Cast<Transform>().Skip(1).Select(city => city.Find("Name/Text").GetComponent<Text>().text));
            }
            // Child 5 is the fifth city after LaterText: Pune, id 5, which updateName must send as
            // PUNE.
            cities.GetChild(5).GetComponent<Button>().onClick.Invoke();
            page.Find("Next").GetComponent<Button>().onClick.Invoke();
            OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
            // The sign-in answers on other threads, as Firebase's tasks do: frames pass quickly meanwhile.
            Assert.True(Host.RunUntil(() => ortho_map.ftue_step == 5, 60 * 300));

            // The sign-up body must not carry an empty id_token.
            Assert.DoesNotContain("id_token=&", server.bodies["site/signup"]);
            Assert.Equal("server-token", PlayerPrefs.GetString("auth_token", ""));
            // The city name is sent upper-cased, together with its catalogue id.
            Assert.Contains("\"city_name\":\"PUNE\",\"city_id\":5", server.bodies["users/updateName"]);
            // The tutorial's next line opens with the chosen team name.
            Assert.StartsWith("Hmmm Royal Strikers", game_manager.tutorial_canvas.Find("CharacterTutorial/TextBox/Text").GetComponent<Text>().text);
        }
    }

    /// <summary>
    /// What MainScene adds for the team creation: the page and the tutorial's hand pointer.
    /// </summary>
    static Transform buildCreateTeamPage(GameManager main_scene)
    {
        // The nodes the page controller uses, made under parent_panel; the page is left inactive
        // and stored in create_team_page, and the test shows it through openCreateTeamPage.
        Transform page = Scenes.node(main_scene.parent_panel, "CreateTeamPage");
        foreach (string label in new string[] { "TeamName/Text", "TeamName/Placeholder" })
        {
            Scenes.node(page, label).gameObject.AddComponent<Text>();
        }
        page.Find("TeamName").gameObject.AddComponent<InputField>();
        foreach (string button in new string[] { "Next", "CityImg", "CityNameBg", "PopupSection/CitySelection/Header/Close" })
        {
            Scenes.node(page, button).gameObject.AddComponent<Button>();
        }
        Scenes.node(page, "NextGreyed");
        Scenes.add<Text>(page, "CityName");
        Scenes.add<Image>(page, "CityImg/Logo");
        // LaterText is made first, so it is Content's first child; the test skips it when reading
        // the city names.
        Scenes.node(page, "PopupSection/CitySelection/CityList/ViewPort/Content/LaterText");
        for (int i = 1; i <= 4; i++)
        {
            Transform city = Scenes.node(page, "PopupSection/CitySelection/CityList/ViewPort/Content/City" + i);
            city.gameObject.AddComponent<Image>();
            city.gameObject.AddComponent<Button>();
            Scenes.add<Text>(city, "Name/Text");
        }
        page.gameObject.AddComponent<CreateTeamController>();
        page.gameObject.SetActive(false);
        main_scene.create_team_page = page;

        // The tutorial's hand pointer nodes; only the main arrow gets an Animator.
        Scenes.node(main_scene.tutorial_canvas, "HandPointer/ArrowPanel/Arrow").gameObject.AddComponent<Animator>();
        Scenes.node(main_scene.tutorial_canvas, "HandPointer/BackupArrowPanel/Arrow");
        Scenes.node(main_scene.tutorial_canvas, "HandPointer/TrainingArrow");
        return page;
    }
}
