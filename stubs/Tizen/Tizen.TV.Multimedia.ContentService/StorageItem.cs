// Stand-in for the storage service's one drive.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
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
