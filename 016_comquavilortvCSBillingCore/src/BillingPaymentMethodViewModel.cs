/*
 * Builds the list shown on the payment-method screen and requests the method list from the
 * gateway. PrepareLinearViewData turns each alive method held by PaymentManager into an item
 * ViewModel. It marks the current method as selected and appends an "add new method" item unless
 * KCC is alive. GetPayMethod sends a request whose callback name is made unique with viewID. The
 * callback only parses the base status and raises a view-specific DATA_READY event, so the caller
 * must rebuild the list itself.
 */
using System;
using System.Text.Json.Nodes;
using static com.quavilor.tv.CSBilling.Core.Utils;
using BillingTextResources;
using System.Collections.Generic;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// 결제수단목록 화면의 ViewModel Class
    /// </summary>
    public class BillingPaymentMethodViewModel: BillingBaseViewModel
    {
        /// <summary>
        /// 결제수단 리스트 
        /// </summary>
        public List<Object> ItemViewModelList { get => itemViewModelList; set => itemViewModelList = value; }

        /// <summary>
        /// 페이지 진입 UI ID
        /// </summary>
        readonly string viewID = "";

        /// <summary>
        /// 결제수단목록 화면의 ViewModel과 연결된 model
        /// </summary>
        private readonly BillingPaymentMethodModel model = new BillingPaymentMethodModel();

        /// <summary>
        /// 결제수단 리스트
        /// </summary>
        private List<Object> itemViewModelList = new List<Object>();
        
        /// <summary>
        /// 생성자
        /// </summary>
        public BillingPaymentMethodViewModel(string viewID)
        {
            // viewID must be set before the subscription below, because it is part of the event
            // name; Dispose builds the same name to unsubscribe.
            this.viewID = viewID;
            baseModel = model;
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_CB", viewID), GetPayMethodCB);
        }

        /// <summary>
        /// 결제수단 별로 아이템 뷰에 뿌려줄 데이터를 생성하여 RootViewModel의 LinearData에 추가
        /// </summary>
        public void PrepareLinearViewData()
        {   
            BillingLogger.Start();
            // Clearing first keeps repeated calls from stacking duplicate items.
            ItemViewModelList.Clear();
            // Items follow the order of SortedAlivePayMethodInfos; an empty list yields either no
            // items or only the add item.
            for (int i = 0; i < PaymentManager.Instance.SortedAlivePayMethodInfos.Count; i++)
            {
                BillingPayMethodInfo payMethodInfo = PaymentManager.Instance.SortedAlivePayMethodInfos[i];
                BillingPaymentInfoItemModel itemModel = new BillingPaymentInfoItemModel();   
                                
                itemModel.PaymethodID = payMethodInfo.PaymethodID;
                itemModel.NormalIcon = payMethodInfo.GetNormalIcon();
                itemModel.FocusIcon = payMethodInfo.GetFocusedIcon();
                itemModel.Sub1Text = payMethodInfo.GetMainTitle();
                itemModel.Sub2Text = payMethodInfo.GetSubTitle();
                itemModel.CompanyName = payMethodInfo.GetCompanyName();
                itemModel.NavigateClassName = payMethodInfo.GetRegisterPageViewID();
                itemModel.GAEventLabel = payMethodInfo.GetGAEventLabel();
                itemModel.KPILogID = payMethodInfo.GetKPILogID();

                // The item is marked selected only when it is the current method and is still
                // alive; otherwise the model's default selection stays.
                if(PaymentManager.Instance.IsCurrentPayMethodID(itemModel.PaymethodID) && PaymentManager.Instance.IsAlive(itemModel.PaymethodID))
                {
                    itemModel.IsSelected = true;
                }
                ItemViewModelList.Add(new BillingPaymentInfoItemViewModel(itemModel));
            }   

            bool isKCCAlive = PaymentManager.Instance.IsKCCAlive;
            BillingLogger.Info($"isKCCAlive: {isKCCAlive}");
            // Example: three alive methods and KCC not alive gives four items, the last being the
            // add item; with KCC alive the list stops at three.
            if(isKCCAlive == true)
            {
                return;
            }

            // The add item gets only icons and a title; its PaymethodID and navigation fields keep
            // the model's defaults.
            BillingPaymentInfoItemModel modelAdd = new BillingPaymentInfoItemModel();
            modelAdd.NormalIcon = PaymethodReosurce.LOCAL_ADD_METHOD_IMG;
            modelAdd.FocusIcon = PaymethodReosurce.LOCAL_ADD_METHOD_FOCUS_IMG;
            modelAdd.Sub1Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CDJUN_ADD_NEW_METHOD");
            ItemViewModelList.Add(new BillingPaymentInfoItemViewModel(modelAdd));
        }
        
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_CB", viewID), GetPayMethodCB);
        }
            
        /// <summary>
        /// 결제수단 리스트를 GW(GateWay) 서버로 요청
        /// </summary>
        public void GetPayMethod()
        {
            RequestManager.Instance.GetPayMethod(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_CB", viewID));
        }

        /// <summary>
        /// 요청한 결제수단 리스트를 내려줌
        /// </summary>
        /// <param name="obj">응답 JSON</param>
        private void GetPayMethodCB(object obj)
        {
            BillingLogger.Info();
            if(obj == null || (obj is string) != true)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            // Raised after any string reply, whatever its status; the list is not rebuilt here.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_PRELAUNCH_GET_PAYMETHOD_DATA_READY", viewID), null);
        }
    }
}
