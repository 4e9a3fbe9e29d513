/*
 * Extends QRBaseRender by filling its inherited bottomLayout: first a line inside
 * bottomLineLayout, then the change-payment-method button, then the payment info button.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    class PaypalLoginRender : QRBaseRender
    {
        public PaypalLoginRender(LayoutTypes type) : base(type)
        {
            BillingLogger.Info();

            RenderLayouts();
        }

        private void RenderLayouts()
        {
            BillingLogger.Info();
			
			// Children appear in the order they are added, so the line comes before both buttons.
			bottomLayout.Add(bottomLineLayout);
            bottomLineLayout.Add(line);
            bottomLayout.Add(changePaymentMethodButton);
            bottomLayout.Add(paymentInfoButton);
        }
    }
}
