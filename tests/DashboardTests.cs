/*
 * Builds MainScene for a signed-in or offline player, adds the UI nodes each flow looks up, and
 * checks the dashboard against replies set on a TestServer. mainScene stores the token and creates
 * BackGroundTasks before Scenes.buildMainScene. dashboard adds the HUD buttons, bottom menu, shop
 * and named pages on top of that, and the other test classes reuse it along with the open-ended
 * DASHBOARD reply. Each test calls Host.Reset first and sets its replies before the scene asks for
 * them. It then advances frames with Host.RunUntil or Host.RunFrames and asserts that the expected
 * state was reached.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using Xunit;

[Collection("engine")]
public class DashboardTests
{
    /// <summary>
    /// MainScene's objects (Scenes.buildMainScene) started on auth_token.
    /// </summary>
    internal static GameManager mainScene(string auth_token)
    {
        // The token is stored and BackGroundTasks exists before the build, so both are already
        // present when the built scene's components first run.
        PlayerPrefs.SetString("auth_token", auth_token);
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        return Scenes.buildMainScene();
    }

    /// <summary>
    /// MainScene for a signed-in player as far as the dashboard reaches: the bottom menu and the
    /// shop that the dashboard renders, and the pages main_container holds, named after them.
    /// </summary>
    internal static GameManager dashboard(params string[] pages)
    {
        // This is an ordinary token rather than "offline", which the other tests use to reach the
        // tutorial path; every caller opens its TestServer before calling dashboard, so the
        // dashboard request finds a reply.
        GameManager game_manager = mainScene("token");
        Transform hud = game_manager.page_layout;
        // Buttons go on both the TopHUD and HUDTop paths; HUDTop/Home is the one the features test
        // taps to come back from a page.
        foreach (string button in new string[] { "TopHUD/Profile", "TopHUD/Data/Hitcoins", "HUDTop/Data/Hitcoins", "HUDTop/MRP", "HUDTop/BackButton", "HUDTop/Home" })
        {
            Scenes.add<Button>(hud, button);
        }
        // The layout controller's references are filled by hand: the map, the popup canvas and the
        // bottom-menu buttons, each created with a Button so its onClick can be invoked directly.
        OrthoLayoutController ortho_layout = hud.GetComponent<OrthoLayoutController>();
        ortho_layout.ortho_map = game_manager.ortho_map;
        ortho_layout.popup_canvas = game_manager.popup_canvas;
        ortho_layout.store_button = Scenes.add<Button>(hud, "BottomMenu/Store").transform;
        ortho_layout.squad_button = Scenes.add<Button>(hud, "BottomMenu/Squad").transform;
        ortho_layout.home_button = Scenes.add<Button>(hud, "BottomMenu/Home").transform;
        ortho_layout.quests_button = Scenes.add<Button>(hud, "BottomMenu/Quests").transform;
        ortho_layout.settings_button = Scenes.add<Button>(hud, "BottomMenu/Settings").transform;
        // chat_button is already set on the layout, so only a Button is added; the tracking test
        // reaches it as BottomMenu/Chat.
        ortho_layout.chat_button.gameObject.AddComponent<Button>();
        // The Shop node is created inactive before ShopController is added, so Unity holds back
        // the controller's Awake until the shop is activated; Scenes.add then reuses the node
        // already at that path.
        Scenes.node(game_manager.popup_canvas, "Shop").gameObject.SetActive(false);
        Scenes.add<ShopController>(game_manager.popup_canvas, "Shop");
        game_manager.youth_player_animation = Scenes.node(game_manager.ortho_map, "YouthPlayerAnimation");
        foreach (string page in pages)
        {
            // Each named page starts inactive, so a test knows a button opened it when its
            // activeSelf turns true.
            Scenes.node(game_manager.main_container, page).gameObject.SetActive(false);
        }
        return game_manager;
    }

    /// <summary>
    /// The JSON object is left open after its last field: callers close it with "}" or first append
    /// more fields, as the announcement test does with announcement_popup_data.
    /// </summary>
    internal const string DASHBOARD = "{\"user_data\":{\"user_id\":\"u1\",\"team_name\":\"Mumbai Tigers\",\"user_name\":\"arjun\"},"
        + "\"chest_data\":[],\"match\":{\"id\":\"\"},\"universal_popup_data\":{},\"hard_currency_package\":[],"
        + "\"training_center_data\":{\"is_in_idle_state\":true}";

    [Fact]
    public void TheDashboardShowsItsAnnouncementAndItsButtonsOpenTheirPages()
    {
        // Host.Reset clears static state left by the previous test in the collection; the using
        // block disposes the server when the test ends.
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // The squad action on button one and the league action on button two are expected to
            // open PlayerPage and LeaguePage.
            server.replies["users/dashboardData"] = DASHBOARD + ",\"announcement_popup_data\":{\"title\":\"Season 2\","
                + "\"description\":\"The league starts\",\"button_one_text\":\"SQUAD\",\"button_one_action\":\"squad\","
                + "\"button_two_text\":\"LEAGUE\",\"button_two_action\":\"league\"}}";
            GameManager game_manager = dashboard("PlayerPage", "LeaguePage");
            // The popup is built inactive, with its controller and the texts and buttons at the
            // paths it reads; the test then waits for the dashboard reply to switch it on.
            Transform popup = Scenes.node(game_manager.popup_canvas, "AnnouncementPopup");
            popup.gameObject.SetActive(false);
            popup.gameObject.AddComponent<AnnouncementPopupController>();
            foreach (string part in new string[] { "BG/Header/Text", "BG/Content/Description", "BG/Buttons/ButtonActive", "BG/Buttons/ButtonDisabled" })
            {
                Scenes.add<Text>(popup, part);
            }
            // The Buttons go onto the same nodes that already hold a Text, because each popup
            // button carries both components.
            Scenes.add<Button>(popup, "BG/Buttons/ButtonActive");
            Scenes.add<Button>(popup, "BG/Buttons/ButtonDisabled");
            Scenes.node(popup, "BG/Content/ImageSupport");
            Scenes.node(popup, "BG/Content/Rewards");

            // 60 * 10 is the wait limit passed to RunUntil; the assertion fails if the popup is
            // still hidden when it runs out.
            Assert.True(Host.RunUntil(() => popup.gameObject.activeSelf, 60 * 10));

            // The header shows the title unchanged, the first button runs the squad action and the
            // second runs the league action.
            Assert.Equal("Season 2", popup.Find("BG/Header/Text").GetComponent<Text>().text);
            popup.Find("BG/Buttons/ButtonActive").GetComponent<Button>().onClick.Invoke();
            Assert.True(game_manager.main_container.Find("PlayerPage").gameObject.activeSelf);
            popup.Find("BG/Buttons/ButtonDisabled").GetComponent<Button>().onClick.Invoke();
            Assert.True(game_manager.main_container.Find("LeaguePage").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheFeaturesLockTheirBuildingOnArrivalAndAgainAfterHomeFromAPage()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DASHBOARD + "}";
            // training_center arrives locked with the title Training, which the locked popup later
            // shows as TRAINING LOCKED.
            server.replies["users/features"] = "{\"unlocked_features\":[{\"type\":\"training_center\",\"title\":\"Training\","
                + "\"description\":\"Train your players\",\"unlocked\":false}]}";
            GameManager game_manager = dashboard("PlayerPage");
            Transform training_center = game_manager.ortho_map.Find("Viewport/Content/Map/TrainingCenter");
            Transform city_hq = game_manager.ortho_map.Find("Viewport/Content/Map/CityHQ");
            // Both buildings start looking unlocked, with Lock hidden and UIEffect disabled; a
            // locked feature is expected to show Lock and enable the effect.
            foreach (Transform building in new Transform[] { training_center, city_hq })
            {
                Scenes.node(building, "Lock").gameObject.SetActive(false);
                Scenes.node(building, "Image");
                Scenes.node(building, "Image2");
                building.gameObject.AddComponent<UIEffect>().enabled = false;
            }
            Transform training_center_lock = training_center.Find("Lock");
            UIEffect effect = training_center.GetComponent<UIEffect>();
            Scenes.node(game_manager.popup_canvas, "TrainingCenter").gameObject.SetActive(false);
            Transform popup = Scenes.node(game_manager.popup_canvas, "LockedPopup");
            LockedPopupController locked_popup = popup.gameObject.AddComponent<LockedPopupController>();
            // All four position fields point at the popup itself, so none of the controller's
            // position references is null.
            locked_popup.startPosition = locked_popup.originalPosition = locked_popup.startPositionOK = locked_popup.originalPositionOK = popup;
            foreach (string text in new string[] { "Image/Header/Text", "Image/Body/Description" })
            {
                Scenes.add<Text>(popup, text).gameObject.AddComponent<CanvasGroup>();
            }
            Scenes.add<Button>(popup, "OKButton");
            // The popup stays hidden until a locked building is tapped.
            popup.gameObject.SetActive(false);

            // Lock showing and the effect enabled confirm that the features reply was applied on
            // arrival.
            Assert.True(Host.RunUntil(() => training_center_lock.gameObject.activeSelf, 60 * 10));
            Assert.True(effect.enabled);
            // A trip to PlayerPage and back through HUDTop/Home must keep the lock, so tapping the
            // training centre afterwards shows the popup with the title upper-cased and LOCKED
            // appended.
            game_manager.gotoPlayerPage(null);
            game_manager.page_layout.Find("HUDTop/Home").GetComponent<Button>().onClick.Invoke();
            training_center.GetComponent<Button>().onClick.Invoke();

            Assert.Equal("TRAINING LOCKED", popup.Find("Image/Header/Text").GetComponent<Text>().text);

            // Home brings another set: the training centre opens now, City HQ locks.
            server.replies["users/features"] = "{\"unlocked_features\":[{\"type\":\"training_center\",\"unlocked\":true},"
                + "{\"type\":\"city\",\"title\":\"City HQ\",\"description\":\"Run your city\",\"unlocked\":false}]}";
            // BottomMenu/Home fetches features again, this time with the new reply; the wait needs
            // City HQ's lock shown and the training centre's lock hidden at the same time.
            game_manager.page_layout.Find("BottomMenu/Home").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => city_hq.Find("Lock").gameObject.activeSelf && !training_center_lock.gameObject.activeSelf, 60 * 10));
            // The unlocked training centre opens its TrainingCenter popup, while City HQ now
            // brings up the locked popup with its own title.
            training_center.GetComponent<Button>().onClick.Invoke();
            city_hq.GetComponent<Button>().onClick.Invoke();

            Assert.True(game_manager.popup_canvas.Find("TrainingCenter").gameObject.activeSelf);
            Assert.Equal("CITY HQ LOCKED", popup.Find("Image/Header/Text").GetComponent<Text>().text);

            // Home with the dashboard failing shows the toast and takes the loader down.
            server.replies.TryRemove("users/dashboardData", out _);
            // With the dashboard reply removed the request fails; the test waits for the toast,
            // then checks that the loader is hidden rather than left up.
            game_manager.page_layout.Find("BottomMenu/Home").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => game_manager.toast_panel.gameObject.activeSelf, 60 * 10));

            Assert.False(game_manager.loader.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TwoChestsOpenOneAfterTheOther()
    {
        Host.Reset();
        // With the network unreachable and the offline token, MainScene comes up without any
        // server, and the chest flow needs no replies.
        Application.internetReachability = NetworkReachability.NotReachable;
        GameManager game_manager = mainScene("offline");
        Transform scene = game_manager.transform;
        // The chest template and the parts of MainScene it hides while a chest opens.
        Transform chest = Scenes.node(scene, "ChestAnimation");
        // The template stays inactive, so FindObjectOfType, which skips inactive objects, finds
        // only the active chest that startChestAnim shows.
        chest.gameObject.SetActive(false);
        chest.gameObject.AddComponent<AudioSource>();
        chest.gameObject.AddComponent<ChestAnimationController>();
        Scenes.add<Animator>(chest, "Sci_Fi_01");
        Scenes.add<Button>(chest, "Canvas/Button");
        Scenes.add<Text>(chest, "Canvas/CardPanel/FinanceCard1/Points/Text");
        foreach (string part in new string[] { "Canvas/Button/Text", "ChestEffect", "ChestEffect2", "P_Plasma_01_Epic", "Effect1" })
        {
            Scenes.node(chest, part);
        }
        game_manager.chest_animation = chest;
        game_manager.chest_anim_bg = Scenes.node(scene, "ChestAnimBg");
        game_manager.god_rays = Scenes.node(scene, "Lights/GodRays");
        Scenes.node(scene, "Lights/LightBeamL");
        Scenes.node(scene, "Lights/LightBeamR");
        Scenes.node(scene, "BoxAimBg");
        Scenes.add<Image>(game_manager.ortho_map, "Viewport/Content/Map");
        Scenes.node(game_manager.ortho_map, "Viewport/Content/Map/Stadium/Construction2/Canvas");
        Scenes.node(game_manager.ortho_map, "Viewport/Content/Map/Stadium/Construction3/Canvas");
        // Two frames let the scene's components start before a chest is triggered.
        Host.RunFrames(2);
        // The reward is a single soft currency of 5000, which the finance card is expected to show
        // as "5k"; every other reward list is empty.
        RewardData reward = RewardData.createFromJSON("{\"training_cards\":[],\"player_traits\":[],\"scout_cards\":[],"
            + "\"hard_currencies\":[],\"soft_currencies\":[{\"amount\":5000}]}");

        // The loop runs twice, so the second chest must open from the same template after the
        // first one was closed and destroyed.
        for (int i = 0; i < 2; i++)
        {
            game_manager.startChestAnim(reward, false, "dashboard", 0);
            ChestAnimationController opened = Object.FindObjectOfType<ChestAnimationController>();
            // The animation gets 60 * 5 frames to run before the card panel is checked.
            Host.RunFrames(60 * 5);
            Assert.Equal("5k", opened.transform.Find("Canvas/CardPanel/FinanceCard1/Points/Text").GetComponent<Text>().text);
            Assert.True(opened.transform.Find("Canvas/CardPanel/FinanceCard1").gameObject.activeSelf);

            opened.transform.Find("Canvas/Button").GetComponent<Button>().onClick.Invoke();
            Host.RunFrames(1);

            // A destroyed UnityEngine.Object converts to false, so this checks that the button tap
            // removed the opened chest, after which UICanvas must be visible again.
            Assert.False(opened);
            Assert.True(scene.Find("UICanvas").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheProfileGetsItsBundleWhicheverOfItsControllersComesFirst()
    {
        Host.Reset();
        GameManager game_manager = mainScene("offline");
        // The page is inactive with its controller, TweenController and Animator attached, and its
        // references are set by hand before the scene's first frames run.
        Transform page = Scenes.node(game_manager.main_container, "PlayerProfilePage");
        page.gameObject.SetActive(false);
        page.gameObject.AddComponent<TweenController>();
        page.gameObject.AddComponent<Animator>();
        PlayerProfilePageController profile = page.gameObject.AddComponent<PlayerProfilePageController>();
        Scenes.add<CanvasGroup>(page, "Scroll View");
        // node creates the whole path, so .parent gives PlayerRow and .parent.parent gives
        // BottomPanel, each with its children already in place.
        profile.player_row = Scenes.node(page, "PlayerRow/Players").parent;
        profile.bottom_panel = Scenes.node(page, "BottomPanel/Right/StatsNew").parent.parent;
        profile.training_slider_panel = Scenes.node(page, "TrainingSlider");
        profile.training_expand_panel = Scenes.node(page, "TrainingExpand");
        Scenes.node(profile.player_row, "AnimCommon");
        Host.RunFrames(2);
        Bundle bundle = new Bundle();
        bundle.setString("player_id", "p7");

        // No frames run between this call and the check, so player_id must reach the controller
        // during gotoPlayerProfilePage itself.
        game_manager.gotoPlayerProfilePage(bundle);

        Assert.Equal("p7", profile.player_id);
    }
}
