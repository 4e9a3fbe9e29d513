// Stand-in for the TV's device daemon (power states), over the stand-in host's DeviceStore: a write
// of "deviced/power_state" (ACTIVE, SUSPEND, ...) raises StateChanged on the main loop;
// "deviced/power_off" raises EnteredBackGroundStandby and "deviced/power_resuming" PowerResuming.
using System;

namespace Tizen.TV.System.Manager
{
    public enum PowerState
    {
        ACTIVE = 0,
        SCREEN_OFF,
        SUSPEND,
        POWER_OFF,
        WAKEUP,
        AlwaysOnState,
        Unknown,
        Normal = ACTIVE,
        Low = SCREEN_OFF,
        Suspend = SUSPEND,
    }

    public enum PowerWakeupReason
    {
        RTC,
        KEY,
        IR_JACK,
        CEC,
        HDMI_CEC,
        KEEP,
        EWS,
        ALARM_1,
        ALARM_2,
        EXTERNAL,
        POWERBUTTON,
        By_Indicator_Btn,
        MAX,
    }

    public enum PowerOffType
    {
        NORMAL,
        INSTANT,
    }

    public class PowerOffEventArgs : EventArgs
    {
        public string Reason { get; internal set; } = "";
        public int InActiveMode { get; internal set; }
        public PowerOffType OffType { get; internal set; }
    }

    public class WakeUpEventArgs : EventArgs
    {
        public string Reason { get; internal set; } = "";
    }

    public class PowerStateChangedEventArgs : EventArgs
    {
        public PowerState PrevState { get; internal set; }
        public PowerState CurState { get; internal set; }
        public AmbientMode PrevMode { get; internal set; }
        public AmbientMode CurMode { get; internal set; }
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

        /// <summary>Raised when "deviced/power_off" is written (a PowerOffType name).</summary>
        public static event EventHandler<PowerOffEventArgs> EnteredBackGroundStandby
        {
            add { Subscribe("deviced/power_off", value, key => new PowerOffEventArgs { OffType = Enum.TryParse(DeviceStore.GetString(key), out PowerOffType t) ? t : PowerOffType.NORMAL }); }
            remove { Unsubscribe("deviced/power_off", value); }
        }

        /// <summary>Raised when "deviced/power_resuming" is written (the wake-up reason).</summary>
        public static event EventHandler<WakeUpEventArgs> PowerResuming
        {
            add { Subscribe("deviced/power_resuming", value, key => new WakeUpEventArgs { Reason = DeviceStore.GetString(key) }); }
            remove { Unsubscribe("deviced/power_resuming", value); }
        }

        private static readonly global::System.Collections.Generic.Dictionary<Delegate, Action<string>> watchers = new global::System.Collections.Generic.Dictionary<Delegate, Action<string>>();

        private static void Subscribe<T>(string key, EventHandler<T> handler, Func<string, T> args)
        {
            if (handler == null) return;
            Action<string> watcher = k => handler(null, args(k));
            watchers[handler] = watcher;
            DeviceStore.Watch(key, watcher);
        }

        private static void Unsubscribe(string key, Delegate handler)
        {
            if (handler != null && watchers.TryGetValue(handler, out var watcher)) DeviceStore.Unwatch(key, watcher);
        }
        /// <summary>The ambient mode from the device store ("deviced/ambient_mode": Off, On, NotSupport).</summary>
        public static AmbientMode GetAmbientMode() => Enum.TryParse(DeviceStore.GetString("deviced/ambient_mode"), out AmbientMode mode) ? mode : AmbientMode.Off;

        /// <summary>The ambient mode type from the device store ("deviced/ambient_mode_type").</summary>
        public static AmbientModeType GetAmbientModeType() => Enum.TryParse(DeviceStore.GetString("deviced/ambient_mode_type"), out AmbientModeType type) ? type : AmbientModeType.None;

        /// <summary>The wake-up reason from the device store ("deviced/wakeup_reason": a PowerWakeupReason name); else RTC.</summary>
        public static PowerWakeupReason DevicePowerGetWakeupReason() => Enum.TryParse(DeviceStore.GetString("deviced/wakeup_reason"), out PowerWakeupReason reason) ? reason : PowerWakeupReason.RTC;

        /// <summary>The power state now ("deviced/power_state"; ACTIVE when unset).</summary>
        public static PowerState DevicePowerGetState() => Read();

        private static PowerState Read() => Enum.TryParse(DeviceStore.GetString(Key), out PowerState state) ? state : PowerState.ACTIVE;

        private static void OnStore(string key)
        {
            PowerState previous = current;
            current = Read();
            stateChanged?.Invoke(null, new PowerStateChangedEventArgs { PrevState = previous, CurState = current });
        }
    }
}
