// Stand-in for the CoBA service library's package database paths: the data and shared trusted folders
// point into the program's output folder (as the application folders do).
using System;
using System.IO;

// Stand-in for the CoBA service library's database places: the shared trusted folder is the program's folder.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class DB
    {
        public static string PACKAGE_NAME { get; private set; } = "";
        public static string PATH_DATA { get; private set; } = Folder("data");
        public static string PATH_SHARED_TRUSTED { get; private set; } = Folder(Path.Combine("shared", "trusted"));

        private static string Folder(string name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        public static void Initialize(string packageName)
        {
            PACKAGE_NAME = packageName;
        }
        public static string PATH_SHARED_TRUSTED => global::System.AppContext.BaseDirectory.TrimEnd('/');

        /// <summary>The running application's id.</summary>
        public static string PACKAGE_NAME => global::Tizen.Applications.Application.Current?.Name ?? "";
    }
}
