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

        /// <summary>The app's name as the device store's "package/&lt;id&gt;/label" has it.</summary>
        public string Label => DeviceStore.GetString("package/" + ApplicationId + "/label");
    }
}
