/*
 * Contract for sending billing server requests. Every method returns void and takes a
 * callbackEventName, so no result comes back from the call itself; the name is how the caller says
 * where the outcome should be reported. Several methods take an auth code, invoice ID or card ID
 * as input, so the caller must already hold that value from an earlier step.
 */
using com.quavilor.tv.CSBilling.Core;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core.Interfaces
{
    public interface IRequestManager
    {
        void RequestRegisterPhoneNumAuth(string callbackEventName);

        void CheckZipCodeValidation(string zipCode, string payMethod, string callbackEventName);

        void PaymentInit(string callbackEventName, string payMethodID);

        /// <summary>
        /// Takes paging as two ints, a page size and a start index, ahead of the request type and
        /// app ID.
        /// </summary>
        void PurchaseHistory(int ipagesize, int istartidx, string strReqType, string strAppid, string callbackEventName);

        void CancelPayment(string invoiceID, string callbackEventName);

        void CancelForQuavilorPay(string invoiceID, string callbackEventName);

        void CancelSubscription(string cancelSubscriptionId, string callbackEventName);

        void DoCalculate(string invoiceId, string availableminprice, string couponId, System.Collections.Generic.List<PaymentGiftCard> giftCardId, string callbackEventName);

        /// <summary>
        /// RequestPayWithAccessToken takes the same parameters in the same order, so the two can be
        /// swapped at a call site without other changes.
        /// </summary>
        void RequestPay(int CouponSeq, int GiftCardSeq, string payMethodID, string callbackEventName, ProDetail model);

        void RequestPayWithAccessToken(int CouponSeq, int GiftCardSeq, string payMethodID, string callbackEventName, ProDetail model);

        void RequestDummyPay(string callbackEventName);

        void RegisterPaymentBenefit(string invoiceID, string availableminprice, string benefitId, string callbackEventName);

        void RegisterBenefitInPromotionCode(string benefitId, string callbackEventName);

        void ApplySubscriptionCoupon(string couponID, string callbackEventName);

        void GetAuthCode(string strPaymethod, string callbackEventName);

        void CheckIfGCCTokenCreate(string authCode, string callbackEventName);

        void CheckIfKCCTokenCreate(string bgwTid, string callbackEventName);

        void CheckIfPPTokenCreate(string authCode, string callbackEventName);

        void GetPayMethod(string callbackEventName);

        void DeletePaymethod(string payMethodID, string callbackEventName);

        void ShowSubscriptionNameListPopupWithCreditCard(string payMethodID, string callbackEventName);

        void ShowSubscriptionNameListPopupWithPP(string callbackEventName);

        void RequestCheckAsyncPaymentProcessForQuavilorPay(string invoiceId, string callbackEventName);

        void RequestCancelForQuavilorPay(string invoiceID, string callbackEventName);

        void ChangeEmail(string invoiceID, string email, string callbackEventName);

        /// <summary>
        /// Unlike most methods here, callbackEventName comes first; because all three parameters
        /// are strings, arguments passed in the wrong order still compile.
        /// </summary>
        void ChangeCreditCardAuth(string callbackEventName, string CardID, string subscriptionId);

        void UpdateZIPCode(string CardID, string ZIPCode, string callbackEventName);
        /// <summary>
        /// Takes the card number, expiry date, security code and ZIP code as plain strings, in that
        /// order, before the callback name.
        /// </summary>
        void RegisterPaymethod(string cardNumber, string expirationDate, string securityCode, string ZIPCode, string callbackEventName);

        void RequestPromotionalCodes(string callbackEventName);

        void RequestBillingHelperVersion(string callbackEventName);

        void RequestCheckNetworkOnline(string callbackEventName);

        void GetPayAuthCode(int CouponSeq, string payMethodID, string callbackEventName, ProDetail proDetail);

        void GetPayAuthStatus(string authCode, string callbackEventName);

        /// <summary>
        /// The QR methods for payment and PIN setup take lastAuthCode after the callback name,
        /// while their status methods take authCode before it.
        /// </summary>
        void GetQRForPaymentAuthCode(string callbackEventName, string lastAuthCode);

        void GetQRForPaymentAuthStatus(string authCode, string callbackEventName);

        void CancelQRPayment(string callbackEventName, string lastAuthCode);

        void GetQRForSetupPINAuthCode(string callbackEventName, string lastAuthCode);

        void GetQRForSetupPINAuthStatus(string authCode, string callbackEventName);

        void GetPINCodePublicKey(string callbackEventName);

        void PinValidate(string callbackEventName, string encryptPINCode);
    }
}
