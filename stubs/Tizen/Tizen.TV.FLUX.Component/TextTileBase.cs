// Stand-in for the TV UI framework's text tile base: the common kind of the single, double and triple line text tiles.
namespace Tizen.TV.FLUX.Component
{
    public class TextTileBase : Component
    {
    }
}
