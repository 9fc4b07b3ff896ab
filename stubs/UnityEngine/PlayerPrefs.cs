// Stand-in for the game engine's PlayerPrefs (not the real engine): kept in memory, written to a JSON
// file on Save() when the host has set EngineHost.PlayerPrefsPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string path;

        sealed class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            WriteIndented = true
        };

        /// <summary>Setting the path clears the values in memory and reads the file if it exists.</summary>
        internal static string Path
        {
            get { return path; }
            set
            {
                lock (values)
                {
                    path = value;
                    values.Clear();
                    if (string.IsNullOrEmpty(value) || !File.Exists(value)) return;
                    Stored s = JsonSerializer.Deserialize<Stored>(File.ReadAllText(value), options) ?? new Stored();
                    foreach (KeyValuePair<string, int> p in s.ints ?? new Dictionary<string, int>()) values[p.Key] = p.Value;
                    foreach (KeyValuePair<string, string> p in s.strings ?? new Dictionary<string, string>()) values[p.Key] = p.Value;
                }
            }
        }

        internal static void Clear()
        {
            lock (values)
            {
                values.Clear();
                path = null;
            }
        }

        static void Set(string key, object value)
        {
            lock (values) values[key] = value;
        }

        static bool TryGet(string key, out object value)
        {
            lock (values) return values.TryGetValue(key, out value);
        }

        public static void SetInt(string key, int value) => Set(key, value);

        /// <summary>A null value is kept as null: GetString then answers null.</summary>
        public static void SetString(string key, string value) => Set(key, value);

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            if (!TryGet(key, out object v)) return defaultValue;
            return v is null ? null : v as string ?? defaultValue;
        }

        /// <summary>
        /// Nothing is written until this is called with a path set. Unity also saves PlayerPrefs by
        /// itself when the application quits.
        /// </summary>
        public static void Save()
        {
            lock (values)
            {
                if (string.IsNullOrEmpty(path)) return;
                var s = new Stored();
                foreach (KeyValuePair<string, object> p in values)
                {
                    if (p.Value is int i) s.ints[p.Key] = i;
                    else s.strings[p.Key] = p.Value as string;
                }
                string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(path, JsonSerializer.Serialize(s, options));
            }
        }
    }
}
