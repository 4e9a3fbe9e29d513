/*
 * Gives other modules read and write access to multi-control, screen-mirroring and orientation
 * state. It casts the receivers that EventNotifier passes in to their concrete types and calls
 * their query methods.
 */
using MultiControlApp.MultiControl;

namespace MultiControlApp.ExternEvent
{
    internal class EventProxy
    {
        private readonly ExternEventReceiver multiWindow;
        private readonly ExternEventReceiver multiControlStatus;
        private readonly ExternEventReceiver orientation;
        private readonly ExternEventReceiver screenMirroringStatus;

        public EventProxy(ExternEventReceiver multiWindow, ExternEventReceiver multiControlStatus,
            ExternEventReceiver orientation, ExternEventReceiver screenMirroringStatus)
        {
            this.multiWindow = multiWindow;
            this.multiControlStatus = multiControlStatus;
            this.orientation = orientation;
            this.screenMirroringStatus = screenMirroringStatus;
        }

        public bool IsMultiControlEnable()
        {
            // If the receiver is null or not an MCStatusChangeEventReceiver, the null-conditional
            // yields null and the cast to bool throws InvalidOperationException; the same holds
            // for the other casting getters here.
            return (bool)(multiControlStatus as MCStatusChangeEventReceiver)?.IsEnabled();
        }

        public bool IsScreenMirrorRunning()
        {
            return (bool)(screenMirroringStatus as ScreenMirroringEventReceiver)?.IsMirroring();
        }

        public void SetMultiControlEnable(bool enable)
        {
            (multiControlStatus as MCStatusChangeEventReceiver)?.SetEnable(enable);
        }

        public OrientationState GetOrientationState()
        {
            return (OrientationState)(orientation as OrientaionEventReceiver)?.GetCurrentOrientaion();
        }
    
        public OrientationDegree GetOrientationDegree()
        {
            return (OrientationDegree)(orientation as OrientaionEventReceiver)?.GetCurrentOrientaionDegree();
        }

        public int GetOrientationClockwiseDegree()
        {
            // Converts the receiver's degree to a clockwise angle by swapping 90 and 270:
            // Degree_90 returns 270 and Degree_270 returns 90, while 0 and 180 pass through;
            // unrecognized values give 0.
            switch ((OrientationDegree)(orientation as OrientaionEventReceiver)?.GetCurrentOrientaionDegree())
            {
                case OrientationDegree.Degree_0: return 0;
                case OrientationDegree.Degree_90: return 270;
                case OrientationDegree.Degree_180: return 180;
                case OrientationDegree.Degree_270: return 90;
                default: return 0;
            }
        }
    }
}
