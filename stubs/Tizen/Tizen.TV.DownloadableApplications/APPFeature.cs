// Stand-in for the web-app service's app list kinds and their orders.
namespace Tizen.TV.DownloadableApplications
{
    public enum APPFeature
    {
        APP_FEATURE_INSTALLED,
        ALL,
        CATEGORY,
    }

    public enum APPViewMode
    {
        VIEW_MODE_RECENTLY,
        Series,
        MODE_DEVICE,
        LIST,
    }
}
