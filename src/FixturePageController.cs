using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The league's fixtures (teams/matches): the live, previous and upcoming matches, each row with
/// the two teams' names, logos and scores and the time left to start. A row sets the lineup of a
/// match that allows it, and opens a startable match or a live one of the user's team in MatchScene.
/// </summary>
public class FixturePageController : BaseController
{
    [HideInInspector]
    public FixturePageData fixture_page_data;

    void OnEnable()
    {
        GameManager.instance.setHeaderName("FIXTURES");
        StartCoroutine(renderFixturesData());
    }

    IEnumerator renderFixturesData()
    {
        GameManager.instance.startLoader();
        WWW www = new WWW(ApiHelper.getFixturesPageData(), null, ApiHelper.getHeader());
        yield return www;
        GameManager.instance.stopLoader();
        if (www.error != null)
        {
            GameManager.instance.showToast("Cannot show the fixtures, please check Internet connection");
        }
        else
        {
            Debug.Log(www.text);
            fixture_page_data = FixturePageData.createFromJSON(www.text);
            processServerResponse(fixture_page_data);
            renderMatches(transform.Find("LiveMatches"), fixture_page_data.live_matches_data, true);
            renderMatches(transform.Find("PreviousMatches"), fixture_page_data.previous_matches_data, false);
            renderMatches(transform.Find("UpcomingMatches"), fixture_page_data.upcoming_matches_data, false);
        }
    }

    void renderMatches(Transform list_panel, List<MatchData> matches, bool is_live)
    {
        // Rows are reused by index and extra ones are cloned from the first, so the list must keep
        // at least one row; rows left from a longer earlier list are hidden.
        Transform rows = list_panel.Find("Rows");
        foreach (Transform row in rows)
        {
            row.gameObject.SetActive(false);
        }
        int count = 0;
        foreach (MatchData match in matches)
        {
            Transform row;
            if (count < rows.childCount)
            {
                row = rows.GetChild(count);
            }
            else
            {
                row = Instantiate(rows.GetChild(0).transform, rows.GetChild(0).transform.position, Quaternion.identity);
                row.SetParent(rows, false);
            }
            renderMatchRow(row, match, is_live);
            count++;
        }
    }

    void renderMatchRow(Transform row, MatchData match, bool is_live)
    {
        row.gameObject.SetActive(true);
        renderTeam(row.Find("HomeTeam"), match.home_team, match.home_team_logo_url);
        renderTeam(row.Find("AwayTeam"), match.away_team, match.away_team_logo_url);
        // -1 means the match has no start time to count down to.
        row.Find("Timer").gameObject.SetActive(match.time_left_to_start != -1);
        row.Find("Timer").GetComponent<CountDownTimer>().time_left = match.time_left_to_start;

        row.Find("SetLineup").gameObject.SetActive(match.can_set_lineup);
        row.Find("SetLineup").GetComponent<Button>().onClick.RemoveAllListeners();
        row.Find("SetLineup").GetComponent<Button>().onClick.AddListener(() =>
        {
            addTracker("FIXTURES", "SET_LINEUP", "CLICKED");
            GameManager.instance.gotoSetOrder(match.id, "QUICK_MATCH", false);
        });

        // The league match screen shows the user's side against its opponent: a live match of two
        // other teams has no Play.
        string team_id = GameManager.instance.current_user_data.team_id;
        row.Find("Play").gameObject.SetActive(is_live && (match.home_team.id == team_id || match.away_team.id == team_id) || match.can_start_match);
        row.Find("Play").GetComponent<Button>().onClick.RemoveAllListeners();
        row.Find("Play").GetComponent<Button>().onClick.AddListener(() =>
        {
            addTracker("FIXTURES", "PLAY", "CLICKED");
            Bundle bundle = new Bundle();
            bundle.setString("id", match.id);
            bundle.setString("match_type", "LEAGUE");
            GameManager.instance.loadMatchScene(bundle);
        });
    }

    void renderTeam(Transform team_panel, TeamData team, string logo_url)
    {
        team_panel.Find("Name").GetComponent<Text>().text = team.name;
        // -1 means the team has not batted yet.
        team_panel.Find("Score").GetComponent<Text>().text = team.total == -1 ? "" : team.total + "/" + team.wickets;
        team_panel.Find("Overs").GetComponent<Text>().text = team.balls_faced == -1 ? "" : (team.balls_faced / 6) + "." + (team.balls_faced % 6);
        StartCoroutine(fetchAndRenderImageFromUrl(team_panel.Find("Logo").GetComponent<Image>(), logo_url, "", 1));
    }
}
