/*
 * Tests the city page. A helper builds MainScene on the offline token and adds the hidden CityPage
 * nodes that CityPageController fills. One test opens the page through the Social button, with
 * TestServer answering cityPage and cityLeaderboard, and checks the teams, wins, milestones,
 * rewards and leaderboards shown. The other calls gotoCityPage with no replies set and expects the
 * connection toast and a hidden loader.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class CityPageTests
{
    /// <summary>
    /// Empty card lists for rewards that hold only currencies, spliced into the single-quoted JSON
    /// below.
    /// </summary>
    const string NO_CARDS = "'kit_keys':[],'choke_cards':[],'training_cards':[],'player_fragments':[]";

    internal static string json(string text)
    {
        // Every single quote becomes a double quote, inside values too, so the JSON can be written
        // without escapes.
        return text.Replace('\'', '"');
    }

    /// <summary>
    /// MainScene on the offline token, with the city page as the scene would hold it.
    /// </summary>
    static GameManager buildMainSceneWithCityPage()
    {
        // Stored before the scene is built, so MainScene starts with the offline token in place.
        PlayerPrefs.SetString("auth_token", "offline");
        new GameObject("BackGroundTasks").AddComponent<BackGroundTasks>();
        GameManager game_manager = Scenes.buildMainScene();
        Host.RunFrames(2);
        Transform page = Scenes.node(game_manager.main_container, "CityPage");
        // Made inactive before its controller is added, so the controller does not start until the
        // page is shown.
        page.gameObject.SetActive(false);
        page.gameObject.AddComponent<CityPageController>();
        // Scenes.node makes each path's nodes, so page.Find reaches them later; every path listed
        // here gets a Text.
        List<string> texts = new List<string> { "Body/NextTier", "Body/MatchDays/Row1/Entry1", "Body/MatchDays/Row1/Entry2",
            "Body/CityRewards/Row1/RankRange", "Body/CityRewards/Row1/Rewards/FinanceCard/Points/Text", "Leaderboard/Teams/Row1/Points",
            "Leaderboard/Teams/Row1/Rank", "Leaderboard/Teams/Row1/Name", "Leaderboard/Teams/Row1/Wins", "Leaderboard/Teams/Row1/Ties" };
        // Both team blocks get the same five texts and two logo Images.
        foreach (string team in new string[] { "Body/Team/", "Body/OpponentTeam/" })
        {
            texts.AddRange(new string[] { team + "TeamName", team + "CityName", team + "SquadStrength", team + "Stars", team + "Wins" });
            Scenes.node(page, team + "CityLogo").gameObject.AddComponent<Image>();
            Scenes.node(page, team + "LogoPH/Logo").gameObject.AddComponent<Image>();
        }
        // Two milestone rows for the two milestones (5 and 10) in the reply; Row1 has a hit coin
        // card and Row2 a key card.
        foreach (string milestone in new string[] { "Body/Milestones/Row1/", "Body/Milestones/Row2/" })
        {
            texts.AddRange(new string[] { milestone + "Value", milestone + "Rewards/HitCoinCard/Points/Text", milestone + "Rewards/KeyCard1/Mask/Top/Text" });
        }
        // Two rows for the two listed users, plus UserRow for the player's own entry.
        foreach (string row in new string[] { "Leaderboard/Users/Row1/", "Leaderboard/Users/Row2/", "Leaderboard/UserRow/" })
        {
            texts.AddRange(new string[] { row + "Rank", row + "Name", row + "Wins" });
            Scenes.node(page, row + "Mask/Image").gameObject.AddComponent<Image>();
        }
        foreach (string path in texts)
        {
            Scenes.node(page, path).gameObject.AddComponent<Text>();
        }
        // Rows and reward cards are hidden until the page fills them.
        foreach (string hidden in new string[] { "Body/MatchDays/Row1", "Body/Milestones/Row1", "Body/Milestones/Row2", "Body/Milestones/Row1/Rewards/HitCoinCard",
            "Body/Milestones/Row2/Rewards/KeyCard1", "Body/CityRewards/Row1", "Leaderboard/Users/Row1", "Leaderboard/Users/Row2", "Leaderboard/UserRow", "Leaderboard/Teams/Row1" })
        {
            page.Find(hidden).gameObject.SetActive(false);
        }
        // One more frame runs with every node in place before the page is used.
        Host.RunFrames(1);
        return game_manager;
    }

    internal static string text(Transform page, string path)
    {
        return page.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void SocialOpensTheCityPageWithBothCitiesTheirWinsMilestonesAndLeaderboard()
    {
        Host.Reset();
        GameManager game_manager = buildMainSceneWithCityPage();
        Transform page = game_manager.main_container.Find("CityPage");
        using (TestServer server = new TestServer())
        {
            server.replies["users/cityPage"] = json("{'current_user_data':{'user_name':'Ravi','team_name':'Mumbai Mavericks'},"
                + "'team_data':{'name':'Mumbai Mavericks','ability':71,'logo_url':'','top_players':[{'name':'a'}]},"
                + "'opponent_team_data':{'name':'Delhi Dynamos','ability':68,'logo_url':'','top_players':[]},"
                + "'team_city_name':'mumbai','opponent_city_name':'delhi','team_wins':3,'opponent_wins':5,'maximum_wins':10,'next_tier':2,"
                + "'match_day_data':[{'entry_1':'Mumbai 3','entry_2':'Delhi 5'}],'milestones':[5,10],"
                + "'milestone_rewards':[{" + NO_CARDS + ",'hard_currencies':[{'amount':50}],'soft_currencies':[]},"
                + "{'kit_keys':[{'id':'SPONSOR','count':2}],'choke_cards':[],'training_cards':[],'player_fragments':[],'hard_currencies':[],'soft_currencies':[]}],"
                + "'city_users_rewards':[{'rank_range':'1-10','rewards':{" + NO_CARDS + ",'hard_currencies':[],'soft_currencies':[{'amount':25000}]}}]}");
            server.replies["users/cityLeaderboard"] = json("{'users_leaderboard_data':[{'rank':1,'name':'Asha','wins':9,'logo_url':''},{'rank':2,'name':'Vik','wins':7,'logo_url':''}],"
                + "'user_leaderboard_data':{'rank':14,'name':'Ravi','wins':2,'logo_url':''},'leaderboard_data':[{'rank':1,'name':'Mumbai','points':30,'wins':15,'ties':0}]}");

            // Opens the page as a player would, through the bottom menu's Social button inside the
            // cloned page layout.
            game_manager.parent_panel.Find("PageLayout(Clone)/MainContainerWithTopMenu/BottomPanel/Social").GetComponent<Button>().onClick.Invoke();

            // Stops at whichever comes first, the filled team row or the toast, so a failed
            // request ends the wait early; the asserts after it tell which one happened.
            Assert.True(Host.RunUntil(() => page.Find("Leaderboard/Teams/Row1").gameObject.activeSelf || game_manager.toast_panel.gameObject.activeSelf));
        }
        // A hidden toast means neither request failed; the loader is hidden again once they are
        // done.
        Assert.False(game_manager.toast_panel.gameObject.activeSelf);
        Assert.False(game_manager.loader.gameObject.activeSelf);
        Assert.Equal("Mumbai Mavericks", text(page, "Body/Team/TeamName"));
        // team_wins over maximum_wins: 3 and 10 give "3/10".
        Assert.Equal("3/10", text(page, "Body/Team/Wins"));
        Assert.Equal("Delhi Dynamos", text(page, "Body/OpponentTeam/TeamName"));
        Assert.Equal("5/10", text(page, "Body/OpponentTeam/Wins"));
        Assert.Equal("10", text(page, "Body/Milestones/Row2/Value"));
        // The second milestone's kit_keys count of 2 shows as "x2" on its first key card.
        Assert.Equal("x2", text(page, "Body/Milestones/Row2/Rewards/KeyCard1/Mask/Top/Text"));
        Assert.Equal("50", text(page, "Body/Milestones/Row1/Rewards/HitCoinCard/Points/Text"));
        // The soft currency amount 25000 shows as "25k".
        Assert.Equal("25k", text(page, "Body/CityRewards/Row1/Rewards/FinanceCard/Points/Text"));
        Assert.Equal("Vik", text(page, "Leaderboard/Users/Row2/Name"));
        // The rank comes from user_leaderboard_data, the player's own row, not from the listed
        // users.
        Assert.Equal("14", text(page, "Leaderboard/UserRow/Rank"));
        Assert.Equal("30", text(page, "Leaderboard/Teams/Row1/Points"));
    }

    [Fact]
    public void AFailedCityPageRequestShowsTheToast()
    {
        Host.Reset();
        GameManager game_manager = buildMainSceneWithCityPage();
        using (TestServer server = new TestServer())
        {
            // No replies are set on this server, and the test expects the request to end in the
            // toast.
            game_manager.gotoCityPage();

            Assert.True(Host.RunUntil(() => game_manager.toast_panel.gameObject.activeSelf));
        }
        // Read after the server is disposed; the loader must be hidden again after the failure.
        Assert.Equal("Something went wrong, please check your Internet connection", game_manager.toast_panel.Find("Toast/Text").GetComponent<Text>().text);
        Assert.False(game_manager.loader.gameObject.activeSelf);
    }
}
