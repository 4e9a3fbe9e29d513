/*
 * Tracks orientation on TVs with a display rotator by handling its DataUpdated events. The first
 * qualifying event of a rotation raises OnAngleChangeEvent once. Every Idle event rereads the
 * orientation and raises OnRotationCompleteEvent. Callers call OnRotationStart to re-arm the
 * angle-change notice for the next rotation.
 */
using System;
using Tizen.TV.System.DisplayRotator;

namespace com.quavilor.tv.CSBilling.Core
{
    
    internal class ScreenRotationDisplayRotator : IScreenRotation
    {
        /// <summary>
        /// Starts as Landscape, and keeps its previous value if the rotator reports an orientation
        /// outside the four known ones.
        /// </summary>
        private ScreenRotationType currentType = ScreenRotationType.Landscape;
        private bool isAngleChangeInvoked = false;
        private DisplayRotator rotator;

        public event EventHandler<ScreenRotationType> OnRotationCompleteEvent;
        public event EventHandler OnAngleChangeEvent;

        public ScreenRotationDisplayRotator()
        {
            BillingLogger.Start("");
            rotator = new DisplayRotator();
            rotator.DataUpdated += Rotator_DataUpdated;

            SaveCurrentStatus();
        }

        private void Rotator_DataUpdated(object sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            BillingLogger.Info($"Status: {e.Status.ToString()} | Orientation: {e.Orientation.ToString()} | Angle: {e.Angle.ToString()}");
            // An angle of exactly 45 matches neither branch. For example, Rotating at 60 fires the
            // notice, and Started at 30 fires it too.
            if (!isAngleChangeInvoked)
            {
                if (e.Status == DisplayRotatorStatus.Rotating && e.Angle > 45)
                {
                    isAngleChangeInvoked = true;
                    OnAngleChangeEvent?.Invoke(this, null);
                }
                else if (e.Status == DisplayRotatorStatus.Started && e.Angle < 45)
                {
                    isAngleChangeInvoked = true;
                    OnAngleChangeEvent?.Invoke(this, null);
                }
            }
            // Idle fires the completion event every time, even when the orientation did not
            // change.
            if (e.Status == DisplayRotatorStatus.Idle)
            {
                SaveCurrentStatus();
                OnRotationCompleteEvent?.Invoke(this, currentType);
            }
        }

        private void SaveCurrentStatus()
        {
            var orentation = rotator.Orientation;

            switch (orentation)
            {
                case DisplayRotatorOrientation.PortraitNormal:
                case DisplayRotatorOrientation.PortraitInverted:
                    currentType = ScreenRotationType.Portrait;
                    break;
                case DisplayRotatorOrientation.LandscapeNormal:
                case DisplayRotatorOrientation.LandscapeInverted:
                    currentType = ScreenRotationType.Landscape;
                    break;
                default:
                    break;
            }

            BillingLogger.Info($"Orientation : [{orentation}]" + " | CurrentType: " + currentType);
        }

        /// <summary>
        /// Without this call, isAngleChangeInvoked stays true after the first rotation and no later
        /// angle-change events are raised.
        /// </summary>
        public void OnRotationStart()
        {
            BillingLogger.Info($"");
            isAngleChangeInvoked = false;
        }
    }
}
