// Stand-in for NUI's window border interface (the frame of a resizable window).
namespace Tizen.NUI
{
    public interface IBorderInterface
    {
    }
}
