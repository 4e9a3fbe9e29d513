/*
 * Carries an invoice id and an actual payment date; neither is initialized, so both start null.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingApplyCouponResultDataModel
    {
        public string InvoiceId { get; set; }

        public string ActualPaymentDate { get; set; }

        public BillingApplyCouponResultDataModel() 
        {
        }
    }
}
