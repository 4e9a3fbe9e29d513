// Stand-in for the platform's launch request event argument.
using System;

namespace Tizen.Applications
{
    public class AppControlReceivedEventArgs : EventArgs
    {
        public AppControlReceivedEventArgs(ReceivedAppControl appControl)
        {
            ReceivedAppControl = appControl;
        }

        public ReceivedAppControl ReceivedAppControl { get; }
    }
}
