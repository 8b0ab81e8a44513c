// Plain stand-in for UnityEngine.Time: the clock that Host.Tick advances.
namespace UnityEngine
{
    public static class Time
    {
        static float time_scale = 1f;

        /// Seconds of game time the last frame took (the frame's delta times timeScale).
        public static float deltaTime { get; private set; }

        /// Game time since the start (or the last Host.Reset).
        public static float time { get; private set; }

        public static float timeScale
        {
            get { return time_scale; }
            set { time_scale = value < 0 ? 0 : value; }
        }

        internal static void advance(float delta)
        {
            deltaTime = delta * time_scale;
            time += deltaTime;
        }

        internal static void reset()
        {
            time_scale = 1f;
            deltaTime = 0;
            time = 0;
        }
    }
}
