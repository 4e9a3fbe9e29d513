/*
 * Uses the shared QR screen unchanged, so its bottom row holds only the continue and new-code
 * buttons.
 */
using com.quavilor.tv.CSBilling.Core;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class QRForSetupPINRender : QRBaseRender
    {
        public QRForSetupPINRender(LayoutTypes type = LayoutTypes.LinearLayout)
            : base(type)
        {
            BillingLogger.Info();
        }
    }
}
