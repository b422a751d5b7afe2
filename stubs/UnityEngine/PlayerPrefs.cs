// Stand-in for UnityEngine.PlayerPrefs: kept in a file, in the folder that the environment
// variable GAME_DATA_DIR names, else in the user's data folder, so values survive a restart.
// Changes are written at the end of each frame, on Save and on quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static bool changed;

        public static string Folder {
            get {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        static string FilePath => Path.Combine(Folder, "PlayerPrefs.txt");

        static PlayerPrefs() {
            Reload();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => FlushIfChanged();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { if (values.Remove(key)) changed = true; }
        public static void DeleteAll() { values.Clear(); changed = true; }

        public static void Save() {
            var sb = new StringBuilder();
            foreach (var pair in values) {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
            changed = false;
        }

        internal static void FlushIfChanged() { if (changed) Save(); }

        /// <summary>Forgets unsaved changes and reads the file again, as a new program start does.</summary>
        internal static void Reload() {
            values.Clear();
            changed = false;
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath)) {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), text = Unescape(parts[2]);
                values[key] = parts[1] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                    : parts[1] == "f" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
            }
        }

        static void Set(string key, object value) { values[key] = value; changed = true; }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s) {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
