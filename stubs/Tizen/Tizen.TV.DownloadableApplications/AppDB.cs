// Stand-in for the downloadable-apps database: an app is known when the device store holds "package/<id>/version".
namespace Tizen.TV.DownloadableApplications
{
    public class AppDB
    {
        public struct AppState
        {
            public string AppId { get; set; }
        }

        public AppState? GetDownloadableApp(string appId)
        {
            if (string.IsNullOrEmpty(appId) || !Tizen.DeviceStore.Contains("package/" + appId + "/version")) return null;
            return new AppState { AppId = appId };
        }
    }
}
