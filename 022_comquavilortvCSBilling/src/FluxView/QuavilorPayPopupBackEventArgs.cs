using System;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Carries one QuavilorPayPopupBackEventType value for a popup back event.
    /// </summary>
    public class QuavilorPayPopupBackEventArgs : EventArgs
    {
        public QuavilorPayPopupBackEventType BackType;
        public QuavilorPayPopupBackEventArgs(QuavilorPayPopupBackEventType type)
        {
            this.BackType = type;
        }
    }
}
