// Stand-in for the CoBA service library's system properties: each comes from the device store
// ("systeminfo/tizen_year", "systeminfo/<Name>=true").
// Stand-in for the CoBA service library's system properties: the platform year comes from the
// device store ("systeminfo/tizen_year", "systeminfo/chipset", …).
namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSSystemProperty
    {
        private static bool? edenProfile;

        public static string TizenYear => DeviceStore.GetString("systeminfo/tizen_year");
        public static bool IsAndroidTV => DeviceStore.GetBool("systeminfo/IsAndroidTV");
        public static bool IsArk => DeviceStore.GetBool("systeminfo/IsArk");
        public static bool IsBizTV => DeviceStore.GetBool("systeminfo/IsBizTV");
        public static bool IsB2BSupport => DeviceStore.GetBool("systeminfo/IsB2BSupport");
        public static bool IsEdenForB2BTV => DeviceStore.GetBool("systeminfo/IsEdenForB2BTV");

        public static bool IsEdenProfile
        {
            get => edenProfile ?? DeviceStore.GetBool("systeminfo/IsEdenProfile");
            set => edenProfile = value;
        }
        public static string Chipset => DeviceStore.GetString("systeminfo/chipset");
        public static bool IsLightHome => DeviceStore.GetBool("systeminfo/light_home");
        public static bool IsTizenLite => DeviceStore.GetBool("systeminfo/tizen_lite");
        public static bool IsDebugMode => DeviceStore.GetBool("systeminfo/debug_mode");
        public static bool IsAndroidTV => DeviceStore.GetBool("systeminfo/android_tv");
    }
}
