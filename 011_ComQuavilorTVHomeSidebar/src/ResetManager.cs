/*
 * Detects a factory or service reset by comparing two counters read from config ints with copies
 * saved in a flag file. On request it also wipes the app's stored data. IsReset writes the current
 * counters back when they differ or when no readable flag file existed, so one reset is reported
 * by one call only. DoReset clears three config strings and then deletes files and subdirectories
 * under the data and shared trusted directories. It keeps the flag file in the shared directory
 * and any top-level file names registered through the service command that OnCommand handles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Com.Quavilor.TV.Home.Sidebar
{
    internal class ResetManager : Singleton<ResetManager>, IHandleService
    {
        /// <summary>
        /// File name under DB.PATH_SHARED_TRUSTED holding the factory counter on its first line and
        /// the service counter on its second.
        /// </summary>
        private static readonly string RESET_FLAG = ".resetflag";
        /// <summary>
        /// Command name registered with ServiceManager; its values are file names to keep during
        /// DoReset.
        /// </summary>
        private static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[index], Value:[name of cache file]";

        private static readonly string LOGTAG = "HOME_SIDEBAR";
        /// <summary>
        /// Handle returned by RegisterCommand, kept so the finalizer can unregister the command.
        /// </summary>
        private object serviceCommand = null;

        /// <summary>
        /// Bare file names, matched against FileInfo.Name in every directory DeleteAllFiles scans;
        /// OnCommand adds each name at most once.
        /// </summary>
        private readonly List<string> noResetFiles = new List<string>();

        private ResetManager()
        {
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);
        }

        ~ResetManager()
        {
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
        }

        /// <summary>
        /// If the flag file holds 3 and 0 and the config reads 4 and 0, the result is true and the
        /// file is rewritten with 4 and 0, so the next call returns false.
        /// </summary>
        internal bool IsReset()
        {
            bool result = false;
            int factoryReset = 0;
            int serviceReset = 0;

            // check whether FR ( Factory Reset ) has been done or not
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BASE_FACTORY_RESET, out factoryReset);

            // check whether SHR ( Smart Hub Reset ) has been done or not
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BASE_RESET_SMART_HUB, out serviceReset);

            string path = null;
            bool isFirstBoot = false;

            if (File.Exists(DB.PATH_SHARED_TRUSTED + RESET_FLAG))
            {
                path = DB.PATH_SHARED_TRUSTED + RESET_FLAG;
            }

            if (path != null)
#pragma warning disable CS0618 // Runtime Warning
                using (StreamReader reader = new StreamReader(path))
#pragma warning restore CS0618
                {
                    try
                    {
                        // If parsing fails, the result stays false and the current counters are
                        // saved over the unreadable file.
                        int cacheFactoryReset = Int32.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        int cacheServiceReset = Int32.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);

                        Tizen.InternalLog.Error(LOGTAG, $"cacheFR: {cacheFactoryReset} count: {factoryReset}");
                        Tizen.InternalLog.Error(LOGTAG, $"cacheSR: {cacheServiceReset} count: {serviceReset}");
                        result = (cacheFactoryReset != factoryReset) || (cacheServiceReset != serviceReset);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception: {e.Message}");
                        isFirstBoot = true;
                    }
                }
            else
            {
                // Case of not found .resetflag => It's first boot.
                isFirstBoot = true;
            }

            if (result | isFirstBoot)
            {
                SaveResetFlag(factoryReset, serviceReset);
            }

            return result;
        }

        /// <summary>
        /// FileMode.Create creates the file or truncates an existing one before the two counter
        /// lines are written.
        /// </summary>
        private void SaveResetFlag(int factoryReset, int serviceReset)
        {
            Tizen.InternalLog.Error(LOGTAG, $"Path: {DB.PATH_SHARED_TRUSTED + RESET_FLAG} FR: {factoryReset} SR: {serviceReset}");

            FileInfo fileInfo = new FileInfo(DB.PATH_SHARED_TRUSTED + RESET_FLAG);
            using (Stream st = fileInfo.Open(FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(st))
                {
                    writer.WriteLine(factoryReset.ToString());
                    writer.WriteLine(serviceReset.ToString());
                }
            }
        }

        /// <summary>
        /// Sets both list config strings to "none", the value CategoryListManager.OnComplete
        /// watches for, and empties the focus string before deleting. The data directory is cleared
        /// including any flag file, while the shared trusted directory keeps its reset flag so the
        /// counters survive.
        /// </summary>
        internal void DoReset(bool shReset = false)
        {
            Tizen.TV.System.Vconf.SetString("db/quicksetting/list", "none");
            Tizen.TV.System.Vconf.SetString(CategoryListManager.CATEGORY_VCONF, "none");

            Tizen.TV.System.Vconf.SetString("memory/boot/dyboost/eden_onfocus", "");

            DeleteAllFiles(DB.PATH_DATA, true);
            DeleteAllFiles(DB.PATH_SHARED_TRUSTED);
        }

        /// <summary>
        /// Deletes top-level files first, then removes every subdirectory recursively; noResetFiles
        /// and the flag check protect only top-level files. The first exception ends the pass and
        /// is logged, and files already deleted stay deleted.
        /// </summary>
        private void DeleteAllFiles(string path, bool deleteResetFlag = false)
        {
            try
            {
                FSLogger.Info("DeleteAllFiles");
                DirectoryInfo directory = new DirectoryInfo(path);
                foreach (FileInfo file in directory.GetFiles())
                {
                    if (RESET_FLAG.Equals(file.Name) && !deleteResetFlag)
                    {
                        continue;
                    }

                    if (noResetFiles.Contains(file.Name))
                    {
                        continue;
                    }

                    Tizen.InternalLog.Error(LOGTAG, $"Delete: {file.Name}");
                    file.Delete();
                }

                foreach (DirectoryInfo dir in directory.GetDirectories())
                {
                    Tizen.InternalLog.Error(LOGTAG, $"Delete: {dir.FullName}");
                    dir.Delete(true);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Can't delete file or directory. {e.Message}");
            }
        }

        /// <summary>
        /// Only the no-delete command is handled. Keys are ignored and each value is added once, so
        /// values {"0": "a.db", "1": "a.db"} add a.db a single time.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Debug($"{command} : {values.Count}");
            if (command == SERVICE_CMD_NO_DELETE)
            {
                foreach (KeyValuePair<string, string> item in values)
                {
                    string fileName = item.Value;
                    if (noResetFiles.Contains(fileName))
                    {
                        FSLogger.Debug($"[Skip] {fileName} is already added in noResetFiles");
                        continue;
                    }

                    noResetFiles.Add(fileName);
                    FSLogger.Debug($"[Add] {fileName} is added in noResetFiles");

                }
            }
        }
    }
}
