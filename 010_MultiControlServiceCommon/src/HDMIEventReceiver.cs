/*
 * Watches the vconf source-type key and, on each change, asks InputSource whether the new source
 * is an entry whose edited name is "PC". A switch to PC while multi-control is enabled sets
 * previousMultiControlStatus, starts watching the full-screen app id, and launches the pop-up
 * flow. A switch away from PC stops that watch. If multi-control has been turned off since the PC
 * switch, it turns it back on. The flag links the two handlers, so their order matters.
 */
using System;
using Tizen.Applications;
using Tizen.TV.System;

namespace MultiControlService.Common
{
    internal class HDMIEventReceiver
    {
        private const string VCONF_KEY_HDMI_INFO = "memory/system/source_type";
        private const string VCONF_KEY_FULL_SCREEN_APP_ID = "memory/appfw/current_fullscreen_appid";
        private const string VCONF_KEY_MULTI_CONTROL_STATE_INFO = "memory/mcf/multicontrol_state";
        /// <summary>
        /// Set to true only by a PC switch made while multi-control is enabled, and cleared by the
        /// next non-PC handling that reaches the status checks.
        /// </summary>
        private bool previousMultiControlStatus = false;

        public HDMIEventReceiver()
        {
            Logger.Debug("+");
            Vconf.NotifyKeyChanged(VCONF_KEY_HDMI_INFO, OnHDMIStatusChange, IntPtr.Zero);
        }

        void OnHDMIStatusChange(IntPtr node, IntPtr userData)
        {
            Logger.Start();
            int sourceType = 0;
            Vconf.GetInt(VCONF_KEY_HDMI_INFO, out sourceType); 
            Logger.Info($"Current HDMI Source : {sourceType}");

            // The TV service value is -1 when its query fails (see
            // InputSource.GetCurrentSouceInfo).
            int icSourceInfo = (int)InputSource.Instance.GetCurrentSouceInfo();
            Logger.Info($"Current HDMI or USB Source : {icSourceInfo}"); 

            // Either value can make the source count as PC; for example, a vconf value that
            // matches a PC-named entry still counts even when the TV service query returned -1.
            if (InputSource.Instance.checkConnectedSourcePC(sourceType)|| InputSource.Instance.checkConnectedSourcePC(icSourceInfo))
            {
                    HandleSourceChangedToPC();  
            }
            else
            {
                    HandleSourceChangedToNonPCDevice();  
            }
        }

        void OnFullScreenAppIdChanged(IntPtr node, IntPtr userData)
        {
            Logger.Start();
            string currentAppId = Vconf.GetString(VCONF_KEY_FULL_SCREEN_APP_ID);
            Logger.Info("FUll Screen App : " + currentAppId);

            // Only the TV service value is checked here, not the vconf key, and a PC result does
            // nothing.
            if (!InputSource.Instance.IsCurrentSourceHDMI())
            {
                Logger.Info("Current Source is Not PC");
                HandleSourceChangedToNonPCDevice();
            }
        }

        private void ShowToastPopup(string message)
        {
            AppControl appControl = new AppControl
            {
                ApplicationId = "org.tizen.alert-syspopup",
                Operation = AppControlOperations.Default
            };

            appControl?.ExtraData?.Add("type", "toast");
            appControl?.ExtraData?.Add("text", message);
            appControl?.ExtraData?.Add("timeout", "3");
            AppControl.SendLaunchRequest(appControl);

        }

        public void HandleSourceChangedToPC()
        {
            Logger.Start();

            // A status of 0 ignores the event and leaves previousMultiControlStatus unchanged.
            if (MCEnableStatusManager.GetMCEnableStatus() == 0)
            {
                Logger.Info("Multi Control is Disabled - Ignore this event");
            }
            else
            {
                previousMultiControlStatus = true;

                // The full-screen watcher exists only after a PC switch made with multi-control
                // enabled; HandleSourceChangedToNonPCDevice removes it.
                Vconf.NotifyKeyChanged(VCONF_KEY_FULL_SCREEN_APP_ID, OnFullScreenAppIdChanged, IntPtr.Zero);

                Logger.Info("Source Changed [PC] - Launch MC App Might need to show disconnect Popup");

                // A new launcher is created here, separate from the one the service holds.
                MultiControlLauncher launcher = new MultiControlLauncher();
                launcher.LaunchToShowPopup(LaunchType.SourceChanged);

                Logger.End();
            }

        }

        public void HandleSourceChangedToNonPCDevice()
        {
            Logger.Start();

            try
            {
                // This runs on every non-PC change, even when no watcher was registered, so a
                // failure is only logged.
                Vconf.IgnoreKeyChanged(VCONF_KEY_FULL_SCREEN_APP_ID, OnFullScreenAppIdChanged);
            }
            catch (Exception ex)
            {
                Logger.Error("Ignore FullScreenAppId failed: " + ex.Message);
            }

            // If multi-control is already enabled, the flag is cleared and nothing needs
            // restoring.
            if (MCEnableStatusManager.GetMCEnableStatus() == 1)
            {
                previousMultiControlStatus = false;
                Logger.Info("Multi Control is Enabled - Ignore this event");
                return;
            }

            // If multi-control was not enabled when the PC switch happened, there is nothing to
            // restore.
            if (!previousMultiControlStatus)
            {
                Logger.Info("Multi Control was off when changed to PC - Ignore this event");
                return;
            }

            // Example: PC selected with status 1 sets the flag, the status then becomes 0, and a
            // non-PC switch clears the flag and writes 1.
            previousMultiControlStatus = false;

            // isMCEnable is used only in the log line; the call below writes the literal 1.
            int isMCEnable = 1;
            Logger.Info($"Source Changed [Non-PC] - Setting MC Enable, isMCEnable = {isMCEnable}");

            MCEnableStatusManager.SetMCEnableStatus(1);
            Logger.End();
        }

    }
}
