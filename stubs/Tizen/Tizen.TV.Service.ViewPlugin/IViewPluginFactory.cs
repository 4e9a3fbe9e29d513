// Stand-in for the view-plug-in host's IViewPluginFactory.
namespace Tizen.TV.Service.ViewPlugin
{
    public interface IViewPluginFactory
    {
    }
}
