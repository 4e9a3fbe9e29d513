/*
 * Drives the account-authentication payment popup. It asks the server for an authentication code
 * and later for the payment status. Each request carries a callback event name made unique with
 * viewID, so only this view's instance handles the reply. Each overridden callback parses the JSON
 * reply into the shared base model with ParseBase. Status "100000" raises a view-specific READY
 * event; any other status raises PAY_BY_AUTH_CANCEL_OR_ERROR with the server's status, message and
 * title.
 */
using System.Text.Json.Nodes;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    ///  계좌 인증 결제 환불/취소 View의 ViewModel class
    /// </summary>
    public class BillingPayAuthPopupViewModel : BillingQRBaseViewModel
    {       
        /// <summary>
        ///  생성자
        /// </summary>
        /// <param name="couponSeq">쿠폰 ID</param>
        public BillingPayAuthPopupViewModel(string viewID, int CouponSeq, ProDetail proDetail) : base(viewID, CouponSeq, proDetail)
        {
            BillingLogger.Info();
        }

        /// <summary>
        ///  계좌 인증 인증 페이지에서 사용할 생성자
        /// </summary>
        /// <param name="viewID"></param>
        /// <param name="CouponSeq"></param>
        /// <param name="proDetail"></param>
        public BillingPayAuthPopupViewModel(string viewID, int CouponSeq, ProDetail proDetail, Interfaces.IRequestManager requestManager) : base(viewID, CouponSeq, proDetail, requestManager)
        {
            BillingLogger.Info();
        }

        /// <summary>
        /// 인증 코드 발급
        /// </summary>
        public override void GetPayAuthCode()
        {
            // Sends the coupon, the currently selected payment method and the product detail, so
            // the code is issued for this purchase.
            serverAPIRequestManager.GetPayAuthCode(couponSeq, PaymentManager.Instance.CurrentPayMethodID, BillingEvent.GetUniqueEventName("PAYMENT_AUTH_AUTH_CODE_CB", viewID), proDetail);
        }

        /// <summary>
        /// 결제 처리 (인증 완료 체크)
        /// </summary>
        /// <param name="authCode"></param>
        public override void GetPayAuthStatus(string authCode)
        {
            // Only the authCode is sent; the server looks up the payment from it and reports
            // whether authentication has finished.
            serverAPIRequestManager.GetPayAuthStatus(authCode, BillingEvent.GetUniqueEventName("PAYMENT_AUTH_CHECK_PAY_STATUS_CB", viewID));
        }

        /// <summary>
        /// 인증 코드 재 발급
        /// </summary>
        public override void GetPayAuthCodeAgain()
        {
            // Same request as GetPayAuthCode but with a different callback name, so the reply ends
            // in OnRequestPayAuthCodeAgainCB and raises CODE_AGAIN_READY instead of
            // AUTH_CODE_READY.
            serverAPIRequestManager.GetPayAuthCode(couponSeq, PaymentManager.Instance.CurrentPayMethodID, BillingEvent.GetUniqueEventName("PAYMENT_AUTH_CODE_AGAIN_CB", viewID), proDetail);
        }

        protected override void OnRequestPayAuthCodeCB(object obj)
        {
            BillingLogger.Info();
            // Both code callbacks share AuthCodeCB and differ only in the READY event they raise.
            AuthCodeCB(obj, "PAYMENT_AUTH_AUTH_CODE_READY");
        }
        protected override void OnRequestPayAuthCodeAgainCB(object obj)
        {
            BillingLogger.Info();
            AuthCodeCB(obj, "PAYMENT_AUTH_CODE_AGAIN_READY");
        }
        protected override void OnPayAuthStatusCB(object obj)
        {
            BillingLogger.Info();
            // A null or non-string reply is logged and dropped, so no READY or error event is
            // raised and the view keeps waiting.
            if(obj == null || (obj is string) != true)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            // Throws if the text is not a JSON object; nothing here catches it.
            var res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status: " + model.Status);
            if(model.Status == "100000")
            {
                // paymentStatus is read only on success; on failure the model keeps its previous
                // value.
                model.PaymentStatus = Utils.JsonParser.ParsingString(res, "paymentStatus");
                EventMediator.Trigger(BillingEvent.GetUniqueEventName("PAYMENT_AUTH_CHECK_PAY_STATUS_READY", viewID), null);
            }
            else
            {
                // Failure goes to the error popup path rather than the READY event.
                InvokeShowFeedbackPopupEvent(res);
            }
        }
        private void AuthCodeCB(object obj, string eventName)
        {      
            if(obj == null || (obj is string) != true)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }    

            var res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status: " + model.Status);
            if(model.Status == "100000")
            {
                // SetModelData copies the code fields from the reply into the model before READY
                // fires, so listeners can read them at once.
                SetModelData(res);
                EventMediator.Trigger(BillingEvent.GetUniqueEventName(eventName, viewID), null);
            }
            else
            {
                InvokeShowFeedbackPopupEvent(res);
            }
        }

        /// <summary>
        ///  AccountTransfer 결제 중 터진 에러팝업 내용 넘겨주기 
        /// </summary>
        /// <param name="res"></param>
        private void InvokeShowFeedbackPopupEvent(JsonObject res)
        {
            BillingLogger.Start();
            // Reloads status, result, title and the popup title flag from res, so the event
            // arguments always match this reply.
            ParseBase(res);
            
            // PopUpTitleYN is passed explicitly, so the constructor's default "Y" applies only
            // when a caller leaves it out.
            PayWithGatewayCancelOrErrorEventArgs args = new PayWithGatewayCancelOrErrorEventArgs(
                model.Status, model.Result, 
                model.ResultTitle, model.PopUpTitleYN);
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("PAY_BY_AUTH_CANCEL_OR_ERROR", viewID), args);
        }

    }
}
