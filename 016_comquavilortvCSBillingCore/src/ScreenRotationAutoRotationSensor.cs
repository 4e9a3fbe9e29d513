/*
 * Tracks portrait or landscape on TVs with an auto-rotation sensor by watching a vconf key. The
 * constructor subscribes to changes and reads the starting value. Each change rereads the key and
 * records whether the orientation differs. It then raises the angle-change and rotation-complete
 * events, in that order, once per real change. While the TV is in OOBE mode these events are held
 * back.
 */
using com.quavilor.tv.CSBilling.Core.Interfaces;
using System;
using Tizen.TV.System;

namespace com.quavilor.tv.CSBilling.Core
{
    
    internal class ScreenRotationAutoRotationSensor : IScreenRotation
    {
        public event EventHandler<ScreenRotationType> OnRotationCompleteEvent;
        public event EventHandler OnAngleChangeEvent;

        public bool IsOOBE => TVStatusGetter.Instance.IsOOBEMode;

        private readonly string ROTATION_VCONF = "db/sysman/auto_rotation";

        private ScreenRotationType currentStatus;
        private bool isCurrentStatusChanged;

        public ScreenRotationAutoRotationSensor()
        {
            BillingLogger.Start("");
            // The subscription is made before the first read; the finalizer unsubscribes with the
            // same key and handler.
            Vconf.NotifyKeyChanged(ROTATION_VCONF, RotationChangedEventHandler, IntPtr.Zero);
            InitCurrentStatus();
        }

        ~ScreenRotationAutoRotationSensor()
        {
            BillingLogger.Start("");
            Vconf.IgnoreKeyChanged(ROTATION_VCONF, RotationChangedEventHandler);
        }

        private void RotationChangedEventHandler(IntPtr node, IntPtr userData)
        {
            BillingLogger.Start("");
            SaveCurrentStatus();
            InvokeCurrentStatusChanged();
        }

        private void SaveCurrentStatus()
        {
            BillingLogger.Start("");
            var type = GetCurrentStatus();

            // The flag is set only on a real change, so repeated notifications with the same value
            // raise no events.
            if(currentStatus != type)
            {
                isCurrentStatusChanged = true;
                currentStatus = type;
            }
        }

        private void InitCurrentStatus()
        {
            BillingLogger.Start("");
            currentStatus = GetCurrentStatus();
        }

        private ScreenRotationType GetCurrentStatus()
        {
            BillingLogger.Start("");
            int status;
            Vconf.GetInt(ROTATION_VCONF, out status);
            BillingLogger.Info($"what is rotation vconf value[{status}]");

            ScreenRotationType newType;

            // A value of 1 means landscape; any other value, including 0, is treated as portrait.
            if (status == 1)
                newType = ScreenRotationType.Landscape;
            else
                newType = ScreenRotationType.Portrait;

            return newType;
        }

        private void InvokeCurrentStatusChanged()
        {
            BillingLogger.Start("");
            // Returning here leaves isCurrentStatusChanged set, so the pending change is announced
            // on the next notification received outside OOBE.
            if (IsOOBE)
            {
                BillingLogger.Info("Portrait mode is not supportted in Frame32's OOBE step");
                return;
            }

            if (isCurrentStatusChanged)
            {
                isCurrentStatusChanged = false;
                OnAngleChangeEvent?.Invoke(this, null);
                OnRotationCompleteEvent?.Invoke(this, currentStatus);
            }
        }

        public void OnRotationStart()
        {
            BillingLogger.Info("NOTHING TO DO IN HERE");
        }
    }
}
