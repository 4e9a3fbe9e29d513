using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Data
{
    /// <summary>
    /// Tells whether a factory or Smart Hub reset happened since the home last looked (the reset
    /// counters differ from the ones saved in .resetflag), and clears the home's files after one.
    /// </summary>
    public class ResetManager : Singleton<ResetManager>
    {
        private static readonly string RESET_FLAG = ".resetflag";
        private int factoryReset = 0;
        private int serviceReset = 0;

        public bool IsReset()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BASE_FACTORY_RESET, out factoryReset);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.BASE_RESET_SMART_HUB, out serviceReset);

            string path = DB.PATH_SHARED_TRUSTED + RESET_FLAG;
            if (!File.Exists(path))
            {
                // First boot: nothing to reset, the counters are saved now.
                FinishReset();
                return false;
            }
            try
            {
                string[] lines = File.ReadAllLines(path);
                return int.Parse(lines[0]) != factoryReset || int.Parse(lines[1]) != serviceReset;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e.Message}");
                // An unreadable flag is saved over with the current counters, so later resets are seen.
                FinishReset();
                return false;
            }
        }

        /// <summary>
        /// Saves the current counters, so the same reset is reported only once.
        /// </summary>
        public void FinishReset()
        {
            try
            {
                File.WriteAllLines(DB.PATH_SHARED_TRUSTED + RESET_FLAG, new[] { factoryReset.ToString(), serviceReset.ToString() });
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e.Message}");
            }
        }

        /// <summary>
        /// Deletes the files and folders under the path, except the reset flag.
        /// </summary>
        public void DeleteAllFiles(string path)
        {
            try
            {
                var directory = new DirectoryInfo(path);
                foreach (FileInfo file in directory.GetFiles())
                {
                    if (file.Name != RESET_FLAG)
                    {
                        file.Delete();
                    }
                }
                foreach (DirectoryInfo dir in directory.GetDirectories())
                {
                    dir.Delete(true);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Can't delete file or directory. {e.Message}");
            }
        }
    }
}
