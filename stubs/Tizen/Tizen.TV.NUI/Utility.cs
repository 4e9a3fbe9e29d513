// Stand-in for the TV NUI helpers: colours from hex.
using Tizen.NUI;

namespace Tizen.TV.NUI
{
    public static class Utility
    {
        public static Color Hex2Color(uint rgb, float alpha)
        {
            return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, alpha);
        }
    }
}
