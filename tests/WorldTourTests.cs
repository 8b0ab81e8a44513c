/*
 * Opens the World Tour page from the dashboard map against a TestServer and follows it into the
 * rivals page. rivalsPage adds RivalsVsPageController under main_container and gives both sides
 * the nodes it fills. The test builds WorldTourController's header, rewards and three-stadium map
 * by hand, and gives it three separate sprites so each stadium's state can be told by reference.
 * It checks the active campaign's name and progress, each stadium's sprite and toast, the opponent
 * passed on by Play, and the toast when the campaigns request fails.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The World Tour page opened online from the dashboard's building: its active campaign's
/// progress, its opponents' stadiums, and Play on the current opponent.
[Collection("engine")]
public class WorldTourTests
{
    /// <summary>
    /// Unlike ShopTests' toast, this ignores whether the panel is active, so it returns the last
    /// text set even after the toast hides.
    /// </summary>
    static string toast(GameManager game_manager)
    {
        return game_manager.toast_panel.Find("Toast/Text").GetComponent<Text>().text;
    }

    /// <summary>
    /// The rivals page (RivalsVsPage in main_container) with the opponent's side (home_panel) and
    /// the player's own, each with its name, power, logo, three players and buttons.
    /// </summary>
    internal static RivalsVsPageController rivalsPage(GameManager game_manager)
    {
        Transform rivals = game_manager.main_container.Find("RivalsVsPage");
        // home_panel is the opponent's side and away_panel the player's own.
        RivalsVsPageController rivals_page = rivals.gameObject.AddComponent<RivalsVsPageController>();
        rivals_page.home_panel = Scenes.node(rivals, "Opponent");
        rivals_page.away_panel = Scenes.node(rivals, "You");
        foreach (Transform panel in new Transform[] { rivals_page.home_panel, rivals_page.away_panel })
        {
            Scenes.add<Text>(panel, "TeamName");
            Scenes.add<Text>(panel, "Power");
            Scenes.add<Button>(panel, "EditLineup");
            Scenes.add<Button>(panel, "Play");
            foreach (string image in new string[] { "Logo", "Player1", "Player2", "Player3" })
            {
                Scenes.add<Image>(panel, image);
            }
        }
        return rivals_page;
    }

    [Fact]
    public void TheCampaignShowsItsProgressAndOpponentsAndPlayOpensTheRivalsPageWithTheCurrentOne()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + "}";
            // Only the first campaign is active. Of its three opponents, the first is conquered,
            // the second is the current one and the third is neither, which gives the three
            // stadium states checked below.
            server.replies["campaigns"] = CityPageTests.json("{'home_team':{'team':{'name':'Mumbai Tigers'},'players':[]},'campaigns':["
                + "{'name':'India','is_active':true,'current_progress':1,'max_progress':3,'opponents':["
                + "{'team':{'id':'wt1','name':'Delhi Dynamos','already_conquered':true}},"
                + "{'team':{'id':'wt2','name':'Pune Panthers','team_strength':420,'is_current_opponent':true},'players':[]},"
                + "{'team':{'id':'wt3','name':'Goa Gulls'}}]},"
                + "{'name':'England','is_active':false,'opponents':[]}]}");
            // The two page names passed here are the pages looked up under main_container below.
            GameManager game_manager = DashboardTests.dashboard("WorldTourPage", "RivalsVsPage");
            Scenes.node(game_manager.page_layout, "RivalsClashAnimation");
            // The page: the country's header, the current opponent's rewards and three stadiums.
            Transform page = game_manager.main_container.Find("WorldTourPage");
            WorldTourController world_tour = page.gameObject.AddComponent<WorldTourController>();
            // Three distinct Sprite objects, so Assert.Same can tell which state each stadium was
            // given.
            world_tour.completed_stadium = new Sprite();
            world_tour.current_stadium = new Sprite();
            world_tour.locked_stadium = new Sprite();
            world_tour.current_team_container = Scenes.node(page, "Country");
            Scenes.add<Text>(world_tour.current_team_container, "BG/Name");
            Scenes.add<Text>(world_tour.current_team_container, "BG/Completion");
            Scenes.add<Image>(world_tour.current_team_container, "BG/Flag");
            world_tour.rewards_container = Scenes.node(page, "Rewards");
            Scenes.add<Text>(world_tour.rewards_container, "BG/Vs/Text");
            Scenes.add<Button>(world_tour.rewards_container, "BG/Play/Button");
            Scenes.node(world_tour.rewards_container, "BG/Cards");
            world_tour.child_container = Scenes.node(page, "Map");
            for (int i = 1; i <= 3; i++)
            {
                // Each stadium is a Button so its click toast can be triggered, and its Pointer
                // starts hidden so showing it is the controller's doing.
                Transform stadium = Scenes.add<Button>(world_tour.child_container, "Stadium" + i).transform;
                Scenes.add<Text>(stadium, "Name/Text");
                Scenes.add<Text>(stadium, "Strength/Text");
                Scenes.add<Image>(stadium, "StadiumImage");
                Scenes.node(stadium, "Pointer").gameObject.SetActive(false);
            }
            RivalsVsPageController rivals_page = rivalsPage(game_manager);
            // Waits for the map to be ready before its World Tour building is clicked.
            Assert.True(Host.RunUntil(() => game_manager.ortho_map.GetComponent<OrthoMapController>().background_sound_source != null, 600));

            game_manager.ortho_map.Find("Viewport/Content/Map/WorldTour").GetComponent<Button>().onClick.Invoke();

            Transform header = world_tour.current_team_container.Find("BG");
            Assert.True(Host.RunUntil(() => header.Find("Name").GetComponent<Text>().text != "", 600));
            Assert.Equal("INDIA", header.Find("Name").GetComponent<Text>().text);
            // current_progress 1 is shown in green over max_progress 3, with COMPLETED on the next
            // line.
            Assert.Equal("<color=#2EFF00>1</color>/3\nCOMPLETED", header.Find("Completion").GetComponent<Text>().text);
            Transform map = world_tour.child_container;
            // The conquered opponent gets the completed sprite, the current one gets the current
            // sprite and pointer, and the rest get the locked sprite.
            Assert.Same(world_tour.completed_stadium, map.Find("Stadium1/StadiumImage").GetComponent<Image>().sprite);
            Assert.Same(world_tour.current_stadium, map.Find("Stadium2/StadiumImage").GetComponent<Image>().sprite);
            Assert.True(map.Find("Stadium2/Pointer").gameObject.activeSelf);
            Assert.Same(world_tour.locked_stadium, map.Find("Stadium3/StadiumImage").GetComponent<Image>().sprite);
            // A conquered stadium gives a toast naming that team.
            map.Find("Stadium1").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("You have already won against Delhi Dynamos", toast(game_manager));
            // A stadium past the current one gives a toast naming the team it would unlock.
            map.Find("Stadium3").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("Beat previous team to unlock Goa Gulls", toast(game_manager));

            world_tour.rewards_container.Find("BG/Play/Button").GetComponent<Button>().onClick.Invoke();

            // Play shows the rivals page filled from the current opponent: its name, team_strength
            // 420 as text, and id wt2 kept as opp_id.
            Assert.True(rivals_page.gameObject.activeSelf);
            Assert.Equal("Pune Panthers", rivals_page.home_panel.Find("TeamName").GetComponent<Text>().text);
            Assert.Equal("420", rivals_page.home_panel.Find("Power").GetComponent<Text>().text);
            Assert.Equal("wt2", rivals_page.opp_id);

            // Back on the World Tour page, a failed reply gives the toast.
            string campaigns;
            // With the reply removed the server answers 404, so the next campaigns fetch fails.
            server.replies.TryRemove("campaigns", out campaigns);
            // Back returns to the World Tour page, which fetches campaigns again.
            game_manager.page_layout.Find("HUDTop/BackButton").GetComponent<Button>().onClick.Invoke();
            // The wait is on the prefix, and the full message is compared after it.
            Assert.True(Host.RunUntil(() => toast(game_manager).StartsWith("Cannot"), 600));
            Assert.Equal("Cannot get World Tour data, please check Internet connection", toast(game_manager));
        }
    }
}
