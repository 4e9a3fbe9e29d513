/*
 * Fetches a user's gift cards and coupons, registers new benefits and applies coupons. The parsed
 * lists are kept in the model, and a flat display list is kept in ItemViewModelList. Each public
 * request gives the server request manager a per-view callback name that Init subscribed. The
 * matching callback parses the reply, and on a status equal to Result100000 it updates the model
 * lists and rebuilds the display list through PrepareViewListData; then it fires a per-view ready
 * event. Dispose drops the three subscriptions. MakeDeepLinkReturnData is separate and only
 * formats results already collected into a JSON string.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPromotionCodesViewModel : BillingBaseViewModel
    {
        private BillingPromotionCodeModel model = new BillingPromotionCodeModel();

        public string BenefitType => model.BenefitType;

        public string ActualPaymentDate { get; set; }
        public string InvoiceId { get; set; }

        /// <summary>
        /// Rebuilt from the model lists by PrepareViewListData. Read it after a ready event rather
        /// than holding items across a rebuild.
        /// </summary>
        public List<BillingPromotionCodesItemViewModel> ItemViewModelList = new List<BillingPromotionCodesItemViewModel>();

        private string viewID = "";

        /// <summary>
        /// Coupon id of the pending apply request; the callback removes the coupon whose BenefitId
        /// matches it. Only one id is held, so a second ApplySubscriptionCoupon before the first
        /// reply replaces it.
        /// </summary>
        private string applyCouponId = "";

        public BillingPromotionCodesViewModel(string viewID)
        {
            Init(viewID);
        }

        public BillingPromotionCodesViewModel(string viewID, IRequestManager requestManager)
            : base(requestManager)
        {
            Init(viewID);
        }

        /// <summary>
        /// Shared by both constructors. It points the base class at this model and subscribes the
        /// three callbacks under names combined with viewID, the same names the requests send.
        /// </summary>
        public void Init(string viewID)
        {
            baseModel = this.model;
            this.viewID = viewID;

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PROMOTION_CODE_CB", viewID), RequestPromotionalCodesCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_P_CB", viewID), RegisterServiceBenifitCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_APPLY_COUPON_CB", viewID), ApplySubscriptionCouponCB);
        }

        public void Dispose()
        {
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PROMOTION_CODE_CB", viewID), RequestPromotionalCodesCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_P_CB", viewID), RegisterServiceBenifitCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_APPLY_COUPON_CB", viewID), ApplySubscriptionCouponCB);
        }

        /*
        Apply coupon
        */
        public void ApplySubscriptionCoupon(string couponID)
        {
            applyCouponId = couponID;
            serverAPIRequestManager.ApplySubscriptionCoupon(couponID, BillingEvent.GetUniqueEventName("EVENT_APPLY_COUPON_CB", viewID));
        }

        /*
        register benifit
        */
        public void RegisterServiceBenifit(string benefitId)
        {
            serverAPIRequestManager.RegisterBenefitInPromotionCode(benefitId, BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_P_CB", viewID));
        }

        /// <summary>
        /// Builds the JSON by string concatenation. Counts are written as quoted strings, and list
        /// items are joined with commas except after the last. For one result with InvoiceId A and
        /// ActualPaymentDate D, the coupon part reads
        /// "AppliedCouponCount":"1","AppliedCouponList":[{"InvoiceID":"A","NextPaymentDate":"D"}].
        /// An empty list gives a count of "0" and [].
        /// </summary>
        public string MakeDeepLinkReturnData(List<BillingApplyCouponResultDataModel> applyCouponResultList, List<string> registeredBenefitList)
        {
            BillingLogger.Info("");
            var resultJson = "{";
            resultJson += "\"AppliedCouponCount\":\"" + applyCouponResultList.Count.ToString() + "\",";
            resultJson += "\"AppliedCouponList\":[";
            if (applyCouponResultList.Count > 0)
            {
                for (int i = 0; i < applyCouponResultList.Count; i++)
                {
                    resultJson += ("{\"InvoiceID\":\"" + applyCouponResultList[i].InvoiceId + "\",\"NextPaymentDate\":\"" + applyCouponResultList[i].ActualPaymentDate + "\"}");
                    if (i < applyCouponResultList.Count - 1)
                    {
                        resultJson += ",";
                    }
                }
            }

            resultJson += "],";

            resultJson += "\"RegisteredBenefitCount\":\"" + registeredBenefitList.Count.ToString() + "\",";
            resultJson += "\"RegisteredBenefitList \":[";
            if (registeredBenefitList.Count > 0)
            {
                for (int i = 0; i < registeredBenefitList.Count; i++)
                {
                    resultJson += ("\"" + registeredBenefitList[i] + "\"");
                    if (i < registeredBenefitList.Count - 1)
                    {
                        resultJson += ",";
                    }
                }
            }
            resultJson += "]}";

            BillingLogger.Info(resultJson);
            return resultJson;
        }

        private void ApplySubscriptionCouponCB(object obj)
        {
            BillingLogger.Info("ApplySubscriptionCouponCB");
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var jRsp = JsonNode.Parse((obj as string)!)!.AsObject();
            ParseBase(jRsp);
            // On success the applied coupon leaves CouponList and CouponCount is reset from the
            // remaining entries, so the display list loses that coupon. On failure the lists and
            // applyCouponId stay as they were.
            if (Status == Result100000)
            {
                InvoiceId = Utils.JsonParser.ParsingString(jRsp, "invoiceId");
                ActualPaymentDate = Utils.JsonParser.ParsingString(jRsp, "actualPaymentDate");
                model.CouponList.RemoveAll(c => c.BenefitId == applyCouponId);
                model.CouponCount = model.CouponList.Count;
                PrepareViewListData();
                applyCouponId = "";
            }

            // Fired on success and failure alike, with an empty string payload. A non-string reply
            // returns earlier and fires nothing.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_APPLY_COUPON_DATA_READY", viewID), "");
        }

        private void RegisterServiceBenifitCB(object obj)
        {
            BillingLogger.Info("RegisterServiceBenifitCB");
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var jRsp = JsonNode.Parse((obj as string)!)!.AsObject();
            ParseBase(jRsp);
            BillingLogger.Info(Status + ":" + Result + ":" + ResultTitle);

            // Counts and BenefitType are taken from every parsed reply, even a failed one, before
            // the status check.
            model.GiftCardCount = Utils.JsonParser.ParsingInt(jRsp, "giftCardCount");
            model.CouponCount = Utils.JsonParser.ParsingInt(jRsp, "couponCount");
            model.BenefitType = Utils.JsonParser.ParsingString(jRsp, "benefitType");

            BillingLogger.Info("GiftCardCount:" + model.GiftCardCount.ToString() + " CouponCount:" + model.CouponCount.ToString());

            if (Status == Result100000)
            {
                // Clearing first makes this reply replace both lists; without it, the
                // re-registered benefits would be appended to the old entries.
                model.GiftCardList.Clear();
                model.CouponList.Clear();

                ParsingGiftCardList(jRsp);
                ParsingCouponList(jRsp);
                PrepareViewListData();
            }

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_P_DATA_READY", viewID), "");
        }

        public void RequestPromotionalCodes()
        {
            serverAPIRequestManager.RequestPromotionalCodes(BillingEvent.GetUniqueEventName("EVENT_PROMOTION_CODE_CB", viewID));
        }

        private void RequestPromotionalCodesCB(object obj)
        {
            BillingLogger.Info("RequestPromotionalCodesCB");
            if (obj == null || !(obj is string))
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }

            var jRsp = JsonNode.Parse((obj as string)!)!.AsObject();
            ParseBase(jRsp);
            BillingLogger.Info($"status: {Status}, result: {Result}, resultTitle: {ResultTitle}");

            model.GiftCardCount = Utils.JsonParser.ParsingInt(jRsp, "giftCardCount");
            model.CouponCount = Utils.JsonParser.ParsingInt(jRsp, "couponCount");

            BillingLogger.Info("GiftCardCount:" + model.GiftCardCount.ToString() + " CouponCount:" + model.CouponCount.ToString());

            // Only a successful reply fills the lists. This path adds parsed entries to the model
            // lists without clearing them first.
            if (Status == Result100000)
            {
                ParsingGiftCardList(jRsp);
                ParsingCouponList(jRsp);
                PrepareViewListData();
            }

            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_PROMOTION_CODE_DATA_READY", viewID), "");
        }

        private void ParsingGiftCardList(JsonObject jRsp)
        {
            // The count field drives the loop, not the array length, so the array must hold at
            // least GiftCardCount entries; with a count of 3, indexes 0 to 2 are read. A count of
            // zero, or a missing or null array, leaves the list untouched.
            if (model.GiftCardCount > 0 && jRsp.ContainsKey("registeredGiftCards") && jRsp!["registeredGiftCards"] != null)
            {
                var giftCardJsonArray = jRsp!["registeredGiftCards"]!.AsArray();
                for (var i = 0; i < model.GiftCardCount; i++)
                {
                    BillingLogger.Info("-------registeredGiftCards" + (i + 1).ToString());
                    var giftCardInfo = BillingPromotionCodeParse.ParseGiftCard(giftCardJsonArray?[i]!.AsObject());
                    if (giftCardInfo == null)
                    {
                        // A null item stops parsing with the failing index in the message. Entries
                        // added before it stay in the list.
                        throw new System.NullReferenceException(string.Format("parse registeredGiftCards {0} failed", i));
                    }
                    model.GiftCardList.Add(giftCardInfo);
                }
            }
        }

        private void ParsingCouponList(JsonObject jRsp)
        {
            // Same rule as for gift cards: CouponCount entries are read from couponDetails, so a
            // count of zero or an absent array adds nothing.
            if (model.CouponCount > 0 && jRsp.ContainsKey("couponDetails") && jRsp!["couponDetails"] != null)
            {
                var couponJsonArray = jRsp!["couponDetails"]!.AsArray();
                for (var i = 0; i < model.CouponCount; i++)
                {
                    BillingLogger.Info("-------couponDetails" + (i + 1).ToString());
                    var couponInfo = BillingPromotionCodeParse.ParseCoupon(couponJsonArray?[i]!.AsObject());
                    if (couponInfo == null)
                    {
                        throw new System.NullReferenceException(string.Format("parse couponDetails {0} failed", i));
                    }
                    BillingLogger.Info(couponInfo.Title ?? "");
                    model.CouponList.Add(couponInfo);
                }
            }
        }

        private void PrepareViewListData()
        {
            BillingLogger.Info("");
            // The list is rebuilt from scratch each time, so items from an earlier rebuild are
            // discarded along with their UniqueIds.
            ItemViewModelList.Clear();

            // Coupons come before gift cards: two coupons and one gift card give the order coupon,
            // coupon, gift card.
            if (model.CouponList.Count > 0)
            {
                BillingLogger.Info("model.CouponList.Count:" + model.CouponList.Count.ToString());
                foreach (var model in model.CouponList)
                {
                    BillingPromotionCodesItemViewModel itemviewModel = new BillingPromotionCodesItemViewModel();
                    itemviewModel.ItemType = PROMOTION_ITEM_TYPE.COUPON_ITEM;
                    itemviewModel.Model = model;
                    ItemViewModelList.Add(itemviewModel);
                }
            }

            if (model.GiftCardList.Count > 0)
            {
                BillingLogger.Info("model.GiftCardList.Count:" + model.GiftCardList.Count.ToString());
                foreach (var model in model.GiftCardList)
                {
                    BillingPromotionCodesItemViewModel itemviewModel = new BillingPromotionCodesItemViewModel();
                    itemviewModel.ItemType = PROMOTION_ITEM_TYPE.GIFT_CARD_ITEM;
                    itemviewModel.Model = model;
                    ItemViewModelList.Add(itemviewModel);
                }
            }

            // When both lists are empty, a single placeholder item without a Model is added, so
            // the list is never empty after a rebuild.
            if ((model.CouponList.Count + model.GiftCardList.Count) == 0)
            {
                BillingPromotionCodesItemViewModel itemviewModel = new BillingPromotionCodesItemViewModel();
                itemviewModel.ItemType = PROMOTION_ITEM_TYPE.GIFT_CARD_AND_COUPON_NO_ITEM;
                ItemViewModelList.Add(itemviewModel);
            }
        }
    }
}
