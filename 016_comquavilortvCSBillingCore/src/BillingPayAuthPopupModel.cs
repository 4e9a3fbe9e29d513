/*
 * Adds nothing to the QR base model; all its fields come from there.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPayAuthPopupModel : BillingQRBaseModel
    {
        public BillingPayAuthPopupModel()
        {
        }
    }
}
