// Stand-in for the TV's USB switch: the mode is a device-value write ("usbswitch/mode").
namespace Tizen.TV.System.UsbSwitch
{
    public static class UsbSwitchAPI
    {
        public static int SetUsbSwitch(int mode)
        {
            DeviceStore.Set("usbswitch/mode", mode);
            return 0;
        }
    }
}
