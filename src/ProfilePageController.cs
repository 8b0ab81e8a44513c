/*
 * Shows a team profile panel and lets the owner rename their user. Each time the panel is enabled
 * it hides the old logo and player slots, fetches the profile for team_id, and fills the top panel
 * (name, team, city, logo) and the bottom panel (stats and one star-player card plus score per
 * entry in players_data). On the user's own profile the Box button opens an input field. Its
 * end-edit event or the Check button sends a PUT, and a successful rename reloads the whole
 * profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class ProfilePageController: BaseController {

    /// <summary>
    /// Holds the last parsed server response; it is replaced on every successful fetch and read by
    /// renderProfilePageData.
    /// </summary>
    public ProfileData profile_data;

    /// <summary>
    /// Set before enabling the panel, since OnEnable uses it at once to build the request URL and
    /// renderProfilePageData compares it with the signed-in user's team.
    /// </summary>
    public string team_id = "";

    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Listeners are removed before being added so that repeated enables do not stack duplicate
    /// close handlers; deactivating the object also stops any running fetch coroutine.
    /// </summary>
    public void OnEnable () {
        transform.Find ("Content/Heading/CloseButton").GetComponent<Button> ().onClick.RemoveAllListeners ();
        transform.Find ("Content/Heading/CloseButton").GetComponent<Button> ().onClick.AddListener (() => {
            transform.gameObject.SetActive (false);
        });
        // Slots are hidden first so a panel reused for another team does not show the previous
        // team's logo or players while the request is in flight.
        resetOld ();
        StartCoroutine (getProfilePage ());
    }

    /// <summary>
    /// Hides the logo, three star-player cards and three performance slots; renderProfilePageData
    /// re-activates only the slots it fills, so unused slots stay hidden.
    /// </summary>
    private void resetOld () {
        Transform top_panel = transform.Find ("Content/TopPanel");
        Transform bottom_panel = transform.Find ("Content/BottomPanel");
        top_panel.Find ("LogoHolder/Logo").gameObject.SetActive (false);
        bottom_panel.Find ("StarPlayerPanel/StarPlayerPanel/StarPlayerCard").gameObject.SetActive (false);
        bottom_panel.Find ("StarPlayerPanel/StarPlayerPanel/StarPlayerCard (1)").gameObject.SetActive (false);
        bottom_panel.Find ("StarPlayerPanel/StarPlayerPanel/StarPlayerCard (2)").gameObject.SetActive (false);
        bottom_panel.Find ("BottomPlayerPanel/Panel/Performance").gameObject.SetActive (false);
        bottom_panel.Find ("BottomPlayerPanel/Panel/Performance (1)").gameObject.SetActive (false);
        bottom_panel.Find ("BottomPlayerPanel/Panel/Performance (2)").gameObject.SetActive (false);
    }

    private IEnumerator getProfilePage () {
        string api_url = ApiHelper.getProfilePage (team_id);
        WWW www = new WWW (api_url, null, ApiHelper.getHeader ());
        yield return www;
        // On failure only a toast is shown and the loader stopped, so the panel keeps the hidden
        // state set by resetOld.
        if (www.error != null) {
            GameManager.instance.showToast ("Cannot load profile at this moment!");
            GameManager.instance.stopLoader ();
        } else {
            Debug.Log (www.text);
            profile_data = ProfileData.createFromJSON (www.text);
            // The response is processed before rendering, so the UI always reflects the freshly
            // parsed profile_data.
            processServerResponse (profile_data);
            renderProfilePageData ();
        }
    }

    /// <summary>
    /// Sends the new name as a JSON body with the stored auth token and awaits the request before
    /// branching.
    /// </summary>
    private IEnumerator changeProfileName (string name) {
        RequestDataModel reqdata = new RequestDataModel ();
        reqdata.addField ("name", name);
        var www = UnityEngine.Networking.UnityWebRequest.Put (ApiHelper.changeUserName (), reqdata.getRequestData ());
        www.SetRequestHeader ("x-auth-token", GameManager.instance.getExistingAuthToken ());
        www.SetRequestHeader ("Content-Type", "application/json");
        yield return www.SendWebRequest ();
        if (www.error != null) {
            // Only errors whose text contains "Bad" give feedback, by toasting and hiding the edit
            // Box; any other error leaves the input field open with no message.
            if (www.error.Contains ("Bad")) {
                GameManager.instance.showToast ("Cannot change names multiple times");
                transform.Find ("Content/TopPanel/UserName/Box").gameObject.SetActive (false);
            }
        } else {
            postNameChanges ();
        }
    }

    /// <summary>
    /// Called after each successful fetch, including the reload after a rename, so it also resets
    /// the name editor: it hides the input field and Check and shows the BG label again.
    /// </summary>
    private void renderProfilePageData () {
        Transform top_panel = transform.Find ("Content/TopPanel");
        Transform bottom_panel = transform.Find ("Content/BottomPanel");
        transform.Find ("Content/TopPanel/UserName/InputField").gameObject.SetActive (false);
        transform.Find ("Content/TopPanel/UserName/BG").gameObject.SetActive (true);
        transform.Find ("Content/TopPanel/UserName/Check").gameObject.SetActive (false);
        top_panel.Find ("UserName/BG/Name").GetComponent<Text> ().text = profile_data.user_name;
        top_panel.Find ("TeamName/Name").GetComponent<Text> ().text = profile_data.team_name;
        top_panel.Find ("City/Name").GetComponent<Text> ().text = profile_data.city_name;

        // The image loads asynchronously in its own coroutine, while the logo is made visible and
        // tinted opaque white at once.
        StartCoroutine (fetchAndRenderImageFromUrl (top_panel.Find ("LogoHolder/Logo").GetComponent<Image> (), profile_data.logo_url, "profile_of_team_" + profile_data.team_name, 1f));
        top_panel.Find ("LogoHolder/Logo").gameObject.SetActive (true);
        top_panel.Find ("LogoHolder/Logo").GetComponent<Image> ().color = AppHelper.hexToColor ("#FFFFFFFF");
        bottom_panel.Find ("TeamPower").GetComponent<Text> ().text = profile_data.team_strength.ToString ();
        bottom_panel.Find ("LeaguePosition").GetComponent<Text> ().text = profile_data.league_position.ToString ();
        bottom_panel.Find ("LeagueScore/Score").GetComponent<Text> ().text = profile_data.league_wins.ToString ();
        bottom_panel.Find ("PlayersUnlocked/Score").GetComponent<Text> ().text = profile_data.total_star_players.ToString ();
        // j pairs each players_data entry with the child at the same index in both the card panel
        // and the performance panel; more entries than child slots would make GetChild throw.
        int j = 0;
        foreach (PlayerPerformanceData per_data in profile_data.players_data) {
            bottom_panel.Find ("StarPlayerPanel/StarPlayerPanel").GetChild (j).GetComponent<StarPlayerCardController> ().renderStarPlayer (per_data.player_details, false, false, false, false, false, null);
            // Exactly "BATSMAN" shows runs; every other classification falls through to wickets.
            if (per_data.player_details.classification == "BATSMAN") {
                bottom_panel.Find ("BottomPlayerPanel/Panel").GetChild (j).Find ("Text").GetComponent<Text> ().text = "RUNS";
                bottom_panel.Find ("BottomPlayerPanel/Panel").GetChild (j).Find ("Score").GetComponent<Text> ().text = per_data.runs.ToString ();
            } else {
                bottom_panel.Find ("BottomPlayerPanel/Panel").GetChild (j).Find ("Text").GetComponent<Text> ().text = "WICKETS";
                bottom_panel.Find ("BottomPlayerPanel/Panel").GetChild (j).Find ("Score").GetComponent<Text> ().text = per_data.wickets.ToString ();
            }
            bottom_panel.Find ("StarPlayerPanel/StarPlayerPanel").GetChild (j).gameObject.SetActive (true);
            bottom_panel.Find ("BottomPlayerPanel/Panel").GetChild (j).gameObject.SetActive (true);
            // The layout is rebuilt after each slot is shown so layout groups resize immediately
            // rather than on the next frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate (bottom_panel.GetComponent<RectTransform> ());
            j++;
        }
        // Box is the edit trigger. Clicking it wires the editing handlers, swaps the label for the
        // input field and focuses it so the keyboard opens.
        transform.Find ("Content/TopPanel/UserName/Box").GetComponent<Button> ().onClick.RemoveAllListeners ();
        transform.Find ("Content/TopPanel/UserName/Box").GetComponent<Button> ().onClick.AddListener (() => {
            onClickEdit ();
            transform.Find ("Content/TopPanel/UserName/Box").gameObject.SetActive (false);
            transform.Find ("Content/TopPanel/UserName/BG").gameObject.SetActive (false);
            transform.Find ("Content/TopPanel/UserName/InputField").gameObject.SetActive (true);
            transform.Find ("Content/TopPanel/UserName/InputField").GetComponent<InputField> ().ActivateInputField ();
        });
        LayoutRebuilder.ForceRebuildLayoutImmediate (transform.Find ("Content/BottomPanel").GetComponent<RectTransform> ());
        // Another team's profile never shows the edit Box, and for a bot (is_bot == 1) the
        // username and city rows are hidden entirely. The user's own team always shows both rows
        // plus the Box.
        if (team_id != GameManager.instance.current_user_data.team_id) {
            if (profile_data.is_bot == 1) {
                transform.Find ("Content/TopPanel/UserName").gameObject.SetActive (false);
                transform.Find ("Content/TopPanel/City").gameObject.SetActive (false);
            } else {
                transform.Find ("Content/TopPanel/UserName").gameObject.SetActive (true);
                transform.Find ("Content/TopPanel/City").gameObject.SetActive (true);
            transform.Find ("Content/TopPanel/UserName/Box").gameObject.SetActive (false);
            }
        } else {
            transform.Find ("Content/TopPanel/UserName").gameObject.SetActive (true);
            transform.Find ("Content/TopPanel/City").gameObject.SetActive (true);
            transform.Find ("Content/TopPanel/UserName/Box").gameObject.SetActive (true);
        }
    }

    /// <summary>
    /// Wires two paths that submit the same name: leaving the input field and pressing Check. Both
    /// reject names under three characters and reload the profile to restore the shown name.
    /// </summary>
    private void onClickEdit () {
        transform.Find ("Content/TopPanel/UserName/Check").gameObject.SetActive (true);
        transform.Find ("Content/TopPanel/UserName/InputField").GetComponent<InputField> ().onEndEdit.RemoveAllListeners ();
        transform.Find ("Content/TopPanel/UserName/InputField").GetComponent<InputField> ().onEndEdit.AddListener ((text) => {
            // The length check reads the InputField value, not the rendered display Text; a name
            // shorter than three characters is rejected and the profile is reloaded to restore
            // the old name.
            if (text.Length < 3) {
                GameManager.instance.showToast ("Username should be atleast 3 letters");
                StartCoroutine (getProfilePage ());
            } else {
                StartCoroutine (changeProfileName (text));
            }
        });
        transform.Find ("Content/TopPanel/UserName/Check").GetComponent<Button> ().onClick.RemoveAllListeners ();
        transform.Find ("Content/TopPanel/UserName/Check").GetComponent<Button> ().onClick.AddListener (() => {
            // This path reads the field's current text, because the button click carries no text
            // argument.
            if (transform.Find ("Content/TopPanel/UserName/InputField").GetComponent<InputField> ().text.Length < 3) {
                GameManager.instance.showToast ("Username should be atleast 3 letters");
                StartCoroutine (getProfilePage ());
            } else {
                StartCoroutine (changeProfileName (transform.Find ("Content/TopPanel/UserName/InputField").GetComponent<InputField> ().text));
            }
        });
    }

    /// <summary>
    /// After a successful rename it hides the edit controls and refetches, so the displayed name
    /// comes from the server and not from the local input.
    /// </summary>
    private void postNameChanges () {
        transform.Find ("Content/TopPanel/UserName/Box").gameObject.SetActive (false);
        transform.Find ("Content/TopPanel/UserName/Check").gameObject.SetActive (false);
        StartCoroutine (getProfilePage ());
    }
}
