/*
 * Builds the request URLs and auth header the game uses to reach its server, and offers a small
 * Rijndael string encryptor. Each public endpoint method picks a path and passes it to one of
 * three private builders. All three builders end the URL with the app version and a platform tag
 * as query parameters. When onboarding is marked finished in PlayerPrefs and the device has no
 * network, each builder also shows a toast through the GameManager singleton. The URL is still
 * returned after the toast.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using System.Security.Cryptography;
using System.Text;

public class ApiHelper : MonoBehaviour {

    /// <summary>
    /// Selected when link_type is "BASE"; any other link_type value selects ANALYTICS_URL.
    /// </summary>
    private const string BASE_URL = "https://game-server.example/api";
    private const string ANALYTICS_URL = "https://tracker.game-server.example/api/analytics";
    /// <summary>
    /// Sent as the app_version query value on every URL built here, so the server sees 2 for this
    /// build.
    /// </summary>
    public const int APP_VERSION = 2;

    /// <summary>
    /// Encrypts with Rijndael in CBC mode with PKCS7 padding, using a 256-bit key and a 256-bit
    /// block, and returns Base64 text.
    /// </summary>
    public class Encryption {

        /// <summary>
        /// Encrypts a string.
        /// </summary>
        /// <param name="prm_text_to_encrypt">Text To Be Encrypted</param>
        /// <param name="prm_key">Must be of 32 bytes</param>
        /// <param name="prm_iv">Must be of 32 bytes</param>
        public string encryptString(string prm_text_to_encrypt, string prm_key, string prm_iv) {
            string sEncrypted = prm_text_to_encrypt;

            // A 256-bit block is 32 bytes. The IV's UTF-8 bytes must therefore be exactly 32 long,
            // and so must the key's, or CreateEncryptor rejects them. Multi-byte characters count
            // as several bytes.
            RijndaelManaged objrij = new RijndaelManaged();
            objrij.Padding = PaddingMode.PKCS7;
            objrij.Mode = CipherMode.CBC;
            objrij.KeySize = 256;
            objrij.BlockSize = 256;
            var encoding = new System.Text.UTF8Encoding();
            byte[] byte_key = encoding.GetBytes(prm_key);
            byte[] byte_iv = encoding.GetBytes(prm_iv);

            var encryptor = objrij.CreateEncryptor(byte_key, byte_iv);

            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            // The plaintext goes through ASCII, not UTF-8 like the key. Any character outside
            // ASCII is replaced by '?' before encryption.
            byte[] toEncrypt = Encoding.ASCII.GetBytes(sEncrypted);
            csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
            // Writes the padded final block; without it the last partial block would never reach
            // msEncrypt. For example, 10 input bytes pad to one 32-byte block, giving 44 Base64
            // characters. Exactly 32 input bytes gain a whole padding block, giving 64 bytes.
            csEncrypt.FlushFinalBlock();
            return Convert.ToBase64String(msEncrypt.ToArray());
        }

        /// <summary>
        /// Generate The Key And IV
        /// </summary>
        public static void GenerateKeyIV(out string key, out string IV) {
            // Uses the same cipher settings as encryptString, so GenerateKey and GenerateIV each
            // produce 32 random bytes.
            RijndaelManaged objrij = new RijndaelManaged() {
                Padding = PaddingMode.PKCS7,
                Mode = CipherMode.CBC,
                KeySize = 256,
                BlockSize = 256
            };
            objrij.GenerateKey();
            objrij.GenerateIV();
            // 32 bytes in Base64 is 44 characters, for both key and IV.
            key = Convert.ToBase64String(objrij.Key);
            IV = Convert.ToBase64String(objrij.IV);
        }
    }

    /// <summary>
    /// Joins a root URL and a path with "/". With use_app_version it appends a query that starts
    /// with "?", so url_path must not already carry a query. Example: "site/index" becomes
    /// root/site/index?app_version=2&amp;app_type=UNITY_ followed by the RuntimePlatform name, such
    /// as Android.
    /// </summary>
    private static string getUrl(string url_path, string link_type = "BASE", bool use_app_version = true) {
        if (PlayerPrefs.GetInt("is_ftue_ended", 0) == 1 && Application.internetReachability == NetworkReachability.NotReachable)
            GameManager.instance.showToast("Check your Internet connection".ToUpper());
        string url = "";
        if (link_type == "BASE")
            url = BASE_URL + "/" + url_path;
        else
            url = ANALYTICS_URL + "/" + url_path;

        if (use_app_version) {
            url += "?" + "app_version=" + APP_VERSION + "&" + "app_type=" + "UNITY_" + Application.platform.ToString();
            Debug.Log(url);
        }           
        return url;
    }

    /// <summary>
    /// Builds the bare path first, adds each attribute as a path segment, then adds the query.
    /// Attributes are appended unescaped. Example: startKitTimer("7") gives
    /// root/chests/startTimer/7?app_version=2&amp;app_type=UNITY_…. An empty list gives the plain
    /// path, and an empty attribute leaves a trailing "/".
    /// </summary>
    private static string getUrl(string url_path, List<string> attributes, string link_type = "BASE") {
        if (PlayerPrefs.GetInt("is_ftue_ended", 0) == 1 && Application.internetReachability == NetworkReachability.NotReachable)
            GameManager.instance.showToast("Check your Internet connection".ToUpper());
        // The nested call runs the same connectivity check again, so with no network both checks
        // can show the toast.
        string url = getUrl(url_path, link_type, false);
        foreach (string attr in attributes) {
            url += "/" + attr;
        }
        url += "?" + "app_version=" + APP_VERSION + "&" + "app_type=" + "UNITY_" + Application.platform.ToString();
        Debug.Log(url);
        return url;
    }

    /// <summary>
    /// Puts attrib in the path and match_id in the query, ahead of the version parameters. Example:
    /// getSetOrderData("12") gives root/matches/lineup/PRIMARY?match_id=12&amp;app_version=2&amp;….
    /// match_id is not escaped.
    /// </summary>
    private static string getUrlForLineup(string url_path, string attrib, string match_id) {
        if (PlayerPrefs.GetInt("is_ftue_ended", 0) == 1 && Application.internetReachability == NetworkReachability.NotReachable)
            GameManager.instance.showToast("Check your Internet connection".ToUpper());
        string url = getUrl(url_path, link_type: "BASE", use_app_version: false);
        url += "/" + attrib;

        url += "?" + "match_id" + "=" + match_id;

        url += "&" + "app_version=" + APP_VERSION + "&" + "app_type=" + "UNITY_" + Application.platform.ToString();
        Debug.Log(url);
        return url;
    }

    /// <summary>
    /// Returns a new dictionary on each call, so the single Add can never hit a duplicate key. The
    /// token is whatever GameManager currently holds.
    /// </summary>
    public static Dictionary<string, string> getHeader() {
        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("x-auth-token", GameManager.instance.getExistingAuthToken());
        return header;
    }

    public static string indexAPI() {
        return getUrl("site/index");
    }

    public static string lockedFeatures() {
        return getUrl("users/features");
    }

    public static string userLogin() {
        return getUrl("site/login");
    }

    public static string registerUser() {
        return getUrl("site/register");
    }

    public static string registerNewUser() {
        return getUrl("site/signup");
    }

    public static string registerNewTestUser() {
        return getUrl("site/signupForTestUser");
    }

    public static string createTeam() {
        return getUrl("users/createUserTeam");
    }

    public static string getDashboardData() {
        return getUrl("users/dashboardData");
    }

    public static string getDashboardDotData() {
        return getUrl("users/dotsData");
    }

    public static string registerWithFacebook() {
        return getUrl("site/facebookSignup");
    }

    /// <summary>
    /// Calling ToString on a string returns the same text, so the id goes into the path as given.
    /// </summary>
    public static string startKitTimer(string id) {
        return getUrl("chests/startTimer", new List<string> { id.ToString() });
    }

    public static string collectKit(string id) {
        return getUrl("chests/collect", new List<string> { id.ToString() });
    }

    public static string getLeagueData() {
        return getUrl("league/show");
    }

    public static string markFtueStep() {
        return getUrl("users/markFtueStep");
    }

    public static string getOrangeAndPurpleCap() {
        return getUrl("league/orangeAndPurpleCap");
    }

    public static string getPlayersData() {
        return getUrl("players");
    }

    public static string getFixturesPageData() {
        return getUrl("teams/matches");
    }

    public static string getTeamsData() {
        return getUrl("matches/getTeamsToPlay");
    }

    public static string createQuickMatch(string opponent_team_id) {
        return getUrl("matches/createQuickMatch", new List<string> { opponent_team_id.ToString() });
    }

    public static string getQuickMatchData(string match_id) {
        return getUrl("matches/quickMatchData", new List<string> { match_id.ToString() });
    }

    public static string getQuickMatchPageData() {
        return getUrl("users/quickMatchPage");
    }

    public static string setTeamNameAndCity() {
        return getUrl("users/updateName");
    }

    public static string changeUserName() {
        return getUrl("users/changeUserName");
    }

    public static string getMatchCardsData() {
        return getUrl("dummy/matchBoosterCards");
    }

    public static string markPushNotificationSeen() {
        return getUrl("users/markPushNotificationSeen");
    }

    public static string oneStopPageOfferUrl() {
        return getUrl("users/getShopDetails");
    }

    public static string registerUserPushDevice() {
        return getUrl("users/registerUserPushDevice");
    }

    public static string endQuickMatch() {
        return getUrl("matches/endQuickMatch");
    }

    public static string catalogueData() {
        return getUrl("catalogues/initialize");
    }

    public static string getLeaderboard() {
        return getUrl("users/leaderBoard");
    }

    public static string getScoutPlayers() {
        return getUrl("players/recruit");
    }

    public static string getStoreKeyKits() {
        return getUrl("kits");
    }

    public static string buyStoreKeys() {
        return getUrl("kits/buyKeys");
    }

    public static string getWorldTour() {
        return getUrl("campaigns");
    }

    /// <summary>
    /// The int id is part of the path string, so no attribute segment is added. For example, id 3
    /// gives campaign/3 before the query.
    /// </summary>
    public static string getWorldTourCountry(int id) {
        return getUrl("campaign/" + id);
    }

    public static string getPlayerProfileData(string player_id) {
        return getUrl("players", new List<string> { player_id.ToString() });
    }

    public static string getPlayerStatsData(string player_id) {
        return getUrl("players/stats", new List<string> { player_id.ToString() });
    }

    public static string trainPlayer(string player_id) {
        return getUrl("players/train", new List<string> { player_id.ToString() });
    }

    /// <summary>
    /// Yields the same URL as trainPlayer for the same player_id.
    /// </summary>
    public static string trainPlayerNew(string player_id) {
        return getUrl("players/train", new List<string> { player_id.ToString() });
    }

    public static string useChokeCards(string player_id) {
        return getUrl("players/useChokeCards", new List<string> { player_id.ToString() });
    }

    public static string applyTrait(string player_id) {
        return getUrl("players/applyTrait", new List<string> { player_id.ToString() });
    }

    public static string viewMatch(string id) {
        return getUrl("matches/view", new List<string> { id.ToString() });
    }

    /// <summary>
    /// type becomes the path segment after matches/lineup, so callers can request lineups other
    /// than "PRIMARY".
    /// </summary>
    public static string getSetOrderData(string match_id, string type = "PRIMARY") {
        return getUrlForLineup("matches/lineup", type, match_id);
    }

    public static string saveMatchOrder(string match_id) {
        return getUrl("matches/lineup");
    }

    public static string playHomeMatch(string id) {
        return getUrl("matches/play", new List<string> { id.ToString() });
    }

    public static string getNextMatchEvent(string prev_event_id) {
        return getUrl("matches/getNextEvent", new List<string> { prev_event_id.ToString() });
    }

    public static string getMatchSummary(string match_id) {
        return getUrl("matches/matchSummary", new List<string> { match_id.ToString() });   
    }

    public static string loadInnings(string match_id) {
        return getUrl("matches/loadInnings", new List<string> { match_id.ToString() });
    }

    public static string getYouthScoutPlayer() {
        return getUrl("jerseys/scoutPlayer");
    }

    public static string getScoutPageData() {
        // The trailing slash in the path yields jerseys/?app_version=….
        return getUrl("jerseys/");
    }

    public static string getF5CaptainModeSimulationData(int id) {
        return getUrl("f5Pool/captainModeF5PoolMatchData", new List<string> { id.ToString() });
    }

    /// <summary>
    /// Integer overloads turn the number into text and hand it to the string overload, so all three
    /// encode the same way.
    /// </summary>
    public static string getParamString(string key, int value) {
        return getParamString(key, "" + value);
    }

    public static string getParamString(string key, long value) {
        return getParamString(key, "" + value);
    }

    public static string getParamString(string key, string value) {
        // Escapes key and value separately and joins them with "=", giving one pair without any
        // "&" or "?". Example: ("team name", "A&B") gives "team%20name=A%26B".
        return Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value);
    }

    /// <summary>
    /// Ends The Captain Mode Match.
    /// </summary>
    public static string endCaptainModeF5PoolMatch() {
        // Uses the same server path as endQuickMatch.
        return getUrl("matches/endQuickMatch");
    }

    public static string scheduleLocalPn() {
        return getUrl("localPns/schedule");
    }

    public static string rescheduleLocalPn() {
        return getUrl("localPns/reschedule");
    }

    public static string markLocalPnClicked() {
        return getUrl("localPns/markClicked");
    }

    public static string unityInAppPurchase() {
        return getUrl("paymentOrders/unityInAppPurchase");
    }

    public static string checkIfPurchaseRequestProcessed() {
        return getUrl("paymentOrders/checkIfPurchaseRequestProcessed");
    }

    public static string recordPaymentResponse() {
        return getUrl("paymentOrders/recordPaymentResponse");
    }

    public static string getTrainingCenterData() {
        return getUrl("users/trainingCenter");
    }

    public static string endTrainingUsingHitcoin() {
        return getUrl("users/endTrainingUsingHitcoins");
    }

    public static string endTraining() {
        return getUrl("users/endTraining");
    }

    public static string sendPlayerToTraining() {
        return getUrl("users/sendPlayerToTrainingCenter");
    }

    /// <summary>
    /// With the default empty team_id the URL ends in users/profilePage/ before the query.
    /// </summary>
    public static string getProfilePage(string team_id = "") {
        return getUrl("users/profilePage", new List<string> { team_id.ToString() });
    }

    /// <summary>
    /// As with getProfilePage, an empty match_id leaves a trailing slash after futureMatchPage.
    /// </summary>
    public static string getFutureMatchData(string match_id = "") {
        return getUrl("users/futureMatchPage", new List<string> { match_id.ToString() });
    }

    /// <summary>
    /// The empty path plus the "/" separator gives the analytics root followed by a slash and then
    /// the version query.
    /// </summary>
    public static string recordAppEvents() {
        return getUrl("", link_type: "ANALYTICS");
    }

    public static string getCityPageData() {
        return getUrl("users/cityPage");
    }

    public static string getLeaderboardData() {
        return getUrl("users/cityLeaderboard");
    }
}
