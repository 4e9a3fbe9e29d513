/*
 * Reads typed values out of a System.Text.Json object by key. It falls back to the caller's
 * default when the object, key or value is missing or cannot be parsed, and logs each result.
 * String values also pass through a lookup that swaps a text resource ID for its resource text. A
 * separate helper parses a double with invariant culture.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using BillingTextResources.TextResources;

namespace com.quavilor.tv.CSBilling.Core
{
    public class JsonParser
    {
        public string ParsingString(JsonObject jInfo, string key, string defaultString = "")
        {
            if(jInfo == null || key == null || key == "")
            {
                BillingLogger.Info("jInfo is null or key is null ");
                return defaultString;
            }

            // A missing key or a JSON null gives defaultString, and that default goes through
            // GetSIDText too; a value of COM_TV_SID_DISABLED comes back as the text of
            // Resources.COM_TV_SID_DISABLED.
            string parseValue = GetSIDText(jInfo.ContainsKey(key) && jInfo[key] != null ? jInfo[key].ToString() : defaultString);
            BillingLogger.Info("key: " + parseValue);

            return parseValue;
        }

        public bool ParsingBool(JsonObject jInfo, string key, bool defaultValue = false)
        {
            bool bValue = defaultValue;

            if(jInfo == null || key == null || key == "")
            {
                BillingLogger.Info("jInfo is null or key is null ");
                return bValue;
            }

            try
            {
                // bool.Parse ignores case, so "True" and JSON true both parse. Any other text
                // throws, the assignment is skipped and the default stays.
                bValue = jInfo.ContainsKey(key) && jInfo[key] != null ? bool.Parse(jInfo[key].ToString()) : defaultValue;
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
            }
            BillingLogger.Info($"key: {bValue}");

            return bValue;
        }

        public int ParsingInt(JsonObject jInfo, string key, int defaultValue = 0)
        {
            int iValue = defaultValue;

            if(jInfo == null || key == null || key == "")
            {
                BillingLogger.Info("jInfo is null or key is null ");
                return iValue;
            }

            try
            {
                // An empty string value gives the default. Text such as "3.5", or a number beyond
                // int range, throws and also leaves the default in place.
                iValue = jInfo.ContainsKey(key) && jInfo[key] != null && jInfo[key].ToString().Equals("") == false ? int.Parse(jInfo[key].ToString(), CultureInfo.InvariantCulture) : defaultValue;
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
            }
            BillingLogger.Info($"key: {iValue}");

            return iValue;
        }

        public double DoubleTryParse(string numberString)
        {
            BillingLogger.Start("");
            double value;
            // When parsing fails, TryParse sets value to 0 and that 0 is returned.
            // NumberStyles.Any with invariant culture reads "1,234.5" as 1234.5.
            if(!Double.TryParse(numberString, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                BillingLogger.Err("Double.TryParse return false. inputted numberString is " + numberString + ". This Method will return 0");
            return value;
        }

        /// <summary>
        /// Looks up a public property of Resources named SID by reflection. When the property
        /// exists and its static value is not null, it returns that value's text; any other SID
        /// comes back unchanged.
        /// </summary>
        private string GetSIDText(string SID)
        {
            String textResult = SID;
            if(typeof(BillingTextResources.TextResources.Resources) != null)
            {
                if(typeof(Resources).GetProperty(SID) != null)
                {
                    if(typeof(Resources).GetProperty(SID).GetValue(null, null) != null)
                    {
                        textResult = typeof(Resources).GetProperty(SID).GetValue(null, null).ToString();
                    }
                }
            }
            return textResult;
        }
    }
}
