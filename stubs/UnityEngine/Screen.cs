// Plain stand-in for Unity's Screen: a portrait phone screen of 1080x1920 unless a test sets another.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        static Screen()
        {
            Host.onReset += reset;
            reset();
        }

        public static int width { get; set; }

        public static int height { get; set; }

        public static int sleepTimeout { get; set; }

        private static void reset()
        {
            width = 1080;
            height = 1920;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
