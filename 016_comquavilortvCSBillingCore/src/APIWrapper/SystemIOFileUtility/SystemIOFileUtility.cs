using System.IO;

namespace com.quavilor.tv.CSBilling.Core.APIWrapper.SystemIOFileUtility
{
    internal class SystemIOFileUtility : Interfaces.ISystemIOFileUtility
    {
        /// <summary>
        /// Check File is Exist
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IsFileExist(string filePath)
        {
            // File.Exists returns false without throwing for null, empty or invalid paths, and for
            // directories.
            return File.Exists(filePath);
        }
    }
}
