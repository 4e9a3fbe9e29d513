// Stand-in host: the one in-memory store of device values (vconf, system settings, system info,
// preferences). An unknown key reads as 0, "" or false; a write fires the key's change callbacks on
// the main loop; STUB_SETTINGS names a file of key=value lines that seeds the store at the start of a run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tizen.Applications;

namespace Tizen
{
    public static class DeviceStore
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static readonly Dictionary<string, List<Action<string>>> watchers = new Dictionary<string, List<Action<string>>>();
        // The number of finished runs when each callback was added: a new run drops the ones of earlier runs.
        private static readonly Dictionary<Action<string>, int> watcherRun = new Dictionary<Action<string>, int>();

        /// <summary>Runs of a program in this process that have ended (the host counts them).</summary>
        internal static int FinishedRuns { get; set; }

        /// <summary>Values are there from the start of the process (a program's static fields may read them before Run).</summary>
        static DeviceStore()
        {
            Load();
        }

        /// <summary>The file that seeds the store in place of STUB_SETTINGS (for runs inside a test's process).</summary>
        public static string SettingsFile { get; set; }

        /// <summary>Empties the store and seeds it from the file that STUB_SETTINGS names; an input line
        /// "set key=value" then changes a value during the run, as the device would.</summary>
        public static void Load()
        {
            lock (sync)
            {
                watchers.Clear();
                watcherRun.Clear();
            }
            LoadForRun();
        }

        /// <summary>As Load, for the start of a program's run: callbacks added before the run started (by the
        /// program's constructor) stay; those of earlier runs in this process go.</summary>
        internal static void LoadForRun()
        {
            MainLoop.AddCommand("set", line =>
            {
                int eq = line.IndexOf('=');
                if (eq > 0) Set(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
            });
            lock (sync)
            {
                values.Clear();
                // Callbacks added before this run started (a program's constructor) stay; those of earlier runs go.
                foreach (var list in watchers.Values)
                {
                    list.RemoveAll(c => !watcherRun.TryGetValue(c, out int run) || run < FinishedRuns);
                }
                string file = SettingsFile ?? Environment.GetEnvironmentVariable("STUB_SETTINGS");
                if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        public static bool Contains(string key)
        {
            lock (sync) { return values.ContainsKey(key); }
        }

        public static string GetString(string key)
        {
            lock (sync) { return values.TryGetValue(key, out string v) ? v : ""; }
        }

        public static int GetInt(string key)
        {
            int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v);
            return v;
        }

        public static double GetDouble(string key)
        {
            double.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out double v);
            return v;
        }

        public static bool GetBool(string key)
        {
            string v = GetString(key);
            return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The keys that start with prefix.</summary>
        public static global::System.Collections.Generic.List<string> Keys(string prefix)
        {
            lock (values)
            {
                var keys = new global::System.Collections.Generic.List<string>();
                foreach (var key in values.Keys)
                {
                    if (key.StartsWith(prefix, global::System.StringComparison.Ordinal)) keys.Add(key);
                }
                keys.Sort(global::System.StringComparer.Ordinal);
                return keys;
            }
        }

        public static void Set(string key, object value)
        {
            string text = value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
            List<Action<string>> callbacks;
            lock (sync)
            {
                values[key] = text;
                callbacks = watchers.TryGetValue(key, out var list) ? new List<Action<string>>(list) : null;
            }
            Log.Write("I", "DEVICE", "set " + key + "=" + text);
            if (callbacks == null) return;
            foreach (var callback in callbacks)
            {
                MainLoop.Post(() => callback(key));
            }
        }

        /// <summary>Takes the value out (it reads as unknown again).</summary>
        public static void Remove(string key)
        {
            lock (sync) { values.Remove(key); }
            Log.Write("I", "DEVICE", "remove " + key);
        }

        public static void Watch(string key, Action<string> callback)
        {
            lock (sync)
            {
                if (!watchers.TryGetValue(key, out var list)) watchers[key] = list = new List<Action<string>>();
                watcherRun[callback] = FinishedRuns;
                list.Add(callback);
            }
        }

        public static void Unwatch(string key, Action<string> callback)
        {
            lock (sync)
            {
                if (watchers.TryGetValue(key, out var list)) list.Remove(callback);
            }
        }
    }
}
