/*
 * Pairs an invoice id with a product id; the constructor takes both, and either may be replaced
 * later.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingCanceledSubscriptionModel
    {
        public BillingCanceledSubscriptionModel(string invoiceId, string productId)
        {
            InvoiceId = invoiceId;
            ProductId = productId;
        }

        public string InvoiceId { get; set; }

        public string ProductId { get; set; }
    }
}
