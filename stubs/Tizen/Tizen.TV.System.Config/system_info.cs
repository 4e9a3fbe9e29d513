// Stand-in for the system configuration reader: values come from the device store ("systeminfo/<key>").

namespace Tizen.TV.System.Config
{
    public static class system_info
    {
        public static string GetString(SystemInfoKeye key) => Tizen.DeviceStore.GetString("systeminfo/" + key);
        public static int GetInt(SystemInfoKeye key) => Tizen.DeviceStore.GetInt("systeminfo/" + key);
        public static bool GetBoolean(SystemInfoKeye key) => Tizen.DeviceStore.GetBool("systeminfo/" + key);
        public static string GetCustomString(string key) => Tizen.DeviceStore.GetString(key);
        public static int GetCustomInt(string key) => Tizen.DeviceStore.GetInt(key);
        public static bool GetCustomBoolean(string key) => Tizen.DeviceStore.GetBool(key);
    }
}
