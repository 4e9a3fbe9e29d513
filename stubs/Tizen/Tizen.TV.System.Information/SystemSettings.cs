// Stand-in for the TV's system settings, over the stand-in host's DeviceStore: the key of a setting
// is "systemsettings/" and its name (its number where the key has no name).
using System;

namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        I18nLanguage,
        SalesShowRoomMode,
        SDKEmulator,
        MiscInfolinkVersion,
        LocaleLanguage,
        LocaleCountry,
        ClientAccessToken,
        CommonCountryIso3166Alpha2,
        NetworkStatus,
        TvDisclaimer,
        SetCurrentEmulatorOn,
        RuntimeInfoSmartevaluationMode,
        RuntimeInfoDemomode,
        ServicesInfolinkAppVersion,
        I18nSndrVoiceNavigationAction,
        I18nSndrVoiceNavigationStep,
        MenuLanguage,
        RuntimeEdenFirstLaunchPanel,
        DbPathCountryIso,
        RuntimeEmulator,
        DbPathAtoken,
        DeviceName,
        ChannelLockPinNumber,
        DbPathDataControlDisclaimer,
    }

    public delegate void SystemSettingsChangedCallback(SystemSettingsKey key, IntPtr userData);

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

        public static bool SetValueInt(SystemSettingsKey key, int value)
        {
            DeviceStore.Set(StoreKey(key), value);
            return true;
        }

        /// <summary>The callback runs on the main loop after each write of the setting.</summary>
        public static bool SetChangedCb(SystemSettingsKey key, SystemSettingsChangedCallback callback, IntPtr userData)
        {
            Action<string> fire = k => callback(key, userData);
            lock (watched) { watched[key] = fire; }
            DeviceStore.Watch(StoreKey(key), fire);
            return true;
        }

        private static readonly global::System.Collections.Generic.Dictionary<SystemSettingsKey, Action<string>> watched = new global::System.Collections.Generic.Dictionary<SystemSettingsKey, Action<string>>();

        /// <summary>The key's last registered callback stops being called.</summary>
        public static bool UnsetChangedCb(SystemSettingsKey key)
        {
            lock (watched)
            {
                if (!watched.TryGetValue(key, out Action<string> fire)) return false;
                DeviceStore.Unwatch(StoreKey(key), fire);
                watched.Remove(key);
            }
            return true;
        }
    }
}
