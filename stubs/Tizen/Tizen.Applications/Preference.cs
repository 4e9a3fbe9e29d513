// Stand-in for the application framework's Preference: the app's kept values, in the device store
// under "preference/<key>" (so a run seeds them with STUB_SETTINGS).
using System;
using System.Globalization;

namespace Tizen.Applications
{
    public static class Preference
    {
        private static string StoreKey(string key) => "preference/" + key;

        public static bool Contains(string key) => DeviceStore.Contains(StoreKey(key));

        public static void Set(string key, object value) => DeviceStore.Set(StoreKey(key), value);

        public static T Get<T>(string key)
        {
            string text = DeviceStore.GetString(StoreKey(key));
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }

        public static void Remove(string key) => DeviceStore.Set(StoreKey(key), "");
    }
}
