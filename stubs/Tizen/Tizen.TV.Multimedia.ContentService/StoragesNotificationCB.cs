// Stand-in for the storage service's change callback.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public delegate void StoragesNotificationCB(nint userData, StorageEvent eventType, ref StorageHandle storages);
}
