/*
 * Asks the request manager whether TV payment applies and which pay method was used last, then
 * turns each JSON reply into model values and a readiness event. Each request sends an event name
 * built from a base name and viewID. The constructor subscribes a callback under that same name,
 * so the reply comes back to this instance. Dispose removes both subscriptions.
 */
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPreLaunchViewModel : BillingBaseViewModel
    {
        private readonly BillingPreLaunchModel model = new BillingPreLaunchModel();
        private readonly string viewID;
        public bool IsTvPay => model.IsTvPay;
        public string LastPaymethod => model.LastPaymethod;

        /// <summary>
        /// Callbacks are registered before any request can be sent, so a reply to a later
        /// GetTVPayYN or GetPayMethod call finds its handler.
        /// </summary>
        public BillingPreLaunchViewModel(string viewID)
        {
            baseModel = model;
            this.viewID = viewID;
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_TV_PAY_YN_CB", viewID), GetTVPayYNCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_CB", viewID), GetPayMethodCB);
        }

        public void Dispose()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_TV_PAY_YN_CB", viewID), GetTVPayYNCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_CB", viewID), GetPayMethodCB);
        }

        public void GetTVPayYN()
        {
            RequestManager.Instance.GetTVPayYN(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_TV_PAY_YN_CB", viewID));
        }

        public void GetPayMethod()
        {
            RequestManager.Instance.GetPayMethod(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_CB", viewID));
        }

        private void GetTVPayYNCB(object obj)
        {
            BillingLogger.Info("");
            // A non-string reply is logged and dropped without firing the ready event, so
            // listeners hear nothing for it.
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // Malformed JSON or a root that is not an object makes Parse or AsObject throw instead
            // of returning.
            var jRsp = JsonNode.Parse((obj as string)!)!.AsObject();
            ParseBase(jRsp);
            BillingLogger.Info("status: " + model.Status);

            if (Result100000 == model.Status)
            {
                // Only a reply whose status equals Result100000 updates these values; otherwise
                // they keep their earlier ones. A missing isTvPay reads as false.
                model.IsTvPay = Utils.JsonParser.ParsingBool(jRsp!, "isTvPay", false);
                model.LastPaymethod = Utils.JsonParser.ParsingString(jRsp!, "lastPaymethod");
            }
            // Fired for every string reply, success or not, so listeners must check the status
            // themselves.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_TV_PAY_YN_READY", viewID));
        }

        private void GetPayMethodCB(object obj)
        {
            BillingLogger.Info("");
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var jRsp = JsonNode.Parse((obj as string)!)!.AsObject();
            ParseBase(jRsp);

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_DATA_READY", viewID));
        }
    }
}
