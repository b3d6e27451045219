// Stand-in for Unity's PlayerPrefs: ints and strings by key, in memory; Save writes them to the
// file the host names (Host.PrefsFile), one "type<TAB>key<TAB>value" line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key)
        {
            object v;
            return values.TryGetValue(key, out v) && v is string ? (string)v : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value ?? "";
        }

        public static void Save()
        {
            // When the host has named no file, Save keeps the prefs only in memory, unlike Unity,
            // whose Save writes every pref to disk; a failed write here is only logged, not
            // thrown.
            if (file == null)
                return;
            List<string> keys = new List<string>(values.Keys);
            keys.Sort(string.CompareOrdinal);
            StringBuilder text = new StringBuilder();
            foreach (string key in keys)
            {
                object v = values[key];
                string type = v is int ? "int" : "string";
                string value = v is int ? ((int)v).ToString(CultureInfo.InvariantCulture) : (string)v;
                text.Append(type).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            try
            {
                File.WriteAllText(file, text.ToString());
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs: cannot write " + file + ": " + e.Message);
            }
        }

        // Host.PrefsFile: the file's contents replace the prefs in memory when it exists.
        internal static void UseFile(string path)
        {
            file = path;
            if (path == null || !File.Exists(path))
                return;
            values.Clear();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]);
                string value = Unescape(parts[2]);
                int i;
                if (parts[0] == "int" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    values[key] = i;
                else if (parts[0] == "string")
                    values[key] = value;
            }
        }

        internal static void Reset()
        {
            values.Clear();
            file = null;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    b.Append(c);
                }
            }
            return b.ToString();
        }
    }
}
