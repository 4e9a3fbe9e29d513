// Stand-in for the platform's auto-rotation sensor: supported when the device store says
// "systeminfo/auto_rotation_sensor=true"; the rotation is "sensor/rotation" (Degree_0 ...), and a
// write of it raises DataUpdated on the main loop while the sensor is started.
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

        private const string RotationKey = "sensor/rotation";

        public event EventHandler<AutoRotationSensorDataUpdatedEventArgs> DataUpdated;

        public AutoRotationState Rotation => Enum.TryParse(DeviceStore.GetString(RotationKey), out AutoRotationState state) ? state : AutoRotationState.Degree_0;

        public bool IsSensing { get; private set; }

        public void Start()
        {
            if (IsSensing) return;
            IsSensing = true;
            DeviceStore.Watch(RotationKey, OnStore);
        }

        private void OnStore(string key)
        {
            DataUpdated?.Invoke(this, new AutoRotationSensorDataUpdatedEventArgs { Rotation = Rotation, Accuracy = SensorDataAccuracy.Good });
        }
    }
}
