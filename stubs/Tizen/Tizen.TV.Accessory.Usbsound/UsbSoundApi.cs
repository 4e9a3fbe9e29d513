// Stand-in for the TV's USB sound device service: no USB speaker is connected here.
using System.Collections.Generic;

namespace Tizen.TV.Accessory.Usbsound
{
    public class UsbSoundDeviceInfo
    {
        public string Product { get; set; } = "";
    }

    public static class UsbSoundApi
    {
        public static List<UsbSoundDeviceInfo> UsbSoundServiceGetDeviceListInfo(out int count)
        {
            count = 0;
            return new List<UsbSoundDeviceInfo>();
        }
    }
}
