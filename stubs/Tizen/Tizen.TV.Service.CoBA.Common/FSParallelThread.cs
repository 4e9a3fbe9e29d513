// Stand-in for the CoBA service library's worker pool: the work runs on a worker thread, after the
// given delay on the main loop's clock.
using System;
using System.Threading.Tasks;
using Tizen.Applications;
// Stand-in for the CoBA service library's worker threads: a task runs the work on the thread pool.
using System;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSParallelThread
    {
        public static void Task(Func<object, object> work, object obj, bool wait = false, int delay = 0)
        {
            if (delay <= 0)
            {
                global::System.Threading.Tasks.Task.Run(() => work(obj));
                return;
            }
            MainLoop.AddTimer(delay, () => global::System.Threading.Tasks.Task.Run(() => work(obj)));
        public static Task<object> Task(Func<object, object> work, object param, bool wait = false, int timeout = -1)
        {
            var task = global::System.Threading.Tasks.Task.Run(() => work(param));
            if (wait) task.Wait(timeout);
            return task;
        }
    }
}
