// Stand-in for the Unity engine: PlayerPrefs, a key/value store saved to a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static string s_Path;
        static Dictionary<string, object> s_Values;

        /// <summary>
        /// Unity keeps preferences in a platform store such as the registry or a plist, not in a
        /// JSON file under persistentDataPath.
        /// </summary>
        static string FilePath { get { return Application.persistentDataPath + "/PlayerPrefs.json"; } }

        internal static void Reset() { lock (s_Lock) { s_Path = null; s_Values = null; } }

        static Dictionary<string, object> Values()
        {
            string path = FilePath;
            if (s_Values != null && s_Path == path) return s_Values;
            s_Path = path;
            s_Values = new Dictionary<string, object>();
            try
            {
                if (File.Exists(path))
                {
                    JObject o = JObject.Parse(File.ReadAllText(path));
                    foreach (KeyValuePair<string, JToken> kv in o)
                    {
                        JToken t = kv.Value;
                        if (t.Type == JTokenType.Integer) s_Values[kv.Key] = (int)(long)t;
                        else if (t.Type == JTokenType.Float) s_Values[kv.Key] = (float)(double)t;
                        else s_Values[kv.Key] = (string)t;
                    }
                }
            }
            catch (Exception e) { Console.Out.WriteLine("[Warning] PlayerPrefs file unreadable: " + e.Message); }
            return s_Values;
        }

        static void Write()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                if (kv.Value is int i) o[kv.Key] = i;
                else if (kv.Value is float f) o[kv.Key] = new JValue((double)f);
                else o[kv.Key] = (string)kv.Value;
            }
            string tmp = s_Path + ".tmp";
            File.WriteAllText(tmp, o.ToString(Formatting.Indented));
            File.Move(tmp, s_Path, true);
        }

        /// <summary>
        /// Every set rewrites the whole file at once. Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { lock (s_Lock) { Values()[key] = value; Write(); } }
        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock) { object v; return Values().TryGetValue(key, out v) && v is T t ? t : defaultValue; }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (s_Lock) return Values().ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) { if (Values().Remove(key)) Write(); } }
        public static void DeleteAll() { lock (s_Lock) { Values().Clear(); Write(); } }
        public static void Save() { lock (s_Lock) { Values(); Write(); } }
    }
}
