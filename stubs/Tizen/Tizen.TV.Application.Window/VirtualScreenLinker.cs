// Stand-in for the TV window system's virtual-screen linker: each screen's dim, dim alpha, stacking and
// parent process are kept and logged; nothing is drawn.
using System.Collections.Generic;

namespace Tizen.TV.Application.Window
{
    public class VirtualScreenLinker
    {
        public class ScreenState
        {
            public bool Dimmed;
            public int DimAlpha;
            public bool Raised = true;
            public int ParentPID;
        }

        private static readonly VirtualScreenLinker instance = new VirtualScreenLinker();
        private readonly Dictionary<int, ScreenState> screens = new Dictionary<int, ScreenState>();

        public static VirtualScreenLinker Instance() => instance;

        public ScreenState GetState(int id)
        {
            lock (screens)
            {
                if (!screens.TryGetValue(id, out var state)) screens[id] = state = new ScreenState();
                return state;
            }
        }

        private void Set(int id, string what, global::System.Action<ScreenState> change)
        {
            change(GetState(id));
            Log.Write("I", "VIRTUALSCREEN", what + " screen=" + id);
        }

        public void EnableVirtualScreenDim(int id, int x, int y, int width, int height, int alpha) => Set(id, "dim on", s => { s.Dimmed = true; s.DimAlpha = alpha; });

        public void DisableVirtualScreenDim(int id) => Set(id, "dim off", s => s.Dimmed = false);

        public void SetVirtualScreenDimAlpha(int id, int alpha) => Set(id, "dim alpha " + alpha, s => s.DimAlpha = alpha);

        public void LowerVirtualScreen(int id) => Set(id, "lower", s => s.Raised = false);

        public void RaiseVirtualScreen(int id) => Set(id, "raise", s => s.Raised = true);

        public void SetParentPID(int id, int pid) => Set(id, "parent pid " + pid, s => s.ParentPID = pid);
    }
}
