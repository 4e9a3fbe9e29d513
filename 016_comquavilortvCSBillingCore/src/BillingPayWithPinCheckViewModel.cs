/*
 * Handles the two-step PIN check before a payment. GetPINCodePublicKey fetches a public key. The
 * caller encrypts the entered PIN with it and passes the result to PinValidate. Replies arrive on
 * fixed event names registered in the constructor and are parsed into a model shared with the base
 * class. Every well-formed reply raises a READY event, whatever its status, and the view then
 * reads the exposed properties.
 */
using System.Text.Json.Nodes;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPayWithPinCheckViewModel : BillingBaseViewModel
    {
        /// <summary>
        /// Assigned to baseModel in the constructor, so ParseBase writes status fields into this
        /// same object.
        /// </summary>
        private readonly BillingPayWithPinCheckModel model = new BillingPayWithPinCheckModel();
        
        /// <summary>
        /// Public key
        /// </summary>
        public string PublicKey { get { return model.PublicKey; } }

        /// <summary>
        /// 입력한 핀코드와 저장되어 있는 pin 코드의 일치 여부
        /// </summary>
        public bool IsPinIdentical { get { return model.IsPinIdentical; } }

        /// <summary>
        /// 입력값 검증 시도 횟수
        /// </summary>
        public string RetryCount { get { return model.RetryCount; } }

        /// <summary>
        /// 입력값 검증 시도 횟수 최대 허용치
        /// </summary>
        public string MaxRetryCount { get { return model.MaxRetryCount; } }

        /// <summary>
        /// 생성자
        /// </summary>
        public BillingPayWithPinCheckViewModel()
        {
            baseModel = model;
            // Handlers are registered on construction and stay active until Dispose removes them.
            EventMediator.On("PIN_CODE_GET_PUBLIC_KEY_STATUS_CB", GetPINCodePublicKeyCB);
            EventMediator.On("PIN_CODE_VERIFY_STATUS_CB", GetPINCodeVerifyCB);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            EventMediator.Remove("PIN_CODE_GET_PUBLIC_KEY_STATUS_CB", GetPINCodePublicKeyCB);
            EventMediator.Remove("PIN_CODE_VERIFY_STATUS_CB", GetPINCodeVerifyCB);
        }

        /// <summary>
        /// 공개키 요청
        /// </summary>
        public void GetPINCodePublicKey()
        {
            RequestManager.Instance.GetPINCodePublicKey("PIN_CODE_GET_PUBLIC_KEY_STATUS_CB");
        }
        
        /// <summary>
        /// PIN 코드 검증과 결제 처리
        /// </summary>
        /// <param name="encryptPINCode">암호화된 핀코드</param>
        public void PinValidate(string encryptPINCode)
        {
            // Only the encrypted PIN is sent, so the PublicKey from the earlier call is needed to
            // produce it.
            RequestManager.Instance.PinValidate("PIN_CODE_VERIFY_STATUS_CB", encryptPINCode);
        }
        
        /// <summary>
        /// 공개 키 CB
        /// </summary>
        /// <param name="obj"></param>
        private void GetPINCodePublicKeyCB(object obj)
        {
            BillingLogger.Info();
            // Malformed replies return before the READY event, so the view gets no notice.
            if(obj == null || (obj is string) != true)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status: " + model.Status);
            // PublicKey is updated only on status "100000"; on failure it keeps its previous
            // value, which starts as the model's default.
            if("100000" == model.Status)
            {
                model.PublicKey = Utils.JsonParser.ParsingString(res, "publicKey");
            }
            // Raised on success and failure alike; listeners must check the status themselves.
            EventMediator.Trigger("PIN_CODE_GET_PUBLIC_KEY_STATUS_READY", null);
        }

        /// <summary>
        /// 인증 코드 CB
        /// </summary>
        /// <param name="obj"></param>
        private void GetPINCodeVerifyCB(object obj)
        {
            BillingLogger.Info();
            if(obj == null || (obj is string) != true)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var res = JsonNode.Parse(obj as string).AsObject();
            ParseBase(res);
            BillingLogger.Info("status: " + model.Status);
            if("100000" == model.Status)
            {
                // isPinIdentical, retryCount and maxRetryCount are read only on success; the
                // counts stay strings exactly as received.
                model.IsPinIdentical = Utils.JsonParser.ParsingBool(res, "isPinIdentical");
                model.RetryCount = Utils.JsonParser.ParsingString(res, "retryCount");
                model.MaxRetryCount = Utils.JsonParser.ParsingString(res, "maxRetryCount");
            }
            // Raised whatever the status, like the public-key READY event.
            EventMediator.Trigger("PIN_CODE_VERIFY_STATUS_READY", null);
        }
    }
}
