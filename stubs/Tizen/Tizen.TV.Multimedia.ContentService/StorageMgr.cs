// Stand-in for the storage service: the USB drives listed in the device value "storage/usb" (name=mount path, separated by ';').
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public static class StorageMgr
    {
        internal static StoragesNotificationCB Callback;

        public static ErrorCode SetUsbCallBack(StoragesNotificationCB callback, IntPtr userData)
        {
            Callback = callback;
            return ErrorCode.ERROR_NONE;
        }
    }
}
