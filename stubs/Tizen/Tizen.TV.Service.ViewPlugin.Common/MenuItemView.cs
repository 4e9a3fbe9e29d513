// Stand-in for the view-plug-in framework's MenuItemView.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class MenuItemView
    {
    }
}
