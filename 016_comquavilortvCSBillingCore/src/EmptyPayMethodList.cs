/*
 * Acts as a payment-method list with nothing in it. At and By return one shared empty object
 * whatever the argument, SetPayMethodInfo ignores its input, and the inherited list stays empty.
 */
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class EmptyPayMethodList : PayMethods
    {
        private BillingEmptyPayMethodObj emptyObject;
        protected override bool IsSupportMulti => false;

        public EmptyPayMethodList()
        {
            // Runs after the base constructor has called InitPropertyModel, so the object receives
            // the null-priority model set there.
            emptyObject = new BillingEmptyPayMethodObj(propertyModel);
        }

        public override BillingPayMethodInfo At(int index)
        {
            BillingLogger.Info("It's EmptyList, nothing to do");
            return emptyObject;
        }

        public override BillingPayMethodInfo By(string id)
        {
            BillingLogger.Info("It's EmptyList, nothing to do");
            return emptyObject;
        }

        public override void InitPropertyModel()
        {
            BillingLogger.Start();
            propertyModel = new PayMethodPropertyModel(
                CommonDefines.SortingPriority.NULL,
                PaymethodType.eNull,
                "",
                "",
                BLKPIEventCategory.BL_KPI_EV_NULL
            );
        }

        public override void SetPayMethodInfo(JsonObject serverData)
        {
            BillingLogger.Info("It's EmptyList, nothing to do");
        }
    }
}
