/*
 * View model for a billing history screen. It sends history, card-authorization-change and
 * pay-method requests through the request manager, tagging each with an event name made unique by
 * viewID, and handles the replies in callbacks registered in Init. The three reply callbacks parse
 * the JSON into historyResponseModel, which is also baseModel so ParseBase fills the same object,
 * and then trigger a matching READY event for the view. History replies are turned into items
 * appended to ViewModelList, using the request type that PurchaseHistory stored. Canceled
 * subscriptions arrive on an event name shared by every instance; they accumulate in the model and
 * are written out as deep-link return data. Dispose removes the same four handlers that Init
 * registers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingHistoryViewModel : BillingBaseViewModel
    {
        private string viewID = "";
        /// <summary>
        /// Request type "1" parses subscription history and "2" parses non-subscription history.
        /// With this default, a history reply that arrives before any PurchaseHistory call is
        /// parsed as non-subscription.
        /// </summary>
        private string reqType = "2";

        private BillingHistoryModel historyResponseModel;
        /// <summary>
        /// Used only in the messages of exceptions thrown for abnormal history replies.
        /// </summary>
        private int historyStartIndex;

        /// <summary>
        /// Get List of BillingHistoryItemViewModel to show on view
        /// </summary>
        public List<BillingHistoryItemViewModel> ViewModelList { get; set; }

        /// <summary>
        /// Check if current canceled subscription list needs to be fetched from remote later
        /// </summary>
        public bool IsNeedToFetchHistoryData
        {
            get
            {
                // For example, endidx 20 with totalCount 45 gives true, so another page can be
                // requested. When both fields are missing they are parsed as 0, which gives false.
                return historyResponseModel.EndIdx < historyResponseModel.TotalCount;
            }
        }

        /// <summary>
        /// Check if the subscription the user selected to cancel
        /// </summary>
        public bool HasCanceledSubscription
        {
            get
            {
                // True once at least one cancellation has been recorded by
                // AddCanceledSubscriptionToList.
                return historyResponseModel.canceledSubscriptionList.Count > 0;
            }
        }

        public BillingHistoryViewModel(string viewID)
        {
            Init(viewID);
        }

        public BillingHistoryViewModel(string viewID, IRequestManager requestManager) : base(requestManager)
        {
            Init(viewID);
        }

        private void Init(string viewID)
        {
            this.viewID = viewID;

            ViewModelList = new();

            // One instance is shared, so the status fields that ParseBase writes through baseModel
            // are the same ones the history properties read.
            baseModel = historyResponseModel = new();

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CB", viewID), PurchaseHistoryCB);
            // This event name is not scoped by viewID, so every live instance receives each
            // cancellation until Dispose removes the handler.
            EventMediator.On("EVENT_HISTORY_UNSURBSCRIPTION_DATA_READY", CancelSubscriptionCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CHANGE_CARD_AUTH_CB", viewID), ChangeCreditCardAuthCB);

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_HISTORY_GET_PAYMETHOD_DATA_CB", viewID), GetPayMethodCB);
        }

        public void Dispose()
        {
            // Each name here must match the one used in Init exactly, or the handler stays
            // registered after disposal.
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CB", viewID), PurchaseHistoryCB);
            EventMediator.Remove("EVENT_HISTORY_UNSURBSCRIPTION_DATA_READY", CancelSubscriptionCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CHANGE_CARD_AUTH_CB", viewID), ChangeCreditCardAuthCB);

            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_HISTORY_GET_PAYMETHOD_DATA_CB", viewID), GetPayMethodCB);
        }

        public void PurchaseHistory(int ipagesize, int istartidx, string strReqType, string strAppid)
        {
            // PurchaseHistoryCB reads this field when the reply arrives. If requests of different
            // types overlap, the reply is parsed with whichever type was set last.
            reqType = strReqType;
            // Record the fetch start position to check if request index is abnormal in response
            historyStartIndex = istartidx;
            serverAPIRequestManager.PurchaseHistory(ipagesize, istartidx, strReqType, strAppid, BillingEvent.GetUniqueEventName("EVENT_HISTORY_CB", viewID));
        }

        public void AddDeeplinkReturnDataToReturnData()
        {
            BillingLogger.Start();
            // Stores the JSON on the shared return-data singleton, replacing any earlier value.
            BillingReturnDataManager.Instance.DeepLinkReturnData = GenerateDeeplinkReturnData();
        }

        private string GenerateDeeplinkReturnData()
        {
            BillingLogger.Start();
            // Wraps each InvoiceId and ProductId in double quotes so that joining them produces
            // JSON string literals, for example abc becomes "abc".
            List<BillingCanceledSubscriptionModel> canceledSubscriptionListEscaped = historyResponseModel.canceledSubscriptionList
                .Select(x =>
                {
                    x.InvoiceId = "\"" + x.InvoiceId + "\"";
                    x.ProductId = "\"" + x.ProductId + "\"";
                    return x;
                }).ToList();

            List<string> invoiceIdList = new();
            List<string> productIdList = new();

            foreach (BillingCanceledSubscriptionModel canceledSubscription in canceledSubscriptionListEscaped)
            {
                invoiceIdList.Add(canceledSubscription.InvoiceId);
                productIdList.Add(canceledSubscription.ProductId);
            }

            // With invoices A and B for products P and Q, the result holds SubscriptionCancelCount
            // "2", SubscriptionCancelList ["A","B"] and ProductIdOfCanceledSubscriptionList
            // ["P","Q"]. The refund fields are fixed at zero and empty, and with no cancellations
            // the count is "0" and both lists are [].
            string canceledResultData = "{"
                + "\"InvoiceRefundCount\":\"0\","
                + "\"InvoiceRefundList\":[],"
                + "\"SubscriptionCancelCount\":\"" + canceledSubscriptionListEscaped.Count.ToString() + "\","
                + "\"SubscriptionCancelList\":[" + string.Join(",", invoiceIdList) + "],"
                + "\"ProductIdOfCanceledSubscriptionList\":[" + string.Join(",", productIdList) + "]"
                + "}";

            BillingLogger.Info(canceledResultData);

            return canceledResultData;
        }

        private void PurchaseHistoryCB(object obj)
        {
            BillingLogger.Info("PurchaseHistoryCB");
            // A payload that is not a string is logged and dropped, and no READY event fires, so
            // the view gets no reply.
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // This parse is outside the try block, so malformed JSON throws out of the callback
            // instead of becoming the fixed error response.
            JsonObject j = JsonNode.Parse(obj as string).AsObject();
            ParseBase(j);

            BillingLogger.Info($"status: {historyResponseModel.Status}, result: {historyResponseModel.Result}, resultTitle: {historyResponseModel.ResultTitle}");

            // Missing fields default to 0, which makes IsNeedToFetchHistoryData false.
            historyResponseModel.EndIdx = Utils.JsonParser.ParsingInt(j, "endidx", 0);
            historyResponseModel.TotalCount = Utils.JsonParser.ParsingInt(j, "totalCount", 0);

            try
            {
                // Items are parsed only for status 100000. Any other status leaves ViewModelList
                // unchanged, and the view learns the outcome from the fields ParseBase set.
                if (Status == "100000")
                {
                    if (reqType == "1")
                    {
                        ParseSubscriptionHistory(j);
                    }
                    else if (reqType == "2")
                    {
                        ParseNonSubscriptionHistory(j);
                    }
                    else
                    {
                        // An unknown type is sent to the catch block below, so the view sees the
                        // generic error status.
                        throw new System.Exception("reqType is abnormal : " + reqType);
                    }
                }
            }
            catch (System.Exception e)
            {
                BillingLogger.Err(e.Message);
                BillingLogger.Err(e.StackTrace);

                // Replaces the parsed status with a fixed error response through ParseBase. Items
                // added before the exception stay in ViewModelList.
                JsonObject parseErrorRsp = JsonNode.Parse("{" +
                    "\"status\":\"1160003\", " +
                    "\"resultTitle\":\"COM_SID_ERROR_KR_ERROR\", " +
                    "\"result\":\"COM_TV_SID_TRY_AGAIN_LATER\"" +
                    "}").AsObject();
                ParseBase(parseErrorRsp);
            }

            // Fires after both success and parse failure, so the view always reads the status
            // afterwards.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_HISTORY_DATA_READY", viewID), "");
        }

        private void CancelSubscriptionCB(object o)
        {
            BillingLogger.Start();
            // Ignores payloads of any other type.
            if (o is not BillingHistoryItemViewModel)
            {
                return;
            }

            // The ViewModel has been updated when UI triggering cancel subscription
            // Add the ViewModel to list when request cancel subscription is successful
            AddCanceledSubscriptionToList(o as BillingHistoryItemViewModel);
        }

        private void AddCanceledSubscriptionToList(BillingHistoryItemViewModel billingHistoryItemViewModel)
        {
            BillingLogger.Start();
            // Only the invoice and product IDs are kept, which is all GenerateDeeplinkReturnData
            // needs.
            BillingCanceledSubscriptionModel canceledSubscription = new BillingCanceledSubscriptionModel(billingHistoryItemViewModel.InvoiceId, billingHistoryItemViewModel.ProductId);
            historyResponseModel.canceledSubscriptionList.Add(canceledSubscription);
        }

        private void ParseNonSubscriptionHistory(JsonObject jRsp)
        {
            BillingLogger.Start();
            // A missing invoiceCount parses as 0. That case, or a missing or null InvoiceDetails,
            // adds a single PURCHASE_NO_ITEM placeholder instead of real items.
            int iCount = Utils.JsonParser.ParsingInt(jRsp, "invoiceCount", 0);
            if (iCount > 0 && jRsp.ContainsKey("InvoiceDetails") && jRsp["InvoiceDetails"] != null)
            {
                IList<JsonNode> obj = jRsp["InvoiceDetails"].AsArray();

                // A positive count with an empty array is treated as an abnormal reply, and the
                // exception is caught in PurchaseHistoryCB.
                int arrayCnt = obj is not null ? obj.Count : 0;
                if (arrayCnt == 0)
                {
                    throw new System.Exception($"Abnormal Server Response. EndIdx:{historyResponseModel.EndIdx},nonSubCount:{iCount},StartIndex{historyStartIndex}");
                }

                for (int i = 0; i < arrayCnt; ++i)
                {
                    BillingLogger.Info("-------InvoiceDetails" + (i + 1).ToString());
                    // A null parse result aborts the rest of the page with an exception. Items
                    // added earlier in the loop remain in the list.
                    HistoryItemModel subInfo = HistoryItemViewModelParse.ParseSubDetailItem(obj is not null ? obj[i].AsObject() : null);
                    if (subInfo is null)
                    {
                        throw new System.NullReferenceException(string.Format("parse NonSubscriptionInfo {0} failed", i));
                    }

                    // Items are appended, not replaced, so successive pages build up one list.
                    ViewModelList.Add(HistoryItemViewModelParse.CnvtModel2ViewModel(subInfo, ITEM_TYPE.PURCHASE_ITEM));
                }
            }
            else
            {
                ViewModelList.Add(new BillingHistoryItemViewModel() { ItemType = ITEM_TYPE.PURCHASE_NO_ITEM });
            }
        }

        /// <summary>
        /// Same flow as ParseNonSubscriptionHistory, but reads subscriptionCount and
        /// SubscriptionInfo and produces subscription item types.
        /// </summary>
        private void ParseSubscriptionHistory(JsonObject jRsp)
        {
            BillingLogger.Start();
            int iCount = Utils.JsonParser.ParsingInt(jRsp, "subscriptionCount", 0);
            if (iCount > 0 && jRsp.ContainsKey("SubscriptionInfo") && jRsp["SubscriptionInfo"] != null)
            {
                IList<JsonNode> obj = jRsp["SubscriptionInfo"].AsArray();

                int arrayCnt = obj is not null ? obj.Count : 0;
                if (arrayCnt == 0)
                {
                    throw new System.Exception($"Abnormal Server Response. EndIdx:{historyResponseModel.EndIdx},SubCount:{iCount},StartIndex{historyStartIndex}");
                }

                for (int i = 0; i < arrayCnt; ++i)
                {
                    BillingLogger.Info("-------SubscriptionInfo" + (i + 1).ToString());
                    HistoryItemModel subInfo = HistoryItemViewModelParse.ParseSubDetailItem(obj is not null ? obj[i].AsObject() : null);
                    if (subInfo is null)
                    {
                        throw new System.NullReferenceException(string.Format("parse SubscriptionInfo {0} failed", i));
                    }

                    ViewModelList.Add(HistoryItemViewModelParse.CnvtModel2ViewModel(subInfo, ITEM_TYPE.SURSCRIPTION_ITEM));
                }
            }
            else
            {
                ViewModelList.Add(new BillingHistoryItemViewModel() { ItemType = ITEM_TYPE.SURSCRIPTION_NO_ITEM });
            }
        }

        public void ChangeCreditCardAuth(string changedCardId, string InvoiceID)
        {
            // The reply comes back on the viewID-scoped event that ChangeCreditCardAuthCB listens
            // to.
            serverAPIRequestManager.ChangeCreditCardAuth(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CHANGE_CARD_AUTH_CB", viewID), changedCardId, InvoiceID);
        }

        private void ChangeCreditCardAuthCB(object obj)
        {
            BillingLogger.Info();
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();

            ParseBase(jRsp);
            // Only the base status fields are taken from this reply.
            BillingLogger.Info(baseModel.Status + ":" + baseModel.Result + ":" + baseModel.ResultTitle);

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_HISTORY_CHANGE_CARD_AUTH_READY", viewID), "");
        }

        public void GetPayMethod()
        {
            serverAPIRequestManager.GetPayMethod(BillingEvent.GetUniqueEventName("EVENT_HISTORY_GET_PAYMETHOD_DATA_CB", viewID));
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

            // The view reads the parsed result from the base model after this event, since the
            // payload is null.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_HISTORY_GET_PAYMETHOD_DATA_READY", viewID), null);
        }
    }
}
