// Stand-in for the view-plug-in framework's PageModelEventArgs.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class PageModelEventArgs
    {
    }
}
