/*
 * Builds the JSON bodies and query strings for every billing server call, sends them through one
 * billing plugin, and turns the plugin's asynchronous answers into named UI events. Each public
 * request method stores the caller's event name in a single shared field, builds an API parameter
 * plus a helper JSON from GetHelperParams, and calls the plugin's RequestAPI with the current
 * server type. Answers arrive on the plugin's RequestAPIEventHandler, normally CommonCB. A few
 * requests first swap in a dedicated callback that stores data or checks the network, puts
 * CommonCB back, and then forwards. CommonCB screens the response for network and server errors
 * and then posts it on the UI task scheduler. There it is either triggered through EventMediator
 * or cached until focus returns. Init or InitWithoutOrder must run before any request, because
 * they create the plugin that every request uses.
 */
using System;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Collections.Generic;

using Utils = com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// Shared entry point for billing requests; callers reach it through Instance, and all requests
    /// share the event name, focus and cache fields below.
    /// </summary>
    public sealed class RequestManager : Interfaces.IRequestManager
    {
        /// <summary>
        /// Created once, when the class is first used; the constructor runs here and fills the
        /// server-type table.
        /// </summary>
        private static readonly RequestManager instance = new RequestManager();

        /// <summary>
        /// Stays Dummy until Init or InitWithoutOrder replaces it; every RequestAPI call passes the
        /// value current at call time.
        /// </summary>
        private BillingRequestServerType serverType = BillingRequestServerType.Dummy;
        public BillingRequestServerType ServerType { get { return serverType; } }

        public static RequestManager Instance { get { return instance; } }
        /// <summary>
        /// Null until Init or InitWithoutOrder runs SetBillingPlugin, so a request made earlier
        /// fails with a NullReferenceException on its RequestAPI call.
        /// </summary>
        private BillingPlugin pluginBilling;

        /// <summary>
        /// Holds the event name of the most recent request. It is read only when a response is
        /// dispatched, so if a second request starts before the first answers, the first answer is
        /// triggered under the second request's name.
        /// </summary>
        private string cbEventName;

        /// <summary>
        /// Set on the UI scheduler each time a response or popup event is dispatched or cached,
        /// using Utils.Time.GetTimeOfDay.
        /// </summary>
        private long requestCBReceiveTime;
        public long RequestCBReceiveTime { get { return requestCBReceiveTime; } }

        /// <summary>
        /// True from the moment a response arrives while IsFocusIn is false until CachedCB replays
        /// it.
        /// </summary>
        private bool isFocusOutCached = false;
        public bool IsFocusOutCached { get { return isFocusOutCached; } }

        /// <summary>
        /// Holds only one pending response: a second response that arrives while focus is out
        /// overwrites the first.
        /// </summary>
        private string focusOutCacheBuf = "";

        /// <summary>
        /// Sent as appId in the payment, QR and TV-pay requests; it stays empty until a caller sets
        /// it.
        /// </summary>
        private string appID = "";
        public string AppID { get { return appID; } set { appID = value; } }

        /// <summary>
        /// Read on the UI scheduler when a response is dispatched. While it is false, responses are
        /// cached instead of triggered.
        /// </summary>
        private bool isFocusIn = true;
        public bool IsFocusIn { get { return isFocusIn; } set { isFocusIn = value; } }

        /// <summary>
        /// Maps the exact upper-case server names accepted by Init to server types; the keys are
        /// matched case-sensitively.
        /// </summary>
        private readonly Dictionary<string, BillingRequestServerType> serverTypeDictionary = new Dictionary<string, BillingRequestServerType>();

        /// <summary>
        /// Classifies raw responses (invalid, gateway, suspected network, recoverable TV, internal
        /// billing) for CommonCB and CheckNetworkOnlineCB.
        /// </summary>
        private readonly NetworkErrorChecker networkErrorChecker;

        /// <summary>
        /// Fills the server-type table before anything else runs; the plugin is not created here
        /// but only in Init or InitWithoutOrder.
        /// </summary>
        public RequestManager()
        {
            BillingLogger.Info("Constructor");
            InitServerTypeDirectory();
            this.networkErrorChecker = new NetworkErrorChecker();
        }

        /// <summary>
        /// Adds four fixed keys. Dictionary.Add throws on a duplicate key, so this must run only
        /// once per instance, as the constructor does.
        /// </summary>
        private void InitServerTypeDirectory()
        {
            BillingLogger.Info("InitServerTypeDirectory");
            serverTypeDictionary.Add("DEV", BillingRequestServerType.Dev);
            serverTypeDictionary.Add("PRD", BillingRequestServerType.Prd);
            serverTypeDictionary.Add("DUMMY", BillingRequestServerType.Dummy);
            serverTypeDictionary.Add("WORKING", BillingRequestServerType.Working);
        }

        private void SetServerTypeWithParam(string Type)
        {
            BillingLogger.Info("SetServerTypeWithParam type:" + Type);
            // The indexer throws KeyNotFoundException for any name not in the table: "DEV" maps to
            // Dev, but "dev" throws. A null name throws ArgumentNullException.
            serverType = serverTypeDictionary[Type];
        }

        /// <summary>
        /// Derives the server type from the TV's info-link setting instead of from a
        /// caller-supplied name.
        /// </summary>
        private void SetServerTypeWithTVInfoLinkServerType()
        {
            BillingLogger.Info("SetServerTypeWithTVInfoLinkServerType");
            // Staging is checked before production, so if both checks were true the result would
            // be Dev.
            if (TVStatusGetter.Instance.IsStagingInfolinkServerType())
            {
                serverType = BillingRequestServerType.Dev;
            }
            else if (TVStatusGetter.Instance.IsProductionInfolinkServerType())
            {
                serverType = BillingRequestServerType.Prd;
            }
            else
            {
                // Any other info-link type stops initialisation before the plugin is created, so
                // pluginBilling stays as it was.
                throw new Exception("Unsupported Info link server type");
            }
        }

        /// <summary>
        /// Each call creates a new plugin and subscribes CommonCB to it. A plugin from an earlier
        /// call keeps its own subscription but is no longer used for requests.
        /// </summary>
        private void SetBillingPlugin()
        {
            BillingLogger.Info("SetBillingPlugin");
            pluginBilling = new BillingPlugin();
            // CommonCB is the default handler; the callback swaps further down remove it and add
            // it back on this plugin.
            pluginBilling.RequestAPIEventHandler += new BillingRequestAPICallbackEventHandler(CommonCB);
        }

        /// <summary>
        /// Sets the server type first, so an unknown name throws before a plugin is made; for
        /// example Init("PRD") selects Prd and then creates the plugin.
        /// </summary>
        public void Init(string ServerType)
        {
            BillingLogger.Info("Init: " + ServerType);
            SetServerTypeWithParam(ServerType);
            SetBillingPlugin();
        }

        /// <summary>
        /// Used when no server name is given; the server type comes from TVStatusGetter and an
        /// unsupported info-link type throws.
        /// </summary>
        public void InitWithoutOrder()
        {
            BillingLogger.Info("InitWithoutOrder");
            SetServerTypeWithTVInfoLinkServerType();
            SetBillingPlugin();
        }

        /// <summary>
        /// Sends the user's phone number for payment-method registration under pay method KCC. Like
        /// every request below, its answer reaches CommonCB asynchronously and is triggered under
        /// callbackEventName.
        /// </summary>
        public void RequestRegisterPhoneNumAuth(string callbackEventName)
        {
            BillingLogger.Info(" ");
            // Must be set before RequestAPI, since CommonCB may run, and read this field, as soon
            // as the plugin answers.
            cbEventName = callbackEventName;

            // Anonymous objects serialize with their member names as JSON keys, so this gives
            // storeId, storeProdCode and phoneNum, in that order.
            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                phoneNum = PaymentManager.Instance.UserInfo.PhoneNum
            });
            // Only this request and the card, auth-code, delete and ZIP calls pass a pay method,
            // which GetHelperParams writes as OpPayMethod.
            string strHelperJsonParam = GetHelperParams("KCC");
            
            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
            
            // The bool only says whether the plugin accepted the call; it is logged and not
            // returned, and the server's answer comes later through the event handler.
            bool iSlpRet = pluginBilling.RequestAPI("registerPaymethod", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Sends the ZIP code as a query string, not JSON, and passes the caller's pay method into
        /// the helper.
        /// </summary>
        public void CheckZipCodeValidation(string zipCode, string payMethod, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiQueryString = "";
            // An empty or null zipCode is skipped by MakeQueryString, so the request then goes out
            // with an empty query string.
            strApiQueryString = MakeQueryString(strApiQueryString, "zipcode", zipCode);

            string strHelperJsonParam = GetHelperParams(payMethod);

            bool iSlpRet = pluginBilling.RequestAPI("checkZipCodeValidation", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Starts a purchase for the current PayItem with the chosen pay method and routes the
        /// answer through PaymentInitCB, so the pay-method info is updated before the UI sees it.
        /// </summary>
        public void PaymentInit(string callbackEventName, string payMethodID)
        {
            BillingLogger.Info("payMethodID: " + payMethodID);
            cbEventName = callbackEventName;

            // Delegates compare equal by target and method, so removing a newly built CommonCB
            // delegate detaches the one added in SetBillingPlugin. Only PaymentInitCB then
            // receives the answer.
            pluginBilling.RequestAPIEventHandler -= new BillingRequestAPICallbackEventHandler(CommonCB);
            pluginBilling.RequestAPIEventHandler += new BillingRequestAPICallbackEventHandler(PaymentInitCB);

            // Null when payMethodID is unknown to PaymentManager. The payMethod key is then still
            // added, with a JSON null value.
            string strPaymethodInfo = PaymentManager.Instance.GetPayMethodInfo(payMethodID)?.GetPaymethodTypeString();

            // Stored before sending, so the chosen method is already recorded when PaymentInitCB
            // updates the pay-method info.
            PaymentManager.Instance.CurrentPayMethodID = payMethodID;

            JsonObject jsonObj = new JsonObject();

            jsonObj.Add("storeId", "1");
            jsonObj.Add("storeProdCode", "1");
            jsonObj.Add("payMethod", strPaymethodInfo);
            jsonObj.Add("orderId", PaymentManager.Instance.PayItem.OrderID);
            // Only a GCC method sends its ID as cardId; any other type sends just its type string.
            if (strPaymethodInfo == "GCC")
            {
                jsonObj.Add("cardId", payMethodID);
            }

            JsonObject productDetail = new JsonObject();
            productDetail.Add("appId", AppID);
            productDetail.Add("productId", PaymentManager.Instance.PayItem.ProductID);
            productDetail.Add("productPrice", PaymentManager.Instance.PayItem.ProductPrice);
            productDetail.Add("productCurrencyCode", PaymentManager.Instance.PayItem.ProductCurrencyCode);
            productDetail.Add("ProductTitle", PaymentManager.Instance.PayItem.ProductTitle);
            productDetail.Add("orderCustomId", PaymentManager.Instance.PayItem.OrderCustomID);
            productDetail.Add("stltAppId", PaymentManager.Instance.PayItem.StltAppId);
            // The four dynamic-product fields are sent only when DynmcProductID has non-whitespace
            // text; for example "  " leaves them all out.
            if (!string.IsNullOrWhiteSpace(PaymentManager.Instance.PayItem.DynmcProductID))
            {
                productDetail.Add("dynmcProductID", PaymentManager.Instance.PayItem.DynmcProductID);
                productDetail.Add("dynmcProductInfo", PaymentManager.Instance.PayItem.DynmcProductInfo);
                productDetail.Add("dynmcShareCategory", PaymentManager.Instance.PayItem.DynmcShareCategory);
                productDetail.Add("dynmcTaxCategory", PaymentManager.Instance.PayItem.DynmcTaxCategory);
            }
            jsonObj.Add("productDetail", productDetail);

            // JsonObject keeps insertion order, so the keys are serialized in the order they were
            // added, with productDetail as a nested object.
            string strApiJsonParam = JsonSerializer.Serialize(jsonObj);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);

            bool iSlpRet = pluginBilling.RequestAPI("initPayment", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// One-shot handler for the initPayment answer: it restores CommonCB before doing anything
        /// else, so the next request's answer takes the normal path.
        /// </summary>
        private void PaymentInitCB(object sender, BillingRequestAPICallbackEventArgs e)
        {
            BillingLogger.Start("");

            // If this swap were missing, every later answer would also be passed to
            // UpdatePayMethodInfo and CommonCB would stay detached.
            pluginBilling.RequestAPIEventHandler -= new BillingRequestAPICallbackEventHandler(PaymentInitCB);
            pluginBilling.RequestAPIEventHandler += new BillingRequestAPICallbackEventHandler(CommonCB);

            // Receives the raw result before CommonCB has a chance to replace an invalid response
            // with its generic error text.
            PaymentManager.Instance.UpdatePayMethodInfo(e.Result);

            // Forwards the same answer so the caller's event still fires through the usual error
            // screening.
            CommonCB(sender, e);
        }

        /// <summary>
        /// Requests one page of purchase history as a query string.
        /// </summary>
        public void PurchaseHistory(int ipagesize, int istartidx, string strReqType, string strAppid, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiQueryString = "";
            // Numbers are always sent: pagesize 10 and startidx 0 give "pagesize=10&startidx=0".
            // An empty reqtype or appid is left out of the string.
            strApiQueryString = MakeQueryString(strApiQueryString, "pagesize", ipagesize.ToString());
            strApiQueryString = MakeQueryString(strApiQueryString, "startidx", istartidx.ToString());
            strApiQueryString = MakeQueryString(strApiQueryString, "reqtype", strReqType);
            strApiQueryString = MakeQueryString(strApiQueryString, "appid", strAppid);
            
            string strHelperJsonParam = GetHelperParams();
    
            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            bool iSlpRet = pluginBilling.RequestAPI("getPurchaseHistory", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Asks for a refund of the given invoice through the refundPay API.
        /// </summary>
        public void CancelPayment(string invoiceID, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                invoiceId = invoiceID
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("refundPay", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Cancels an asynchronous payment by invoice alone, without store fields. It sends the
        /// same request as RequestCancelForQuavilorPay but also logs the parameters.
        /// </summary>
        public void CancelForQuavilorPay(string invoiceID, string callbackEventName)
        {
            BillingLogger.Start("");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                invoiceId = invoiceID
            });
            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info($"Api params: {strApiJsonParam}, helper params: {strHelperJsonParam},");

            bool iSlpRet = pluginBilling.RequestAPI("cancelAsyncPayment", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Cancels a subscription by the given ID through cancelSubscription.
        /// </summary>
        public void CancelSubscription(string cancelSubscriptionId, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                cancelSubscriptionId = cancelSubscriptionId
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("cancelSubscription", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Requests a price calculation for an invoice as a query string. Of the arguments,
        /// invoiceId, availableminprice and couponId are sent.
        /// </summary>
        public void DoCalculate(string invoiceId, string availableminprice, string couponId, List<PaymentGiftCard> giftCardId, string callbackEventName)
        {
            BillingLogger.Info("");
            cbEventName = callbackEventName;

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "invoiceid", invoiceId);
            strApiQueryString = MakeQueryString(strApiQueryString, "availableminprice", availableminprice);
            // A missing coupon leaves couponid out; an empty invoiceId or availableminprice is
            // also left out, by MakeQueryString itself.
            if (!string.IsNullOrEmpty(couponId))
            {
                strApiQueryString = MakeQueryString(strApiQueryString, "couponid", couponId);
            }

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("requestCalc", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Plain payment: passes false, so RequestPayInternal uses the requestPay API name.
        /// </summary>
        public void RequestPay(int CouponSeq, int GiftCardSeq, string payMethodID, string callbackEventName, ProDetail model)
        {
            BillingLogger.Start("");
            RequestPayInternal(CouponSeq, GiftCardSeq, payMethodID, callbackEventName, model, false);
        }

        /// <summary>
        /// Same payment built the same way, but sent under the requestPayWithAccessToken API name.
        /// </summary>
        public void RequestPayWithAccessToken(int CouponSeq, int GiftCardSeq, string payMethodID, string callbackEventName, ProDetail model)
        {
            BillingLogger.Start("");
            RequestPayInternal(CouponSeq, GiftCardSeq, payMethodID, callbackEventName, model, true);
        }

        /// <summary>
        /// Builds the pay request from the selected coupon, the selected gift card and the
        /// ProDetail model. The flag chooses only the API name.
        /// </summary>
        private void RequestPayInternal(int CouponSeq, int GiftCardSeq, string payMethodID, string callbackEventName, ProDetail model, bool isNeedAccessToken)
        {
            BillingLogger.Start("");
            cbEventName = callbackEventName;

            // The API name comes from the flag, while all the parameters are the same for both
            // names.
            string strProductType = (isNeedAccessToken) ? "requestPayWithAccessToken" : "requestPay";
            PaymentCoupon couponInfo = null;
            string strPaymethodInfo = PaymentManager.Instance.GetPayMethodInfo(payMethodID)?.GetPaymethodTypeString();

            // A sequence of -1 means no coupon was chosen. Any other value is used as a list index
            // and throws if it is out of range.
            if (CouponSeq != -1)
            {
                BillingLogger.Info("user select Coupon Seq: " + CouponSeq.ToString());

                couponInfo = model.CouponList[CouponSeq];
                // A coupon with an empty ID counts as no coupon, so the untouched tax amount is
                // sent and no couponId key is added.
                if (couponInfo.CouponId == "")
                {
                    couponInfo = null;
                    BillingLogger.Err("Request CouponSeq is invalid");
                }
            }

            // Holds at most one gift card code. Whether it has one decides which tax amount is
            // sent below.
            List<string> giftCardId = new List<string>();
            if (GiftCardSeq != -1)
            {
                BillingLogger.Info("user select Giftcard Seq: " + GiftCardSeq.ToString());

                giftCardId.Add(model.GiftCardList[GiftCardSeq].GiftCardCode);
            }
            
            JsonObject jsonObj = new JsonObject();
            jsonObj.Add("storeId", "1");
            jsonObj.Add("storeProdCode", "1");
            jsonObj.Add("payMethod", strPaymethodInfo);
            jsonObj.Add("currencyCode", PaymentManager.Instance.PayItem.ProductCurrencyCode);
            jsonObj.Add("taxIncludeYN", model.TaxIncludeYN);
            // productPrice is FinalAmount in both branches. Only the tax differs: FinalTaxAmount
            // with a coupon or gift card, TaxAmount without either.
            if(couponInfo != null || giftCardId.Count > 0)
            {
                jsonObj.Add("productPrice", model.FinalAmount);
                jsonObj.Add("taxAmount", model.FinalTaxAmount);
            }
            else
            {
                jsonObj.Add("productPrice", model.FinalAmount);
                jsonObj.Add("taxAmount", model.TaxAmount);
            }
            // couponId is added after the price fields, so it sits between taxAmount and invoiceId
            // in the serialized order.
            if(couponInfo != null)
            {            
                jsonObj.Add("couponId", couponInfo.CouponId);
            }

            if (giftCardId.Count > 0)
            {
                BillingLogger.Info($"giftCardId.Count: {giftCardId.Count}");
            }
            // Invoice, app and product identifiers are sent in every case, whether or not a coupon
            // or gift card was chosen.
            jsonObj.Add("invoiceId", model.InvoiceId);
            jsonObj.Add("appId", AppID);
            jsonObj.Add("productId", PaymentManager.Instance.PayItem.ProductID);
            jsonObj.Add("productType", model.ProductType);

            string strApiJsonParam = JsonSerializer.Serialize(jsonObj);
            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);

            bool iSlpRet = pluginBilling.RequestAPI(strProductType, strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Sends the full current PayItem to requestDummyPay. Unlike PaymentInit, the
        /// dynamic-product fields are sent even when they are empty.
        /// </summary>
        public void RequestDummyPay(string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                productCurrencyCode = PaymentManager.Instance.PayItem.ProductCurrencyCode,
                orderCustomId = PaymentManager.Instance.PayItem.OrderCustomID,
                productPrice = PaymentManager.Instance.PayItem.ProductPrice,
                appId = AppID,
                productId = PaymentManager.Instance.PayItem.ProductID,
                productTitle = PaymentManager.Instance.PayItem.ProductTitle,
                dynmcProductId = PaymentManager.Instance.PayItem.DynmcProductID,
                dynmcProductInfo = PaymentManager.Instance.PayItem.DynmcProductInfo,
                dynmcShareCategory = PaymentManager.Instance.PayItem.DynmcShareCategory,
                dynmcTaxCategory = PaymentManager.Instance.PayItem.DynmcTaxCategory,
                stltAppId = PaymentManager.Instance.PayItem.StltAppId,
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
         
            bool iSlpRet = pluginBilling.RequestAPI("requestDummyPay", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Registers a benefit during a purchase, tied to the given invoice and minimum price.
        /// </summary>
        public void RegisterPaymentBenefit(string invoiceID, string availableminprice, string benefitId, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                invoiceId = invoiceID,
                availableminprice = availableminprice,
                benefitId = benefitId
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("registerBenefitInPurchaseProcess", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Registers a benefit from a promotion code without an invoice.
        /// </summary>
        public void RegisterBenefitInPromotionCode(string benefitId, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                benefitId = benefitId
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("registerBenefit", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Applies a coupon to a subscription by coupon ID.
        /// </summary>
        public void ApplySubscriptionCoupon(string couponID, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                couponId = couponID
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("applySubscriptionCoupon", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Sends only the store fields in the body; the pay method goes into the helper as
        /// OpPayMethod.
        /// </summary>
        public void GetAuthCode(string strPaymethod, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1"
            });

            string strHelperJsonParam = GetHelperParams(strPaymethod);

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("getAuthCode", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Checks whether a GCC token was created for the given auth code, sent as the authcode
        /// query parameter.
        /// </summary>
        public void CheckIfGCCTokenCreate(string authCode, string callbackEventName)
        {
            cbEventName = callbackEventName;
            BillingLogger.Info("authCode: " + authCode);

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "authcode", authCode);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            
            bool strReqRet = pluginBilling.RequestAPI("checkGCCToken", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {strReqRet}");
        }

        /// <summary>
        /// Checks the KCC token by bgwTid. The key keeps its mixed case in the query string.
        /// </summary>
        public void CheckIfKCCTokenCreate(string bgwTid, string callbackEventName)
        {
            cbEventName = callbackEventName;
            BillingLogger.Info(" bgwTid = " + bgwTid);
   
            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "bgwTid", bgwTid);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            bool strReqRet = pluginBilling.RequestAPI("checkKCCToken", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {strReqRet}");
        }

        /// <summary>
        /// Same shape as the GCC check, but it calls checkPPToken.
        /// </summary>
        public void CheckIfPPTokenCreate(string authCode, string callbackEventName)
        {
            cbEventName = callbackEventName;
            BillingLogger.Info("authCode: " + authCode);
            
            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "authcode", authCode);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            bool strReqRet = pluginBilling.RequestAPI("checkPPToken", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {strReqRet}");
        }

        /// <summary>
        /// Fetches the user's pay methods and routes the answer through SetPayMethodCB, so
        /// PaymentManager holds the list before the caller's event fires.
        /// </summary>
        public void GetPayMethod(string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            // Same swap as in PaymentInit: while this request is pending, CommonCB is detached and
            // only SetPayMethodCB receives answers.
            pluginBilling.RequestAPIEventHandler -= new BillingRequestAPICallbackEventHandler(CommonCB);
            pluginBilling.RequestAPIEventHandler += new BillingRequestAPICallbackEventHandler(SetPayMethodCB);

            string strApiQueryString = "";

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("getUserPaymethodInfo", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// One-shot handler for getUserPaymethodInfo. It stores the raw result, then puts CommonCB
        /// back and forwards.
        /// </summary>
        private void SetPayMethodCB(object sender, BillingRequestAPICallbackEventArgs e)
        {
            BillingLogger.Start("");

            //Update PayMethodManager
            PaymentManager.Instance.SetPayMethodInfo(e.Result);

            //Remove IBillingRequestAPICallbackEventHandler
            pluginBilling.RequestAPIEventHandler -= new BillingRequestAPICallbackEventHandler(SetPayMethodCB);
            // Re-adding CommonCB here means that if this handler were never reached, later answers
            // would keep landing in SetPayMethodCB.
            pluginBilling.RequestAPIEventHandler += new BillingRequestAPICallbackEventHandler(CommonCB);

            // Called directly because CommonCB was not subscribed when this answer was raised.
            CommonCB(sender, e);

        }

        /// <summary>
        /// Deletes a pay method. The body and helper depend on its type, which is looked up from
        /// PaymentManager.
        /// </summary>
        public void DeletePaymethod(string payMethodID, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;
            
            var cardInfo = PaymentManager.Instance.GetPayMethodInfo(payMethodID);
            string strPaymethodInfo = cardInfo?.GetPaymethodTypeString();

            JsonObject jsonObj = new JsonObject();

            jsonObj.Add("storeId", "1");
            jsonObj.Add("storeProdCode", "1");

            // Only a GCC card sends creditCardInfo.cardId. Other types send just the store fields
            // and are told apart by the helper's OpPayMethod.
            if(strPaymethodInfo == "GCC")
            {
                JsonObject creditCardInfoObject = new JsonObject();
                creditCardInfoObject.Add("cardId", payMethodID);
                jsonObj.Add("creditCardInfo", creditCardInfoObject);
            }

            string strApiJsonParam = JsonSerializer.Serialize(jsonObj);

            // When the ID is unknown, the type string is null and GetHelperParams leaves
            // OpPayMethod out.
            string strHelperJsonParam = GetHelperParams(strPaymethodInfo);

            bool iSlpRet = pluginBilling.RequestAPI("deletePaymethod", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Lists subscriptions linked to a credit card. An empty ID sends an empty query string, so
        /// the request then has no card filter.
        /// </summary>
        public void ShowSubscriptionNameListPopupWithCreditCard(string payMethodID, string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiQueryString = "";
            if (!string.IsNullOrEmpty(payMethodID))
            {
                strApiQueryString = MakeQueryString(strApiQueryString, "cardId", payMethodID);
            }

            string strHelperJsonParam = GetHelperParams();

            bool iSlpRet = pluginBilling.RequestAPI("getSubscriptionListRelatedWithCreditCard", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Lists subscriptions linked to the PP method, always using the query "paymethod=PP".
        /// </summary>
        public void ShowSubscriptionNameListPopupWithPP(string callbackEventName)
        {
            BillingLogger.Info(" ");
            cbEventName = callbackEventName;

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "paymethod", "PP");

            string strHelperJsonParam = GetHelperParams();

            bool iSlpRet = pluginBilling.RequestAPI("getSubscriptionListRelatedWithPP", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Polls the state of an asynchronous payment by invoice through checkInicisToken. The key
        /// is sent as invoiceId, in mixed case.
        /// </summary>
        public void RequestCheckAsyncPaymentProcessForQuavilorPay(string invoiceId, string callbackEventName)
        {
            cbEventName = callbackEventName;

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "invoiceId", invoiceId);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            
            bool strReqRet = pluginBilling.RequestAPI("checkInicisToken", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {strReqRet}");
        }

        /// <summary>
        /// Cancels an asynchronous payment by invoice alone, without logging the parameters.
        /// </summary>
        public void RequestCancelForQuavilorPay(string invoiceID, string callbackEventName)
        {
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                invoiceId = invoiceID
            });
            string strHelperJsonParam = GetHelperParams();

            bool strReqRet = pluginBilling.RequestAPI("cancelAsyncPayment", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {strReqRet}");
        }

        /// <summary>
        /// Changes the receipt email of an invoice. The body carries the store fields, receiptEmail
        /// and invoiceId.
        /// </summary>
        public void ChangeEmail(string invoiceID, string email, string callbackEventName)
        {
            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                receiptEmail = email,
                invoiceId = invoiceID
            });

            string strHelperJsonParam = GetHelperParams();
            
            bool iSlpRet = pluginBilling.RequestAPI("changeReceiptEmail", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Changes the card of a subscription. The body carries the new card ID and the helper
        /// carries the subscription ID.
        /// </summary>
        public void ChangeCreditCardAuth(string callbackEventName, string CardID, string subscriptionId)
        {
            BillingLogger.Start("");

            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                storeId = "1",
                storeProdCode = "1",
                cardId = CardID
            });

            // Built by hand rather than through GetHelperParams, so that InvoiceID can be added
            // between OpDebugCountry and the version field.
            JsonObject jsonObj = new JsonObject();
            if (TVStatusGetter.Instance.DebugCountry != null)
            {
                jsonObj.Add("OpDebugCountry", TVStatusGetter.Instance.DebugCountry);
            }
            // The subscription ID is sent under the helper key InvoiceID.
            jsonObj.Add("InvoiceID", subscriptionId);
            jsonObj.Add("OfficialBillingClientVersion", "3.5");
           
            string strHelperJsonParam = JsonSerializer.Serialize(jsonObj);

            bool iSlpRet = pluginBilling.RequestAPI("changeCreditCardForSubscription", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Sends a new ZIP code for a card nested in creditCardInfo, with the card's type from
        /// PaymentManager as OpPayMethod.
        /// </summary>
        public void UpdateZIPCode(string CardID, string ZIPCode, string callbackEventName)
        {
            BillingLogger.Start("");
            cbEventName = callbackEventName;

            var paymethodInfo = PaymentManager.Instance.GetPayMethodInfo(CardID);
            string strPaymethodInfo = paymethodInfo?.GetPaymethodTypeString();

            JsonObject creditCardObject = new JsonObject();
            creditCardObject.Add("cardId", CardID);
            creditCardObject.Add("zipCode", ZIPCode);

            JsonObject jsonObj = new JsonObject();

            jsonObj.Add("storeId", "1");
            jsonObj.Add("storeProdCode", "1");
            jsonObj.Add("creditCardInfo", creditCardObject);

            string strApiJsonParam = JsonSerializer.Serialize(jsonObj);

            // An unknown card ID gives a null type, and OpPayMethod is then left out of the
            // helper.
            string strHelperJsonParam = GetHelperParams(strPaymethodInfo);

            bool iSlpRet = pluginBilling.RequestAPI("changeUpdateZipCode", strApiJsonParam, strHelperJsonParam, serverType);
             BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Registers a card typed on the TV. The number and security code come from the secure
        /// keyboard as its encrypted packets; the card type "GCC" goes into the helper as
        /// OpPayMethod.
        /// </summary>
        public void RegisterPaymethod(string cardNumber, string expirationDate, string securityCode, string ZIPCode, string callbackEventName)
        {
            // The card fields are nested under creditCardInfo, and payMethod is fixed to GCC in
            // the body as well as in the helper.
            BillingLogger.Start("");
            cbEventName = callbackEventName;

            JsonObject creditCardObject = new JsonObject();
            creditCardObject.Add("cardNumber", cardNumber);
            creditCardObject.Add("expirationDate", expirationDate);
            creditCardObject.Add("securityCode", securityCode);
            creditCardObject.Add("zipCode", ZIPCode);

            JsonObject jsonObj = new JsonObject();
            jsonObj.Add("storeId", "1");
            jsonObj.Add("storeProdCode", "1");
            // Fixed to GCC, so this path only registers credit cards, unlike
            // RequestRegisterPhoneNumAuth, which uses KCC.
            jsonObj.Add("payMethod", "GCC");
            jsonObj.Add("creditCardInfo", creditCardObject);

            string strApiJsonParam = JsonSerializer.Serialize(jsonObj);

            string strHelperJsonParam = GetHelperParams("GCC");

            bool iSlpRet = pluginBilling.RequestAPI("registerPaymethod", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Requests the user's benefits, filtered by the query "giftCardStatusCode=A".
        /// </summary>
        public void RequestPromotionalCodes(string callbackEventName)
        {
            cbEventName = callbackEventName;

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "giftCardStatusCode", "A");

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);
            
            bool iSlpRet = pluginBilling.RequestAPI("getUserBenefits", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Sends empty API and helper parameters. The answer still passes through CommonCB and its
        /// error screening.
        /// </summary>
        public void RequestBillingHelperVersion(string callbackEventName)
        {
            cbEventName = callbackEventName;
            pluginBilling.RequestAPI("getHelperVersion", "", "", serverType);
        }

        /// <summary>
        /// Network check whose answer goes to the caller's event through CommonCB, with no popup
        /// handling.
        /// </summary>
        public void RequestCheckNetworkOnline(string callbackEventName)
        {
            cbEventName = callbackEventName;
            pluginBilling.RequestAPI("checkNetworkOnline", "", "", serverType);
        }

        /// <summary>
        /// Network check used by CommonCB itself. It leaves cbEventName unchanged and routes the
        /// answer to CheckNetworkOnlineCB, which raises the popup events.
        /// </summary>
        public void RequestCheckNetworkOnline()
        {
            pluginBilling.RequestAPIEventHandler -= new BillingRequestAPICallbackEventHandler(CommonCB);
            pluginBilling.RequestAPIEventHandler += new BillingRequestAPICallbackEventHandler(CheckNetworkOnlineCB);
            //Until Platform Responce, Don't Remove IBillingRequestAPICallbackEventHandler.
            pluginBilling.RequestAPI("checkNetworkOnline", "", "", serverType);
        }

        /// <summary>
        /// Requests a payment auth code for the invoice, with the same coupon rules as
        /// RequestPayInternal but with no gift card or store fields.
        /// </summary>
        public void GetPayAuthCode(int CouponSeq, string payMethodID, string callbackEventName, ProDetail proDetail)
        {
            BillingLogger.Start("");

            cbEventName = callbackEventName;

            PaymentCoupon couponInfo = null;
            string strPaymethodInfo = PaymentManager.Instance.GetPayMethodInfo(payMethodID)?.GetPaymethodTypeString();

            if (CouponSeq != -1)
            {
                BillingLogger.Info("user select Coupon Seq: " + CouponSeq.ToString());

                couponInfo = proDetail.CouponList[CouponSeq];
                if (couponInfo.CouponId == "")
                {
                    couponInfo = null;
                    BillingLogger.Err("Request CouponSeq is invalid");
                }
            }

            JsonObject jsonObj = new JsonObject();
            jsonObj.Add("payMethod", strPaymethodInfo);
            jsonObj.Add("invoiceId", proDetail.InvoiceId);
            // As in RequestPayInternal, only the tax differs: FinalTaxAmount with a valid coupon,
            // TaxAmount without one.
            if (couponInfo != null)
            {
                jsonObj.Add("productPrice", proDetail.FinalAmount);
                jsonObj.Add("taxAmount", proDetail.FinalTaxAmount);
            }
            else
            {
                jsonObj.Add("productPrice", proDetail.FinalAmount);
                jsonObj.Add("taxAmount", proDetail.TaxAmount);
            }
            if (couponInfo != null)
            {
                jsonObj.Add("couponId", couponInfo.CouponId);
            }

            string strApiJsonParam = JsonSerializer.Serialize(jsonObj);
            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);

            bool iSlpRet = pluginBilling.RequestAPI("getPaymentAuthCode", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Polls the status of a payment auth code through the authcode query parameter.
        /// </summary>
        public void GetPayAuthStatus(string authCode, string callbackEventName)
        {
            BillingLogger.Info("authCode: " + authCode);

            cbEventName = callbackEventName;

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "authcode", authCode);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);

            bool strReqRet = pluginBilling.RequestAPI("getPaymentAuthStatus", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {strReqRet}");
        }

        /// <summary>
        /// Asks whether TV pay is available. The last pay method and the app ID are sent inside the
        /// helper JSON, and the API parameter stays empty.
        /// </summary>
        public void GetTVPayYN(string callbackEventName)
        {
            BillingLogger.Info(" ");

            cbEventName = callbackEventName;

            // Converts the stored last pay-method enum into the string the server expects.
            string lastPaymethod = PaymentManager.Instance.PaymethodManager.ConvertPaymethodEnum2LastPaymethodString(PaymentManager.Instance.PaymethodManager.LastPayMethodType);
            BillingLogger.Info($"lastPaymethod: " + lastPaymethod + ", appId: " + AppID);

            string apiParam = "";
            string helperParam = GetHelperParams();

            // Parses the helper JSON built above back into an object, adds two keys, and
            // serializes it again. If parsing yields null, the plain helper is sent.
            var jsonObject = JsonSerializer.Deserialize<JsonObject>(helperParam);
            if (jsonObject != null)
            {
                jsonObject.Add("lastPaymethod", lastPaymethod);
                jsonObject.Add("appId", AppID);

                helperParam = JsonSerializer.Serialize(jsonObject);
            }

            BillingLogger.Info("Api params: " + apiParam + ", helper params: " + helperParam);

            bool ret = pluginBilling.RequestAPI("getTVPayYN", apiParam, helperParam, serverType);
            BillingLogger.Info($"Ret: {ret}");
        }

        /// <summary>
        /// Requests a QR code for payment, carrying the previous auth code and the full current
        /// PayItem as productDetail.
        /// </summary>
        public void GetQRForPaymentAuthCode(string callbackEventName, string lastAuthCode)
        {
            BillingLogger.Info(" ");

            cbEventName = callbackEventName;

            JsonObject productDetail = new JsonObject();
            productDetail.Add("appId", AppID);
            productDetail.Add("productId", PaymentManager.Instance.PayItem.ProductID);
            productDetail.Add("ProductTitle", PaymentManager.Instance.PayItem.ProductTitle);
            productDetail.Add("productDesc", PaymentManager.Instance.PayItem.ProductDesc);
            productDetail.Add("productPrice", PaymentManager.Instance.PayItem.ProductPrice);
            productDetail.Add("productCurrencyCode", PaymentManager.Instance.PayItem.ProductCurrencyCode);
            productDetail.Add("orderCustomId", PaymentManager.Instance.PayItem.OrderCustomID);
            productDetail.Add("dynmcProductId", PaymentManager.Instance.PayItem.DynmcProductID);
            productDetail.Add("dynmcProductInfo", PaymentManager.Instance.PayItem.DynmcProductInfo);
            productDetail.Add("dynmcShareCategory", PaymentManager.Instance.PayItem.DynmcShareCategory);
            productDetail.Add("dynmcTaxCategory", PaymentManager.Instance.PayItem.DynmcTaxCategory);
            productDetail.Add("stltAppId", PaymentManager.Instance.PayItem.StltAppId);

            // The JsonObject is serialized as a nested object under productDetail, next to
            // lastAuthCode.
            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                lastAuthCode = lastAuthCode,
                productDetail = productDetail
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);

            bool ret = pluginBilling.RequestAPI("getQRForPaymentAuthCode", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {ret}");
        }

        /// <summary>
        /// Polls QR payment status. Callers using QR_FOR_PAYMENT_POLLING_STATUS_CB have CommonCB
        /// skip its network popups.
        /// </summary>
        public void GetQRForPaymentAuthStatus(string authCode, string callbackEventName)
        {
            BillingLogger.Info("authCode: " + authCode);

            cbEventName = callbackEventName;

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "authcode", authCode);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);

            bool ret = pluginBilling.RequestAPI("getQRForPaymentAuthStatus", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {ret}");
        }

        /// <summary>
        /// Cancels a QR payment by sending the last auth code as authCode.
        /// </summary>
        public void CancelQRPayment(string callbackEventName, string lastAuthCode)
        {
            BillingLogger.Info(" ");

            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                authCode = lastAuthCode
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);

            bool iSlpRet = pluginBilling.RequestAPI("cancelQRPayment", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {iSlpRet}");
        }

        /// <summary>
        /// Requests a QR code for PIN setup, sending only the previous auth code.
        /// </summary>
        public void GetQRForSetupPINAuthCode(string callbackEventName, string lastAuthCode)
        {
            BillingLogger.Info(" ");

            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                lastAuthCode = lastAuthCode
            });

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiJsonParam + ", helper params: " + strHelperJsonParam);

            bool ret = pluginBilling.RequestAPI("getQRForSetupPINAuthCode", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {ret}");
        }

        /// <summary>
        /// Polls the PIN-setup QR status. The QR_FOR_SETUP_PIN_POLLING_STATUS_CB name exempts it
        /// from network handling in CommonCB.
        /// </summary>
        public void GetQRForSetupPINAuthStatus(string authCode, string callbackEventName)
        {
            BillingLogger.Info("authCode: " + authCode);

            cbEventName = callbackEventName;

            string strApiQueryString = "";
            strApiQueryString = MakeQueryString(strApiQueryString, "authcode", authCode);

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);

            bool ret = pluginBilling.RequestAPI("getQRForSetupPINAuthStatus", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {ret}");
        }

        /// <summary>
        /// Fetches the public key for PIN encryption, with an empty API parameter.
        /// </summary>
        public void GetPINCodePublicKey(string callbackEventName)
        {
            BillingLogger.Info(" ");

            cbEventName = callbackEventName;


            string strApiQueryString = "";

            string strHelperJsonParam = GetHelperParams();

            BillingLogger.Info("Api params: " + strApiQueryString + ", helper params: " + strHelperJsonParam);

            bool ret = pluginBilling.RequestAPI("getPINCodePublicKey", strApiQueryString, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {ret}");
        }

        /// <summary>
        /// Sends the already encrypted PIN as pin. This method does no encryption of its own.
        /// </summary>
        public void PinValidate(string callbackEventName, string encryptPINCode)
        {
            BillingLogger.Info(" ");

            cbEventName = callbackEventName;

            string strApiJsonParam = JsonSerializer.Serialize(new
            {
                pin = encryptPINCode
            });

            string strHelperJsonParam = GetHelperParams();

            // The API parameter holding the PIN is not written to the log; only the helper JSON is
            // logged.
            BillingLogger.Info("Api params: (hidden), helper params: " + strHelperJsonParam);

            bool ret = pluginBilling.RequestAPI("pinValidate", strApiJsonParam, strHelperJsonParam, serverType);
            BillingLogger.Info($"Ret: {ret}");
        }

        /// <summary>
        /// Handles the answer to the internal network check. It restores CommonCB and then raises
        /// one popup event for the kind of network error found.
        /// </summary>
        private void CheckNetworkOnlineCB(object sender, BillingRequestAPICallbackEventArgs e)
        {
            BillingLogger.Start("");

            string responseApi = e.Result;

            // An invalid response is replaced with the same generic network-error JSON that
            // CommonCB uses, with status 1160003.
            if (networkErrorChecker.IsInvalidServerRsp(responseApi))
            {
                responseApi = "{\'status\':\'1160003\', \'resultTitle\':\'COM_SID_ERROR_KR_ERROR\', \'result\':\'TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN\'}";

            }

            // Restored before the switch, so CommonCB is back in place even when the default case
            // throws.
            pluginBilling.RequestAPIEventHandler -= new BillingRequestAPICallbackEventHandler(CheckNetworkOnlineCB);
            pluginBilling.RequestAPIEventHandler += new BillingRequestAPICallbackEventHandler(CommonCB);

            // Every case overwrites cbEventName with a popup event name, so the event of the
            // request that failed is not triggered.
            NetworkErrorType networkErrorType = networkErrorChecker.VerifyNetworkErrorType(responseApi);
            switch (networkErrorType)
            {
                case NetworkErrorType.NETWORK_NOT_CONNECTED:
                    InvokeShowNetworkNotConnectedErrorPopupEvent();
                    break;
                case NetworkErrorType.NETWORK_UNAVAILABLE:
                    InvokeShowNetworkUnavailablePopupEvent();
                    break;
                case NetworkErrorType.WIFI_NOT_ENABLED:
                    InvokeShowWifiTryConnectionPopupEvent();
                    break;
                case NetworkErrorType.SERVER_UNDER_MAINTENANCE:
                    InvokeShowServiceServerUnderMaintenancePopupEvent();
                    break;
                case NetworkErrorType.UNDEFINED_ERROR:
                    responseApi = JoinErrorMessageAndErrorCode(responseApi);
                    InvokeShowUndefinedNetworkErrorPopupEvent(responseApi);
                    break;
                // Any error type not listed here throws inside the plugin's event callback.
                default:
                    throw new Exception($"NetworkErrorType is error [{networkErrorType}]");
            }
        }

        /// <summary>
        /// Each popup helper sets a fixed event name and dispatches through the same UI path as
        /// normal answers, so a popup is cached too while focus is out.
        /// </summary>
        private void InvokeShowNetworkNotConnectedErrorPopupEvent()
        {
            BillingLogger.Start("");
            cbEventName = "EVENT_SHOW_NETWORK_NOT_CONNECTED_ERROR_POPUP";
            InvokeCallbackEventInUIThread("");
        }

        private void InvokeShowNetworkUnavailablePopupEvent()
        {
            BillingLogger.Start("");
            cbEventName = "EVENT_SHOW_NETWORK_UNAVAILABLE_POPUP";
            InvokeCallbackEventInUIThread("");
        }

        private void InvokeShowWifiTryConnectionPopupEvent()
        {
            BillingLogger.Start("");
            cbEventName = "EVENT_SHOW_WIFI_TRY_CONNECTED_POPUP";
            InvokeCallbackEventInUIThread("");
        }

        private void InvokeShowServiceServerUnderMaintenancePopupEvent()
        {
            BillingLogger.Start("");
            cbEventName = "EVENT_SHOW_SERVER_UNDER_MAINTENANCE_ERROR_POPUP";
            InvokeCallbackEventInUIThread("");
        }

        /// <summary>
        /// Only this popup carries data: the response with its error code already joined into the
        /// result text.
        /// </summary>
        private void InvokeShowUndefinedNetworkErrorPopupEvent(string serverResponse)
        {
            BillingLogger.Start("");
            cbEventName = "EVENT_SHOW_UNDEFINED_NETWORK_ERROR_POPUP";
            InvokeCallbackEventInUIThread(serverResponse);
        }

        /// <summary>
        /// Raised by CommonCB for recoverable TV errors. It sends an empty payload, and the
        /// original response is not passed on.
        /// </summary>
        private void InvokeShowRecoverableTVErrorPopupEvent()
        {
            BillingLogger.Start("");
            cbEventName = "EVENT_SHOW_RECOVERABLE_TV_ERROR_POPUP";
            InvokeCallbackEventInUIThread("");
        }

        /// <summary>
        /// Builds the helper JSON sent with most requests. For example, with no debug country and
        /// "GCC", it gives {"OpPayMethod":"GCC","OfficialBillingClientVersion":"3.5"}.
        /// </summary>
        private static string GetHelperParams(string opPayMethod = null)
        {
            BillingLogger.Info("");
            JsonObject jsonObj = new JsonObject();
            // OpDebugCountry is added only when a debug country is set, and it always comes first.
            if (TVStatusGetter.Instance.DebugCountry != null)
            {
                jsonObj.Add("OpDebugCountry", TVStatusGetter.Instance.DebugCountry);
            }
            if(opPayMethod != null)
            {
                jsonObj.Add("OpPayMethod", opPayMethod);
            }
            // The client version is fixed and is sent with every helper built here.
            jsonObj.Add("OfficialBillingClientVersion", "3.5");

            return JsonSerializer.Serialize(jsonObj);
        }

        /// <summary>
        /// Default answer handler: it screens for errors in a fixed order and either starts a
        /// network check, raises a popup, or passes the (possibly rewritten) response to the
        /// caller's event.
        /// </summary>
        private void CommonCB(object sender, BillingRequestAPICallbackEventArgs e)
        {
            string responseApi = e.Result;

            BillingLogger.Info("Ret: " + responseApi);

            // QR polling callers get their answers as they are, including gateway,
            // suspected-network and recoverable TV errors, so a poll loop is not interrupted by
            // popups.
            bool isSkipNetworkErrorHandling = (cbEventName == "QR_FOR_PAYMENT_POLLING_STATUS_CB")
                || (cbEventName == "QR_FOR_SETUP_PIN_POLLING_STATUS_CB");

            // An invalid response is rewritten to the generic error first, so the checks below and
            // the caller see a status of 1160003.
            if (networkErrorChecker.IsInvalidServerRsp(responseApi))
            {
                responseApi = "{\'status\':\'1160003\', \'resultTitle\':\'COM_SID_ERROR_KR_ERROR\', \'result\':\'TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN\'}";
                
            }
            //Server gateway error handling
            if (networkErrorChecker.IsGateWayError(responseApi) && !isSkipNetworkErrorHandling)
            {                
                // The answer is not delivered. Instead, the network check runs and ends in a popup
                // event through CheckNetworkOnlineCB.
                RequestCheckNetworkOnline();
                return;
            }

            // Checked after the gateway case, with the same outcome: no delivery, just a network
            // check.
            if (networkErrorChecker.IsNetworkErrorSuspected(responseApi) && !isSkipNetworkErrorHandling)
            {
                RequestCheckNetworkOnline();
                return;
            }

            // Shows the recoverable-error popup instead of the caller's event and drops the
            // response.
            if (networkErrorChecker.IsRecoverableTVError(responseApi) && !isSkipNetworkErrorHandling)
            {
                InvokeShowRecoverableTVErrorPopupEvent();
                return;
            }

            // This step applies to polling callers too, so their internal errors also get the code
            // appended to result.
            if(networkErrorChecker.IsBillingInternalErrorResponse(responseApi))
            {
                responseApi = JoinErrorMessageAndErrorCode(responseApi);
            }

            // Reached for successes and for errors that are not handled above. The caller's event
            // name is read when the UI continuation runs, not now.
            InvokeCallbackEventInUIThread(responseApi);
        }

        /// <summary>
        /// Moves dispatch onto the UI task scheduler. The first task only hands the response
        /// through, and the continuation triggers the event or caches the response.
        /// </summary>
        private void InvokeCallbackEventInUIThread(string serverResponse)
        {
            // The continuation runs on the scheduler from UITaskSchedulerService, so
            // EventMediator.Trigger and the cache fields are touched on that scheduler.
            Task.Factory.StartNew(() =>
            {
                BillingLogger.Info("Start while unused task");
                return serverResponse;

            }).ContinueWith((task) =>
            {
                // Stamped before the focus check, so a cached response also updates the receive
                // time.
                requestCBReceiveTime = Utils.Time.GetTimeOfDay();
                // Focus is read when the continuation runs, so a focus change between the plugin
                // answer and this point decides the outcome.
                switch (IsFocusIn)
                {
                    case true:                        
                        string responseApi = task.Result;
                        EventMediator.Trigger(cbEventName, responseApi);
                        break;
                    case false:
                        // The flag is set and the response stored. A later response while focus is
                        // still out replaces this buffer.
                        isFocusOutCached = true;
                        focusOutCacheBuf = task.Result;
                        break;
                }
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());

        }

        /// <summary>
        /// Replays the cached response once focus returns and then clears the cache. It does not
        /// check IsFocusOutCached itself.
        /// </summary>
        public void CachedCB()
        {
            // Uses the current cbEventName, which is the name of the latest request or popup, not
            // one saved with the cached response.
            EventMediator.Trigger(cbEventName, focusOutCacheBuf);
            isFocusOutCached = false;
            focusOutCacheBuf = "";
        }

        /// <summary>
        /// Appends one key=value pair. For example, ("", "zipcode", "12345") gives "zipcode=12345",
        /// and adding "a", "b" next gives "zipcode=12345&amp;a=b". Values are appended as given,
        /// with no escaping.
        /// </summary>
        private static string MakeQueryString(string queryString, string key, string value)
        {
            // An empty key or value leaves the string unchanged, so optional parameters disappear
            // without an error.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value))
            {
                BillingLogger.Info($"Key[{key}] or value [{value}] is empty");
                return queryString;
            }

            // A null input becomes "", so the first pair gets no leading "&".
            if (string.IsNullOrEmpty(queryString))
            {
                queryString = "";
            }
            else
            {
                queryString += "&";
            }

            queryString += key + "=" + value;

            return queryString;
        }

        /// <summary>
        /// Appends the status code to the result text. For example, {"status":"5","result":"Fail"}
        /// becomes result "Fail(5)", and a missing status gives "(1160003)".
        /// </summary>
        private static string JoinErrorMessageAndErrorCode(string res)
        {
            try
            {
                JsonObject jsonObject = JsonNode.Parse(res).AsObject();
                // The defaults cover missing keys: the status falls back to 1160003 and the result
                // to an empty string.
                var status = Utils.JsonParser.ParsingString(jsonObject, "status", "1160003");
                var result = Utils.JsonParser.ParsingString(jsonObject, "result", "");
                // Overwrites result in place and keeps every other key, then reserializes the
                // whole object.
                jsonObject["result"] = result + "(" + status + ")";
                return jsonObject.ToString();
            }
            catch
            {
                // Any parse failure, including a null or non-object response, returns the input
                // unchanged, so the caller still receives a response.
                return res;
            }

        }
    }
}
