/*
 * Runs a two-tab shop panel: one tab opens Sponsor and Elite kits with keys, and the other sells
 * coin packages through in-app purchase. Enabling the panel wires the tab, close and kit buttons,
 * and fetches kit data into store_kit_data; renderKitsData then binds each kit button to an open
 * request, a free open, or a popup that buys a key with coins. Opening a kit posts to the same
 * kits URL that is fetched with GET, and passes the rewards and the remaining key counts to the
 * KitAnimationController held in kit_animation. The coins tab fetches offer data into shop_data
 * and, once purchasing is initialized, matches store products to server SKUs to fill numbered
 * package slots.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Facebook.Unity;
using System.Collections;
using UnityEngine.Purchasing;

using UnityEngine.UI;
using System;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine.Networking;
using UnityEngine.Purchasing.Security;

using Firebase.Analytics;
using Newtonsoft.Json.Serialization;


public class ShopController : IAPController
{

    /// <summary>
    /// Last offer response from the coins tab; renderUnityStoreProductCards reads its one-time flag
    /// and its package list, so it must be loaded before cards are rendered.
    /// </summary>
    private ShopData shop_data;

    /// <summary>
    /// Last kits response; kits[0] always drives the Sponsor panel and kits[1] the Elite panel, so
    /// the response must hold at least two kits.
    /// </summary>
    StoreKitData store_kit_data;
    /// <summary>
    /// Looked up in OnEnable; the close button, the kit refresh and openKitWithKey all reach the
    /// animation controller through it.
    /// </summary>
    Transform kit_animation;


    /// <summary>
    /// Each time the panel is shown, this starts a kit fetch and rebinds the tab and close buttons.
    /// </summary>
    private void OnEnable()
    {
        // The coroutine runs until its first yield at the request, so kit_animation is assigned
        // further down before the response code uses it.
        StartCoroutine(getAndRenderKits());
        
        // AddListener appends, and OnEnable runs on every show, so listeners are cleared first;
        // otherwise one click would run the handler once per earlier show.
        transform.Find("Menu/Sponsor").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Menu/Sponsor").GetComponent<Button>().onClick.AddListener(() => {
            transform.Find("Container/Viewport/KitTab").gameObject.SetActive(true);
            transform.Find("Container/Viewport/HardCurrencyTab").gameObject.SetActive(false);

            transform.Find("Menu/Coins/NotSelected").gameObject.SetActive(true);
            transform.Find("Menu/Sponsor/NotSelected").gameObject.SetActive(false);

            transform.Find("Menu/Coins/Divider").gameObject.SetActive(false);
            transform.Find("Menu/Sponsor/Divider").gameObject.SetActive(true);

            // Switching to the kits tab always refetches, so key counts and timers come from the
            // server and not from the cache.
            StartCoroutine(getAndRenderKits());
          
        });

        transform.Find("Menu/Coins").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Menu/Coins").GetComponent<Button>().onClick.AddListener(() => {

            transform.Find("Container/Viewport/HardCurrencyTab").gameObject.SetActive(true);
            transform.Find("Container/Viewport/KitTab").gameObject.SetActive(false);

            transform.Find("Menu/Sponsor/NotSelected").gameObject.SetActive(true);
            transform.Find("Menu/Coins/NotSelected").gameObject.SetActive(false);

            transform.Find("Menu/Coins/Divider").gameObject.SetActive(true);
            transform.Find("Menu/Sponsor/Divider").gameObject.SetActive(false);

            // The coins tab refetches the offers each time it is selected.
            StartCoroutine(CheckGetAndRenderShopOfferData());
        });

        transform.Find("Close").GetComponent<Button>().onClick.RemoveAllListeners();
        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => {
            // Animations are reset before the panel is hidden; hiding it then runs OnDisable.
            kit_animation.GetComponent<KitAnimationController>().resetAnimations();
            transform.gameObject.SetActive(false);
        });


        // Hidden on each show, so an animation left from an earlier open never appears over the
        // tabs.
        kit_animation = transform.Find("Container/Viewport/KitAnimation");
        kit_animation.gameObject.SetActive(false);

        // OnDisable hides only KitTab. If the panel was closed on the kits tab, both tabs are now
        // inactive and KitTab is shown as the default; if it was closed on the coins tab, that tab
        // stays visible.
        if(! transform.Find("Container/Viewport/KitTab").gameObject.activeSelf
            && !transform.Find("Container/Viewport/HardCurrencyTab").gameObject.activeSelf) {
            transform.Find("Container/Viewport/KitTab").gameObject.SetActive(true);
        }
                  
    }

    /// <summary>
    /// Fetches kit state with GET, caches it, fills the header counters and then rebuilds the kit
    /// panel. Any failed or rejected response is handled by checkServerResponseAndHandleErrors and
    /// leaves the old cache and UI as they were.
    /// </summary>
    public IEnumerator getAndRenderKits()
    {
        string url = ApiHelper.getStoreKeyKits();

        WWW www = new WWW(url, null, ApiHelper.getHeader());

        yield return www;

        if (checkServerResponseAndHandleErrors(www))
        {
            store_kit_data = StoreKitData.createFromJSON(www.text);
            Debug.Log(www.text);

            transform.Find("HeaderImage/Hitcoins/Text").GetComponent<Text>().text =
            GameManager.instance.current_user_data.availaible_hitcoins.ToString();

            transform.Find("HeaderImage/Finance/Text").GetComponent<Text>().text =
               AppHelper.formatMoney(GameManager.instance.current_user_data.finance);

            // Val1 and Val2 show the key counts of kits[0] and kits[1] in the same order as the
            // Sponsor and Elite panels.
            transform.Find("HeaderImage/Keys/Val1").GetComponent<Text>().text =
             store_kit_data.kits[0].available_keys.ToString();

            transform.Find("HeaderImage/Keys/Val2").GetComponent<Text>().text =
             store_kit_data.kits[1].available_keys.ToString();

            // The animation controller gets the same data object, so it sees the newest cache
            // after each refresh.
            kit_animation.GetComponent<KitAnimationController>().store_kit_data = store_kit_data;

            renderKitsData();
        }
    }

    public int key_1 = -1, key_2 = -1;
    /// <summary>
    /// Shows the popup that offers one key for coins_needed coins. Its buttons are rebound on each
    /// call, so Confirm always buys the kit type passed last.
    /// </summary>
    public void renderNotEnoughKeysPopup(string type, int coins_needed, string title)
    {
        Transform popup_panel = transform.Find("Container/Viewport/KitTab/PopupNotEnough");
        popup_panel.gameObject.SetActive(true);

        popup_panel.Find("Body/Header/Close").GetComponent<Button>().onClick.RemoveAllListeners();
        popup_panel.Find("Body/Header/Close").GetComponent<Button>().onClick.AddListener(() => {
            popup_panel.gameObject.SetActive(false);
        });

        popup_panel.Find("Body/NoBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        popup_panel.Find("Body/NoBtn").GetComponent<Button>().onClick.AddListener(() => {
            popup_panel.gameObject.SetActive(false);
        });

        popup_panel.Find("Body/Text").GetComponent<Text>().text = "You don't have any "+title+" keys left. Would you like to spend " + coins_needed
            + " coins to purchase one?";

        popup_panel.Find("Body/Confirm/Val").GetComponent<Text>().text = coins_needed.ToString();

        popup_panel.Find("Body/Confirm").GetComponent<Button>().onClick.RemoveAllListeners();
        popup_panel.Find("Body/Confirm").GetComponent<Button>().onClick.AddListener(() => {

            // The balance check uses the locally cached coin count. With too few coins, no request
            // is sent and the popup closes.
            if(GameManager.instance.current_user_data.availaible_hitcoins < coins_needed)
            {
                GameManager.instance.showToast("You don't have enough coins");
                popup_panel.gameObject.SetActive(false);
                
                return;
            }

            // Exactly one key is bought per confirm.
            StartCoroutine(buyKitKeysFromHitcoins(1, type));
        });
    }

    /** buy kit keys */
    IEnumerator buyKitKeysFromHitcoins(int quantity, string kit_type)
    {

        // Posts a JSON body with kit_type and quantity, authenticated by the stored token. The
        // response body is only logged; the new key count comes from the kit refetch started on
        // success.
        GameManager.instance.startLoader();

        RequestDataModel data = new RequestDataModel();

        data.addField("kit_type", kit_type);
        data.addField("quantity", quantity);

        UnityWebRequest www = new UnityWebRequest(ApiHelper.buyStoreKeys(), "POST");

        byte[] bodyRaw = Encoding.UTF8.GetBytes(data.getRequestData());

        www.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
        www.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        // On a failed request the popup stays open, so the user can confirm again.
        if (www.error != null)
        {
            GameManager.instance.showToast("Something went wrong, please check your Internet connection");
            GameManager.instance.stopLoader();
        }
        else
        {
            GameManager.instance.stopLoader();
            Debug.Log(www.downloadHandler.text);

            

            // On success the popup closes and the kits are refetched, which re-renders the buttons
            // with the new key count.
            transform.Find("Container/Viewport/KitTab/PopupNotEnough").gameObject.SetActive(false);

            GameManager.instance.showToast("Key has been added!");

            
            StartCoroutine(getAndRenderKits());
        }

        
    }
    /// <summary>
    /// Fetches the coin offers with GET. On a good response it caches them in shop_data and renders
    /// the coins tab.
    /// </summary>
    private IEnumerator CheckGetAndRenderShopOfferData()
    {
        string url = ApiHelper.oneStopPageOfferUrl();

        WWW www = new WWW(url, null, ApiHelper.getHeader());

        yield return www;

        if (checkServerResponseAndHandleErrors(www))
        {
            shop_data = ShopData.createFromJSON(www.text);
            Debug.Log(www.text);

            renderShopData();
        }
    }

    /// <summary>
    /// Opens a kit, whether free or paid with keys, by posting its type to the kits URL; the GET to
    /// the same URL only lists kits. The result holds the rewards used by the animation.
    /// </summary>
    IEnumerator openKitWithKey(string kit_type)
    {

        GameManager.instance.startLoader();

        RequestDataModel data = new RequestDataModel();

        data.addField("kit_type", kit_type);

        UnityWebRequest www = new UnityWebRequest(ApiHelper.getStoreKeyKits(), "POST");

        byte[] bodyRaw = Encoding.UTF8.GetBytes(data.getRequestData());

        www.uploadHandler = (UploadHandler)new UploadHandlerRaw(bodyRaw);
        www.downloadHandler = (DownloadHandler)new DownloadHandlerBuffer();

        www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        if (www.error != null)
        {
            GameManager.instance.showToast("Something went wrong, please check your Internet connection");
            GameManager.instance.stopLoader();
        }
        else
        {
            GameManager.instance.stopLoader();
            Debug.Log(www.downloadHandler.text);

            // If the request failed, nothing below runs and the loader is already stopped.
            KitData kit_data = KitData.createFromJSON(www.downloadHandler.text);

            // The remaining-key counts handed to the animation are the cached counts, less the
            // required keys for the kit that was opened with keys. Free opens use no keys.
            kit_animation.GetComponent<KitAnimationController>().setRewardData(kit_data.rewards, 
                store_kit_data.kits[0].available_keys - keysSpent(store_kit_data.kits[0], kit_type),
                store_kit_data.kits[1].available_keys - keysSpent(store_kit_data.kits[1], kit_type));

            // Both branches hide the kit tab. Only the animation variant differs: 1 for any type
            // containing "BASIC", 2 for all other types.
            if (kit_type.Contains("BASIC"))
            {
                transform.Find("Container/Viewport/KitTab").gameObject.SetActive(false);
                kit_animation.GetComponent<KitAnimationController>().playAnimation(1, kit_type);
            }
            else
            {
                transform.Find("Container/Viewport/KitTab").gameObject.SetActive(false);
                kit_animation.GetComponent<KitAnimationController>().playAnimation(2, kit_type);
            }

        }
    }

    /// <summary>
    /// Type matching is exact string equality, which holds because callers pass a kits[i].type from
    /// the same cache. For example, an Elite open of a paid kit that requires 3 keys, with 5
    /// available, gives Sponsor an unchanged count and Elite 5 - 3 = 2.
    /// </summary>
    private int keysSpent(StoreKit kit, string kit_type)
    {
        if (kit.type == kit_type && !kit.is_free)
        {
            return kit.keys_required;
        }
        return 0;
    }

    /// <summary>
    /// Hides the kit tab and the animation so they do not appear when the panel is next shown;
    /// HardCurrencyTab is left as it was.
    /// </summary>
    private void OnDisable()
    {
        transform.Find("Container/Viewport/KitTab").gameObject.SetActive(false);
        kit_animation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds both kit panels from store_kit_data and rebinds every kit button; it runs after
    /// each successful kit fetch.
    /// </summary>
    private void renderKitsData()
    {

        firebaseSetScreen("sponsor_kits", "MARKET");
        Transform kit_panel = transform.Find("Container/Viewport/KitTab");
        // Titles and key costs are set before the free check, so the cost text is up to date even
        // when the free branch hides it.
        kit_panel.Find("Sponsor/Header/Text").GetComponent<Text>().text = store_kit_data.kits[0].title;
        kit_panel.Find("Elite/Header/Text").GetComponent<Text>().text = store_kit_data.kits[1].title;

        kit_panel.Find("Sponsor/Kit/Button/Value").GetComponent<Text>().text = store_kit_data.kits[0].keys_required.ToString();
        kit_panel.Find("Elite/Kit/Button/Value").GetComponent<Text>().text = store_kit_data.kits[1].keys_required.ToString();

        // A paid kit shows its key cost and a countdown to its next free open, fed from time_left.
        if (!store_kit_data.kits[0].is_free) {
            kit_panel.Find("Sponsor/Kit/Button/OpenFree").gameObject.SetActive(false);
            kit_panel.Find("Sponsor/Kit/Button/Open").gameObject.SetActive(true);
            kit_panel.Find("Sponsor/Kit/Button/Key").gameObject.SetActive(true);
            kit_panel.Find("Sponsor/Kit/Button/Value").gameObject.SetActive(true);
            kit_panel.Find("Sponsor/Timer").gameObject.SetActive(true);

            kit_panel.Find("Sponsor/Timer/Text").GetComponent<CountDownTimer>().time_left = store_kit_data.kits[0].time_left;
            kit_panel.Find("Sponsor/Timer/FreeinText").GetComponent<Text>().text = "Free in ";


            // Example: keys_required 2 with available_keys 2 binds the open action; with 1
            // available, the click shows the popup that buys a key for hitcoins_needed coins.
            if (store_kit_data.kits[0].keys_required <= store_kit_data.kits[0].available_keys)
            {
                kit_panel.Find("Sponsor/Kit/Button").GetComponent<Button>().onClick.RemoveAllListeners();
                kit_panel.Find("Sponsor/Kit/Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    firebaseTracker("sponsor_kit", "opened_with_key");
                    StartCoroutine(openKitWithKey(store_kit_data.kits[0].type));

                    // The refetch starts at the same moment as the open request, not after it, so
                    // the two requests run in parallel.
                    StartCoroutine(getAndRenderKits());
                });
            }
            else
            {
                kit_panel.Find("Sponsor/Kit/Button").GetComponent<Button>().onClick.RemoveAllListeners();
                kit_panel.Find("Sponsor/Kit/Button").GetComponent<Button>().onClick.AddListener(() =>
                {

                    firebaseTracker("sponsor_kit", "insufficient_keys");
                    renderNotEnoughKeysPopup(store_kit_data.kits[0].type, store_kit_data.kits[0].hitcoins_needed, store_kit_data.kits[0].title);
                    
                });
            }

        } else {
            // A free kit hides the timer and the key cost and shows the FREE label in their place.
            kit_panel.Find("Sponsor/Timer").gameObject.SetActive(false);
            kit_panel.Find("Sponsor/Kit/Button/OpenFree").gameObject.SetActive(true);
            kit_panel.Find("Sponsor/Kit/Button/OpenFree").GetComponent<Text>().text = "FREE";
            kit_panel.Find("Sponsor/Kit/Button/Open").gameObject.SetActive(false);
            kit_panel.Find("Sponsor/Kit/Button/Key").gameObject.SetActive(false);
            kit_panel.Find("Sponsor/Kit/Button/Value").gameObject.SetActive(false);

            kit_panel.Find("Sponsor/Kit/Button").GetComponent<Button>().onClick.RemoveAllListeners();
            kit_panel.Find("Sponsor/Kit/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                firebaseTracker("sponsor_kit", "opened_free");
                // A free open uses the same request as a keyed open; keysSpent returns 0 for a
                // free kit, so the key counts given to the animation stay the same.
                StartCoroutine(openKitWithKey(store_kit_data.kits[0].type));
            });
        }

        // The Elite panel follows the same rules as the Sponsor panel, using kits[1].
        if (!store_kit_data.kits[1].is_free) {
            kit_panel.Find("Elite/Kit/Button/OpenFree").gameObject.SetActive(false);
            kit_panel.Find("Elite/Kit/Button/Open").gameObject.SetActive(true);
            kit_panel.Find("Elite/Kit/Button/Key").gameObject.SetActive(true);
            kit_panel.Find("Elite/Kit/Button/Value").gameObject.SetActive(true);
            kit_panel.Find("Elite/Timer").gameObject.SetActive(true);

            kit_panel.Find("Elite/Timer/Text").GetComponent<CountDownTimer>().time_left = store_kit_data.kits[1].time_left;
            kit_panel.Find("Elite/Timer/FreeinText").GetComponent<Text>().text = "Free in ";


            if (store_kit_data.kits[1].keys_required <= store_kit_data.kits[1].available_keys)
            {
                kit_panel.Find("Elite/Kit/Button").GetComponent<Button>().onClick.RemoveAllListeners();
                kit_panel.Find("Elite/Kit/Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    firebaseTracker("elite_kit", "opened_with_key");
                    StartCoroutine(openKitWithKey(store_kit_data.kits[1].type));
                   
                    StartCoroutine(getAndRenderKits());
                });
            }
            else
            {
                kit_panel.Find("Elite/Kit/Button").GetComponent<Button>().onClick.RemoveAllListeners();
                kit_panel.Find("Elite/Kit/Button").GetComponent<Button>().onClick.AddListener(() =>
                {
                    firebaseTracker("elite_kit", "insufficient_keys");
                    renderNotEnoughKeysPopup(store_kit_data.kits[1].type, store_kit_data.kits[1].hitcoins_needed, store_kit_data.kits[1].title);
                });
            }
        } else {
            kit_panel.Find("Elite/Kit/Button/OpenFree").gameObject.SetActive(true);
            kit_panel.Find("Elite/Kit/Button/OpenFree").GetComponent<Text>().text = "FREE";
            kit_panel.Find("Elite/Kit/Button/Open").gameObject.SetActive(false);
            kit_panel.Find("Elite/Kit/Button/Key").gameObject.SetActive(false);
            kit_panel.Find("Elite/Kit/Button/Value").gameObject.SetActive(false);

            kit_panel.Find("Elite/Timer").gameObject.SetActive(false);

            kit_panel.Find("Elite/Kit/Button").GetComponent<Button>().onClick.RemoveAllListeners();
            kit_panel.Find("Elite/Kit/Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                firebaseTracker("elite_kit", "opened_free");
                StartCoroutine(openKitWithKey(store_kit_data.kits[1].type));
            });
        }
    }



    /// <summary>
    /// Product cards are drawn only on Android and iPhone builds. On any other platform the coins
    /// tab is left as it is.
    /// </summary>
    private void renderShopData()
    {

        firebaseSetScreen("coins_store", "MARKET");

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (isInitialized())
            {
                renderUnityStoreProductCards();

                return;
            }
            // When purchasing is not yet initialized, this only starts initialization and draws no
            // cards.
            initializePurchasing();
            


            return;
        }
    }

    /// <summary>
    /// Fills the coin package slots from the store's products and the cached offers. It returns at
    /// once if the panel is not active in the hierarchy.
    /// </summary>
    public override void renderUnityStoreProductCards()
    {

        if (!transform.gameObject.activeInHierarchy)
        {
            return;
        }

        float rate = 0;

        foreach (Product p in store_controller.products.all) {
            if (p.availableToPurchase) {
                
                if(p.definition.storeSpecificId == base_price_product_id)
                {
                    rate = (float) p.metadata.localizedPrice / base_price_product_quantity;
                }

               

            }
        }

        // The only slots touched are the panels named 1 through 10. Each one is hidden and has its
        // listeners cleared, so a slot left over from an earlier render is neither shown nor
        // bought twice.
        for (var count = 1; count <= 10; count++)
        {
            string id = "hard_currency_package (" + count + ")";

            Transform product_panel = transform.Find("Container/Viewport/HardCurrencyTab/ScrollView/Viewport/Content/" + id);
            product_panel.gameObject.SetActive(false);

            product_panel.GetComponent<Button>().onClick.RemoveAllListeners();
            product_panel.Find("Price").GetComponent<Button>().onClick.RemoveAllListeners();
        }

        // Slots are filled in order from package_counter. When the user is not eligible for the
        // one-time offer, filling starts at slot 2, so the first matched product goes into
        // "hard_currency_package (2)".
        int package_counter = 1;

        // In both branches the OneTime badge on the content's second child is hidden first;
        // eligible cards turn their own badge back on below.
        if (!shop_data.is_eligible_for_one_time)
        {
            package_counter = 2;
            transform.Find("Container/Viewport/HardCurrencyTab/ScrollView/Viewport/Content/")
                   .GetChild(1).Find("OneTime").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Container/Viewport/HardCurrencyTab/ScrollView/Viewport/Content/")
                  .GetChild(1).Find("OneTime").gameObject.SetActive(false);
        }

        foreach (Product product in store_controller.products.all)
        {

			// Declared inside the loop, so each card's purchase listener captures its own product
			// id and not the last one.
			string hard_currency_pack_name = product.definition.id;
            // Logs the store-specific id from index 28 when the id is longer than 28 characters,
            // and the whole id otherwise.
            Debug.Log("store specified " + (product.definition.storeSpecificId.Length > 28
                ? product.definition.storeSpecificId.Substring(28) : product.definition.storeSpecificId));

            // A product gets a card only if its definition id matches a server SKU. The first
            // match supplies the quantity, and products without a match are skipped without using
            // up a slot.
            List<HardCurrency> hard_currency = shop_data.hard_currency_package.Where(p => p.sku == product.definition.id).ToList();


            if (hard_currency.Count > 0) {
                HardCurrency c = hard_currency[0];

                string id = "hard_currency_package (" + package_counter + ")";
                Transform product_panel = transform.Find("Container/Viewport/HardCurrencyTab/ScrollView/Viewport/Content/" + id);
                product_panel.gameObject.SetActive(true);

                product_panel.Find("Quantity").GetComponent<Text>().text = "" + c.quantity;
                product_panel.Find("Price/Rate").GetComponent<Text>().text = product.metadata.localizedPriceString;

                // Eligible users see a "+quantity" badge equal to the pack's own quantity; for
                // example, a 500-coin pack shows "+500".
                if (shop_data.is_eligible_for_one_time)
                {
                    product_panel.Find("OneTime").gameObject.SetActive(true);
                    product_panel.Find("OneTime/Rate").GetComponent<Text>().text = "+" + (c.quantity);
                }
                else
                {
                    product_panel.Find("OneTime").gameObject.SetActive(false);
                }

                // Both the card and its price button buy the same product; their listeners were
                // cleared above, so each click makes one purchase call.
                product_panel.GetComponent<Button>().onClick.AddListener(() => {
                    this.buyProductID(hard_currency_pack_name);
                });

                product_panel.Find("Price").GetComponent<Button>().onClick.AddListener(() => {
                    this.buyProductID(hard_currency_pack_name);
                });
                package_counter++;
            }
        }

       
    }

}
