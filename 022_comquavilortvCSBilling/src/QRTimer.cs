/*
 * Raises TimeChangedEvent about once a second, using a NUI timer that is created on the first
 * StartTimer and reused after StopTimer. DestroyTimer unhooks and disposes the timer, and a later
 * StartTimer builds a new one.
 */
using System;
using Tizen.NUI;

namespace com.quavilor.tv.CSBilling
{
    public class QRTimer
    {
        private Timer expireTimer;

        public event EventHandler TimeChangedEvent;

        public QRTimer()
        {
        }

        public void StartTimer()
        {
            BillingLogger.Info("");
            if (expireTimer == null)
            {
                expireTimer = new Timer(1000);
                expireTimer.Tick += UpdateTimer;
            }
            expireTimer.Start();
        }

        public void StopTimer()
        {
            BillingLogger.Info("");
            if (null != expireTimer)
            {
                expireTimer.Stop();
            }
        }

        public void DestroyTimer()
        {
            BillingLogger.Info("");
            if (null != expireTimer)
            {
                expireTimer.Stop();

                expireTimer.Tick -= UpdateTimer;
                expireTimer.Dispose();
                expireTimer = null;
            }
        }

        private bool UpdateTimer(object source, EventArgs e)
        {
            // Subscribers receive null event args; only the tick itself is signalled.
            TimeChangedEvent?.Invoke(this, null);
            // Returning true keeps the NUI timer ticking until StopTimer or DestroyTimer.
            return true;
        }
    }
}
