// Stand-in for the TV NUI helpers: colour from a hex RGB value.
// Stand-in for the TV NUI helpers: colours from hex.
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public static class Utility
    {
        public static Color Hex2Color(uint rgb, float alpha = 1f) => new Color(((int)(rgb >> 16) & 0xFF) / 255f, ((int)(rgb >> 8) & 0xFF) / 255f, (int)(rgb & 0xFF) / 255f, alpha);
        public static Color Hex2Color(uint rgb, float alpha)
        {
            return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, alpha);
        }
    }
}
