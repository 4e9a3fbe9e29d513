/*
 * Serves as the single shared entry point for payment state. It owns one PaymentItem for the
 * product being bought, one BillingUser, and one PayMethodManager holding the payment methods set
 * from server responses. Most members forward straight to PayMethodManager, adding type casts,
 * flag tests or a lookup of the current method by its ID. ParsePaymentDetails fills the shared
 * PaymentItem from a JSON request, and the invoice ID and payment state are kept here for later
 * steps. Every caller sees the same instance, so values written by one step stay visible to the
 * next until overwritten.
 */
using System;
using com.quavilor.tv.CSBilling.Core.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class PaymentManager : IPaymentManager
    {
        #region Property
        public static PaymentManager Instance { get { return instance; } }

        /// <summary>
        /// Built once through the private constructor, which nothing else can call, so every caller
        /// shares one set of item, user and payment method data.
        /// </summary>
        private static readonly PaymentManager instance = new PaymentManager();

        public PayMethodManager PaymethodManager
        {
            get
            {
                return paymethodManager;
            }
        }

        public PaymentItem PayItem
        {
            get
            {
                return payItem;
            }
        }

        public BillingUser UserInfo
        {
            get
            {
                return userInfo;
            }
        }

        public BillingPayMethodInfo PayPal
        {
            get
            {
                return paymethodManager.PayPal;
            }
        }

        public List<BillingCreditCard> AliveGCCList
        {
            get
            {
                // Cast requires every element to be a BillingCreditCard and throws while building
                // the list if one is not. A new list is returned on each read, so adding or
                // removing entries in it does not change the manager's own list.
                return paymethodManager.AliveGCCList.Cast<BillingCreditCard>()?.ToList() ?? new List<BillingCreditCard>();
            }
        }

        public List<BillingPayMethodInfo> ExtendedGCCList
        {
            get
            {
                return paymethodManager.ExtendedGCCList;
            }
        }

        public BillingKorCreditCard KorCreditCard
        {
            get
            {
                // The as cast yields null when the stored method is not a BillingKorCreditCard;
                // QuavilorPay below behaves the same way for its type.
                return paymethodManager.KorCreditCard as BillingKorCreditCard;
            }
        }

        public BillingQuavilorPay QuavilorPay
        {
            get
            {
                return paymethodManager.QuavilorPay as BillingQuavilorPay;
            }
        }

        public bool IsCurrentPayMethodKSP
        {
            get
            {
                return CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.eKSP;
            }
        }

        public int NumberOfSelectablePaymentMethod
        {
            get
            {
                return paymethodManager.NumberOfExtendedList;
            }
        }

        public int NumberOfAlivePayMethod
        {
            get
            {
                return paymethodManager.NumberOfAlivePayMethod;
            }
        }

        public string LastPayMethodID
        {
            get
            {
                return paymethodManager.LastPayMethodID;
            }
        }

        public BillingPayMethodInfo CurrentPayMethodInfo
        {
            get
            {
                return paymethodManager.GetPayMethodInfo(paymethodManager.CurrentPayMethodID);
            }
        }

        public BillingPayMethodInfo OnlyAlivePayMethodInfo
        {
            get
            {
                return paymethodManager.OnlyAlivePayMethodInfo;
            }
        }

        public BillingPayMethodInfo OnlySupportPayMethodInfo
        {
            get
            {
                return paymethodManager.OnlySupportPayMethodInfo;
            }
        }

        public List<BillingPayMethodInfo> SortedPayMethodInfos
        {
            get
            {
                return paymethodManager.SortedPayMethodInfos;
            }
        }

        public List<BillingPayMethodInfo> SortedAlivePayMethodInfos
        {
            get
            {
                return paymethodManager.SortedAlivePayMethodInfos;
            }
        }

        public string CreditCardProcessType
        {
            get
            {
                return paymethodManager.CreditCardProcessType;
            }
        }

        public string AvailableMinimumPrice
        {
            get => paymethodManager.AvailableMinPrice;
        }

        public string V_AvailableMinimumPrice
        {
            get => paymethodManager.V_AvailableMinPrice;
        }

        public string CurrentPayMethodStringDefine
        {
            get
            {
                return CurrentPayMethodInfo.GetPaymethodTypeString();
            }
        }

        public bool IsLastPayMethodAlive
        {
            get
            {
                // True only when the method saved as last used is still alive in the current
                // payment method data.
                return IsAlive(LastPayMethodID);
            }
        }

        public bool IsExistSupportPayMethod
        {
            get
            {
                // SupportPayMethodType is a set of flags, and any flag other than eNone means at
                // least one method type is supported.
                return (paymethodManager.SupportPayMethodType != PaymethodType.eNone);
            }
        }

        public bool IsExistAlivePayMethod
        {
            get
            {
                return paymethodManager.NumberOfAlivePayMethod > 0;
            }
        }

        public bool IsKCCAlive
        {
            get
            {
                return paymethodManager.IsKCCAlive;
            }
        }

        #endregion

        #region Private
        private readonly PaymentItem payItem = new PaymentItem();
        private readonly PayMethodManager paymethodManager = new PayMethodManager();
        private readonly BillingUser userInfo = new BillingUser();
        /// <summary>
        /// Empty until a payment step assigns InvoiceId.
        /// </summary>
        private string invoiceId = string.Empty;
        /// <summary>
        /// Starts as eFail and stays so until a payment step sets PayState.
        /// </summary>
        private PaymentState payState = PaymentState.eFail;
        public bool IsNeedShowResetPinPopup = false;
        #endregion

        private PaymentManager() { }

        public BillingCreditCard GetCreditCardBy(string ID)
        {
            // Returns null when the method found for the ID is not a BillingCreditCard.
            return paymethodManager.GetCreditCardBy(ID) as BillingCreditCard;
        }

        public void AddCreditCard(string cardID)
        {
            paymethodManager.AddCreditCard(cardID);
        }

        public bool DeleteCreditCard(string cardID)
        {
            return paymethodManager.DelCreditCard(cardID);
        }

        public string InvoiceId
        {
            get { return invoiceId; }
            set { invoiceId = value; }
        }

        public PaymentState PayState
        {
            get { return payState; }
            set { payState = value; }
        }

        public bool IsAlive(string payMethodID)
        {
            return paymethodManager.GetPayMethodInfo(payMethodID).IsAlive();
        }

        public bool IsSupport(PaymethodType paymentMethodType)
        {
            // True only when every flag in paymentMethodType is also in the supported set. For
            // example, with eGCC and eKSP supported, asking for eGCC gives true, while a
            // combination that includes any unsupported type gives false.
            return (paymethodManager.SupportPayMethodType & paymentMethodType) == paymentMethodType;
        }

        public bool IsCurrentPayMethodID(string payMethodID)
        {
            return (paymethodManager.CurrentPayMethodID == payMethodID);
        }

        public string CurrentPayMethodID
        {
            set { paymethodManager.CurrentPayMethodID = value; }
            get { return paymethodManager.CurrentPayMethodID; }
        }

        public bool IsLastPayMethodSupport
        {
            get
            {
                // Rejects eNone first, then requires every flag of the last method type to be
                // within the supported set, so a last method type that is no longer offered counts
                // as unsupported.
                bool bPayMethod = (paymethodManager.LastPayMethodType != PaymethodType.eNone);
                bool bSupportPayMethod = ((paymethodManager.LastPayMethodType & paymethodManager.SupportPayMethodType) == paymethodManager.LastPayMethodType);
                return (bPayMethod && bSupportPayMethod);
            }
        }

        public bool IsNotExistZipCode(string payMethodID)
        {
            // The three tests short-circuit in order: only a US TV with a GCC method reaches the
            // card lookup, and only an empty zip code string, not a null one, counts as missing.
            return (TVStatusGetter.Instance.GetCountrycode() == "US"
                && Equals(Instance.GetPayMethodInfo(payMethodID).GetPayMethodType(), PaymethodType.eGCC)
                && GetCreditCardBy(payMethodID).CCZipCode == "");
        }

        public BillingPayMethodInfo GetPayMethodInfo(string payMethodID)
        {
            return paymethodManager.GetPayMethodInfo(payMethodID);
        }

        public void SaveLastPayMethod()
        {
            paymethodManager.SaveLastPayMethodToSecureStorage();
        }

        public void SetPayMethodInfo(string jsonStringData)
        {
            paymethodManager.SetPayMethodInfoFromServerResponseData(jsonStringData);
        }

        public void UpdatePayMethodInfo(string jsonStringData)
        {
            BillingLogger.Info(" ");

            paymethodManager.UpdatePayMethodInfoFromServerResponseData(jsonStringData);
        }

        public bool ParsePaymentDetails(string details)
        {
            BillingLogger.Info();

            try
            {
                // Parse and AsObject throw for null, malformed or non-object input, and the catch
                // below turns that into a false result.
                JsonObject paymentdetail = JsonNode.Parse(details).AsObject();
                // payItem is the shared instance's one item, so any field not assigned in this
                // call keeps the value from an earlier call.
                payItem.OrderID = Utils.JsonParser.ParsingString(paymentdetail, "OrderID");
                payItem.OrderItemID = Utils.JsonParser.ParsingString(paymentdetail, "OrderItemID");
                payItem.OrderCustomID = Utils.JsonParser.ParsingString(paymentdetail, "OrderCustomID");
                payItem.DynmcProductID = Utils.JsonParser.ParsingString(paymentdetail, "DynmcProductID");
                payItem.DynmcProductInfo = Utils.JsonParser.ParsingString(paymentdetail, "DynmcProductInfo");
                payItem.DynmcShareCategory = Utils.JsonParser.ParsingString(paymentdetail, "DynmcShareCategory");
                payItem.DynmcTaxCategory = Utils.JsonParser.ParsingString(paymentdetail, "DynmcTaxCategory");
                payItem.StltAppId = Utils.JsonParser.ParsingString(paymentdetail, "StltAppId");
                payItem.OrderItemPath = Utils.JsonParser.ParsingString(paymentdetail, "OrderItemPath");

                // A non-null productId selects the product keys; otherwise ProductID is copied
                // from OrderItemID, and price, currency and title come from OrderTotal,
                // OrderCurrencyID and OrderTitle.
                if (paymentdetail.ContainsKey("productId") && paymentdetail["productId"] != null)
                {
                    /* 15 Engine에 해당하는 경우 */
                    payItem.ProductID = paymentdetail["productId"].ToString();
                    payItem.ProductPrice = Utils.JsonParser.ParsingString(paymentdetail, "productPrice");
                    payItem.ProductCurrencyCode = Utils.JsonParser.ParsingString(paymentdetail, "productCurrencyCode");

                    // Product Title, Desc는 Strikethrough 표현하는 경우 등에 사용된다.
                    payItem.ProductTitle = Utils.JsonParser.ParsingString(paymentdetail, "productTitle");
                    payItem.ProductDesc = Utils.JsonParser.ParsingString(paymentdetail, "productDesc");
                }
                else
                {
                    /* 17, 15Legacy 에 해당하는 경우 */
                    BillingLogger.Info("15 Engine don't have productID, " +
                        "so use old param, OrderItemID, OrderTotal, CurrencyId");
                    // The fallback branch sets no ProductDesc, so a description from an earlier
                    // parse remains in payItem.
                    payItem.ProductID = payItem.OrderItemID; /* 장바구니 키 */
                    payItem.ProductPrice = Utils.JsonParser.ParsingString(paymentdetail, "OrderTotal");
                    payItem.ProductCurrencyCode = Utils.JsonParser.ParsingString(paymentdetail, "OrderCurrencyID");

                    // Product Title
                    payItem.ProductTitle = Utils.JsonParser.ParsingString(paymentdetail, "OrderTitle");
                }

                // The request's CountryCode replaces the debug country only when the staging
                // server type is active; on other servers it is ignored.
                if (paymentdetail.ContainsKey("CountryCode") &&
                    paymentdetail["CountryCode"] != null &&
                    TVStatusGetter.Instance.IsStagingInfolinkServerType())
                {
                    // overriding debug country
                    TVStatusGetter.Instance.DebugCountry = paymentdetail["CountryCode"].ToString();
                    BillingLogger.Info("Set debug country: " + TVStatusGetter.Instance.DebugCountry);
                }
            }
            catch (Exception e)
            {
                // Fields assigned before the exception keep their new values, so a false result
                // can leave payItem partly updated.
                BillingLogger.Err("Exception: " + e.Message);
                return false;
            }

            return true;
        }
    }
}
