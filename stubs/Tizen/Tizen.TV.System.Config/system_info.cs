// Stand-in for the TV's system information and feature configuration, over the stand-in host's
// DeviceStore ("systeminfo/" and the key, like Tizen.TV.System.Information).
namespace Tizen.TV.System.Config
{
    public enum SystemInfoKeye
    {
        HotelModeOn,
        SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY,
        ModelSiteBaseCode,
        SYS_INFO_KEY_TIZENTV_PLATFORM_SMART_TYPE_INT_VALUE,
        DTV_TYPE,
        TV_SW_VERSION,
        LIVETV_SUPPORTED_DTV_SYSTEM,
        TCL_SYSTEM_INFO_KEY_PLATFORM_FEATURE_LOCAL_SET,
        TizenVersion,
        SmartTv,
        BuildYear,
        SYSTEM_INFO_KEY_MODEL_NAME,
        TunerCount,
        SYSTEM_INFO_KEY_LANGUAGE_LANGSET,
        PvodAppsVisibility,
        Server_Type,
        values_tv_smart_service_type,
        TV_SI_BUILD_VERSION,
        INT_TYPE_INFOLINK_SERVER_TYPE,
    }

    public enum SystemInfoPlatformTypeE
    {
        SMARTTV_NONE = 0,
        SMARTTV_BASIC,
        SMARTTV_STANDARD,
        SMARTTV_PREMIUM,
    }

    public enum SystemInfoDtvTypeE
    {
        Normal = 0,
        Atsc,
        Dvb,
        Isdb,
    }

    public static class system_info
    {

        private static string StoreKey(string key) => "systeminfo/" + key;

        public static bool GetCustomBoolean(string key) => DeviceStore.GetBool(StoreKey(key));
        public static int GetCustomInt(string key) => DeviceStore.GetInt(StoreKey(key));
        public static string GetCustomString(string key) => DeviceStore.GetString(StoreKey(key));
        public static int GetInt(SystemInfoKeye key) => DeviceStore.GetInt(StoreKey(key.ToString()));
        public static string GetString(SystemInfoKeye key) => DeviceStore.GetString(StoreKey(key.ToString()));
        public static bool GetBoolean(SystemInfoKeye key) => DeviceStore.GetBool(StoreKey(key.ToString()));
    }
}
