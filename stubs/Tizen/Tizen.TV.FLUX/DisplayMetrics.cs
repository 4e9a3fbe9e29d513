// Stand-in for the TV UI framework's display metrics: one grid unit is 10 pixels of the 1920-wide screen.
using System;

namespace Tizen.TV.FLUX
{
    public class DisplayMetrics
    {
        private const int PIXELS_PER_UNIT = 10;

        public static DisplayMetrics Instance { get; } = new DisplayMetrics();

        public int UnitToPixel(int unit) => unit * PIXELS_PER_UNIT;

        public int PixelToUnit(int pixel) => pixel / PIXELS_PER_UNIT;

        public int PixelToUnit(float pixel) => (int)(pixel / PIXELS_PER_UNIT);
    }
}
