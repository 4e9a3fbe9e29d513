// Stand-in for the view-plug-in framework's window size: the window's size in layout units (upright: turned).
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public static class WindowSizeUtil
    {
        public static UnitSize GetWindowSize(bool portrait)
        {
            Size2D size = Window.Instance.WindowSize;
            int width = DisplayMetrics.Instance.PixelToUnit(size.Width);
            int height = DisplayMetrics.Instance.PixelToUnit(size.Height);
            return portrait ? new UnitSize(height, width) : new UnitSize(width, height);
        }
    }
}
