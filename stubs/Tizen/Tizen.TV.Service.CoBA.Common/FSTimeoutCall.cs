// Stand-in for the CoBA service library's call with a time limit: the work runs on a worker thread and
// the caller waits for it at most the given milliseconds.
using System;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSTimeoutCall
    {
        /// <summary>True when the work finished within the time limit.</summary>
        public static bool Run<T>(Action<T> work, T param, int timeoutMs)
        {
            Task task = Task.Run(() => work(param));
            try
            {
                return task.Wait(timeoutMs);
            }
            catch (AggregateException e)
            {
                FSLogger.Error(e.InnerException ?? e);
                return true;
            }
        }
    }
}
