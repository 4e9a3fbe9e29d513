// Stand-in for the web-app service's install request for one app.
namespace Tizen.TV.DownloadableApplications
{
    public class InstallControl
    {
        public InstallControl(string id)
        {
            Id = id;
        }

        public string Id { get; set; }

        public bool IsForced { get; set; }
    }
}
