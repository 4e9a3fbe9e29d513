// Stand-in for the CoBA core's source manager: nothing to connect to here.
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class SourceManager
    {
        private static readonly SourceManager instance = new SourceManager();

        public static SourceManager GetInstance() => instance;
    }
}
