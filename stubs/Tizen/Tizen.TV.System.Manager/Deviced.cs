// Stand-in for the TV's power manager: a write of the device store's "power/state" (a PowerState
// name) raises StateChanged from the state before; "power/off" (a PowerOffType name) raises
// EnteredBackGroundStandby; "power/resuming" raises PowerResuming.
using System;

namespace Tizen.TV.System.Manager
{
    public enum PowerState
    {
        NORMAL,
        SUSPEND,
        WAKEUP,
        POWEROFF,
    }

    public enum PowerOffType
    {
        NORMAL,
        INSTANT,
    }

    public class PowerStateChangedEventArgs : EventArgs
    {
        public PowerState PrevState { get; set; }
        public PowerState CurState { get; set; }
        public int PrevMode { get; set; }
        public int CurMode { get; set; }
    }

    public class PowerOffEventArgs : EventArgs
    {
        public string Reason { get; set; } = "";
        public int InActiveMode { get; set; }
        public PowerOffType OffType { get; set; }
    }

    public class WakeUpEventArgs : EventArgs
    {
        public string Reason { get; set; } = "";
    }

    public static class Deviced
    {
        private static PowerState state = PowerState.NORMAL;

        static Deviced()
        {
            DeviceStore.Watch("power/state", key =>
            {
                var previous = state;
                state = Enum.TryParse(DeviceStore.GetString(key), out PowerState s) ? s : PowerState.NORMAL;
                StateChanged?.Invoke(null, new PowerStateChangedEventArgs { PrevState = previous, CurState = state });
            });
            DeviceStore.Watch("power/off", key =>
                EnteredBackGroundStandby?.Invoke(null, new PowerOffEventArgs { OffType = Enum.TryParse(DeviceStore.GetString(key), out PowerOffType t) ? t : PowerOffType.NORMAL }));
            DeviceStore.Watch("power/resuming", key => PowerResuming?.Invoke(null, new WakeUpEventArgs { Reason = DeviceStore.GetString(key) }));
        }

        public static event EventHandler<PowerStateChangedEventArgs> StateChanged;
        public static event EventHandler<PowerOffEventArgs> EnteredBackGroundStandby;
        public static event EventHandler<WakeUpEventArgs> PowerResuming;
    }
}
