/*
 * Backs a card management screen: it lists the user's live credit cards, requests deletion of a
 * card, and fetches the subscription names linked to a card. Init shares one CardManagementModel
 * with the base class and subscribes three viewID-scoped callbacks, whose names the request
 * methods pass to serverAPIRequestManager. Each callback parses the reply's base fields, updates
 * the model where needed, and fires a matching READY event so the view can read CardList,
 * SubscriptionNameList and the popup flag. PrepareCardListData builds CardList from PaymentManager
 * without any server call. Dispose removes the three handlers.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core.Interfaces;


namespace com.quavilor.tv.CSBilling.Core
{
    public class CardManagementViewModel : BillingBaseViewModel
    {
        private CardManagementModel model;

        /// <summary>
        /// Returned by reference, so the view and the model share one list and changes from
        /// PrepareCardListData show up directly.
        /// </summary>
        public List<CardManagementItemModel> CardList { get { return model.CardList; } }
        public List<string> SubscriptionNameList { get { return model.SubscriptionNameList; } }

        // View 와 ModelView 간 데이터 오버헤드를 줄이기 위해, (View 리포지토리에 구현된 ModelView 파일은 View에 self-model 은 제공하지 않고 최소한의 APIProperty 만 제공 for External AP View)
        // View 리포지토리에 ViewModel 대신 ModelView 파일을 구현한 경우,  모델에 대한 참조를 유지 할 수 있는 View에 전용 List로 제공
        private string viewID = "";//Do NOT remove this into Constructor function parameter. If you do do this, EventMediator.Trigger, EventMediator.On update are needed in ViewController side
        /// <summary>
        /// Set only by DeleteCreditCardAuthCB; it keeps its last value until the next delete reply
        /// arrives.
        /// </summary>
        private bool isNeedToShowSubscriptionNameListPopup;
        public bool IsNeedToShowSubscriptionNameListPopup
        {
            get { return this.isNeedToShowSubscriptionNameListPopup; }
        }

        /// <summary>
        /// True whenever the last stored list has at least one name: ["A"] gives Count 1 and true,
        /// an empty list gives false.
        /// </summary>
        public bool IsUnDeletableCardAsUsedForSubscription
        {
            get { return SubscriptionNameList.Count > 0; }
        }

        public CardManagementViewModel(string viewID) { Init(viewID); }
        public CardManagementViewModel( string viewID, IRequestManager requestManager ) : base(requestManager) { Init(viewID); }
        private void Init(string viewID)
        {
            this.viewID = viewID;

            // Both fields refer to the same model object, so values set through baseModel are
            // visible through model.Status.
            baseModel = model = new CardManagementModel();

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_GET_PAYMETHOD_DATA_CB", viewID), GetPayMethodCB);

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_DELETE_CREDIT_CARD_AUTH_CB", viewID), DeleteCreditCardAuthCB);

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_CB", viewID), ShowSubscriptionNameListPopupCB);
        }

        public void Dispose()
        {
            // Each Remove uses the same name and handler as its On in Init; a mismatch would leave
            // the handler subscribed.
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_GET_PAYMETHOD_DATA_CB", viewID), GetPayMethodCB);

            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_DELETE_CREDIT_CARD_AUTH_CB", viewID), DeleteCreditCardAuthCB);

            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_CB", viewID), ShowSubscriptionNameListPopupCB);
        }


        public void GetPayMethod()
        {
            serverAPIRequestManager.GetPayMethod(BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_GET_PAYMETHOD_DATA_CB", viewID));
        }
        private void GetPayMethodCB(object obj)
        {
            BillingLogger.Info("");

            //Example
            //{"Status":"0","Result":"Success","Callapi_cnt":"0"}
            if (obj == null || (obj as string) == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();
            this.ParseBase(jRsp);

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_GET_PAYMETHOD_DATA_READY", viewID));
        }


        public void DeleteCreditCardAuth(string cardId)
        {
            // The reply goes to DeleteCreditCardAuthCB through the event name subscribed in Init.
            serverAPIRequestManager.DeletePaymethod(cardId, BillingEvent.GetUniqueEventName("EVENT_DELETE_CREDIT_CARD_AUTH_CB", viewID) );
        }

        private void DeleteCreditCardAuthCB(object obj)
        {
            BillingLogger.Info("");
            //{	"Status":"0","Result":"Success",
            //	"SubscriptionNameList":["NETFLIX","Hulu"],//SubscriptionNameList does exist only Status is 141 = PROMO_CONFIRM_ENDDT_ERR( used card for subscription)
            //  "Callapi_cnt":"0"}
            if (obj == null || (obj as string) == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();
            this.ParseBase(jRsp);
            BillingLogger.Info(baseModel.Status + ":" + baseModel.Result + ":" + baseModel.ResultTitle);

            // The flag comes from FeedbackReturnModeManager's check of the parsed Status; when it
            // is false the subscription list is not touched and keeps the names from the previous
            // reply.
            this.isNeedToShowSubscriptionNameListPopup = FeedbackReturnModeManager.IsFailToRemoveSubscribedCard(model.Status);

            if (this.isNeedToShowSubscriptionNameListPopup)
            {
                this.UpdateSubscriptionNameList(jRsp);
            }

            // The READY payload is an empty string whatever the status, so the outcome is held
            // only in the model and the popup flag.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_DELETE_CREDIT_CARD_AUTH_READY", viewID), "");

        }

        public void ShowSubscriptionNameListPopup(string cardId)
        {
            serverAPIRequestManager.ShowSubscriptionNameListPopupWithCreditCard(cardId, BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_CB", viewID));

        }

        private void ShowSubscriptionNameListPopupCB(object obj)
        {
            BillingLogger.Info("");

            //{"Result":"Success",
            // "SubscriptionNameList":["188"],
            // {"Result":"Success",
            // "Callapi_cnt":"0"}
            if (obj == null || (obj as string) == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();
            this.ParseBase(jRsp);
            BillingLogger.Info("Status: " + baseModel.Status + ", Result: " + baseModel.Result);

            // Unlike the delete callback, this refreshes the list whatever Status the reply
            // carries.
            UpdateSubscriptionNameList(jRsp);

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_CARD_MANAGEMENT_SHOW_SUBCRIPTIONLIST_POPUP_READY", viewID), "");
        }

        private void UpdateSubscriptionNameList(JsonObject jRsp)
        {
            BillingLogger.Info("");
            // Clearing first means a reply without the key, with a null value, or with a non-array
            // value leaves the list empty rather than holding old names.
            this.model.SubscriptionNameList.Clear();
            if (jRsp.ContainsKey("subscriptionNameList") && jRsp["subscriptionNameList"] != null)
            {
                BillingLogger.Info($"subscriptionNameList: {jRsp["subscriptionNameList"]}");
                JsonArray jSubList = jRsp["subscriptionNameList"] as JsonArray;
                if (jSubList != null)
                {
                    foreach (JsonNode node in jSubList)
                    {
                        // Each array element is stored as its ToString() text in reply order;
                        // duplicates are kept.
                        model.SubscriptionNameList.Add(node.ToString());
                    }
                }
            }
        }

        public void PrepareCardListData()
        {
            BillingLogger.Info("");

            // Cleared first so repeated calls rebuild the list instead of appending to it.
            CardList.Clear();

            // Only PaymentManager's AliveGCCList feeds this list; none of the callbacks above
            // change CardList.
            List<BillingCreditCard> cardList = PaymentManager.Instance.AliveGCCList;
            foreach (BillingCreditCard item in cardList)
            {
                CardManagementItemModel tmpModel = new CardManagementItemModel();
                {
                    tmpModel.CardId = item.PaymethodID;
                    tmpModel.CardAccountLast4Number = item.CC4Num;
                    tmpModel.CardName = item.CCName;
                    tmpModel.ZipCode = item.CCZipCode;
                    tmpModel.CardType = item.CCType;
                    tmpModel.ItemType = CARD_LIST_ITEM_TYPE.CARD_LIST_ITEM;
                }
                CardList.Add(tmpModel);
            }

            BillingLogger.Info($"CardList.Count: {CardList.Count}");
            // With no live cards a single CARD_LIST_NO_ITEM placeholder is added, so when this
            // method returns CardList holds at least one entry: 0 cards give 1 placeholder, 3
            // cards give 3 card items and no placeholder.
            if ( CardList.Count == 0)
            {
                CardManagementItemModel tmpModel = new CardManagementItemModel();
                {
                    tmpModel.ItemType = CARD_LIST_ITEM_TYPE.CARD_LIST_NO_ITEM;
                }
                CardList.Add(tmpModel);
            }
        }
    }
}
