/*
 * Wraps the Tizen Vconf key-value store and system settings in static helpers that log each read
 * or write. Most helpers catch exceptions and hand back a default instead: an empty string, -1,
 * false or null. Some keys hold JSON text. GetJObject parses that text into a JsonObject, and the
 * field getters either take such an object or load it by key on every call before converting one
 * field. The higher-level checks (country code, support setting, access token, zip code and city)
 * are built on these getters. SetSpRunningFlag reads the JSON at one key, sets one field and
 * writes the whole text back.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Application;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.System;
using Tizen.TV.System.Information;

namespace CSServiceProvider.Common
{
    //Vconf utility class
    public class VconfUtil
    {
        //Get a string value
        public static string GetString(string vconfKey)
        {
            // This stays empty if Vconf.GetString throws, so a caller cannot tell a failed read
            // from a stored empty value.
            string strValue = string.Empty;

            try
            {
                strValue = Vconf.GetString(vconfKey);
                SPLog.Err($"{vconfKey}: {strValue}");
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return strValue;
        }

        //Set a string value
        public static void SetString(string vconfKey, string vconfValue)
        {
            try
            {
                if (vconfValue == null)
                {
                    SPLog.Err($"Set Empty value.");
                    Vconf.SetString(vconfKey, "");
                }


                SPLog.Err($"{vconfKey}: {vconfValue}");
                Vconf.SetString(vconfKey, vconfValue);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

        }

        //Get a int value
        public static int GetInt(string vconfKey)
        {
            // The status code in ret is only logged; the caller sees just intValue.
            int intValue = -1;
            int ret = Vconf.GetInt(vconfKey, out intValue);

            SPLog.Err($"{vconfKey}: {intValue},status: {ret}");

            return intValue;
        }

        //Set a int value
        public static void SetInt(string vconfKey, int vconfValue)
        {
            // Unlike the string helpers, the int and bool accessors have no try/catch, so
            // exceptions from Vconf reach the caller.
            SPLog.Err($"{vconfKey}: {vconfValue}");
            Vconf.SetInt(vconfKey, vconfValue);
        }

        //Get a boolean value
        public static bool GetBool(string vconfKey)
        {
            bool bValue = false;
            int ret = Vconf.GetBool(vconfKey, out bValue);

            SPLog.Err($"{vconfKey}: {bValue},status: {ret}");

            return bValue;
        }

        //Get a JSON object value
        public static JsonObject GetJObject(string vconfKey)
        {
            SPLog.Start();
            // This returns null when reading or parsing throws, when the text is not a JSON object
            // (AsObject throws and the catch runs), or when the text is the JSON literal null. An
            // empty string yields a new empty object instead, so callers can add fields to it.
            JsonObject jObjVconf = null;
            try
            {
                string strValue = Vconf.GetString(vconfKey);
                SPLog.Err($"{vconfKey}: {strValue}");
                if (strValue != string.Empty)
                    jObjVconf = JsonNode.Parse(strValue)?.AsObject();
                else
                {
                    jObjVconf = new JsonObject();
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return jObjVconf;
        }

        //Get string field value by JSON
        public static string GetStringField(JsonObject jVconf, string fieldName)
        {
            string strValue = string.Empty;
            try
            {
                if (jVconf != null && jVconf.ContainsKey(fieldName))
                {
                    // For a JSON string this ToString gives the text without quotes, and for other
                    // nodes their JSON text. A field present with a JSON null value throws here,
                    // and the catch leaves the empty string.
                    strValue = jVconf[fieldName].ToString();
                }
                SPLog.Err(fieldName + " = " + strValue);
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            return strValue;
        }

        //Get string field value directly
        public static string GetStringField(string vconfKey, string fieldName)
        {
            string strValue = string.Empty;
            try
            {
                // This reloads and reparses the key on every call, so reading several fields is
                // cheaper through GetJObject plus the JsonObject overload.
                JsonObject jVconf = GetJObject(vconfKey);
                if (jVconf != null && jVconf.ContainsKey(fieldName))
                {
                    strValue = jVconf[fieldName].ToString();
                }
                SPLog.Err($"{vconfKey} = {strValue}");
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
            return strValue;
        }

        //Get int field value
        public static int GetIntField(string vconfKey, string fieldName)
        {
            int intValue = -1;
            try
            {
                JsonObject jVconf = GetJObject(vconfKey);
                if (jVconf != null && jVconf.ContainsKey(fieldName))
                {
                    // A field holding 5 or "5" yields 5. Text such as "5.0" makes int.Parse throw
                    // FormatException, which is caught and leaves -1.
                    intValue = int.Parse(jVconf[fieldName].ToString(),CultureInfo.InvariantCulture);
                }
                SPLog.Err($"{intValue}: {intValue}");
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return intValue;
        }

        //Get boolean field value
        public static bool GetBoolField(string vconfKey, string fieldName)
        {
            bool bValue = false;
            try
            {
                JsonObject jVconf = GetJObject(vconfKey);
                if (jVconf != null && jVconf.ContainsKey(fieldName))
                {
                    // bool.Parse ignores case, so a JSON true or the string "True" both give true.
                    // Any other text throws and leaves false.
                    bValue = bool.Parse(jVconf[fieldName].ToString());
                }
                SPLog.Err($"{bValue}: {bValue}");
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return bValue;
        }

        //Get boolean field value from a existing jVconf
        public static bool GetBoolField(JsonObject jVconf, string fieldName)
        {
            bool bValue = false;
            try
            {
                if (jVconf != null && jVconf.ContainsKey(fieldName))
                {
                    bValue = bool.Parse(jVconf[fieldName].ToString());
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            SPLog.Err(fieldName + " = " + bValue.ToString());

            return bValue;
        }

        //Get CountryCode of SetupWizard
        public static string GetCountryCodeFromCountryPage()
        {
            int value = -1;
            // The country setting is read as an integer. Only the three values tested below are
            // mapped, to "ID" or "PH", and every other value gives an empty string.
            SystemSettings.GetValueInt(SystemSettingsKey.CommonCountryIso3166Alpha2, out value);
            SPLog.Err($"value = {value}");
            if (0x42 == value || 0x2F == value)
            {
                return "ID";
            }
            else if (0x55 == value)
            {
                return "PH";
            }
            return "";
        }

        //Get Country Code from Terms Page
        public static string GetCountryCodeFromTermsPage()
        {
            SPLog.Start();
            return GetString("db/comss/countrycode");
        }

        //Get Current Country Code
        public static string GetCountryCode()
        {
            string strCountryCode = string.Empty;

            // Before the disclaimer is agreed, the code is taken from the system country setting.
            // After that, it is taken from the code stored under db/comss/countrycode.
            if (GetDisclaimerAgree() == false)
            {
                //(Country Code for Business Rule) 
                //In Disclaimer, get Country code from Country Page.
                strCountryCode = GetCountryCodeFromCountryPage();
            }
            else
            {
                //In Terms, get Current country code stored in Db.
                strCountryCode = GetCountryCodeFromTermsPage();
            }
            SPLog.Err("countryCode = " + strCountryCode);
            return strCountryCode;
        }

        //Get Disclaimer Agree status of SetupWizard
        public static bool GetDisclaimerAgree()
        {
            // Only a stored value of exactly 1 counts as agreed; any other value counts as not
            // agreed.
            return GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree") == 0x01;
        }

        //Is the support setting enabled ?
        public static bool CheckSupportSetting()
        {
            try
            {
                if ("Yes" == GetStringField("db/ontv/support_setting", "strProSetting"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return false;
        }

        //Is the support setting disabled ?
        public static bool CheckNotSupportSetting()
        {
            try
            {
                // Both support checks return false when the field is missing or holds anything
                // other than exactly "Yes" or "No". So !CheckSupportSetting() is not the same as
                // CheckNotSupportSetting().
                if ("No" == GetStringField("db/ontv/support_setting", "strProSetting"))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }

            return false;
        }

        //Check whether an access token is stored
        public static bool CheckATokenAvailable()
        {
            try
            {
                // The token is read directly rather than through GetString, which would log the
                // value; here only "set" or "empty" is logged.
                string strAtoken = Vconf.GetString("db/comss/atoken");
                SPLog.Err("strAtoken: " + (strAtoken != string.Empty ? "set" : "empty"));
                if (strAtoken != string.Empty)
                    return true;

            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
                return false;
            }
            return false;
        }

        //Get selected city info
        public static bool GetCityName(ref bool bAllLocSelected, ref string strCityName)
        {
            // Both outputs are reset first. The method returns true even when the key or fields
            // are missing, because the field getters catch their own errors and return false or
            // empty.
            bAllLocSelected = false;
            strCityName = string.Empty;

            try
            {
                bAllLocSelected = GetBoolField("db/menu/smarthub/setup_provider", "bAllLocSelected");
                strCityName = GetStringField("db/menu/smarthub/setup_provider", "strCityName");

            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
                return false;
            }

            SPLog.Err($"bAllLocSelected = {bAllLocSelected},strCityName = {strCityName}");
            return true;

        }


        //Check whether a zip code was entered or all locations were selected
        public static bool CheckEnteredZipcode()
        {
            try
            {
                SPLog.Err("");
                string strZipCode = GetString("db/provider_setup/entered_zipcode");
                bool bIsAllLocSelected = false;
                string strCityName = string.Empty;
                // When all locations are selected, the zip code is ignored. Otherwise any
                // non-empty stored zip code counts as entered.
                GetCityName(ref bIsAllLocSelected, ref strCityName);

                if (bIsAllLocSelected)
                    return true;
                else                
                    return (strZipCode != string.Empty);
                

            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
                return false;
            }

        }

        //Copy all member of SrcObj to DestObj
        public static void ObjectCopy(object DestObj, object SrcObj)
        {
            try
            {
                SPLog.Start();
                if (DestObj == null || SrcObj == null)
                {
                    SPLog.Err("paramter is null.");
                    return;
                }

                // Only public fields of the source's type are enumerated, so properties and
                // non-public fields are not copied. Reference-typed fields end up pointing at the
                // same objects. If DestObj is not of that type, SetValue throws; the exception is
                // logged, and fields copied before it stay copied.
                Type objType = SrcObj.GetType();
                FieldInfo[] fieldInfos = objType.GetFields();
                if (fieldInfos.Length != 0)
                {
                    foreach (FieldInfo fi in fieldInfos)
                    {
                        fi.SetValue(DestObj, fi.GetValue(SrcObj));
                    }
                }
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.ToString());
            }
        }

        //Set service provider running state
        public static void SetSpRunningFlag(bool bIsRunning)
        {
            SPLog.Err($"{bIsRunning}: {bIsRunning}");

            try
            {
                // Other fields in the stored JSON are kept, since the whole object is written
                // back. An empty key gives a fresh object holding only this flag. If GetJObject
                // returns null, the indexer throws and the write is skipped.
                JsonObject jVconfSPrunning = GetJObject("db/provider_setup/info");
                jVconfSPrunning["bSPLaunched"] = bIsRunning;
                Vconf.SetString("db/provider_setup/info", jVconfSPrunning.ToString());
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }
    }
}
