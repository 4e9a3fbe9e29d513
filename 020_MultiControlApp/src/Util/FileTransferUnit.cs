/*
 * Carries one queued transfer for FileTransferManager: its kind, its files or clipboard data, the
 * destination folder and peer device, and byte counters.
 */
using System;
using System.Collections.Generic;
using MultiControlApp.Data;

namespace MultiControlApp.Util
{
    public class FileTransferUnit
    {
        public FileTransferType type;

        public List<FileDataContract> files;

        public ClipboardSyncDataContract clip;

        public long TotalFileSize;
        public long TransferedSize;
        /// <summary>
        /// Number of entries already requested or handled; FileTransferManager raises it once per
        /// entry.
        /// </summary>
        public int current;
        public string targetPath;
        public string targetDeviceId;

        public FileTransferUnit(FileTransferType Type, List<FileDataContract> Files, ClipboardSyncDataContract Clip = null, string path = null, string TargetDeviceId = null)
        {
            type = Type;
            files = Files;
            clip = Clip;
            targetPath = path;
            targetDeviceId = TargetDeviceId;
            // Null files leave TotalFileSize at 0; e.g. sizes 10 and 20 give 30.
            if (files != null)
            {
                foreach (FileDataContract file in files)
                {
                    TotalFileSize += file.SIZE;
                }
            }
        }
    }
}
