// Stand-in for the TV UI framework's application base (FLUX): an NUI program with a window mode.
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public enum WindowMode
    {
        Opaque,
        Transparent,
    }

    public class FluxApplication : NUIApplication
    {
        public FluxApplication()
        {
        }

        public FluxApplication(WindowMode mode)
        {
            Mode = mode;
        }

        public WindowMode Mode { get; }
    }
}
