/*
 * Contract for the object that holds one payment's state: the item, the user, the invoice ID, the
 * PaymentState and the pay methods on offer, including PayPal, credit cards, BillingKorCreditCard
 * and BillingQuavilorPay. Pay methods are looked up by string ID, and SetPayMethodInfo and
 * UpdatePayMethodInfo take pay method data as a JSON string.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.Core.Interfaces
{
    public interface IPaymentManager
    {
        PaymentItem PayItem { get; }

        BillingUser UserInfo { get; }

        string InvoiceId { get; set; }

        /// <summary>
        /// Writable, and since PaymentState names share values, reading back ePayStateCancel gives
        /// the same value as WinExit or Cancel.
        /// </summary>
        PaymentState PayState { get; set; }

        BillingPayMethodInfo PayPal { get; }

        List<BillingCreditCard> AliveGCCList { get; }

        List<BillingPayMethodInfo> ExtendedGCCList { get; }

        BillingKorCreditCard KorCreditCard { get; }

        BillingQuavilorPay QuavilorPay { get; }

        bool IsCurrentPayMethodKSP { get; }

        bool IsLastPayMethodSupport { get; }

        bool IsLastPayMethodAlive { get; }

        bool IsExistSupportPayMethod { get; }

        bool IsExistAlivePayMethod { get; }

        int NumberOfSelectablePaymentMethod { get; }

        int NumberOfAlivePayMethod { get; }

        string LastPayMethodID { get; }

        BillingPayMethodInfo CurrentPayMethodInfo { get; }

        BillingPayMethodInfo OnlyAlivePayMethodInfo { get; }

        BillingPayMethodInfo OnlySupportPayMethodInfo { get; }

        List<BillingPayMethodInfo> SortedPayMethodInfos { get; }

        string CreditCardProcessType { get; }

        /// <summary>
        /// Strings rather than numbers, matching the string availableminprice parameter taken by
        /// DoCalculate and RegisterPaymentBenefit.
        /// </summary>
        string AvailableMinimumPrice { get; }
        string V_AvailableMinimumPrice { get; }

        string CurrentPayMethodStringDefine { get; }

        string CurrentPayMethodID { get; set; }

        void SaveLastPayMethod();

        bool IsNotExistZipCode(string payMethodID);

        BillingPayMethodInfo GetPayMethodInfo(string payMethodID);

        BillingCreditCard GetCreditCardBy(string ID);

        void AddCreditCard(string cardID);

        bool DeleteCreditCard(string cardID);

        bool IsAlive(string payMethodID);

        bool IsSupport(PaymethodType paymentMethodType);

        bool IsCurrentPayMethodID(string payMethodID);

        void SetPayMethodInfo(string jsonStringData);

        void UpdatePayMethodInfo(string jsonStringData);

        bool ParsePaymentDetails(string details);
    }
}
