using System;

namespace Tizen.TV.System.Manager
{
//> Stand-in for the device manager's ambient modes.
    public enum AmbientMode
    {
        Off,
        On,
        NotSupport,
    }

//> Stand-in for the device manager's ambient mode types.
    public enum AmbientModeType
    {
        None,
        Ambient,
        ArtStoreDrm,
    }

//> Stand-in for the device manager's power state change.
    public class PowerStateChangedEventArgs : EventArgs
    {
        public string State { get; set; }
    }

//> Stand-in for the device manager: ambient mode from the device store ("deviced/ambient_mode", "deviced/ambient_mode_type").
    public static class Deviced
    {
        public static event EventHandler<PowerStateChangedEventArgs> StateChanged;

        public static AmbientMode GetAmbientMode() => (AmbientMode)Tizen.DeviceStore.GetInt("deviced/ambient_mode");

        public static AmbientModeType GetAmbientModeType() => (AmbientModeType)Tizen.DeviceStore.GetInt("deviced/ambient_mode_type");
    }
}
