// Stand-in for the web-app service's database sync states.
namespace Tizen.TV.DownloadableApplications
{
    public enum WASDBSyncState
    {
        None,
        WASDBNotVerifiedTVSync,
        Complete,
    }
}
