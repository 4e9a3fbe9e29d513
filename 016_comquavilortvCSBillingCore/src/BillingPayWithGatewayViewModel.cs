/*
 * Runs the payment request for the gateway payment screen and turns the gateway reply into one of
 * three events: purchase done, invalid ZIP code, or cancel/error with popup text. RequestPay picks
 * the token-based or plain request by payment method type, and both use the fixed callback name
 * PAY_BY_GATEWAY_DATA_CB. PurchaseViewModel must be set first, because both the request and the
 * callback dereference it and the product detail it supplies. On success the stored invoice ID is
 * later copied to the return data by AddInvoiceIdAndCouponIdToReturnData.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core.Interfaces;
using static com.quavilor.tv.CSBilling.Core.Utils;
using TextResources = BillingTextResources.TextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// GetWay 결제 Cancel 또는 Error
    /// </summary>
    public class PayWithGatewayCancelOrErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Server status code, or "1160003" when the reply has none.
        /// </summary>
        public string ResultCode;

        public string ResultMsg;

        public string NoticeTitle;

        /// <summary>
        /// Passed through as received; the constructor defaults it to "Y" when omitted.
        /// </summary>
        public string PopUpTitleYN;

        public PayWithGatewayCancelOrErrorEventArgs(string resultCode, string resultMsg, string noticeTitle, string popUpTitleYN = "Y")
        {
            ResultCode = resultCode;
            ResultMsg = resultMsg;
            NoticeTitle = noticeTitle;
            PopUpTitleYN = popUpTitleYN;
        }
    }

    
    /// <summary>
    /// 게이트웨이 결제 화면의 ViewModel Class
    /// </summary>
    public class BillingPayWithGatewayViewModel : BillingBaseViewModel
    {
        /// <summary>
        /// 상세상품정보 데이터
        /// </summary>
        ProDetail model;

        /// <summary>
        /// 프로모션코드 및 선물카드 적용 후 선물카드/쿠폰의 ID
        /// </summary>
        int couponSeq;

        /// <summary>
        /// 프로모션코드 및 선물카드 적용 후 선물카드/쿠폰의 ID
        /// </summary>
        int giftCardSeq;

        /// <summary>
        /// 게이트웨이 서버와 통신하는 RequestManager
        /// </summary>
        IRequestManager gatewayServerAPIRequestManager;
        
        /// <summary>
        /// 프로모션코드 및 선물카드 적용 후 선물카드/쿠폰의 ID
        /// </summary>
        public int CouponSeq { get {return couponSeq; } set { couponSeq = value; } }

        /// <summary>
        /// 프로모션코드 및 선물카드 적용 후 선물카드/쿠폰의 ID
        /// </summary>
        public int GiftCardSeq { get { return giftCardSeq; } set { giftCardSeq = value; } }

        
        /// <summary>
        /// 결제화면 ViewModel
        /// </summary>
        BillingPurchaseViewModel parentPurchaseViewModel;

        /// <summary>
        /// Setting this also caches the parent's ProductDetails in model, so a null value throws
        /// here.
        /// </summary>
        public BillingPurchaseViewModel PurchaseViewModel
        {
            get { return parentPurchaseViewModel; }
            set
            {
                parentPurchaseViewModel = value;
                model = parentPurchaseViewModel.ProductDetails;
            }
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public BillingPayWithGatewayViewModel()
        {
            // Without an injected manager the shared RequestManager instance is used.
            gatewayServerAPIRequestManager = RequestManager.Instance;
            Init();
        }

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="requestManager"></param>
        public BillingPayWithGatewayViewModel(IRequestManager requestManager) : base(requestManager)
        {
            gatewayServerAPIRequestManager = requestManager;
            Init();
        }

        /// <summary>
        /// 변수 초기화
        /// </summary>
        public void Init()
        {
            // The event name is not made unique per view, so every live instance that has run Init
            // receives each gateway reply.
            EventMediator.On("PAY_BY_GATEWAY_DATA_CB", OnRequestPaymentCB);
        }
        
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            model = null;
            parentPurchaseViewModel = null;
            // Unsubscribes the handler; without it this instance keeps receiving gateway replies
            // after the screen closes.
            EventMediator.Remove("PAY_BY_GATEWAY_DATA_CB", OnRequestPaymentCB);
        }

        /// <summary>
        /// 게이트웨이 결제 화면의 결제수단에 해당하는 API 호출
        /// </summary>
        public void RequestPay()
        {
            BillingLogger.Start();
            // PaymethodType.eWSP uses the access-token request; every other type uses the plain
            // request with the same arguments.
            if(PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eWSP)
            {
                gatewayServerAPIRequestManager.RequestPayWithAccessToken(CouponSeq, GiftCardSeq, PaymentManager.Instance.CurrentPayMethodInfo.PaymethodID, "PAY_BY_GATEWAY_DATA_CB", parentPurchaseViewModel.ProductDetails);
            }
            else
            {
                gatewayServerAPIRequestManager.RequestPay(CouponSeq, GiftCardSeq, PaymentManager.Instance.CurrentPayMethodInfo.PaymethodID, "PAY_BY_GATEWAY_DATA_CB", parentPurchaseViewModel.ProductDetails);
            }
        }

        /// <summary>
        /// 게이트웨이 서버와 통신 후 결과 처리
        /// </summary>
        /// <param name="obj">응답 JSON</param>
        private void OnRequestPaymentCB(object obj)
        {
            BillingLogger.Info();
            // A null or non-string reply is dropped with no event, leaving the screen waiting.
            if(obj == null || (obj is string) != true)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var res = JsonNode.Parse(obj as string).AsObject();
            // Missing fields fall back to a generic network-error message and error title, so the
            // purchase ViewModel always has popup text.
            parentPurchaseViewModel.Status = Utils.JsonParser.ParsingString(res, "status", "1160003");

            parentPurchaseViewModel.Result = Utils.JsonParser.ParsingString(res, "result", TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
            parentPurchaseViewModel.ResultTitle = Utils.JsonParser.ParsingString(res, "resultTitle", TextResources.Resources.COM_SID_ERROR_KR_ERROR);
            parentPurchaseViewModel.PopUpTitleYN = Utils.JsonParser.ParsingString(res, "popUpTitleYN", "Y");
            // The success branch reads model.Status, the status on the cached ProDetail, not the
            // value just stored on the purchase ViewModel.
            BillingLogger.Info("status: " + model.Status);
            if(model.Status == "100000")
            {
                model.InvoiceId = Utils.JsonParser.ParsingString(res, "invoiceId");
            }
            else
            {
                // An invalid-ZIP status raises only PAYMENT_ZIPCODE_INVALID and returns, so
                // neither the done event nor the error popup fires.
                bool isNeedToShowChangeZIPCodePopup = FeedbackReturnModeManager.IsZIPCodeInvalidError(model.Status);
                BillingLogger.Info($"isNeedToShowChangeZIPCodePopup: {isNeedToShowChangeZIPCodePopup}");
                if(isNeedToShowChangeZIPCodePopup == true)
                {
                    InvokeZipCodeInvalid();
                    return;
                }
            }
            // This final choice reads the status straight from the reply, so the done event
            // depends on the JSON, not on the model.
            if(Utils.JsonParser.ParsingString(res, "status") == "100000")
            {
                InvokePurchaseDoneEvent();
            }
            else
            {
                // Same fallbacks as those stored above, so the popup shows the same text the
                // purchase ViewModel holds.
                string ResultCode = Utils.JsonParser.ParsingString(res, "status", "1160003");
                string ResultMsg = Utils.JsonParser.ParsingString(res, "result", TextResources.Resources.TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN);
                string NoticeTitle = Utils.JsonParser.ParsingString(res, "resultTitle", TextResources.Resources.COM_SID_ERROR_KR_ERROR);
                string popUpTitleYN = Utils.JsonParser.ParsingString(res,"popUpTitleYN", "Y");
                InvokeShowFeedbackPopupEvent(ResultCode, ResultMsg, NoticeTitle, popUpTitleYN);
            }
        }

        /// <summary>
        /// 게이트웨이 서버에서 응답된 invoiceID 값과 결제창에서 넘겨준 usedCouponId값을 리턴 데이터에 저장
        /// </summary>
        public void AddInvoiceIdAndCouponIdToReturnData()
        {
            BillingLogger.Start();

            // Relies on InvoiceId set by a successful callback; before that it passes whatever
            // ProDetail already held.
            BillingReturnDataManager.Instance.AddInvoiceIdToReturnData(model.InvoiceId);
            // The coupon ID is resolved through the purchase ViewModel from CouponSeq, so
            // CouponSeq must be set before this call.
            BillingReturnDataManager.Instance.AddUsedCouponIdToReturnData(parentPurchaseViewModel.GetCouponId(CouponSeq));
        }

        /// <summary>
        /// 결제 성공시 상위 View에 알려줌.
        /// </summary>
        private void InvokePurchaseDoneEvent()
        {
            BillingLogger.Start();
            EventMediator.Trigger("PAY_BY_GATEWAY_PURCHASE_DONE", null);
        }
        
        /// <summary>
        /// 게이트웨이 결제 시 에러 띄어질 popup view로 이동하기 위한 eventBroadcasting
        /// </summary>
        private void InvokeShowFeedbackPopupEvent(string ResultCode, string ResultMsg, string NoticeTitle, string popUpTitleYN = "Y")
        {
            BillingLogger.Start();

            PayWithGatewayCancelOrErrorEventArgs args = new PayWithGatewayCancelOrErrorEventArgs(ResultCode, ResultMsg, NoticeTitle, popUpTitleYN);                        
            EventMediator.Trigger("PAY_BY_GATEWAY_CANCEL_OR_ERROR", args);
        }

        /// <summary>
        /// ZIP값이 잘못됨을 알림
        /// </summary>
        private void InvokeZipCodeInvalid()
        {
            BillingLogger.Start();
            
            EventMediator.Trigger("PAYMENT_ZIPCODE_INVALID", null);
        }
    }
}
