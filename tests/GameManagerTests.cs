using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class GameManagerTests
{
    /// <summary>
    /// The object at path under parent, made (with its missing parents) when absent.
    /// </summary>
    static Transform node(Transform parent, string path)
    {
        Transform current = parent;
        foreach (string part in path.Split('/'))
        {
            Transform child = current.Find(part);
            if (child == null)
            {
                child = new GameObject(part).transform;
                child.SetParent(current, false);
            }
            current = child;
        }
        return current;
    }

    static T add<T>(Transform parent, string path) where T : Component
    {
        return node(parent, path).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// MainScene as far as GameManager's start on the offline token reaches: the HUD layout, the
    /// dashboard map with its buildings, the tutorial overlay and the blockers.
    /// </summary>
    static GameManager buildMainScene()
    {
        GameObject root = new GameObject("GameManager");
        Transform scene = root.transform;

        Transform page_layout_prefab = new GameObject("PageLayout").transform;

        Transform page_layout = node(scene, "UICanvas/PageLayout");
        add<Animator>(page_layout, "TopHUD");
        add<Animator>(page_layout, "HUDTop");
        node(page_layout, "BottomMenu");
        OrthoLayoutController ortho_layout = page_layout.gameObject.AddComponent<OrthoLayoutController>();
        ortho_layout.chat_button = node(page_layout, "BottomMenu/Chat");

        Transform ortho_map = node(scene, "MapCanvas/OrthoScroll");
        ortho_map.gameObject.AddComponent<AudioSource>();
        ortho_map.gameObject.AddComponent<ScrollRect>();
        OrthoMapController ortho_map_controller = ortho_map.gameObject.AddComponent<OrthoMapController>();
        Transform content = node(ortho_map, "Viewport/Content");
        ortho_map_controller.content = content;
        add<Button>(content, "Map");
        foreach (string building in new string[] { "Scout", "Stadium", "CityHQ", "TrainingCenter", "WorldTour", "Alliance", "Tournament" })
        {
            add<Button>(content, "Map/" + building);
        }
        Transform training_center = content.Find("Map/TrainingCenter");
        foreach (string part in new string[] { "Bar", "PlayerImage", "Timer", "TimerBg", "CollectPlayer" })
        {
            node(training_center, part);
        }
        Transform stadium = content.Find("Map/Stadium");
        stadium.gameObject.AddComponent<Image>();
        stadium.gameObject.AddComponent<UIEffect>();
        foreach (string part in new string[] { "Construction1", "Construction2", "Construction3", "Greenary", "Greenary2", "Lock", "Image", "Build" })
        {
            node(stadium, part);
        }
        add<Text>(stadium, "Timer/Text");
        add<CountDownTimer>(stadium, "Timer/Text");

        Transform tutorial_canvas = node(scene, "TutorialCanvas");
        add<Button>(tutorial_canvas, "ClickPanel");
        add<Image>(tutorial_canvas, "HighLightPanel");
        add<Button>(tutorial_canvas, "CharacterTutorial");
        add<Text>(tutorial_canvas, "CharacterTutorial/CharacterName/Text");
        node(tutorial_canvas, "CharacterTutorial/CharacterName2");
        node(tutorial_canvas, "CharacterTutorial/CharacterMask2/Character");
        node(tutorial_canvas, "CharacterTutorial/TextBox2");
        add<Image>(tutorial_canvas, "CharacterTutorial/CharacterMask/Character");
        node(tutorial_canvas, "CharacterTutorial/CharacterMask/OriginalPos");
        add<Text>(tutorial_canvas, "CharacterTutorial/TextBox/Text");
        TutorialController tutorial = tutorial_canvas.gameObject.AddComponent<TutorialController>();
        tutorial.character_type_list = new List<Sprite> { null, null };
        tutorial_canvas.gameObject.SetActive(false);

        GameManager game_manager = root.AddComponent<GameManager>();
        game_manager.parent_panel = node(scene, "UICanvas");
        game_manager.page_layout_prefab = page_layout_prefab;
        game_manager.page_layout = page_layout;
        game_manager.main_container = node(scene, "UICanvas/MainContainer");
        game_manager.popup_canvas = node(scene, "PopupCanvas");
        game_manager.tutorial_canvas = tutorial_canvas;
        game_manager.ortho_map = ortho_map;
        game_manager.app_blocker = node(scene, "UICanvas/AppBlocker");
        game_manager.map_blocker = node(scene, "MapCanvas/MapBlocker");
        game_manager.hud_blocker = node(scene, "UICanvas/HUDBlocker");
        return game_manager;
    }

    [Fact]
    public void MainSceneStartsTheOfflineTokenAtTutorialDashboardStep1()
    {
        Host.Reset();
        // What the splash leaves on a first launch.
        PlayerPrefs.SetString("auth_token", "offline");
        Application.internetReachability = NetworkReachability.NotReachable;
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        GameManager game_manager = buildMainScene();

        Host.RunFrames(2);

        Assert.Same(game_manager, GameManager.instance);
        Assert.True(game_manager.is_offline_ftue);
        Assert.True(game_manager.is_on_dashboard);
        OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
        Assert.True(ortho_map.is_ftue);
        Assert.Equal(1, ortho_map.ftue_step);
        // Step 1 opens with Natasha's welcome, on the tutorial overlay.
        Assert.True(game_manager.tutorial_canvas.gameObject.activeSelf);
        Assert.StartsWith("Welcome to the World", game_manager.tutorial_canvas.Find("CharacterTutorial/TextBox/Text").GetComponent<Text>().text);
        Assert.NotNull(game_manager.parent_panel.Find("PageLayout(Clone)"));
    }

    [Fact]
    public void BackFromTutorialMatch1TheTutorialGoesOnAtDashboardStep3()
    {
        Host.Reset();
        PlayerPrefs.SetString("auth_token", "offline");
        Application.internetReachability = NetworkReachability.NotReachable;
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        GameManager game_manager = buildMainScene();
        Host.RunFrames(2);

        Bundle match_data = new Bundle();
        match_data.setBool("is_ftue", true);
        match_data.setInt("ftue_match_step", 1);
        game_manager.loadMatchScene(match_data);
        Host.RunFrames(1);
        Assert.Equal("MatchScene", SceneManager.GetActiveScene().name);
        Assert.False(game_manager.ortho_map.gameObject.activeInHierarchy);

        // What MatchUIController sends at the end of tutorial match 1.
        game_manager.loadMainScene("", "", true, 1);
        Host.RunFrames(1);

        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.True(game_manager.ortho_map.gameObject.activeInHierarchy);
        OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
        Assert.True(ortho_map.is_ftue);
        Assert.Equal(3, ortho_map.ftue_step);
    }

    [Fact]
    public void HexToColorReadsTheFormsItsCallersPass()
    {
        Host.Reset();
        GameManager game_manager = new GameObject("GameManager").AddComponent<GameManager>();

        Color white = game_manager.hexToColor("#FFFFFF");
        Assert.Equal(1f, white.r);
        Assert.Equal(1f, white.g);
        Assert.Equal(1f, white.b);
        Assert.Equal(1f, white.a);

        Color yellow = game_manager.hexToColor("F0D64A");
        Assert.Equal(240 / 255f, yellow.r, 5);
        Assert.Equal(214 / 255f, yellow.g, 5);
        Assert.Equal(74 / 255f, yellow.b, 5);
        Assert.Equal(1f, yellow.a);

        Color red = game_manager.hexToColor("#A30D21FF");
        Assert.Equal(163 / 255f, red.r, 5);
        Assert.Equal(13 / 255f, red.g, 5);
        Assert.Equal(33 / 255f, red.b, 5);
        Assert.Equal(1f, red.a);

        Assert.Equal(0x93 / 255f, game_manager.hexToColor("#00000093").a, 5);
    }
}
