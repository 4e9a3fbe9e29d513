/*
 * Tracks the USB switch mode and calls UsbSwitchAPI only when the requested mode differs from the
 * last one applied. Initialize selects MonitorMode and Terminate restores ResetMode.
 */
using QuickLaunch.Action;
using QuickLaunch.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.UsbSwitch;
namespace QuickLaunch.Common.System.USB
{
    class USBManager : Singleton<USBManager>
    {
        /// <summary>
        /// Starts as ResetMode, so calling Terminate before any successful switch skips the API
        /// call.
        /// </summary>
        private USBMode currentUsbMode = USBMode.ResetMode;

        public void Initialize()
        {
            SetUsbSwitch(USBMode.MonitorMode);
        }
        public void Terminate()
        {
            SetUsbSwitch(USBMode.ResetMode);
        }
        public void SetUsbSwitchManually(USBMode usbMode)
        {
            Log.E($"{usbMode}");
            SetUsbSwitch(usbMode);
        }
        private void SetUsbSwitch(USBMode usbMode)
        {
            if (usbMode == currentUsbMode)
            {
                Log.E($"No need to set usbmode because {usbMode} = {currentUsbMode}");
                return;
            }
            // The cached mode changes only when the API returns 0, so a failed switch is tried
            // again on the next request.
            if (UsbSwitchAPI.SetUsbSwitch((int)usbMode) == 0)
            {
                Log.E($"Success to switch {usbMode}.");
                currentUsbMode = usbMode;
            }
            else
            {
                Log.E($"Fail to switch {usbMode}.");
            }
        }
    }
}
