// Stand-in for the TV's system configuration (system_info): values come from the device store under
// "systeminfo/<key>".
namespace Tizen.TV.System
{
    public static class Config
    {
        public enum SystemInfoKeye
        {
            TizenVersion,
            SmartTv,
        }

        public enum SystemInfoPlatformTypeE
        {
            SMARTTV_NONE = 0,
            SMARTTV_BASIC,
            SMARTTV_STANDARD,
            SMARTTV_PREMIUM,
        }

        public static readonly SystemInfo system_info = new SystemInfo();

        public class SystemInfo
        {
            public string GetString(SystemInfoKeye key) => DeviceStore.GetString("systeminfo/" + key);
            public int GetInt(SystemInfoKeye key) => DeviceStore.GetInt("systeminfo/" + key);
            public bool GetCustomBoolean(string key) => DeviceStore.GetBool("systeminfo/" + key);
        }
    }
}
