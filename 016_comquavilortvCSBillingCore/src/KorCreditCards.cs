/*
 * Wraps the single BillingKorCreditCard of the "KCC" method. SetPayMethodInfo passes the whole
 * server JSON to a new card and appends it without clearing the list. At and By ignore their
 * argument and return entry 0, so they keep returning the card from the first call.
 */
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class KorCreditCards : PayMethods
    {
        protected override bool IsSupportMulti => false;

        public override BillingPayMethodInfo At(int index)
        {
            BillingLogger.Info("KorCreditCards only support 1 paymethod so we return it");
            // Throws if SetPayMethodInfo has not yet added an entry.
            return extendedInfoList[0];
        }

        public override BillingPayMethodInfo By(string id)
        {
            BillingLogger.Info("KorCreditCards only support 1 paymethod so we return it");
            return extendedInfoList[0];
        }

        public override void SetPayMethodInfo(JsonObject serverData)
        {
            BillingLogger.Info("KorCreditCards only support 1 paymethod so we add it");
            BillingKorCreditCard korCreditCard = new BillingKorCreditCard(propertyModel);
            korCreditCard.SetPayMethodInfo(serverData);
            extendedInfoList.Add(korCreditCard);
        }

        public override void InitPropertyModel()
        {
            BillingLogger.Info("");
            propertyModel = new PayMethodPropertyModel(
                CommonDefines.SortingPriority.KCC,
                PaymethodType.eKCC,
                "KCC",
                NO_GA_EVENT_LABEL,
                BLKPIEventCategory.BL_KPI_EV137
            );
        }
    }
}
