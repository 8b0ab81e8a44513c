using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// MatchScene as the host builds it (Scenes.buildMatchScene), its match client handed the bundle
/// GameManager.loadMatchScene gives it, the match from a game server on this machine.
[Collection("engine")]
public class MatchScreenTests
{
    const string HOME = "home-team";
    const string AWAY = "away-team";

    static string player(string id, int index)
    {
        return "{\"id\":\"" + id + "\",\"name\":\"Player " + id + "\",\"type\":\"LOCAL\",\"classification\":\"" + (index < 6 ? "BATSMAN" : "BOWLER")
            + "\",\"strength\":" + (60 - index) + ",\"batting_style\":\"RHB\",\"bowling_style\":\"Spin\",\"persona\":{\"name\":\"BALANCED\"},"
            + "\"player_abilities\":{\"batting\":{\"attack_vs_fast_bowlers\":5200,\"attack_vs_spin_bowlers\":5000,\"defence_vs_fast_bowlers\":4500,"
            + "\"defence_vs_spin_bowlers\":4600,\"pressure_threshold\":-3,\"confidence_start\":100,\"confidence_rate_per_run\":1,"
            + "\"confidence_rate_per_boundary\":1,\"confidence_max\":150},\"bowling\":{\"attack_vs_lhb\":5000,\"attack_vs_rhb\":5000,"
            + "\"defence_vs_lhb\":5000,\"defence_vs_rhb\":5000,\"pressure_threshold\":-3}}}";
    }

    /// The reply of matches/quickMatchData or matches/view: two elevens, their batting orders and a
    /// bowler for each of the 10 overs.
    static string matchReply(string id, string match_type)
    {
        List<string> home = new List<string>(), away = new List<string>(), home_order = new List<string>(), away_order = new List<string>();
        for (int i = 0; i < 11; i++)
        {
            home.Add(player("h" + i, i));
            away.Add(player("a" + i, i));
            home_order.Add("{\"position\":" + (i + 1) + ",\"player_id\":\"h" + i + "\"}");
            away_order.Add("{\"position\":" + (i + 1) + ",\"player_id\":\"a" + i + "\"}");
        }
        IEnumerable<int> overs = Enumerable.Range(1, 10);
        return "{\"match\":{\"id\":\"" + id + "\",\"match_type\":\"" + match_type + "\",\"home_team_id\":\"" + HOME + "\",\"away_team_id\":\"" + AWAY
            + "\",\"home_team_name\":\"Home XI\",\"away_team_name\":\"Away XI\",\"home_team_players\":[" + string.Join(",", home)
            + "],\"away_team_players\":[" + string.Join(",", away) + "],"
            + "\"home_team_match_order\":{\"batting_order\":[" + string.Join(",", home_order) + "],\"bowling_order\":["
            + string.Join(",", overs.Select(over => "{\"over\":" + over + ",\"player_id\":\"h" + (6 + over % 5) + "\"}")) + "]},"
            + "\"away_team_match_order\":{\"batting_order\":[" + string.Join(",", away_order) + "],\"bowling_order\":["
            + string.Join(",", overs.Select(over => "{\"over\":" + over + ",\"player_id\":\"a" + (6 + over % 5) + "\"}")) + "]},"
            + "\"first_innings\":{\"number\":1},\"second_innings\":{\"number\":" + (match_type == "LEAGUE" ? 1 : 2) + "}}}";
    }

    static MatchClient openMatchScene(string id, string match_type)
    {
        GameManager.instance = new GameManager();
        GameManager.instance.current_user_data.team_id = HOME;
        MatchClient match_client = Scenes.buildMatchScene();
        Bundle bundle = new Bundle();
        bundle.setString("id", id);
        bundle.setString("match_type", match_type);
        match_client.setBundle(bundle);
        return match_client;
    }

    static bool shown(Transform part)
    {
        return part.gameObject.activeInHierarchy;
    }

    [Fact]
    public void SimulateInAMatchPastTheTutorialsReachesTheChase()
    {
        Host.Reset();
        try
        {
            using (TestServer server = new TestServer())
            {
                server.replies["matches/quickMatchData/match-1"] = matchReply("match-1", "QUICK_MATCH");
                MatchClient match_client = openMatchScene("match-1", "QUICK_MATCH");
                MatchUIController match_ui = match_client.match_panel.GetComponent<MatchUIController>();
                Transform toss = match_ui.toss_panel;

                Assert.True(Host.RunUntil(() => shown(toss.Find("Choice")), 600, 0.05f));
                toss.Find("Choice/Heads").GetComponent<Button>().onClick.Invoke();
                Assert.True(Host.RunUntil(() => shown(toss.Find("Choice/Heads/Bat")), 600, 0.05f));
                toss.Find("Choice/Heads/Bat").GetComponent<Button>().onClick.Invoke();
                Assert.True(Host.RunUntil(() => shown(toss.Find("SimulationPage/Simulate")), 600, 0.05f));
                toss.Find("SimulationPage/Simulate").GetComponent<Button>().onClick.Invoke();

                // The user batted first: the simulation shows the innings the match client played.
                Assert.True(Host.RunUntil(() => shown(toss.Find("SimulationPage/FirstInnings/Continue")), 600, 0.05f));
                MatchInning first_innings = match_client.match_data.match.first_innings;
                Assert.Equal(HOME, first_innings.batting_team_id);
                Assert.Equal(first_innings.total_runs + "/" + first_innings.total_wickets, toss.Find("SimulationPage/Teams/Team2/ToChase").GetComponent<Text>().text);
                Assert.Equal(match_ui.oversFromBalls(first_innings.total_balls) + " OVERS", toss.Find("SimulationPage/Teams/Team2/Overs").GetComponent<Text>().text);

                toss.Find("SimulationPage/FirstInnings/Continue").GetComponent<Button>().onClick.Invoke();
                MatchInning chase = match_client.match_data.match.second_innings;
                Assert.True(Host.RunUntil(() => chase.total_balls == 2, 2000, 0.05f));
                Assert.Equal(AWAY, chase.batting_team_id);
                Assert.Equal("TARGET\n" + (first_innings.total_runs + 1), match_ui.transform.Find("Scores/Target").GetComponent<Text>().text);
            }
        }
        finally
        {
            GameManager.instance = null;
        }
    }
}
