/*
 * Launches the home app whose id is read from a config string, optionally with a payload, and also
 * a fixed media app; LaunchSwitchPage builds a payload naming the page to show and passes it
 * through LaunchHome.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Com.Quavilor.TV.Home.Sidebar
{
    internal class LaunchUtil
    {
        /// <summary>
        /// With the default noRaise, LaunchSwitchPage("x") sends switch_page=x plus
        /// __NO_RAISE_WINDOW=enable; LaunchSwitchPage("x", false) sends only switch_page.
        /// </summary>
        internal static void LaunchSwitchPage(string switchPage, bool noRaise = true)
        {
            Dictionary<string, string> payload = null;

            payload = new Dictionary<string, string>();
            payload.Add("switch_page", switchPage);

            if (noRaise)
            {
                payload.Add("__NO_RAISE_WINDOW", "enable");
            }

            LaunchHome(payload);
        }

        /// <summary>
        /// A null payload selects the LaunchApp overload that takes only the app id.
        /// </summary>
        internal static void LaunchHome(Dictionary<string, string> payload = null)
        {
            FSLogger.Debug("");
            string FQHomeAId;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AMBIENT_HOME_ID, out FQHomeAId);
            if (payload == null)
            {
                Tizen.TV.Service.CoBA.Core.Util.AppLauncher.LaunchApp(FQHomeAId);
            }
            else
            {
                Tizen.TV.Service.CoBA.Core.Util.AppLauncher.LaunchApp(FQHomeAId, payload);
            }
        }

        internal static void LaunchMedia(Dictionary<string, string> payload)
        {
            FSLogger.Debug("");
            AppLauncher.LaunchApp("com.quavilor.tv.home.media", payload);
        }
    }
}
