/*
 * Uses the QR screen from QRBaseRender and fills its inherited bottom row with the divider holder,
 * containing the divider, followed by the change-payment-method and payment-info buttons.
 */
using static com.quavilor.tv.CSBilling.FluxView.FluxBaseRender;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class AddCardOnWebsiteRender : QRBaseRender
    {
        public AddCardOnWebsiteRender(LayoutTypes type = LayoutTypes.LinearLayout) : base(type)
        {
            BillingLogger.Info("");
            RenderLayouts();
        }

        private void RenderLayouts()
        {
            BillingLogger.Info("");
            bottomLayout.Add(bottomLineLayout);
            bottomLineLayout.Add(line);
            bottomLayout.Add(changePaymentMethodButton);
            bottomLayout.Add(paymentInfoButton);
        }
    }
}
