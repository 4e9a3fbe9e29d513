/*
 * A do-nothing IScreenRotation whose events are never raised, used when the TV type cannot be
 * determined.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    internal class ScreenRotationEmptyObj : IScreenRotation
    {
        public event System.EventHandler<ScreenRotationType> OnRotationCompleteEvent;
        public event System.EventHandler OnAngleChangeEvent;
        public void OnRotationStart()
        {
            BillingLogger.Info("NOTHING TO DO");
        }
    }
}
