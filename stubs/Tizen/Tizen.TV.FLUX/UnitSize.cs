// Stand-in for the TV UI framework's grid unit size.
namespace Tizen.TV.FLUX
{
    public class UnitSize
    {
        public UnitSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }
}
