/*
 * Listens to Deviced power-state changes between Initilaize and Terminate, and hides the app with
 * the PowerOff reason when the device moves from active to suspend.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using QuickLaunch.LifeCycle;

namespace QuickLaunch.Common.System.Power
{
    internal class PowerManager : Singleton<PowerManager>
    {
        public PowerManager()
        {
        }

        public void Initilaize()
        {
            Deviced.StateChanged += OnPowerStateChanged;
        }

        public void Terminate()
        {
            Deviced.StateChanged -= OnPowerStateChanged;
        }

        private void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            Log.E($"OnPowerStateChanged state[{e.PrevState}|{e.CurState}] reason[{Deviced.DevicePowerGetWakeupReason()}]");

            // Every other transition is only logged.
            if (e.PrevState == PowerState.ACTIVE && e.CurState == PowerState.SUSPEND)
            {
                Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.PowerOff, true);
            }
        }
    }
}
