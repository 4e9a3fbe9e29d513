// Stand-in for the view-plug-in framework's PageViewModelEventArgs.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PageViewModelEventArgs
    {
    }
}
