/*
 * Extends the QR screen for payment by appending a divider and two icon buttons, one to change the
 * payment method and one for payment info.
 */
using com.quavilor.tv.CSBilling.Core;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    internal class QRForPaymentRender : QRBaseRender
    {
        public QRForPaymentRender(LayoutTypes type = LayoutTypes.LinearLayout)
            : base(type)
        {
            BillingLogger.Info();

            RenderLayouts();
        }

        /// <summary>
        /// This method is separate from the base's private method of the same name and runs only
        /// after the base layout is complete.
        /// </summary>
        private void RenderLayouts()
        {
            BillingLogger.Info();

            bottomLayout.Add(bottomLineLayout);

            bottomLineLayout.Add(line);

            bottomLayout.Add(changePaymentMethodButton);
            bottomLayout.Add(paymentInfoButton);
        }
    }
}
