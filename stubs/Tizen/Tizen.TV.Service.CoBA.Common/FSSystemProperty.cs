// Stand-in for the CoBA service library's system properties: the platform year comes from the
// device store ("systeminfo/tizen_year", "systeminfo/chipset", …); IsEdenProfile is the program's once set.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSSystemProperty
    {
        public static string TizenYear => DeviceStore.GetString("systeminfo/tizen_year");
        public static string Chipset => DeviceStore.GetString("systeminfo/chipset");
        public static bool IsLightHome => DeviceStore.GetBool("systeminfo/light_home");
        public static bool IsAppDownloadable => DeviceStore.GetBool("systeminfo/app_downloadable");
        public static bool IsProjector => DeviceStore.GetBool("systeminfo/projector");
        public static bool IsTizenLite => DeviceStore.GetBool("systeminfo/tizen_lite");
        public static bool IsDebugMode => DeviceStore.GetBool("systeminfo/debug_mode");
        public static bool IsAndroidTV => DeviceStore.GetBool("systeminfo/android_tv");
        public static bool IsArk => DeviceStore.GetBool("systeminfo/ark");
        public static bool IsBizTV => DeviceStore.GetBool("systeminfo/biz_tv");
        public static bool IsB2BSupport => DeviceStore.GetBool("systeminfo/b2b_support");
        public static bool IsTheWall => DeviceStore.GetBool("systeminfo/the_wall");
        public static bool IsSdkEmulator => DeviceStore.GetBool("systeminfo/sdk_emulator");
        public static bool IsEdenForB2BTV => DeviceStore.GetBool("systeminfo/eden_for_b2b_tv");

        public static bool IsSignage => DeviceStore.GetBool("systeminfo/signage");
        /// <summary>UI animations run unless the device store says "systeminfo/animation_support=false".</summary>
        public static bool IsAnimationSupport => !DeviceStore.Contains("systeminfo/animation_support") || DeviceStore.GetBool("systeminfo/animation_support");

        public enum ImageResolution
        {
            low,
            high,
        }

        /// <summary>Images for a 4K screen ("systeminfo/high_dimension=true"), else for 2K.</summary>
        public static ImageResolution Resolution => DeviceStore.GetBool("systeminfo/high_dimension") ? ImageResolution.high : ImageResolution.low;

        private static bool? edenProfile;

        public static bool IsEdenProfile
        {
            get => edenProfile ?? DeviceStore.GetBool("systeminfo/eden_profile");
            set => edenProfile = value;
        }
    }
}
