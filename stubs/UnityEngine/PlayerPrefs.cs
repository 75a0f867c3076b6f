// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in playerprefs.json under Application.persistentDataPath,
// written on every change so that values last from one run to the next.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static void Put(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T defaultValue)
        {
            if (!Values.TryGetValue(key, out object v)) return defaultValue;
            if (typeof(T) == typeof(int)) return v is long l ? (T)(object)(int)l : defaultValue;
            if (typeof(T) == typeof(float)) return v is double d ? (T)(object)(float)d : defaultValue;
            return v is string ? (T)v : defaultValue;
        }

        public static void SetInt(string key, int value) => Put(key, (long)value);
        public static void SetFloat(string key, float value) => Put(key, (double)value);
        public static void SetString(string key, string value) => Put(key, value);
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        /// <summary>
        /// Private in this stub and run on every change. Unity's PlayerPrefs.Save is public, and
        /// otherwise Unity writes the values on quit.
        /// </summary>
        static void Save() => File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(values, Formatting.Indented));
    }
}
