/* Stand-in for the engine's PlayerPrefs: typed preferences kept in memory for the run. */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value ?? string.Empty;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
        }
    }
}
