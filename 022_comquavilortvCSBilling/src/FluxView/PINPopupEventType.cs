/*
 * Names the events of a PIN popup; Cancel is an alias of Hide, so both share zero and compare
 * equal.
 */
using com.quavilor.tv.CSBilling.Core;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static com.quavilor.tv.CSBilling.Core.BillingKPILog;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public enum PINPopupEventType
    {
        Hide = 0,
        NavigateToQRSetupPINPage = 1,
        CheckPINCode = 2,
        Cancel = Hide,
    }

}
