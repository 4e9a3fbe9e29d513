// Stand-in for the TV's source list service: the list is the device store's "sourcelist/count" items,
// item i being "sourcelist/<i>/sourceType", "sourcelist/<i>/editName" and "sourcelist/<i>/detectedName".
using System.Collections.Generic;

namespace Tizen.TV.Service.SourceList
{
    public enum DeviceType
    {
        DEVICE_TYPE_NONE = 0,
        DEVICE_TYPE_STB,
        DEVICE_TYPE_STB_HDMI,
        DEVICE_TYPE_STB_HDMI_MHL,
        DEVICE_TYPE_HDMI_STB_MHL,
        DEVICE_TYPE_GAME,
        DEVICE_TYPE_PC,
        DEVICE_TYPE_DONGLE_STICK_PC,
        DEVICE_TYPE_HOME_THEATER,
        DEVICE_TYPE_SOUND_DEVICE,
    }

    public class SourceItem
    {
        public int sourceType;
        public string editName = "";
        public string detectedName = "";
        public string uniqueKey = "";
        public int powerState;
        public int connectionState;
        public int mbrActivityIndex;
    }

    public static class SourceList
    {
        public static int GetSourceList(out List<SourceItem> sources)
        {
            sources = new List<SourceItem>();
            int count = DeviceStore.GetInt("sourcelist/count");
            for (int i = 0; i < count; i++)
            {
                string item = "sourcelist/" + i + "/";
                sources.Add(new SourceItem
                {
                    sourceType = DeviceStore.GetInt(item + "sourceType"),
                    editName = DeviceStore.GetString(item + "editName"),
                    detectedName = DeviceStore.GetString(item + "detectedName"),
                });
            }
            return 0;
        }

        public static int GetSourceDeviceType(int sourceType, out int deviceType, int mbrActivityIndex)
        {
            deviceType = (int)DeviceType.DEVICE_TYPE_NONE;
            return 0;
        }
    }
}
