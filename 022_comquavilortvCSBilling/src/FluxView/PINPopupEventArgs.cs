/*
 * Carries a PIN popup event's type and, when one applies, the entered PIN code, which defaults to
 * an empty string.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class PINPopupEventArgs : EventArgs
    {
        public PINPopupEventArgs(PINPopupEventType type, string pinCode = "")
        {
            this.EventType = type;
            this.PinCode = pinCode;
        }
        public PINPopupEventType EventType { get; set; }
        public string PinCode { get; set; }
    }
}
