// Stand-in for the view-plug-in framework's ViewPluginBase.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ViewPluginBase
    {
    }
}
