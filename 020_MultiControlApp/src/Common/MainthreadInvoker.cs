/*
 * Captures the main thread's SynchronizationContext so work from other threads can be posted back
 * to it. The first Instance access must happen on managed thread 1, or the process exits. Create
 * only logs, so calling it early through Instance is what pins the context.
 */
using System;
using System.Threading;

namespace MultiControlApp.Common
{
    public class MainthreadInvoker
    {
        private static SynchronizationContext synchronizationContext;
        private static MainthreadInvoker _instance;
        public static MainthreadInvoker Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MainthreadInvoker();
                }
                return _instance;
            }
        }
        private MainthreadInvoker()
        {
            int tid = Environment.CurrentManagedThreadId;
            Logger.Info($"tid({tid})");
            if (tid != 1)
            {
                Logger.Error("not main thread");
                Environment.Exit(1);
            }
            synchronizationContext = SynchronizationContext.Current;
        }
        public void Create()
        {
            Logger.Info("ready");
        }
        public void Invoke(Action action)
        {
            Logger.Debug("main");
            // Post queues the action asynchronously and returns at once; the action runs later on
            // the captured context.
            synchronizationContext.Post((object o) => action(), null);
        }
        public static bool IsMainThread()
        {
            int tid = Environment.CurrentManagedThreadId;
            if (tid == 1)
                return true;
            return false;
        }
    }
}
