/*
 * Models a purchase screen: ProDetail holds one product's title, price, tax, final amount, next
 * payment, popup flags, and the coupons and gift cards that can be applied with their savings,
 * while PaymentCoupon and PaymentGiftCard each describe one list entry. Amounts are kept as
 * strings, and many come in pairs with a V_ twin.
 */
using System.Collections.Generic;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// One coupon entry: a sequence number starting at 0, plus type, id, name, actual payment date,
    /// amount and rate strings starting empty.
    /// </summary>
    public class PaymentCoupon
    {
        public PaymentCoupon()
        {
            CouponSeq = 0;
            CouponType = "";
            CouponId = "";
            CouponName = "";
            ActualPaymentDate = "";
            V_CouponAmount = "";
            CouponRate = "";
        }

        public int CouponSeq { get; set; }

        public string CouponType { get; set; }

        public string CouponId { get; set; }

        public string CouponName { get; set; }

        public string ActualPaymentDate { get; set; }

        public string V_CouponAmount { get; set; }

        public string CouponRate { get; set; }
    }

    /// <summary>
    /// One gift card entry: a sequence number starting at 0, plus code, name, expiry date and
    /// balance strings starting empty.
    /// </summary>
    public class PaymentGiftCard
    {
        public PaymentGiftCard()
        {
            GiftCardSeq = 0;
            GiftCardCode = "";
            DisplayName = "";
            UserExpireDateGMT0 = "";
            BalanceAmount = "";
            V_BalanceAmount = "";
        }

        public int GiftCardSeq { get; set; }

        public string GiftCardCode { get; set; }

        public string DisplayName { get; set; }

        public string UserExpireDateGMT0 { get; set; }

        public string BalanceAmount { get; set; }

        public string V_BalanceAmount { get; set; }
    }

    /// <summary>
    /// Inherits the shared status fields and explicitly runs the base constructor before setting
    /// its own defaults.
    /// </summary>
    public class ProDetail : BillingBaseModel
    {
        public ProDetail() : base()
        {
            EMail = "";
            InitStatus = "";
            // IsEU and IsFreeTrial are the only bool flags here; every other indicator, such as
            // PopYN or TaxIncludeYN, is a string.
            IsEU = false;
            PopYN = "";
            PopCode = "";
            PopMesg = "";

            InvoiceId = "";
            ProductId = "";
            ProductTitle = "";
            ProductDesc = "";
            ProductType = "";
            ProductPeriod = "";

            ProductCurrencyCode = "";
            CurrSmbl = "";
            CurrSmblPst = "";
            TaxIncludeYN = "";

            ProductPrice = "";
            V_ProductPrice = "";
            TaxAmount = "";
            V_TaxAmount = "";
            FinalAmount = "";
            V_FinalAmount = "";

            NextPaymentDate = "";
            PaymentCycle = "";
            PaymentCycleFrq = "";

            // The counts start at zero while CouponList stays null, unlike the screen lists
            // elsewhere that start empty; check for null before iterating.
            CouponCount = 0;
            // MarkingCouponId is separate from the list, so nothing here requires it to match an
            // entry in CouponList.
            MarkingCouponId = "";
            CouponList = null;

            // Same as for coupons: GiftCardCount is zero and GiftCardList null until something
            // sets them.
            GiftCardCount = 0;
            MarkingGiftCardCode = "";
            GiftCardList = null;

            // All saving, remaining and final amounts start empty; nothing here computes one from
            // another, so each must be filled from outside.
            CouponSavingAmount = "";
            V_CouponSavingAmount = "";
            GiftCardSavingAmount = "";
            V_GiftCardSavingAmount = "";
            GiftCardRemainingAmount = "";
            V_GiftCardRemainingAmount = "";
            FinalTaxAmount = "";
            V_FinalTaxAmount = "";
            FinalSavingAmount = "";
            V_FinalSavingAmount = "";

            BenefitType = "";
            IsFreeTrial = false;
            PayAuthenticationType = "";
            
        }

        public string EMail { get; set; }

        public string InitStatus { get; set; }

        public bool IsEU { get; set; }

        public string PopYN { get; set; }

        public string PopCode { get; set; }
        public string PopMesg { get; set; }

        public string InvoiceId { get; set; }

        public string ProductId { get; set; }

        public string ProductTitle { get; set; }

        public string ProductDesc { get; set; }

        public string ProductType { get; set; }

        /// <summary>
        /// NextPaymentDate, PaymentCycle and PaymentCycleFrq are plain strings with no parsing
        /// here; callers interpret them.
        /// </summary>
        public string NextPaymentDate { get; set; }

        public string PaymentCycle { get; set; }

        public string PaymentCycleFrq { get; set; }

        public string ProductPeriod { get; set; }

        public string ProductPrice { get; set; }
        public string V_ProductPrice { get; set; }

        public string ProductCurrencyCode { get; set; }

        public string CurrSmbl { get; set; }
        public string CurrSmblPst { get; set; }

        public string TaxAmount { get; set; }

        public string V_TaxAmount { get; set; }

        public string TaxIncludeYN { get; set; }

        public string FinalAmount { get; set; }

        public string V_FinalAmount { get; set; }

        public int CouponCount { get; set; }

        public string MarkingCouponId { get; set; }

        public List<PaymentCoupon> CouponList { get; set; }

        public int GiftCardCount { get; set; }

        public string MarkingGiftCardCode { get; set; }

        public List<PaymentGiftCard> GiftCardList { get; set; }

        public string CouponSavingAmount { get; set; }

        public string V_CouponSavingAmount { get; set; }

        public string GiftCardSavingAmount { get; set; }

        public string V_GiftCardSavingAmount { get; set; }

        public string GiftCardRemainingAmount { get; set; }

        public string V_GiftCardRemainingAmount { get; set; }

        public string FinalTaxAmount { get; set; }

        public string V_FinalTaxAmount { get; set; }

        public string FinalSavingAmount { get; set; }

        public string V_FinalSavingAmount { get; set; }

        public string BenefitType { get; set; }

        public bool IsFreeTrial { get; set; }

        public string PayAuthenticationType { get; set; }
    }
}
