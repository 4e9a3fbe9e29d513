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
    }
}
