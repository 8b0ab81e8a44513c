using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json.Linq;
using Firebase;
using Firebase.Auth;

/// <summary>
/// Static helpers shared by the screens: money, stats and name formatting, colours from hex text,
/// random names, tips and numbers, device and Firebase ids, the image cache on disk and the app
/// event tracker.
/// </summary>
public class AppHelper
{
    /// <summary>
    /// Player names for the two first-time stars when the catalogue has not been loaded, which is
    /// always the case on a first launch.
    /// </summary>
    static List<string> player_names = new List<string>()
    {
        "Arjun Mehta", "Rohan Desai", "Vikram Rathore", "Kabir Malhotra", "Aditya Rao", "Siddharth Iyer",
        "Karan Bhatia", "Nikhil Joshi", "Rahul Verma", "Aman Sethi", "Dev Chauhan", "Ishaan Kapoor"
    };

    static List<string> game_tips = new List<string>()
    {
        "Technical beats Powerful, Powerful beats Balanced, Balanced beats Unpredictable and Unpredictable beats Technical",
        "Use training cards on the player profile to level up your players and raise their power",
        "Beat every team on the World Tour map to conquer a country",
        "Fill a scout jersey to 2000 points to scout a new player",
        "Choke cards promote a player to his next star",
        "Start a kit's timer as soon as you win it, so it is ready to open sooner",
        "Set your batting order before a match: openers face the new ball",
        "A Left-handed Batsman can unsettle bowlers who are used to right-handers"
    };

    /// <summary>
    /// Persona colours, one per player image in turn: Technical, Powerful, Balanced, Unpredictable.
    /// </summary>
    static string[] player_type_colors = new string[] { "007FCFFF", "A30D21FF", "00A551FF", "F0D64AFF" };

    /// <summary>
    /// The signed-in Firebase user's id, set by setFirebaseId; empty while nobody is signed in.
    /// </summary>
    static string firebase_id = "";

    /// <summary>
    /// Whole amounts under 1000 as they are; thousands with "k" and millions with "M", cut (not
    /// rounded) to one decimal, e.g. 4000 gives "4k", 46500 gives "46.5k" and 1250000 gives "1.2M".
    /// </summary>
    public static string formatMoney(long amount)
    {
        if (Math.Abs(amount) < 1000)
        {
            return amount.ToString();
        }
        if (Math.Abs(amount) < 1000000)
        {
            return shortAmount(amount, 1000) + "k";
        }
        return shortAmount(amount, 1000000) + "M";
    }

