/*
 * Stores records in PlayerPrefs as JSON strings keyed by each record's name, and restores them by
 * deserializing the stored string onto a record. The key-based Load first gets or creates the
 * registry record, so loading also registers it. The extension overloads work on an instance the
 * caller already holds.
 */
using UnityEngine;
namespace Bingo.Talrorex
{
    public static class DataHandler
    {
        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
        }
        /// <summary>
        /// Load the instance of T by the name.
        /// </summary>
        /// <typeparam name="T">Needs to inherite IData.</typeparam>
        public static T Load<T>(string key) where T : IData, new()
        {
            T t = BasicData.Get<T>(key);
            // Without a stored string, the record is returned as the registry holds it, unchanged.
            if (PlayerPrefs.HasKey(key))
                t.Deserialize(MiniJSON.Json.Deserialize(PlayerPrefs.GetString(key)) as System.Collections.Generic.Dictionary<string, object>);
            else
                Debug.Log("Could not find key on Playerprefs. Load failed: " + key);
            return t;
        }
        // Overload the existing Load method.
        public static bool Load<T>(this T t) where T : IData
        {
            if (t == null)
            {
                Debug.LogError("instance " + t + " is not instantiated. Please instantiate before attempting to Load");
            }
            else
            {
                if (PlayerPrefs.HasKey(t.name))
                {
                    t.Deserialize(MiniJSON.Json.Deserialize(PlayerPrefs.GetString(t.name)) as System.Collections.Generic.Dictionary<string, object>);
                    return true;
                }
                else
                    Debug.Log("Could not find key on Playerprefs. Load failed: " + t.name);
            }
            return false;
        }
        /// <summary>
        /// Load with the different key as the name.
        /// </summary>
        public static bool Load<T>(this T t, string key) where T : IData
        {
            if (t == null)
            {
                Debug.LogError("instance " + t + " is not instantiated. Please instantiate before attempting to Load");
                return false;
            }

            // Renaming also changes the key a later Save uses, but the registry entry stays under
            // its old key.
            t.name = key;
            return t.Load();

        }

        /// <summary>
        /// Saving with the instance name.
        /// </summary>
        public static void Save<T>(this T t) where T : IData
        {
            string serial = MiniJSON.Json.Serialize(t.Serialize());
            // Any string already stored under the same name is overwritten. PlayerPrefs writes to
            // disk on PlayerPrefs.Save or when the application quits.
            PlayerPrefs.SetString(t.name, serial);
        }
        /// <summary>
        /// Save with the different key as the name.
        /// </summary>
        public static void Save<T>(this T t, string key) where T : IData
        {
            t.name = key;
            t.Save();
        }
        public static void SaveAll()
        {
            // Each record is saved under its current name, which can differ from its registry key
            // after a rename.
            var map = BasicData.dataMap;
            foreach (var v in map.Values)
            {
                v.Save();
            }
        }
    }
}
