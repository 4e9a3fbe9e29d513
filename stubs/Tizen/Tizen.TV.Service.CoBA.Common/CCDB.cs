// Stand-in for the CoBA service library's view database file: it lies in the program's folder.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class CCDB
    {
        private static string path;

        /// <summary>The view database file: the one set, else ccdb.db in the program's folder.</summary>
        public static string PATH
        {
            get => path ?? global::System.IO.Path.Combine(global::System.AppContext.BaseDirectory, "ccdb.db");
            set => path = value;
        }

        public static string Path => PATH;

        /// <summary>True once init has run.</summary>
        public static bool RawInitCompleted { get; private set; }

        public static void init()
        {
            RawInitCompleted = true;
        }
    }
}
