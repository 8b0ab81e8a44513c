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
        // Walks the path one segment at a time from parent, reusing objects that exist and making
        // the rest. For example, node(canvas, "Box/Header/Text") finds or makes Box, then Header
        // under it, then Text, and returns Text. Calling it twice with the same path returns the
        // same object.
        Transform current = parent;
        foreach (string part in path.Split('/'))
        {
            // Find with a single name looks only at direct children, which is why the path is
            // split and walked step by step.
            Transform child = current.Find(part);
            if (child == null)
            {
                child = new GameObject(part).transform;
                // Passing false keeps the new child's local position, rotation and scale as
                // created, rather than adjusting them to hold a world pose.
                child.SetParent(current, false);
            }
            current = child;
        }
        return current;
    }

    public static T add<T>(Transform parent, string path) where T : Component
    {
        // Because node reuses existing objects, calling this on a path that already has components
        // adds one more to the same object. Examples are Timer/Text, which carries both Text and
        // CountDownTimer, and ClickPanel, which carries both Button and Image.
        return node(parent, path).gameObject.AddComponent<T>();
    }

    static Transform panel(Transform parent, string name)
    {
        // The child paths match what Program reads from these panels: Box/Header/Text, Box/Message
        // and Box/Button.
        Transform box = node(parent, name);
        add<Text>(box, "Box/Header/Text");
        add<Text>(box, "Box/Message");
        add<Button>(box, "Box/Button");
        // The panel starts hidden. Program tells which gate the server chose by whether this
        // object has been activated.
        box.gameObject.SetActive(false);
        return box;
    }

    /// <summary>
    /// The splash scene: OnBoardingController with the objects its fields name, and CatalougeHelper.
    /// </summary>
    public static OnBoardingController buildSplash()
    {
        // The helper objects are made first, so their components already exist when the onboarding
        // controller wakes at the end of this method.
        new GameObject("CatalougeHelper").AddComponent<CatalougeHelper>();
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        Transform canvas = new GameObject("Canvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        Transform login = node(canvas, "LoginPanel");
        // The login panel, toasts and loader start hidden, and only the splash screen is visible.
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
        // The root is built inactive so the controller's Awake and OnEnable wait for
        // SetActive(true) below. By then every field is assigned.
        root.SetActive(false);
        OnBoardingController on_boarding = root.AddComponent<OnBoardingController>();
        on_boarding.canvas = canvas;
        on_boarding.login_transform = login;
        on_boarding.splash_screen = splash;
        on_boarding.network_error_toast = network_error;
        on_boarding.toast_panel = toast;
        on_boarding.loader_instance = loader;
        // The dropdown window is a bare object with no components.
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
        // The same pattern as the splash: inactive until every field of GameManager is set, then
        // activated once at the end.
        root.SetActive(false);
        Transform scene = root.transform;

        // The bottom bar layout that GameManager copies under UICanvas, with its buttons and top panel.
        Transform page_layout_prefab = new GameObject("PageLayout").transform;
        // The prefab is a separate root, not under the scene, because GameManager copies it under
        // UICanvas.
        PageLayoutController page_layout_controller = page_layout_prefab.gameObject.AddComponent<PageLayoutController>();
        // Each of the six buttons goes into both UpObjs and DownObjs, in this order, so the two
        // lists always hold the same transforms.
        foreach (string button in new string[] { "TopPanel/Settings", "BottomPanel/Social", "BottomPanel/Home", "BottomPanel/League", "BottomPanel/Players", "BottomPanel/Store" })
        {
            Transform button_object = add<Button>(page_layout_prefab, "MainContainerWithTopMenu/" + button).transform;
            page_layout_controller.UpObjs.Add(button_object);
            page_layout_controller.DownObjs.Add(button_object);
        }
        foreach (string text in new string[] { "CoinsImg/Text", "MRP_icon/Text", "MoneyImg/Text" })
        {
            // The top panel's three counters get Text components on the prefab's own top panel,
            // next to the Settings button.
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
        // BottomMenu is made before the layout controller is added, and the chat button is then
        // nested under it.
        node(page_layout, "BottomMenu");
        OrthoLayoutController ortho_layout = page_layout.gameObject.AddComponent<OrthoLayoutController>();
        ortho_layout.chat_button = node(page_layout, "BottomMenu/Chat");

        Transform ortho_map = node(scene, "MapCanvas/OrthoScroll");
        ortho_map.gameObject.AddComponent<AudioSource>();
        ortho_map.gameObject.AddComponent<ScrollRect>();
        // The map controller shares its object with an AudioSource and a ScrollRect. Its content
        // field points at the scroll's Viewport/Content, under which the map and buildings are
        // made.
        OrthoMapController ortho_map_controller = ortho_map.gameObject.AddComponent<OrthoMapController>();
        Transform content = node(ortho_map, "Viewport/Content");
        ortho_map_controller.content = content;
        add<Button>(content, "Map");
        // Seven buildings, each with a Button, are made under Map, which has its own Button.
        foreach (string building in new string[] { "Scout", "Stadium", "CityHQ", "TrainingCenter", "WorldTour", "Alliance", "Tournament" })
        {
            add<Button>(content, "Map/" + building);
        }
        // Find returns the building made in the loop above, so the parts are attached to that same
        // object.
        Transform training_center = content.Find("Map/TrainingCenter");
        foreach (string part in new string[] { "Bar", "PlayerImage", "Timer", "TimerBg", "CollectPlayer" })
        {
            node(training_center, part);
        }
        Transform stadium = content.Find("Map/Stadium");
        // Only the stadium gets an Image and a UIEffect, along with its construction, lock and
        // build parts.
        stadium.gameObject.AddComponent<Image>();
        stadium.gameObject.AddComponent<UIEffect>();
        foreach (string part in new string[] { "Construction1", "Construction2", "Construction3", "Greenary", "Greenary2", "Lock", "Image", "Build" })
        {
            node(stadium, part);
        }
        add<Text>(stadium, "Timer/Text");
        // Text and CountDownTimer share this one object, because add reuses the node that the line
        // before created.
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
        // The list has two entries, so indexes 0 and 1 are in range, and both entries are null.
        tutorial.character_type_list = new List<Sprite> { null, null };
        // The tutorial overlay is hidden until the game shows it.
        tutorial_canvas.gameObject.SetActive(false);

        GameManager game_manager = root.AddComponent<GameManager>();
        // ExecuteOnMainThread and NativeShare sit on the GameManager object and wake with it when
        // the root is activated.
        root.AddComponent<ExecuteOnMainThread>();
        root.AddComponent<NativeShare>();
        game_manager.parent_panel = node(scene, "UICanvas");
        game_manager.page_layout_prefab = page_layout_prefab;
        game_manager.page_layout = page_layout;
        game_manager.main_container = node(scene, "UICanvas/MainContainer");
        game_manager.popup_canvas = node(scene, "PopupCanvas");
        game_manager.toast_panel = node(scene, "PopupCanvas/ToastPanel");
        add<Text>(game_manager.toast_panel, "Toast/Text");
        // The toast panel is hidden after its text is made, so the text exists while the panel
        // stays hidden.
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

    /// <summary>
    /// Each path under parent with a T on its object (made with its missing parents).
    /// </summary>
    static void adds<T>(Transform parent, params string[] paths) where T : Component
    {
        // Each path gets its own new T. A path that already exists keeps its object and gains one
        // more component.
        foreach (string path in paths)
        {
            add<T>(parent, path);
        }
    }

    static void nodes(Transform parent, params string[] paths)
    {
        foreach (string path in paths)
        {
            node(parent, path);
        }
    }

    static Transform hidden(Transform part)
    {
        // Returns the same transform so a call can wrap node(...) inline and still hand the object
        // on.
        part.gameObject.SetActive(false);
        return part;
    }

    /// <summary>
    /// MatchScene: the match client; the play area (PlayAreaController, shown by MatchUIController);
    /// the canvas with the match panel (MatchUIController, inactive until the match is loaded),
    /// the toss and simulation page, the next player panel, the victory popup, the battle card,
    /// the tactics panel and the match summary; the in-game animations, the tutorial overlay and
    /// the scorecard popup prefab.
    /// </summary>
    public static MatchClient buildMatchScene()
    {
        // This one camera is given to both the play area controller and the match UI.
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        MatchClient match_client = new GameObject("MatchClient").AddComponent<MatchClient>();

        // The play area: every child of Players/Batsman and of the fielders is a sprite, as
        // MatchUIController.hideOrShowPlayArea fades them all.
        GameObject play_area_object = new GameObject("PlayArea");
        // The play area is built and left inactive. This method never activates it.
        play_area_object.SetActive(false);
        Transform play_area = play_area_object.transform;
        play_area_object.AddComponent<AudioSource>();
        adds<SpriteRenderer>(play_area, "BG", "GameObject", "Ball", "Bowler",
            "Players/Batsman/OnStrikeBatsman", "Players/Batsman/OffStrikeBatsman", "Players/Batsman/OnStrikeBatsmanPlayingShot",
            "Players/Batsman/OffStrikeBatsmanAnim", "Players/Batsman/Run1OnStrike", "Players/Batsman/Run1OffStrike",
            "Players/Batsman/Running2", "Players/Batsman/Running3", "Players/Batsman/OnStrikeBatsmanAnimation");
        adds<Animator>(play_area, "Bowler", "Players/Batsman/OnStrikeBatsmanPlayingShot");
        adds<AudioSource>(play_area, "BG", "Pitch");
        adds<ParticleSystem>(play_area, "Ball/Particle", "Ball/Particle6");
        add<TrailRenderer>(play_area, "Ball/Trail");
        // The ten fielders are Player1 to Player10.
        for (int i = 1; i <= 10; i++)
        {
            add<SpriteRenderer>(play_area, "Players/Fielding/Neutral/Player" + i);
        }
        // Both the four-run sectors and the six-run sectors are numbered 1 to 6.
        for (int i = 1; i <= 6; i++)
        {
            nodes(play_area, "FourSector/Sector" + i, "SixSector/Sector" + i);
        }
        nodes(play_area, "Pitch/PointSeam1", "Pitch/PointLSpin1", "Boundary", "LightningBoltAnimation",
            "LightningBoltAnimationBatsman", "BatsmanFootAnimation", "BatsmanCardAnimation");
        hidden(node(play_area, "Wicket/Out"));
        nodes(play_area, "Players/Batsman/OnStrikeBatsman/Fire", "Players/Batsman/OnStrikeBatsmanAnimation/Fire");
        // The controller is added while its object is inactive, and its fields are assigned near
        // the end of this method.
        PlayAreaController play_area_controller = play_area_object.AddComponent<PlayAreaController>();

        Transform canvas = new GameObject("Canvas").transform;
        canvas.gameObject.AddComponent<Canvas>();
        add<Image>(canvas, "StadiumBG");
        Transform scene_switcher = node(canvas, "SceneSwitcher");
        scene_switcher.gameObject.AddComponent<Animator>();
        add<Text>(scene_switcher, "SplashScreen/Image/Text");

        // The toss page, then the simulation of the first innings and its Continue.
        Transform toss_panel = node(canvas, "TossPanel");
        toss_panel.gameObject.AddComponent<CanvasGroup>();
        adds<Image>(toss_panel, "Team1Logo", "Team2Logo", "Result", "Choice/Heads", "Choice/Tails");
        adds<Text>(toss_panel, "Team1Logo/TeamName/Text", "Team2Logo/TeamName/Text", "Choice/Header/Text", "Choice/Header/Decision",
            "SimulationPage/TossResult/Text");
        adds<Button>(toss_panel, "Choice/Heads", "Choice/Tails", "Choice/Heads/Bat", "Choice/Heads/Bowl", "Choice/Tails/Bat",
            "Choice/Tails/Bowl", "SimulationPage/Simulate", "SimulationPage/FirstInnings/Continue");
        adds<CanvasGroup>(toss_panel, "Choice", "Choice/Header/Text");
        // Choice is made fully transparent here and is also made inactive in the loop below, so
        // both its alpha and its active state start off.
        toss_panel.Find("Choice").GetComponent<CanvasGroup>().alpha = 0f;
        add<Animator>(toss_panel, "Opponent");
        nodes(toss_panel, "Team1LogoStartPosition", "Team2LogoStartPosition", "Team1LogoFinalPosition", "Team2LogoFinalPosition",
            "SimulationPage/TossResultStartPosition", "SimulationPage/TossResultEndPosition", "SimulationPage/SimulationAnimation",
            "SimulationPage/SimulationPower", "SimulationPage/Teams/VS", "SimulationPage/Teams/Team1StartPosition",
            "SimulationPage/Teams/Team2StartPosition", "SimulationPage/Teams/Team1OriginalPosition", "SimulationPage/Teams/Team2OriginalPosition");
        foreach (string team in new string[] { "Team1", "Team2" })
        {
            Transform simulation_team = node(toss_panel, "SimulationPage/Teams/" + team);
            add<Image>(simulation_team, "LogoBackground/Logo");
            adds<Text>(simulation_team, "Name", "TeamPower/Power", "TeamPower/PowerNumber", "ToChase", "Overs");
            adds<CanvasGroup>(simulation_team, "ToChase", "Overs");
            nodes(simulation_team, "TeamPower/Bat", "TeamPower/Bowl");
        }
        // These parts of the toss page start inactive. Parents such as Choice and
        // SimulationPage/FirstInnings are hidden along with some of their children.
        foreach (string hidden_part in new string[] { "Choice", "Opponent", "Result", "Choice/Heads/Bat", "Choice/Heads/Bowl",
            "Choice/Tails/Bat", "Choice/Tails/Bowl", "SimulationPage/Loader", "SimulationPage/Simulate", "SimulationPage/FirstInnings",
            "SimulationPage/FirstInnings/Continue" })
        {
            hidden(node(toss_panel, hidden_part));
        }

        // The match panel: the header, the over's balls, the commentary and the players' cards.
        Transform match_panel = hidden(node(canvas, "MatchPanel"));
        match_panel.gameObject.AddComponent<AudioSource>();
        add<Button>(match_panel, "Tactics");
        hidden(node(match_panel, "2xAnimation"));
        Transform warning = hidden(node(match_panel, "WarningMessage"));
        warning.gameObject.AddComponent<Animator>();
        add<Text>(warning, "Text");
        foreach (string team in new string[] { "Team1", "Team2" })
        {
            add<Image>(match_panel, "TeamDetails/" + team + "/Logo");
            adds<Text>(match_panel, "TeamDetails/" + team + "/TeamName", "TeamDetails/" + team + "/Score", "TeamDetails/" + team + "/Overs");
        }
        adds<Text>(match_panel, "Scores/Target", "Scores/Commentary/Text");
        add<CanvasGroup>(match_panel, "Scores/Commentary");
        Transform overs = node(match_panel, "Scores/Over");
        // The over row has Ball1 to Ball6. Each ball has a Text, a 2xText and a Fill image.
        for (int i = 1; i <= 6; i++)
        {
            adds<Text>(overs, "Ball" + i + "/Text", "Ball" + i + "/2xText");
            add<Image>(overs, "Ball" + i + "/Fill");
        }
        add<Text>(overs, "2xTextOriginal");
        node(overs, "2xTextOriginalPosition");
        Transform players_panel = node(match_panel, "Players");
        foreach (string card_path in new string[] { "Home/Batsman1", "Home/Batsman2", "Home/Bowler", "Opponent/Batsman1", "Opponent/Batsman2", "Opponent/Bowler" })
        {
            Transform card = node(players_panel, card_path);
            card.gameObject.AddComponent<CanvasGroup>();
            adds<Text>(card, "Name", "Style", "Ability", "Score", "Text");
            add<CanvasGroup>(card, "Text");
            add<Button>(card, "Player");
            add<Image>(card, "Player/Mask/Image/PlayerImage");
            nodes(card, "Player/PlayerImageLocal", "Glow", "StealAnimation", "PlayerBlastAnimation", "BatsmanCardAnimation", "TextStartPosition",
                "TextFinalPosition", "TextSecondPosition", "TextOriginalPosition");
            for (int star = 1; star <= 5; star++)
            {
                node(card, "Player/PlayerImageStar" + star);
            }
            // card.name is the last segment of the path, so both "Home/Bowler" and
            // "Opponent/Bowler" get the six bowler passives, and the four batsman cards get three.
            // Each passive gets an active node and a node with "Inactive" appended to its name.
            string[] passives = card.name == "Bowler"
                ? new string[] { "Defender", "Gladiator", "Confidence", "OpeningOvers", "Blitz", "EndingOvers" }
                : new string[] { "Opener", "TopOvers", "Chaser" };
            foreach (string passive in passives)
            {
                nodes(card, "Passives/Active/" + passive, "Passives/Active/" + passive + "Inactive");
            }
            // The user's side: the aggression slider and the special ability's meter and trigger.
            add<Slider>(card, "Slider");
            add<Image>(card, "Slider/Fill Area/Fill");
            Transform ability = node(card, "SpecialAbility");
            adds<Image>(ability, "Image", "Levels/Level1/LevelFill", "Levels/Level2/LevelFill");
            // The trigger takes no tap until its ability is armed.
            add<Image>(ability, "TriggerAbility").raycastTarget = false;
            adds<Button>(ability, "TriggerAbility", "Levels/Tooltip");
            // The tooltip object carries both a Button and a TooltipController.
            ability.Find("Levels/Tooltip").gameObject.AddComponent<TooltipController>();
            nodes(ability, "4Btn (1)", "StealAnimation", "BowlerCardAnimation", "TriggerAbility/AnimationRed", "TriggerAbility/AnimationYellow",
                "TriggerAbility/4BtnAnimation", "TriggerAbility/6BtnAnimation", "TriggerAbility/2xRunsAnimation", "TriggerAbility/SledgeAnimation",
                "TriggerAbility/WicketBtnAnimation", "TriggerAbility/WicketBtn", "TriggerAbility/Disabled", "TriggerAbility/FireTrail",
                "TriggerAbility/FireTrailOriginalPosition");
            adds<UIEffect>(ability, "TriggerAbility/4Btn", "TriggerAbility/6Btn", "TriggerAbility/2xRuns", "TriggerAbility/Sledge");
        }
        hidden(node(match_panel, "Cards"));

        // The next batsman (or bowler) to pick, on its background.
        Transform next_player_panel = hidden(node(canvas, "NextPlayerPanel"));
        hidden(node(canvas, "BackgroundNextPlayer"));
        add<Text>(next_player_panel, "Header/Text");
        nodes(next_player_panel, "Header/LeftBat", "Header/RightBat", "Header/LeftBall", "Header/RightBall");
        // There are nine hidden batsman cards, Batsman1 to Batsman9, each with a Button and a
        // BatsmanCardController.
        for (int i = 1; i <= 9; i++)
        {
            Transform card = hidden(node(next_player_panel, "Batsmen/Batsman" + i));
            card.gameObject.AddComponent<Button>();
            card.gameObject.AddComponent<BatsmanCardController>();
            adds<Text>(card, "Details/Name", "Details/Ability");
            adds<Image>(card, "PlayerMask/PlayerImage", "Rarity/Image");
            nodes(card, "Details/Type", "Rarity/ImageGreyScale", "YetToBat");
        }

        // The victory popup grows from nothing; its Continue fades in.
        Transform victory_loss_panel = node(canvas, "VictoryLossPanel");
        // A zero scale makes the popup take up no space until something scales it up. It stays
        // active.
        victory_loss_panel.localScale = new Vector3(0, 0, 0);
        adds<Text>(victory_loss_panel, "Text", "Result");
        add<Button>(victory_loss_panel, "Button");
        // The Button object gets a CanvasGroup at alpha 0, so Continue starts invisible.
        add<CanvasGroup>(victory_loss_panel, "Button").alpha = 0f;
        node(victory_loss_panel, "Rewards");

        Transform battle_card = hidden(node(canvas, "BattleCard"));
        // The battle card and tactics controllers are added to hidden objects and are wired to the
        // match client and panel at the end.
        BattleCardController battle_card_controller = battle_card.gameObject.AddComponent<BattleCardController>();
        Transform tactics_panel = hidden(node(canvas, "TacticsPanel"));
        TacticsPageController tactics = tactics_panel.gameObject.AddComponent<TacticsPageController>();

        // The match summary, opened after the victory popup: the result, both innings' top
        // batsmen and bowlers, the XP, the full scorecard and Continue.
        Transform match_summary = hidden(node(canvas, "MatchSummary"));
        adds<Text>(match_summary, "MainPanel/Heading", "MainPanel/KitPanel/XP/Text", "MainPanel/KitPanel/XP/AnimationXP/Text");
        adds<Button>(match_summary, "MainPanel/Continue", "MainPanel/FullScorecard", "MainPanel/KitPanel/Kit");
        foreach (string innings in new string[] { "MainPanel/FirstInnings", "MainPanel/SecondInnings" })
        {
            Transform summary_innings = node(match_summary, innings);
            adds<Image>(summary_innings, "InningHeader", "LogoPH", "LogoPH/Logo", "Bg/Logo");
            adds<Text>(summary_innings, "InningHeader/TeamName", "InningHeader/Score", "InningHeader/Overs", "Shine/Text",
                "Batsman1/Name", "Batsman1/Score", "Batsman2/Name", "Batsman2/Score", "Bowler1/Name", "Bowler1/Score", "Bowler2/Name", "Bowler2/Score");
        }
        // The summary controller is added after its texts and buttons exist. Its other fields are
        // assigned at the end of this method.
        MatchSummaryController match_summary_controller = match_summary.gameObject.AddComponent<MatchSummaryController>();

        Transform star_particles = hidden(node(canvas, "StarParticles"));
        Transform firework_particles = hidden(node(canvas, "FireworkParticles"));
        Transform loss_particles = hidden(node(canvas, "LossParticles"));

        // The in-game animations canvas is a separate, active root, and its Milestone and
        // Partnership children start hidden.
        Transform ingame_animations = new GameObject("IngameAnimationsCanvas").transform;
        foreach (string animation in new string[] { "Milestone", "Partnership" })
        {
            Transform in_game = hidden(node(ingame_animations, animation));
            in_game.gameObject.AddComponent<CanvasGroup>();
            add<Text>(in_game, "Text");
        }

        // The tutorial overlay: its dialogue, its hand pointer (with the untouched copy it restores
        // the arrow from) and the panels that the first tutorial match's fourth step lets taps through.
        Transform tutorial_canvas = new GameObject("TutorialCanvas").transform;
        // The match tutorial canvas is inactive from the start, and its children are added
        // afterwards.
        tutorial_canvas.gameObject.SetActive(false);
        add<Button>(tutorial_canvas, "ClickPanel");
        adds<Image>(tutorial_canvas, "ClickPanel", "HighLightPanel", "CharacterTutorial", "CharacterTutorial/CharacterMask/Character",
            "CharacterTutorial/CharacterMask2/Character");
        add<Button>(tutorial_canvas, "CharacterTutorial");
        adds<Text>(tutorial_canvas, "CharacterTutorial/CharacterName/Text", "CharacterTutorial/CharacterName2/Text", "CharacterTutorial/TextBox/Text",
            "CharacterTutorial/TextBox2/Text");
        nodes(tutorial_canvas, "CharacterTutorial/CharacterMask/PlayerPosition", "CharacterTutorial/CharacterMask/OriginalPos",
            "HandPointer/BackupArrowPanel/Arrow", "HandPointer/TrainingArrow");
        add<Animator>(tutorial_canvas, "HandPointer/ArrowPanel/Arrow");
        // As in MainScene, two null sprites, so indexes 0 and 1 are in range.
        tutorial_canvas.gameObject.AddComponent<TutorialController>().character_type_list = new List<Sprite> { null, null };

        // The full scorecard's prefab: the two teams' lines, the batting and bowling rows, the
        // innings tabs and Close.
        GameObject scorecard_popup = new GameObject("ScorecardPopup");
        // The scorecard popup is an inactive root that is never parented. The summary controller
        // receives its transform as a prefab.
        scorecard_popup.SetActive(false);
        Transform scorecard_transform = scorecard_popup.transform;
        adds<Button>(scorecard_transform, "Close", "Header/FirstInn", "Header/SecondInn");
        adds<Image>(scorecard_transform, "Header/FirstInn", "Header/SecondInn");
        adds<Text>(scorecard_transform, "Header/FirstInn/Text", "Header/SecondInn/Text");
        Transform content = node(scorecard_transform, "Content");
        foreach (string details in new string[] { "TeamOneDetails", "TeamTwoDetails" })
        {
            adds<Text>(content, details + "/TeamName", details + "/Score", details + "/Overs");
        }
        foreach (string scores in new string[] { "TeamOneScores", "TeamTwoScores" })
        {
            adds<Image>(content, scores + "/Header", scores + "/Content", scores + "/Content/Stripes");
            // Each team has eleven player rows, all hidden at first. Each row has ten texts, a
            // NotOut image and five star images.
            for (int row = 1; row <= 11; row++)
            {
                Transform player_row = hidden(node(content, scores + "/Content/PlayerRow" + row));
                add<Image>(player_row, "NotOut");
                adds<Text>(player_row, "NameBox/Name", "Status", "Runs", "Balls", "4s", "6s", "SR", "Over", "Wicket", "Economy");
                for (int star = 1; star <= 5; star++)
                {
                    add<Image>(player_row, "NameBox/StarPanel/Star" + star);
                }
            }
        }
        scorecard_popup.AddComponent<MatchScorecardController>().content_panel = content;

        match_client.match_panel = match_panel;

        // Find returns objects made above. The start and end position objects, by contrast, are
        // created here by node because nothing made them earlier.
        play_area_controller.ball_instance = play_area.Find("Ball");
        play_area_controller.trail = play_area.Find("Ball/Trail");
        play_area_controller.bowler = play_area.Find("Bowler");
        play_area_controller.striker_batsman = play_area.Find("Players/Batsman/OnStrikeBatsman");
        play_area_controller.offstrike_batsman = play_area.Find("Players/Batsman/OffStrikeBatsman");
        play_area_controller.strike_end_position = node(play_area, "StrikeEndPosition");
        play_area_controller.offstrike_end_position = node(play_area, "OffStrikeEndPosition");
        play_area_controller.bowler_start_position = node(play_area, "BowlerStartPosition");
        play_area_controller.bowler_end_position = node(play_area, "BowlerEndPosition");
        play_area_controller.ball_start_position = node(play_area, "BallStartPosition");
        play_area_controller.ball_end_position = node(play_area, "BallEndPosition");
        play_area_controller.match_panel = match_panel;
        // The controllers hold the match client's transform, not the MatchClient component itself.
        play_area_controller.match_client = match_client.transform;
        play_area_controller.matchCamera = camera;

        // MatchUIController lives on the inactive match panel, so it wakes only when that panel is
        // shown, and all of its fields are set by then.
        MatchUIController match_ui = match_panel.gameObject.AddComponent<MatchUIController>();
        match_ui.cam = camera;
        match_ui.match_client = match_client.transform;
        match_ui.play_area = play_area;
        // The match UI gets the same trail transform as the play area controller, which is read
        // back from its field.
        match_ui.trail = play_area_controller.trail;
        match_ui.toss_panel = toss_panel;
        match_ui.team_details = match_panel.Find("TeamDetails");
        match_ui.players_panel = players_panel;
        match_ui.overs = overs;
        match_ui.cards_panel = match_panel.Find("Cards");
        match_ui.next_player_panel = next_player_panel;
        match_ui.victory_loss_panel = victory_loss_panel;
        match_ui.star_particles = star_particles;
        match_ui.firework_particles = firework_particles;
        match_ui.loss_particles = loss_particles;
        match_ui.scene_switcher = scene_switcher;
        match_ui.battle_card = battle_card;
        match_ui.tactics_panel = tactics_panel;
        match_ui.match_summary_popup = match_summary;
        match_ui.ingame_animations_canvas = ingame_animations;
        match_ui.tutorial_canvas = tutorial_canvas;

        battle_card_controller.match_client = match_client.transform;
        battle_card_controller.match_panel = match_panel;
        tactics.match_client = match_client.transform;
        tactics.match_panel = match_panel;

        match_summary_controller.scene_switcher = scene_switcher;
        match_summary_controller.match_client = match_client.transform;
        match_summary_controller.match_panel = match_panel;
        match_summary_controller.kit_panel_transform = match_summary.Find("MainPanel/KitPanel");
        match_summary_controller.scorecard_popup = scorecard_transform;
        // The summary controller starts from an empty MatchRewardsData.
        match_summary_controller.rewards = new MatchRewardsData();
        return match_client;
    }
}
