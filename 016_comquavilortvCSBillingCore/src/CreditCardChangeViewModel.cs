/*
 * Backs a screen for switching the card used on an invoice: it builds a selectable list of payment
 * methods and sends the change request. Init shares one CreditCardChangeModel with the base class
 * and subscribes two viewID-scoped callbacks, whose names the request methods pass to
 * serverAPIRequestManager so replies come back here. Each callback parses the base fields of the
 * JSON reply and fires a READY event. PrepareLinearViewData works only from PaymentManager's
 * ExtendedGCCList, wrapping each entry in an item view model and marking the current card as
 * selected.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core
{
    public class CreditCardChangeViewModel : BillingBaseViewModel
    {
        private CreditCardChangeModel model;

        // View 와 ModelView 간 데이터 오버헤드를 줄이기 위해, (View 리포지토리에 구현된 ModelView 파일은 View에 self-model 은 제공하지 않고 최소한의 APIProperty 만 제공 for External AP View)
        // View 리포지토리에 ViewModel 대신 ModelView 파일을 구현한 경우,  모델에 대한 참조를 유지 할 수 있는 View에 전용 List로 제공
        private string viewID = "";//Do NOT remove this into Constructor function parameter. If you do do this, EventMediator.Trigger, EventMediator.On update are needed in ViewController side
        /// <summary>
        /// Holds BillingPaymentInfoItemViewModel instances typed as object; the setter lets the
        /// view swap the list, and PrepareLinearViewData then clears and refills whichever list is
        /// assigned.
        /// </summary>
        public List<System.Object> ItemViewModelList
        {
            get { return this.itemViewModelList; }
            set { this.itemViewModelList = value; }
        }
        private List<System.Object> itemViewModelList = new List<System.Object>();


        public CreditCardChangeViewModel(string viewID) { Init(viewID); }
        public CreditCardChangeViewModel(string viewID,IRequestManager requestManager) : base(requestManager) { Init(viewID); }
        private void Init(string viewID)
        {
            this.viewID = viewID;

            // Both fields refer to the same model object, so values set through baseModel are
            // visible through model.
            baseModel = model = new CreditCardChangeModel();

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_GET_PAYMETHOD_DATA_CB", viewID), GetPayMethodCB);

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_AUTH_CB", viewID), ChangeCreditCardAuthCB);
        }

        public void Dispose()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_GET_PAYMETHOD_DATA_CB", viewID), GetPayMethodCB);

            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_AUTH_CB", viewID), ChangeCreditCardAuthCB);
        }


        public void ChangeCreditCardAuth(string changedCardId, string InvoiceID)
        {
            // Here the callback event name goes first, followed by the new card id and the invoice
            // id.
            serverAPIRequestManager.ChangeCreditCardAuth(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_AUTH_CB", viewID), changedCardId, InvoiceID);
        }

        public void GetPayMethod()
        {
            serverAPIRequestManager.GetPayMethod(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_GET_PAYMETHOD_DATA_CB", viewID));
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

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_GET_PAYMETHOD_DATA_READY", viewID));
        }

        private void ChangeCreditCardAuthCB(object obj)
        {
            BillingLogger.Info("");
            // A null or non-string payload returns here without firing the READY event.
            if (obj == null || (obj as string) == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            JsonObject jRsp = JsonNode.Parse(obj as string).AsObject();

            this.ParseBase(jRsp);

            // The status is only logged; the READY payload is an empty string, so the outcome is
            // held only in the parsed base fields.
            BillingLogger.Info(baseModel.Status + ":" + baseModel.Result + ":" + baseModel.ResultTitle);
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_CHANGE_CREDIT_CARD_AUTH_READY", viewID), "");
        }



        public void PrepareLinearViewData(string curCardId)
        {
            BillingLogger.Start("");
            // Cleared before the null check, so a null ExtendedGCCList leaves the view with an
            // empty list.
            ItemViewModelList.Clear();


            List<BillingPayMethodInfo> cardList = PaymentManager.Instance.ExtendedGCCList;
            if (cardList == null)
            {
                BillingLogger.Info("cardList is null!");
                return;
            }

            for (int i = 0; i < cardList.Count; i++)
            {
                BillingPayMethodInfo item = cardList[i];

                BillingPaymentInfoItemModel tmpModel = new BillingPaymentInfoItemModel();
                {
                    tmpModel.PaymethodID = item.PaymethodID;
                    tmpModel.NormalIcon = item.GetNormalIcon();
                    tmpModel.FocusIcon = item.GetFocusedIcon();
                    tmpModel.Sub1Text = item.GetMainTitle();
                    tmpModel.Sub2Text = item.GetSubTitle();
                    tmpModel.CompanyName = item.GetCompanyName();
                    tmpModel.NavigateClassName = item.GetRegisterPageViewID();
                    tmpModel.GAEventLabel = item.GetGAEventLabel();
                    tmpModel.KPILogID = item.GetKPILogID();

                    // A card is selected only if PaymentManager still reports it alive and its id
                    // equals curCardId: with ids A and B and curCardId B, B is selected when alive
                    // and nothing is selected otherwise.
                    if (PaymentManager.Instance.IsAlive(tmpModel.PaymethodID))
                    {
                        if (tmpModel.PaymethodID == curCardId)
                            tmpModel.IsSelected = true;
                    }
                }

                // Each entry gets its own view model, stored as object, so the list keeps the same
                // order as ExtendedGCCList.
                object itemViewModel = new BillingPaymentInfoItemViewModel(tmpModel);
                ItemViewModelList.Add(itemViewModel);
            }
        }
    }
}
