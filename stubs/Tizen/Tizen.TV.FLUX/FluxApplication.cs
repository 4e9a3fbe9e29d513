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

        public FluxApplication(Tizen.TV.FLUX.WindowMode mode)
        {
            Mode = mode;
        }

        public FluxApplication(NUIApplication.WindowMode mode)
        {
            Mode = (Tizen.TV.FLUX.WindowMode)mode;
        }

        public Tizen.TV.FLUX.WindowMode Mode { get; }
    }
}
