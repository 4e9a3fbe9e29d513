// Stand-in for the TV's settings service, over the stand-in host's DeviceStore: an item's value is
// "settings/<menu id>", its name "settings/<menu id>/name"; "settings/<menu id>/enable" and
// "/visible" say whether the item is usable and shown, "settings/<menu id>/<value>/enable" and
// "/visible" the same for one value of its list. The service is ready.
using System.Collections.Generic;

namespace Tizen.TV.Service.Settings
{
    public static class Settings
    {
        private static string Key(string menuId) => "settings/" + menuId;

        public static bool FlagServiceReady() => true;

        public static bool SetItemValue(string menuId, string value)
        {
            DeviceStore.Set(Key(menuId), value);
            return true;
        }

        public static bool GetItemValue(string menuId, out string valueName, out string value)
        {
            value = DeviceStore.GetString(Key(menuId));
            valueName = DeviceStore.GetString(Key(menuId) + "/name");
            return DeviceStore.Contains(Key(menuId));
        }

        public static bool GetItemEnable(string menuId, out bool enable)
        {
            enable = DeviceStore.GetBool(Key(menuId) + "/enable");
            return true;
        }

        public static bool GetItemVisible(string menuId, out bool visible)
        {
            visible = DeviceStore.GetBool(Key(menuId) + "/visible");
            return true;
        }

        public static bool GetItemDataListEnable(string menuId, string value, ref bool enable)
        {
            enable = DeviceStore.GetBool(Key(menuId) + "/" + value + "/enable");
            return true;
        }

        private static readonly Dictionary<string, List<string>> disabled = new Dictionary<string, List<string>>();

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

        public static int DisableItem(string menuId, string appName) => DisableItemsByList(new[] { menuId }, 1, appName);

        public static int RemoveDisabledItemsByAppname(string appName)
        {
            lock (disabled) { disabled.Remove(appName); }
            Log.Write("I", "SETTINGS", "enabled items of " + appName);
            return 0;
        }

        public static bool GetItemDataListVisible(string menuId, string value, ref bool visible)
        {
            visible = DeviceStore.GetBool(Key(menuId) + "/" + value + "/visible");
            return true;
        }
    }
}
