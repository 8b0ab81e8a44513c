/*
 * Runs the scout screen: on enable it hides the header and container, waits 0.8 seconds, then
 * loads scout data and fills one fragment slot per entry. In the tutorial flow (is_ftue) the data
 * comes from OfflineServer and no request is sent; otherwise it is fetched from the scout API.
 * Each slot's button either claims a scouted player (jersey_status 1) or opens a "not enough
 * resources" popup that leads to the city page. StartYouthScoutPage must run first, because it
 * sets is_ftue and ftue_step, which the later coroutines and button listeners read. After a
 * successful claim, the new player is shown in a popup and the whole page is loaded again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.Networking;

public class ScoutPageController : BaseController
{
    public Sprite highlighted_bottom_button;
    public Sprite normal_bottom_button;
    /// <summary>
    /// Fragment slots are used by child index in data order, so this container needs at least as
    /// many children as the server returns fragments; otherwise GetChild throws.
    /// </summary>
    public Transform fragments_container;
    public Transform player_row;
    public Transform new_player_popup;
    /// <summary>
    /// Indexed by getPlayerImage, so it needs at least four entries.
    /// </summary>
    public List<Sprite> player_images;
    public List<Sprite> player_style_images;
    public List<Sprite> player_class_images;
    /// <summary>
    /// Indexed up to 5 by getEAImages, so it needs at least six entries.
    /// </summary>
    public Sprite[] ea_icons;

    public Transform player_popup;
    public Transform back_button;

    public Transform overlay;

    [HideInInspector]
    public YouthScoutData scout_page_data;

    public bool is_ftue = false;
    /// <summary>
    /// Defaults to -2 when no bundle value is given; the tutorial branches react only to steps 0
    /// and 1.
    /// </summary>
    public int ftue_step;

    private void OnEnable()
    {
        GameManager.instance.setHeaderName("SCOUT");
        // The animator stays off until waitForTopHUDAnim turns it back on, so the header position
        // and container alpha set by hand below hold during the 0.8 second wait.
        GetComponent<Animator>().enabled = false;
        transform.Find("Header").GetComponent<RectTransform>().position = new Vector2(0, 200);
        transform.Find("Container").GetComponent<CanvasGroup>().alpha = 0;
        StartCoroutine(waitForTopHUDAnim(() => {
            StartYouthScoutPage();
        }));
    }

    IEnumerator waitForTopHUDAnim(Action callback)
    {
        yield return new WaitForSeconds(0.8f);
        transform.GetComponent<Animator>().enabled = true;
        // The callback runs only after the animator is enabled again, so StartYouthScoutPage
        // always begins with the animator active.
        callback();
    }

    public void StartYouthScoutPage()
    {
        firebaseSetScreen("scout", "SCOUT");
        // These reads happen on every load, so a later call after a player claim takes the same
        // bundle values as the first call.
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;
        ftue_step = bundle != null ? bundle.getInt("scout_step", -2) : -2;
        StartCoroutine(renderScoutData());
    }

    IEnumerator renderScoutData()
    {
        // Only the network branch can set error; the offline tutorial data is taken as always
        // valid.
        bool error = false;
        string error_message = "";

        if (!is_ftue)
        {
            GameManager.instance.startLoader();
            WWW www = new WWW(ApiHelper.getScoutPageData(), null, ApiHelper.getHeader());
            yield return www;

            if (www.error != null)
            {
                error = true;
                error_message = www.error;
            }
            else
            {
                Debug.Log(www.text);
                // The raw response is parsed into scout_page_data, which renderScoutPage and every
                // button listener later read.
                scout_page_data = YouthScoutData.createFromJSON(www.text);
            }
        }
        else
        {
            string scout_data = OfflineServer.getScoutData(0);
            scout_page_data = YouthScoutData.createFromJSON(scout_data);
            error = false;
        }
        
        if (error)
        {
            // On failure the loader stops and a toast shows, but no fade or render is started, so
            // the slots keep whatever state they had before.
            GameManager.instance.showToast(error_message);
            GameManager.instance.stopLoader();
        }
        else
        {
            GameManager.instance.stopLoader();

            // Container alpha was set to 0 in OnEnable, and faderIn is started on it only here, on
            // success.
            StartCoroutine(GameManager.instance.faderIn(transform.Find("Container"), 0.4f, 1));
            processServerResponse(scout_page_data);
            renderScoutPage();
        }        
    }

    void renderScoutPage()
    {
        int count = 0;
        // Each iteration's fragment is a fresh variable, so each listener below captures its own
        // fragment and not the last one. Slots beyond the fragment count are not hidden here.
        foreach(FragmentData fragment in scout_page_data.scout_page_data)
        {
            fragments_container.GetChild(count).gameObject.SetActive(true);
            fragments_container.GetChild(count).Find("Title").GetComponent<Text>().text = fragment.title;

            // The shown progress is capped at 2000. For example, level 750 shows "750/2000", while
            // level 2600 shows "2000/2000".
            if (fragment.level < 2000)
            {
                fragments_container.GetChild(count).Find("Points").GetComponent<Text>().text = "<color=#FFED00>" + fragment.level.ToString() + "</color>/2000";                
            }
            else
            {
                fragments_container.GetChild(count).Find("Points").GetComponent<Text>().text = "<color=#FFED00>2000</color>/2000";
            }

            // RemoveAllListeners runs before AddListener in both branches, so reloading the page
            // replaces the click handler instead of stacking a second one.
            if (fragment.jersey_status == 1)
            {
                fragments_container.GetChild(count).GetComponent<Button>().onClick.RemoveAllListeners();
                fragments_container.GetChild(count).GetComponent<Button>().onClick.AddListener(() =>
                {
                    StartCoroutine(getScoutedPlayer(fragment.id, is_ftue));
                });
            }
            else
            {
                fragments_container.GetChild(count).GetComponent<Button>().onClick.RemoveAllListeners();
                fragments_container.GetChild(count).GetComponent<Button>().onClick.AddListener(() =>
                {
                    string title = "";
                    string type_of_resource = "";

                    // Any type other than common, uncommon or rare, including an unknown one, is
                    // treated as epic.
                    if (fragment.type == "common")
                    {
                        title = "Common Points";
                        type_of_resource = "FabricCommon";
                    } 
                    else if (fragment.type == "uncommon")
                    {
                        title = "Uncommon Points";
                        type_of_resource = "FabricUncommon";
                    }
                    else if (fragment.type == "rare")
                    {
                        title = "Rare Points";
                        type_of_resource = "FabricRare";
                    }
                    else
                    {
                        title = "Epic Points";
                        type_of_resource = "FabricEpic";
                    }

                    List<ResourceNotFoundData> resource_not_found_data = new List<ResourceNotFoundData>();
                    // The missing amount is min_fabric_required minus level. For example, a
                    // requirement of 1000 with level 750 gives 250.
                    ResourceNotFoundData data = new ResourceNotFoundData()
                    {
                        type = type_of_resource,
                        amount = (fragment.min_fabric_required - fragment.level),
                        is_hard_currency_type = false,
                        title = title                        
                    };
                    resource_not_found_data.Add(data);

                    GameManager.instance.showResourceNotEnoughPopup(resource_not_found_data, () =>
                    {
                        GameManager.instance.gotoCityPage();
                    }, false, "Get More");
                });
            }

            count++;
        }

        // Tutorial steps 0 and 1 both point the hand at the first fragment slot. The tracked event
        // names include the step, such as "hand_pointer_scout0seen" and
        // "hand_pointer_scout0clicked".
        if(is_ftue && ftue_step == 0)
        {
            HandPointerData data = new HandPointerData();
            data.pointer_panel = fragments_container.GetChild(0).gameObject;
            data.position = "BOTTOM";

            firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "seen");
            data.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "clicked");
                // The tutorial click calls the slot's own onClick, so it runs whichever listener
                // the loop above attached to slot 0.
                fragments_container.GetChild(0).GetComponent<Button>().onClick.Invoke();
            };

            GameManager.instance.renderTutorial(data);
        }
        else if (is_ftue && ftue_step == 1)
        {
            HandPointerData data = new HandPointerData();
            data.pointer_panel = fragments_container.GetChild(0).gameObject;
            data.position = "BOTTOM";

            firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "seen");
            data.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "clicked");
                fragments_container.GetChild(0).GetComponent<Button>().onClick.Invoke();
            };

            GameManager.instance.renderTutorial(data);
        }
    }

    /// <summary>
    /// The is_ftue parameter hides the field of the same name, so the value captured when the
    /// listener was made decides the path, while ftue_step is still read from the field.
    /// </summary>
    IEnumerator getScoutedPlayer(string jersey_id, bool is_ftue = false)
    {
        if (is_ftue)
        {
            Bundle bundle = new Bundle();
            bundle.setBool("is_ftue", true);
            bundle.setInt("player_profile_step", ftue_step);
            // A separate PlayerPrefs flag is set for each tutorial step before the profile page
            // opens; other step values set no flag.
            if(ftue_step == 0)
            {
                PlayerPrefs.SetInt("ftue_first_scout", 1);
            } 
            else if(ftue_step == 1)
            {
                PlayerPrefs.SetInt("ftue_second_scout", 1);
            }

            GameManager.instance.gotoPlayerProfilePage(bundle);
        }
        else
        {
            GameManager.instance.startLoader();
            RequestDataModel rdModel = new RequestDataModel();
            // Outside the tutorial, ftue_step keeps its default unless the bundle set it, so with
            // no bundle this sends -2 + 1 = -1.
            rdModel.addField("ftue_player_count", ftue_step + 1);
            rdModel.addField("jersey_id", jersey_id);

            UnityWebRequest www = UnityWebRequest.Put(ApiHelper.getYouthScoutPlayer(), rdModel.getRequestData());
            www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
            www.SetRequestHeader("Content-Type", "application/json");
            yield return www.SendWebRequest();

            if (www.error != null)
            {
                GameManager.instance.showToast("We seem to be facing some technical issues, please try again later");
                GameManager.instance.stopLoader();
            }
            else
            {
                Debug.Log(www.downloadHandler.text);
                // The response is read by Unity's JsonUtility, unlike the scout list, which goes
                // through YouthScoutData.createFromJSON.
                PlayerData player_data = JsonUtility.FromJson<PlayerData>(www.downloadHandler.text);
                renderNewPlayer(player_data);

                GameManager.instance.stopLoader();
                // The page reload starts right after the popup is shown, so the slot states are
                // fetched again behind the popup.
                StartYouthScoutPage();
            }
        }
    }

    void renderNewPlayer(PlayerData player)
    {
        new_player_popup.gameObject.SetActive(true);
        GameManager.instance.youth_player_animation.gameObject.SetActive(true);

        new_player_popup.Find("StarPlayerCard").GetComponent<StarPlayerCardController>().renderStarPlayer(player, true, false, false, false, false);

        // Clearing listeners first keeps each popup click tied only to the latest player, so
        // earlier renders never cause a second navigation.
        new_player_popup.GetComponent<Button>().onClick.RemoveAllListeners();

        firebaseTracker("scout", "new_player_render_seen");

        new_player_popup.GetComponent<Button>().onClick.AddListener(() =>
        {
            firebaseTracker("scout", "new_player_render_clicked");
            new_player_popup.gameObject.SetActive(false);
            GameManager.instance.youth_player_animation.gameObject.SetActive(false);

            // A fresh bundle carries only the player id, so the profile page opens without
            // tutorial flags.
            Bundle bundle = new Bundle();
            bundle.setString("player_id", player.id);
            GameManager.instance.gotoPlayerProfilePage(bundle);
        });
    }

    void renderPlayer(Transform row_panel, PlayerData row_data)
    {
        row_panel.gameObject.SetActive(true);

        // Only BATSMAN and BOWLER set the portrait; any other classification leaves the previous
        // sprite in place.
        if (row_data.classification == "BATSMAN")
        {
            row_panel.Find("PlayerImage").GetComponent<Image>().sprite = getPlayerImage(row_data.batting_style);
        }
        else if (row_data.classification == "BOWLER")
        {
            row_panel.Find("PlayerImage").GetComponent<Image>().sprite = getPlayerImage(row_data.bowling_style);
        }

        row_panel.Find("Name").GetComponent<Text>().text = row_data.name;
        row_panel.Find("Nickname").GetComponent<Text>().text = "\"" + row_data.nickname + "\"";
        row_panel.Find("AbilityContainer/Ability").GetComponent<Text>().text = row_data.strength.ToString();

        // Unlike the portrait branch, every non-BATSMAN classification uses the bowling style
        // here.
        if (row_data.classification == "BATSMAN")
        {
            row_panel.Find("AbilityContainer/AbilityType").GetComponent<Image>().sprite = getStyleImage(row_data.batting_style);
        }
        else
        {
            row_panel.Find("AbilityContainer/AbilityType").GetComponent<Image>().sprite = getStyleImage(row_data.bowling_style);
        }

        row_panel.Find("Classification").GetComponent<Text>().text = classifyPlayer(row_data.classification, row_data.batting_style, row_data.bowling_style);

        renderPlayerType(row_panel.Find("PlayerType"), row_data.persona.name);
        renderStars(row_panel.Find("StarsPanel"), row_data.star);
    }

    void renderBottomButton()
    {
        // Looks up the bottom bar by its path under the parent panel and gives only the child
        // named "Store" the highlighted sprite.
        foreach (Transform bottom_button in GameManager.instance.parent_panel.Find("PageLayout(Clone)/MainContainerWithTopMenu/BottomPanel"))
        {
            if (bottom_button.name == "Store")
            {
                bottom_button.GetComponent<Image>().sprite = highlighted_bottom_button;
            }
            else
            {
                bottom_button.GetComponent<Image>().sprite = normal_bottom_button;
            }        
        }
    }

    Sprite getPlayerImage(string style)
    {
        // The match ignores case. Unknown styles fall back to index 1, the same sprite as "spin".
        switch (style.ToLower())
        {
            case "lhb": return player_images[0];
            case "spin": return player_images[1];
            case "rhb": return player_images[2];
            case "seam": return player_images[3];
            default: return player_images[1];
        }
    }

    Sprite getStyleImage(string style)
    {
        // Unknown styles fall back to index 1, the same sprite as "rhb". Note that the index order
        // here differs from getPlayerImage.
        switch (style.ToLower())
        {
            case "lhb": return player_style_images[0];
            case "rhb": return player_style_images[1];
            case "seam": return player_style_images[2];
            case "spin": return player_style_images[3];
            default: return player_style_images[1];
        }
    }

    string classifyPlayer(string player_class, string bat, string bowl)
    {
        // These checks are case-sensitive ("LHB", "Seam"), unlike the image lookups. Any other
        // batting value reads as right-handed, and any other bowling value reads as spin.
        if (player_class == "BATSMAN")
        {
            if (bat == "LHB") return "LEFT HANDED BATSMAN";
            else return "RIGHT HANDED BATSMAN";
        }
        else
        {
            if (bowl == "Seam") return "SEAM BOWLER";
            else return "SPIN BOWLER";
        }
    }

    void renderPlayerType(Transform row_panel, string player_type)
    {
        // A persona name that matches none of the four leaves the icon and text as they were.
        if (player_type == "Technical")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[3];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("265EA3FF");
            row_panel.Find("Text").GetComponent<Text>().text = "TECHNICAL";
        }
        else if (player_type == "Powerful")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[1];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("8D1A1AFF");
            row_panel.Find("Text").GetComponent<Text>().text = "POWERFUL";
        }
        else if (player_type == "Balanced")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[2];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("16902EFF");
            row_panel.Find("Text").GetComponent<Text>().text = "BALANCED";
        }
        else if (player_type == "Unpredictable")
        {
            row_panel.Find("Icon").GetComponent<Image>().sprite = player_class_images[0];
            row_panel.Find("Text").GetComponent<Text>().color = AppHelper.hexToColor("CCA800FF");
            row_panel.Find("Text").GetComponent<Text>().text = "UNPREDICTABLE";
        }
    }

    void renderStars(Transform star_panel, int star_number)
    {
        int count = 0;
        // The loop visits every child but colours by index. For example, with 5 children and
        // star_number 3, children 0 to 2 are white and 3 to 4 are grey. A star_number of 0 or less
        // greys them all.
        foreach (Transform child in star_panel)
        {
            if (count < star_number)
            {
                star_panel.GetChild(count).GetComponent<Image>().color = AppHelper.hexToColor("FFFFFFFF");
            }
            else
            {
                star_panel.GetChild(count).GetComponent<Image>().color = AppHelper.hexToColor("7E7E7E82");
            }
            count++;
        }
    }

    void renderPlayerTraitsPanel(Transform panel, List<TraitsData> traits_data)
    {
        // Trait slots are taken by child index from 0, and slots past the trait count are not
        // hidden here. "NoTraits" is found by name, so it is shown or hidden separately from the
        // indexed slots.
        if(traits_data.Count > 0)
        {
            panel.Find("NoTraits").gameObject.SetActive(false);
            int count = 0;
                
            foreach (TraitsData data in traits_data)
            {
                Transform trait_panel = panel.GetChild(count);
                trait_panel.Find("Title").GetComponent<Text>().text = data.title;                
                trait_panel.Find("Icon").GetComponent<Image>().sprite = getEAImages(data.title);
                trait_panel.gameObject.SetActive(true);
                count++;
            }
        }
        else
        {
            panel.Find("NoTraits").gameObject.SetActive(true);
        }
    }

    Sprite getEAImages(string title)
    {
        // The keywords are checked in this order, so a title with more than one keyword gets the
        // first match. Titles with no keyword get index 0, the same icon as "blitz".
        if (title.ToLower().Contains("blitz")) return ea_icons[0];
        else if (title.ToLower().Contains("chaser")) return ea_icons[1];
        else if (title.ToLower().Contains("dasher")) return ea_icons[2];
        else if (title.ToLower().Contains("finisher")) return ea_icons[3];
        else if (title.ToLower().Contains("gladiator")) return ea_icons[4];
        else if (title.ToLower().Contains("left")) return ea_icons[5];
        else return ea_icons[0];
    }
}
