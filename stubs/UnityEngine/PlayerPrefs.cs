// Stand-in for UnityEngine.PlayerPrefs: string values kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static Dictionary<string, string> s_Values;
        static string s_Path;

        static Dictionary<string, string> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (s_Values == null || s_Path != path)
            {
                s_Path = path;
                s_Values = null;
                if (File.Exists(path))
                {
                    try
                    {
                        s_Values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
                    }
                    catch (JsonException)
                    {
                        Debug.LogWarning("PlayerPrefs file is unreadable and starts empty: " + path);
                    }
                }
                if (s_Values == null)
                    s_Values = new Dictionary<string, string>();
            }
            return s_Values;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (s_Lock)
            {
                string value;
                return Values().TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (s_Lock)
            {
                Values()[key] = value ?? string.Empty;
                // Writes the whole file on every call, unlike Unity, which keeps changes in memory
                // until PlayerPrefs.Save is called or the application quits.
                File.WriteAllText(s_Path, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
            }
        }

        internal static void ResetCache()
        {
            lock (s_Lock)
            {
                s_Values = null;
                s_Path = null;
            }
        }
    }
}
