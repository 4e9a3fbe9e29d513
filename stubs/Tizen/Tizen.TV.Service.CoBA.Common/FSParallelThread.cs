// Stand-in for the CoBA service library's worker thread: one thread a process runs the tasks one at a time, in the order they were queued.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSParallelThread
    {
        private static readonly BlockingCollection<Task<object>> queue = StartWorker();
        private static int unfinished;

        private static BlockingCollection<Task<object>> StartWorker()
        {
            var tasks = new BlockingCollection<Task<object>>();
            new Thread(() => { foreach (var task in tasks.GetConsumingEnumerable()) { task.RunSynchronously(); Interlocked.Decrement(ref unfinished); } }) { IsBackground = true }.Start();
            return tasks;
        }

        /// <summary>Tasks queued and not yet ended (the host's "wait" waits for them, as for the thread pool's).</summary>
        internal static int Queued => Volatile.Read(ref unfinished);

        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        public static Task<object> Task(Func<object, object> work, object param = null, bool wait = false, int timeout = -1)
        {
            var task = new Task<object>(() => work(param));
            Interlocked.Increment(ref unfinished);
            queue.Add(task);
            if (wait) task.Wait(timeout);
            return task;
        }

        public static Task<object> Task(WorkerTask work, object param = null, bool wait = false, int timeout = -1)
        {
            return Task(new Func<object, object>(work), param, wait, timeout);
        }
    }
}
