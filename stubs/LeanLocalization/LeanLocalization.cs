// Stand-in for Lean Localization (namespace Lean.Localization): the current language and phrase lookup
// (only what the game's scripts call). The phrase table is the embedded resource "Phrases.json" of the
// game's assembly: {"English": {"phrase name": "text", ...}, ...}; a language without its own table uses English.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace Lean.Localization
{
    public class LeanLocalization
    {
        private const string DefaultLanguage = "English";
        private const string ResourceName = "Phrases.json";

        private static string currentLanguage = DefaultLanguage;
        private static Dictionary<string, Dictionary<string, string>> table;
        private static bool warned;

        static LeanLocalization()
        {
            UnityEngine.EngineHost.OnReset += () => currentLanguage = DefaultLanguage;
        }

        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            set { currentLanguage = value; }
        }

        /// <summary>The phrase's text in the current language (English if that language lacks it);
        /// fallback if the phrase is unknown.</summary>
        public static string GetTranslationText(string name, string fallback = null, bool replaceTokens = true)
        {
            var phrases = Table();
            Dictionary<string, string> texts;
            string text;
            if (name != null && currentLanguage != null && phrases.TryGetValue(currentLanguage, out texts) && texts.TryGetValue(name, out text))
                return text;
            if (name != null && phrases.TryGetValue(DefaultLanguage, out texts) && texts.TryGetValue(name, out text))
                return text;
            return fallback;
        }

        private static Dictionary<string, Dictionary<string, string>> Table()
        {
            if (table != null)
                return table;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                    continue;
                using (Stream stream = assembly.GetManifestResourceStream(ResourceName))
                {
                    if (stream == null)
                        continue;
                    table = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(stream);
                    return table;
                }
            }
            // Not cached: the game's assembly may simply not be loaded yet.
            if (!warned)
                UnityEngine.Debug.LogWarning("Lean Localization: no " + ResourceName + " resource found; phrases fall back.");
            warned = true;
            return new Dictionary<string, Dictionary<string, string>>();
        }
    }
}
