// Stand-in for the view-plug-in host's ViewPluginAgent.
namespace Tizen.TV.Service.ViewPlugin
{
    public class ViewPluginAgent
    {
    }
}
