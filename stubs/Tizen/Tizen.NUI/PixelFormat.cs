// Stand-in for NUI's pixel formats and image scaling interpolations.
namespace Tizen.NUI
{
    public enum PixelFormat
    {
        INVALID = 0,
        A8,
        L8,
        LA88,
        RGB565,
        BGR565,
        RGBA4444,
        BGRA4444,
        RGBA5551,
        BGRA5551,
        RGB888,
        RGB8888,
        BGR8888,
        RGBA8888,
        BGRA8888,
    }

    public enum Interpolation
    {
        Nearest,
        Linear,
    }
}
