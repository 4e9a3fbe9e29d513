/*
 * Shared logic for two single-entry methods; the subclasses, KorQuavilorPays and
 * WorldQuavilorPays, only choose the property model through InitQuavilorPayPropertyModel.
 * SetPayMethodInfo builds a BillingQuavilorPay from the server JSON, passes its payProcessType
 * into the constructor, and appends it without clearing the list. At and By ignore their argument
 * and return entry 0.
 */
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public abstract class QuavilorPays : PayMethods
    {
        protected override bool IsSupportMulti => false;

        public override BillingPayMethodInfo At(int index)
        {
            BillingLogger.Start("QuavilorPays only support 1 paymethod so we return it");
            return extendedInfoList[0];
        }

        public override BillingPayMethodInfo By(string id)
        {
            BillingLogger.Start("QuavilorPays only support 1 paymethod so we return it");
            return extendedInfoList[0];
        }

        public override void SetPayMethodInfo(JsonObject serverData)
        {
            BillingLogger.Start("QuavilorPays only support 1 paymethod so we add it");
            var jsonObj = new BillingQuavilorPay(
                Utils.JsonParser.ParsingString(serverData, "payProcessType", ""),
                propertyModel
            );
            jsonObj.SetPayMethodInfo(serverData);
            extendedInfoList.Add(jsonObj);
        }

        public override void InitPropertyModel()
        {
            BillingLogger.Start();
            // Called from the PayMethods constructor, so the subclass override runs before the
            // subclass's own constructor body.
            InitQuavilorPayPropertyModel();
        }

        protected abstract void InitQuavilorPayPropertyModel();
    }
}
