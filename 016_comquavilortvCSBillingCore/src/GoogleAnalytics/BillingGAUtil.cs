/*
 * Static helpers for GA data. One turns a dictionary into an ampersand-joined, URL-encoded string,
 * and the other copies listed keys from a JSON object into a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Web;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core.GoogleAnalytics
{
    internal class BillingGAUtil
    {
        public static string GetGARequestFormatString(Dictionary<string, string> dataSet)
        {
            // Each entry adds &key=value, so a non-empty result starts with & and an empty set
            // gives an empty string.
            return dataSet.Aggregate("", (data, next) => string.Format("{0}&{1}={2}", data, next.Key, HttpUtility.UrlEncode(next.Value)));
        }

        /// <summary>
        /// Returns false instead of throwing. Bad JSON, a non-string value, or a key already in the
        /// dictionary is logged and reported as false, and entries added before the failure stay in
        /// place. Null or empty keys are skipped, and a key absent from the JSON is stored as null.
        /// </summary>
        public static bool ParsingInitalData(ref Dictionary<string, string> dictionary, string jsonRawData, string[] keyArrOfFixedValue)
        {
            try
            {
                JsonObject jsonNodes = JsonNode.Parse(jsonRawData).AsObject();

                foreach (string key in keyArrOfFixedValue)
                {
                    if (string.IsNullOrEmpty(key))
                    {
                        BillingLogger.Info("pass");
                        continue;
                    }

                    dictionary.Add(key, (string)(jsonNodes[key]));
                }
            }
            catch (System.Exception exception)
            {
                BillingLogger.Err(exception.StackTrace);
                return false;
            }

            return true;
        }
    }
}
