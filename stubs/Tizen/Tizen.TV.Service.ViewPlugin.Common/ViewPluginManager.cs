// Stand-in for the view-plug-in framework's ViewPluginManager.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ViewPluginManager
    {
    }
}
