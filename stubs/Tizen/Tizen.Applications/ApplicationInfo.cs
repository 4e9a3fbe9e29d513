// Stand-in for the platform's ApplicationInfo.
namespace Tizen.Applications
{
    public class ApplicationInfo
    {
        public ApplicationInfo(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        /// <summary>The app's package: the device store's "app/<id>/package", else the app id.</summary>
        public string PackageId => DeviceStore.Contains("app/" + ApplicationId + "/package") ? DeviceStore.GetString("app/" + ApplicationId + "/package") : ApplicationId;

        public void Dispose()
        {
        }
    }
}
