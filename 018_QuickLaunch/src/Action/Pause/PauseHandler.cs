/*
 * Pauses the current partial app when its id is in a fixed list, and raises OnSelfPause whenever
 * the vconf key holding the current full-screen app id changes. Initialize runs the pause check
 * first, then removes any earlier registration before registering the change callback again.
 * Terminate removes the registration. The partial app id is read from the shared
 * QuickLaunchContext singleton.
 */
using System;
using System.Collections.Generic;
using QuickLaunch.System;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Vconf = Tizen.TV.System.Vconf;

namespace QuickLaunch.Action.Pause
{
    internal class PauseHandler : Singleton<PauseHandler>
    {
        public delegate void OnSelfPauseDelegate();

        /// <summary>
        /// The default empty handler lets OnFullScreenAppChanged invoke the event without a null
        /// check.
        /// </summary>
        public event OnSelfPauseDelegate OnSelfPause = () => { };

        static string CurrentFullScreenAppId = "memory/appfw/current_fullscreen_appid";
        static string CurrentPartialAppId = "memory/appfw/current_partial_appid";

        /// <summary>
        /// Only a partial app whose id exactly matches one of these entries is paused.
        /// </summary>
        private static readonly List<string> TargetPauseAppList = new List<string>()
        {
            "com.quavilor.tv.csfs",
            "com.quavilor.tv.quicksetting",
            "com.quavilor.tv.stpreview-quickpanel",
            "org.tizen.menu",
            "org.tizen.ug-load"
        };

        public void Initialize()
        {
            PauseTargetApps();
            UnregisterCallback();
            RegisterCallback();
        }

        public void Terminate()
        {
            UnregisterCallback();
        }

        private void RegisterCallback()
        {
            try
            {
                // A nonzero vconf return code is only logged; no retry is made.
                int ret = Vconf.NotifyKeyChanged(CurrentFullScreenAppId, OnFullScreenAppChanged, IntPtr.Zero);
                if (ret != 0)
                {
                    Tizen.Log.E($"vconf[{CurrentFullScreenAppId}] Notify error");
                }
            }
            catch (Exception e)
            {
                Tizen.Log.E("Fail to get vconf callback err : " + e.Message);
            }
        }

        private void UnregisterCallback()
        {
            try
            {
                // The key is written as a literal here, but it has the same value as
                // CurrentFullScreenAppId.
                int ret = Vconf.IgnoreKeyChanged("memory/appfw/current_fullscreen_appid", OnFullScreenAppChanged);

                if (ret != 0)
                {
                    Tizen.Log.E($"vconf[{CurrentFullScreenAppId}] Ignore error");
                }
            }
            catch (Exception e)
            {
                Tizen.Log.E("Fail to ignore vconf callback err : " + e.Message);
            }
        }

        /// <summary>
        /// Fires on every change of the key, whatever the new app id is; node and userData are not
        /// read.
        /// </summary>
        private void OnFullScreenAppChanged(IntPtr node, IntPtr userData)
        {
            Tizen.Log.E("Full Screen App is changed. So pause QuickLaunch.");
            OnSelfPause();
        }

        private void PauseTargetApps()
        {
            Tizen.Log.E("PauseCurrentPartialApp");
            var partialAppId = Singleton<QuickLaunchContext>.GetInstance().PartialAppId;
            // A null or unlisted partial app id fails the Contains check, so nothing is paused.
            if (TargetPauseAppList.Contains(partialAppId))
            {
                Tizen.Log.E(partialAppId + " is target pause case. So pause app.");
                AppManagerExtension.PauseApp(partialAppId);
            }
        }
    }
}
