/*
 * Result of a finished purchase: transaction id, auth code and URL, e-mail, success URL and token
 * status, all empty by default, on top of the shared status fields.
 */
namespace com.quavilor.tv.CSBilling.Core 
{
    public class BillingPurchaseCompleteModel : BillingBaseModel
    {
        public BillingPurchaseCompleteModel()
        {
            BgwTid = "";
            AuthCode = "";
            AuthUrl = "";
            EMail = "";
            SuccessUrl = "";
            TokenStatus = "";
        }

        public string BgwTid { get; set; }

        public string AuthCode { get; set; }

        public string AuthUrl { get; set; }

        public string EMail { get; set; }

        public string SuccessUrl { get; set; }

        public string TokenStatus { get; set; }
    }
}
