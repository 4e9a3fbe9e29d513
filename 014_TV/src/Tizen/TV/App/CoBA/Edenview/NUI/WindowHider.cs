using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Hides the home's window: a self hide from the UI hides the app, and a finished hide lowers
    /// the window unless the request came from the window's own visibility change.
    /// </summary>
    public class WindowHider
    {
        private readonly Window window;
        private readonly NUIApp app;
        private bool autoHideEnabled = true;

        public WindowHider(Window window, NUIApp app)
        {
            this.window = window;
            this.app = app;
        }

        public void SetAutoHideEnabled(bool enable)
        {
            FSLogger.InfoC($"AutoHide={(enable ? 'T' : 'F')}");
            autoHideEnabled = enable;
        }

        public void Hide(bool bySelf)
        {
            FSLogger.InfoC($"Hide bySelf={(bySelf ? 'T' : 'F')}");
            if (!app.Hidden)
            {
                app.Hide(bySelf);
            }
        }

        public void OnHideFinished(bool bySelf, bool byRequest)
        {
            if (!byRequest)
            {
                window.Lower();
            }
        }

        public void SetBufferFlushHint(string value)
        {
            FSLogger.DebugC($"BufferFlush={value}");
        }

        public void SetDeiconifyUpdateHint(string value)
        {
            FSLogger.DebugC($"DeiconifyUpdate={value}");
        }
    }
}
