/*
 * Tracks whether the screen is landscape or portrait and reacts to a change by hiding the app and
 * raising OnChangeRotationState. Initialize picks one source, a DisplayRotator when supported and
 * otherwise an AutoRotationSensor, and seeds currentRotationState from GetRotationState. The
 * DisplayRotator handler runs a small state machine over angle changes that shares
 * initRotateAngle, RotatingState, RotateAbnormalState and startRotationState between calls, so
 * events must arrive in order. Terminate unsubscribes the handlers and clears the initialized
 * flag, which the handlers check before notifying.
 */
using QuickLaunch.LifeCycle;
using Tizen.Sensor;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.DisplayRotator;

namespace QuickLaunch.System.AutoRotation
{
    internal class AutoRotationController : Singleton<AutoRotationController>
    {
        public delegate void ChangeRotationState(RotationState currentState);

        public event ChangeRotationState OnChangeRotationState;

        private RotationState currentRotationState = RotationState.Invalid;
        private RotationState startRotationState = RotationState.Invalid;
        private AutoRotationSensor sensor;
        private DisplayRotator displayRotator;
        private bool initialized = false;
        /// <summary>
        /// The getter logs the state on every read; the handlers read it right before raising a
        /// rotation.
        /// </summary>
        private bool IsInitialized
        {
            get
            {
                Log.E($"Initialized:{initialized} CurrentState:{currentRotationState}");
                return initialized;
            }

            set
            {
                initialized = value;
            }
        }
        /// <summary>
        /// Set when an in-between angle change is seen and cleared when the display next reports a
        /// definite orientation.
        /// </summary>
        public bool RotatingState { get; private set; } = false;
        /// <summary>
        /// Set when a status at or below TableDisplay is reported; while it is set, angle-only
        /// updates are ignored and the next orientation event decides the state.
        /// </summary>
        public bool RotateAbnormalState { get; set; } = false;

        /// <summary>
        /// Angle of the first angle-only update after an orientation event; zero means it is not
        /// yet captured, and differences are measured against it.
        /// </summary>
        private int initRotateAngle;

        public void Initialize()
        {
            Log.E("Initialize");

            bool displayRotatorSupport = DisplayRotator.IsSupported;
            Log.E($"displayRotatorSupport {displayRotatorSupport}");

            if (displayRotatorSupport)
            {
                displayRotator = new DisplayRotator();
                displayRotator.DataUpdated += DisplayRotator_DataUpdated;
                Log.E($"displayRotator.Orientation: {displayRotator.Status}");
            }
            else
            {
                bool sensorSupport = AutoRotationSensor.IsSupported;
                Log.E($"sensorSupport {sensorSupport}");

                if (sensorSupport)
                {
                    sensor = new AutoRotationSensor();
                    sensor.Start();
                    // Only one source is set up; the sensor path runs only when no display rotator
                    // is supported.
                    sensor.DataUpdated += new global::System.EventHandler<AutoRotationSensorDataUpdatedEventArgs>(Sensor_DataUpdated);
                }
            }
            
            // current window status is invalid when boot completed.
            currentRotationState = GetRotationState();
            // These assignments run for either source and also when neither is supported, in which
            // case GetRotationState has returned Invalid.
            initialized = true;
            RotateAbnormalState = false;
            startRotationState = RotationState.Invalid;
        }

        public void Terminate()
        {
            Log.E("Terminate");
            if (displayRotator != null)
            {
                displayRotator.DataUpdated -= DisplayRotator_DataUpdated;
            }

            if (sensor != null)
            {
                sensor.DataUpdated -= Sensor_DataUpdated;
            }
            // The handlers stay detached after this, while the rotator and sensor objects are left
            // in place.
            initialized = false;
        }

        private void OnRotation()
        {
            // The app is hidden with the rotation exit reason before subscribers receive the new
            // state.
            Singleton<LifeCycleManager>.GetInstance().HideApp(ExitReason.Rotation, true);
            OnChangeRotationState?.Invoke(currentRotationState);
        }

        private void DisplayRotator_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            Log.E($"{e.Angle} / {e.Status}");

            // Any status ordered at or below TableDisplay in the enum starts the abnormal path;
            // only a later orientation event clears the flag.
            if(e.Status <= DisplayRotatorStatus.TableDisplay)
            {
                RotateAbnormalState = true;
            }

