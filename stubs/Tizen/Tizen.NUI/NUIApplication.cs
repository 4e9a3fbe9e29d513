// Stand-in for NUI's NUIApplication: a UI program with one window; at the end of the run the
// window's view tree is printed to standard output.
using System;
using Tizen.Applications;

namespace Tizen.NUI
{
    public class NUIApplication : CoreUIApplication
    {
        public NUIApplication()
        {
        }

        public NUIApplication(string styleSheet) : this()
        {
        }

        public NUIApplication(Size2D windowSize, Position2D windowPosition) : this()
        {
        }

        public enum WindowMode
        {
            Opaque = 0,
            Transparent = 1,
            Maximized = 2,
        }

        public NUIApplication(WindowMode windowMode) : this()
        {
        }

        public event EventHandler Resumed;
        public event EventHandler Paused;

        public Window Window => Window.Instance;

        public static Window GetDefaultWindow() => Window.Instance;

        public override void Run(string[] args)
        {
            MainLoop.KeyReceived -= OnKey;
            MainLoop.KeyReceived += OnKey;
            base.Run(args);
        }

        private static void OnKey(string keyName) => Window.Instance.DeliverKey(keyName);

        protected override void OnResume()
        {
            Resumed?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnPause()
        {
            Paused?.Invoke(this, EventArgs.Empty);
        }

        internal override void HostEnd()
        {
            Console.Out.Write(Window.Instance.PrintTree());
            Console.Out.Flush();
        }
    }
}
