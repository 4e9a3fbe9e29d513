// Stand-in for the TV's system settings, over the stand-in host's DeviceStore: the key of a setting
// is "systemsettings/" and its name.
namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        LocaleLanguage,
        LocaleCountry,
        MenuLanguage,
        I18nSndrVoiceNavigationAction,
        I18nSndrVoiceNavigationStep,
    }

    public static class SystemSettings
    {
        internal static string StoreKey(SystemSettingsKey key) => "systemsettings/" + key;

        public static bool GetValueString(SystemSettingsKey key, out string value)
        {
            value = DeviceStore.GetString(StoreKey(key));
            return true;
        }

        public static bool GetValueInt(SystemSettingsKey key, out int value)
        {
            value = DeviceStore.GetInt(StoreKey(key));
            return true;
        }

        public static bool GetValueBool(SystemSettingsKey key, out bool value)
        {
            value = DeviceStore.GetBool(StoreKey(key));
            return true;
        }
    }
}
