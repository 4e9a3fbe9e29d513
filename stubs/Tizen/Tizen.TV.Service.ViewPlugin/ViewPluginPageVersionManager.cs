// Stand-in for the view-plug-in host's ViewPluginPageVersionManager.
namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginPageVersionManager
    {
    }
}
