// Stand-in for the content service's agent: a list request finds the media files under its scan path (a drive's mount path) whose names hold its keyword (an empty keyword finds all), and reports them in one list event.
using System;
using System.Collections.Generic;
using System.IO;

namespace Tizen.TV.Multimedia.ContentService
{
    public class ContentAgent
    {
        // The service's media types by file extension: 2 image, 3 video, 5 music.
        private static readonly Dictionary<string, int> MediaTypes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            [".jpg"] = 2, [".jpeg"] = 2, [".png"] = 2, [".bmp"] = 2, [".gif"] = 2,
            [".mp4"] = 3, [".mkv"] = 3, [".avi"] = 3, [".mov"] = 3, [".ts"] = 3,
            [".mp3"] = 5, [".wav"] = 5, [".flac"] = 5, [".aac"] = 5, [".m4a"] = 5,
        };

        private readonly List<string> items = new List<string>();
        private string current;

        public int ItemCount => items.Count;

        public ErrorCode RequestList(GeneralParam param, ContentCallback callback, IntPtr userData)
        {
            items.Clear();
            if (string.IsNullOrEmpty(param?.ScanPath) || !Directory.Exists(param.ScanPath))
            {
                return ErrorCode.ERROR_NOT_CONNECTED;
            }
            string keyword = param.KeyWord ?? "";
            foreach (string file in Directory.GetFiles(param.ScanPath, "*", SearchOption.AllDirectories))
            {
                if (MediaTypes.ContainsKey(Path.GetExtension(file)) && Path.GetFileNameWithoutExtension(file).Contains(keyword, StringComparison.OrdinalIgnoreCase))
                {
                    items.Add(file);
                }
            }
            items.Sort(StringComparer.Ordinal);
            // The scan is complete (nHandle 0) when the list is reported.
            callback?.Invoke(userData, new AgentHandle(), EventType.EVT_LIST, 0, "");
            return ErrorCode.ERROR_NONE;
        }

        public void Disconnect()
        {
            items.Clear();
        }

        public void SetPageStyle(PageParam param)
        {
        }

        public void MoveToIndex(int index)
        {
            current = index >= 0 && index < items.Count ? items[index] : null;
        }

        public void GetItemValue(string key, ref string value)
        {
            if (current == null) return;
            switch (key)
            {
                case "TITLE": value = Path.GetFileNameWithoutExtension(current); break;
                case "FILE_PATH": case "ID_CSF": value = current; break;
                case "FORMAT": value = Path.GetExtension(current).TrimStart('.').ToLowerInvariant(); break;
                default: value = ""; break;
            }
        }

        public void GetItemValue(string key, ref int value)
        {
            if (current == null) return;
            value = key == "MEDIA_TYPE" ? MediaTypes[Path.GetExtension(current)] : 0;
        }

        public void GetItemValue(string key, ref ulong value)
        {
            if (current == null) return;
            switch (key)
            {
                case "SIZE": value = (ulong)new FileInfo(current).Length; break;
                case "MODIFIED_TIME": value = (ulong)new DateTimeOffset(File.GetLastWriteTimeUtc(current)).ToUnixTimeSeconds(); break;
                default: value = 0; break;
            }
        }
    }
}
