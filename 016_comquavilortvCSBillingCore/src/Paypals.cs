/*
 * Wraps the single BillingPayPal entry of the "PP" method. SetPayMethodInfo clears the list before
 * adding, so there is at most one entry, and At and By ignore their argument and return it. Both
 * throw if SetPayMethodInfo has not run.
 */
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class Paypals : PayMethods
    {
        protected override bool IsSupportMulti => false;

        public override BillingPayMethodInfo At(int index)
        {
            BillingLogger.Info("Paypal only support 1 paymethod so we return it");
            return extendedInfoList[0];
        }

        public override BillingPayMethodInfo By(string id)
        {
            BillingLogger.Info("Paypal only support 1 paymethod so we return it");
            return extendedInfoList[0];
        }

        public override void SetPayMethodInfo(JsonObject serverData)
        {
            BillingLogger.Info("Paypal only support 1 paymethod so we add it");
            // Clearing first keeps a repeat call from leaving an older entry at index 0.
            extendedInfoList.Clear();
            BillingPayPal paypal = new BillingPayPal(propertyModel);
            paypal.SetPayMethodInfo(serverData);
            extendedInfoList.Add(paypal);
        }

        public override void InitPropertyModel()
        {
            BillingLogger.Info("");
            propertyModel = new PayMethodPropertyModel(
                CommonDefines.SortingPriority.PP,
                PaymethodType.ePP,
                "PP",
                "PAYPAL_BTN",
                BLKPIEventCategory.BL_KPI_EV135
            );
        }
    }
}
