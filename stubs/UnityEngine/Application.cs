// Plain stand-in for Unity's Application: the device's network state and platform, which a test may
// set (reachable over a local network on Android until then), and OpenURL, which only records the URL.
namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        static Application()
        {
            Host.onReset += reset;
            reset();
        }

        public static NetworkReachability internetReachability { get; set; }

        public static RuntimePlatform platform { get; set; }

        public static string identifier { get { return "com.example.game"; } }

        /// A folder of this machine's temporary space that stands for the app's private storage.
        public static string persistentDataPath
        {
            get { return System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-persistent-data")).FullName; }
        }

        /// The last URL given to OpenURL, null before any.
        public static string last_opened_url { get; private set; }

        public static void OpenURL(string url)
        {
            last_opened_url = url;
        }

        private static void reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            platform = RuntimePlatform.Android;
            last_opened_url = null;
        }
    }
}
