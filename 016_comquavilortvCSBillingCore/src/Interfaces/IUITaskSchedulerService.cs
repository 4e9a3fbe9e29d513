using System.Threading;
using System.Threading.Tasks;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// The UI thread and its task scheduler, for work that must run on the UI thread.
    /// </summary>
    public interface IUITaskSchedulerService
    {
        TaskScheduler GetUITaskScheduler();

        Thread GetUIThread();

        bool IsOnUIThread();
    }
}
