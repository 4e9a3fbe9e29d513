// Stand-in for the web-app service's app list kinds and their orders.
namespace Tizen.TV.DownloadableApplications
{
    public enum APPFeature
    {
        APP_FEATURE_INSTALLED,
        CATEGORY,
    }

    public enum APPViewMode
    {
        VIEW_MODE_RECENTLY,
        LIST,
    }
}
