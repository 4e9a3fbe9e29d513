using System;


namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// OnRotationCompleteEvent passes a ScreenRotationType value. OnAngleChangeEvent carries only
    /// plain EventArgs, with no angle.
    /// </summary>
    public interface IScreenRotation
    {
        /// <summary>
        /// RotationComplete Event.
        /// To be able to hide mouse and draw blur in StandardCabinet when rotation is complete
        /// true : rotation is complete
        /// </summary>
        event EventHandler<ScreenRotationType> OnRotationCompleteEvent;

        /// <summary>
        /// Angle change event
        /// It must be checked when receive AngleChangeEvent after receive RotationCompleteEvent.
        /// If Mode is not HideBlur in StandardCabinet, "Preview begin" signal should be sent before rotation. 
        /// </summary>
        event EventHandler OnAngleChangeEvent;

        /// <summary>
        /// Execute screen rotation by signal from TVWindow.
        /// </summary>
        void OnRotationStart();

    }
}
