/*
 * Turns platform power events into numeric codes for the shared external-event callback: 0 when
 * the device wakes from suspend, 1 when it enters background standby through a normal power-off, 0
 * for other standby types, and 2 when power resumes. The handlers are attached in the constructor
 * and detached in Dispose, so they fire from creation on, while Init only logs.
 */
using System;
using Tizen.TV.System.Manager;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.ExternEvent
{
    internal class PowerStateChangeEventReceiver : ExternEventReceiver
    {
        public PowerStateChangeEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.POWERSTATUS;
            // Wraps the caller's action so each forwarded value is tagged with the power event
            // type.
            CallBack = delegate (int v, string s)
            {
                income(ExternEventType, v, s);
            };

            Deviced.StateChanged += OnPowerStateChanged;
            Deviced.EnteredBackGroundStandby += OnEnteredBackgroundStandby;
            Deviced.PowerResuming += OnPowerResumingEvent;
        }

        public override void Dispose()
        {
            Logger.Start();

            Deviced.StateChanged -= OnPowerStateChanged;
            Deviced.EnteredBackGroundStandby -= OnEnteredBackgroundStandby;
            Deviced.PowerResuming -= OnPowerResumingEvent;
        }

        protected override void Init()
        {
            Logger.Start();
        }

        private void OnPowerStateChanged(object? sender, PowerStateChangedEventArgs e)
        {
            Logger.Error("previous power state : " + e.PrevState.ToString());
            Logger.Error("changed power state : " + e.CurState.ToString());
            Logger.Error("previous ambient mode : " + e.PrevMode.ToString());
            Logger.Error("changed ambient mode : " + e.CurMode.ToString());

            // Only the suspend-to-wakeup transition is forwarded; every other state change is
            // logged and dropped.
            if (e.CurState == PowerState.WAKEUP && e.PrevState == PowerState.SUSPEND)
            {
                int wakeup = 0;
                wakeup = 0;
                CallBack.Invoke(wakeup, string.Empty);
            }
        }

        private void OnEnteredBackgroundStandby(object? sender, PowerOffEventArgs e)
        {
            Logger.Error("poweroff reason :" + e.Reason.ToString());
            Logger.Error("inactive mode :" + e.InActiveMode.ToString());
            Logger.Error("poweroff type :" + e.OffType.ToString());

            int powerState = (int)0;
            // Any off type other than NORMAL still forwards, but with 0, the same code a wakeup
            // sends.
            if (e.OffType == PowerOffType.NORMAL)
            {
                Logger.Error("Power State received as PowerOff");
                powerState = 1;
            }

            CallBack.Invoke(powerState, string.Empty);
        }

        private void OnPowerResumingEvent(object? sender, WakeUpEventArgs e)
        {
            Logger.Error("Power resuming: reason[" + e.Reason.ToString() + "]");
            int powerState = (int)0;
            // Resuming always forwards 2, whatever the wake-up reason.
            powerState = 2;
            CallBack.Invoke(powerState, string.Empty);
        }
    }
}
