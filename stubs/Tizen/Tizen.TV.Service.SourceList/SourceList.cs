// Stand-in for the TV's source list service: the list is the device store's "sourcelist/count" items,
// item i being "sourcelist/<i>/sourceType", "sourcelist/<i>/editName" and "sourcelist/<i>/detectedName".
using System.Collections.Generic;

namespace Tizen.TV.Service.SourceList
{
    public class SourceItem
    {
        public int sourceType;
        public string editName;
        public string detectedName;
    }

    public static class SourceList
    {
        public static int GetSourceList(out List<SourceItem> sourceList)
        {
            sourceList = new List<SourceItem>();
            int count = DeviceStore.GetInt("sourcelist/count");
            for (int i = 0; i < count; i++)
            {
                string item = "sourcelist/" + i + "/";
                sourceList.Add(new SourceItem
                {
                    sourceType = DeviceStore.GetInt(item + "sourceType"),
                    editName = DeviceStore.GetString(item + "editName"),
                    detectedName = DeviceStore.GetString(item + "detectedName"),
                });
            }
            return 0;
        }
    }
}
