// Stand-in for Unity's UnityEngine.PlayerPrefs (plain): kept as JSON in "playerprefs.json" under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JToken> s_Values;
        private static string s_LoadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, JToken> Values
        {
            get
            {
                var file = FilePath;
                if (s_Values == null || s_LoadedFrom != file)
                {
                    s_LoadedFrom = file;
                    s_Values = new Dictionary<string, JToken>();
                    if (File.Exists(file))
                    {
                        try
                        {
                            var o = JObject.Parse(File.ReadAllText(file));
                            foreach (var p in o.Properties()) s_Values[p.Name] = p.Value;
                        }
                        catch (JsonException e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                    }
                }
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = new JValue(value);
        public static void SetFloat(string key, float value) => Values[key] = new JValue(value);
        public static void SetString(string key, string value) => Values[key] = new JValue(value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? v.Value<int>() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) ? v.Value<float>() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.Type == JTokenType.String ? v.Value<string>() : defaultValue;

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Values) o[kv.Key] = kv.Value;
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Forgets every value set since the last Save, so the next access re-reads the file;
        /// Unity's PlayerPrefs keeps unsaved values in memory for the whole run.
        /// </summary>
        internal static void ResetState() { s_Values = null; s_LoadedFrom = null; }
    }
}
