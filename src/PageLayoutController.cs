/*
 * Sets up the shared page frame: on Start it wires the top Settings button and the bottom
 * navigation buttons to GameManager page switches, then plays two DOTween scale sequences over
 * UpObjs and DownObjs. Both sequences start together, so the two groups animate at the same time.
 * renderHitcoins is separate: Start doesn't call it, so other code must call it to fill the top
 * bar with the current user's coin count, user name and formatted net worth.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System.Linq;
using System.Runtime.CompilerServices;
using Firebase.Analytics;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class PageLayoutController : MonoBehaviour {
    /// <summary>
    /// Start indexes UpObjs at 0, 2, 3 and 4, and never animates index 1, so the list must hold at
    /// least five entries or Start throws.
    /// </summary>
    public List<Transform> UpObjs = new List<Transform>();
    /// <summary>
    /// Start uses DownObjs indexes 0 to 4, so at least five entries are required.
    /// </summary>
    public List<Transform> DownObjs = new List<Transform>();
    public  void Start() {
        renderPageLayout();
        // Each Append starts after the previous tween ends, so the four 0.2 s steps run one after
        // another, 0.8 s in total, each to its own target scale.
        Sequence mySequence  = DOTween.Sequence();
        mySequence.Append(UpObjs[0].DOScale(1.46f, 0.2f));
        mySequence.Append(UpObjs[2].DOScale(0.5f, 0.2f));
        mySequence.Append(UpObjs[3].DOScale(0.5f, 0.2f));
        mySequence.Append(UpObjs[4].DOScale(1f, 0.2f));

        Sequence mySequence1  = DOTween.Sequence();
        // Join runs with the preceding Append, so item 2 grows first, then items 1 and 3 together,
        // then items 0 and 4 together: three 0.2 s steps, 0.6 s in total, all to scale 1.8.
        mySequence1.Append(DownObjs[2].DOScale(1.8f, 0.2f));
        mySequence1.Append(DownObjs[1].DOScale(1.8f, 0.2f));
        mySequence1.Join(DownObjs[3].DOScale(1.8f, 0.2f));
        mySequence1.Append(DownObjs[0].DOScale(1.8f, 0.2f));
        mySequence1.Join(DownObjs[4].DOScale(1.8f, 0.2f));
    }
    void Awake() {
    
    }

    void renderPageLayout() {
        // Each button's listeners are cleared before one is added, so calling this again doesn't
        // stack duplicate navigation handlers.
        transform.Find("MainContainerWithTopMenu/TopPanel/Settings").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("MainContainerWithTopMenu/TopPanel/Settings").GetComponent<Button>().onClick.AddListener(() => {
            // The Settings button goes back to the previous panel rather than opening a page of
            // its own.
            GameManager.instance.loadPreviousPanel();
        });
        transform.Find("MainContainerWithTopMenu/BottomPanel/Social").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("MainContainerWithTopMenu/BottomPanel/Social").GetComponent<Button>().onClick.AddListener(() => {
            GameManager.instance.gotoCityPage();
        });
        transform.Find("MainContainerWithTopMenu/BottomPanel/Home").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("MainContainerWithTopMenu/BottomPanel/Home").GetComponent<Button>().onClick.AddListener(() => {
            GameManager.instance.gotoDashboard(false, null, false);
        });
        transform.Find("MainContainerWithTopMenu/BottomPanel/League").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("MainContainerWithTopMenu/BottomPanel/League").GetComponent<Button>().onClick.AddListener(() => {
            GameManager.instance.gotoLeaguePage(null);
        });
        transform.Find("MainContainerWithTopMenu/BottomPanel/Players").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("MainContainerWithTopMenu/BottomPanel/Players").GetComponent<Button>().onClick.AddListener(() => {
            GameManager.instance.gotoPlayerPage(null);
        });
        transform.Find("MainContainerWithTopMenu/BottomPanel/Store").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("MainContainerWithTopMenu/BottomPanel/Store").GetComponent<Button>().onClick.AddListener(() => {
            // The Store button opens the scout page.
            GameManager.instance.gotoScoutPage(null);
        });
    }

    public  void renderHitcoins() {
        transform.Find("MainContainerWithTopMenu/TopPanel/CoinsImg/Text").GetComponent<Text>().text = "" + GameManager.instance.current_user_data.availaible_hitcoins;
        // When user_name is null, an empty string is shown instead.
        transform.Find("MainContainerWithTopMenu/TopPanel/MRP_icon/Text").GetComponent<Text>().text = GameManager.instance.current_user_data.user_name ?? "";
        transform.Find("MainContainerWithTopMenu/TopPanel/MoneyImg/Text").GetComponent<Text>().text = AppHelper.formatMoney(GameManager.instance.current_user_data.net_worth);
    }
}
