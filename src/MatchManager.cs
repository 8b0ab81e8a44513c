/*
 * Loads one quick match by the id passed in the screen's bundle and hands it to the match panel.
 * The request uses the API helper's headers. On a good response the JSON becomes a MatchViewPage,
 * its players are set up for a quick match, and the panel is activated.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[System.Serializable]
public class TossWinnerData {
    public string team_id;
    public string selection;
}

public class MatchManager : BaseController
{
    public static MatchManager instance;

    public Transform match_panel;
    public string match_id;

    public MatchViewPage match_data;
    // Start is called before the first frame update
    void Start()
    {
        match_id = this.bundle!=null? this.bundle.getString("id","") : "";
        StartCoroutine(getDataAndRender());
    }

    IEnumerator getDataAndRender() {
        string api_url = "" ;
        api_url = ApiHelper.getQuickMatchData(match_id);

        WWW www = new WWW(api_url, null, ApiHelper.getHeader());
        yield return www;
        if (checkServerResponseAndHandleErrors(www)) {
            match_data = MatchViewPage.createFromJSON(www.text);
            match_data.match.initialisePlayersForQuickMatch();
            match_panel.gameObject.SetActive(true);
            // The panel reads match_data in its Start, which Unity runs before the panel's first
            // frame and not inside SetActive, so this assignment arrives in time.
            match_panel.GetComponent<MatchPanelController>().match_data = match_data;
        }
    }
}
