// Stand-in for the platform's synchronization context: work posted to it runs on the main loop.
using System.Threading;

namespace Tizen.Applications
{
    public class TizenSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (MainLoop.IsLoopThread) d(state); else MainLoop.Post(() => d(state));
        }
    }
}
