// Stand-in for the CoBA core's TV service manager: no channel service to cache here.
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class TVServiceManager
    {
        public void InitializeServiceListCache()
        {
        }
    }
}
