/*
 * View model for a payment-method management screen. It requests the pay-method list, the deletion
 * of a pay method and the list of subscription names, each with a callback event scoped by viewID
 * that the constructor registers and Dispose removes. Each callback parses the JSON reply into
 * model, which is also baseModel, and then triggers a matching READY event. When a deletion fails
 * because the card is still used by subscriptions, the reply's subscription names are stored so
 * the view can show them. Two of the requests use RequestManager.Instance, while the subscription
 * list request uses the inherited serverAPIRequestManager.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingManagementViewModel : BillingBaseViewModel
    {
        private string viewID = "";

        /// <summary>
        /// Shared with baseModel so ParseBase fills the same status fields that the logging and the
        /// popup decision read.
        /// </summary>
        private BillingManagementModel model = new();
        public List<string> SubscriptionNameList
        {
            get
            {
                return model.SubscriptionNameList;
            }
        }

        public bool IsUnDeletableCardAsUsedForSubscription
        {
            get
            {
                // Reflects the last UpdateSubscriptionNameList call and is false before any list
                // has been loaded.
                return SubscriptionNameList.Count > 0;
            }
        }

        /// <summary>
        /// Set only by DeletePaymethodAuthCB, from the status of the latest deletion reply.
        /// </summary>
        public bool IsNeedToShowSubscriptionNameListPopup { get; private set; }

        public BillingManagementViewModel(string viewID)
        {
            this.viewID = viewID;
            baseModel = model;
            
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_VIEW_GET_PAYMETHOD_CB", viewID), GetPayMethodCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_CB", viewID), DeletePaymethodAuthCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_CB", viewID), ShowSubscriptionNameListPopupCB);
        }

        public void Dispose()
        {
            // Each name here must match its registration in the constructor, or the handler stays
            // registered after disposal.
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_CB", viewID), DeletePaymethodAuthCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_VIEW_GET_PAYMETHOD_CB", viewID), GetPayMethodCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_CB", viewID), ShowSubscriptionNameListPopupCB);
        }

        public void GetPayMethod()
        {
            RequestManager.Instance.GetPayMethod(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_VIEW_GET_PAYMETHOD_CB", viewID));
        }

        private void GetPayMethodCB(object obj)
        {
            BillingLogger.Info();
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject j = JsonNode.Parse(obj as string).AsObject();

            ParseBase(j);

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_VIEW_GET_PAYMETHOD_DATA_READY", viewID), null);
        }

        public void DeletePaymethodAuth(string payMethodID)
        {
            BillingLogger.Info("payMethodID = " + payMethodID);
            RequestManager.Instance.DeletePaymethod(payMethodID, BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_CB", viewID));
        }

        public void DeletePaymethodAuthCB(object obj)
        {
            BillingLogger.Info();
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();

            ParseBase(jRsp);
            BillingLogger.Info($"status: {model.Status}, result: {model.Result}, resultTitle: {model.ResultTitle}");

            // When this is false the name list is not touched and keeps whatever an earlier reply
            // stored.
            IsNeedToShowSubscriptionNameListPopup = FeedbackReturnModeManager.IsFailToRemoveSubscribedCard(model.Status);
            if (IsNeedToShowSubscriptionNameListPopup)
            {
                UpdateSubscriptionNameList(jRsp);
            }

            // Fires after every string reply, so the view checks
            // IsNeedToShowSubscriptionNameListPopup and the status afterwards.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_DELETE_PAYMETHOD_DATA_READY", viewID), null);
        }

        public void ShowSubscriptionNameListPopup()
        {
            serverAPIRequestManager.ShowSubscriptionNameListPopupWithPP(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_CB", viewID));
        }

        private void ShowSubscriptionNameListPopupCB(object obj)
        {
            BillingLogger.Info();
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();

            ParseBase(jRsp);
            BillingLogger.Info($"status: {model.Status}, result: {model.Result}, resultTitle: {model.ResultTitle}");

            // Refreshed whatever the status is, so an error reply without the field leaves the
            // list empty.
            UpdateSubscriptionNameList(jRsp);

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_READY", viewID), "");
        }

        private void UpdateSubscriptionNameList(JsonObject jRsp)
        {
            BillingLogger.Info();
            // Cleared first, so a missing, null or non-array field leaves an empty list and
            // IsUnDeletableCardAsUsedForSubscription false.
            model.SubscriptionNameList.Clear();
            if (jRsp.ContainsKey("subscriptionNameList") && jRsp["subscriptionNameList"] != null)
            {
                BillingLogger.Info($"subscriptionNameList: {jRsp["subscriptionNameList"]}");

                JsonArray subscriptionNameList = jRsp["subscriptionNameList"] as JsonArray;
                if (subscriptionNameList != null)
                {
                    foreach (var subscriptionName in subscriptionNameList)
                    {
                        model.SubscriptionNameList.Add(subscriptionName.ToString());
                    }
                }
            }
        }
    }
}
