/*
 * Holds ecommerce data for GA hits. BillingGAEcommerce3RdStepModel is a plain property holder
 * whose two ids default to empty strings. BillingGAEcommerceInfoModel first works out which JSON
 * keys to read from productIndex and listIndex. It then reads those keys into a dictionary, which
 * GetParameters merges with per-hit data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace com.quavilor.tv.CSBilling.Core.GoogleAnalytics
{
    public class BillingGAEcommerce3RdStepModel
    {
        public string SelectCouponId { get; set; } = "";
        public string SelectGiftcardId { get; set; } = "";
        public string InvoiceId { get; set; }
        public string FinalAmount { get; set; }
        public string FinalTaxAmount { get; set; }
        public string PriceSaved { get; set; }
    }

    internal class BillingGAEcommerceInfoModel
    {
        private Dictionary<string, string> parameters; //변수파라메터
        private int productIndex;
        private int listIndex;
        /// <summary>
        /// Twelve slots: four custom dimensions, six product fields, one list name and cu. Unused
        /// slots stay null and are skipped when the values are read.
        /// </summary>
        private string[] keyArrOfFixedValue = new string[12]; //productIndex,listIndex값에 따라 고정아이템

        public BillingGAEcommerceInfoModel(string jsonRawString)
        {
            parameters = new Dictionary<string, string>();
            DefineKeyNames(jsonRawString);
            ParserJsonRawString(jsonRawString);
        }

        /// <summary>
        /// A key in extraData that is also configured here makes ToDictionary throw
        /// ArgumentException.
        /// </summary>
        public Dictionary<string,string> GetParameters(Dictionary<string,string> extraData)
        {
            return parameters.Concat(extraData).ToDictionary((x) => x.Key, (x) => x.Value);
        }

        /// <summary>
        /// Example: productIndex 1 and listIndex 2 give pr1cd11 to pr1cd14, pr1id, pr1br, pr1ca,
        /// pr1pr, pr1qt, pr1va, li2nm and cu. Without productIndex, index stays 0, so li2nm takes
        /// slot 0 and cu takes slot 1.
        /// </summary>
        private void DefineKeyNames(string jsonRawString)
        {
            // Invalid JSON throws here, outside ParsingInitalData's try block, and the exception
            // leaves the constructor.
            JsonObject jsonNodes = JsonNode.Parse(jsonRawString).AsObject();

            int index = 0;
            if (jsonNodes["productIndex"] != null)
            {
                // A value that does not parse as an integer throws FormatException out of the
                // constructor.
                productIndex = int.Parse(jsonNodes["productIndex"].ToString(), CultureInfo.InvariantCulture);

                for (; index < 4; index++)
                {
                    keyArrOfFixedValue[index] = "pr" + productIndex.ToString() + "cd1" + (index + 1).ToString();
                }

                keyArrOfFixedValue[index++] = "pr" + productIndex.ToString() + "id";
                keyArrOfFixedValue[index++] = "pr" + productIndex.ToString() + "br";
                keyArrOfFixedValue[index++] = "pr" + productIndex.ToString() + "ca";
                keyArrOfFixedValue[index++] = "pr" + productIndex.ToString() + "pr";
                keyArrOfFixedValue[index++] = "pr" + productIndex.ToString() + "qt";
                keyArrOfFixedValue[index++] = "pr" + productIndex.ToString() + "va";
            }

            if (jsonNodes["listIndex"] != null)
            {
                listIndex = int.Parse(jsonNodes["listIndex"].ToString(), CultureInfo.InvariantCulture);
                keyArrOfFixedValue[index++] = "li" + listIndex.ToString() + "nm";
            }

            keyArrOfFixedValue[index] = "cu";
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
