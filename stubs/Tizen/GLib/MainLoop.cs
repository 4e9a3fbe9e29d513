// Stand-in for GLib's main loop (GLibSharp): Run blocks the thread until Quit; a thread waiting in it does not
// keep the program alive.
using System.Threading;

namespace GLib
{
    public class MainLoop
    {
        private readonly ManualResetEventSlim quit = new ManualResetEventSlim();

        public MainLoop(MainContext context)
        {
        }

        public void Run()
        {
            Thread.CurrentThread.IsBackground = true;
            quit.Wait();
        }
    }
}
