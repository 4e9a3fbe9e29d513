/*
 * Holds one promotion entry for display and turns gift-card and coupon JSON objects into item
 * models. BillingPromotionCodeParse maps each JSON object into a BillingPromotionCodesItemModel.
 * The view model wraps that model and adds an item type, a count, a selection flag and a fresh
 * identifier. Its read-only properties pass model fields through and fall back to an empty string
 * while Model is null.
 */
using System;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPromotionCodesItemViewModel
    {
        public string UniqueId { get; }
        public string status { get; set; }
        public string strResultInfo { get; set; }
        public string strResultTitle { get; set; }
        public PROMOTION_ITEM_TYPE ItemType { get; set; }
        public int ItemCount { get; set; }
        public bool Selected { get; set; }

        public BillingPromotionCodesItemModel? Model { get; set; } = null;

        public BillingPromotionCodesItemViewModel()
        {
            // A new GUID per instance, so rebuilding a list gives every item a new UniqueId, even
            // when it wraps the same model.
            UniqueId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// The no-items placeholder has no Model, so every pass-through property on it returns an
        /// empty string.
        /// </summary>
        public string Title => Model != null ? Model.Title : "";
        public string Content => Model != null ? Model.Content : "";
        public string DueDate => Model != null ? Model.DueDate : "";
        public string BenefitId => Model != null ? Model.BenefitId : "";
        public string Description => Model != null ? Model.Description : "";
        public string AppName => Model != null ? Model.AppName : "";
        public string UseType => Model != null ? Model.UseType : "";
        public string ApplyYN => Model != null ? Model.ApplyYN : "";
        public string SubscribeYN => Model != null ? Model.SubscribeYN : "";
        public string CurrSmbl => Model != null ? Model.CurrSmbl : "";
        public string CurrSmblPst => Model != null ? Model.CurrSmblPst : "";
    }

    class BillingPromotionCodeParse
    {
        /// <summary>
        /// Returns null only when the input is null. Gift-card fields land in generic slots:
        /// displayName becomes Title, the balance amount becomes Content, and giftCardCode becomes
        /// BenefitId.
        /// </summary>
        public static BillingPromotionCodesItemModel? ParseGiftCard(JsonObject? giftCards)
        {
            BillingLogger.Info("");
            if (giftCards == null)
            {
                return null;
            }

            BillingPromotionCodesItemModel item = new BillingPromotionCodesItemModel();
            item.Title = Utils.JsonParser.ParsingString(giftCards, "displayName", "");
            item.Content = Utils.JsonParser.ParsingString(giftCards, "v_balanceAmount", "");
            item.DueDate = Utils.JsonParser.ParsingString(giftCards, "userExpireDateGMT0", "");
            item.BenefitId = Utils.JsonParser.ParsingString(giftCards, "giftCardCode", "");
            item.Description = Utils.JsonParser.ParsingString(giftCards, "displayDescription", "");
            item.AppName = Utils.JsonParser.ParsingString(giftCards, "appName", "");
            item.UseType = Utils.JsonParser.ParsingString(giftCards, "useType", "");
            item.CurrSmbl = Utils.JsonParser.ParsingString(giftCards, "currSmbl", "");
            item.CurrSmblPst = Utils.JsonParser.ParsingString(giftCards, "currSmblPst", "");


            return item;
        }

        /// <summary>
        /// Coupon fields use the parser's two-argument overload. ApplyYN and SubscribeYN are set
        /// here but not for gift cards, and the currency fields are left unset.
        /// </summary>
        public static BillingPromotionCodesItemModel? ParseCoupon(JsonObject? couponInfo)
        {
            BillingLogger.Info("");
            if (couponInfo == null)
            {
                return null;
            }

            BillingPromotionCodesItemModel item = new BillingPromotionCodesItemModel();
            item.Title = Utils.JsonParser.ParsingString(couponInfo, "couponName");
            item.DueDate = Utils.JsonParser.ParsingString(couponInfo, "useValidEndDate");
            item.ApplyYN = Utils.JsonParser.ParsingString(couponInfo, "applyYN");
            item.SubscribeYN = Utils.JsonParser.ParsingString(couponInfo, "subscribeYN");
            item.BenefitId = Utils.JsonParser.ParsingString(couponInfo, "couponId");
            item.Content = "";
            // Content stays empty unless productDetail is present and non-null; then it takes that
            // object's appName. A productDetail that is not a JSON object makes AsObject throw.
            if (couponInfo.ContainsKey("productDetail") && couponInfo!["productDetail"] != null)
            {
                item.Content = Utils.JsonParser.ParsingString(couponInfo!["productDetail"]!.AsObject(), "appName");
            }

            return item;
        }
    }
}
