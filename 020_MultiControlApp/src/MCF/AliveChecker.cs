/*
 * Watches one device for a reply to an alive check within a fixed timeout. SendAliveMessage
 * discards any previous timer, starts a new one and only then runs the caller's send action, so
 * the countdown also covers the send itself. Okay with the matching device ID stops and disposes
 * the timer. If that reply does not come in time, the Elapsed handler passes the device ID to the
 * expire callback and tears the timer down.
 */
using System;
using System.Timers;
using MultiControlApp.Common;
using MultiControlApp.ExternEvent;

namespace MultiControlApp.MCF
{
    public class AliveChecker
    {
        private Timer aliveCheckTimer = null; 
        private readonly Action<string> Expired;
        private readonly string deviceId;
        private readonly int timeoutMilisec;

        public AliveChecker(string deviceId, int timeoutSec, Action<string> ExpireNotify)
        {
            this.deviceId = deviceId ?? throw new ArgumentNullException();
            this.Expired = ExpireNotify ?? throw new ArgumentNullException();
            // The timeout must be 1 to 60 whole seconds; e.g. 5 becomes 5000 ms.
            if (timeoutSec <= 0 || timeoutSec > 60)
            {
                throw new ArgumentOutOfRangeException();
            }
            timeoutMilisec = timeoutSec * 1000;
        }

        public void Okay(string deviceId)
        {
            if (!this.deviceId.Equals(deviceId))
                throw new InvalidOperationException();

            Logger.Debug( "ACK is mine. " + deviceId);
            aliveCheckTimer.Stop();
            aliveCheckTimer.Dispose();
        }

        private void AliveCheckerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Debug("expired");

            Expired(deviceId);

            aliveCheckTimer.Stop();
            aliveCheckTimer.Dispose();
        }

        public void SendAliveMessage(Action action)
        {
            Logger.Info( "send alive check " + deviceId);
            aliveCheckTimer?.Stop();
            aliveCheckTimer?.Dispose();
            aliveCheckTimer = new Timer(timeoutMilisec);
            aliveCheckTimer.Elapsed += new ElapsedEventHandler(AliveCheckerTimer_Elapsed);
            aliveCheckTimer.Start();

            action?.Invoke();
        }
    }
}
