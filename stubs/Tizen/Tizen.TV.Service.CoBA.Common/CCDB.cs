// Stand-in for the CoBA service library's view database file: it lies in the program's folder.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class CCDB
    {
        public static string PATH => global::System.IO.Path.Combine(global::System.AppContext.BaseDirectory, "ccdb.db");
    }
}
