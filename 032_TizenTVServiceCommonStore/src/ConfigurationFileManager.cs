/*
 * Creates or deletes one empty marker file at a fixed path under the app's writable data
 * directory, through a single shared instance. Callers pass a FileOperationType to ManagerFile,
 * which routes to a private create or delete method. Each method checks File.Exists first, so
 * repeating the same request only logs, and each catches IOException and logs it. Only the file's
 * presence carries meaning, since nothing is ever written into it.
 */
using System.IO;

namespace Tizen.TV.Service.CommonStore
{
    public class ConfigurationFileManager
    {
        #region Enums
        /// <summary>
        /// FileOperationType
        /// </summary>
        public enum FileOperationType
        {
            eDeleteFile,     //Delete file action
            eCreateFile,     //Create file action
            eNone,           //Doing noting action
        };
#endregion

        #region Fields
        /// <summary>
        /// Built eagerly when the type is first used; because the constructor is private, this is
        /// the only instance.
        /// </summary>
        private static ConfigurationFileManager instance = new ConfigurationFileManager();
        /// <summary>
        /// The existence of this file is the whole state; both private methods test it with
        /// File.Exists before acting.
        /// </summary>
        private static string Configuration_File_Path = "/home/owner/apps_rw/com.quavilor.tv.store/data/develop_mode";
#endregion

        #region Properties
        /// <summary>
        /// singleton Instance
        /// </summary>
        public static ConfigurationFileManager Instance => instance;
#endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        private ConfigurationFileManager()
        {
            AppsLogger.Log("Delete / create configuration file in 12345 Developer Mode popup to reflect RE-D compliance request.");
        }
#endregion

        #region Methods
        /// <summary>
        /// Delete or create file
        /// </summary>
        /// <param name="fileoperation"></param>
        public void ManagerFile(FileOperationType fileoperation)
        {
            AppsLogger.Log($"ManagerFile fileoperation = {fileoperation.ToString()}");

            // eNone, or any value outside the two handled ones, falls through to the final branch
            // and only logs.
            if (FileOperationType.eCreateFile == fileoperation)
            {
                CreateConfigFile();
            }
            else if (FileOperationType.eDeleteFile == fileoperation)
            {
                DeleteConfigFile();
            } else
            {
                AppsLogger.Log("fileoperation is none!");
            }
        }

        /// <summary>
        /// Delete file
        /// </summary>
        private void DeleteConfigFile()
        {
            // Only IOException is caught, so other exception types raised by the File calls reach
            // the caller of ManagerFile.
            try
            {
                AppsLogger.Log($"DeleteConfigFile = {Configuration_File_Path}");
                if (File.Exists(Configuration_File_Path))
                {
                    AppsLogger.Log($"Start delete file.");
                    File.Delete(Configuration_File_Path);
                    AppsLogger.Log("DeleteConfigFile success.");
                }
                else
                {
                    AppsLogger.Log("ConfigFile not exist.");
                }
            }
            catch (IOException ex)
            {
                AppsLogger.Log($"ex.message = { ex.Message}");
            }
        }

        /// <summary>
        /// Create file
        /// </summary>
        private void CreateConfigFile()
        {
            try
            {
                AppsLogger.Log($"CreateConfigFile = {Configuration_File_Path}");
                if (File.Exists(Configuration_File_Path))
                {
                    AppsLogger.Log("ConfigFile already exist,  don't need create.");
                }
                else
                {
                    AppsLogger.Log("Start create file.");
                    // File.Create returns an open FileStream; disposing it at once leaves an empty
                    // file with no handle held.
                    File.Create(Configuration_File_Path).Dispose();
                    AppsLogger.Log("CreateConfigFile success.");
                }

            }
            catch (IOException ex)
            {
                AppsLogger.Log($"ex.message = { ex.Message}");
            }
        }
#endregion
    }
}
