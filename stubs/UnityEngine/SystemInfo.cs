// Plain stand-in for Unity's SystemInfo: the device the game runs on.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }

        /// The machine's name stands for the device's hardware id: stable on one machine.
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }
}
