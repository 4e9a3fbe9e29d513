// Stand-in for the CoBA service library's database places: the shared trusted and data folders are
// the program's "shared/trusted" and "data" folders, as the application folders are (each path ends
// with "/"); the package is the one the program names, else the running application's id.
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class DB
    {
        private static string packageName;

        public static string PATH_SHARED_TRUSTED => Folder("shared/trusted/");

        public static string PATH_DATA => Folder("data/");

        private static string Folder(string name)
        {
            string path = global::System.AppContext.BaseDirectory.TrimEnd('/') + "/" + name;
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The program's package, else the running application's id.</summary>
        public static string PACKAGE_NAME => packageName ?? global::Tizen.Applications.Application.Current?.Name ?? "";

        public static void Initialize(string package)
        {
            packageName = package;
        }
    }
}
