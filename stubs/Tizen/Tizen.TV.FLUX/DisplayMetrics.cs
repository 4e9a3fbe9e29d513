// Stand-in for the TV UI framework's display metrics: one grid unit is 12 pixels on a 1920-wide
// screen.
using System;

// Stand-in for the TV UI framework's display metrics: one layout unit is 8 pixels.
namespace Tizen.TV.FLUX
{
    public class DisplayMetrics
    {
        private const int PixelsPerUnit = 12;

        public static DisplayMetrics Instance { get; } = new DisplayMetrics();

        public int UnitToPixel(float unit) => (int)Math.Round(unit * PixelsPerUnit);

        public int PixelToUnit(float pixel) => (int)Math.Round(pixel / PixelsPerUnit);
        public static DisplayMetrics Instance { get; } = new DisplayMetrics();

        public int UnitToPixel(int unit) => unit * 8;

        public int PixelToUnit(int pixel) => pixel / 8;
    }
}
