// Stand-in for the TV UI framework's grid unit size.
namespace Tizen.TV.FLUX
{
    public class UnitSize
    {
        public UnitSize(int unitWidth, int unitHeight)
        {
            Width = unitWidth;
            Height = unitHeight;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }
}
