// The host's part of the scenes, which are not written: the objects the controllers' fields name,
// built the way the scene would hold them, and nothing more.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;

public static class Scenes
{
    /// <summary>
    /// The object at path under parent, made (with its missing parents) when absent.
    /// </summary>
    public static Transform node(Transform parent, string path)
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

    static Transform panel(Transform parent, string name)
    {
        Transform box = node(parent, name);
        add<Text>(box, "Box/Header/Text");
        add<Text>(box, "Box/Message");
        add<Button>(box, "Box/Button");
        box.gameObject.SetActive(false);
        return box;
    }

    /// <summary>
    /// The splash scene: OnBoardingController with the objects its fields name, and CatalougeHelper.
    /// </summary>
    public static OnBoardingController buildSplash()
    {
        new GameObject("CatalougeHelper").AddComponent<CatalougeHelper>();
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        Transform canvas = new GameObject("Canvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        Transform login = node(canvas, "LoginPanel");
        login.gameObject.SetActive(false);
        Transform splash = node(canvas, "SplashScreen");
        add<Image>(splash, "Bar/Fill");
        Transform network_error = node(canvas, "NetworkErrorToast");
        add<Button>(network_error, "Dialog/Button");
        network_error.gameObject.SetActive(false);
        Transform toast = node(canvas, "ToastPanel");
        add<Text>(toast, "Toast/Text");
        toast.gameObject.SetActive(false);
        Transform loader = node(canvas, "Loader");
        loader.gameObject.SetActive(false);

        GameObject root = new GameObject("OnBoarding");
        root.SetActive(false);
        OnBoardingController on_boarding = root.AddComponent<OnBoardingController>();
        on_boarding.canvas = canvas;
        on_boarding.login_transform = login;
        on_boarding.splash_screen = splash;
        on_boarding.network_error_toast = network_error;
        on_boarding.toast_panel = toast;
        on_boarding.loader_instance = loader;
        on_boarding.dropdown_window_prefeb = node(canvas, "DropdownWindow");
        on_boarding.server_mnt = panel(canvas, "ServerMaintenance");
        on_boarding.update_app = panel(canvas, "UpdateApp");
        root.SetActive(true);
        return on_boarding;
    }

    /// <summary>
    /// MainScene as far as GameManager's start and the replies' user data reach: the HUDs and the
    /// bottom bar layout, the dashboard map with its buildings, the tutorial overlay, the toast and
    /// the blockers.
    /// </summary>
    public static GameManager buildMainScene()
    {
        GameObject root = new GameObject("GameManager");
        root.SetActive(false);
        Transform scene = root.transform;

        // The bottom bar layout that GameManager copies under UICanvas, with its buttons and top panel.
        Transform page_layout_prefab = new GameObject("PageLayout").transform;
        PageLayoutController page_layout_controller = page_layout_prefab.gameObject.AddComponent<PageLayoutController>();
        foreach (string button in new string[] { "TopPanel/Settings", "BottomPanel/Social", "BottomPanel/Home", "BottomPanel/League", "BottomPanel/Players", "BottomPanel/Store" })
        {
            Transform button_object = add<Button>(page_layout_prefab, "MainContainerWithTopMenu/" + button).transform;
            page_layout_controller.UpObjs.Add(button_object);
            page_layout_controller.DownObjs.Add(button_object);
        }
        foreach (string text in new string[] { "CoinsImg/Text", "MRP_icon/Text", "MoneyImg/Text" })
        {
            add<Text>(page_layout_prefab, "MainContainerWithTopMenu/TopPanel/" + text);
        }

        // The dashboard's HUD (TopHUD) and the pages' HUD (HUDTop), where every reply's user data shows.
        Transform page_layout = node(scene, "UICanvas/PageLayout");
        add<Animator>(page_layout, "TopHUD");
        add<Animator>(page_layout, "HUDTop");
        foreach (string text in new string[] { "TopHUD/Profile/Name", "TopHUD/Profile/MRP/Name", "TopHUD/Profile/MRP/MRPHolder/Level",
            "TopHUD/Data/Hitcoins/Text", "TopHUD/Data/Energy/Text", "TopHUD/Data/Finance/Text",
            "HUDTop/Header/Text", "HUDTop/MRP/Name", "HUDTop/MRP/MRPHolder/Level", "HUDTop/Data/Hitcoins/Text", "HUDTop/Data/Energy/Text" })
        {
            add<Text>(page_layout, text);
        }
        foreach (string image in new string[] { "TopHUD/Profile/MRP/FillBar", "TopHUD/Profile/Image/ProfileImage", "HUDTop/MRP/FillBar" })
        {
            add<Image>(page_layout, image);
        }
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
        root.AddComponent<ExecuteOnMainThread>();
        root.AddComponent<NativeShare>();
        game_manager.parent_panel = node(scene, "UICanvas");
        game_manager.page_layout_prefab = page_layout_prefab;
        game_manager.page_layout = page_layout;
        game_manager.main_container = node(scene, "UICanvas/MainContainer");
        game_manager.popup_canvas = node(scene, "PopupCanvas");
        game_manager.toast_panel = node(scene, "PopupCanvas/ToastPanel");
        add<Text>(game_manager.toast_panel, "Toast/Text");
        game_manager.toast_panel.gameObject.SetActive(false);
        game_manager.tutorial_canvas = tutorial_canvas;
        game_manager.ortho_map = ortho_map;
        game_manager.loader = node(scene, "UICanvas/Loader");
        game_manager.app_blocker = node(scene, "UICanvas/AppBlocker");
        game_manager.map_blocker = node(scene, "MapCanvas/MapBlocker");
        game_manager.hud_blocker = node(scene, "UICanvas/HUDBlocker");
        root.SetActive(true);
        return game_manager;
    }
}
