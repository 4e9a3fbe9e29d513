// Stand-in for the view-plug-in framework's MenuItemData.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class MenuItemData
    {
    }
}
