using System.Collections.Generic;
using System.Linq;

namespace com.quavilor.tv.CSBilling.Core.GoogleAnalytics
{
    /// <summary>
    /// Holds the fixed tracking parameters for every hit. A parse failure makes the constructor
    /// throw, so an instance exists only after ParsingInitalData reported success.
    /// </summary>
    internal class BillingGAGeneralInfoModel
    {
        private Dictionary<string, string> parameters;

        /// <summary>
        /// general Info key array
        /// key array(string list) number must be same with "AutomationData.Default by Platform General Info"'s key length 
        /// </summary>
        private string[] keyArrOfFixedValue = { "v", "tid", "cid", "ul" , "ua" , "ds" };

        /// <summary>
        /// True only when "tid" is present with a non-empty value. A key holding null or "" counts
        /// as absent.
        /// </summary>
        public bool IsExistTid
        {
            get
            {
                string tidValue;
                bool isExistTid = false;
                try
                {
                    bool isExistKey = parameters.TryGetValue("tid", out tidValue);
                    bool isValidValue = !string.IsNullOrEmpty(tidValue);
                    isExistTid = isExistKey && isValidValue;
                }
                catch (System.ArgumentNullException e)
                {
                    BillingLogger.Info("Exception is occurred when get tid value" + e.Message);
                }
                return isExistTid;
            }
        }

        public BillingGAGeneralInfoModel(string jsonRawString)
        {
            this.parameters = new Dictionary<string, string>();

            this.parameters["aip"] = "1";   // not parsing. just assign.
            ParserJsonRawString(jsonRawString);
        }

        public Dictionary<string, string> GetParameters(Dictionary<string, string> extraData)
        {
            // Keys in extraData must differ from the stored ones. Concat keeps both copies and
            // ToDictionary throws ArgumentException on the duplicate, for example when "aip" is
            // passed again. A null extraData throws ArgumentNullException.
            return this.parameters.Concat(extraData).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// This function print GA Tid to log.
        /// Because Tid is Also important information in Billing Server.
        /// </summary>
        public void PrintTid()
        {
            // "tid" is indexed only after IsExistTid has confirmed it, so this cannot raise
            // KeyNotFoundException.
            if(IsExistTid)
                BillingLogger.Info("GA Tid is [" + this.parameters["tid"] + "]");
            else
                BillingLogger.Info("GA Tid is not existed");
        }

        private void ParserJsonRawString(string rawString)
        {
            // rawString is jsonRawString
            if (!BillingGAUtil.ParsingInitalData(ref parameters, rawString, keyArrOfFixedValue))
            {
                // A false result aborts the constructor with this exception.
                throw new System.Exception("Json Parsing Error");
            }
        }
    }
}
