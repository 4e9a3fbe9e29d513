/*
 * Represents a payment method where there is none. It is never alive, and every title, icon, view
 * id and id it returns is an empty string. The set and delete calls only write a log line.
 * EmptyPayMethodList returns this object from At and By.
 */
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingEmptyPayMethodObj : BillingPayMethodInfo
    {
        private static readonly string NO_STRING = "";
        public BillingEmptyPayMethodObj(PayMethodPropertyModel propertyModel) : base(propertyModel)
        {
        }
        public override bool IsAlive()
        {
            return false;
        }
        public override string GetFocusedIcon()
        {
            return NO_STRING;
        }
        public override string GetMainTitle()
        {
            return NO_STRING;
        }
        public override string GetNormalIcon()
        {
            return NO_STRING;
        }
        public override string GetPurchasePageMainTitle()
        {
            return NO_STRING;
        }

        public override string GetPurchasePageNewTitle()
        {
            return NO_STRING;
        }

        public override string GetRegisterPageViewID()
        {
            return NO_STRING;
        }

        public override string GetSubIcon()
        {
            return NO_STRING;
        }

        public override string GetCompanyName()
        {
            return NO_STRING;
        }
        public override string GetSubTitle()
        {
            return NO_STRING;
        }

        public override string PaymethodID => "";

        public override void DeletePayMethodDetailInfo()
        {
            BillingLogger.Info("Nothing to do");
        }

        /// <summary>
        /// Overrides the public entry point as well as the detail hook, so no server data is read
        /// at all.
        /// </summary>
        public override void SetPayMethodInfo(JsonObject serverData)
        {
            BillingLogger.Info("Nothing to do");
        }

        protected override void SetPayMethodDetailInfo(JsonObject ServerData)
        {
            BillingLogger.Info("Nothing to do");
        }
    }
}
