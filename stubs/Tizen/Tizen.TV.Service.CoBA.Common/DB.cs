// Stand-in for the CoBA service library's database places: the shared trusted folder is the program's folder.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class DB
    {
        public static string PATH_SHARED_TRUSTED => global::System.AppContext.BaseDirectory.TrimEnd('/');

        /// <summary>The running application's id.</summary>
        public static string PACKAGE_NAME => global::Tizen.Applications.Application.Current?.Name ?? "";
    }
}
