using System.Text.Json.Nodes;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    ///  PayPal 결제/카드 등록 View의 ViewModel class
    /// </summary>
    public class BillingPaypalLoginViewModel : BillingQRBaseViewModel
    {
       /// <summary>
       ///  생성자
       /// </summary>
       /// <param name="viewID"></param>
        public BillingPaypalLoginViewModel(string viewID) : base(viewID)
        {
            BillingLogger.Info();
        }

        /// <summary>
        ///  생성자
        /// </summary>
        /// <param name="viewID"></param>
        /// <param name="requestManager"></param>
        public BillingPaypalLoginViewModel(string viewID, Interfaces.IRequestManager requestManager, Interfaces.IPaymentManager testPaymentManager) : base(viewID, requestManager, testPaymentManager)
        {
            BillingLogger.Info();
        }
                
        /// <summary>
        /// Payment method에 의해 넘겨받은 access Token값으로 token 생성 가능한지 체크 
        /// </summary>
        /// <param name="code"></param>
        public override void CheckIfTokenCreate(string code)
        {
            // The callback event name is built from viewID and must match the base class
            // subscription for this view.
            serverAPIRequestManager.CheckIfPPTokenCreate(code, BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_TOKEN_CREATE_CB", viewID));
        }

        /// <summary>
        /// Token 생성여부 CallBack.
        /// </summary>
        /// <param name="obj"></param>
        protected override void OnCheckIfTokenCreateCB(object obj)
        {
            // Parsing may return early on a null or non-string response.
            ParsingTokenCreateResult(obj);
            // READY fires even when parsing returned early or the status was not success.
            // Listeners must check Status and TokenStatus themselves.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_CHECK_IF_ADDED_CARD_READY", viewID), null); 
        }

        /// <summary>
        /// 상태값 파싱(성공여부/FB여부)
        /// </summary>
        /// <param name="obj"></param>
        void ParsingTokenCreateResult(object obj)
        {
            if(obj == null || (obj is string) != true)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }
            var res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status: " + model.Status);
            // TokenStatus is written only on success. Otherwise it keeps its earlier value.
            if(model.Status == "100000")
            {
                model.TokenStatus = Utils.JsonParser.ParsingString(res, "tokenStatus");
            }

        }

    }
}
