/*
 * Holds user and card input as strings: id, credential, phone, card number, expiry month and year,
 * CVV, nickname, CPF, ZIP code and e-mail, plus a flag for saving the phone number.
 */
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingUser
    {
        public BillingUser()
        {
            UserId = "";
            UserCredential = "";
            PhoneNum = "";
            // Card number, expiry and CVV are plain strings with no masking or validation here.
            CardNumber = "";
            CardExMonth = "";
            CardExYear = "";
            CardCVV = "";
            NickName = "";
            CPF = "";
            ZipCode = "";
            IsSavePhoneNum = false;
            Email = "";
        }

        public string UserId { get; set; }

        public string UserCredential { get; set; }

        public string PhoneNum { get; set; }

        public string CardNumber { get; set; }

        public string CardExMonth { get; set; }

        public string CardExYear { get; set; }

        public string CardCVV { get; set; }

        public string NickName { get; set; }

        public string CPF { get; set; }

        public string ZipCode { get; set; }

        public bool IsSavePhoneNum { get; set; }

        public string Email { get; set; }
    }
}
