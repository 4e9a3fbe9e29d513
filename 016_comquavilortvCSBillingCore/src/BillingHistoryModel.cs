/*
 * Models a purchase history screen: HistoryItemModel holds one order's product, price, payment and
 * cancellation details, and BillingHistoryModel adds counters, a check value and a list of
 * canceled subscriptions to the shared status fields. Item strings default to empty rather than
 * null.
 */
using System.Collections.Generic;


namespace com.quavilor.tv.CSBilling.Core
{
    public class HistoryItemModel
    {
        public HistoryItemModel()
        {
            // Seq starts at -1, not 0, so an item whose sequence was never assigned differs from
            // one whose sequence is zero.
            Seq = -1;
            IsCancelStatus = false;
            IsAppliedStatus = false;
            InvoiceId = "";
            AppId = "";
            ProductId = "";
            ProductTitle = "";
            ProductType = "";
            OrderTime = "";
            ProductPeriod = "";
            ProductPrice = "";
            V_ProductPrice = "";
            ProductCurrencyCode = "";
            CurrSmbl = "";
            CurrSmblPst = "";
            NextPaymentTime = "";
            NextPaymentPrice = "";
            V_NextPaymentPrice = "";
            AppliedTime = "";
            LimitEndTime = "";
            RemainTime = "";
            CancelTime = "";
            CancellableYN = "";
            PayMethod = "";
            // PayMethodItem is the one reference left null here; code reading its fields must
            // check it first.
            PayMethodItem = null;
            SubscriptionId = "";
        }

        public int Seq { get; set; }

        /// <summary>
        /// IsCancelStatus and IsAppliedStatus are separate flags, so nothing here stops both being
        /// true at once.
        /// </summary>
        public bool IsCancelStatus { get; set; }

        public bool IsAppliedStatus { get; set; }

        public string InvoiceId { get; set; }

        public string AppId { get; set; }

        public string ProductId { get; set; }

        public string ProductTitle { get; set; }

        public string ProductType { get; set; }

        public string OrderTime { get; set; }

        public string ProductPeriod { get; set; }

        public string ProductPrice { get; set; }

        public string V_ProductPrice { get; set; }

        public string ProductCurrencyCode { get; set; }

        public string CurrSmbl { get; set; }

        public string CurrSmblPst { get; set; }

        public string NextPaymentTime { get; set; }

        public string NextPaymentPrice { get; set; }

        public string V_NextPaymentPrice { get; set; }

        public string AppliedTime { get; set; }

        public string LimitEndTime { get; set; }

        public string RemainTime { get; set; }

        public string CancelTime { get; set; }

        public string CancellableYN { get; set; }
        public string PayMethod { get; set; }

        /// <summary>
        /// Holds a PaymentMethodInfos from BillingUserPaymentMethodModel.cs; null until something
        /// assigns it.
        /// </summary>
        public PaymentMethodInfos PayMethodItem { get; set; }

        public string SubscriptionId { get; set; }
    }

    public class BillingHistoryModel : BillingBaseModel
    {
        public BillingHistoryModel()
        {
            // TotalCount and EndIdx start at zero; nothing here ties them to the size of
            // canceledSubscriptionList.
            TotalCount = 0;
            EndIdx = 0;
            CheckValue = "";
            // The list is created up front so callers can add to it without a null check.
            canceledSubscriptionList = new List<BillingCanceledSubscriptionModel>();
        }

        public int TotalCount { get; set; }

        public int EndIdx { get; set; }

        public string CheckValue { get; set; }

        public List<BillingCanceledSubscriptionModel> canceledSubscriptionList { get; set; }
    }
}