    static string shortAmount(long amount, long unit)
    {
        return (Math.Truncate(amount * 10.0 / unit) / 10).ToString("0.#", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Runs per dismissal; "-" while the batsman has never been out.
    /// </summary>
    public static string formatBatsmanAverage(int runs_scored, int innings, int not_out)
    {
        int outs = innings - not_out;
        if (outs <= 0)
        {
            return "-";
        }
        return ((float)runs_scored / outs).ToString("0.00");
    }

    /// <summary>
    /// Runs per 100 balls faced; "-" before the first ball.
    /// </summary>
    public static string formatStrikeRate(int runs_scored, int balls_faced)
    {
        if (balls_faced == 0)
        {
            return "-";
        }
        return ((float)runs_scored * 100 / balls_faced).ToString("0.00");
    }

    /// <summary>
    /// Runs conceded per wicket; "-" before the first wicket.
    /// </summary>
    public static string formatBowlerAverage(int runs_conceded, int wickets)
    {
        if (wickets == 0)
        {
            return "-";
        }
        return ((float)runs_conceded / wickets).ToString("0.00");
    }

    /// <summary>
    /// Runs conceded per over of six balls; "-" before the first ball.
    /// </summary>
    public static string formatEconomyString(int balls_bowled, int runs_conceded)
    {
        if (balls_bowled == 0)
        {
            return "-";
        }
        return ((float)runs_conceded * 6 / balls_bowled).ToString("0.00");
    }

    /// <summary>
    /// Balls bowled per wicket; "-" before the first wicket.
    /// </summary>
    public static string calculateBowlerStrikeRate(int balls_bowled, int wickets)
    {
        if (wickets == 0)
        {
            return "-";
        }
        return ((float)balls_bowled / wickets).ToString("0.00");
    }

    /// <summary>
    /// "RRGGBB" or "RRGGBBAA", with or without a leading "#"; without alpha the colour is opaque.
    /// </summary>
    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("#", "");
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = 255;
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// The persona colour of the player shown by this image, taken in turn from the four personas.
    /// </summary>
    public static Color getPlayerTypeColor(int image_id)
    {
        return hexToColor(player_type_colors[image_id % player_type_colors.Length]);
    }

    /// <summary>
    /// A name that fits max_length is kept. A longer one keeps its last word and shortens the
    /// words before it to initials, e.g. "VIRAT KOHLI" with 5 gives "V. KOHLI"; a single long word
    /// is cut to max_length followed by ".".
    /// </summary>
    public static string truncatePlayerName(string name, int max_length)
    {
        if (name.Length <= max_length)
        {
            return name;
        }
        return initialsAndLastName(name, max_length, ". ");
    }

    /// <summary>
    /// As truncatePlayerName with no space after the initials, e.g. "V.KOHLI".
    /// </summary>
    public static string truncatePlayerNameWithoutSpace(string name, int max_length)
    {
        if (name.Length <= max_length)
        {
            return name;
        }
        return initialsAndLastName(name, max_length, ".");
    }

    /// <summary>
    /// The match panels always show the first names cut to initial_length letters, e.g. "VIRAT
    /// KOHLI" with 1 gives "V. KOHLI"; a one-word name stays whole.
    /// </summary>
    public static string truncatePlayerNameInMatch(string name, int initial_length)
    {
        string[] words = name.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2)
        {
            return name;
        }
        string short_name = "";
        for (int i = 0; i < words.Length - 1; i++)
        {
            short_name += words[i].Substring(0, Math.Min(initial_length, words[i].Length)) + ". ";
        }
        return short_name + words[words.Length - 1];
    }

    /// <summary>
    /// A team name longer than max_length is cut to max_length followed by "..".
    /// </summary>
    public static string truncateTeamName(string name, int max_length)
    {
        if (name.Length <= max_length)
        {
            return name;
        }
        return name.Substring(0, max_length) + "..";
    }

    static string initialsAndLastName(string name, int max_length, string separator)
    {
        string[] words = name.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length < 2)
        {
            return name.Substring(0, max_length) + ".";
        }
        string short_name = "";
        for (int i = 0; i < words.Length - 1; i++)
        {
            short_name += words[i].Substring(0, 1) + separator;
        }
        return short_name + words[words.Length - 1];
    }

    /// <summary>
    /// Shows every object of the first list, then hides every object of the second.
    /// </summary>
    public static void showOrHideMultipleGameObjects(List<Transform> show, List<Transform> hide)
    {
        foreach (Transform item in show)
        {
            item.gameObject.SetActive(true);
        }
        foreach (Transform item in hide)
        {
            item.gameObject.SetActive(false);
        }
    }

    public static void showOrHideMultipleGameObjects(List<GameObject> show, List<GameObject> hide)
    {
        foreach (GameObject item in show)
        {
            item.SetActive(true);
        }
        foreach (GameObject item in hide)
        {
            item.SetActive(false);
        }
    }

    /// <summary>
    /// A random player name other than except_name: from the catalogue's names once the catalogue
    /// is loaded, otherwise from the names shipped here. OnBoardingController asks for a first name
    /// with "" and then for a second one that differs from it.
    /// </summary>
    public static string getRandomPlayerName(string except_name)
    {
        List<string> names = player_names;
        if (CatalougeHelper.instance != null && CatalougeHelper.instance.catalouge_data != null
            && CatalougeHelper.instance.catalouge_data.name != null && CatalougeHelper.instance.catalouge_data.name.Count > 1)
        {
            names = CatalougeHelper.instance.catalouge_data.name;
        }
        List<string> choices = new List<string>();
        foreach (string name in names)
        {
            if (name.Trim() != except_name)
            {
                choices.Add(name.Trim());
            }
        }
        return choices[UnityEngine.Random.Range(0, choices.Count)];
    }

