/*
 * Adds a subscription name list, created empty in the constructor, to the shared status fields.
 */
using System.Collections.Generic; 
namespace com.quavilor.tv.CSBilling.Core 
{
    public class BillingManagementModel : BillingBaseModel
    {
        public BillingManagementModel()
        {
            SubscriptionNameList = new List<string>();
        }

        public List<string> SubscriptionNameList { get; set; }
    }
}
