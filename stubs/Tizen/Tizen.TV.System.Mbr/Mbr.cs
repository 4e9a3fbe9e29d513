// Stand-in for the TV's multi-brand remote (set-top box control): on when the device store says
// "mbr/mode=true"; a channel sent to the box is a device-value write ("mbr/channel", with the
// source type in "mbr/source" where it is given).
namespace Tizen.TV.System.Mbr
{
    public static class Mbr
    {
        public static bool MBRMode() => DeviceStore.GetBool("mbr/mode");

        public delegate void EventCallback(global::System.IntPtr userData, string eventData);

        private static readonly global::System.Collections.Generic.List<EventCallback> callbacks = new global::System.Collections.Generic.List<EventCallback>();

        /// <summary>The box sends no events here; a registered callback is kept until it is unregistered.</summary>
        public static int RegisterEventCallback(EventCallback callback, global::System.IntPtr userData, ReceiveType type)
        {
            callbacks.Add(callback);
            return 0;
        }

        public static int UnregisterEventCallback(EventCallback callback, global::System.IntPtr userData)
        {
            return callbacks.Remove(callback) ? 0 : -1;
        }

        /// <summary>The box's set-up data is a device-value write ("mbr/activate", "from;headend;device type;name").</summary>
        public static int SetMbrActivateData(int fromType, string headend, string deviceType, string mbrName)
        {
            DeviceStore.Set("mbr/activate", fromType + ";" + headend + ";" + deviceType + ";" + mbrName);
            return 0;
        }

        /// <summary>No box is set up here: an empty activity for the source.</summary>
        public static int GetActivityInfoBySourceForStb(int sourceType, out ActivityInfoUnit unit)
        {
            unit = new ActivityInfoUnit { videoSource = sourceType };
            return 0;
        }

        public static int GetActivityInfo(out ActivityInfo info)
        {
            info = new ActivityInfo();
            return 0;
        }

        public static void SendChannelNumber(int major, int minor)
        {
            DeviceStore.Set("mbr/channel", major + "-" + minor);
        }

        /// <summary>The channel goes to the box of that source; the TV's own source stays.</summary>
        public static int SendChannelNumberWithSourceTypeNoChangeSource(int major, int minor, int sourceType) => SendChannelNumberWithSourceType(major, minor, sourceType);

        public static int SendChannelNumberWithSourceType(int major, int minor, int sourceType)
        {
            DeviceStore.Set("mbr/source", sourceType);
            SendChannelNumber(major, minor);
            return 0;
        }
    }

    public class ActivityInfoUnit
    {
        public string activityName = "";
        public int videoSource;
    }

    public class ActivityInfo
    {
        public int activityNumber;
        public ActivityInfoUnit[] activityInfoUnit = new ActivityInfoUnit[0];
    }

    public enum ReceiveType
    {
        ReceiveForAll,
        ReceiveForOwner,
    }

    public enum MbrEventMessage
    {
        MSG_NONE,
        MSG_ON_TV_TO_ALL,
    }
}
