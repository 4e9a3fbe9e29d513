/*
 * Requests files from a peer device one at a time and tracks each file's completion through a
 * queue of transfer units. RequestFile adds a unit and, when IsTransfering is false, walks the
 * head unit's files. Folder entries with no path are created locally and marked complete. The
 * first real file goes out as a single-file request that raises filecount. When that file arrives,
 * SetCompletedFilePath records its path, and CompleteUnit lowers filecount, drops finished units
 * and requests the next file; the Get methods read the head unit and Stop empties the queue.
 */
using Quavilor.Tizen.Mcf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.Network.Bluetooth;
using Tizen.Network.WiFi;
using Tizen.System;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MCF;
using File = Quavilor.Tizen.Mcf.File;

namespace MultiControlApp.Util
{
    /// <summary>
    /// Single shared instance. Units queue in arrival order. A unit arriving while a request is
    /// outstanding has its first file requested at once; the other files are requested one at a
    /// time from the head unit once no request is outstanding.
    /// </summary>
    internal sealed class FileTransferManager
    {
        /// <summary>
        /// Queue of units in arrival order; the head (First) is the unit that every Get method,
        /// GetFailedCount and the folder step of RequestFile read.
        /// </summary>
        private List<FileTransferUnit> fileTransferUnits = new List<FileTransferUnit>();

        /// <summary>
        /// Holds a unit that RequestFile sets aside while another request is outstanding; it is
        /// emptied right after that unit's first file is requested.
        /// </summary>
        private List<FileTransferUnit> anotherfileTransferUnits = new List<FileTransferUnit>();
        /// <summary>
        /// Set true only around a send in RequestFile and reset right after, and cleared by Stop
        /// and CompleteUnit; while it is true, RequestFile only enqueues.
        /// </summary>
        public bool IsTransfering = false;

        public event EventHandler<string> DroppedFileReceived = null;
        private static FileTransferManager _instance;
        /// <summary>
        /// Created on first access without locking; the constructor is public, so other instances
        /// can still be made apart from this one.
        /// </summary>
        public static FileTransferManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FileTransferManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Number of file requests sent and not yet completed. RequestFile raises it for each
        /// request and CompleteUnit lowers it. When it returns to zero the head unit's next file
        /// still to transfer is requested; the queue and clonefiles are cleared when none is.
        /// </summary>
        public int filecount = 0;

        /// <summary>
        /// Cleared together with the queue in CompleteUnit when no request is left outstanding;
        /// nothing in this class adds to it.
        /// </summary>
        public List<File> clonefiles = new List<File>();

        public FileTransferManager()
        {

        }

        /// <summary>
        /// Empties the queue and clears IsTransfering but leaves filecount, clonefiles and any
        /// set-aside unit as they are.
        /// </summary>
        public void Stop()
        {
            Logger.Start("START");
            IsTransfering = false;
            fileTransferUnits.Clear();
        }

        /// <summary>
        /// Returns the NAME of the head unit's first incomplete file, or an empty string when the
        /// queue is empty or all of that unit's files are completed.
        /// </summary>
        public string GetNextFileName()
        {
            string result = string.Empty;
            if (fileTransferUnits.Count > 0)
            {
                bool bAlreadyCompleted = true;
                foreach (FileDataContract file in fileTransferUnits.First().files)
                {
                    if (!file.IsCompleted)
                    {
                        result = file.NAME;
                        bAlreadyCompleted = false;
                        break;
                    }
                }
                if (bAlreadyCompleted)
                {
                    Logger.Info("bAlreadyCompleted = true, fileTransferUnits.Count = " + fileTransferUnits.Count);
                }
            }
            Logger.Info("name = " + (string.IsNullOrEmpty(result) ? "No more file to transfer" : result));
            return result;
        }

        /// <summary>
        /// An empty queue yields Clipboard, so this value alone does not tell an empty queue from a
        /// queued clipboard unit.
        /// </summary>
        public FileTransferType GetNextType()
        {
            if (fileTransferUnits.Count > 0)
            {
                return fileTransferUnits.First().type;
            }
            return FileTransferType.Clipboard;
        }

