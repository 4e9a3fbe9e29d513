// Stand-in for the storage service's list of drives of a type.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Multimedia.ContentService
{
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
}
