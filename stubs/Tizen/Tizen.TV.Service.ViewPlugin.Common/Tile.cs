// Stand-in for the view-plug-in framework's Tile.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class Tile
    {
    }
}
