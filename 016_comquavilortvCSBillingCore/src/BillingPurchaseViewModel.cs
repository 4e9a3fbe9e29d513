/*
 * Drives the purchase screen for one view. It sends payment-init, calculate and
 * benefit-registration requests through the base class's request manager, parses each JSON reply
 * into a single ProDetail model, and exposes that model through read-only properties and
 * price-formatting helpers. Each request carries an event name made unique by viewID, and Init
 * subscribes matching callbacks so replies come back here; Dispose must remove them with the same
 * viewID. The normal order is PaymentInit, whose successful reply fills InvoiceId and the coupon
 * data and then chains DoCalculate; that reply fills the amounts used by the display and
 * price-rule checks. Results reach the UI only as triggered events, and some values are also
 * copied into the PaymentManager singleton.
 */
using System;
using System.Collections.Generic;
using com.quavilor.tv.CSBilling.Core.Interfaces;
using System.Text.Json;
using System.Text.Json.Nodes;
using BillingTextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingPurchaseViewModel : BillingBaseViewModel
    {
        /// <summary>
        /// Single model instance created in Init and shared with the base class. Every parser
        /// writes into it and nearly every property reads from it, so values from an earlier reply
        /// remain until a later reply overwrites them.
        /// </summary>
        ProDetail model;        
        /// <summary>
        /// Source of the country code used by IsNeedPurchaseDisclaimer. It is either the
        /// TVStatusGetter singleton or the getter passed to the second constructor.
        /// </summary>
        ITVStatusGetter tVStatusGetter;
        /// <summary>
        /// True only when Status equals "100000", the same code each parser compares model.Status
        /// against before reading its fields.
        /// </summary>
        public bool IsAPIResponseSuccess {
            get { return "100000" == Status; }
        }
        /// <summary>
        /// Reads the PaymentManager singleton, not this model, so it reflects whatever payment
        /// methods that manager currently holds; with one or zero methods this is false.
        /// </summary>
        public bool IsNeedToDrawChangePaymethod {
            get
            {
                return PaymentManager.Instance.NumberOfSelectablePaymentMethod > 1;
            }
        }
        public bool IsNeedShowPayAuthPopup {
            // Compares against the literal "PIN_PBP". PayAuthenticationType is filled only by a
            // successful calculate reply.
            get { return model.PayAuthenticationType == "PIN_PBP"; }
        }
        public bool IsFreeTrialProduct { 
            get { return model.IsFreeTrial; } 
        }
        public bool IsTaxIncluded {
            // Only the exact string "Y" counts; "y", "N" or an empty value all give false.
            get { return model.TaxIncludeYN == "Y" ? true : false; }
        }
        public int CouponCount {
            get { return model.CouponCount; }
        }
        public int GiftCardCount {
            get { return model.GiftCardCount; }
        }
        /// <summary>
        /// The Dbl properties convert the string amounts with Utils.JsonParser.DoubleTryParse so
        /// callers can compare numbers; the string forms remain the stored values.
        /// </summary>
        public double DblGiftCardSavingAmount {
            get { return Utils.JsonParser.DoubleTryParse(this.GiftCardSavingAmount); }
        }
        public double DblCouponSavingAmount {
            get { return Utils.JsonParser.DoubleTryParse(this.CouponSavingAmount); }
        }
        public double DblFinalAmount {
            get { return Utils.JsonParser.DoubleTryParse(this.FinalAmount); }
        }
        /// <summary>
        /// Unlike the other Dbl properties, this one reads the minimum price from PaymentManager
        /// rather than from the model.
        /// </summary>
        public double DblAvailableMinPrice {
            get { return Utils.JsonParser.DoubleTryParse(GetAvailableMinPrice()); }
        }
        public double DblGiftCardRemainingAmount {
            get { return Utils.JsonParser.DoubleTryParse(this.GiftCardRemainingAmount); }
        }
        public double DblFinalSavingAmount {
            get { return Utils.JsonParser.DoubleTryParse(this.FinalSavingAmount); }
        }
        public string PayAuthenticationType {
            get { return model.PayAuthenticationType; }
        }
        public string CurrSmbl {
            get { return model.CurrSmbl; }
        }
        public string CurrSmblPst {
            get { return model.CurrSmblPst; }
        }
        public string PopYN {
            get { return model.PopYN; }
        }
        public string PopMesg {
            get { return model.PopMesg; }
        }
        public string ProductTitle {
            get { return model.ProductTitle; }
        }
        public string ProductType {
            get { return model.ProductType; }
        }
        public string NextPaymentDate {
            get { return model.NextPaymentDate; }
        }
        public string PaymentCycle {
            get { return model.PaymentCycle; }
        }
        public string FinalAmount {
            get { return model.FinalAmount; }
        }
        public string MarkingCouponId {
            get { return model.MarkingCouponId; }
        }
        public string MarkingGiftCardCode {
            get { return model.MarkingGiftCardCode; }
        }
        public string GiftCardRemainingAmount {
            get { return model.GiftCardRemainingAmount; }
        }
        /// <summary>
        /// V_ properties map to the reply's v_-prefixed keys and are kept apart from the unprefixed
        /// amounts. The price-formatting helpers below use the V_ values, while the Dbl properties
        /// parse the unprefixed ones.
        /// </summary>
        public string V_CouponSavingAmount {
            get { return model.V_CouponSavingAmount; }
        }
        public string CouponSavingAmount {
            get { return model.CouponSavingAmount; }
        }
        public string V_GiftCardSavingAmount {
            get { return model.V_GiftCardSavingAmount; }
        }
        public string GiftCardSavingAmount {
            get { return model.GiftCardSavingAmount; }
        }
        public string FinalSavingAmount {
            get { return model.FinalSavingAmount; }
        }
        public string V_TaxAmount {
            get { return model.V_TaxAmount; }
        }
        public string V_FinalTaxAmount {
            get { return model.V_FinalTaxAmount; }
        }

        public string FinalTaxAmount {
            get { return model.FinalTaxAmount; }
        }

        /// <summary>
        /// Filled only by a successful init reply, and also copied into
        /// PaymentManager.Instance.InvoiceId. DoCalculate and RegisterPaymentBenefit send it, so
        /// they need a successful PaymentInit first.
        /// </summary>
        public string InvoiceId {
            get { return model.InvoiceId; }
        }

        public List<PaymentCoupon> CouponList {
            get { return model.CouponList; }
        }
        public List<PaymentGiftCard> GiftCardList {
            get { return model.GiftCardList; }
        }
        /// <summary>
        /// Hands out the live model rather than a copy, so changes made through it affect every
        /// property here.
        /// </summary>
        public ProDetail ProductDetails {
            get { return model; }
        }
        /// <summary>
        /// Sent by PaymentInit, so set it before calling that; nothing else in this class assigns
        /// it.
        /// </summary>
        public string PaymethodID {
            get { return payMethodID; }
            set { payMethodID = value; }
        }
        public string BenefitType {
            // A successful benefit-registration reply also overwrites this value.
            get { return model.BenefitType; }
            set { model.BenefitType = value; }
        }

        /// <summary>
        /// True only when all three conditions hold: the current pay method is eWSP, the product
        /// type is "4", and the final amount parses to 0. Example: eWSP, type "4" and finalAmount
        /// "0.00" give true; the same inputs with type "1" give false.
        /// </summary>
        public bool IsSubscriptionWithZeroTotalPriceAndWSP
        {
            get {
                bool isWSP = PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eWSP;
                bool isSubscriptionProduct = model.ProductType == "4";
                bool isZeroTotalPrice = DblFinalAmount == 0;
                return isSubscriptionProduct && isZeroTotalPrice && isWSP;
            }
        }   

        /// <summary>
        /// Pay method eKSP needs a nonzero final amount, while eWSP needs either a nonzero amount
        /// or product type "4"; any other method gives false. Example: eWSP with finalAmount "0"
        /// and type "4" gives true, but with type "2" it gives false.
        /// </summary>
        public bool IsNeedToPayByQuavilorPay
        {
            get {
                double finalPrice = Utils.JsonParser.DoubleTryParse(FinalAmount);
                // Equals(0) is an exact comparison, so 0.001 counts as nonzero.
                bool isKorea = PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eKSP && !finalPrice.Equals(0);
                bool onlyWSP = PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eWSP && (!finalPrice.Equals(0) || ProductType == "4" );
                return isKorea || onlyWSP;
            }    
        }

        /// <summary>
        /// The one exception is a zero-priced product whose type is not "4"; every other eWSP case
        /// draws the disclaimer. Example: eWSP, type "3" and amount 0 give false; eWSP, type "4"
        /// and amount 0 give true; a non-eWSP method always gives false.
        /// </summary>
        public bool IsNeedToDrawWSPDisclaimer
        {
            get {
                bool isSubscriptionProduct = model.ProductType == "4";
                bool isZeroPaymentPrice = DblFinalAmount == 0;
                bool isException = !isSubscriptionProduct && isZeroPaymentPrice;
                return PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eWSP && !isException;   
            }
        }

        /// <summary>
        /// Returns false only when the pay method is eWSP and the price is either nonzero or a free
        /// trial. Example: eWSP at 9.99 hides the final price, eWSP at 0 without a free trial shows
        /// it, and any other pay method shows it.
        /// </summary>
        public bool IsNeedToDrawFinalPrice
        {
            get {
                bool isWSP = PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eWSP;
                bool isZeroPrice = DblFinalAmount == 0;
                bool isException = !IsFreeTrialProduct && isZeroPrice;
                return !(isWSP && !isException);
            }
        }

        public string WSPDisclaimerText{
            get {
                // Free trials and zero-priced type "4" purchases on eWSP get the price-displayed
                // message; every other case gets the tax-calculated-at-checkout text.
                if (IsFreeTrialProduct || IsSubscriptionWithZeroTotalPriceAndWSP)
                {
                    return BillingTextResources.TextResources.Resources.TV_SID_QUAVILORPAY_SCREEN_PRICE_DISPLAYED_MSG;   
                }
                else
                {
                    return BillingTextResources.TextResources.Resources.TV_SID_BILLING_TAX_CALCULATED_CHECKOUT_TELMEDEX_PAY;
                }
                
            }
        }

        /// <summary>
        /// MinPrice and the helpers below pass an amount string, the currency symbol and its
        /// position value to Utils.ReverseOSD.MakePriceWithSymbol. They differ only in which amount
        /// they format and in the sign they prefix.
        /// </summary>
        public string MinPrice()
        {
            return Utils.ReverseOSD.MakePriceWithSymbol(GetV_AvailableMinPrice(), model.CurrSmbl, model.CurrSmblPst, "");
        }

        public string V_OriginalPrice()
        {
            return Utils.ReverseOSD.MakePriceWithSymbol(model.V_ProductPrice, model.CurrSmbl, model.CurrSmblPst, "");
        }

        public string PromotionalGiftBenefit()
        {
            // Savings get a leading "- " so that they read as deductions from the price.
            return "- " + Utils.ReverseOSD.MakePriceWithSymbol(model.V_GiftCardSavingAmount, model.CurrSmbl, model.CurrSmblPst, "");
        }

        public string CouponBenefit()
        {
            return "- " + Utils.ReverseOSD.MakePriceWithSymbol(model.V_CouponSavingAmount, model.CurrSmbl, model.CurrSmblPst, "");
        }

        /// <summary>
        /// Formats whichever tax string the caller passes, such as V_TaxAmount or V_FinalTaxAmount,
        /// and prefixes "+ ".
        /// </summary>
        public string TaxCalculate(string taxInfo)
        {
            return "+ " + Utils.ReverseOSD.MakePriceWithSymbol(taxInfo, model.CurrSmbl, model.CurrSmblPst, "");
        }

        public string FinalSavingsCalculate()
        {
            // The only helper that passes a non-empty fourth argument, an HTML character
            // reference; the others pass an empty string.
            return Utils.ReverseOSD.MakePriceWithSymbol(model.V_FinalSavingAmount, model.CurrSmbl, model.CurrSmblPst, "&#x200e;");
        }

        public string FinalPriceCalculate()
        {
            return Utils.ReverseOSD.MakePriceWithSymbol(model.V_FinalAmount, model.CurrSmbl, model.CurrSmblPst, "");
        }

        public string V_BalanceAmount(int index)
        {
            // Indexes GiftCardList directly, so index must fall within the list filled by the last
            // benefit-registration reply.
            return Utils.ReverseOSD.MakePriceWithSymbol(model.GiftCardList[index].V_BalanceAmount, model.CurrSmbl, model.CurrSmblPst, "");
        }

        /// <summary>
        /// Both set by Init. viewID is passed to BillingEvent.GetUniqueEventName for every event
        /// this instance sends or listens for, which ties the callbacks to this view.
        /// </summary>
        string viewID = "";
        string payMethodID = "";
        /// <summary>
        /// Uses the TVStatusGetter singleton for country lookups. The other overload takes both
        /// dependencies explicitly and forwards the request manager to the base class.
        /// </summary>
        public BillingPurchaseViewModel(string viewID)
        {
            Init(viewID);
            tVStatusGetter = TVStatusGetter.Instance;
        }
        public BillingPurchaseViewModel(string viewID, IRequestManager requestManager, ITVStatusGetter tvStatusGetter) : base(requestManager)
        {
            Init(viewID);
            tVStatusGetter = tvStatusGetter;
        }

        /// <summary>
        /// Replaces the model with a fresh ProDetail and gives the base class the same instance
        /// through baseModel, so base-class parsing and this class work on one object. It then
        /// subscribes the three reply handlers, and each must have a matching Remove in Dispose.
        /// </summary>
        public void Init(string viewID)
        {
            this.viewID = viewID;
            model = new ProDetail();
            base.baseModel = model as BillingBaseModel;           

            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_INIT_DATA_CB", viewID), OnPurcahseInitDataCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_CALCULATE_DATA_CB", viewID), OnPurcahseCalculateDataCB);
            EventMediator.On(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_DATA_CB", viewID), OnRegisterPaymentBenefitCB);
        }

        /// <summary>
        /// Removes the same three handlers under the same viewID-derived names; after this, replies
        /// for this view are no longer delivered here.
        /// </summary>
        public void Dispose()
        {
            BillingLogger.Info(" ");
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_INIT_DATA_CB", viewID), OnPurcahseInitDataCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_CALCULATE_DATA_CB", viewID), OnPurcahseCalculateDataCB);
            EventMediator.Remove(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_DATA_CB", viewID), OnRegisterPaymentBenefitCB);
        }

        /// <summary>
        /// Starts the flow. The reply arrives at OnPurcahseInitDataCB through the viewID-specific
        /// init event.
        /// </summary>
        public void PaymentInit()
        {
            BillingLogger.Info("payMethodID: " + payMethodID);
            this.serverAPIRequestManager.PaymentInit(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_INIT_DATA_CB", this.viewID), payMethodID);
        }

        /// <summary>
        /// Sends the invoice, the current minimum price from PaymentManager, the chosen coupon id
        /// and the chosen gift cards; the reply goes to OnPurcahseCalculateDataCB.
        /// </summary>
        public void DoCalculate(string strCouponId, List<PaymentGiftCard> vGiftCardId)
        {
            BillingLogger.Info(" ");
            this.serverAPIRequestManager.DoCalculate(this.InvoiceId, this.GetAvailableMinPrice(), strCouponId, vGiftCardId, BillingEvent.GetUniqueEventName("EVENT_PURCHASE_CALCULATE_DATA_CB", this.viewID));
        }

        /// <summary>
        /// Registers a benefit by id against the current invoice. The reply goes to
        /// OnRegisterPaymentBenefitCB, which rebuilds the coupon and gift card lists.
        /// </summary>
        public void RegisterPaymentBenefit(string benefitId)
        {
            BillingLogger.Info(" ");
            this.serverAPIRequestManager.RegisterPaymentBenefit(this.InvoiceId, this.GetAvailableMinPrice(), benefitId, BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_DATA_CB", this.viewID));
        }

        /// <summary>
        /// On success it triggers the foundation UI draw and then immediately requests a
        /// calculation with the server-marked coupon and gift card, so amounts are computed for the
        /// default selection. On failure it only triggers the fail event.
        /// </summary>
        private void OnPurcahseInitDataCB(object obj)
        {
            BillingLogger.Info(" ");
            ParsingInitData(obj);
            if (IsAPIResponseSuccess)
            {
                EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_DRAW_FOUNDATION_UI", viewID));
                List<PaymentGiftCard> vGiftCardIdList = new List<PaymentGiftCard>();
                // The result is -1 when no card code matches, and the null-conditional also gives
                // -1 when GiftCardList is null; in both cases an empty list is sent. After an init
                // reply containing paymentInfos the list has just been emptied, so no card is
                // found then.
                int iIndex = GiftCardList?.FindIndex(x => x.GiftCardCode.Equals(MarkingGiftCardCode)) ?? -1;
                if(iIndex != -1){
                    vGiftCardIdList.Add(GiftCardList[iIndex]);
                }
                // MarkingCouponId is the coupon marked in the init reply's paymentInfos, or ""
                // when none was read.
                DoCalculate(MarkingCouponId, vGiftCardIdList);
            }                
            else
                EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_INIT_DATA_READY_FAIL", this.viewID));
        }

        /// <summary>
        /// Parses the init reply. ParseBase runs first, and the remaining fields are read only when
        /// model.Status is "100000", with "", false or 0 passed as fallback values to the
        /// Utils.JsonParser calls.
        /// </summary>
        void ParsingInitData(object obj)
        {
            BillingLogger.Start();
            // obj as string is null both for a null obj and for a non-string obj, so this check
            // rejects either case before parsing.
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }                
            // JsonNode.Parse throws on malformed JSON, and AsObject throws if the root is not an
            // object.
            JsonObject result = JsonNode.Parse(obj as string).AsObject();
            ParseBase(result);

            BillingLogger.Info("status: "+model.Status);
            if (model.Status == "100000")
            {
                BillingLogger.Info("Status OK");

                model.EMail = Utils.JsonParser.ParsingString(result, "eMail", "");
                // The email is also copied into the PaymentManager user info, which makes it
                // available outside this view model.
                PaymentManager.Instance.UserInfo.Email = model.EMail;
                model.InitStatus = Utils.JsonParser.ParsingString(result, "initStatus", "");
                model.IsEU = Utils.JsonParser.ParsingBool(result, "isEU", false);
                model.PopYN = Utils.JsonParser.ParsingString(result, "popYN", "");
                model.PopCode = Utils.JsonParser.ParsingString(result, "popCode", "");
                model.PopMesg = Utils.JsonParser.ParsingString(result, "popMesg", "");

                // Without productDetail, the invoice, price and coupon fields keep their previous
                // values.
                if (result.ContainsKey("productDetail") && result["productDetail"] != null)
                {
                    JsonObject productDetail = result["productDetail"].AsObject();

                    model.InvoiceId = Utils.JsonParser.ParsingString(productDetail, "invoiceId", "");
                    PaymentManager.Instance.InvoiceId = model.InvoiceId;
                    
                    model.ProductId = Utils.JsonParser.ParsingString(productDetail, "productId", "");
                    model.ProductTitle = Utils.JsonParser.ParsingString(productDetail, "productTitle", "");
                    model.ProductDesc = Utils.JsonParser.ParsingString(productDetail, "productDesc", "");
                    model.ProductType = Utils.JsonParser.ParsingString(productDetail, "productType", "");
                    model.ProductPeriod = Utils.JsonParser.ParsingString(productDetail, "productPeriod", "");
                    model.ProductPrice = Utils.JsonParser.ParsingString(productDetail, "productPrice", "");
                    model.V_ProductPrice = Utils.JsonParser.ParsingString(productDetail, "v_productPrice", "");
                    model.ProductCurrencyCode = Utils.JsonParser.ParsingString(productDetail, "productCurrencyCode", "");
                    model.CurrSmbl = Utils.JsonParser.ParsingString(productDetail, "currSmbl", "");
                    model.CurrSmblPst = Utils.JsonParser.ParsingString(productDetail, "currSmblPst", "");
                    model.TaxAmount = Utils.JsonParser.ParsingString(productDetail, "taxAmount", "");
                    model.V_TaxAmount = Utils.JsonParser.ParsingString(productDetail, "v_taxAmount", "");
                    model.TaxIncludeYN = Utils.JsonParser.ParsingString(productDetail, "taxIncludeYN", "");
                    model.FinalAmount = Utils.JsonParser.ParsingString(productDetail, "finalAmount", "");
                    model.V_FinalAmount = Utils.JsonParser.ParsingString(productDetail, "v_finalAmount", "");
                    
                    // subscriptionInfo is optional; when it is absent, NextPaymentDate,
                    // PaymentCycle and PaymentCycleFrq keep their earlier values.
                    if (productDetail != null && productDetail.ContainsKey("subscriptionInfo") && productDetail["subscriptionInfo"] != null)
                    {
                        JsonObject subscriptionInfo = productDetail["subscriptionInfo"].AsObject();
                        model.NextPaymentDate = Utils.JsonParser.ParsingString(subscriptionInfo, "nextPaymentDate", "");
                        model.PaymentCycle = Utils.JsonParser.ParsingString(subscriptionInfo, "paymentCycle", "");
                        model.PaymentCycleFrq = Utils.JsonParser.ParsingString(subscriptionInfo, "paymentCycleFrq", "");
                    }

                    if (productDetail != null && productDetail.ContainsKey("paymentInfos") && productDetail["paymentInfos"] != null)
                    {
                        JsonObject paymentInfos = productDetail["paymentInfos"].AsObject();
                        model.CouponCount = Utils.JsonParser.ParsingInt(paymentInfos, "couponCount", 0);
                        // The coupon list is recreated before the array is read, so a reply
                        // without couponList still clears old coupons while CouponCount keeps the
                        // parsed number.
                        model.CouponList = new List<PaymentCoupon>();
                        model.MarkingCouponId = Utils.JsonParser.ParsingString(paymentInfos, "markingCouponId", "");
                        BillingLogger.Info("=========couponCount=========" + model.CouponCount.ToString());
                        if (paymentInfos != null && paymentInfos.ContainsKey("couponList") && paymentInfos["couponList"] != null)
                        {
                            JsonArray couponList = paymentInfos["couponList"].AsArray();
                            // The loop is bounded by couponCount rather than the array's length,
                            // and CouponSeq is 1-based, so the first entry gets 1.
                            for (int index = 0; index < model.CouponCount; index++)
                            {
                                JsonObject coupon = couponList?[index].AsObject();
                                PaymentCoupon couponItem = new PaymentCoupon();
                                couponItem.CouponSeq = index + 1;
                                couponItem.CouponId = Utils.JsonParser.ParsingString(coupon, "couponId", "");
                                couponItem.CouponName = Utils.JsonParser.ParsingString(coupon, "couponName", "");
                                couponItem.CouponType = Utils.JsonParser.ParsingString(coupon, "couponType", "");
                                couponItem.ActualPaymentDate = Utils.JsonParser.ParsingString(coupon, "actualPaymentDate", "");
                                couponItem.CouponRate = Utils.JsonParser.ParsingString(coupon, "couponRate", "");
                                couponItem.V_CouponAmount = Utils.JsonParser.ParsingString(coupon, "v_couponAmount", "");
                                model.CouponList.Add(couponItem);
                            }
                        }

                        // Gift cards are reset here rather than read, so after init the list stays
                        // empty until a benefit-registration reply fills it.
                        model.GiftCardCount = 0;
                        model.GiftCardList = new List<PaymentGiftCard>();
                    }

                }
            }
        } 

        /// <summary>
        /// Non-string replies are rejected without triggering anything. Otherwise the reply is
        /// parsed and the calculate-ready event fires even when the status is not "100000"; in that
        /// case the amounts keep their earlier values.
        /// </summary>
        private void OnPurcahseCalculateDataCB(object obj)
        {  
            BillingLogger.Info(" ");
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }                  
            ParserCalculateCBData(obj as string);
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_PURCHASE_CALCULATE_DATA_READY", this.viewID));
        }

        /// <summary>
        /// Overwrites the amounts set by init, including FinalAmount and V_FinalAmount. After a
        /// successful calculate, the Dbl properties and formatters therefore use the amounts
        /// returned for the coupon and gift cards that were sent.
        /// </summary>
        private void ParserCalculateCBData(string rsp)
        {            
            JsonObject result = JsonNode.Parse(rsp).AsObject();
            ParseBase(result);

            BillingLogger.Info("status:" + model.Status);
            if (model.Status == "100000")
            {
                model.CouponSavingAmount = Utils.JsonParser.ParsingString(result, "couponSavingAmount", "");
                model.V_CouponSavingAmount = Utils.JsonParser.ParsingString(result, "v_couponSavingAmount", "");
                model.GiftCardSavingAmount = Utils.JsonParser.ParsingString(result, "giftCardSavingAmount", "");
                model.V_GiftCardSavingAmount = Utils.JsonParser.ParsingString(result, "v_giftCardSavingAmount", "");
                model.GiftCardRemainingAmount = Utils.JsonParser.ParsingString(result, "giftCardRemainingAmount", "");
                model.V_GiftCardRemainingAmount = Utils.JsonParser.ParsingString(result, "v_giftCardRemainingAmount", "");
                model.FinalTaxAmount = Utils.JsonParser.ParsingString(result, "finalTaxAmount", "");
                model.V_FinalTaxAmount = Utils.JsonParser.ParsingString(result, "v_finalTaxAmount", "");
                model.FinalAmount = Utils.JsonParser.ParsingString(result, "finalAmount", "");
                model.V_FinalAmount = Utils.JsonParser.ParsingString(result, "v_finalAmount", "");
                model.FinalSavingAmount = Utils.JsonParser.ParsingString(result, "finalSavingAmount", "");
                model.V_FinalSavingAmount = Utils.JsonParser.ParsingString(result, "v_finalSavingAmount", "");
                // The free-trial flag and the pay authentication type come only from this reply,
                // so IsFreeTrialProduct, IsNeedShowPayAuthPopup and WSPDisclaimerText depend on a
                // completed calculation.
                model.IsFreeTrial = Utils.JsonParser.ParsingBool(result, "isFreeTrialPeriod", false);
                model.PayAuthenticationType = Utils.JsonParser.ParsingString(result, "payAuthenticationType", "");
            }
        }

        /// <summary>
        /// Parses the reply inline and triggers the ready event after the status branch, so
        /// listeners are notified even when the status is not "100000".
        /// </summary>
        void OnRegisterPaymentBenefitCB(object obj)
        {
            BillingLogger.Info(" ");
            if (obj == null || obj as string == null)
            {
                BillingLogger.Err("obj is null or [obj as string] is null");
                return;
            }              
            JsonObject result = JsonNode.Parse(obj as string).AsObject();
            ParseBase(result);

            BillingLogger.Info("status:" + model.Status);
            if (model.Status == "100000")
            {
                model.BenefitType = Utils.JsonParser.ParsingString(result, "benefitType", "");
                model.CouponCount = Utils.JsonParser.ParsingInt(result, "couponCount", 0);
                model.MarkingCouponId = Utils.JsonParser.ParsingString(result, "markingCouponId", "");
                model.GiftCardCount = Utils.JsonParser.ParsingInt(result, "giftCardCount", 0);
                model.MarkingGiftCardCode = Utils.JsonParser.ParsingString(result, "markingGiftCardCode", "");
              
                if (result.ContainsKey("couponDetails") && result["couponDetails"] != null)
                {
                    JsonArray couponDetails = result["couponDetails"].AsArray();
                    // The list is rebuilt only when the array length equals the reported
                    // couponCount and is positive; otherwise the old CouponList stays while
                    // CouponCount already holds the new number. Example: couponCount 2 with three
                    // entries leaves the previous list in place.
                    if (couponDetails != null && couponDetails.Count == model.CouponCount && couponDetails.Count > 0)
                    {
                        model.CouponList = new List<PaymentCoupon>();
                        for (int index = 0; index < model.CouponCount; index++)
                        {

                            JsonObject coupon = couponDetails[index].AsObject();
                            PaymentCoupon couponItem = new PaymentCoupon();
                            couponItem.CouponSeq = index + 1;
                            couponItem.CouponId = Utils.JsonParser.ParsingString(coupon, "couponId", "");
                            couponItem.CouponName = Utils.JsonParser.ParsingString(coupon, "couponName", "");
                            couponItem.CouponType = Utils.JsonParser.ParsingString(coupon, "couponType", "");
                            couponItem.ActualPaymentDate = Utils.JsonParser.ParsingString(coupon, "actualPaymentDate", "");
                            couponItem.CouponRate = Utils.JsonParser.ParsingString(coupon, "couponRate", "");
                            couponItem.V_CouponAmount = Utils.JsonParser.ParsingString(coupon, "v_couponAmount", "");
                            model.CouponList.Add(couponItem);
                        }
                    }
                }

                if (result.ContainsKey("registeredGiftCards") && result["registeredGiftCards"] != null)
                {
                    // Gift cards follow the same rule: the array must have exactly giftCardCount
                    // entries and at least one, and GiftCardSeq is also 1-based. The locals reuse
                    // the coupon names but hold gift card data.
                    JsonArray couponDetails = result["registeredGiftCards"].AsArray();
                    if (couponDetails != null && couponDetails.Count == model.GiftCardCount && couponDetails.Count > 0)
                    {
                        model.GiftCardList = new List<PaymentGiftCard>();
                        for (int index = 0; index < model.GiftCardCount; index++)
                        {
                            JsonObject coupon = couponDetails[index].AsObject();
                            PaymentGiftCard couponItem = new PaymentGiftCard();
                            couponItem.GiftCardSeq = index + 1;
                            couponItem.GiftCardCode = Utils.JsonParser.ParsingString(coupon, "giftCardCode", "");
                            couponItem.DisplayName = Utils.JsonParser.ParsingString(coupon, "displayName", "");
                            couponItem.UserExpireDateGMT0 = Utils.JsonParser.ParsingString(coupon, "userExpireDateGMT0", "");
                            couponItem.V_BalanceAmount = Utils.JsonParser.ParsingString(coupon, "v_balanceAmount", "");
                            couponItem.BalanceAmount = Utils.JsonParser.ParsingString(coupon, "balanceAmount", "");
                            model.GiftCardList.Add(couponItem);
                        }
                    }
                }                
            }
            // Fires whether or not the status matched.
            EventMediator.Trigger(BillingEvent.GetUniqueEventName("EVENT_REGISTER_BENEFIT_DATA_READY", viewID));
        }

        /// <summary>
        /// Type "4" always gets the agree-and-pay button; other types get it only when
        /// IsNeedPurchaseDisclaimer holds.
        /// </summary>
        public bool IsNeedAgreeAndPayBtn()
        {
            BillingLogger.Info("");
            bool isSubscriptionProduct = "4" == model.ProductType;
            bool isNeedPurchseDisclaim = IsNeedPurchaseDisclaimer();
            return (isSubscriptionProduct || isNeedPurchseDisclaim);
        }

        /// <summary>
        /// Requires both a region and a product type: either the EU flag from the init reply or the
        /// TV country code "KR", plus product type "1", "2", "3" or "7". Example: an EU user buying
        /// type "4" gets false here, but IsNeedAgreeAndPayBtn still returns true for that type.
        /// </summary>
        public bool IsNeedPurchaseDisclaimer()
        {
            BillingLogger.Info("");
            bool isEuOrKr = GetIsEU() || tVStatusGetter.GetCountrycode() == "KR";
            bool isSuitableProduct = "1" == model.ProductType || 
                "2" == model.ProductType || 
                "3" == model.ProductType || 
                "7" == model.ProductType;
            return isEuOrKr && isSuitableProduct;
        }

        private bool GetIsEU()
        {
            return model.IsEU;
        }

        /// <summary>
        /// Both minimum-price getters read PaymentManager. This raw value is sent with DoCalculate
        /// and RegisterPaymentBenefit and is parsed by DblAvailableMinPrice.
        /// </summary>
        public string GetAvailableMinPrice()
        {
            return PaymentManager.Instance.AvailableMinimumPrice;
        }

        public string GetV_AvailableMinPrice()
        {
            return PaymentManager.Instance.V_AvailableMinimumPrice;
        }

        /// <summary>
        /// Checks in order: free purchase first, then agree-and-pay, then the plain pay-now text.
        /// As a result, bFreePay overrides the product-type rules.
        /// </summary>
        public string GetPayBtnText(bool bFreePay)
        {
            BillingLogger.Info("bFreePay = " + bFreePay);
            string strPayBtnText = "";
            if (bFreePay)
            {
                strPayBtnText = BillingTextResources.TextResources.Resources.TV_SID_GET_IT_FREEN;
            }
            else if (IsNeedAgreeAndPayBtn())
            {
                strPayBtnText = BillingTextResources.TextResources.Resources.COM_SID_AGREE_AND_PAY;
            }
            else
            {
                strPayBtnText = BillingTextResources.TextResources.Resources.TV_SID_PAY_NOW;
            }
            return strPayBtnText;
        }

        /// <summary>
        /// Returns an empty string when the product is neither type "4" nor in need of the purchase
        /// disclaimer; type "4" takes precedence.
        /// </summary>
        public string GetPayDisclaimerText()
        {
            BillingLogger.Info("");
            string strPayDisclaimerText = "";
            if ("4" == ProductType)
            {
                strPayDisclaimerText = BillingTextResources.TextResources.Resources.COM_SID_AGREE_AUTHORIZE_ACCOUNT_PURCHASE_HISTORY;
            }
            else if (IsNeedPurchaseDisclaimer())
            {
                strPayDisclaimerText = BillingTextResources.TextResources.Resources.TV_SID_AGREE_MY_PURCHASE_DOWN_MY;
            }
            return strPayDisclaimerText;
        }

        /// <summary>
        /// Returns "" for index -1 or for any index not below CouponCount, and null when the entry
        /// at that index is null.
        /// </summary>
        public string GetCouponId(int iCouponIndex)
        {
            BillingLogger.Info("iCouponIndex = " + iCouponIndex);
            string strCouponId = "";
            if (CouponCount > iCouponIndex && -1 != iCouponIndex && CouponList != null)
            {
                strCouponId = CouponList[iCouponIndex]?.CouponId;
            }
            return strCouponId;
        }

        /// <summary>
        /// Same lookup for gift cards, bounded by GiftCardCount and returning the card code.
        /// </summary>
        public string GetGiftCardId(int iGiftCardIndex)
        {
            BillingLogger.Info("iGiftCardIndex = " + iGiftCardIndex);
            string strGiftCardId = "";
            if (GiftCardCount > iGiftCardIndex && -1 != iGiftCardIndex && GiftCardList != null)
            {
                strGiftCardId = GiftCardList[iGiftCardIndex]?.GiftCardCode;
            }
            return strGiftCardId;
        }

        /// <summary>
        /// Inverse of GetCouponId. It searches the first CouponCount entries in order and returns
        /// the first match or -1; an empty id, zero coupons or a null list return -1 without
        /// searching.
        /// </summary>
        public int GetCouponIndex(string couponId)
        {
            BillingLogger.Info("");
            if (0 == CouponCount || null == CouponList || "" == couponId)
                return -1;
            int index = -1;
            for (int i = 0; i < CouponCount; i++)
            {
                if (couponId == CouponList[i]?.CouponId)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Same search for gift card codes, bounded by GiftCardCount.
        /// </summary>
        public int GetGiftCardIndex(string giftCardId)
        {
            BillingLogger.Info("");

            if (0 == GiftCardCount || null == GiftCardList || "" == giftCardId)
                return -1;
            int index = -1;
            for (int i = 0; i < GiftCardCount; i++)
            {
                if (giftCardId == GiftCardList[i]?.GiftCardCode)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Screens only -1 and a null list, so the caller must supply an index within GiftCardList.
        /// </summary>
        public string getSelectedGiftCardId(int iSelectedGiftCardIndex)
        {
            string giftcardId = "";
            if (iSelectedGiftCardIndex != -1 && GiftCardList != null)
            {
                giftcardId = GiftCardList[iSelectedGiftCardIndex]?.GiftCardCode;
            }
            return giftcardId;
        }

        /// <summary>
        /// Coupon counterpart of getSelectedGiftCardId, with the same screening.
        /// </summary>
        public string getSelectedCouponId(int iSelectedCouponIndex)
        {
            string couponId = "";
            if (iSelectedCouponIndex != -1 && CouponList != null)
            {
                couponId = CouponList[iSelectedCouponIndex]?.CouponId;
            }
            return couponId;
        }

        /// <summary>
        /// Compares the current choice against the marked ids from the last reply, and a difference
        /// in either id counts as a change. Strings compare by value, so "" and null count as
        /// different.
        /// </summary>
        public bool getIsBenefitSelectionChanged(string strSelectedGiftCardId, string strSelectedCouponId)
        {
            bool isChanged = false;
            if (MarkingGiftCardCode != strSelectedGiftCardId || MarkingCouponId != strSelectedCouponId)
            {
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// Two independent checks, either of which makes the result true. The first flags a nonzero
        /// final price below the minimum, such as final 0.50 with minimum 1.00; a final price of
        /// exactly 0 never trips it. The second flags a leftover gift card balance when the final
        /// saving is zero or negative, such as remaining 5.00 with saving 0.
        /// </summary>
        public bool IsViolateMinimumPriceRule()
        {
            double finalPrice = DblFinalAmount;
            double minPrice = DblAvailableMinPrice;
            // Despite its name, this local holds the final saving amount, not the coupon saving.
            double couponSavingAmount = DblFinalSavingAmount;
            double giftCardRemainingAmount = DblGiftCardRemainingAmount;
            bool isViolationFinalPrice = finalPrice != 0 && finalPrice < minPrice;
            bool isViolationSavingPrice = !(couponSavingAmount > 0) && giftCardRemainingAmount > 0;
            BillingLogger.Info("first : "+isViolationFinalPrice.ToString()+"\nsecond : "+ isViolationSavingPrice.ToString());
            return isViolationFinalPrice || isViolationSavingPrice;
        }
    }
}
