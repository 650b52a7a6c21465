// Stand-in for the WUL UI library: ML, the localised texts, read from key=value language files in the program folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace WUL.Localization
{
    public static class ML
    {
        private static readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        private static string pattern = "*.dat";

        /// <summary>Raised after another language has been loaded.</summary>
        internal static event EventHandler LanguageChanged;

        public static string ActiveLanguageId { get; private set; } = "en";

        /// <summary>Remembers which files of the program folder are language files (e.g. "*.dat": en.dat, ja.dat).</summary>
        public static void LoadDefaultLanguages(string filePattern, string resourceKey)
        {
            pattern = string.IsNullOrEmpty(filePattern) ? pattern : filePattern;
        }

        /// <summary>Loads the language file named by the id (e.g. "ja" reads ja.dat); keys it lacks keep their default texts.</summary>
        public static void LoadLangResById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            texts.Clear();
            ActiveLanguageId = id;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, id + Path.GetExtension(pattern));
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !line.StartsWith("#"))
                    {
                        texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
                    }
                }
            }
            LanguageChanged?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>The key's text; without one, the key's last part after "INF_" and any other '_' (keys end in English words: "INF_Name", "INF_..._Btn_Text_Save").</summary>
        public static string GetText(string key)
        {
            return GetText(key, key != null && key.StartsWith("INF_") ? key.Substring(key.LastIndexOf('_') + 1) : key);
        }

        public static string GetText(string key, string defaultText)
        {
            return key != null && texts.TryGetValue(key, out string text) ? text : defaultText;
        }
    }
}
