/*
 * Decides whether a billing API request should be sent under a "V3" variant of its name. The
 * constructor builds a table that maps some API names to predicates. UpdateRequestAPIName looks
 * the name up and runs the matching predicate on the request JSON or the optional JSON. It appends
 * "V3" only when that predicate returns true. Nothing here catches JSON parse errors, so malformed
 * or null JSON input to a predicate that parses it surfaces as an exception to the caller.
 */
using static com.quavilor.tv.CSBilling.Core.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core
{
    public class ServerAPIVersionController
    {
        private const string V3API_POSTFIX = "V3";
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparison, so a name must match
        /// exactly to be considered.
        /// </summary>
        private Dictionary<string, Func<string, string, bool>> version3APIDic;

        public ServerAPIVersionController()
        {
            InitVersion3APIDic();
        }
        private void InitVersion3APIDic()
        {
            BillingLogger.Start();
            version3APIDic = new Dictionary<string, Func<string, string, bool>>();
            version3APIDic.Add("getUserPaymethodInfo", IsUsingV3GetPaymethod);
            version3APIDic.Add("registerPaymethod", IsUsingV3RegisterPaymethod);
            version3APIDic.Add("deletePaymethod", IsUsingV3DeletePayMethod);
            version3APIDic.Add("initPayment", IsUsingV3InitPayment);
            version3APIDic.Add("requestPay", IsUsingV3RequestPay);
            version3APIDic.Add("checkGCCToken", IsUsingV3CheckIfGCCTokenCreate);
            version3APIDic.Add("getAuthCode", IsUsingV3GetAuthCode);
        }
        /// <summary>
        /// Example: "requestPay" with requestInfo {"payMethod":"PP"} returns "requestPayV3", while
        /// "requestPay" with {"payMethod":"CARD"} returns "requestPay" unchanged.
        /// </summary>
        public string UpdateRequestAPIName(string requestAPIName, string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            if (!IsUsingV3API(requestAPIName, requestInfo, optionalData))
            {
                return requestAPIName;
            }
            return requestAPIName += V3API_POSTFIX;
        }
        private bool IsUsingV3API(string APIName, string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            bool isUsevV3API = false;
            // A name missing from the table is never upgraded, and none of its JSON is parsed.
            if (version3APIDic.ContainsKey(APIName))
            {
                isUsevV3API = version3APIDic[APIName].Invoke(requestInfo, optionalData);
            }
            return isUsevV3API;
        }
        /// <summary>
        /// Returns true for getUserPaymethodInfo whatever the inputs, so it is always routed to V3.
        /// </summary>
        private bool IsUsingV3GetPaymethod(string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            return true;
        }
        private bool IsUsingV3RegisterPaymethod(string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            // V3 API is supported only for GCC
            return IsOPPayMethodGCC(optionalData);
        }
        private bool IsUsingV3DeletePayMethod(string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            // V3 API is supported only for GCC
            return IsOPPayMethodGCC(optionalData);
        }
        private bool IsUsingV3InitPayment(string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            // V3 API is supported only for GCC
            return IsPayMethodGCC(requestInfo);
        }
        private bool IsUsingV3RequestPay(string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            // V3 API is supported only for GCC and PP
            return IsPayMethodGCC(requestInfo) || IsPayMethodPP(requestInfo);
        }
        /// <summary>
        /// Compares exactly against "GCC", so "gcc" or a missing payMethod yields false.
        /// </summary>
        private bool IsPayMethodGCC(string requestInfo)
        {
            BillingLogger.Start();
            JsonObject jsonNode = JsonNode.Parse(requestInfo).AsObject();
            return Utils.JsonParser.ParsingString(jsonNode, "payMethod") == "GCC";
        }
        private bool IsPayMethodPP(string requestInfo)
        {
            BillingLogger.Start();
            JsonObject jsonNode = JsonNode.Parse(requestInfo).AsObject();
            return Utils.JsonParser.ParsingString(jsonNode, "payMethod") == "PP";
        }
        /// <summary>
        /// Reads the "OpPayMethod" key from optionalData rather than "payMethod" from requestInfo,
        /// so callers must supply optionalData as a JSON object for these APIs.
        /// </summary>
        private bool IsOPPayMethodGCC(string optionalData)
        {
            BillingLogger.Start();
            JsonObject optionalDataJson = JsonNode.Parse(optionalData).AsObject();
            return Utils.JsonParser.ParsingString(optionalDataJson, "OpPayMethod") == "GCC";
        }
        /// <summary>
        /// Returns true for checkGCCToken whatever the inputs, so it is always routed to V3.
        /// </summary>
        private bool IsUsingV3CheckIfGCCTokenCreate(string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            return true;
        }
        private bool IsUsingV3GetAuthCode(string requestInfo, string optionalData)
        {
            BillingLogger.Start();
            return IsOPPayMethodGCC(optionalData);
        }
    }
}
