/*
 * Builds MainScene offline, adds a fixtures page with one template row per list, and checks how
 * the teams/matches reply fills the live, previous and upcoming lists. Host.buildScene is hooked
 * so that loading a scene creates a MatchClient the test can read. Tapping Play on the user's live
 * match is expected to load MatchScene as a LEAGUE match with that match's id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class FixturePageTests
{
    [Fact]
    public void FixturesShowTheThreeListsAndALiveMatchOpensMatchSceneAsALeagueMatch()
    {
        Host.Reset();
        PlayerPrefs.SetString("auth_token", "offline");
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        GameManager game_manager = Scenes.buildMainScene();
        MatchClient match_client = null;
        // The hook fires on any scene build, so match_client stays null unless a scene load
        // actually happens.
        Host.buildScene = name => match_client = new GameObject("match_client").AddComponent<MatchClient>();
        // The fixtures page as the scene holds it: each list with one row to fill and clone.
        Transform page = Scenes.node(game_manager.main_container, "FixturePage");
        page.gameObject.SetActive(false);
        page.gameObject.AddComponent<FixturePageController>();
        foreach (string list in new string[] { "LiveMatches", "PreviousMatches", "UpcomingMatches" })
        {
            Transform row = Scenes.node(page, list + "/Rows/Row");
            foreach (string team in new string[] { "HomeTeam", "AwayTeam" })
            {
                foreach (string text in new string[] { "Name", "Score", "Overs" })
                {
                    Scenes.node(row, team + "/" + text).gameObject.AddComponent<Text>();
                }
                Scenes.node(row, team + "/Logo").gameObject.AddComponent<Image>();
            }
            Scenes.node(row, "Timer").gameObject.AddComponent<Text>();
            // CountDownTimer sits on the same object as the Timer Text it writes to.
            row.Find("Timer").gameObject.AddComponent<CountDownTimer>();
            Scenes.node(row, "SetLineup").gameObject.AddComponent<Button>();
            Scenes.node(row, "Play").gameObject.AddComponent<Button>();
        }
        // The scene's first frames run before the server exists, and the reply is set before
        // gotoFixturePage requests it.
        Host.RunFrames(2);

        using (TestServer server = new TestServer())
        {
            // The live home side's 62 balls must show as overs "10.2", since 62 = 10 × 6 + 2, and
            // its score as "87/3". Only m_next sets can_set_lineup.
            server.replies["teams/matches"] = "{" +
                "\"live_matches_data\":[{\"id\":\"m_live\",\"home_team\":{\"name\":\"Lions\",\"total\":87,\"wickets\":3,\"balls_faced\":62},\"away_team\":{\"name\":\"Tigers\",\"id\":\"ftue_home_team\"}}," +
                "{\"id\":\"m_others\",\"home_team\":{\"name\":\"Wolves\",\"id\":\"t1\"},\"away_team\":{\"name\":\"Bears\",\"id\":\"t2\"}}]," +
                "\"previous_matches_data\":[{\"id\":\"m_old\",\"home_team\":{\"name\":\"Lions\",\"total\":150,\"wickets\":6,\"balls_faced\":120},\"away_team\":{\"name\":\"Hawks\",\"total\":151,\"wickets\":4,\"balls_faced\":110}}]," +
                "\"upcoming_matches_data\":[{\"id\":\"m_next\",\"can_set_lineup\":true,\"time_left_to_start\":3600,\"home_team\":{\"name\":\"Lions\"},\"away_team\":{\"name\":\"Bears\"}}," +
                "{\"id\":\"m_later\",\"time_left_to_start\":90000,\"home_team\":{\"name\":\"Wolves\"},\"away_team\":{\"name\":\"Lions\"}}]}";
            game_manager.gotoFixturePage();
            Transform upcoming = page.Find("UpcomingMatches/Rows");
            // Two upcoming matches must give exactly two rows, the template filled plus one clone,
            // not three.
            Assert.True(Host.RunUntil(() => upcoming.childCount == 2, 600));

            Transform live_row = page.Find("LiveMatches/Rows").GetChild(0);
            Assert.Equal("87/3", live_row.Find("HomeTeam/Score").GetComponent<Text>().text);
            Assert.Equal("10.2", live_row.Find("HomeTeam/Overs").GetComponent<Text>().text);
            Assert.Equal("Hawks", page.Find("PreviousMatches/Rows").GetChild(0).Find("AwayTeam/Name").GetComponent<Text>().text);
            Assert.Equal("Wolves", upcoming.GetChild(1).Find("HomeTeam/Name").GetComponent<Text>().text);
            // SetLineup follows can_set_lineup, and upcoming rows show no Play button in this
            // reply.
            Assert.True(upcoming.GetChild(0).Find("SetLineup").gameObject.activeSelf);
            Assert.False(upcoming.GetChild(1).Find("SetLineup").gameObject.activeSelf);
            Assert.False(upcoming.GetChild(1).Find("Play").gameObject.activeSelf);
            Assert.True(live_row.Find("Play").gameObject.activeSelf);
            // A live match of two other teams: the league screen shows the user's side, so no Play.
            Assert.False(page.Find("LiveMatches/Rows").GetChild(1).Find("Play").gameObject.activeSelf);

            // Two frames let the scene load started by the Play tap run before the server is
            // disposed.
            live_row.Find("Play").GetComponent<Button>().onClick.Invoke();
            Host.RunFrames(2);
        }

        Assert.Equal("MatchScene", SceneManager.GetActiveScene().name);
        Assert.Equal("m_live", match_client.match_id);
        Assert.Equal("LEAGUE", match_client.match_type);
    }
}
