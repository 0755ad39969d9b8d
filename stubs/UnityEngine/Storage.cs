// Stand-in for the Unity engine's PlayerPrefs (kept in a text file that the host names, written on
// each set) and RemoteSettings (the remote-settings server: the host sends values to it).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        /// <summary>Reads the saved values from the file, which need not exist yet; every set writes it.</summary>
        public static void Open(string file)
        {
            path = file;
            values.Clear();
            if (!File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out var value) && value.StartsWith("i") ? int.Parse(value.Substring(1)) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out var value) && value.StartsWith("s") ? value.Substring(1) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i" + value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s" + value);
        }

        static void Set(string key, string value)
        {
            values[key] = value;
            if (path != null) File.WriteAllLines(path, values.Select(v => v.Key + "\t" + v.Value));
        }
    }

    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse);

        public static event UpdatedEventHandler Completed;

        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool GetBool(string key, bool defaultValue)
        {
            return values.TryGetValue(key, out var value) && bool.TryParse(value, out var result) ? result : defaultValue;
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out var value) && int.TryParse(value, out var result) ? result : defaultValue;
        }

        /// <summary>The server sends a value: it is stored and Completed is raised.</summary>
        public static void Receive(string key, string value)
        {
            values[key] = value;
            if (Completed == null) return;
            foreach (UpdatedEventHandler handler in Completed.GetInvocationList())
            {
                try { handler(true, true, 200); }
                catch (System.Exception e) { Engine.LogException(e); }
            }
        }

        internal static void Reset()
        {
            values.Clear();
            Completed = null;
        }
    }
}
