/*
 * Detects and performs resets of the media home app's cached data. IsReset compares the two
 * middleware boot counters with the pair stored in the .resetflag file and then rewrites that
 * file. DoReset clears the data, shared/trusted and, on B2B Eden, shared/data directories and
 * resets several config values; a SmartHub reset also leaves marker files and flags. Other
 * services can add file names through the no-delete command, and DeleteAllFiles then spares those
 * files during a SmartHub reset. A separate WatchDog singleton registers with a native deadlock
 * watchdog and notifies it from a library timer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tizen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Com.Quavilor.TV.Home.Media
{
    /// Class to handle reset manager. This handles service common CoBA messages
    internal class ResetManager: Singleton<ResetManager>, IHandleService
    {
        private static readonly string LOGTAG = "HOME_MEDIA";
        private static readonly string RESET_FLAG = ".resetflag";
        private static readonly string SH_RESET_FLAG = ".SHResetflag";
        private static readonly string NO_RECENT_FLAG = "no_recent";
        private static readonly string FN_SMARTHUB = "/home/owner/share/voltapps/firstscreen_data/FromSmarthubToFS.txt";
        private static readonly string FN_SMARTHUB2 = "/home/owner/share/voltapps/firstscreen_data/makeYourSmartDataAssist.txt";
        private static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[index], Value:[name of cache file]";
        /// <summary>
        /// Handle returned by RegisterCommand, kept only so the finalizer can unregister the
        /// command.
        /// </summary>
        private object serviceCommand = null;
        /// <summary>
        /// Bare file names added through OnCommand and read by DeleteAllFiles. The list is never
        /// cleared, so names accumulate for the life of the singleton.
        /// </summary>
        private List<string> noResetFiles = new List<string>();
        internal static readonly string SmartHubReset = "memory/eden/smarthub_reset_media";
        /// Constructor
        private ResetManager()
        {
            // Registering in the constructor means the no-delete command is handled from the
            // moment the singleton is first created.
            serviceCommand = ServiceManager.GetInstance().RegisterCommand(SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);
        }
        /// Destructor
        ~ResetManager()
        {
            ServiceManager.GetInstance().UnregisterCommand(serviceCommand);
        }
        /// Check whether reset is needed or not.
        internal bool IsReset()
        {
            bool result = false;
            int first_restart_count = 0;
            int second_restart_count = 0;
            // These are the current boot counters that get compared with the two values stored in
            // .resetflag.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BOOT_COUNT_FIRST_MIDDLEWARE, out first_restart_count);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BOOT_COUNT_SECOND_MIDDLEWARE, out second_restart_count);

            string path = null;
            bool firstBoot = false;

            if (File.Exists(DB.PATH_SHARED_TRUSTED + RESET_FLAG))
            {
                path = DB.PATH_SHARED_TRUSTED + RESET_FLAG;
            }
            if (path != null)
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    try
                    {
                        // The flag file holds two lines, the first counter and then the second. A
                        // missing line makes ReadLine return null and int.Parse throw, which lands
                        // in the catch with result still false.
                        int cachedFirstReset = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        int cachedSecondReset = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        InternalLog.Error(LOGTAG, "cacheFR: " + cachedFirstReset + ", count: " + first_restart_count);
                        InternalLog.Error(LOGTAG, "cacheSR: " + cachedSecondReset + ", count: " + second_restart_count);
                        // A reset is reported when either counter differs; for example, stored 3
                        // and 1 against current 4 and 1 gives true.
                        result = !(cachedFirstReset == first_restart_count && cachedSecondReset == second_restart_count);
                    } catch (Exception ex)
                    {
                        FSLogger.ErrorC("Exception: %s1", s1: ex.Message);
                    }
                }
            } else
            {
                firstBoot = true;
            }
            // A changed counter pair and a missing flag file both rewrite .resetflag with the
            // current counters, so a second call on the same boot compares equal and returns
            // false. A first boot writes the file but still returns false.
            if (result | firstBoot)
            {
                // This is executed when doing Smart Home Reset or during first boot after OTA.
                SaveResetFlag(first_restart_count, second_restart_count);
            }
            return result;
        }
        /// Reset Fmom by deleting all cache and setting files.
        /// shReset: true(reset by SmartHub reset), false(reset by reset key and eco package)
        internal void DoReset(bool shReset = false)
        {
            // PATH_DATA is cleared including its .resetflag, while the PATH_SHARED_TRUSTED pass
            // keeps .resetflag, so IsReset still finds its stored counters there after a reset.
            InternalLog.Error(LOGTAG, "Delete cache files in %s1 because of starting OOBE." + DB.PATH_DATA);
            // First second, Media stores all setting file --> /home/owner/apps_rw/com.quavilor.tv.home.media/data
            DeleteAllFiles(DB.PATH_DATA, shReset, true);
            // Second second, Media stores shared file --> /home/owner/apps_rw/com.quavilor.tv.home.media/shared/trusted
            DeleteAllFiles(DB.PATH_SHARED_TRUSTED, shReset, false);
            // Third second, EDEN stores EDEN cache in  /home/owner/apps_rw/com.quavilor.tv.home.media/shared/data
            bool eden_for_B2BTV = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            if (eden_for_B2BTV == true)
            {
                // On B2B Eden devices the package's shared/data directory is emptied as well,
                // again keeping any .resetflag in it.
                string path = "/home/owner/apps_rw/" + DB.PACKAGE_NAME + "/shared/data/";
                DeleteAllFiles(path, shReset);
            }
            // Delete ScenarioManager DB and values
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.SITEID, "");
            FSConfigAdapter.GetInstance().SetConfigStr("db/eden/category/list", "none");
            FSConfigAdapter.GetInstance().SetConfigInt("db/home/mute_autoplay_sound", 0);
            // Only a SmartHub reset leaves markers for other components: the .SHResetflag and
            // no_recent files in PATH_DATA, the vconf key set to 1, and the HOME_SH_RESET config
            // string set to reset.
            if (shReset)
            {
                CreateSHResetFlag();
                CreateNoRecentFlag();
                Vconf.SetInt(SmartHubReset, 1);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.HOME_SH_RESET, "reset");
            }
        }
        private void CreateSHResetFlag()
        {
            try
            {
                // The flag is created empty and only if absent; disposing the BinaryWriter closes
                // the stream.
                if (File.Exists(DB.PATH_DATA + SH_RESET_FLAG))
                {
                    // do nothing
                }
                else
                {
                    Stream f = File.Open(DB.PATH_DATA + SH_RESET_FLAG, FileMode.Create);
                    using (var writer = new BinaryWriter(f))
                    {
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "CreateSHResetFlag");
            }
        }
        // Dummy file for AllAppRefresh state check
        internal void CreateNoRecentFlag()
        {
            try
            {
                // no_recent is created empty and closed at once, so other processes can open it;
                // an existing file is only logged.
                if (File.Exists(DB.PATH_DATA + NO_RECENT_FLAG))
                {
                    FSLogger.DebugC("%s1 is exist.", s1: NO_RECENT_FLAG);
                }
                else
                {
                    // file must be closed to communicate with other process.
                    File.Create(DB.PATH_DATA + NO_RECENT_FLAG).Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "CreateNoRecentFlag");
            }
        }
        // For Reset Type Check
        private void SaveResetFlag(int fr, int sr)
        {
            InternalLog.Error(LOGTAG, "Path: " + DB.PATH_SHARED_TRUSTED + RESET_FLAG + " FR: " + fr + " SR: " + sr);
            // FileMode.Create truncates any existing flag, so the file always holds exactly the
            // two latest counter lines.
            FileInfo info = new FileInfo(DB.PATH_SHARED_TRUSTED + RESET_FLAG);
            using(FileStream fs = info.Open(FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    writer.WriteLine(fr.ToString());
                    writer.WriteLine(sr.ToString());
                }
            }
        }
        private void DeleteAllFiles(string path, bool shReset, bool deleteResetFlag = false)
        {
            try
            {
                FSLogger.InfoC("DeleteAllFiles %s1 %s2", s1: path, s2: shReset ? "TRUE" : "FALSE");
                DirectoryInfo di = new DirectoryInfo(path);
                // Delete all files
                foreach (FileInfo file in di.GetFiles())
                {
                    // The reset flag is skipped unless deleteResetFlag is true, and only the
                    // PATH_DATA call in DoReset passes true.
                    if (RESET_FLAG.Equals(file.Name) && !deleteResetFlag)
                    {
                        continue;
                    }
                    // Files that should be saved even if SHReset is executed
                    if (!shReset || !noResetFiles.Contains(file.Name))
                    {
                        // A file is deleted when this is not a SmartHub reset or its bare Name is
                        // not in noResetFiles. For example, with noResetFiles holding a.json, a
                        // SmartHub reset keeps a.json and a normal reset deletes it.
                        InternalLog.Error(LOGTAG, "Delete: " + file.Name);
                        file.Delete();
                    }
                }
                // Delete all sub directories
                foreach (DirectoryInfo directory in di.GetDirectories())
                {
                    // Subdirectories are removed recursively with no noResetFiles check, so
                    // protected names apply only to top-level files.
                    InternalLog.Error(LOGTAG, "Delete: " + directory.FullName);
                    directory.Delete(true);
                }
                // The two SmartHub hand-off files are deleted on every call, whichever directory
                // is being cleared.
                if (File.Exists(FN_SMARTHUB))
                {
                    File.Delete(FN_SMARTHUB);
                }
                if (File.Exists(FN_SMARTHUB2))
                {
                    File.Delete(FN_SMARTHUB2);
                }
            } catch (Exception e)
            {
                // The first exception ends the whole pass for this path and is only logged,
                // leaving later files, directories and the SmartHub files in place.
                FSLogger.InfoC("Can't delete file or directory. %s1", s1: e.Message);
            }
        }
        /// Handle the command of noResetFile
        public void OnCommand(string command,  Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.DebugC("%s1 : %d1", s1: command, d1: values.Count);
            if (command == SERVICE_CMD_NO_DELETE)
            {
                  // Keys are ignored and each value is taken as a file name; duplicates are
                  // skipped, so each name is stored once.
                  foreach (var item in values)
                  {
                      string fileName = item.Value;
                      if (noResetFiles.Contains(fileName))
                      {
                          FSLogger.DebugC("[Skip] %s1 is already added in noResetFiles", s1: fileName);
                          continue;
                      }
                      else
                      {
                          noResetFiles.Add(fileName);
                          FSLogger.DebugC("[Add] %s1 is added in noResetFiles", s1: fileName);
                      }
                  }
            }
        }
    }
    /// Class to send watchdog notification
    internal class WatchDog: Singleton<WatchDog>, ITimer
    {
        /// <summary>
        /// The native watchdog entry points are bound from libsmart-deadlock.so through P/Invoke.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libsmart-deadlock.so")]
        private static extern int smart_deadlock_register_watchdog_service(int time);

        [System.Runtime.InteropServices.DllImport("libsmart-deadlock.so")]
        private static extern int smart_deadlock_watchdog_notify();

        private static readonly uint TIMER_WATCHDOG = 10000;
        private CSTimer watchDogTimer = null;

        /// Constructor
        private WatchDog()
        {
            // A nonzero return makes the constructor exit early without a timer, so OnTimer is
            // never invoked.
            int ret = smart_deadlock_register_watchdog_service(180);
            FSLogger.ErrorC("register watchdog %d1", ret);
            if (ret != 0)
            {
                return;
            }

            if (watchDogTimer == null)
            {
                // The library timer is created with TIMER_WATCHDOG and gets this object as its
                // handler, so each timer callback runs OnTimer.
                watchDogTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_WATCHDOG);
                watchDogTimer.SetHandler(this);
            }
            else
            {
                watchDogTimer.Stop(true);
            }
            watchDogTimer.Start();
        }

        /// Destructor
        ~WatchDog()
        {
            // The null-conditional covers the early-return case in which no timer was ever
            // created.
            watchDogTimer?.Stop(true);
            watchDogTimer = null;
        }

        public bool OnTimer()
        {
            // Notify errors are only logged, and the method returns true whatever the native call
            // reports.
            int ret = smart_deadlock_watchdog_notify();
            if (ret != 0)
            {
                FSLogger.ErrorC("watchdog notify returns error: %d1", ret);
            }
            return true;
        }
    }
};
