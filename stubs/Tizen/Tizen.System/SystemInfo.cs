// Stand-in for the platform's system information, over the stand-in host's DeviceStore
// ("systeminfo/" and the key).
using System;
using System.Globalization;

namespace Tizen.System
{
    public static class SystemInfo
    {
        public static bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            if (!DeviceStore.Contains("systeminfo/" + key)) return false;
            value = (T)Convert.ChangeType(DeviceStore.GetString("systeminfo/" + key), typeof(T), CultureInfo.InvariantCulture);
            return true;
        }
    }
}