    /// <summary>
    /// A user name from the loaded catalogue, for the test sign-up.
    /// </summary>
    public static string getRandomUsername()
    {
        return CatalougeHelper.instance.getRandomUserName();
    }

    /// <summary>
    /// A ten-digit mobile number starting with 9, for the test sign-up.
    /// </summary>
    public static string getRandomPhoneNumber()
    {
        string phone_number = "9";
        for (int i = 0; i < 9; i++)
        {
            phone_number += UnityEngine.Random.Range(0, 10);
        }
        return phone_number;
    }

    /// <summary>
    /// From min up to but not including max, so it can index an array of length max.
    /// </summary>
    public static int getRandomIntFrom(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static string getRandomGameTips()
    {
        return game_tips[UnityEngine.Random.Range(0, game_tips.Count)];
    }

    /// <summary>
    /// A random world tour opponent logo by index (WorldTourController draws 0 to 15).
    /// </summary>
    public static string getLogo(int index)
    {
        return "https://game-server.example/images/logos/logo_" + index + ".png";
    }

    public static string getDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// "IOS" on iPhone, otherwise "ANDROID".
    /// </summary>
    public static string getDeviceType()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return "IOS";
        }
        return "ANDROID";
    }

    /// <summary>
    /// Waits for Firebase to be ready, then keeps the signed-in user's id for the app events; it
    /// stays empty while nobody is signed in, as on an offline first launch.
    /// </summary>
    public static IEnumerator setFirebaseId()
    {
        Task<DependencyStatus> dependency_task = FirebaseApp.CheckAndFixDependenciesAsync();
        while (!dependency_task.IsCompleted)
        {
            yield return null;
        }
        FirebaseUser user = FirebaseAuth.DefaultInstance.CurrentUser;
        firebase_id = user != null ? user.UserId : "";
    }

    /// <summary>
    /// The image cached under file_name, or null when there is none (an empty name never has one).
    /// </summary>
    public static Texture2D getTextureFromFile(string file_name)
    {
        string path = Path.Combine(Application.persistentDataPath, file_name);
        if (file_name == "" || !File.Exists(path))
        {
            return null;
        }
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        return texture;
    }

    /// <summary>
    /// Caches a downloaded image as PNG under file_name. Nothing is kept for an empty name or a
    /// failed download (null texture).
    /// </summary>
    public static void saveTextureToFile(Texture2D texture, string file_name)
    {
        if (file_name == "" || texture == null)
        {
            return;
        }
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, file_name), texture.EncodeToPNG());
    }

    /// <summary>
    /// Posts one app event (page, element, action and the caller's extra data) to the analytics
    /// tracker with the stored auth token. The reply is not read, and a failure is ignored.
    /// </summary>
    public static IEnumerator sendAppEvent(string page, string element, string action, JObject json)
    {
        RequestDataModel request_data = new RequestDataModel();
        request_data.addField("page", page);
        request_data.addField("element", element);
        request_data.addField("action", action);
        request_data.addField("data", json);
        request_data.addField("device_id", getDeviceId());
        request_data.addField("device_type", getDeviceType());
        request_data.addField("firebase_id", firebase_id);
        UnityWebRequest request = new UnityWebRequest(ApiHelper.recordAppEvents(), "POST");
        byte[] bytes_to_send = new System.Text.UTF8Encoding().GetBytes(request_data.getRequestData());
        request.uploadHandler = new UploadHandlerRaw(bytes_to_send);
        request.downloadHandler = new DownloadHandlerBuffer();
        // Read from PlayerPrefs, since the splash sends events before GameManager exists.
        request.SetRequestHeader("x-auth-token", PlayerPrefs.GetString("auth_token", ""));
        request.SetRequestHeader("Content-Type", "application/json");
        yield return request.SendWebRequest();
    }
}
