// Stand-in for the view-plug-in framework's SystemMenu.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class SystemMenu
    {
    }
}
