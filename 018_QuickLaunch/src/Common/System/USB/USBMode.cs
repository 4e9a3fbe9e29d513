using System.Runtime.CompilerServices;
using System.Threading;
using Log = Tizen.Log;
using Tizen.TV.System;
using Tizen.TV.Accessory.Usbsound;


namespace QuickLaunch.Common.System.USB
{
    /// <summary>
    /// this enum for USB mode
    /// </summary>
    public enum USBMode
    {
        /// <summary>
        /// Monitor mode, support HDMI Poer and USB Audio Output sync
        /// </summary>
        MonitorMode = 0,
        /// <summary>
        /// Reset Mode, support reset and recovery of usb audio device
        /// </summary>
        ResetMode
    }
}
