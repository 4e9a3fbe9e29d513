/*
 * Uses the QRBaseRender layout unchanged and only logs when constructed.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;



namespace com.quavilor.tv.CSBilling.FluxView
{
    class PaymentVerificationRender : QRBaseRender
    {
        public PaymentVerificationRender(LayoutTypes type) : base(type)
        {
            BillingLogger.Info();
        }
    }
}
