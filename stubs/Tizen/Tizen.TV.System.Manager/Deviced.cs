// Stand-in for the TV's device daemon (power states), over the stand-in host's DeviceStore: a write
// of "deviced/power_state" (ACTIVE, SUSPEND, ...) raises StateChanged on the main loop.
using System;

namespace Tizen.TV.System.Manager
{
    public enum PowerState
    {
        ACTIVE = 0,
        SCREEN_OFF,
        SUSPEND,
        POWER_OFF,
    }

    public class PowerStateChangedEventArgs : EventArgs
    {
        public PowerState PrevState { get; internal set; }
        public PowerState CurState { get; internal set; }
    }

    public static class Deviced
    {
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

        /// <summary>The ambient mode from the device store ("deviced/ambient_mode": Off, On, NotSupport).</summary>
        public static AmbientMode GetAmbientMode() => Enum.TryParse(DeviceStore.GetString("deviced/ambient_mode"), out AmbientMode mode) ? mode : AmbientMode.Off;

        /// <summary>The ambient mode type from the device store ("deviced/ambient_mode_type").</summary>
        public static AmbientModeType GetAmbientModeType() => Enum.TryParse(DeviceStore.GetString("deviced/ambient_mode_type"), out AmbientModeType type) ? type : AmbientModeType.None;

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
