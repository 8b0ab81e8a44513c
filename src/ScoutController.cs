/*
 * Shows the scout page: a list of player-fragment cards, one focused player with a progress bar
 * and passive icons, and Recruit buttons that turn collected fragments into a player. OnEnable
 * reads the tutorial flag and step from the bundle and starts getDataAndRender. That coroutine
 * loads fragment data from the server or, in the tutorial, from OfflineServer, stores it in
 * player_fragment_data and calls renderMainPage. Tapping a card clears every highlight, highlights
 * that card and refocuses the detail panel. Any Recruit button starts startRecruitingPlayer, which
 * posts a recruit request or, in the tutorial, goes straight to the profile page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Coffee.UIExtensions;
using UnityEngine.Networking;

public class ScoutController : BaseController
{

    /// <summary>
    /// returnBackImage indexes back_images up to index 4, so it needs five sprites;
    /// returnPassiveIcons indexes passive_icons up to index 8, so it needs nine.
    /// </summary>
    public Sprite[] back_images;
    public Sprite[] passive_icons;
    public bool is_ftue;
    public int ftue_step;
    /// <summary>
    /// Set by getDataAndRender before renderMainPage reads it; each successful load replaces it.
    /// </summary>
    [HideInInspector] public PlayerFragmentData player_fragment_data;

    void OnEnable()
    {
        firebaseSetScreen("scout", "SCOUT_PAGE");
        is_ftue = bundle != null ? bundle.getBool("is_ftue", false) : false;
        // The step is read from the key "scout_step" and defaults to -2, which matches no tutorial
        // step, so without that key no hand pointer appears.
        ftue_step = bundle != null ? bundle.getInt("scout_step", -2) : -2;
        GameManager.instance.setHeaderName("SCOUT");
        StartCoroutine(getDataAndRender());
    }

    private IEnumerator getDataAndRender()
    {
        GameManager.instance.startLoader();
        // Outside the tutorial the list comes from a GET on the scout URL; in the tutorial no
        // request is made and canned data for the current step is parsed instead.
        if (!is_ftue)
        {
            var www = new WWW(ApiHelper.getScoutPlayers(), null, ApiHelper.getHeader());
            yield return www;
            // On error only a toast is shown and nothing is re-rendered, so the cards from any
            // earlier load stay on screen.
            if (www.error != null)
            {
                GameManager.instance.showToast("Cannot get Scout data, please check your Internet connection");
                GameManager.instance.stopLoader();
            }
            else
            {
                GameManager.instance.stopLoader();
                Debug.Log(www.text);
                player_fragment_data = PlayerFragmentData.createFromJSON(www.text);
                renderMainPage();
            }
        }
        else
        {
            string text = OfflineServer.getScoutData(ftue_step);
            GameManager.instance.stopLoader();
            player_fragment_data = PlayerFragmentData.createFromJSON(text);
            renderMainPage();
        }
    }

    private IEnumerator startRecruitingPlayer(int character_id)
    {
        
        // In the tutorial no request is sent: the profile page opens with the step as
        // player_profile_step, and steps 0 and 1 each set their own PlayerPrefs flag.
        if (is_ftue)
        {
            // This local bundle hides the inherited bundle field inside this block.
            var bundle = new Bundle();
            bundle.setBool("is_ftue", true);
            bundle.setInt("player_profile_step", ftue_step);
            if (ftue_step == 0)
            {
                PlayerPrefs.SetInt("ftue_first_scout", 1);
            }
            else if (ftue_step == 1)
            {
                PlayerPrefs.SetInt("ftue_second_scout", 1);
            }
            GameManager.instance.gotoPlayerProfilePage(bundle);
        }
        else
        {
            
            GameManager.instance.startLoader();
            // Recruiting is a POST to the same scout URL used for the list, with a body holding
            // character_id, sent as application/json with the auth token header.
            RequestDataModel requestModel = new RequestDataModel();
            requestModel.addField("character_id",character_id);
            UnityWebRequest www = new UnityWebRequest(ApiHelper.getScoutPlayers(), "POST");
            byte[] data = new System.Text.UTF8Encoding().GetBytes(requestModel.getRequestData());
            www.uploadHandler = new UploadHandlerRaw(data);
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
            www.SetRequestHeader("Content-Type", "application/json");
            yield return www.SendWebRequest();
            // On failure the user stays on the scout page and only a toast is shown.
            if (www.error != null)
            {
                GameManager.instance.showToast("Something went wrong, please check your Internet connection");
                GameManager.instance.stopLoader();
            }
            else
            {
                GameManager.instance.stopLoader();
                Debug.Log(www.downloadHandler.text);
                // The response is parsed as the recruited PlayerData, and its id opens that
                // player's profile page.
                PlayerData player_data = PlayerData.createFromJSON(www.downloadHandler.text);
                Bundle bundle = new Bundle();
                bundle.setString("player_id", player_data.id);
                GameManager.instance.gotoPlayerProfilePage(bundle);
            }
            
        }
        


    }



    public void renderMainPage()
    {

        Transform panel = transform.Find("Players/ScrollView/Viewport/Content");
        int count = 0;

        // Cards fill the Content children in list order, and id -10 marks a fragment drawn as a
        // reliable card. Content must have at least as many children as there are fragments, since
        // each fragment takes the next child.
        foreach (PlayerFragment player in player_fragment_data.player_fragments)
        {
            if(player.id != -10)
            {
                renderEachCard(panel.GetChild(count++), player);
            }
            else
            {
                renderReliableCard(panel.GetChild(count++), player);
            }
        }
        // Leftover children are hidden, e.g. six children and four fragments hide children 4 and
        // 5.
        for (int i = count; i < panel.childCount; i++)
        {
            panel.GetChild(i).gameObject.SetActive(false);
        }
        
        // Both branches focus the first fragment and turn on the first card's Image, the highlight
        // that removeAllHighlights turns off; the list must hold at least one fragment.
        if (is_ftue)
        {
            renderPlayerInFocus(player_fragment_data.player_fragments[0]);
            panel.GetChild(0).GetComponent<Image>().enabled = true;
        }
        else
        {
            renderPlayerInFocus(player_fragment_data.player_fragments[0]);
            panel.GetChild(0).GetComponent<Image>().enabled = true;
        }
    }

    private void renderEachCard(Transform panel, PlayerFragment data)
    {
        // Cards are reused between loads, so the UIEffect and image visibility are reset before
        // the fragment count decides them.
        panel.Find("PlayerImageMask/PlayerImage").GetComponent<UIEffect>().enabled = true;
        panel.Find("PlayerImageMask/PlayerImage").gameObject.SetActive(true);
        panel.Find("PlayerImageMask/ReliablePlayer").gameObject.SetActive(false);
        panel.Find("BGMask/StarBg").GetComponent<Image>().sprite = returnBackImage(data.rarity);
        panel.Find("PlayerImageMask/PlayerImage").GetComponent<Image>().sprite =
                GameManager.instance.getPlayerImage(data.image_id);
        panel.Find("NickName").GetComponent<Text>().text = data.nickname.ToUpper();
        // Shows the fragment count as current/required, e.g. "3/10".
        panel.Find("Status").GetComponent<Text>().text = data.current_fragments + "/" + data.fragments_required;
        // Once current reaches required (10/10 or more), the effect is turned off and Recruit
        // appears, wired to recruit this fragment's id; below that, Recruit is hidden.
        if (data.current_fragments >= data.fragments_required)
        {
            panel.Find("PlayerImageMask/PlayerImage").GetComponent<UIEffect>().enabled = false;
            panel.Find("Recruit").gameObject.SetActive(true);
            panel.Find("Recruit").GetComponent<Button>().onClick.RemoveAllListeners();
            panel.Find("Recruit").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(startRecruitingPlayer(data.id));
            });
        }
        else
        {
            panel.Find("Recruit").gameObject.SetActive(false);
        }

        panel.GetComponent<Button>().onClick.RemoveAllListeners();
        // Highlights are cleared on all cards first, so only this card's Image stays on, and then
        // the detail panel is refocused on it.
        panel.GetComponent<Button>().onClick.AddListener(() =>
        {
            removeAllHighlights();
            panel.GetComponent<Image>().enabled = true;
            renderPlayerInFocus(data);

        });

        panel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Works like renderEachCard but draws the ReliablePlayer image and leaves the PlayerImage
    /// UIEffect as it is.
    /// </summary>
    private void renderReliableCard(Transform panel, PlayerFragment data)
    {
        panel.Find("PlayerImageMask/PlayerImage").gameObject.SetActive(false);
        panel.Find("PlayerImageMask/ReliablePlayer").gameObject.SetActive(true);
        panel.Find("BGMask/StarBg").GetComponent<Image>().sprite = returnBackImage(data.rarity);
        panel.Find("PlayerImageMask/ReliablePlayer").GetComponent<Image>().sprite =
                GameManager.instance.getPlayerImage(data.image_id);
        panel.Find("NickName").GetComponent<Text>().text = data.nickname.ToUpper();
        panel.Find("Status").GetComponent<Text>().text = data.current_fragments + "/" + data.fragments_required;
        if (data.current_fragments >= data.fragments_required)
        {
            panel.Find("Recruit").gameObject.SetActive(true);
            panel.Find("Recruit").GetComponent<Button>().onClick.RemoveAllListeners();
            panel.Find("Recruit").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(startRecruitingPlayer(data.id));
            });
        }
        else
        {
            panel.Find("Recruit").gameObject.SetActive(false);
        }
        panel.GetComponent<Button>().onClick.RemoveAllListeners();
        panel.GetComponent<Button>().onClick.AddListener(() =>
        {
            removeAllHighlights();
            panel.GetComponent<Image>().enabled = true;
            renderPlayerInFocus(data);
        });
        panel.gameObject.SetActive(true);
    }

    private void renderPlayerInFocus(PlayerFragment data)
    {
        Transform panel = transform.Find("PlayerInFocus");
        panel.Find("Player").GetComponent<Image>().sprite =
                GameManager.instance.getPlayerImage(data.image_id);
        panel.Find("WeakPlayer").GetComponent<Image>().sprite =
                GameManager.instance.getPlayerImage(data.image_id);
        panel.Find("NickName").GetComponent<Text>().text = "\"" + data.nickname.ToUpper() + "\"";
        panel.Find("Type").GetComponent<Text>().text = data.player_style.ToUpper();
        // The bar fill is current over required, cast to float so the ratio isn't cut to 0 by
        // integer division: 3 of 10 gives 0.3, and Image clamps values above 1.
        panel.Find("Bar/Image").GetComponent<Image>().fillAmount = (float)data.current_fragments / (float)data.fragments_required;
        if (data.current_fragments >= data.fragments_required)
        {
            panel.Find("Recruit").gameObject.SetActive(true);
            panel.Find("RecruitLock").gameObject.SetActive(false);
            panel.Find("Recruit").GetComponent<Button>().onClick.RemoveAllListeners();
            panel.Find("Recruit").GetComponent<Button>().onClick.AddListener(() =>
            {
                StartCoroutine(startRecruitingPlayer(data.id));
            });
        }
        else
        {
            panel.Find("Recruit").gameObject.SetActive(false);
            panel.Find("RecruitLock").gameObject.SetActive(true);
            panel.Find("RecruitLock").GetComponent<Button>().onClick.RemoveAllListeners();
            panel.Find("RecruitLock").GetComponent<Button>().onClick.AddListener(() =>
            {
                // The locked button's toast shows the shortfall, e.g. 10 required and 3 held gives
                // "You need 7 more fragments to recruit this player".
                GameManager.instance.showToast("You need " + (data.fragments_required - data.current_fragments) +
                        " more fragments to recruit this player");
            });
        }
        // Id -10 swaps in the WeakPlayer image and text and hides the type and skill sections; any
        // other id shows them and hides the weak ones.
        if (data.id == -10)
        {
            panel.Find("WeakPlayer").gameObject.SetActive(true);
            panel.Find("WeakText").gameObject.SetActive(true);
            panel.Find("Player").gameObject.SetActive(false);
            panel.Find("TypeText").gameObject.SetActive(false);
            panel.Find("Type").gameObject.SetActive(false);
            panel.Find("SkillsText").gameObject.SetActive(false);
            panel.Find("SkillBox").gameObject.SetActive(false);
        }
        else
        {
            panel.Find("WeakPlayer").gameObject.SetActive(false);
            panel.Find("WeakText").gameObject.SetActive(false);
            panel.Find("Player").gameObject.SetActive(true);
            panel.Find("TypeText").gameObject.SetActive(true);
            panel.Find("Type").gameObject.SetActive(true);
            panel.Find("SkillsText").gameObject.SetActive(true);
            panel.Find("SkillBox").gameObject.SetActive(true);
        }
        renderSkillBox(data.active_abilities,data.passive_abilities);
        // Each focus starts its own delayed tutorial check on the Recruit button; outside tutorial
        // steps 0 and 1 it does nothing.
        StartCoroutine(waitAndAddHandPointer(panel.Find("Recruit")));
    }

    private IEnumerator waitAndAddHandPointer(Transform panel)
    {
        yield return new WaitForSeconds(0.7f);
        // Steps 0 and 1 are identical: after 0.7 s a pointer marks Recruit, and its click invokes
        // that button's onClick, so the same recruit listener runs as on a real tap.
        if (is_ftue && ftue_step == 0)
        {
            HandPointerData handPointer = new HandPointerData();
            handPointer.pointer_panel = panel.gameObject;
            handPointer.position = "BOTTOM";
            firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "seen");
            handPointer.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "clicked");
                panel.GetComponent<Button>().onClick.Invoke();
            };
            GameManager.instance.renderTutorial(handPointer);
        }
        else if (is_ftue && ftue_step == 1)
        {
            HandPointerData handPointer = new HandPointerData();
            handPointer.pointer_panel = panel.gameObject;
            handPointer.position = "BOTTOM";
            firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "seen");
            handPointer.onClickListener = () =>
            {
                firebaseTracker("ftue", "hand_pointer_scout" + ftue_step + "clicked");
                panel.GetComponent<Button>().onClick.Invoke();
            };
            GameManager.instance.renderTutorial(handPointer);
        }
    }

    private void renderSkillBox(List<PlayerAbilityData> active, List<PlayerAbilityData> passives)
    {
        Transform panel = transform.Find("PlayerInFocus/SkillBox/ScrollView/Viewport/Content");
        int count=1;
        // Passive1 to Passive4 are hidden first so that a player with fewer passives doesn't keep
        // the previous player's icons.
        for (int i = 1; i < 5; i++)
        {
            panel.Find("Passive" + i).gameObject.SetActive(false);
        }
        count = 1;
        foreach (PlayerAbilityData data in passives)
        {
            panel.Find("Passive" + count).GetComponent<Image>().sprite = returnPassiveIcons(data.type);
            panel.Find("Passive" + count).gameObject.SetActive(true);
            count++;
            // At most four icons are shown; any further passives are skipped.
            if (count > 4)
            {
                break;
            }
        }
    }

    
    private void removeAllHighlights()
    {
        // Every Content child is cleared, hidden ones included, so each child needs both a
        // UIShadow and an Image.
        foreach (Transform child in transform.Find("Players/ScrollView/Viewport/Content"))
        {
            child.GetComponent<UIShadow>().enabled = false;
            child.GetComponent<Image>().enabled = false;
        }
    }

    private Sprite returnPassiveIcons(string type)
    {
        // Matching ignores case through ToLower; unknown types fall back to the first icon, the
        // same one as "blitz".
        type = type.ToLower();
        if (type == "blitz")
        {
            return passive_icons[0];          
        }
        else if (type == "chaser")
        {
            return passive_icons[1];
        }
        else if (type == "confidence")
        {
            return passive_icons[2];
        }
        else if (type == "defender")
        {
            return passive_icons[3];
        }
        else if (type == "ending_overs")
        {
            return passive_icons[4];
        }
        else if (type == "gladiator")
        {
            return passive_icons[5];
        }
        else if (type == "opener")
        {
            return passive_icons[6];
        }
        else if (type == "opening_overs")
        {
            return passive_icons[7];
        }
        else if (type == "top_overs")
        {
            return passive_icons[8];
        }
        return passive_icons[0];
    }

    private Sprite returnBackImage(int id)
    {
        // Maps rarity to a sprite index: 1 to 0, 2 to 1, 3 to 3 and 4 to 2; any other value, such
        // as 0 or 5, uses index 4.
        if (id == 1)
        {
            return back_images[0];
        }
        else if (id == 2)
        {
            return back_images[1];
        }
        else if (id == 3)
        {
            return back_images[3];
        }
        else if (id == 4)
        {
            return back_images[2];
        }
        else
        {
            return back_images[4];
        }
    }
}
