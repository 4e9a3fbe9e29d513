// Stand-in for the TV's system information, over the stand-in host's DeviceStore ("systeminfo/" and the key).
namespace Tizen.TV.System.Information
{
    public static class SystemInfo
    {
        public static bool TryGetValue(string key, out int value) { value = DeviceStore.GetInt("systeminfo/" + key); return DeviceStore.Contains("systeminfo/" + key); }
    }
}
