/*
 * Contracts for resource paths and theme colors, secure storage by name or by folder and file,
 * file existence checks and the theme name.
 */
using System.Drawing;

namespace com.quavilor.tv.CSBilling.Core.Interfaces
{
    public interface IFrameWorkResourceUtility
    {
        string GetResourcePath(string resourcePackageName, string resourceFileName);

        /// <summary>
        /// Tizen.NUI.Color is named in full because the System.Drawing import also has a Color
        /// type.
        /// </summary>
        Tizen.NUI.Color GetColorFromColorChipTable(string colorChipName);
    }

    public interface ISecureStorageUtil
    {
        bool SecureRead(string dataName, ref string data);

        bool SecureWrite(string dataName, string data);

        bool SecureClear(string dataName);

        bool SecureFileRead(string folder, string file, ref string data);

        bool SecureFileWrite(string folder, string file, string data);

        bool SecureFileClear(string folder, string file);

        string GetLocalCertResourceURL(string filename);
    }

    public interface ISystemIOFileUtility
    {
        bool IsFileExist(string filePath);
    }

    public interface IThemeController
    {
        string ThemeName { get; }
    }
}
