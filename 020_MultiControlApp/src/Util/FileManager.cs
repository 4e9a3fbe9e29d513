/*
 * Static file helpers for a file-transfer feature: they prepare and empty the fixed Clipboard and
 * DragAndDrop receive directories, report free space minus a reserve, pick a file name that does
 * not collide, and prune old temp files. Most methods wrap one System.IO call, log any exception,
 * and return a fallback (false, 0, null or DateTime.MinValue) instead of throwing.
 * GetFilePathWithoutDuplication can call RemoveZeroByteFile, which in turn relies on GetFileSize
 * and RemoveFile. The only shared state is _localFolder, which LocalFolder rewrites on each read
 * and ClearTempFiles uses.
 */
using MultiControlApp.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MultiControlApp.Util
{
    public class FileManager
    {
        /// <summary>
        /// Recomputed on every read and cached in _localFolder. If GetFolderPath throws, the last
        /// stored value is returned, which starts as string.Empty.
        /// </summary>
        public static string LocalFolder
        {
            get
            {
                try
                {
                    // The suffix is joined with a forward slash by plain concatenation, not
                    // Path.Combine.
                    _localFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/opt/data";
                }
                catch (Exception e)
                {
                    Logger.Info("Exception: " + e.ToString());
                }
                return _localFolder;
            }
        }

        /// <summary>
        /// If nothing exists at the path, the full path is returned unchanged. Otherwise it tries
        /// "name (1).ext", "name (2).ext" and so on. For example, if report.txt and report (1).txt
        /// both exist, the result is report (2).txt.
        /// </summary>
        public static string GetFilePathWithoutDuplication(string fullPath, bool removeIfZeroByte = false)
        {
            // A relative path is resolved against the current directory so the folder split below
            // works on a full path.
            if (!Path.IsPathRooted(fullPath)) fullPath = Path.GetFullPath(fullPath);
            if (File.Exists(fullPath))
            {
                string fileName = Path.GetFileName(fullPath);
                // The folder part keeps its trailing separator.
                string path = fullPath.Substring(0, fullPath.Length - fileName.Length);
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fullPath);
                string extension = Path.GetExtension(fullPath);
                int duplicationIndex = 1;
                do
                {
                    fullPath = Path.Combine(path, $"{fileNameWithoutExtension} ({duplicationIndex++}){extension}");
                    // A zero-byte file at a candidate path is deleted before the existence test,
                    // so that name gets reused. For a missing candidate, GetFileSize returns 0 and
                    // RemoveFile only logs that it does not exist. The original path is never
                    // checked for zero bytes.
                    if (removeIfZeroByte) RemoveZeroByteFile(fullPath);
                } while (File.Exists(fullPath));
            }

            return fullPath;
        }

        /// <summary>
        /// 73400320 is 70 × 1024 × 1024 bytes, held back from the reported free space.
        /// </summary>
        private static long PRESERVED_SIZE = 73400320L; //70MB

        private const string clipboardDirectory = "/opt/usr/home/owner/share/MultiControl/Clipboard";
        private const string dragAnddropDirectory = "/opt/usr/home/owner/share/MultiControl/DragAndDrop";

        /// <summary>
        /// Returns the free space of the drive holding the share folder minus the reserve, clamped
        /// at 0. For example, 104857600 bytes free gives 31457280. Any exception returns 0.
        /// </summary>
        public static long GetDiskSpaceAvailabeToUse()
        {
            try
            {
                DriveInfo drive = new DriveInfo("/opt/usr/home/owner/share");

                // Logging total and available free space
                Logger.Info("drive.TotalFreeSpace : " + drive.TotalFreeSpace);
                Logger.Info("drive.TotalSize : " + drive.TotalSize);

                long availableSpace = drive.TotalFreeSpace;

                // Preserve the 70MB for now
                if (availableSpace > PRESERVED_SIZE)
                {
                    availableSpace -= PRESERVED_SIZE;
                }
                else
                {
                    availableSpace = 0;
                }

                Logger.Info("Total space available to us is : " + availableSpace);
                return availableSpace;
            }
            catch (Exception e)
            {
                Logger.Info($"Exception : {e.Message}");
                return 0;
            }
        }

        /// <summary>
        /// Any type other than Clipboard maps to the DragAndDrop folder. An existing folder is
        /// emptied of top-level files only, and subfolders are kept. A missing folder is created.
        /// An exception is logged and leaves any remaining files in place.
        /// </summary>
        public static void CreateReceivedFileDirectory(FileTransferType type) // Clipboard or DragAndDrop
        {
            try
            {
                string dirPath = string.Empty;
                if (type == FileTransferType.Clipboard)
                {
                    dirPath = clipboardDirectory;
                }
                else
                {
                    dirPath = dragAnddropDirectory;
                }

                Logger.Info("Directory for file download : " + dirPath);

                var exist = Directory.Exists(dirPath);
                Logger.Info($"Is directory exist ? : {exist}");

                if (exist)
                {
                    System.IO.DirectoryInfo di = new DirectoryInfo(dirPath);

                    foreach (FileInfo file in di.GetFiles())
                    {
                        file.Delete();
                        // This is logged once per deleted file, not once after the loop.
                        Logger.Info("Directory is empty now");
                    }
                }
                else
                {
                    Logger.Info($"Directory is not exist");
                    Directory.CreateDirectory(dirPath);
                }
            }
            catch (Exception e)
            {
                Logger.Info($"Exception : {e.Message}");
            }
        }

        /// <summary>
        /// Empties the top-level files of both receive folders but has no try/catch. A failed
        /// delete propagates to the caller, and the second folder may not be reached.
        /// </summary>
        public static void DeleteLocalFiles()
        {
            List<string> paths = new List<string> { clipboardDirectory, dragAnddropDirectory };
            foreach (string path in paths)
            {
                bool exist = Directory.Exists(path);
                Logger.Info($"Is directory exist ? : {exist}");

                if (exist)
                {
                    System.IO.DirectoryInfo di = new DirectoryInfo(path);
                    foreach (FileInfo file in di.GetFiles())
                    {
                        file.Delete();
                        Logger.Info("Directory is empty now");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the folder part with its trailing separator, but only when the file exists.
        /// Otherwise it returns an empty string.
        /// </summary>
        public static string GetFolderPathOfFile(string fullPath)
        {
            string path = string.Empty;
            if (File.Exists(fullPath))
            {
                string fileName = Path.GetFileName(fullPath);
                path = fullPath.Substring(0, fullPath.Length - fileName.Length);
            }

            return path;
        }

        /// <summary>
        /// A missing file is logged, not treated as an error. Delete failures are logged, with
        /// IOException reported separately.
        /// </summary>
        public static void RemoveFile(string fullPath)
        {
            try
            {
                if (File.Exists(fullPath))
                {
                    Logger.Info("Exist - " + fullPath);
                    File.Delete(fullPath);
                }
                else
                    Logger.Info("NOT Exist - " + fullPath);
            }
            catch (Exception e)
            {
                if (e is IOException)
                    Logger.Info("IOException : " + e.Message);
                else
                    Logger.Info("Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Reads the last write time, in local time. DateTime.MinValue is returned only if the call
        /// throws.
        /// </summary>
        public static DateTime GetLastAccessTime(string fullPath)
        {
            var lastAccessTime = DateTime.MinValue;
            try
            {
                lastAccessTime = File.GetLastWriteTime(fullPath);
            }
            catch (Exception e)
            {
                Logger.Info("Exception : " + e.Message);
            }

            return lastAccessTime;
        }

        /// <summary>
        /// False covers both a missing file and an exception.
        /// </summary>
        public static bool IsFileExist(string fullPath)
        {
            try
            {
                return File.Exists(fullPath);
            }
            catch (Exception e)
            {
                Logger.Info("Exception : " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// False covers both a missing folder and an exception.
        /// </summary>
        public static bool IsFolderExist(string fullPath)
        {
            try
            {
                return Directory.Exists(fullPath);
            }
            catch (Exception e)
            {
                Logger.Info("Exception : " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// File.Copy is called without overwrite, so an existing destination throws IOException,
        /// which is logged and gives false. A missing source also gives false.
        /// </summary>
        public static bool CopyFile(string sourceFilePath, string destFilePath)
        {
            try
            {
                if (IsFileExist(sourceFilePath))
                {
                    File.Copy(sourceFilePath, destFilePath);
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Info("Exception : " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing matches or on error, so callers must check
        /// for null. Only top-level files are searched.
        /// </summary>
        public static List<string> GetFilesContainKeyword(string folderPath, string keyword)
        {
            try
            {
                List<string> files = new List<string>();
                files = Directory.GetFiles(folderPath).ToList();
                // The match is a case-sensitive substring test on the whole path, so a keyword in
                // folderPath itself matches every file.
                var filterFiles = files.Where(x => x.Contains(keyword));

                if (filterFiles != null && filterFiles.Count() > 0)
                {
                    return filterFiles.ToList();
                }
            }
            catch (Exception e)
            {
                Logger.Info("Exception : " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// The FileInfo constructor never returns null. A missing file makes Length throw
        /// FileNotFoundException, which yields 0, so 0 means empty, missing or failed.
        /// </summary>
        public static long GetFileSize(string fullPath)
        {
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(fullPath);
                if (fi != null)
                {
                    var size = fi.Length;
                    return size;
                }
            }
            catch (Exception e)
            {
                Logger.Info("Exception : " + e.Message);
            }

            return 0;
        }

        /// <summary>
        /// Returns true whenever the size check ran, whether or not anything was deleted.
        /// RemoveFile logs its own failures and does not report them here.
        /// </summary>
        public static bool RemoveZeroByteFile(string fullPath)
        {
            try
            {
                if (GetFileSize(fullPath) == 0)
                    RemoveFile(fullPath);
                return true;
            }
            catch (Exception e)
            {
                Logger.Info("Exception : " + e.Message);
            }

            return false;
        }

        public static string GetExtensionWithoutDot(string filePath)
        {
            // For "a.tar.gz" this gives "gz". A path with no extension gives an empty string.
            return Path.GetExtension(filePath).Replace(".", "");
        }

        public static string GetFileNameWithoutExtension(string filePath)
        {
            return Path.GetFileNameWithoutExtension(filePath);
        }

        private static string _localFolder = string.Empty;

        /// <summary>
        /// Deletes files in the clipboard and FileFolder subfolders of LocalFolder by creation age.
        /// Both folders share one try block, so an error in the first skips the second.
        /// </summary>
        public static void ClearTempFiles()
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(LocalFolder + "/clipboard");

                if (directory.Exists)
                {
                    foreach (FileInfo file in directory.EnumerateFiles())
                    {
                        // TimeSpan.Days truncates, so a file must be at least 48 hours old. A file
                        // 47 hours old gives Days 1 and is kept.
                        if ((DateTime.Now - file.CreationTime).Days > 1)
                        {
                            Logger.Info("clipboard delete file = " + file.Name);
                            file.Delete();
                        }
                    }
                }

                DirectoryInfo fileFolder = new DirectoryInfo(LocalFolder + "/FileFolder");
                if (fileFolder.Exists)
                {
                    foreach (FileInfo file in fileFolder.EnumerateFiles())
                    {
                        if ((DateTime.Now - file.CreationTime).Days > 1)
                        {
                            Logger.Info("FileFolder delete file = " + file.Name);
                            file.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message);
            }
        }
    }
}
