/*
 * Builds and holds the payment method groups described by a billing server response, and answers
 * queries about their entries, alive state and sort order. SetPayMethodInfoFromServerResponseData
 * clears the groups and rebuilds them through PayMethodFactory.
 * UpdatePayMethodInfoFromServerResponseData then refreshes one existing entry and records it in
 * currentPayMethodID. SaveLastPayMethodToSecureStorage writes that entry's type string to secure
 * storage under the owner's SSO GUID, and InitLastPaymentMethod reads it back into
 * lastPayMethodType. The groups must be set before any update or query can find entries, and an
 * update or the CurrentPayMethodID setter must run before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using static com.quavilor.tv.CSBilling.Core.Utils;
using com.quavilor.tv.CSBilling.Core.APIWrapper.SecureStorage;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core
{
    public class PayMethodManager
    {
        /// <summary>
        /// Status and storage dependencies come either from the singletons or from the injecting
        /// constructor, so tests can pass their own implementations.
        /// </summary>
        private ITVStatusGetter tvStatusGetter;
        private ISecureStorageUtil secureStorageUtil;

        /// <summary>
        /// One PayMethods group per payProcessType in the last successful server response, kept in
        /// response order; most properties below search it by the group's runtime type.
        /// </summary>
        private List<PayMethods> paymethodsList = new List<PayMethods>();

        private string availableMinPrice = "";
        private string v_AvailableMinPrice = "";
        /// <summary>
        /// Keeps the enum's default value until InitLastPaymentMethod reads a stored value or the
        /// setter is used.
        /// </summary>
        private PaymethodType lastPayMethodType;
        /// <summary>
        /// Combination of every group type added since the last reset, built with bitwise OR in
        /// AddPayMethod.
        /// </summary>
        private PaymethodType supportPayMethodType;
        /// <summary>
        /// Set by UpdatePayMethodDetailInfo or by the setter; read by
        /// SaveLastPayMethodToSecureStorage.
        /// </summary>
        private string currentPayMethodID = "";

        /// <summary>
        /// Counts groups, not entries: three cards and one PayPal account give 2.
        /// </summary>
        public int NumberOfSupportPayMethod { get { return paymethodsList.Count; } }

        /// <summary>
        /// Expects a CreditCards group in the list; Find returns null when there is none, and the
        /// getter then throws.
        /// </summary>
        public string CreditCardProcessType
        {
            get
            {
                var gcc = paymethodsList.Find(x => x is CreditCards);
                return gcc.GetPayProcessType();
            }
        }

        public string AvailableMinPrice
        {
            get { return availableMinPrice; }
        }

        public string V_AvailableMinPrice
        {
            get { return v_AvailableMinPrice; }
        }

        public PaymethodType SupportPayMethodType
        {
            get { return supportPayMethodType; }
        }

        public PaymethodType LastPayMethodType
        {
            get
            {
                return lastPayMethodType;
            }
            set
            {
                lastPayMethodType = value;
            }
        }

        public BillingPayMethodInfo PayPal
        {
            get { return paymethodsList.Find(x => x is Paypals)?.At(0); }
        }

        /// <summary>
        /// Unlike ExtendedGCCList, this returns a new empty list rather than null when no
        /// CreditCards group exists.
        /// </summary>
        public List<BillingPayMethodInfo> AliveGCCList
        {
            get
            {
                return paymethodsList.Find(x => x is CreditCards)?.GetAliveList() ??
                       new List<BillingPayMethodInfo>();
            }
        }

        public List<BillingPayMethodInfo> ExtendedGCCList
        {
            get
            {
                return paymethodsList.Find(x => x is CreditCards)
                    ?.GetExtendedList();
            }
        }

        public BillingPayMethodInfo KorCreditCard
        {
            get { return paymethodsList.Find(x => x is KorCreditCards)?.At(0); }
        }

        public BillingPayMethodInfo QuavilorPay
        {
            get { return paymethodsList.Find(x => x is QuavilorPays)?.At(0); }
        }

        /// <summary>
        /// Returns the alive entry with the lowest PriorityOfSorting across all groups, or null
        /// when none is alive.
        /// </summary>
        public BillingPayMethodInfo OnlyAlivePayMethodInfo
        {
            get
            {
                return SortedPayMethodInfos.Find(x => x.IsAlive());
            }
        }

        /// <summary>
        /// Indexes the list directly, so it throws on an empty list; the ?. only guards against a
        /// null element.
        /// </summary>
        public BillingPayMethodInfo OnlySupportPayMethodInfo
        {
            get
            {
                return paymethodsList[0]?.At(0);
            }
        }

        /// <summary>
        /// With no KorCreditCards group the ?. chain yields a null int, and null &gt; 0 is false,
        /// so the result is false rather than an exception.
        /// </summary>
        public bool IsKCCAlive { get { return paymethodsList.Find(x => x is KorCreditCards)?.GetAliveList()!.Count > 0; } }

        /// <summary>
        /// Counts groups that have at least one alive entry: two alive cards plus an alive PayPal
        /// entry give 2.
        /// </summary>
        public int NumberOfAlivePayMethod
        {
            get
            {
                var alivePaymethod = 0;

                foreach(var paymethods in paymethodsList)
                {
                    if (paymethods.GetAliveList().Count > 0)
                    {
                        alivePaymethod++;
                    }
                }

                return alivePaymethod;
            }
        }

        /// <summary>
        /// Merges every group's extended list and sorts by PriorityOfSorting; OrderBy is stable, so
        /// entries with equal priority keep group order and then list order.
        /// </summary>
        public List<BillingPayMethodInfo> SortedPayMethodInfos
        {
            get
            {
                var allPayMethodsList = new List<BillingPayMethodInfo>();
                foreach (var paymethods in paymethodsList)
                {
                    allPayMethodsList.AddRange(paymethods.GetExtendedList());
                }

                var sortedPaymethodList =
                    allPayMethodsList.OrderBy(x => x.PriorityOfSorting).ToList();
                return sortedPaymethodList;
            }
        }

        /// <summary>
        /// Same merge and stable sort as SortedPayMethodInfos, limited to each group's alive
        /// entries.
        /// </summary>
        public List<BillingPayMethodInfo> SortedAlivePayMethodInfos
        {
            get
            {
                var aliveList = new List<BillingPayMethodInfo>();
                foreach (var cardlist in paymethodsList)
                {
                    aliveList.AddRange(cardlist.GetAliveList());
                }

                var sortedAliveList =
                    aliveList.OrderBy(x => x.PriorityOfSorting).ToList();
                return sortedAliveList;
            }
        }

        public int NumberOfExtendedList
        {
            get
            {
                var extendedSize = 0;

                foreach(var cardlist in paymethodsList)
                {
                    extendedSize += cardlist.GetExtendedList().Count;
                }

                return extendedSize;
            }
        }

        public string CurrentPayMethodID
        {
            get { return currentPayMethodID; }
            set { currentPayMethodID = value; }
        }

        /// <summary>
        /// Returns the ID of the first entry of the first group whose type equals
        /// LastPayMethodType, or an empty string when no group matches.
        /// </summary>
        public string LastPayMethodID
        {
            get
            {
                foreach(var paymethod in paymethodsList)
                {
                    if (paymethod.GetPayMethodType() == LastPayMethodType)
                    {
                        return paymethod.At(0).PaymethodID;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Returns null when no CreditCards group exists; otherwise the result comes from that
        /// group's By lookup.
        /// </summary>
        public BillingPayMethodInfo GetCreditCardBy(string ID)
        {
            return paymethodsList.Find(x => x is CreditCards)?.By(ID);
        }


        /// <summary>
        /// Returns false when there is no CreditCards group, as well as when the group reports
        /// failure.
        /// </summary>
        public bool AddCreditCard(string cardID)
        {
            return paymethodsList.Find(x => x is CreditCards)?.AddAliveInfo(cardID) ?? false;
        }

        public bool DelCreditCard(string cardID)
        {
            return paymethodsList.Find(x => x is CreditCards)?.DelAliveInfo(cardID) ?? false;
        }

        /// <summary>
        /// Stops at the first group whose TryByID succeeds, and never returns null: when nothing
        /// matches, it returns an empty placeholder typed eNull with an eNull sorting priority, so
        /// callers such as SaveLastPayMethodToSecureStorage can call its members without a null
        /// check.
        /// </summary>
        public BillingPayMethodInfo GetPayMethodInfo(string payMethodID)
        {
            BillingLogger.Info($"payMethodID: {payMethodID}");
            BillingPayMethodInfo foundedPayMethod = null;

            foreach (var paymethod in paymethodsList)
            {
                if (paymethod.TryByID(payMethodID, out foundedPayMethod))
                {
                    break;
                }
            }

            if (foundedPayMethod == null)
            {
                foundedPayMethod = new BillingEmptyPayMethodObj(
                    new PayMethodPropertyModel(CommonDefines.SortingPriority.NULL
                        , PaymethodType.eNull, "", "", BLKPIEventCategory.BL_KPI_EV_NULL));
            }

            BillingLogger.Info($"foundedPayMethod: {foundedPayMethod}");

            return foundedPayMethod;
        }

        /// <summary>
        /// Uses the shared TVStatusGetter and SecureStorageUtil instances; the overload below takes
        /// them as parameters instead.
        /// </summary>
        public PayMethodManager()
        {
            BillingLogger.Start();
            tvStatusGetter = TVStatusGetter.Instance;
            secureStorageUtil = SecureStorageUtil.Instance;
            InitPayMethods();
        }

        public PayMethodManager(ITVStatusGetter tvStatusGetter, ISecureStorageUtil secureStorageUtil)
        {
            BillingLogger.Start();
            this.tvStatusGetter = tvStatusGetter;
            this.secureStorageUtil = secureStorageUtil;
            InitPayMethods();
        }

        /// <summary>
        /// Resets the groups and the combined type; it runs at construction and again before each
        /// full rebuild.
        /// </summary>
        private void InitPayMethods()
        {
            BillingLogger.Start();
            paymethodsList.Clear();
            supportPayMethodType = PaymethodType.eNull;
        }

        /// <summary>
        /// The stored value is read from a fixed directory with the owner's SSO GUID as the file
        /// key; on a failed read lastPayMethodType keeps its previous value and only an error is
        /// logged.
        /// </summary>
        public void InitLastPaymentMethod()
        {
            BillingLogger.Info();

            string owner_ssoGUID = tvStatusGetter.GetSSOGUID();
            string lastPaymentMethod = "";

            if (secureStorageUtil.SecureFileRead("/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/rufwptneks0/", owner_ssoGUID, ref lastPaymentMethod) == true)
            {
                BillingLogger.Info($"Read lastPaymentMethod successfully: {lastPaymentMethod}");

                // A string that is not one of the known codes becomes eNull.
                lastPayMethodType = ConvertLastPaymethod2PaymethodEnum(lastPaymentMethod);
            }
            else
            {
                BillingLogger.Err("Read lastPaymentMethod fail ");
            }
        }

        /// <summary>
        /// Replaces all groups, but only when the status equals "100000"; a missing status is read
        /// as "1160003" and leaves the current groups untouched, and so does any other status.
        /// </summary>
        public void SetPayMethodInfoFromServerResponseData(string jsonString)
        {
            BillingLogger.Info();

            try
            {
                // A parse failure throws here, before InitPayMethods, so the previous groups stay
                // in place and the catch below only logs.
                JsonObject jsonObject = JsonNode.Parse(jsonString)!.AsObject();

                if (Utils.JsonParser.ParsingString(jsonObject, "status", "1160003") == "100000")
                {
                    // Clearing happens before the array is checked, so a successful response
                    // without payMethodInfos leaves no groups.
                    InitPayMethods();
                    if (jsonObject.ContainsKey("payMethodInfos") && jsonObject["payMethodInfos"] != null)
                    {
                        var payMethodInfos = jsonObject["payMethodInfos"]?.AsArray();

                        if (payMethodInfos != null)
                        {
                            ParsePayMethodInfos(payMethodInfos);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
                BillingLogger.Err(e.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the full set, this does not clear the groups; it reads only the first element of
        /// payMethodInfos and ignores any others.
        /// </summary>
        public void UpdatePayMethodInfoFromServerResponseData(string jsonString)
        {
            BillingLogger.Info();

            try
            {
                JsonObject jsonObject = JsonNode.Parse(jsonString)!.AsObject();

                if (Utils.JsonParser.ParsingString(jsonObject, "status", "1160003") == "100000")
                {
                    if (jsonObject.ContainsKey("payMethodInfos")
                        && jsonObject["payMethodInfos"] != null)
                    {
                        var payMethodInfos = jsonObject["payMethodInfos"].AsArray();

                        if (payMethodInfos != null && payMethodInfos.Count > 0)
                        {
                            // Prices are taken from the same first element before its entry is
                            // looked up, so they update even when no matching entry is found.
                            SetMinimumPriceInfo(payMethodInfos[0].AsObject());
                            UpdatePayMethodDetailInfo(payMethodInfos[0].AsObject());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
                BillingLogger.Err(e.StackTrace);
            }
        }

        /// <summary>
        /// Writes the type string of the entry found for currentPayMethodID; if that ID matches
        /// nothing, the string comes from the empty placeholder that GetPayMethodInfo returns.
        /// </summary>
        public void SaveLastPayMethodToSecureStorage()
        {
            BillingLogger.Start();

            string owner_ssoGUID = tvStatusGetter.GetSSOGUID();
            string lastPaymentMethod = GetPayMethodInfo(currentPayMethodID).GetPaymethodTypeString();

            if (secureStorageUtil.SecureFileWrite("/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/rufwptneks0/",
                    owner_ssoGUID, lastPaymentMethod))
            {
                BillingLogger.Info("WriteLastPaymentMethod successfully.");
            }
            else
            {
                BillingLogger.Err("WriteLastPaymentMethod fail.");
            }
        }

        /// <summary>
        /// Maps the stored code to its enum value; ConvertPaymethodEnum2LastPaymethodString
        /// performs the reverse, so "KCC" becomes eKCC and then "KCC" again.
        /// </summary>
        public PaymethodType ConvertLastPaymethod2PaymethodEnum(string lastPaymethod)
        {
            BillingLogger.Start();

            var paymethod = PaymethodType.eNull;

            if (lastPaymethod == "PP")
            {
                paymethod = PaymethodType.ePP;
            }
            else if (lastPaymethod == "GCC")
            {
                paymethod = PaymethodType.eGCC;
            }
            else if (lastPaymethod == "KCC")
            {
                paymethod = PaymethodType.eKCC;
            }
            else if (lastPaymethod == "KPI")
            {
                paymethod = PaymethodType.eKPI;
            }
            else if (lastPaymethod == "KSP")
            {
                paymethod = PaymethodType.eKSP;
            }
            else if (lastPaymethod == "WSP")
            {
                paymethod = PaymethodType.eWSP;
            }
            else
            {
                BillingLogger.Err($"Unexpected last paymethod: {lastPaymethod}");
            }

            return paymethod;
        }

        /// <summary>
        /// Any value other than the six listed ones, eNull included, maps to an empty string, and
        /// no error is logged.
        /// </summary>
        public string ConvertPaymethodEnum2LastPaymethodString(PaymethodType paymethodEnum)
        {
            BillingLogger.Start();

            string lastPaymethod = "";

            if (paymethodEnum == PaymethodType.ePP)
            {
                lastPaymethod = "PP";
            }
            else if (paymethodEnum == PaymethodType.eGCC)
            {
                lastPaymethod = "GCC";
            }
            else if (paymethodEnum == PaymethodType.eKCC)
            {
                lastPaymethod = "KCC";
            }
            else if (paymethodEnum == PaymethodType.eKPI)
            {
                lastPaymethod = "KPI";
            }
            else if (paymethodEnum == PaymethodType.eKSP)
            {
                lastPaymethod = "KSP";
            }
            else if (paymethodEnum == PaymethodType.eWSP)
            {
                lastPaymethod = "WSP";
            }

            return lastPaymethod;
        }

        /// <summary>
        /// Each JSON element becomes one group, selected by its payProcessType. Elements the
        /// factory rejects are logged and skipped, so one unknown type does not stop the others.
        /// </summary>
        private void ParsePayMethodInfos(JsonArray paymethodJsonData)
        {
            BillingLogger.Info();

            if (paymethodJsonData == null)
                return;

            PayMethodFactory payMethodFactory = new PayMethodFactory();

            foreach (JsonObject jsonObject in paymethodJsonData)
            {
                var processType = Utils.JsonParser.ParsingString(jsonObject, "payProcessType", "");
                PayMethods paymethod;
                try
                {
                    paymethod = payMethodFactory.CreatePayMethod(processType);
                }
                catch(Exception e)
                {
                    BillingLogger.Err(e.Message);
                    BillingLogger.Err(e.StackTrace);
                    continue;
                }
                   
                // An exception here is not caught in this loop; it reaches the caller's catch, and
                // groups added before it remain in the list.
                paymethod.SetPayMethodInfo(jsonObject);

                AddPayMethod(paymethod);
            }
        }

        private void AddPayMethod(PayMethods paymethods)
        {
            BillingLogger.Info();
            paymethodsList.Add(paymethods);
            // Accumulates type flags, so a PayPal group and a credit card group together leave ePP
            // | eGCC.
            supportPayMethodType |= paymethods.GetPayMethodType();
        }

        /// <summary>
        /// Returns the first entry of the group matching the type; eKSP and eWSP share the
        /// QuavilorPays group, and every other type, eGCC and eKPI included, returns null.
        /// </summary>
        private BillingPayMethodInfo GetPayMethodFromType(PaymethodType payMethodType)
        {
            BillingLogger.Info();

            if (payMethodType == PaymethodType.ePP)
            {
                return PayPal;
            }
            else if(payMethodType == PaymethodType.eKCC)
            {
                return KorCreditCard;
            }
            else if (payMethodType == PaymethodType.eKSP || payMethodType == PaymethodType.eWSP)
            {
                return QuavilorPay;
            }

            return null;
        }

        /// <summary>
        /// Credit cards are located by the ID derived from the JSON, and the other types by their
        /// group's first entry. A type that finds no entry ends the update, leaving
        /// currentPayMethodID unchanged.
        /// </summary>
        private void UpdatePayMethodDetailInfo(JsonObject jInfo)
        {
            BillingLogger.Info();
            var payMethodID = GetPayMethodIDFromJsonData(jInfo);
            BillingLogger.Info($"payMethodID = {payMethodID}");
            var payMethodType = GetPayMethodTypeFromJsonData(jInfo);
            BillingLogger.Info($"payMethodType = {payMethodType.ToString()}");

            BillingPayMethodInfo payMethodInfo = null;

            // Only eGCC uses the ID lookup; a card seen in a KR country is typed eKCC and takes
            // the KorCreditCard entry instead.
            if (payMethodType == PaymethodType.eGCC)
            {
                payMethodInfo = GetCreditCardBy(payMethodID);
            }
            else
            {
                payMethodInfo = GetPayMethodFromType(payMethodType);
            }

            BillingLogger.Info($"payMethodInfo = {payMethodInfo}");

            if (payMethodInfo == null)
                return;

            BillingLogger.Info($"payMethodInfo.GetPayMethodType() = {payMethodInfo.GetPayMethodType()}");

            // Quavilor Pay entries are left as they are, and currentPayMethodID is not changed for
            // them.
            if (payMethodInfo.GetPayMethodType() == PaymethodType.eKSP || payMethodInfo.GetPayMethodType() == PaymethodType.eWSP)
            {
                BillingLogger.Info("Quavilor pay not support update detail info");
                return;
            }

            payMethodInfo.SetPayMethodInfo(jInfo);

            // The ID is read after SetPayMethodInfo, so it reflects the refreshed entry.
            currentPayMethodID = payMethodInfo.PaymethodID;

            BillingLogger.Info($"currentPayMethodID = {currentPayMethodID}");
        }

        /// <summary>
        /// The current value is passed as the fallback argument, so a key missing from the response
        /// keeps the previous price.
        /// </summary>
        private void SetMinimumPriceInfo(JsonObject payMethodInfo)
        {
            BillingLogger.Info();
            availableMinPrice = Utils.JsonParser.ParsingString(payMethodInfo, "availableMinPrice", availableMinPrice);
            v_AvailableMinPrice = Utils.JsonParser.ParsingString(payMethodInfo, "v_availableMinPrice", v_AvailableMinPrice);
        }

        /// <summary>
        /// Precedence is credit card, then PayPal, then quavilorPayInfo, matching
        /// GetPayMethodTypeFromJsonData, so the ID and the type come from the same section.
        /// </summary>
        private string GetPayMethodIDFromJsonData(JsonObject payMethodInfos)
        {
            BillingLogger.Info();

            if (payMethodInfos == null)
            {
                return "";
            }

            if (payMethodInfos.ContainsKey(BillingCreditCard.CC_KEY_NAME) &&
                payMethodInfos[BillingCreditCard.CC_KEY_NAME] != null)
            {
                var creditCardInfo = payMethodInfos["creditCardInfo"]?.AsObject();
                // In a country code containing "KR", the ID is built as "KCC" followed by the last
                // four digits, card type and card name: "1234", "VISA" and "Main" give
                // "KCC1234VISAMain".
                if (tvStatusGetter.GetCountrycode().Contains("KR"))
                {
                    return $"KCC" +
                        $"{Utils.JsonParser.ParsingString(creditCardInfo, "cardAccountLast4Number", "")}" +
                        $"{Utils.JsonParser.ParsingString(creditCardInfo, "cardType", "")}" +
                        $"{Utils.JsonParser.ParsingString(creditCardInfo, "cardName", "")}";
                }
                else
                {
                    return Utils.JsonParser.ParsingString(creditCardInfo, "cardId", "");
                }
            }
            else if (payMethodInfos.ContainsKey(BillingPayPal.PP_KEY_NAME) &&
                     payMethodInfos[BillingPayPal.PP_KEY_NAME] != null)
            {
                var paypalInfo = payMethodInfos["paypalInfo"]?.AsObject();

                return Utils.JsonParser.ParsingString(paypalInfo, "paypalId", "");
            }
            else if (payMethodInfos.ContainsKey("quavilorPayInfo") &&
                     payMethodInfos["quavilorPayInfo"] != null)
            {
                // A Quavilor Pay section always yields this fixed string as its ID.
                return $"quavilorPayInfo";
            }

            return "";
        }

        /// <summary>
        /// Credit card data maps to eKCC when the country code contains "KR" and to eGCC otherwise;
        /// no matching section, or a null object, gives eNull.
        /// </summary>
        private PaymethodType GetPayMethodTypeFromJsonData(JsonObject payMethodInfo)
        {
            BillingLogger.Info();
            if (payMethodInfo != null
                && payMethodInfo.ContainsKey(BillingCreditCard.CC_KEY_NAME)
                && payMethodInfo[BillingCreditCard.CC_KEY_NAME] != null)
            {
                if (tvStatusGetter.GetCountrycode().Contains("KR"))
                {
                    return PaymethodType.eKCC;
                }
                else
                {
                    return PaymethodType.eGCC;
                }
            }
            else if (payMethodInfo != null
                && payMethodInfo.ContainsKey(BillingPayPal.PP_KEY_NAME)
                && payMethodInfo[BillingPayPal.PP_KEY_NAME] != null)
            {
                return PaymethodType.ePP;
            }
            else if (payMethodInfo != null
                && payMethodInfo.ContainsKey("quavilorPayInfo")
                && payMethodInfo["quavilorPayInfo"] != null)
            {
                // Here the country code must equal "KR" exactly, unlike the Contains checks used
                // for credit cards.
                if (tvStatusGetter.GetCountrycode() == "KR")
                {
                    return PaymethodType.eKSP;
                }
                else
                {
                    return PaymethodType.eWSP;
                }
            }
            else
            {
                return PaymethodType.eNull;
            }
        }
    }
}
