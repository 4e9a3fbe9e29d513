// Stand-in for the device manager: ambient mode from the device store ("deviced/ambient_mode", "deviced/ambient_mode_type").
using System;

namespace Tizen.TV.System.Manager
{
    public static class Deviced
    {
        public static event EventHandler<PowerStateChangedEventArgs> StateChanged;

        public static AmbientMode GetAmbientMode() => (AmbientMode)Tizen.DeviceStore.GetInt("deviced/ambient_mode");

        public static AmbientModeType GetAmbientModeType() => (AmbientModeType)Tizen.DeviceStore.GetInt("deviced/ambient_mode_type");
    }
}
