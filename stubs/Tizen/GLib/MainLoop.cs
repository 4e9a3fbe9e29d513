// Stand-in for GLib's main loop (GLibSharp): Run blocks the thread until Quit.
using System.Threading;

namespace GLib
{
    public class MainLoop
    {
        private readonly ManualResetEventSlim quit = new ManualResetEventSlim();

        public MainLoop(MainContext context)
        {
        }

        public void Run() => quit.Wait();

        public void Quit() => quit.Set();
    }
}
