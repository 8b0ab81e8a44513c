using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameManager, navigation: the dashboard, the pages in main_container with their history, and
/// the two HUDs. A page is started by its own OnEnable, which reads the Bundle handed to it here.
/// </summary>
public partial class GameManager
{
    // The page shown over the dashboard, and the pages opened before it, for loadPreviousPanel.
    private Transform current_page;
    private Bundle current_page_bundle;
    private List<Transform> previous_pages = new List<Transform>();
    private List<Bundle> previous_page_bundles = new List<Bundle>();

    /// <summary>
    /// Shows the dashboard map. With a bundle ({dashboard_step, is_ftue}) the map runs that
    /// tutorial step. load_dashboard_data fetches the dashboard data first and renders the map
    /// with it, then the users/features it loads; otherwise the map renders with the data and the
    /// features it has. from_in_game_hud plays the exit of the pages' HUD (HUDTop).
    /// </summary>
    public void gotoDashboard(bool load_dashboard_data = false, Bundle bundle = null, bool from_in_game_hud = false)
    {
        closeCurrentPage();
        if (from_in_game_hud)
        {
            page_layout.Find("HUDTop").GetComponent<Animator>().SetTrigger("exit");
        }
        if (!is_on_dashboard)
        {
            page_layout.Find("TopHUD").GetComponent<Animator>().SetTrigger("entry");
        }
        is_on_dashboard = true;
        showOrHideBottomMenuAndChat(false);
        OrthoMapController ortho_map_controller = ortho_map.GetComponent<OrthoMapController>();
        ortho_map_controller.setBundle(bundle);
        if (load_dashboard_data)
        {
            StartCoroutine(setDashboardData(true, null));
        }
        else
        {
            ortho_map_controller.DashboardStart();
            ortho_map_controller.lockUnlockFeatures();
        }
    }

    public void gotoWorldTourPage(Bundle bundle)
    {
        openPage("WorldTourPage", bundle);
    }

    public void gotoRivalsVsPage(Bundle bundle)
    {
        openPage("RivalsVsPage", bundle);
    }

    public void gotoQuickMatchPage(Bundle bundle = null)
    {
        openPage("QuickMatchPage", bundle);
    }

    public void gotoScoutPage(Bundle bundle)
    {
        openPage("ScoutPage", bundle);
    }

    public void gotoPlayerPage(Bundle bundle)
    {
        openPage("PlayerPage", bundle);
    }

    public void gotoPlayerProfilePage(Bundle bundle)
    {
        openPage("PlayerProfilePage", bundle);
    }

    public void gotoLeaguePage(Bundle bundle)
    {
        openPage("LeaguePage", bundle);
    }

    /// <summary>
    /// The city page; its CityPageController loads the city and its leaderboard when it opens.
    /// </summary>
    public void gotoCityPage()
    {
        openPage("CityPage", null);
    }

    /// <summary>
    /// The league's fixtures (FixturePageController loads them when the page is shown).
    /// </summary>
    public void gotoFixturePage()
    {
        openPage("FixturePage", null);
    }

    /// <summary>
    /// The lineup page for match_id ("-1" for the next match) of the given lineup type;
    /// redirect_to ("CAMPAIGN" or "") picks where a saved lineup goes. Any bundle given is
    /// extended with these keys.
    /// </summary>
    public void gotoSetOrder(string match_id, string type, bool is_ftue, string redirect_to = "", Bundle bundle = null)
    {
        Bundle set_order_data = bundle != null ? bundle : new Bundle();
        set_order_data.setString("match_id", match_id);
        set_order_data.setString("type", type);
        set_order_data.setBool("is_ftue", is_ftue);
        set_order_data.setString("redirect_to", redirect_to);
        openPage("SetOrderPage", set_order_data);
    }

    /// <summary>
    /// The team profile popup; it loads the team itself when it opens.
    /// </summary>
    public void gotoProfilePage(string team_id)
    {
        Transform profile_page = popup_canvas.Find("ProfilePage");
        profile_page.gameObject.SetActive(false);
        profile_page.GetComponent<ProfilePageController>().team_id = team_id;
        profile_page.gameObject.SetActive(true);
    }

