// Stand-in for the TV's HDMI-CEC control: turning the receiver on is a device-value write.
namespace Tizen.TV.System.Hdmicec
{
    public static class HdmiCec
    {
        public static int CecSetReceiverOn()
        {
            DeviceStore.Set("hdmicec/receiver_on", true);
            return 0;
        }
    }
}
