// Stand-in for the UI configuration's theme helper: the current theme is the device store's
// "theme/current"; writing it raises ThemeChanged with the new name.
using System;

namespace Tizen.TV.UIFW.UIConfig
{
    public class ThemeHelper
    {
        public static ThemeHelper Instance { get; } = new ThemeHelper();

        private ThemeHelper()
        {
            DeviceStore.Watch("theme/current", key => ThemeChanged?.Invoke(this, CurrentTheme));
        }

        public string CurrentTheme => DeviceStore.GetString("theme/current");

        public event EventHandler<string> ThemeChanged;
    }
}
