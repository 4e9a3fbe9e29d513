// Stand-in for the storage service's events.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum StorageEvent
    {
        Inserted,
        Removed,
        None,
        Add,
        Remove,
    }
}
