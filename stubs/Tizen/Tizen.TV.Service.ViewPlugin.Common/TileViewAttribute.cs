// Stand-in for the view-plug-in framework's TileViewAttribute.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class TileViewAttribute
    {
    }
}
