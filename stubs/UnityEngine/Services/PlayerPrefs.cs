// Stand-in for UnityEngine.PlayerPrefs: a store kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string folder;

        static Dictionary<string, object> Store
        {
            get
            {
                string path = Application.persistentDataPath;
                if (store == null || folder != path)
                {
                    folder = path;
                    string file = Path.Combine(path, "PlayerPrefs.json");
                    store = (File.Exists(file) ? MiniJSON.Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object> : null) ?? new Dictionary<string, object>();
                }
                return store;
            }
        }

        /// <summary>
        /// Every change is written to PlayerPrefs.json at once, where Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, object value) { Store[key] = value; Save(); }
        public static void Save() => File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), MiniJSON.Json.Serialize(Store));
        public static bool HasKey(string key) => Store.ContainsKey(key);
        public static void DeleteKey(string key) { Store.Remove(key); Save(); }
        public static void DeleteAll() { Store.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Store.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Store.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Store.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    }
}
