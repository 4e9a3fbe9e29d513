/*
 * Holds page-level analytics parameters, which BillingGAUtil.ParsingInitalData parses from a JSON
 * string using the fixed key list. The constructor throws if parsing fails. GetParameters merges
 * caller-supplied entries into a new dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace com.quavilor.tv.CSBilling.Core.GoogleAnalytics
{
    internal class BillingGAPageInfoModel
    {
        private Dictionary<string, string> parameters;

        /// <summary>
        /// page Info key array
        /// key array(string list) number must be same with AutomationData.By platform"'s key length 
        /// </summary>
        private string[] keyArrOfFixedValue = { "dh" };

        public BillingGAPageInfoModel(string jsonRawString)
        {
            this.parameters = new Dictionary<string, string>();
            ParserJsonRawString(jsonRawString);
        }

        /// <summary>
        /// Merging builds a new dictionary and leaves the stored parameters unchanged. If extraData
        /// repeats a key already held, such as "dh", ToDictionary throws an ArgumentException.
        /// </summary>
        public Dictionary<string, string> GetParameters(Dictionary<string, string> extraData)
        {
            return this.parameters.Concat(extraData).ToDictionary(x => x.Key, x => x.Value);
        }

        private void ParserJsonRawString(string rawString)
        {
            // rawString is jsonRawString
            if (!BillingGAUtil.ParsingInitalData(ref parameters, rawString, keyArrOfFixedValue))
            {
                throw new System.Exception("Json Parsing Error");
            }
        }
    }
}
