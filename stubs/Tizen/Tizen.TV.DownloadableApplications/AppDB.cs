// Stand-in for the TV's downloadable-application database: an app is installed when the device store
// has "package/<id>/version".
namespace Tizen.TV.DownloadableApplications
{
    public class DownloadableApp
    {
        public string AppId { get; set; }
        public string Version { get; set; }
    }

    public class AppDB
    {
        /// <summary>The app's entry under its other name: a DownloadableApp converts to it.</summary>
        public struct AppState
        {
            public string AppId { get; set; }

            public static implicit operator AppState(DownloadableApp app) => new AppState { AppId = app?.AppId };
        }

        public DownloadableApp GetDownloadableApp(string appId)
        {
            string key = "package/" + appId + "/version";
            if (!DeviceStore.Contains(key)) return null;
            return new DownloadableApp { AppId = appId, Version = DeviceStore.GetString(key) };
        }
    }
}
