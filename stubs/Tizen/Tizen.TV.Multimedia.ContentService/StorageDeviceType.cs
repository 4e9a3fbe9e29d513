// Stand-in for the storage service's device types.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum StorageDeviceType
    {
        Removable,
        Usb,
    }
}
