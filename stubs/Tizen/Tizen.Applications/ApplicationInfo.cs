// Stand-in for the platform's ApplicationInfo.
namespace Tizen.Applications
{
    public class ApplicationInfo : global::System.IDisposable
    {
        /// <summary>The app's package: the device store's "app/&lt;id&gt;/package", else the app id.</summary>
        public string PackageId => DeviceStore.Contains("app/" + ApplicationId + "/package") ? DeviceStore.GetString("app/" + ApplicationId + "/package") : ApplicationId;

        public string SharedResourcePath => "/opt/usr/globalapps/" + PackageId + "/shared/res/";

        public void Dispose()
        {
        }

        public ApplicationInfo(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }
    }
}
