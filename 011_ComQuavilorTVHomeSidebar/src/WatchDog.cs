using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Com.Quavilor.TV.Home.Sidebar
{
    /// <summary>
    /// Class to handle Watchdog of Sidebar
    /// </summary>
    internal class WatchDog : Singleton<WatchDog>, ITimer
    {
        [DllImport("libsmart-deadlock.so")]
        static extern int smart_deadlock_register_watchdog_service(int time);

        [DllImport("libsmart-deadlock.so")]
        static extern int smart_deadlock_watchdog_notify();

        private CSTimer watchDogTimer = null;
        private static readonly uint TIMER_WATCHDOG = 10000;

        /// <summary>
        /// Private so callers share the one instance from Singleton&lt;WatchDog&gt;.GetInstance().
        /// </summary>
        private WatchDog()
        {
        }

        /// <summary>
        /// watchDog Destructor
        /// </summary>
        ~WatchDog()
        {
            // The timer may never have been created, hence the null check.
            watchDogTimer?.Stop();
            watchDogTimer = null;
        }
        // ITimer interface implement
        /// <summary>
        /// OnTimer method
        /// </summary>
        /// <returns>Returns true</returns>
        public bool OnTimer()
        {
            // Same notify path the first screen uses when its first view update arrives.
            WatchDogNotify();
            return true;
        }

        /// <summary>
        /// WatchDogNotify method
        /// </summary>
        internal void WatchDogNotify()
        {
            // DO NOT modify it's path and line number
            FSLogger.ErrorC("");

            // Non-zero means failure; it is only logged, not retried or thrown.
            int ret = smart_deadlock_watchdog_notify();
            if (ret != 0)
            {
                // DO NOT modify it's path and line number
                FSLogger.ErrorC("watchdog notify returns error: %d1", ret);
            }
        }
    }
}
