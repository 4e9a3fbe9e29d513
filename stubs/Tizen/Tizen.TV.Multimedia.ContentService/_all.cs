using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
//> Stand-in for the content service's result codes.
    public enum ErrorCode
    {
        ERROR_NONE,
        ERROR_NOT_CONNECTED,
    }

//> Stand-in for the content service's events of a list request.
    public enum EventType
    {
        EVT_LIST,
        EVT_LIST_UPDATE,
        EVT_ERROR,
    }

//> Stand-in for the content service's media types.
    public enum ItemMediaType
    {
        ITEM_IMAGE,
        ITEM_VIDEO,
        ITEM_MUSIC,
        ITEM_TEXT,
        ITEM_360IMAGE,
        ITEMVR_VIDEO,
        Music,
        Video,
        Image,
        Flickr,
    }

//> Stand-in for the content service's page order.
    public enum PageOrder
    {
        ASCENDING,
        DESCENDING,
    }

//> Stand-in for the content service's agent handle passed to a list callback.
    public struct AgentHandle
    {
    }

//> Stand-in for the content service's list request parameters.
    public class GeneralParam
    {
        public string SourceName { get; set; }
        public string ScanPath { get; set; }
        public string SortCategory { get; set; }
        public string KeyWord { get; set; }
    }

//> Stand-in for the content service's page style.
    public class PageParam
    {
        public int Mask { get; set; }
        public int Column { get; set; }
        public int Row { get; set; }
        public bool NeedPadding { get; set; }
        public int GroupIndex { get; set; }
        public PageOrder Order { get; set; }
    }

//> Stand-in for the content service's list callback.
    public delegate bool ContentCallback(IntPtr pUserData, AgentHandle agent, EventType eventType, int nHandle, string szData);

//> Stand-in for the content service's agent: no media source is attached here, so a list request finds no items.
    public class ContentAgent
    {
        public int ItemCount { get; private set; }

        public ErrorCode RequestList(GeneralParam param, ContentCallback callback, IntPtr userData)
        {
            ItemCount = 0;
            return ErrorCode.ERROR_NOT_CONNECTED;
        }

        public void Disconnect()
        {
            ItemCount = 0;
        }

        public void SetPageStyle(PageParam param)
        {
        }

        public void MoveToIndex(int index)
        {
        }

        public void GetItemValue(string key, ref string value)
        {
        }

        public void GetItemValue(string key, ref int value)
        {
        }

        public void GetItemValue(string key, ref ulong value)
        {
        }
    }

//> Stand-in for the thumbnail service's result codes.
    public enum ThumbnailResultType
    {
        THUMBNAIL_SUCCESS,
        THUMBNAIL_CANCEL,
        THUMBNAIL_DECODE_FAILED,
    }

//> Stand-in for the thumbnail service's result.
    public class ThumbnailResult
    {
        public ThumbnailResultType Thumb_error_code { get; set; }
        public int UserData { get; set; }
        public List<string> Save_path { get; set; } = new List<string>();
        public string Origin_path { get; set; }
    }

//> Stand-in for the thumbnail service's image orientation.
    public enum Orientation
    {
        ORIENTATION_0,
    }

//> Stand-in for the thumbnail service's device types.
    public enum ExtendDevType
    {
        DEVICE_USB,
    }

//> Stand-in for the thumbnail service: nothing is decoded here, so a request is refused.
    public static class ThumbnailAdapter
    {
        public static ErrorCode RequestAsyncCheckJpeg(string path, ItemMediaType type, Orientation orientation, ExtendDevType device, int width, int height, byte quality, bool a, bool b, List<string> savePath, Func<ThumbnailResult, bool> callback, int userData)
        {
            return ErrorCode.ERROR_NOT_CONNECTED;
        }
    }

//> Stand-in for the storage service's events.
    public enum StorageEvent
    {
        Inserted,
        Removed,
    }

//> Stand-in for the storage service's device types.
    public enum StorageDeviceType
    {
        Removable,
    }

//> Stand-in for the storage service's handle of one storage.
    public struct StorageHandle
    {
    }

//> Stand-in for the storage service's change callback.
    public delegate void StoragesNotificationCB(nint userData, StorageEvent eventType, ref StorageHandle storages);

//> Stand-in for the storage service: the USB drives listed in the device value "storage/usb" (name=mount path, separated by ';').
    public static class StorageMgr
    {
        internal static StoragesNotificationCB Callback;

        public static void SetUsbCallBack(StoragesNotificationCB callback, IntPtr userData)
        {
            Callback = callback;
        }
    }

//> Stand-in for the storage service's list of drives of a type.
    public class StorageList : IDisposable
    {
        internal readonly List<string[]> drives = new List<string[]>();

        public StorageList(StorageDeviceType type)
        {
            foreach (string entry in Tizen.DeviceStore.GetString("storage/usb").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                drives.Add(eq > 0 ? new[] { entry.Substring(0, eq), entry.Substring(eq + 1) } : new[] { entry, entry });
            }
        }

        public int GetListCount() => drives.Count;

        public void Dispose()
        {
        }
    }

//> Stand-in for the storage service's one drive.
    public class StorageItem : IDisposable
    {
        public StorageItem(StorageList list, int index)
        {
            Name = list.drives[index][0];
            MountPath = list.drives[index][1];
        }

        public StorageItem(StorageHandle handle)
        {
        }

        public string Name { get; }
        public string MountPath { get; }

        public void Dispose()
        {
        }
    }
}
