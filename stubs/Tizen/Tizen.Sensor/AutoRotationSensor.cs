// Stand-in for the platform's auto-rotation sensor: supported when the device store says
// "systeminfo/auto_rotation_sensor=true"; the rotation is "sensor/rotation" (Degree_0 ...).
using System;

namespace Tizen.Sensor
{
    public enum AutoRotationState
    {
        Degree_0 = 1,
        Degree_90,
        Degree_180,
        Degree_270,
    }

    public enum SensorDataAccuracy
    {
        Undefined = -1,
        Bad,
        Normal,
        Good,
        VeryGood,
    }

    public class AutoRotationSensorDataUpdatedEventArgs : EventArgs
    {
        public AutoRotationState Rotation { get; set; }
        public SensorDataAccuracy Accuracy { get; set; }
    }

    public class AutoRotationSensor
    {
        public static bool IsSupported => DeviceStore.GetBool("systeminfo/auto_rotation_sensor");

        public event EventHandler<AutoRotationSensorDataUpdatedEventArgs> DataUpdated;

        public AutoRotationState Rotation => Enum.TryParse(DeviceStore.GetString("sensor/rotation"), out AutoRotationState state) ? state : AutoRotationState.Degree_0;

        public bool IsSensing { get; private set; }

        public void Start() => IsSensing = true;

        public void Stop() => IsSensing = false;
    }
}
