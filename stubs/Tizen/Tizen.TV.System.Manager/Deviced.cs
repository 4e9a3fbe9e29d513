// Stand-in for the TV's power manager: a write of the device store's "power/state" (a PowerState
// name) raises StateChanged from the state before; "power/off" (a PowerOffType name) raises
// EnteredBackGroundStandby; "power/resuming" raises PowerResuming.
// Stand-in for the TV's device daemon (power states), over the stand-in host's DeviceStore: a write
// of "deviced/power_state" (ACTIVE, SUSPEND, ...) raises StateChanged on the main loop.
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
        ACTIVE = 0,
        SCREEN_OFF,
        SUSPEND,
        POWER_OFF,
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
        public PowerState PrevState { get; internal set; }
        public PowerState CurState { get; internal set; }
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
        private const string Key = "deviced/power_state";
        private static EventHandler<PowerStateChangedEventArgs> stateChanged;
        private static PowerState current;

        public static event EventHandler<PowerStateChangedEventArgs> StateChanged
        {
            add
            {
                if (stateChanged == null)
                {
                    current = Read();
                    DeviceStore.Watch(Key, OnStore);
                }
                stateChanged += value;
            }
            remove
            {
                stateChanged -= value;
                if (stateChanged == null) DeviceStore.Unwatch(Key, OnStore);
            }
        }

        public static string DevicePowerGetWakeupReason() => DeviceStore.GetString("deviced/wakeup_reason");

        private static PowerState Read() => Enum.TryParse(DeviceStore.GetString(Key), out PowerState state) ? state : PowerState.ACTIVE;

        private static void OnStore(string key)
        {
            PowerState previous = current;
            current = Read();
            stateChanged?.Invoke(null, new PowerStateChangedEventArgs { PrevState = previous, CurState = current });
        }
    }
}
