// Stand-in for NUI's NUIApplication: a UI program with one window; at the end of the run the
// window's view tree is printed to standard output. "hold KEY SECONDS" holds a remote key; the
// window gains the focus on resume (before OnResume when uncovered again after a pause) and loses it on pause.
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

        public static Window GetDefaultWindow() => Window.Instance;

        public override void Run(string[] args)
        {
            MainLoop.KeyReceived -= OnKey;
            MainLoop.KeyReceived += OnKey;
            MainLoop.AddCommand("hold", Hold);
            base.Run(args);
        }

        private static void OnKey(string keyName) => Window.Instance.DeliverKey(keyName);

        /// <summary>"hold KEY SECONDS": the key is pressed, held while that many seconds of timers run, then released.</summary>
        private static void Hold(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            double seconds = 1;
            if (words.Length > 1) double.TryParse(words[1], global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out seconds);
            Window.Instance.DeliverKey(words[0], Key.StateType.Down);
            MainLoop.Wait((long)(seconds * 1000));
            Window.Instance.DeliverKey(words[0], Key.StateType.Up);
        }

        private bool paused;

        /// <summary>The window has the focus while the program is resumed (start, "resume"), not while paused. A window
        /// uncovered again (a resume after a pause, not raised by the program since) has it from the window manager
        /// before OnResume; a window the program shows (the start, a launch request that raises it) gets it after.</summary>
        internal override void HostResume()
        {
            bool uncovered = paused && !Window.Instance.Raised;
            if (uncovered) Window.Instance.RaiseFocusChanged(true);
            base.HostResume();
            if (!uncovered) Window.Instance.RaiseFocusChanged(true);
        }

        internal override void HostPause()
        {
            Window.Instance.RaiseFocusChanged(false);
            base.HostPause();
            paused = true;
            Window.Instance.Raised = false;
        }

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
