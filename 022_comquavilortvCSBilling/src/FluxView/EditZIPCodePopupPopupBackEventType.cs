/*
 * Declares the result codes of a ZIP-code editing popup, running from Success at zero through Fail
 * at five.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
using Tizen.TV.NUI;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public enum EditZIPCodePopupPopupBackEventType
    {
        Success = 0,
        Cancel,
        APIUnavailable,
        ZipcodeUnavailable,
        Processing,
        Fail,
    }

}
