/*
 * Result of a PIN check: a match flag starting false, plus a public key and retry counts kept as
 * strings, empty by default.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPayWithPinCheckModel : BillingBaseModel
    {
        public bool IsPinIdentical { get; set; }

        public string PublicKey { get; set; } = string.Empty;

        public string RetryCount { get; set; } = string.Empty;

        public string MaxRetryCount { get; set; } = string.Empty;



    }
}