        /// <summary>
        /// Returns null when the queue is empty.
        /// </summary>
        public string GetNextTargetPath()
        {
            if (fileTransferUnits.Count > 0)
            {
                return fileTransferUnits.First().targetPath;
            }
            return null;
        }

        /// <summary>
        /// Returns the live queue itself, so changes a caller makes alter what this manager
        /// requests next.
        /// </summary>
        public List<FileTransferUnit> GetTransferUnits()
        {
            return fileTransferUnits;
        }

        /// <summary>
        /// Marks the first incomplete file of the first unit with a requested file still
        /// incomplete, which assumes replies arrive in the order the files were requested. Its
        /// SIZE is added to TransferedSize even when IsFailed is set. A drag-and-drop unit raises
        /// DroppedFileReceived for failed files too.
        /// </summary>
        public void SetCompletedFilePath(string path, bool IsFailed = false)
        {
            Logger.Start("START");
            // current counts the entries already requested, so Take(current) limits the search to
            // requested files; e.g. files [a done, b requested, c not yet] with current 2 selects
            // this unit and marks b.
            FileTransferUnit unit = fileTransferUnits.FirstOrDefault(u => u.files.Take(u.current).Any(f => !f.IsCompleted));
            if (unit != null)
            {
                bool isDragandDrop = unit.type == FileTransferType.DragAndDrop;
                foreach (FileDataContract file in unit.files)
                {
                    if (!file.IsCompleted)
                    {
                        file.PATH = path;
                        file.IsCompleted = true;
                        file.IsFailed = IsFailed;
                        unit.TransferedSize += file.SIZE;
                        if (isDragandDrop) DroppedFileReceived?.Invoke(this, path);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Counts failures in the head unit only, including folders rejected for lying outside the
        /// target path.
        /// </summary>
        public int GetFailedCount()
        {
            int failed = 0;
            if (fileTransferUnits.Count > 0)
            {
                foreach (FileDataContract file in fileTransferUnits.First().files)
                {
                    if (file.IsFailed) failed++;
                }
            }
            return failed;
        }

        /// <summary>
        /// With no request outstanding, units whose files are all done leave the queue and the
        /// head unit's next file is requested; when none is, the whole queue is cleared.
        /// </summary>
        public void CompleteUnit()
        {
            try
            {
                Logger.Start("START");

                // Lowered before the check, so one outstanding request (1) reaches 0 here and lets
                // the next file go out.
                filecount--;
                Logger.Info($"filecount -->{filecount},  filetransferunit ---{fileTransferUnits.Count}");

                SetIsTransfering(false);
                if (filecount == 0)
                {
                    // Finished units leave first so that RequestFile's First() reads a unit that
                    // still has work.
                    fileTransferUnits.RemoveAll(u => u.files.All(f => f.IsCompleted));
                    if (fileTransferUnits.Count > 0)
                        RequestFile();
                    // Still zero means RequestFile sent nothing, e.g. the remaining entries were
                    // only empty folders, so the transfer is over and the state is reset.
                    if (filecount == 0)
                    {
                        fileTransferUnits.Clear();
                        clonefiles.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message);
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and tests for a prefix match against the base plus
        /// a trailing separator, so '/t/ab' is not inside '/t/a'. The second test accepts the base
        /// folder itself. An empty base resolves to the current directory. Example: base '/t' and
        /// path '/t/../x' resolve to '/x' and give false.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            string full = System.IO.Path.GetFullPath(path);
            string separator = System.IO.Path.DirectorySeparatorChar.ToString();
            if (!root.EndsWith(separator, StringComparison.Ordinal)) root += separator;
            return full.StartsWith(root, StringComparison.Ordinal) || string.Equals(full + separator, root, StringComparison.Ordinal);
        }

        public void SetIsTransfering(bool bTransfer)
        {
            Logger.Info("bTransfer = " + bTransfer);
            IsTransfering = bTransfer;
        }

        public void SendRequestFile(RequestFileInfo fileData)
        {
            try
            {
                Logger.Start("START");
                // Nothing is sent while no device is connected; failures are logged and not
                // rethrown.
                if (McfProxy.Instance.AnyConnectedDevice())
                {
                    Logger.Info("inside Send Request File");
                    McfMultiControlMessage.Instance.SendMainchannelControl(fileData, fileData.From);
                }
            }
            catch (Exception e)
            {
                Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }
        }

        public void RequestFile(FileTransferUnit unit = null)
        {
            try
            {
                Logger.Info("IsTransfering = " + IsTransfering);
                // A new unit joins the queue even while IsTransfering is true; it is then picked
                // up only by a later call.
                if (unit != null) fileTransferUnits.Add(unit);
                if (IsTransfering == false)
                {
                    Logger.Info("1");
                    bool bAlreadyCompleted = true;
                    bool IsanotherProgress = false;
                    // First() throws on an empty queue, and the catch below logs it.
                    foreach (FileDataContract file in fileTransferUnits.First().files)
                    {
                        Logger.Info("2");
                        if (file.IsCompleted == false)
                        {
                            Logger.Info("3");
                            // A request is already outstanding, so the passed unit is set aside,
                            // its current is raised and its first file is requested below; this
                            // branch reads the passed unit, so it needs a non-null argument.
                            if (filecount != 0 && IsanotherProgress == false)
                            {
                                Logger.Info("Ready to request next file...");
                                unit.current = unit.current + 1;
                                IsanotherProgress = true;
                                anotherfileTransferUnits.Add(unit);
                                file.IsCompleted = false;
                                bAlreadyCompleted = false;
                                break;
                            }
                            else if (string.IsNullOrEmpty(file.PATH)) // Empty folder has empty path.
                            {
                                Logger.Info("4");

                                // Empty folder entry: it is created under targetPath rather than
                                // requested and is marked complete even when rejected. The loop
                                // then moves to the next entry without raising filecount.
                                string folder = System.IO.Path.Combine(fileTransferUnits.First().targetPath, file.NAME);
                                Logger.Info("folder = " + folder);
                                // Rejects names such as '../x' that resolve outside targetPath;
                                // the entry is marked failed instead of created.
                                if (!IsWithinFolder(fileTransferUnits.First().targetPath, folder))
                                {
                                    Logger.Error("Folder is outside of target path = " + folder);
                                    file.IsFailed = true;
                                }
                                else if (!Directory.Exists(folder))
                                {
                                    Directory.CreateDirectory(folder);
                                    Logger.Info("Create Folder for Empty Folder = " + folder);
                                }
                                file.IsCompleted = true;
                                bAlreadyCompleted = false;
                                fileTransferUnits.First().current = fileTransferUnits.First().current + 1;
                            }
                            else
                            {
                                // A real file is sent as exactly one file per request, and the
                                // loop stops after it, so at most one request leaves the head unit
                                // per call.
                                bAlreadyCompleted = false;
                                IsTransfering = true;
                                Logger.Info("5");
                                fileTransferUnits.First().current = fileTransferUnits.First().current + 1;
                                filecount++;
                                RequestFileInfo fileData = new RequestFileInfo(new List<FileDataContract> { file });
                                fileData.From = fileTransferUnits.First().targetDeviceId;
                                SendRequestFile(fileData);
                                IsTransfering = false;
                                break;
                            }
                        }
                    }

                    if (IsanotherProgress == true)
                    {
                        // Only the set-aside unit's first listed file is requested, whatever its
                        // completion state, because the loop breaks after one pass.
                        foreach (FileDataContract file in anotherfileTransferUnits.First().files)
                        {
                            Logger.Info("Another file is in progress...");
                            bAlreadyCompleted = false;
                            IsTransfering = true;
                            Logger.Info("5");
                            filecount++;
                            RequestFileInfo fileData = new RequestFileInfo(new List<FileDataContract> { file });
                            fileData.From = anotherfileTransferUnits.First().targetDeviceId;
                            SendRequestFile(fileData);
                            IsTransfering = false;
                            break;
                        }
                        anotherfileTransferUnits.Clear();
                    }

                    if (bAlreadyCompleted)
                    {
                        Logger.Info("bAlreadyCompleted = true");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message);
            }
        }
    }
}
