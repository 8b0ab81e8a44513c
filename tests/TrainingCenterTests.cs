/*
 * Builds the training centre popup under the dashboard's popup canvas and plays one session
 * through it against a TestServer. The trainingCenter reply is swapped between openings.
 * trainingCenter first installs a fresh OnBoardingController as the shared instance. It then lays
 * out the idle panel, MainPanel, and the training panel, MainPanel3, with the same detail and card
 * nodes but different slot contents, and adds TrainingCenterController last. The test follows a
 * star from selection to a slot, the toast when another player is picked during training, and a
 * reply with fewer players that hides the extra row.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The training centre popup (TrainingCenterController) opened from its building on the map: a
/// star sent to a training slot, and the centre while he trains.
[Collection("engine")]
public class TrainingCenterTests
{
    /// <summary>
    /// A JSON fragment spliced into the trainingCenter replies. p1 comes first and is selected on
    /// opening; p2's strength, 91, is what Power shows once p2 is picked.
    /// </summary>
    const string PLAYERS = "\"players_data\":[{\"id\":\"p1\",\"name\":\"Virat Kohli\",\"type\":\"STAR\",\"classification\":\"BATSMAN\",\"batting_style\":\"RHB\",\"strength\":88},"
        + "{\"id\":\"p2\",\"name\":\"Jasprit Bumrah\",\"type\":\"STAR\",\"classification\":\"BOWLER\",\"bowling_style\":\"Fast\",\"strength\":91}]";

    /// <summary>
    /// The popup on the popup canvas: the idle panel (MainPanel) with the players, the selected
    /// player's details and three slots; the panel of a player in training (MainPanel3).
    /// </summary>
    static Transform trainingCenter(GameManager game_manager)
    {
        // The splash's OnBoardingController, kept across scenes, schedules the notifications.
        GameObject splash = new GameObject("OnBoarding");
        // The object is deactivated before the component is added, so Unity does not run the
        // component's Awake or Start while it is installed as the instance.
        splash.SetActive(false);
        OnBoardingController.instance = splash.AddComponent<OnBoardingController>();
        Transform popup = Scenes.node(game_manager.popup_canvas, "TrainingCenter");
        // Starts inactive, and the test waits for MainPanel to become active after the building is
        // clicked.
        popup.gameObject.SetActive(false);
        popup.gameObject.AddComponent<CanvasGroup>();
        Scenes.node(popup, "MainPanel2");
        foreach (string panel in new string[] { "MainPanel/", "MainPanel3/" })
        {
            Scenes.add<Button>(popup, panel + "Close");
            Scenes.add<Image>(popup, panel + "Mask/PlayerImage");
            foreach (string text in new string[] { "Name", "NickName", "Power", "Level", "Style" })
            {
                Scenes.add<Text>(popup, panel + "SelectedPlayer/Details/" + text);
            }
            Scenes.add<Image>(popup, panel + "SelectedPlayer/Details/Type");
            Scenes.node(popup, panel + "SelectedPlayer/Details/StarPanel");
            // Only Card1 is built here, yet the test later clicks Content's child at index 1, the
            // second player's row.
            Transform card = SquadTests.starPlayerCard(popup, panel + "Body/ViewPort/Content/Card1");
            Scenes.add<Shadow>(card, "Panel");
            Scenes.add<Outline>(card, "Panel");
            for (int i = 1; i <= 3; i++)
            {
                Transform slot = Scenes.node(popup, panel + "Mask/Slots/Slot" + i);
                Scenes.add<Text>(slot, "Header");
                // Only idle slots get a Button and show price and training time. Training slots
                // get a countdown, a coin price and a skip button instead.
                if (panel == "MainPanel/")
                {
                    slot.gameObject.AddComponent<Button>();
                    slot.gameObject.AddComponent<CanvasGroup>();
                    slot.gameObject.AddComponent<SlotController>();
                    Scenes.add<Text>(slot, "Finance");
                    Scenes.add<Text>(slot, "TimeToTrain");
                }
                else
                {
                    Scenes.add<CountDownTimer>(slot, "TimeLeft");
                    Scenes.add<Text>(slot, "Hitcoins/Text");
                    Scenes.add<Button>(slot, "SkipBtn");
                }
            }
        }
        // Added last, once every node it looks up is in place.
        popup.gameObject.AddComponent<TrainingCenterController>();
        return popup;
    }

    [Fact]
    public void AStarSentToASlotGoesWithItsIdsAndAnotherWhileHeTrainsGetsTheToast()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            server.replies["users/features"] = "{\"unlocked_features\":[]}";
            // Two slots with ids 1 and 2. Slot2's time_required of 14400 seconds is what shows as
            // 4H below.
            server.replies["users/trainingCenter"] = "{\"is_in_idle_state\":true," + PLAYERS + ",\"slots\":["
                + "{\"id\":1,\"title\":\"Nets\",\"time_required\":7200},{\"id\":2,\"title\":\"Boot Camp\",\"time_required\":14400}]}";
            server.replies["users/sendPlayerToTrainingCenter"] = "{\"status\":\"success\"}";
            // The centre's tutorial has been seen.
            PlayerPrefs.SetInt("training_center_tutorial", 1);
            GameManager game_manager = DashboardTests.dashboard();
            Transform popup = trainingCenter(game_manager);
            Button building = game_manager.ortho_map.Find("Viewport/Content/Map/TrainingCenter").GetComponent<Button>();
            // The map's background sound being set marks the map as ready before its building is
            // clicked.
            Assert.True(Host.RunUntil(() => game_manager.ortho_map.GetComponent<OrthoMapController>().background_sound_source != null, 600));

            // The first player comes selected; the second is picked and sent to the second slot.
            building.onClick.Invoke();
            Transform panel = popup.Find("MainPanel");
            Assert.True(Host.RunUntil(() => panel.gameObject.activeSelf, 600));
            Assert.Equal("Virat Kohli", CityPageTests.text(panel, "SelectedPlayer/Details/Name"));
            Assert.Equal("Boot Camp", CityPageTests.text(panel, "Mask/Slots/Slot2/Header"));
            // 14400 / 3600 = 4, shown as whole hours with an H.
            Assert.Equal("4H", CityPageTests.text(panel, "Mask/Slots/Slot2/TimeToTrain"));
            // Child 1 is the second player's row, and clicking it makes p2 the selection.
            panel.Find("Body/ViewPort/Content").GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.Equal("91", CityPageTests.text(panel, "SelectedPlayer/Details/Power"));
            panel.Find("Mask/Slots/Slot2").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => server.bodies.ContainsKey("users/sendPlayerToTrainingCenter"), 600));
            // slot_id is the number from slots, and player_id is the string id of the picked
            // player.
            Assert.Equal("{\"slot_id\":2,\"player_id\":\"p2\"}", server.bodies["users/sendPlayerToTrainingCenter"]);

            // The centre reopens with him training; picking another player gets the toast.
            server.replies["users/trainingCenter"] = "{\"is_in_idle_state\":false,\"time_left\":14000,"
                + "\"player_in_training\":{\"id\":\"p2\",\"name\":\"Jasprit Bumrah\",\"strength\":91}," + PLAYERS + ",\"slots\":[{\"id\":2,\"title\":\"Boot Camp\"}]}";
            Transform training = popup.Find("MainPanel3");
            // No click comes in between: after the send the centre is asked again, gets the
            // swapped reply with is_in_idle_state false, and shows MainPanel3.
            Assert.True(Host.RunUntil(() => training.gameObject.activeSelf, 600));
            Assert.Equal("Jasprit Bumrah", CityPageTests.text(training, "SelectedPlayer/Details/Name"));
            training.Find("Body/ViewPort/Content").GetChild(1).GetComponent<Button>().onClick.Invoke();

            // Checked at once, so the refusal toast is set synchronously on the click.
            Assert.Equal("Only One player can be trained at a time", CityPageTests.text(game_manager.toast_panel, "Toast/Text"));

            // Closed and reopened with one idle player left, the second row from before is hidden.
            server.replies["users/trainingCenter"] = "{\"is_in_idle_state\":true,\"players_data\":[{\"id\":\"p1\",\"name\":\"Virat Kohli\"}],\"slots\":[]}";
            // The reply now lists only p1, and closing then clicking the building fetches it.
            training.Find("Close").GetComponent<Button>().onClick.Invoke();
            building.onClick.Invoke();
            Assert.True(Host.RunUntil(() => panel.gameObject.activeSelf, 600));

            // The row made for the earlier two-player list is still under Content but switched
            // off, not removed.
            Assert.False(panel.Find("Body/ViewPort/Content").GetChild(1).gameObject.activeSelf);
        }
    }
}
