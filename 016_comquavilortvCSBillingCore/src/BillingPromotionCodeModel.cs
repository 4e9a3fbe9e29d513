/*
 * Models a promotion code screen: coupons and gift cards share one item type with title, content,
 * due date, ids, apply and subscribe flags and currency symbol fields, and the screen model holds
 * a list and a count for each, plus a benefit type.
 */
using System.Collections.Generic;
namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPromotionCodesItemModel
    {
        /// <summary>
        /// Every string starts empty rather than null.
        /// </summary>
        public BillingPromotionCodesItemModel()
        {
            Title = "";
            Content = "";
            DueDate = "";
            BenefitId = "";
            Description = "";
            AppName = "";
            UseType = "";
            ApplyYN = "";
            SubscribeYN = "";
            CurrSmbl = "";
            CurrSmblPst = "";
        }

        public string Title { get; set; }

        public string Content { get; set; }

        public string DueDate { get; set; }

        public string BenefitId { get; set; }

        public string Description { get; set; }

        public string AppName { get; set; }

        public string UseType { get; set; }

        public string ApplyYN { get; set; }

        public string SubscribeYN { get; set; }

        public string CurrSmbl { get; set; }

        public string CurrSmblPst { get; set; }
    }

    public class BillingPromotionCodeModel : BillingBaseModel
    {
        public BillingPromotionCodeModel()
        {
            BenefitType = "";
            CouponCount = 0;
            GiftCardCount = 0;
            // Both lists are created empty and both counts start at zero; nothing here keeps
            // CouponCount equal to CouponList.Count or GiftCardCount equal to GiftCardList.Count.
            CouponList = new List<BillingPromotionCodesItemModel>();
            GiftCardList = new List<BillingPromotionCodesItemModel>();
        }

        public int CouponCount { get; set; }

        public int GiftCardCount { get; set; }

        public string BenefitType { get; set; }

        public List<BillingPromotionCodesItemModel> CouponList { get; set; }

        public List<BillingPromotionCodesItemModel> GiftCardList { get; set; }
    }
}
