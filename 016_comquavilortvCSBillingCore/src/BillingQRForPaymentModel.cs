namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Shared by the QR payment, PIN setup, PayPal login, add-card-on-website and pay-auth popup
    /// models. All strings start empty and IsPinExist starts false.
    /// </summary>
    public class BillingQRBaseModel : BillingBaseModel
    {
        public bool IsPinExist { get; set; }

        public string AuthCode { get; set; } = string.Empty;

        /// <summary>
        /// 체크아웃창을 띄우기 위한 도메인 주소
        /// </summary>
        public string CheckoutDomain { get; set; } = string.Empty;

        /// <summary>
        /// qr 이미지 url 주소(ex:/ho/qr/retrieveTokenForQR/image/lsMWidewr0tZzdA6103358456918)
        /// </summary>
        public string QrCode { get; set; } = string.Empty;

        /// <summary>
        /// Timeout and MaxRetryCount are text; parse them before using them as numbers.
        /// </summary>
        public string Timeout { get; set; } = string.Empty;

        public string TokenStatus { get; set; } = string.Empty;

        public string PaymentStatus { get; set; } = string.Empty;

        public string CardId { get; set; } = string.Empty;

        /// <summary>
        /// 실제 딥링크 풀주소(ex:share://id=QR%20Code&type=30&data=www.google.com)
        /// </summary>
        public string DeeplinkUrl { get; set; } = string.Empty;

        /// <summary>
        /// 체크아웃창을 띄우기 위한 주소(ex:/checkout/qrcode.do)
        /// </summary>
        public string WebBillingClientPayUrl { get; set; } = string.Empty;

        public string MaxRetryCount { get; set; } = string.Empty;

        public string InvoiceId { get; set; } = string.Empty;

        /// <summary>
        /// 인증창을 띄우기 위한 도메인 주소(ex:/checkout/qrcode-pin.do)
        /// </summary>
        public string WebBillingClientPinUrl { get; set; } = string.Empty;

        /// <summary>
        /// COMPLETE:최초로 가드 설정 완료, DISABLED가드비번 설정 요청왔으나 최소 1분에 1회, PIN확인과정이 아직 필요없는 기간, ENABLE:PIN확인 필요
        /// </summary>
        public string PinStatus { get; set; } = string.Empty;
    }

    /// <summary>
    /// Adds nothing; all QR payment fields come from BillingQRBaseModel.
    /// </summary>
    public class BillingQRForPaymentModel : BillingQRBaseModel
    {
        public BillingQRForPaymentModel()
        {
        }
    }
}
