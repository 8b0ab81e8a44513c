/*
 * Drives the shop end to end against a TestServer. buildShop gives the popup canvas's Shop node
 * every button, text, timer and panel the shop reads, toast reads the toast panel, and the single
 * test enters through the dashboard's Store button. The user's 50 coins, from the dashboardData
 * reply, afford the Sponsor key (30) but not the Elite key (80). So one key must reach
 * kits/buyKeys with its kit type and quantity, and the other must only raise a toast. The Coins
 * tab must then request users/getShopDetails.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The shop (ShopController) opened from the bottom bar's Store: keys bought with coins, and the
/// coins tab's request for its packs.
[Collection("engine")]
public class ShopTests
{
    /// <summary>
    /// What ShopController looks up under the shop: its tabs, its header, the two kits' panels and
    /// the popup that offers a key for coins.
    /// </summary>
    static Transform buildShop(GameManager game_manager)
    {
        // Find returns null if the dashboard's popup canvas has no Shop child, so this relies on
        // the dashboard having built it before buildShop is called.
        Transform shop = game_manager.popup_canvas.Find("Shop");
        // Paths are relative to shop. Of these, the test clicks the Coins tab, both kit buttons
        // and the popup's Confirm.
        foreach (string button in new string[] { "Menu/Sponsor", "Menu/Coins", "Close", "Container/Viewport/KitTab/Sponsor/Kit/Button",
            "Container/Viewport/KitTab/Elite/Kit/Button", "Container/Viewport/KitTab/PopupNotEnough/Body/Header/Close",
            "Container/Viewport/KitTab/PopupNotEnough/Body/NoBtn", "Container/Viewport/KitTab/PopupNotEnough/Body/Confirm" })
        {
            Scenes.add<Button>(shop, button);
        }
        // The popup's Body/Text is the message the test compares word for word after a kit button
        // is clicked.
        foreach (string text in new string[] { "HeaderImage/Hitcoins/Text", "HeaderImage/Finance/Text", "HeaderImage/Keys/Val1", "HeaderImage/Keys/Val2",
            "Container/Viewport/KitTab/PopupNotEnough/Body/Text", "Container/Viewport/KitTab/PopupNotEnough/Body/Confirm/Val" })
        {
            Scenes.add<Text>(shop, text);
        }
        // These kit names match the titles in the kits reply, and the test waits on
        // Elite/Header/Text reading Elite as its sign that the reply has been applied.
        foreach (string kit in new string[] { "Sponsor", "Elite" })
        {
            Transform panel = Scenes.node(shop, "Container/Viewport/KitTab/" + kit);
            foreach (string text in new string[] { "Header/Text", "Kit/Button/Value", "Timer/FreeinText" })
            {
                Scenes.add<Text>(panel, text);
            }
            Scenes.add<CountDownTimer>(panel, "Timer/Text");
            // The returned Transforms are discarded, so these calls matter only for the nodes they
            // leave under the panel.
            foreach (string part in new string[] { "Kit/Button/OpenFree", "Kit/Button/Open", "Kit/Button/Key" })
            {
                Scenes.node(panel, part);
            }
        }
        // The popup and the coins tab start inactive, so the shop opens on the kit tab with no
        // popup showing.
        Scenes.node(shop, "Container/Viewport/KitTab/PopupNotEnough").gameObject.SetActive(false);
        Scenes.node(shop, "Container/Viewport/HardCurrencyTab").gameObject.SetActive(false);
        Scenes.add<KitAnimationController>(shop, "Container/Viewport/KitAnimation");
        foreach (string part in new string[] { "Menu/Sponsor/NotSelected", "Menu/Sponsor/Divider", "Menu/Coins/NotSelected", "Menu/Coins/Divider" })
        {
            Scenes.node(shop, part);
        }
        return shop;
    }

    /// <summary>
    /// The toast's text while it shows, "" otherwise.
    /// </summary>
    static string toast(GameManager game_manager)
    {
        // Returning "" when the panel is inactive lets RunUntil poll this without the text being
        // read. activeSelf is checked, not activeInHierarchy.
        return game_manager.toast_panel.gameObject.activeSelf ? game_manager.toast_panel.Find("Toast/Text").GetComponent<Text>().text : "";
    }

    [Fact]
    public void AKeyBoughtWithCoinsGoesToTheServerTooFewCoinsBuyNoneAndTheCoinsTabAsksForItsPacks()
    {
        Host.Reset();
        using (TestServer server = new TestServer())
        {
            // DASHBOARD is an unclosed JSON prefix that each test completes. Here it gains
            // current_user_data with 50 coins, which lies between the two kits' hitcoins_needed of
            // 30 and 80.
            server.replies["users/dashboardData"] = DashboardTests.DASHBOARD + ",\"current_user_data\":{\"availaible_hitcoins\":50}}";
            server.replies["kits"] = "{\"kits\":[{\"type\":\"SPONSOR_BASIC\",\"title\":\"Sponsor\",\"keys_required\":1,\"hitcoins_needed\":30},"
                + "{\"type\":\"ELITE\",\"title\":\"Elite\",\"keys_required\":1,\"hitcoins_needed\":80}]}";
            server.replies["kits/buyKeys"] = "{\"status\":\"success\"}";
            server.replies["users/getShopDetails"] = "{\"hard_currency_package\":[{\"sku\":\"coins_100\",\"quantity\":100}]}";
            GameManager game_manager = DashboardTests.dashboard();
            Transform shop = buildShop(game_manager);
            Transform kits = shop.Find("Container/Viewport/KitTab");
            Transform popup = kits.Find("PopupNotEnough");
            // Waits for the dashboard data to land before the shop opens, so the coin checks below
            // run against 50.
            Assert.True(Host.RunUntil(() => game_manager.current_user_data.availaible_hitcoins == 50, 600));

            game_manager.page_layout.Find("BottomMenu/Store").GetComponent<Button>().onClick.Invoke();
            // Waits until the kits reply has filled the panel headers before any kit button is
            // clicked.
            Assert.True(Host.RunUntil(() => kits.Find("Elite/Header/Text").GetComponent<Text>().text == "Elite", 600));
            kits.Find("Sponsor/Kit/Button").GetComponent<Button>().onClick.Invoke();
            // The message carries the Sponsor kit's title and its hitcoins_needed, 30, from the
            // kits reply.
            Assert.Equal("You don't have any Sponsor keys left. Would you like to spend 30 coins to purchase one?", popup.Find("Body/Text").GetComponent<Text>().text);
            popup.Find("Body/Confirm").GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.RunUntil(() => toast(game_manager) == "Key has been added!", 600));
            // The body names the kit by its type string, not its title, and asks for one key.
            Assert.Equal("{\"kit_type\":\"SPONSOR_BASIC\",\"quantity\":1}", server.bodies["kits/buyKeys"]);

            // Elite needs 80 coins against 50. The toast is checked at once, with no RunUntil, so
            // the refusal is set synchronously on Confirm.
            kits.Find("Elite/Kit/Button").GetComponent<Button>().onClick.Invoke();
            popup.Find("Body/Confirm").GetComponent<Button>().onClick.Invoke();
            Assert.Equal("You don't have enough coins", toast(game_manager));

            // The coins tab asks the game server for its packs; the key that was too dear was not bought.
            shop.Find("Menu/Coins").GetComponent<Button>().onClick.Invoke();
            // StartsWith is used because requests are recorded as "METHOD path?query" and a query
            // may follow the path.
            Assert.True(Host.RunUntil(() => server.requests.Any(request => request.StartsWith("GET users/getShopDetails")), 600));
            // Exactly one buyKeys POST over the whole test confirms that the Elite confirm sent
            // nothing.
            Assert.Single(server.requests, request => request.StartsWith("POST kits/buyKeys"));
        }
    }
}
