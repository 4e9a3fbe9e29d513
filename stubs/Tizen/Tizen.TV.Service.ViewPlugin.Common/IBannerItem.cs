// Stand-in for the view-plug-in framework's IBannerItem.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public interface IBannerItem
    {
    }
}
