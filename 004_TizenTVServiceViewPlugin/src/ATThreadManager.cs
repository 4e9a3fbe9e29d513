/*
 * Routes work to a thread by comparing the current managed thread ID with the main thread ID,
 * which is read once from the BPI factory when the singleton is built. Work meant for a worker is
 * handed to FSParallelThread when the caller is on the main thread, and is run inline when the
 * caller is on any other thread. Work meant for the main thread is run inline when already on it,
 * unless a separate event is requested, and is otherwise posted through FSEventManager.Send. Both
 * entry points catch and log exceptions from sending or from an inline-run task, so callers never
 * see a failure.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.TV.Service.ViewPlugin
{
    public class ATThreadManager : Singleton<ATThreadManager>
    {
        // 记录主线程的线程ID，用于判断是哪个线程
        private int? mainThreadID;
        private ATThreadManager()//禁止外部创建
        {
            this.mainThreadID = BPIFactory.GetInstance().MainThreadID();
        }
        /// <summary>
        /// obj is passed unchanged to the task. A null task is logged and skipped only on the
        /// inline path; from the main thread it is passed to FSParallelThread as given.
        /// </summary>
        public void SendTaskToWorkerThread(WorkerTask workerTask, Object obj = null)
        {
            try
            {
                VPATLogger.Error("");
                if (CheckMainThread())
                {
                    VPATLogger.Error("main thread, send task to worker thread");
                    FSParallelThread.Task(workerTask, obj, false, 5000);
                }
                else
                {
                    VPATLogger.Error("worker thread, Invoke task directly");
                    if (workerTask != null)
                    {
                        workerTask.Invoke(obj);
                    }
                    else
                    {
                        VPATLogger.Error("workerTask is empty!!!");
                    }
                }
            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// When bNeedStartAnotherEvent is true on the main thread, the callback goes through
        /// FSEventManager.Send, just as from a worker, instead of running inside the current call;
        /// checkDeadlock is passed on in both Send calls.
        /// </summary>
        public void SendTaskToMainThread<T>(FSEventManager.FunctionCallback<T> callback, T obj, bool checkDeadlock = false, FSEventManager.Priority priority = FSEventManager.Priority.Normal, bool bNeedStartAnotherEvent = false)
        {
            try
            {
                VPATLogger.Error("");
                if (CheckMainThread())
                {
                    if (bNeedStartAnotherEvent)
                    {
                        VPATLogger.Error("Start Another FSEventManager to prevent blocking Main thread issue");
                        FSEventManager.Send<T>(callback, obj, checkDeadlock, FSEventManager.Priority.Normal);
                    }
                    else
                    {
                        VPATLogger.Error("main thread, Invoke task directly");
                        if (callback != null)
                        {
                            callback.Invoke(obj);
                        }
                        else
                        {
                            VPATLogger.Error("callback is empty!!!");
                        }
                    }
                }
                else
                {
                    VPATLogger.Error("worker thread, send task to main thread");
                    FSEventManager.Send<T>(callback, obj, checkDeadlock, FSEventManager.Priority.Normal);
                }
            }
            catch (Exception e)
            {
                VPATLogger.Error("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// The result depends only on ManagedThreadId, so it reflects the thread that calls it, not
        /// the thread that will run a queued task.
        /// </summary>
        private bool CheckMainThread()
        { 
            int currentThreadID = global::System.Threading.Thread.CurrentThread.ManagedThreadId;
            VPATLogger.Error("current thread = " + currentThreadID + ", main thread = " + mainThreadID);

            if (currentThreadID == this.mainThreadID)
            {
                return true;
            }

            return false;
        }
    }
}
