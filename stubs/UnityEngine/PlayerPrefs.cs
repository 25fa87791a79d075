// Stands in for the engine's player preferences (PlayerPrefs), kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Small typed settings kept between runs.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        // Values carry a type prefix: "f:" or "s:".
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        /// <summary>Whether a value is stored under key.</summary>
        public static bool HasKey(string key) => Values.ContainsKey(key);

        /// <summary>The float under key, or defaultValue.</summary>
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Get(key, "f:", out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        /// <summary>The string under key, or defaultValue.</summary>
        public static string GetString(string key, string defaultValue = "") =>
            Get(key, "s:", out string v) ? v : defaultValue;

        /// <summary>Stores a float.</summary>
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));

        /// <summary>Stores a string.</summary>
        public static void SetString(string key, string value) => Set(key, "s:" + value);

        /// <summary>Writes the values to disk.</summary>
        public static void Save()
        {
            File.WriteAllText(Path.Combine(loadedFrom, FileName), JsonSerializer.Serialize(Values));
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (values == null || folder != loadedFrom)
                {
                    string file = Path.Combine(folder, FileName);
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                    loadedFrom = folder;
                }
                return values;
            }
        }

        private static bool Get(string key, string prefix, out string value)
        {
            value = null;
            if (Values.TryGetValue(key, out string stored) && stored.StartsWith(prefix))
            {
                value = stored.Substring(prefix.Length);
                return true;
            }
            return false;
        }

        private static void Set(string key, string stored)
        {
            Values[key] = stored;
            Save();
        }
    }
}
