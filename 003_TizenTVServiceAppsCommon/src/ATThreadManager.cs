/*
 * Runs a delegate on either the main thread or a worker thread. The main thread's managed ID is
 * fetched once from BPIFactory when the singleton is built. CheckMainThread compares the calling
 * thread's ID with it to choose one of two paths: run the delegate inline, or hand it to
 * FSParallelThread (worker) or FSEventManager.Send (main). Exceptions thrown inside either send
 * method are logged and swallowed, not passed back to the caller.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Threading;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.AppsCommon
{
    /*对于App线程处理的封装，可按需拓展*/
    public class ATThreadManager : Singleton<ATThreadManager>
    {
        /// <summary>
        /// Nullable. If it holds no value, the lifted comparison in CheckMainThread is false on
        /// every thread, so every call takes the non-main path.
        /// </summary>
        private int? mainThreadID;

        /// <summary>
        /// The ID is read once, when the singleton is first created. Later calls compare against
        /// that snapshot.
        /// </summary>
        private ATThreadManager()
        {
            mainThreadID = BPIFactory.GetInstance().MainThreadID();
        }

        /// <summary>
        /// From the main thread the task is queued through FSParallelThread. From any other thread
        /// it runs synchronously on the caller, which blocks until it returns. A null task is only
        /// logged on the inline path; on the queued path it is handed to FSParallelThread as is.
        /// </summary>
        public void SendTaskToWorkerThread(WorkerTask workerTask, Object obj = null)
        {
            try
            {
                AppsCommonLogger.Error("", AppsCommonDefine.LogParam);
                if (CheckMainThread())
                {
                    AppsCommonLogger.Error("main thread, send task to worker thread", AppsCommonDefine.LogParam);
                    FSParallelThread.Task(workerTask, obj);
                }
                else
                {
                    AppsCommonLogger.Error("worker thread, Invoke task directly", AppsCommonDefine.LogParam);
                    if (workerTask != null)
                    {
                        workerTask.Invoke(obj);
                    }
                    if (workerTask == null)
                    {
                        AppsCommonLogger.Error("workerTask is empty!!!", AppsCommonDefine.LogParam);
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message, AppsCommonDefine.LogParam);
            }
        }

        /// <summary>
        /// On the main thread the callback runs inline unless bNeedStartAnotherEvent is true. In
        /// that case it goes through FSEventManager.Send, the same path a worker-thread call takes.
        /// checkDeadlock is only forwarded to Send.
        /// </summary>
        public void SendTaskToMainThread<T>(FSEventManager.FunctionCallback<T> callback, T obj, bool checkDeadlock = false, FSEventManager.Priority priority = FSEventManager.Priority.Normal, bool bNeedStartAnotherEvent = false)
        {
            try
            {
                AppsCommonLogger.Error("", AppsCommonDefine.LogParam);
                if (CheckMainThread())
                {
                    if (bNeedStartAnotherEvent == true)
                    {
                        AppsCommonLogger.Error("Start Another FSEventManager to prevent blocking Main thread issue", AppsCommonDefine.LogParam);
                        FSEventManager.Send(callback, obj, checkDeadlock);
                    }
                    else
                    {
                        AppsCommonLogger.Error("main thread, Invoke task directly", AppsCommonDefine.LogParam);

                        if (callback != null)
                        { 
                            callback.Invoke(obj);
                        }
                        if (callback == null)
                        {
                            AppsCommonLogger.Error("callback is empty!!!", AppsCommonDefine.LogParam);
                        }
                    }
                }
                else
                {
                    AppsCommonLogger.Error("worker thread, send task to main thread", AppsCommonDefine.LogParam);
                    FSEventManager.Send(callback, obj, checkDeadlock);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message, AppsCommonDefine.LogParam);
            }
        }

        /// <summary>
        /// Uses ManagedThreadId, so the stored main-thread ID must be in the same numbering for the
        /// comparison to hold.
        /// </summary>
        private bool CheckMainThread()
        {
            int currentID = Thread.CurrentThread.ManagedThreadId;
            AppsCommonLogger.Error("current thread = " + currentID + ", main thread = " + mainThreadID, AppsCommonDefine.LogParam);

            if(currentID == mainThreadID)
            {
                return true;
            }

            return false;
        }
    }
}
