/*
 * Plain mutable record for one media search result, built with the empty constructor and filled
 * field by field. CSFCollection sorts it into a group by itemMediaType, not by the int mediaType
 * field, and keeps or drops it by matching devicePath against the current USB mount paths.
 */
using System;
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFModel
    {
        public delegate void ThumbnailDelegate(CSFModel model);
        public ThumbnailDelegate ThumbnailCB;

        public string title;
        public string filePath;
        public string thumbnailPath;
        public bool thumbnailReqDone;
        public string idCSF;
        public int width;
        public int height;
        public int mediaType; //ItemMediaType
        public int deviceType; //local or flicker
        public int index;
        public string format;
        public string artist;
        public string album;

        public String genre;
        public ulong modifiedTime;
        public ulong size;
        public ulong duration;
        public ulong playedCount;

        public String deviceName;
        public String devicePath;
        public ItemMediaType itemMediaType;

        public CSFModel()
        {
        }
    }
}