    public void gotoNetworkError()
    {
        popup_canvas.Find("NetworkError").gameObject.SetActive(true);
    }

    /// <summary>
    /// Alliances are not open yet, as the map's Alliance building says.
    /// </summary>
    public void gotoAlliancePage()
    {
        openLockedPopup("alliance", "Co-operate to Dominate!", "Unlock at Level 15", false);
    }

    /// <summary>
    /// Tournaments are not open yet, as the map's Tournament building says.
    /// </summary>
    public void gotoTournamentPage()
    {
        openLockedPopup("tournament", "PvP competitions for the most Elite Teams", "Unlock at Level 15", false);
    }

    /// <summary>
    /// The tutorial's team naming page (CreateTeamController starts when it is first shown).
    /// </summary>
    public void openCreateTeamPage()
    {
        create_team_page.gameObject.SetActive(true);
    }

    /// <summary>
    /// Back to the page before the current one, or to the dashboard when there is none.
    /// </summary>
    public void loadPreviousPanel()
    {
        if (previous_pages.Count == 0)
        {
            if (!is_on_dashboard)
            {
                gotoDashboard(false, null, true);
            }
            return;
        }
        int last = previous_pages.Count - 1;
        Transform page = previous_pages[last];
        Bundle bundle = previous_page_bundles[last];
        previous_pages.RemoveAt(last);
        previous_page_bundles.RemoveAt(last);
        current_page.gameObject.SetActive(false);
        showPage(page, bundle);
    }

    /// <summary>
    /// The pages' HUD (HUDTop) comes in.
    /// </summary>
    public void openInGameHud()
    {
        page_layout.Find("HUDTop").GetComponent<Animator>().SetTrigger("entry");
    }

    /// <summary>
    /// The pages' HUD (HUDTop) goes out, for full-screen pages such as the lineup.
    /// </summary>
    public void hideTopHud()
    {
        page_layout.Find("HUDTop").GetComponent<Animator>().SetTrigger("exit");
    }

    /// <summary>
    /// Shows a popup made by its caller (an instantiated prefab) on the popup canvas.
    /// </summary>
    public void attachInPopupCanvas(Transform popup)
    {
        popup.SetParent(popup_canvas, false);
        popup.gameObject.SetActive(true);
    }

    public void closeShopPopup()
    {
        popup_canvas.Find("Shop").gameObject.SetActive(false);
    }

    private void openPage(string page_name, Bundle bundle)
    {
        Transform page = main_container.Find(page_name);
        if (current_page != null && current_page != page)
        {
            previous_pages.Add(current_page);
            previous_page_bundles.Add(current_page_bundle);
            current_page.gameObject.SetActive(false);
        }
        showPage(page, bundle);
    }

    private void showPage(Transform page, Bundle bundle)
    {
        // Leaving the dashboard: its HUD goes out and the pages' HUD comes in (the pages wait
        // 0.8 s for this before they render).
        if (is_on_dashboard)
        {
            page_layout.Find("TopHUD").GetComponent<Animator>().SetTrigger("exit");
            openInGameHud();
        }
        // Off first, so that a page opened again starts over with the new bundle.
        page.gameObject.SetActive(false);
        // Every controller of the page gets the bundle (PlayerProfilePage also carries TweenController).
        foreach (BaseController page_controller in page.GetComponents<BaseController>())
        {
            page_controller.setBundle(bundle);
        }
        page.gameObject.SetActive(true);
        current_page = page;
        current_page_bundle = bundle;
        // Cleared only after the page started: the league page starts at once when opened from
        // the dashboard.
        is_on_dashboard = false;
    }

    private void closeCurrentPage()
    {
        if (current_page != null)
        {
            current_page.gameObject.SetActive(false);
        }
        current_page = null;
        current_page_bundle = null;
        previous_pages.Clear();
        previous_page_bundles.Clear();
    }
}
