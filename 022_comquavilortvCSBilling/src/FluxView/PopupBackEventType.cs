/*
 * Back-event codes for popups: Back, BackKey and XF86Back share zero, BackTriggerClick equals
 * Button1Click, and Closed is three.
 */
using static Tizen.TV.FLUX.Component.PopupBase;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public enum PopupBackEventType
    {
        XF86Back = 0,
        Button1Click,
        Button2Click,
        Back = XF86Back,
        BackKey = XF86Back,
        BackTriggerClick = Button1Click,
        Closed = 3,
    }
}
