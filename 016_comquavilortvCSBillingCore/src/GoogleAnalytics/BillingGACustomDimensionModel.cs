/*
 * Reads the ten custom dimension values cd1 to cd10 from the GA configuration JSON into a
 * dictionary that BillingGAManager merges into every hit. Parsing happens once, in the
 * constructor. Any failure there is raised as an exception, which BillingGAManager.Init catches.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core.GoogleAnalytics
{
    internal class BillingGACustomDimensionModel
    {
        private Dictionary<string, string> parameters; //변수파라메터
        /// <summary>
        /// Each listed key becomes a dictionary entry, and a key missing from the JSON is stored
        /// with a null value.
        /// </summary>
        private string[] keyArrOfFixedValue = new string[]{"cd1",
                                                           "cd2", 
                                                           "cd3",
                                                           "cd4", 
                                                           "cd5", 
                                                           "cd6", 
                                                           "cd7", 
                                                           "cd8", 
                                                           "cd9", 
                                                           "cd10"}; //고정아이템

        public BillingGACustomDimensionModel(string jsonRawString)
        {
            parameters = new Dictionary<string, string>();
            ParserJsonRawString(jsonRawString);
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so every caller gets the same instance.
        /// </summary>
        public Dictionary<string,string> GetParameters()
        {
            return parameters;
        }

        private void ParserJsonRawString(string rawString)
        {
            if (BillingGAUtil.ParsingInitalData(ref parameters, rawString, keyArrOfFixedValue) == false)
            {
                throw new Exception("Json Parsing Error");
            }
        }
    }
}
