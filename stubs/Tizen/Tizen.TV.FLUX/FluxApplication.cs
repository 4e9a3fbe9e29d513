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

        public FluxApplication(NUIApplication.WindowMode mode, bool useUIThread = false)
        {
            Mode = mode == NUIApplication.WindowMode.Transparent ? Tizen.TV.FLUX.WindowMode.Transparent : Tizen.TV.FLUX.WindowMode.Opaque;
        }

        public Tizen.TV.FLUX.WindowMode Mode { get; }

        /// <summary>Whether every view scales with the screen's unit grid: kept, nothing is drawn.</summary>
        public bool IsAllScalable { get; set; }

        /// <summary>Kinds of resource loading a callback waits for.</summary>
        public enum ResourceTaskType
        {
            All,
            DPI06,
        }

        /// <summary>Calls back (on the main loop) once the resources of the kind are loaded; nothing loads here, so at once.</summary>
        public static void AddResourceTaskCompletedCallback(global::System.Action<uint> callback, int timeout, ResourceTaskType type)
        {
            if (callback == null) return;
            Tizen.Applications.MainLoop.Post(() => callback(0));
        }
        /// <summary>Loads the fonts before the window is made: nothing to load here.</summary>
        protected static void FontPreInitialize() => Log.Write("D", "FLUX", "FontPreInitialize");

        /// <summary>Raises the render thread's priority: nothing renders here.</summary>
        protected void RenderThreadBoostUp() => Log.Write("D", "FLUX", "RenderThreadBoostUp");
    }
}
