/*
 * Fetches the leaderboard from the server and fills a page with it: the teams ranked 1 to 3 go
 * into Gold, Silver and Bronze panels under MainPanel, and ranks from 4 upward go into table rows
 * starting at Row1. OnEnable hides the panels and waits 0.8 s, then getDataAndRender loads the
 * data, fades the panels in and calls renderLeaderboard, which picks a panel from each team's
 * rank. The user's own rank is highlighted with the yellow sprite, either on its table row or on
 * an extra Row8 when the rank is past 10. The staged reveal of the top three and the table plays
 * only on the first render.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One team entry as parsed by JsonUtility, which maps JSON keys onto these public fields by name,
/// so the field names must match the server's keys.
/// </summary>
[Serializable]
public class LeaderboardData : _ResponseDataModel
{
    public int rank;
    public string team_name;
    public string logo_url;
    public int strength;

    static public LeaderboardData createFromJSON(string json_string)
    {
        LeaderboardData leaderboard_data = JsonUtility.FromJson<LeaderboardData>(json_string);
        return leaderboard_data;
    }
}

[Serializable]
public class FullLeaderboardData : _ResponseDataModel
{
    public List<LeaderboardData> teams_data;
    /// <summary>
    /// A value of -1 fails the "&gt; 10" test in renderLeaderboard, so Row8 is hidden, and it never
    /// equals a rank in botPanel, so no row is highlighted.
    /// </summary>
    public int user_rank = -1;

    static public FullLeaderboardData createFromJSON(string json_string)
    {
        FullLeaderboardData full_leaderboard_data = JsonUtility.FromJson<FullLeaderboardData>(json_string);
        return full_leaderboard_data;
    }
}

public class LeaderboardPageController : BaseController
{
    /// <summary>
    /// Set by getDataAndRender just before renderLeaderboard runs, and read by both
    /// renderLeaderboard and botPanel, so those two must not run before a successful fetch.
    /// </summary>
    private FullLeaderboardData leader_board_data;

    /// <summary>
    /// blue_row is the normal table row sprite and yellow_row marks the user's own row; botPanel
    /// sets one or the other on every render.
    /// </summary>
    public Sprite blue_row;
    public Sprite yellow_row;


    /// <summary>
    /// Never reset, so the staged reveal in leaderboardAnim plays only on the first successful load
    /// in this component's lifetime, even if the page is enabled again later.
    /// </summary>
    private bool is_animation_done;

    /// <summary>
    /// Runs each time the page is shown. It disables the Animator, places the header at (0, 200)
    /// and sets both panels to alpha 0; loading starts only after the 0.8 s wait in
    /// waitForTopHUDAnim.
    /// </summary>
    private void OnEnable()
    {
        GameManager.instance.setHeaderName("LEADERBOARD");
        GetComponent<Animator>().enabled = false;
        transform.Find("Header").GetComponent<RectTransform>().position = new Vector2(0, 200f);
        transform.Find("MainPanel").GetComponent<CanvasGroup>().alpha = 0f;
        transform.Find("Table").GetComponent<CanvasGroup>().alpha = 0f;
        StartCoroutine(waitForTopHUDAnim(delegate ()
        {
            StartLeaderboardPage();
        }));
    }

    IEnumerator waitForTopHUDAnim(Action callback)
    {
        // The Animator is enabled and the callback runs only after this 0.8 s delay.
        yield return new WaitForSeconds(0.8f);
        GetComponent<Animator>().enabled = true;
        callback();
    }

    private void StartLeaderboardPage()
    {
        addTracker("LEADERBOARD", "PAGE", "LOADED");
        StartCoroutine(getDataAndRender());
    }


    IEnumerator getDataAndRender()
    {
        GameManager.instance.startLoader();
        WWW www = new WWW(ApiHelper.getLeaderboard(), null, ApiHelper.getHeader());
        yield return www;
        // On a failed request only a toast is shown and the loader stopped; MainPanel and Table
        // stay at the alpha 0 set in OnEnable.
        if (www.error != null)
        {
            GameManager.instance.showToast("Cannot fetch rankings at this moment!");
            GameManager.instance.stopLoader();
        }
        else
        {
            GameManager.instance.stopLoader();
            // Fades in the two panels hidden in OnEnable; the fades start before the rows are
            // filled.
            StartCoroutine(GameManager.instance.faderIn(transform.Find("MainPanel"), 0.4f, 1f));
            StartCoroutine(GameManager.instance.faderIn(transform.Find("Table"), 0.4f, 1f));
            Debug.Log(www.text);
            leader_board_data = FullLeaderboardData.createFromJSON(www.text);
            processServerResponse(leader_board_data);
            renderLeaderboard();
        }
    }

    private void renderLeaderboard()
    {
        foreach (LeaderboardData i in leader_board_data.teams_data)
        {
            // Ranks 1 to 3 pick a top panel by name. Other ranks map to a table row by subtracting
            // 3: rank 4 goes to Row1 and rank 10 to Row7.
            switch (i.rank)
            {
                case 1:
                    topPanel("Gold", i);
                    break;
                case 2:
                    topPanel("Silver", i);
                    break;
                case 3:
                    topPanel("Bronze", i);
                    break;
                default:
                    botPanel(i.rank - 3, i);
                    break;
            }
        }

        // Rows 1 to 7 hold ranks 4 to 10, so a user ranked 11 or worse, for example 25, gets Row8
        // filled from current_user_data with rank "25", and the Scroll View is placed at y -45
        // instead of -95.
        if (leader_board_data.user_rank > 10 && leader_board_data.user_rank != -1)
        {
            transform.Find("Table/Scroll View/Viewport/Content/Row8").GetComponent<Image>().sprite = yellow_row;
            transform.Find("Table/Scroll View/Viewport/Content/Row8/Rank").GetComponent<Text>().text = leader_board_data.user_rank.ToString();
            transform.Find("Table/Scroll View/Viewport/Content/Row8/Name").GetComponent<Text>().text = GameManager.instance.current_user_data.team_name;
            // Points for the user's row come from net_worth divided by 1000, not from a strength
            // value as on the other rows.
            transform.Find("Table/Scroll View/Viewport/Content/Row8/Points").GetComponent<Text>().text = (GameManager.instance.current_user_data.net_worth / 1000).ToString();
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("Table/Scroll View/Viewport/Content/Row8/Mask/Image").GetComponent<Image>(), GameManager.instance.current_user_data.club_logo_url, "leaderboard_team_" + GameManager.instance.current_user_data.team_name));
            transform.Find("Table/Scroll View/Viewport/Content/Row8").gameObject.SetActive(true);
            transform.Find("Table/Scroll View").GetComponent<RectTransform>().localPosition = new Vector2(0, -45);
        }
        else
        {
            transform.Find("Table/Scroll View/Viewport/Content/Row8").gameObject.SetActive(false);
            transform.Find("Table/Scroll View").GetComponent<RectTransform>().localPosition = new Vector2(0, -95);
        }

        // The flag is set right after the coroutine starts, so later renders skip the reveal.
        if (!is_animation_done)
        {
            StartCoroutine(leaderboardAnim());
            is_animation_done = true;
        }
    }

    /// <summary>
    /// Fills a Gold, Silver or Bronze panel with the team's name and strength and starts an
    /// asynchronous logo load into its masked Image. These panels never get the yellow highlight,
    /// even when the user holds ranks 1 to 3.
    /// </summary>
    private void topPanel(string panel, LeaderboardData team)
    {
        transform.Find("MainPanel/" + panel + "/Name").GetComponent<Text>().text = team.team_name;
        transform.Find("MainPanel/" + panel + "/Points").GetComponent<Text>().text = team.strength.ToString();

        StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("MainPanel/" + panel + "/Mask/Image").GetComponent<Image>(), team.logo_url, "leaderboard_team_" + team.team_name));
    }

    /// <summary>
    /// panel is the row number, which is the rank minus 3. If the user's rank equals panel + 3, the
    /// row shows the user's current data (team name, net_worth / 1000 and club logo) on the yellow
    /// sprite instead of the list entry. Otherwise it shows the entry's rank, name, strength and
    /// logo on the blue sprite. The sprite is reassigned on every call, so a row highlighted in an
    /// earlier render does not stay yellow.
    /// </summary>
    private void botPanel(int panel, LeaderboardData team)
    {
        if (leader_board_data.user_rank == panel + 3)
        {
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel).GetComponent<Image>().sprite = yellow_row;

            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel).GetComponent<Image>().sprite = yellow_row;
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Rank").GetComponent<Text>().text = leader_board_data.user_rank.ToString();
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Name").GetComponent<Text>().text = GameManager.instance.current_user_data.team_name;
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Points").GetComponent<Text>().text = (GameManager.instance.current_user_data.net_worth / 1000).ToString();
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Mask/Image").GetComponent<Image>(), GameManager.instance.current_user_data.club_logo_url, "leaderboard_team_" + GameManager.instance.current_user_data.team_name));

        }
        else
        {
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel).GetComponent<Image>().sprite = blue_row;
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Rank").GetComponent<Text>().text = team.rank.ToString();
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Name").GetComponent<Text>().text = team.team_name;
            transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Points").GetComponent<Text>().text = team.strength.ToString();
            StartCoroutine(fetchAndRenderImageFromUrl(transform.Find("Table/Scroll View/Viewport/Content/Row" + panel + "/Mask/Image").GetComponent<Image>(), team.logo_url, "leaderboard_team_" + team.team_name));
        }

    }

    /// <summary>
    /// Reveals the page in one-second steps: Gold is activated and its Animator enabled, then after
    /// 1 s that Animator is disabled and Silver starts, then Bronze, then Table. The Table Animator
    /// is disabled after a fifth second, about 5 s after the start.
    /// </summary>
    IEnumerator leaderboardAnim()
    {
        yield return new WaitForSeconds(1f);
        transform.Find("MainPanel/Gold").gameObject.SetActive(true);
        transform.Find("MainPanel/Gold").GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(1f);
        transform.Find("MainPanel/Gold").GetComponent<Animator>().enabled = false;
        transform.Find("MainPanel/Silver").gameObject.SetActive(true);
        transform.Find("MainPanel/Silver").GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(1f);
        transform.Find("MainPanel/Silver").GetComponent<Animator>().enabled = false;
        transform.Find("MainPanel/Bronze").gameObject.SetActive(true);
        transform.Find("MainPanel/Bronze").GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(1f);
        transform.Find("MainPanel/Bronze").GetComponent<Animator>().enabled = false;
        transform.Find("Table").gameObject.SetActive(true);
        transform.Find("Table").GetComponent<Animator>().enabled = true;

        yield return new WaitForSeconds(1f);
        transform.Find("Table").GetComponent<Animator>().enabled = false;
    }
}
