// Stand-in for the CoBA core's source-app manager: nothing to connect to here.
namespace Tizen.TV.Service.CoBA.Core
{
    public class SourceAppManager
    {
        private static readonly SourceAppManager instance = new SourceAppManager();

        public static SourceAppManager GetInstance() => instance;
    }
}
