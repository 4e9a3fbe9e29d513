// Stand-in for the platform's app preferences, over the stand-in host's DeviceStore
// ("preference/" and the key).
using System;
using System.Globalization;

namespace Tizen.Applications
{
    public static class Preference
    {
        private static string Key(string key) => "preference/" + key;

        public static bool Contains(string key) => DeviceStore.Contains(Key(key));

        public static void Set(string key, object value) => DeviceStore.Set(Key(key), value);

        public static T Get<T>(string key)
        {
            if (!Contains(key)) throw new Exception("No such preference: " + key);
            return (T)Convert.ChangeType(DeviceStore.GetString(Key(key)), typeof(T), CultureInfo.InvariantCulture);
        }

        public static void Remove(string key) => DeviceStore.Set(Key(key), "");
    }
}
