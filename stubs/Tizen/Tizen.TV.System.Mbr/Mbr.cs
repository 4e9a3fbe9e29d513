// Stand-in for the TV's multi-brand remote (set-top box control): on when the device store says
// "mbr/mode=true"; a channel sent to the box is a device-value write ("mbr/channel", with the
// source type in "mbr/source" where it is given).
namespace Tizen.TV.System.Mbr
{
    public static class Mbr
    {
        public static bool MBRMode() => DeviceStore.GetBool("mbr/mode");

        public static void SendChannelNumber(int major, int minor)
        {
            DeviceStore.Set("mbr/channel", major + "-" + minor);
        }

        public static int SendChannelNumberWithSourceType(int major, int minor, int sourceType)
        {
            DeviceStore.Set("mbr/source", sourceType);
            SendChannelNumber(major, minor);
            return 0;
        }
    }
}
