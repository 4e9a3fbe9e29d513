namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Carries just the status and result fields of BillingBaseModel.
    /// </summary>
    public class BillingEditZIPCodeModel : BillingBaseModel
    {
        public BillingEditZIPCodeModel()
        {
        }
    }
}
