// Stand-in for the TV UI framework's inner line: the high-contrast outline drawn inside a tile.
namespace Tizen.TV.FLUX.Component
{
    public class InnerLine : Component
    {
        public bool CornerSquarenessEnabled { get; set; }
        public bool Focused { get; private set; }

        public void ApplyStateColor(bool focused)
        {
            Focused = focused;
        }
    }
}
