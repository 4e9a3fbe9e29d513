// Stand-in for the TV settings menu service: the menu items an app disables while it shows, kept
// per app and written to the log.
using System.Collections.Generic;

namespace Tizen.TV.Service.Settings
{
    public static class Settings
    {
        private static readonly Dictionary<string, List<string>> disabled = new Dictionary<string, List<string>>();

        public static IReadOnlyList<string> GetDisabledItems(string appName)
        {
            lock (disabled) { return disabled.TryGetValue(appName, out var list) ? list.ToArray() : new string[0]; }
        }

        public static int DisableItemsByList(string[] items, int count, string appName)
        {
            lock (disabled)
            {
                if (!disabled.TryGetValue(appName, out var list)) disabled[appName] = list = new List<string>();
                for (int i = 0; i < count && i < items.Length; i++) list.Add(items[i]);
            }
            Log.Write("I", "SETTINGS", "disabled by " + appName + ": " + string.Join(",", items, 0, global::System.Math.Min(count, items.Length)));
            return 0;
        }

        public static int RemoveDisabledItemsByAppname(string appName)
        {
            lock (disabled) { disabled.Remove(appName); }
            Log.Write("I", "SETTINGS", "enabled items of " + appName);
            return 0;
        }
    }
}
