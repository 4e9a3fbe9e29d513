using Tizen.NUI;
using Tizen.NUI.Text;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI.GraphicsEffect;
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.FluxView.AppCommon.Providers;
using Tizen.TV.NUI;
using com.quavilor.tv.CSBilling.FluxView.CommonAppModel;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Success is 0, so an unassigned value of this type reads as Success.
    /// </summary>
    public enum EditZIPCodePopupPopupBackEventType
    {
        Success = 0,
        Cancel,
        APIUnavailable,
        ZipcodeUnavailable,
        Processing
    }

}
