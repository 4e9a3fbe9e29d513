/*
 * Wraps the display rotator sensor: it reports orientation changes as ORIENTATION events and
 * answers orientation queries for EventProxy. Support is checked once in Init. When the sensor is
 * unsupported nothing is subscribed, and every query returns a fixed landscape or zero-degree
 * default.
 */
using System;


namespace MultiControlApp.ExternEvent
{
    internal class OrientaionEventReceiver : ExternEventReceiver
    {
        private Tizen.TV.System.DisplayRotator.DisplayRotator sensor;
        /// <summary>
        /// Set by Init from DisplayRotator.IsSupported; the false initializer runs before the base
        /// constructor, so Init's value is the one the constructor body sees.
        /// </summary>
        private bool isSupportRotate = false;

        public OrientaionEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.ORIENTATION;
            CallBack = (v, s) => { income(ExternEventType, v, s); };

            // Check supported
            if (!isSupportRotate)
            {
                Common.Logger.Error("rotation sensor is not supported!!!");
            }
            else
            {
                // Sensor definition and event setting
                sensor = new Tizen.TV.System.DisplayRotator.DisplayRotator();
                sensor.DataUpdated += Sensor_DataUpdated;
            }
        }
        public override void Dispose()
        {
            Common.Logger.Info("");
            // Check supported
            if (!isSupportRotate)
            {
                Common.Logger.Error("rotation sensor is not supported!!!");
            }
            else
                sensor.DataUpdated -= Sensor_DataUpdated;
        }

        protected override void Init()
        {
            isSupportRotate = Tizen.TV.System.DisplayRotator.DisplayRotator.IsSupported;
            Common.Logger.Info("rotator sensor" + isSupportRotate.ToString());
            return;
        }

        private void Sensor_DataUpdated(object sender, Tizen.TV.System.DisplayRotator.DisplayRotatorDataUpdatedEventArgs e)
        {
            if (e == null)
                return;
            Common.Logger.Info("Status: " + e.Status.ToString() + " Orientation: " + e.Orientation.ToString() + " Angle: " + e.Angle.ToString());
            // Portrait and inverted portrait report 0, landscape and inverted landscape report 1;
            // any other orientation value sends no event.
            switch (e.Orientation)
            {
                case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.Portrait:
                case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.PortraitInverted:
                    CallBack(0, string.Empty);
                    break;
                case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.Landscape:
                case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.LandscapeInverted:
                    CallBack(1, string.Empty);
                    break;
            }
        }
        public OrientationState GetCurrentOrientaion()
        {
            if (!isSupportRotate)
            {
                Common.Logger.Error("Auto rotation sensor is not supported!!!");
                // Without a sensor the state defaults to landscape, which is also the fallback for
                // orientation values not matched below.
                return OrientationState.Landscape;
            }
            else
            {
                Common.Logger.Info(sensor.Orientation.ToString());
                switch (sensor.Orientation)
                {
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.Portrait:
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.PortraitInverted:
                        return OrientationState.Landscape;
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.Landscape:
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.LandscapeInverted:
                        return OrientationState.Portrait;
                }
                return OrientationState.Landscape;
            }
        }

        public OrientationDegree GetCurrentOrientaionDegree()
        {
            if (!isSupportRotate)
            {
                Common.Logger.Error("Auto rotation sensor is not supported!!!");
                return OrientationDegree.Degree_0;
            }
            else
            {
                Common.Logger.Info(sensor.Orientation.ToString());
                // Example: a Landscape reading returns Degree_90, which
                // EventProxy.GetOrientationClockwiseDegree turns into 270.
                switch (sensor.Orientation)
                {
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.Portrait:
                        return OrientationDegree.Degree_0;
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.PortraitInverted:
                        return OrientationDegree.Degree_180;
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.LandscapeInverted:
                        return OrientationDegree.Degree_270;
                    case Tizen.TV.System.DisplayRotator.DisplayRotatorOrientation.Landscape:
                        return OrientationDegree.Degree_90;
                }
                // Reached only for orientation values outside the four handled cases.
                return OrientationDegree.Degree_0;
            }
        }
    }
}
