using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Singleton holding the UI thread and its task scheduler, both captured once in the static
    /// constructor.
    /// </summary>
    public class UITaskSchedulerService : IUITaskSchedulerService
    {
        private static readonly UITaskSchedulerService instance = new UITaskSchedulerService();
        public static UITaskSchedulerService Instance { get { return instance; } }

        private static readonly TaskScheduler TaskSchedulerUI;
        /// <summary>
        /// Holds whichever thread first touches this class, so that first access has to happen on
        /// the UI thread. Otherwise this field and IsOnUIThread refer to the wrong thread.
        /// </summary>
        private static readonly Thread GuiThread;
        static UITaskSchedulerService()
        {
            // Because the TaskScheduler.FromCurrentSynchronizationContext() method
            // returns the current TaskScheduler for UI thread, so it should be used
            // in the UI thread to get the TaskScheduler of UI thread.
            //
            // But this class itself and its static fields are initialized in Main task,
            // so when this class is first accessed in Main task, fromCurrentSynchronizationcontext()
            // does not return the TaskScheduler of UI thread, it returns current
            // TaskScheduler object which is initialized in Main thread.
            //
            // To create TaskScheduler of UI thread first, it requests tizen application
            // to generate SynchronizationContext.Current variable as UI thread. And then
            // static fields of this class are initialized after that.
            if ( System.Threading.SynchronizationContext.Current == null )
            {
                TizenSynchronizationContext.Initialize();
            }

            // To use SendAsync method in UIApplication which is one of the billing app,
            // SendAsync method checks whether current position is UI thread or not
            // by compairing the SynchronizationContext.Current variable.
            // But SendAsync method is used in device daemon thread via billing session,
            // so it make sure that current position is not UI thread. To block
            // displaying the system popup in device daemon thread, IsOnUIThread()
            // method is added to the IUIApplicationStatusChecker interface.
            // This method return true if current thread is UI thread.
            GuiThread = System.Threading.Thread.CurrentThread;
            try
            {
                // If this throws, the field stays null and GetUITaskScheduler returns null.
                TaskSchedulerUI = TaskScheduler.FromCurrentSynchronizationContext();
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("TaskScheduler.fromCurrentSynchronizationcontext = " + e.Message);
            }
        }

        public TaskScheduler GetUITaskScheduler()
        {
            return UITaskSchedulerService.TaskSchedulerUI;
        }

        public Thread GetUIThread()
        {
            return UITaskSchedulerService.GuiThread;
        }

        public bool IsOnUIThread()
        {
            // Compares only against the captured thread, not against
            // SynchronizationContext.Current.
            return UITaskSchedulerService.GuiThread == Thread.CurrentThread;
        }
    }
}
