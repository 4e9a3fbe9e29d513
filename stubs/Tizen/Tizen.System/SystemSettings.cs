// Stand-in for the platform's system settings events: a write of the device store's
// "systemsettings/LocaleLanguage" raises LocaleLanguageChanged.
using System;

namespace Tizen.System
{
    public class LocaleLanguageChangedEventArgs : EventArgs
    {
        public LocaleLanguageChangedEventArgs(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }

    public static class SystemSettings
    {
        private const string LanguageKey = "systemsettings/LocaleLanguage";
        private static EventHandler<LocaleLanguageChangedEventArgs> localeLanguageChanged;
        private static readonly Action<string> watcher = key => localeLanguageChanged?.Invoke(null, new LocaleLanguageChangedEventArgs(DeviceStore.GetString(key)));

        public static event EventHandler<LocaleLanguageChangedEventArgs> LocaleLanguageChanged
        {
            add
            {
                if (localeLanguageChanged == null) DeviceStore.Watch(LanguageKey, watcher);
                localeLanguageChanged += value;
            }
            remove
            {
                localeLanguageChanged -= value;
                if (localeLanguageChanged == null) DeviceStore.Unwatch(LanguageKey, watcher);
            }
        }
    }
}
