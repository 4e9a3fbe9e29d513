// Stand-in for the TV UI framework's display metrics: one layout unit is 8 pixels.
namespace Tizen.TV.FLUX
{
    public class DisplayMetrics
    {
        public static DisplayMetrics Instance { get; } = new DisplayMetrics();

        public int UnitToPixel(int unit) => unit * 8;

        public int PixelToUnit(int pixel) => pixel / 8;
    }
}
