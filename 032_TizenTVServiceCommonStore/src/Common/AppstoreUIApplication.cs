using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The store's application base: a TV UI program whose window focus changes come to
    /// OnWindowFocusIn and OnWindowFocusOut, and which runs work once the main loop is idle.
    /// </summary>
    public class AppstoreUIApplication : FluxApplication
    {
        public string AppName { get; }

        public IBorderInterface BorderInterface { get; }

        public AppstoreUIApplication(string appName, NUIApplication.WindowMode windowMode) : base(windowMode)
        {
            AppName = appName;
        }

        /// <summary>A resizable window of the given size and position, framed by borderInterface.</summary>
        public AppstoreUIApplication(string appName, Size2D windowSize, Position2D windowPosition, IBorderInterface borderInterface, NUIApplication.WindowMode windowMode) : base(windowMode)
        {
            AppName = appName;
            BorderInterface = borderInterface;
            if (windowSize != null)
            {
                Window.Instance.WindowSize = windowSize;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Window.Instance.FocusChanged += OnWindowFocusChanged;
        }

        protected override void OnTerminate()
        {
            Window.Instance.FocusChanged -= OnWindowFocusChanged;
            base.OnTerminate();
        }

        public virtual void OnWindowFocusIn()
        {
        }

        public virtual void OnWindowFocusOut()
        {
        }

        /// <summary>
        /// Runs the callback once when the main loop is idle; false when it cannot be queued.
        /// </summary>
        public bool AddIdle(Delegate callback)
        {
            if (callback == null)
            {
                return false;
            }
            MainLoop.AddIdle(() =>
            {
                callback.DynamicInvoke();
                return false;
            });
            return true;
        }

        private void OnWindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            if (e.FocusGained)
            {
                OnWindowFocusIn();
            }
            else
            {
                OnWindowFocusOut();
            }
        }
    }
}
