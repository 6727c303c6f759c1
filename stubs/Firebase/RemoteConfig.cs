// Stand-in for Firebase Remote Config (namespace Firebase.RemoteConfig): DefaultInstance.GetValue(key)
// (only what the game's scripts call). There is no Firebase project here: a key has a value only when a
// run or test sets it with the stand-in-only FirebaseRemoteConfig.SetValueForTest; EngineHost.Reset clears
// them. An unset key reads as false, "" and 0.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        private readonly string text;

        internal ConfigValue(string text) { this.text = text; }

        public string StringValue { get { return text ?? ""; } }

        public bool BooleanValue
        {
            get
            {
                string t = StringValue.Trim().ToLowerInvariant();
                return t == "true" || t == "1" || t == "yes" || t == "y" || t == "on";
            }
        }

        public double DoubleValue
        {
            get
            {
                double d;
                return double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0d;
            }
        }
    }

    public class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        static FirebaseRemoteConfig()
        {
            UnityEngine.EngineHost.OnReset += () => values.Clear();
        }

        public static FirebaseRemoteConfig DefaultInstance { get; } = new FirebaseRemoteConfig();

        public ConfigValue GetValue(string key)
        {
            string text;
            values.TryGetValue(key, out text);
            return new ConfigValue(text);
        }

        /// <summary>Stand-in only: the value that GetValue(key) gives until the next EngineHost.Reset
        /// (null removes it).</summary>
        public static void SetValueForTest(string key, string value)
        {
            if (value == null)
                values.Remove(key);
            else
                values[key] = value;
        }
    }
}
