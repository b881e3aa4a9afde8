// Stand-in for UnityEngine.PlayerPrefs (Unity engine): string settings kept in PlayerPrefs.json in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_File;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_File != file)
                {
                    s_File = file;
                    s_Values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        /// <summary>Sets the value and writes the file at once.</summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Unity writes preferences to disk only on PlayerPrefs.Save or when the application
            // quits; this stub rewrites the whole file on every set.
            File.WriteAllText(s_File, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
        }

        internal static void ClearCache() { s_Values = null; }
    }
}
