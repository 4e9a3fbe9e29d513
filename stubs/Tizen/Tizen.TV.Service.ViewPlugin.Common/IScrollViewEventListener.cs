// Stand-in for the view-plug-in framework's IScrollViewEventListener.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public interface IScrollViewEventListener
    {
    }
}
