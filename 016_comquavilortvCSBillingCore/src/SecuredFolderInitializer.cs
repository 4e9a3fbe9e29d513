/*
 * Manages three fixed data folders of the billing app. CheckAndCreateFolder creates any that are
 * missing, and CheckAndRemoveLocalFolder empties them when the vconf key "db/billing/data_reset"
 * is non-zero. Both log an exception and return false instead of throwing.
 */
using System;
using System.IO;
using Tizen.TV.System;

using System.Xml.Serialization;

namespace com.quavilor.tv.CSBilling.Core
{
    public class SecuredFolderInitializer
    {
        private const string BILLING_DATA_UPDATE_FOLDER_PATH = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/uwk9mfrl/";
        private const string BILLING_TEMP_FILE_FOLDER_PATH = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/rufwptneks0/";
        private const string BILLING_PURCHASED_DATA_FOLDER_PATH = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/vpdlvkf1/";

        /// <summary>
        /// Folders are handled in order and the first exception ends the method, so a failure on
        /// one folder leaves the later ones unchecked.
        /// </summary>
        public bool CheckAndCreateFolder()
        {
            BillingLogger.Info();
            try
            {
                if (!Directory.Exists(BILLING_DATA_UPDATE_FOLDER_PATH))
                {
                    BillingLogger.Info(String.Format("Create directory: {0}.", BILLING_DATA_UPDATE_FOLDER_PATH));
                    Directory.CreateDirectory(BILLING_DATA_UPDATE_FOLDER_PATH);
                }

                if (!Directory.Exists(BILLING_TEMP_FILE_FOLDER_PATH))
                {
                    BillingLogger.Info(String.Format("Create directory: {0}.", BILLING_TEMP_FILE_FOLDER_PATH));
                    Directory.CreateDirectory(BILLING_TEMP_FILE_FOLDER_PATH);
                }

                if (!Directory.Exists(BILLING_PURCHASED_DATA_FOLDER_PATH))
                {
                    BillingLogger.Info(String.Format("Create directory: {0}.", BILLING_PURCHASED_DATA_FOLDER_PATH));
                    Directory.CreateDirectory(BILLING_PURCHASED_DATA_FOLDER_PATH);
                }
            }
            catch (Exception e)
            {
                BillingLogger.Err("Create directory exception: " + e.Message);
                return false;
            }
            return true;
        }

        public bool CheckAndRemoveLocalFolder()
        {
            BillingLogger.Info();
            try
            {

                int forceReset;
                Vconf.GetInt("db/billing/data_reset", out forceReset);
                BillingLogger.Info("Data reset: " + forceReset.ToString());
                // The flag is set back to 0 before the folders are emptied, so each request
                // triggers one clearing attempt; if clearing then throws, the flag is already 0
                // and later calls do not retry.
                if (forceReset != 0)
                {
                    BillingLogger.Info("Do clear");
                    Vconf.SetInt("db/billing/data_reset", 0);

                    ClearFolder(BILLING_DATA_UPDATE_FOLDER_PATH);
                    ClearFolder(BILLING_TEMP_FILE_FOLDER_PATH);
                    ClearFolder(BILLING_PURCHASED_DATA_FOLDER_PATH);
                }
            }
            catch (Exception e)
            {
                BillingLogger.Err("Check and remove local folder exception: " + e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes only the files directly inside the folder, so subfolders and their contents
        /// remain; a missing folder throws, which the caller reports as false.
        /// </summary>
        private void ClearFolder(string folderPath)
        {
            DirectoryInfo di = new DirectoryInfo(folderPath);

            foreach (FileInfo file in di.GetFiles())
            {
                file.Delete();
            }
        }
    }
}
