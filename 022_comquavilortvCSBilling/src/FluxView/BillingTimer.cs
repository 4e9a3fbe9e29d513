/*
 * Wraps at most one NUI Timer. Start always discards any running timer and its handler before
 * creating a new one, Stop is a no-op when nothing runs, and Reset restarts the countdown.
 */
using log = com.quavilor.tv.CSBilling.Core.BillingLogger;
using Tizen.NUI;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingTimer
    {
        private Timer timer;
        /// <summary>
        /// The same handler must later be passed to Stop or Reset. Delegates compare by target and
        /// method, so the method group used here is unhooked correctly.
        /// </summary>
        public void Start(uint milliSec, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> AutoHidePopupTimer)
        {
            log.Info();
            // Stop the previous timer
            Stop(AutoHidePopupTimer);
            timer = new Timer(milliSec);
            timer.Tick += AutoHidePopupTimer;
            timer.Start();
        }

        public void Stop(EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> AutoHidePopupTimer)
        {
            log.Info();
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= AutoHidePopupTimer;
                // The timer is disposed and dropped, so each Start creates a fresh one rather than
                // reusing it.
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Equivalent to Start alone, since Start already stops first. For example, Reset(30000u,
        /// h) gives a full 30 seconds from now.
        /// </summary>
        public void Reset(uint milliSec, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> AutoHidePopupTimer)
        {
            log.Info();
            Stop(AutoHidePopupTimer);
            Start(milliSec, AutoHidePopupTimer);
        }
    }
}
