// Stand-in for the application framework's ApplicationTerminatedEventArgs: which application ended.
using System;

namespace Tizen.Applications
{
    public class ApplicationTerminatedEventArgs : EventArgs
    {
        public ApplicationTerminatedEventArgs(ApplicationRunningContext context)
        {
            ApplicationRunningContext = context;
        }

        public ApplicationRunningContext ApplicationRunningContext { get; }
    }
}
