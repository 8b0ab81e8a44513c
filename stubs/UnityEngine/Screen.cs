// Plain stand-in for Unity's Screen: a portrait phone screen of 1080x1920.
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

        /// <summary>
        /// These sizes are fixed here, whereas Unity reports the actual screen or window size.
        /// </summary>
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static int sleepTimeout { get; set; }

        private static void reset()
        {
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }
}
