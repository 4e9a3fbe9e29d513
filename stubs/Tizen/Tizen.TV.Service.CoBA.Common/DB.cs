// Stand-in for the CoBA service library's database places: once the program names its package
// (Initialize), the package's folders on the device, /home/owner/apps_rw/<package>/shared/trusted and
// /data, made there as the device has them; before, the program's "shared/trusted" and "data" folders
// (each path ends with "/"); the package is the one the program names, else the running application's id.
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
            string root = packageName != null ? "/home/owner/apps_rw/" + packageName : global::System.AppContext.BaseDirectory.TrimEnd('/');
            string path = root + "/" + name;
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>The program's package, else the running application's id.</summary>
        public static string PACKAGE_NAME => packageName ?? global::Tizen.Applications.Application.Current?.Name ?? "";

        public static void Initialize(string package)
        {
            packageName = package;
            Folder("data/");
            Folder("shared/trusted/");
        }
    }
}
