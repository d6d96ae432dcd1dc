// Stand-in for UnityEngine.PlayerPrefs: in memory, kept in the file named by env var PLAYERPREFS_FILE when set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static bool loaded;
        static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");

        static Dictionary<string, object> P { get { if (!loaded) Load(); return prefs; } }

        public static int GetInt(string key, int defaultValue = 0) => P.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => P.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => P.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => P.ContainsKey(key);
        /// <summary>
        /// Each setter rewrites the whole file at once when PLAYERPREFS_FILE is set, unlike Unity,
        /// which keeps changes in memory until PlayerPrefs.Save or quitting; this stub has no
        /// public Save.
        /// </summary>
        public static void SetInt(string key, int value) { P[key] = value; Save(); }
        public static void SetFloat(string key, float value) { P[key] = value; Save(); }
        public static void SetString(string key, string value) { P[key] = value ?? ""; Save(); }
        public static void DeleteKey(string key) { P.Remove(key); Save(); }

        // Every entry as text, ordered by key (the example host's "prefs" command lists them).
        public static IEnumerable<KeyValuePair<string, string>> All()
        {
            foreach (var kv in P.OrderBy(k => k.Key, StringComparer.Ordinal))
                yield return new KeyValuePair<string, string>(kv.Key, Text(kv.Value));
        }
        static string Text(object v) => v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);

        // One entry per line: type letter (i, f, s), tab, escaped key, tab, escaped value.
        static void Save()
        {
            string file = File;
            if (string.IsNullOrEmpty(file)) return;
            var sb = new StringBuilder();
            foreach (var kv in P)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                sb.Append(t).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(Text(kv.Value))).Append('\n');
            }
            System.IO.File.WriteAllText(file, sb.ToString());
        }

        internal static void Load()
        {
            prefs.Clear();
            loaded = true;
            string file = File;
            if (string.IsNullOrEmpty(file) || !System.IO.File.Exists(file)) return;
            foreach (var line in System.IO.File.ReadAllLines(file))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Unesc(p[1]), v = Unesc(p[2]);
                if (p[0] == "i" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) prefs[key] = i;
                else if (p[0] == "f" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) prefs[key] = f;
                else if (p[0] == "s") prefs[key] = v;
            }
        }

        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
