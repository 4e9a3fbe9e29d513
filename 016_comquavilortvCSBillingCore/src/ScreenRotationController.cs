/*
 * Lazily creates the single IScreenRotation on first access. It chooses the display-rotator
 * version when that API is supported, otherwise the auto-rotation-sensor version, otherwise a
 * do-nothing object.
 */
using System;

namespace com.quavilor.tv.CSBilling.Core
{
    public sealed class ScreenRotationController
    {
        private static IScreenRotation instance = null;

        public static IScreenRotation Instance
        {
            get
            {
                if(instance == null)
                {
                    // The rotator check comes first, so a device that supports both gets
                    // ScreenRotationDisplayRotator.
                    if (IsSeroTV)
                    {   
                        instance = new ScreenRotationDisplayRotator();
                    }
                    else if (IsFrameTV)
                    {
                        instance = new ScreenRotationAutoRotationSensor();
                    }
                    else
                    {
                        BillingLogger.Err("We can't determine TV Type");
                        // Falling back to an object with the same interface lets callers subscribe
                        // to the events without null checks.
                        instance = new ScreenRotationEmptyObj();
                    }
                }

                return instance;
            }
        }

        private static bool IsSeroTV => Tizen.TV.System.DisplayRotator.DisplayRotator.IsSupported;
        private static bool IsFrameTV => Tizen.Sensor.AutoRotationSensor.IsSupported;
    }
}
