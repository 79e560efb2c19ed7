// Stand-in for the engine's UnityEngine.PlayerPrefs: typed key/values kept in memory and written to
// PlayerPrefs.txt under Application.persistentDataPath by Save() (and on quit); read back lazily on first
// use after a Reset, so a test can simulate two runs of the app.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        static bool s_Loaded;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Unload() { lock (s_Values) { s_Values.Clear(); s_Loaded = false; } }

        static void Ensure()
        {
            if (s_Loaded) return;
            s_Loaded = true;
            s_Values.Clear();
            string path = FilePath;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
                switch (parts[0])
                {
                    case "i": s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    default: s_Values[key] = value; break;
                }
            }
        }

        /// <summary>
        /// The lock lets any thread read and write these values, unlike Unity, which throws when
        /// PlayerPrefs is used off the main thread.
        /// </summary>
        static void Set(string key, object value) { lock (s_Values) { Ensure(); s_Values[key] = value; } }
        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Values)
            {
                Ensure();
                object v;
                return s_Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key) { lock (s_Values) { Ensure(); return s_Values.ContainsKey(key); } }
        public static void DeleteKey(string key) { lock (s_Values) { Ensure(); s_Values.Remove(key); } }

        public static void Save()
        {
            lock (s_Values)
            {
                if (!s_Loaded) return;
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, object> kv in s_Values)
                {
                    string type = kv.Value is int ? "i" : "s";
                    string value = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
                }
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
            }
        }
    }
}
