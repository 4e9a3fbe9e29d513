// Stand-in for the CoBA service library's view database file: sqlite.db in the package's shared trusted folder.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class CCDB
    {
        private static string path;

        /// <summary>The view database file: the one set, else sqlite.db in the shared trusted folder (DB).</summary>
        public static string PATH
        {
            get => path ?? DB.PATH_SHARED_TRUSTED + "sqlite.db";
            set => path = value;
        }

        /// <summary>True once init has run.</summary>
        public static bool RawInitCompleted { get; private set; }

        public static void init()
        {
            RawInitCompleted = true;
        }
    }
}
