namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Only the BillingBaseModel defaults apply; the explicit base() call changes nothing.
    /// </summary>
    public class CreditCardChangeModel: BillingBaseModel
    {
        public CreditCardChangeModel(): base()
        {
        }
    }
}
