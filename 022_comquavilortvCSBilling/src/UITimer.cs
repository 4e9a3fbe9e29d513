/*
 * Counts down whole seconds from a limit minus an already elapsed EscapeTime. It raises
 * TimeChangedEvent with the remaining seconds on start and on each one-second NUI tick, and
 * TimeExpiredEvent when the count reaches zero. ResetTimer sets the limit and restarts, while
 * StopTimer releases the NUI timer.
 */
using System;
using Tizen.NUI;

namespace com.quavilor.tv.CSBilling
{
    public class UITimer
    {
        private Tizen.NUI.Timer expireTimer;
        private long expireTime;
        private long escapeTime;
        private long timeLimit;

        public UITimer()
        {
        }

        public event EventHandler TimeExpiredEvent;

        public event EventHandler<long> TimeChangedEvent;

        public long EscapeTime
        {
            get { return escapeTime; }
            set { escapeTime = value; }
        }

        public void StartTimer()
        {
            BillingLogger.Info("");

            this.StopTimer();

            // Remaining seconds are clamped at zero: a limit of 300 with EscapeTime 120 gives 180,
            // while EscapeTime 400 gives 0 and expires at once without creating a timer.
            expireTime = escapeTime < timeLimit ? timeLimit - escapeTime : 0;

            this.TimeChangedEvent?.Invoke(this, expireTime);

            if (expireTime == 0)
            {
                this.TimeExpiredEvent?.Invoke(this, null);
            }
            else
            {
                expireTimer = new Tizen.NUI.Timer(1000);
                expireTimer.Tick += this.UpdateTimer;
                expireTimer.Start();
            }
        }

        public void StopTimer()
        {
            BillingLogger.Info("");

            if (expireTimer == null)
            {
                return;
            }

            expireTimer.Stop();
            expireTimer.Tick -= this.UpdateTimer;
            expireTimer.Dispose();
            expireTimer = null;
        }

        public void ResetTimer(long limit)
        {
            BillingLogger.Info("");
            this.timeLimit = limit;
            this.StopTimer();
            this.StartTimer();
        }

        /// <summary>
        /// Returning false tells the NUI timer to stop ticking, so expiry fires once; the count
        /// starts positive because StartTimer only creates the timer for a non-zero value.
        /// </summary>
        private bool UpdateTimer(object source, EventArgs e)
        {
            expireTime -= 1;
            this.TimeChangedEvent?.Invoke(this, expireTime);

            if (expireTime == 0)
            {
                this.TimeExpiredEvent?.Invoke(this, null);
                return false;
            }

            return true;
        }
    }
}
