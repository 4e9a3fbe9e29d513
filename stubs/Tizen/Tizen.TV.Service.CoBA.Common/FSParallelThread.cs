// Stand-in for the CoBA service library's worker threads: a task runs the work on the thread pool.
using System;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSParallelThread
    {
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        public static Task<object> Task(Func<object, object> work, object param = null, bool wait = false, int timeout = -1)
        {
            var task = global::System.Threading.Tasks.Task.Run(() => work(param));
            if (wait) task.Wait(timeout);
            return task;
        }

        public static Task<object> Task(WorkerTask work, object param = null, bool wait = false, int timeout = -1)
        {
            return Task(new Func<object, object>(work), param, wait, timeout);
        }
    }
}
