/*
 * Routes work between the main thread and worker threads. The singleton records the main thread id
 * once, at construction, and compares the current managed thread id against it on each call.
 * SendTaskToWorkerThread hands work to FSParallelThread only when it is called on the main thread.
 * SendTaskToMainThread posts through FSEventManager only when it is called off the main thread, or
 * when asked to start another event. Otherwise each method runs the delegate inline on the calling
 * thread.
 */
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsTab.Widget
{
  public class ATThreadManager : Singleton<ATThreadManager>
  {
    /// <summary>
    /// Nullable. When BPIFactory gives no id, CheckMainThread returns false on every thread, so
    /// worker tasks always run inline and main-thread tasks are always posted.
    /// </summary>
    private int? mainThreadID;

    private ATThreadManager()
    {
      this.mainThreadID = BPIFactory.GetInstance().MainThreadID();
    }

    public void SendTaskToWorkerThread(WorkerTask workerTask, object obj = null)
    {
      // Exceptions from dispatching, or from a task run inline, are logged here and not passed on
      // to the caller.
      try
      {
        ATWidgetLogger.Error("");
        if (this.CheckMainThread())
        {
          ATWidgetLogger.Error("main thread, send task to worker thread");
          FSParallelThread.Task(workerTask.Invoke, obj, false, 5000);
        }
        else
        {
          ATWidgetLogger.Error("worker thread, Invoke task directly");
          if (workerTask != null)
            workerTask(obj);
          else
            ATWidgetLogger.Error("workerTask is empty!!!");
        }
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception e = " + ex.Message);
      }
    }

    public void SendTaskToMainThread<T>(FSEventManager.FunctionCallback<T> callback, T obj, bool checkDeadlock = false, FSEventManager.Priority priority = FSEventManager.Priority.NORMAL, bool bNeedStartAnotherEvent = false)
    {
      try
      {
        ATWidgetLogger.Error("");
        if (this.CheckMainThread())
        {
          // With this flag set, even a caller already on the main thread goes through
          // FSEventManager.Send instead of running the callback inline.
          if (bNeedStartAnotherEvent)
          {
            ATWidgetLogger.Error("Start Another FSEventManager to prevent blocking Main thread issue");
            FSEventManager.Send<T>(callback, obj, checkDeadlock, FSEventManager.Priority.NORMAL, "SendTaskToMainThread", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppsTabWidget/Common/ATWidgetModule/ATThreadManager.cs", 55);
          }
          else
          {
            ATWidgetLogger.Error("main thread, Invoke task directly");
            if (callback != null)
              callback(obj);
            else
              ATWidgetLogger.Error("callback is empty!!!");
          }
        }
        else
        {
          ATWidgetLogger.Error("worker thread, send task to main thread");
          FSEventManager.Send<T>(callback, obj, checkDeadlock, FSEventManager.Priority.NORMAL, "SendTaskToMainThread", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/AppsTabWidget/Common/ATWidgetModule/ATThreadManager.cs", 71);
        }
      }
      catch (Exception ex)
      {
        ATWidgetLogger.Error("Exception e = " + ex.Message);
      }
    }

    private bool CheckMainThread()
    {
      int managedThreadId = Thread.CurrentThread.ManagedThreadId;
      ATWidgetLogger.Error("current thread = " + managedThreadId.ToString() + ", main thread = " + this.mainThreadID);
      // Compares managed thread ids, so it only works if BPIFactory reports the main thread by
      // that same id.
      return this.mainThreadID.HasValue && managedThreadId == this.mainThreadID.Value;
    }
  }
}
