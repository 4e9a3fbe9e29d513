/*
 * Watches one system setting for changes and, on each change, starts the cloud application by its
 * package ID unless that application is already running.
 */
using System;
using Tizen.Applications;
using Tizen.TV.System.Information;

namespace MultiControlService.Common
{
    internal class DeviceNameUpdateChecker
    {
        const SystemSettingsKey DeviceNameKey = (SystemSettingsKey)21;
        private const string SCloudAppPkgID = "com.quavilor.tizen.quavilor-cloud";

        public DeviceNameUpdateChecker()
        {
            Logger.Start();

            // The callback is registered in the constructor, so creating the object is enough to
            // start watching; the IntPtr.Zero user data is not read by the callback.
            SystemSettings.SetChangedCb(DeviceNameKey, DeviceNameChangedCallback, IntPtr.Zero);
        }

        private bool IsSCloudAppRunning()
        {

            // When the application is running, this is logged at error level.
            if (ApplicationManager.IsRunning(SCloudAppPkgID))
            {
                Logger.Error("Cloud App is running");
                return true;
            }
            else
                return false;
        }

        private void LaunchQuavilorCloudApp()
        {
            Logger.Start();

            // Any exception from building or sending the launch request is caught and logged, so
            // the settings callback does not throw.
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = SCloudAppPkgID;
                AppControl.SendLaunchRequest(appControl);
                Logger.Info("Launching QuavilorCloudApp");
            }
            catch (Exception ex)
            {
                Logger.Error("Exception in QuavilorCloudApp ex = " + ex.Message);
            }
        }

        void DeviceNameChangedCallback(SystemSettingsKey node, IntPtr userData)
        {
            Logger.Info("Device Name has been changed");

            // Checking first avoids sending a launch request to an application that is already
            // running.
            if (!IsSCloudAppRunning())
            {
                Logger.Info("Launch Quavilor Cloud App");
                LaunchQuavilorCloudApp();
            }
            else
            {
                Logger.Info("Quavilor Cloud App -- Already Launched");
            }

        }
    }
}
