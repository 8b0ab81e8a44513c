// Plain stand-in for the Firebase Unity SDK's analytics (Firebase.Analytics): nothing is sent; each
// event is recorded in FirebaseAnalytics.logged_events as "name" or "name key=value key=value...".
// Host.onReset clears the record.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal string name;
        internal string value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue.ToString(CultureInfo.InvariantCulture);
        }

        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public static List<string> logged_events = new List<string>();

        static FirebaseAnalytics()
        {
            Host.onReset += () => logged_events.Clear();
        }

        public static void LogEvent(string name)
        {
            logged_events.Add(name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        /// <summary>
        /// Unlike the Firebase SDK, which drops events with malformed names (for example, over 40
        /// characters or not starting with a letter), every name and parameter is recorded here as
        /// given.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string entry = name;
            foreach (Parameter parameter in parameters)
            {
                entry += " " + parameter.name + "=" + parameter.value;
            }
            logged_events.Add(entry);
        }

        public static void SetCurrentScreen(string screenName, string screenClass)
        {
            LogEvent("screen_view", new Parameter("screen_name", screenName), new Parameter("screen_class", screenClass));
        }
    }
}
