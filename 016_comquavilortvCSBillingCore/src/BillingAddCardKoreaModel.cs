/*
 * Result model for the Korean add-card flow; the constructor sets all four strings to empty rather
 * than null, beside the inherited error defaults.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingAddCardKoreaModel : BillingBaseModel
    {
        public BillingAddCardKoreaModel()
        {
            TokenId = "";
            BgwTid = "";
            AuthCode = "";
            TokenStatus = "";
        }

        public string TokenId { get; set; }

        public string BgwTid { get; set; }

        public string AuthCode { get; set; }

        public string TokenStatus { get; set; }
    }
}
