/*
 * Adds a TV pay flag, false by default, and the last pay method, empty by default.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPreLaunchModel : BillingBaseModel
    {
        public bool IsTvPay { get; set; }

        public string LastPaymethod { get; set; } = string.Empty;


    }
}
