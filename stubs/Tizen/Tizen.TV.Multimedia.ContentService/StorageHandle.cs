// Stand-in for the storage service's handle of one storage.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
    public struct StorageHandle
    {
    }
}
