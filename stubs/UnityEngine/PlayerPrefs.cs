// Stand-in for the game engine (UnityEngine.PlayerPrefs): kept in a file under
// persistentDataPath, written on Save and when the app quits.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs)); }

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }

        public static void DeleteKey(string key) { prefs.Remove(key); }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return prefs.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) { prefs[key] = value; }

        /// <summary>
        /// Kept as text, so GetString on this key then returns it, e.g. "5"; Unity keeps int values
        /// apart, and GetString gives its default there.
        /// </summary>
        public static void SetInt(string key, int value) { prefs[key] = value.ToString(); }
    }
}
