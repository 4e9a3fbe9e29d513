// Stand-in for the TV's source list: the device store's "tv/source_list" holds the sources as
// "type:editName:detectedName" entries separated by ";".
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
        public static int GetSourceList(out List<SourceItem> list)
        {
            list = new List<SourceItem>();
            foreach (string entry in DeviceStore.GetString("tv/source_list").Split(';'))
            {
                string[] parts = entry.Split(':');
                if (parts.Length < 2 || !int.TryParse(parts[0], out int type)) continue;
                list.Add(new SourceItem { sourceType = type, editName = parts[1], detectedName = parts.Length > 2 ? parts[2] : parts[1] });
            }
            return 0;
        }
    }
}
