// Plain stand-in for UnityEngine.PlayerPrefs: a key/value store kept in process memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values last only as long as the process, and any thread may read or write them, whereas
        /// Unity writes them to disk and allows calls only from the main thread.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static T get<T>(string key, T defaultValue)
        {
            lock (values)
            {
                object v;
                if (values.TryGetValue(key, out v) && v is T) return (T)v;
                return defaultValue;
            }
        }

        static void set(string key, object value)
        {
            lock (values) values[key] = value;
        }

        public static int GetInt(string key)
        {
            return get(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            set(key, value);
        }

        public static string GetString(string key)
        {
            return get(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            set(key, value ?? "");
        }

        public static bool HasKey(string key)
        {
            lock (values) return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (values) values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (values) values.Clear();
        }

        /// Nothing to write: the values live for the process.
        public static void Save()
        {
        }
    }
}
