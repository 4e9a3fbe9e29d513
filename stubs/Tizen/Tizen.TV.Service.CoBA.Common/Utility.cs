// Stand-in for the CoBA service library's UI utility: colour from a 0xRRGGBB value and an alpha.
using Tizen.NUI;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class Utility
    {
        public static Color Hex2Color(uint rgb, float alpha)
        {
            return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, alpha);
        }
    }
}
