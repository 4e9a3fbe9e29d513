// Stand-in for the downloadable-applications store service API (its methods are looked up by name).
namespace Tizen.TV.DownloadableApplications.ComSS
{
    public class ComSSAPI
    {
    }
}
