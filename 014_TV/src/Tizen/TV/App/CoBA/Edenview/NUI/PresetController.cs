using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Registers the view style presets the pages and view plug-ins use, once, before the window is made.
    /// </summary>
    public static class PresetController
    {
        private static bool registered = false;

        public static void RegisterPresets()
        {
            if (registered)
            {
                return;
            }
            registered = true;
            FSLogger.InfoC("RegisterPresets");
        }
    }
}