            if (e.Orientation == DisplayRotatorOrientation.None)
            {
                if (RotateAbnormalState)
                {
                    return;
                }
                // The baseline angle is captured on the first angle-only event; a reported angle
                // of 0 leaves it uncaptured.
                if (initRotateAngle == 0)
                {
                    initRotateAngle = (int)e.Angle;
                }

                // Example: a baseline of 10 and an angle of 41 give 31, which falls in 29..33 and
                // only marks RotatingState. An angle of 60 gives 50, which falls in 47..53 and
                // decides a new state. Any other difference is ignored.
                int diffvalue = global::System.Math.Abs(initRotateAngle - (int)e.Angle);
                if (diffvalue > 28 && diffvalue < 34)
                {
                    Log.E($"{diffvalue}");
                    RotatingState = true;
                    return;
                }
                else if (diffvalue > 46 && diffvalue < 54)
                {
                    Log.E($"{diffvalue}");
                    // The state before this change is kept so that a later orientation event can
                    // tell whether the screen really moved.
                    startRotationState = currentRotationState;
                    // Angles in (0,90) or (180,270) mean portrait for FaceDownRight and landscape
                    // for FaceDownLeft. Any other status returns with the state unchanged, but
                    // startRotationState has already been updated.
                    if (e.Status == DisplayRotatorStatus.FaceDownRight)
                    {
                        if (((int)e.Angle > 0 && (int)e.Angle < 90) || ((int)e.Angle > 180 && (int)e.Angle < 270))
                        {
                            Log.E("portrait");
                            currentRotationState = RotationState.Portrait;
                        }
                        else
                        {
                            Log.E("landscape");
                            currentRotationState = RotationState.Landscape;
                        }
                    }
                    else if (e.Status == DisplayRotatorStatus.FaceDownLeft)
                    {
                        if (((int)e.Angle > 0 && (int)e.Angle < 90) || ((int)e.Angle > 180 && (int)e.Angle < 270))
                        {
                            Log.E("landscape");
                            currentRotationState = RotationState.Landscape;
                        }
                        else
                        {
                            Log.E("portrait");
                            currentRotationState = RotationState.Portrait;
                        }
                    }
                    else
                    {
                        return;
                    }

                    if (IsInitialized)
                    {
                        OnRotation();
                    }
                }
            }
            else if (e.Orientation != DisplayRotatorOrientation.None)
            {
                // A table display status resolves the state directly from the rotator and notifies
                // without checking IsInitialized, skipping the reset below.
                if (displayRotator.Status == DisplayRotatorStatus.TableDisplay)
                {
                    currentRotationState = GetRotationState();
                    OnRotation();
                    return;
                }
                // A definite orientation ends any in-between rotation and restarts baseline
                // capture.
                initRotateAngle = 0;
                RotatingState = false;
                if (RotateAbnormalState)
                {
                    Log.E($"startRotationState : {startRotationState}");
                    // After an abnormal phase, subscribers are notified only if an angle-based
                    // change set a start state that differs from the current one. The window
                    // orientation then overrides the state derived from the angle.
                    if (startRotationState != RotationState.Invalid && startRotationState != currentRotationState)
                    {
                        if (e.Orientation == DisplayRotatorOrientation.WindowIsLeft || e.Orientation == DisplayRotatorOrientation.WindowIsRight)
                        {
                            currentRotationState = RotationState.Landscape;
                        }
                        else if (e.Orientation == DisplayRotatorOrientation.WindowIsBottom || e.Orientation == DisplayRotatorOrientation.WindowIsTop)
                        {
                            currentRotationState = RotationState.Portrait;
                        }
                        RotateAbnormalState = false;
                        OnRotation();
                        return;
                    }
                    RotateAbnormalState = false;
                }
                startRotationState = RotationState.Invalid;
            }
        }

        private void Sensor_DataUpdated(object sender, AutoRotationSensorDataUpdatedEventArgs e)
        {
            Log.E($"{e.Accuracy.ToString()} {e.Rotation.ToString()} {currentRotationState} {CurrentStateSensorAPI}");
            // Each sensor event re-derives the state from the sensor's current rotation and
            // notifies whenever the controller is initialized, even if the state is unchanged.
            if (IsInitialized)
            {
                currentRotationState = CurrentStateSensorAPI;
                OnRotation();
            }
        }

        /// <summary>
        /// 0 and 180 degrees map to landscape and every other rotation to portrait; without a
        /// sensor, landscape is assumed.
        /// </summary>
        private RotationState CurrentStateSensorAPI
        {
            get
            {
                if (sensor == null)
                {
                    Log.E("sensor null");
                    return RotationState.Landscape;
                }
                var status = sensor.Rotation;
                Log.E($"status {status}");
                if (status == AutoRotationState.Degree_0 || status == AutoRotationState.Degree_180)
                {
                    return RotationState.Landscape;
                }
                else
                {
                    return RotationState.Portrait;
                }
            }
        }

        /// <summary>
        /// Prefers the rotator's orientation and falls back to the cached state when RotatingState
        /// and RotateAbnormalState are both set or when the orientation is none of the four window
        /// values. With only a sensor, 90 and 270 map to portrait and 0 and 180 to landscape;
        /// anything else, or no source at all, gives Invalid.
        /// </summary>
        public RotationState GetRotationState()
        {
            if (displayRotator != null)
            {
                if (!RotatingState || !RotateAbnormalState)
                {
                    Log.E($"displayRotator.Orientation: {displayRotator.Status}");
                    Log.E($"displayRotator.Orientation: {displayRotator.Orientation}");
                    if (displayRotator.Orientation == DisplayRotatorOrientation.WindowIsLeft || displayRotator.Orientation == DisplayRotatorOrientation.WindowIsRight)
                    {
                        return RotationState.Landscape;
                    }
                    else if (displayRotator.Orientation == DisplayRotatorOrientation.WindowIsBottom || displayRotator.Orientation == DisplayRotatorOrientation.WindowIsTop)
                    {
                        return RotationState.Portrait;
                    }
                }
                Log.E($"currentRotationState: {currentRotationState}");
                return currentRotationState;
            }
            else if (sensor != null)
            {
                Log.E($"sensor.Rotation: {sensor.Rotation}");
                if (sensor.Rotation == AutoRotationState.Degree_90 || sensor.Rotation == AutoRotationState.Degree_270)
                {
                    return RotationState.Portrait;
                }
                else if (sensor.Rotation == AutoRotationState.Degree_0 || sensor.Rotation == AutoRotationState.Degree_180)
                {
                    return RotationState.Landscape;
                }
            }
            return RotationState.Invalid;
        }
    }
}
