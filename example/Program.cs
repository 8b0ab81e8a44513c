// The start: the engine's part for the first scene and no more. It builds the splash scene's objects
// (Scenes.buildSplash), drives the stand-in's frame loop, builds MainScene's and MatchScene's objects
// when the game loads them, and prints what the game did.
//   mono Example.exe                       first launch (empty PlayerPrefs)
//   mono Example.exe --returning GATE      a returning player (is_ftue_ended = 1); GATE is proceed,
//                                          maintenance, force_update or no-server
// The game's server is not rebuilt: GameServerStandIn answers site/index and catalogues/initialize
// from example/server, and UNITY_WEB_REDIRECT (set here unless given) points the code's fixed hosts
// at it on this machine.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// The one port both the redirect target and the server's listening prefix are built from. If
    /// the two disagreed, redirected requests would reach no listener.
    /// </summary>
    const string PORT = "8765";

    public static int Main(string[] args)
    {
        // Only an exact "--returning" as the first argument picks the returning path. The gate is
        // then the second argument, and it is "proceed" when that argument is absent and on every
        // first launch.
        bool returning = args.Length > 0 && args[0] == "--returning";
        string gate = returning && args.Length > 1 ? args[1] : "proceed";
        // The redirect is set only when the variable is unset or empty, so a value given from
        // outside is kept. The value is a comma-separated list of host=target pairs, and here both
        // pairs point at the local port.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT")))
        {
            string local = "http://127.0.0.1:" + PORT;
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT",
                "https://game-server.example=" + local + ",https://tracker.game-server.example=" + local);
        }
        // The server data sits beside the executable. Each gate has its own subfolder of replies,
        // passed alongside the shared data folder; with "maintenance", for example, replies come
        // from server/maintenance.
        string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server");
        // With "no-server" no listener is started and server stays null, so the code's requests
        // find nothing on the port.
        GameServerStandIn server = gate == "no-server" ? null
            : new GameServerStandIn("http://127.0.0.1:" + PORT + "/", "/api/", Path.Combine(data, gate), data);
        // The finally block releases the listener whichever path runs, and also when a run throws.
        try
        {
            return returning ? returningPlayer(gate) : firstLaunch();
        }
        finally
        {
            if (server != null)
            {
                server.Dispose();
            }
        }
    }

    static int firstLaunch()
    {
        // The host calls this with each scene name the game loads, so it must be in place before
        // the splash starts. Only MainScene and MatchScene get objects; any other name builds
        // nothing.
        Host.buildScene = name =>
        {
            if (name == "MainScene")
            {
                Scenes.buildMainScene();
            }
            else if (name == "MatchScene")
            {
                Scenes.buildMatchScene();
            }
        };
        OnBoardingController on_boarding = Scenes.buildSplash();
        Image fill = on_boarding.splash_screen.Find("Bar/Fill").GetComponent<Image>();
        float splash_bar = 0;
        // The value is sampled once per frame. The if (fill) test skips frames once the image is
        // gone, so splash_bar keeps the last fill read before the scene changed.
        Host.onFrame += () => { if (fill) splash_bar = fill.fillAmount; };
        // Runs frames until MainScene is active, for at most 60 * 20 = 1200 frames, and reports
        // whether the condition was met.
        bool loaded = Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene", 60 * 20);
        // The prefs are printed before the loaded check, so a failed run still shows how far login
        // got.
        Console.WriteLine("auth_token: " + PlayerPrefs.GetString("auth_token", ""));
        Console.WriteLine("player_1_name: " + PlayerPrefs.GetString("player_1_name", ""));
        Console.WriteLine("player_2_name: " + PlayerPrefs.GetString("player_2_name", ""));
        Console.WriteLine("splash bar before MainScene: " + splash_bar.ToString("0.00"));
        Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
        if (!loaded)
        {
            return 1;
        }
        // Three more frames let the freshly built MainScene run its start logic before its state
        // is read.
        Host.RunFrames(3);
        GameManager game_manager = GameManager.instance;
        OrthoMapController ortho_map = game_manager.ortho_map.GetComponent<OrthoMapController>();
        Console.WriteLine("GameManager.is_offline_ftue: " + game_manager.is_offline_ftue);
        Console.WriteLine("dashboard tutorial step: " + ortho_map.ftue_step);
        Console.WriteLine("tutorial says: " + game_manager.tutorial_canvas.Find("CharacterTutorial/TextBox/Text").GetComponent<Text>().text);
        return 0;
    }

    static int returningPlayer(string gate)
    {
        // The flag and token are written before the splash is built, so the onboarding finds a
        // player who has finished the tutorial and has a login.
        PlayerPrefs.SetInt("is_ftue_ended", 1);
        PlayerPrefs.SetString("auth_token", "token-of-a-returning-player");
        OnBoardingController on_boarding = Scenes.buildSplash();
        // Stops on the first of three outcomes: MainScene is active, the maintenance panel is
        // showing, or the update panel is showing. Otherwise it stops after 1200 frames.
        Host.RunUntil(() => SceneManager.GetActiveScene().name == "MainScene"
            || on_boarding.server_mnt.gameObject.activeSelf || on_boarding.update_app.gameObject.activeSelf, 60 * 20);
        Console.WriteLine("gate: " + gate);
        // Maintenance is checked before update; when neither panel is active, the run proceeded or
        // stalled.
        if (on_boarding.server_mnt.gameObject.activeSelf)
        {
            Console.WriteLine("maintenance panel: " + on_boarding.server_mnt.Find("Box/Header/Text").GetComponent<Text>().text
                + " / " + on_boarding.server_mnt.Find("Box/Message").GetComponent<Text>().text);
        }
        else if (on_boarding.update_app.gameObject.activeSelf)
        {
            Console.WriteLine("update panel: " + on_boarding.update_app.Find("Box/Header/Text").GetComponent<Text>().text
                + " / " + on_boarding.update_app.Find("Box/Message").GetComponent<Text>().text);
            // Invoking onClick acts as a tap on the update button. The URL its handler opened is
            // then read back.
            on_boarding.update_app.Find("Box/Button").GetComponent<Button>().onClick.Invoke();
            Console.WriteLine("update button opens: " + Application.last_opened_url);
        }
        else
        {
            CatalougeData catalogue = CatalougeHelper.instance.catalouge_data;
            // A missing catalogue or city list counts as 0 cities.
            Console.WriteLine("catalogue cities: " + (catalogue == null || catalogue.cities == null ? 0 : catalogue.cities.Count));
            string scene = SceneManager.GetActiveScene().name;
            // An empty name means no scene was loaded and the splash is still up, as happens when
            // the server gives no reply.
            Console.WriteLine("active scene: " + (scene == "" ? "none, the splash stays" : scene));
        }
        return 0;
    }
}
