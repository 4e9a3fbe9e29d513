/*
 * Back-event codes for the pay popup: the back key is zero, then one value for each of buttons one
 * to three.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.BillingKPILog;
using Tizen.Applications;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public enum QuavilorPayPopupBackEventType
    {
        XF86Back = 0,
        Button1Click,
        Button2Click,
        Button3Click
    }

}
