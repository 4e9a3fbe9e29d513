using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The settings the search reads: country, language, keyboard language, TTS, the
    /// viewing-history privacy switch and the reset flags of search and Smart Hub.
    /// </summary>
    internal class SystemSettingsWrapper
    {
        private const string KEYBOARD_LANGUAGE = "db/keyboard/language";
        private const string TTS = "db/setting/accessibility/tts";
        private const string VIEWING_HISTORY_PRIVACY = "db/searchall/viewing_history_privacy";
        private const string SEARCHALL_RESET = "db/searchall/reset";
        private const string SMARTHUB_RESET_SEARCHALL = "db/smarthub/reset/searchall";

        public static SystemSettingsWrapper Instance { get; } = new SystemSettingsWrapper();

        private SystemSettingsWrapper()
        {
        }

        public string GetCountrycode()
        {
            SystemSettings.GetValueString(SystemSettingsKey.LocaleCountry, out string country);
            return country;
        }

        public string GetLanguage()
        {
            SystemSettings.GetValueString(SystemSettingsKey.MenuLanguage, out string language);
            return language;
        }

        public int GetKeyboardLanguage() => Vconf.GetInt(KEYBOARD_LANGUAGE);

        public bool GetTtsSupport() => Vconf.GetBool(TTS);

        /// <summary>True when the user allows the search to keep and show the viewing history.</summary>
        public bool GetViewingHistoryPrivacy() => !Vconf.GetBool(VIEWING_HISTORY_PRIVACY);

        public int GetSearchAllReset() => Vconf.GetInt(SEARCHALL_RESET);

        public void SetSearchAllReset(int value) => Vconf.SetInt(SEARCHALL_RESET, value);

        public int GetSmartHubResetSearchAll() => Vconf.GetInt(SMARTHUB_RESET_SEARCHALL);

        public void SetSmartHubResetSearchAll(int value) => Vconf.SetInt(SMARTHUB_RESET_SEARCHALL, value);

        /// <summary>A change of the menu language tells the search to reload its texts.</summary>
        public void SetChangedCbEvents()
        {
            Tizen.DeviceStore.Watch("systemsettings/" + SystemSettingsKey.MenuLanguage, key => EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MENU_LANGUAGE_CHANGED));
        }
    }
}
