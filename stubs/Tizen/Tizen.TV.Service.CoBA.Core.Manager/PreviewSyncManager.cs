// Stand-in for the CoBA core's preview synchroniser: starting it is logged.
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class PreviewSyncManager
    {
        public void Start() => Log.Write("D", "PREVIEW", "sync start");
    }
}
