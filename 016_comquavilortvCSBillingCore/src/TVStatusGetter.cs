/*
 * A single shared reader of TV state for billing. It covers accessibility, device type, setup mode
 * and frame-TV flags, device and account identifiers, country, language, zip code and server type,
 * drawn from vconf keys, custom system info, an environment variable and the SSO service. Values
 * are read fresh on each call; only the debug country override is stored. Many getters catch
 * exceptions, log them and return a fallback of "", -1 or false, which callers must treat as
 * unknown. IsHighContrast, IsEnlarge, GetCountrycode and the first frame-TV key read let
 * exceptions through.
 */
using System.Text.Json.Nodes;
using com.quavilor.tv.CSBilling.Core.Interfaces;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;


namespace com.quavilor.tv.CSBilling.Core
{
    public sealed class TVStatusGetter : ITVStatusGetter
    {
        /// <summary>
        /// Created eagerly on first use of the type, and the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static readonly TVStatusGetter instance = new TVStatusGetter();
        public static TVStatusGetter Instance { get { return instance; } }
        private TVStatusGetter()
        {
            BillingLogger.Info("TVStatusGetter Created ");
        }

        /// <summary>
        /// A set-once override: the setter stores a value only while the field is null or empty and
        /// logs and ignores later sets. An empty string can still be replaced, yet GetCountrycode
        /// returns it because it checks only for null.
        /// </summary>
        private string debugCountry = null;
        public string DebugCountry
        {
            set
            {
                if(string.IsNullOrEmpty(debugCountry))
                    debugCountry = value;
                else
                    BillingLogger.Info("debugCountry is already set, use original");
            }
            get
            {
                return debugCountry;
            }
        }
        public bool IsHighContrast
        {
            get
            {
                var value = 0;
                Vconf.GetInt("db/menu/system/accessibility/highcontrast", out value);
                BillingLogger.Info("Accessibility highContrast setting: " + value);
                // Any nonzero setting counts as on.
                if(value != 0)
                    return true;
                else
                    return false;
            }
        }

        public bool IsLiteDevice
        {
            get
            {
                string type = System.Environment.GetEnvironmentVariable("PlatformSmartType");
                BillingLogger.Info($"Platform smart type: {type}");
                // Only the exact value "Entry" marks a lite device, and a missing variable gives
                // null and so false.
                if(type == "Entry")
                    return true;
                else
                    return false;
            }
        }

        public bool IsEnlarge
        {
            get
            {
                var value = 0;
                Vconf.GetInt("db/menu/system/accessibility/focuszoom", out value);
                // As with high contrast, any nonzero focus zoom value counts as enabled.
                BillingLogger.Info("Accessibility enlarge setting: " + value);
                if (value != 0)
                    return true;
                else
                    return false;
            }
        }

        public bool IsOOBEMode
        {
            get
            {
                try
                {
                    string status = Vconf.GetString("memory/wizard/wizard_mode");
                    // Only the exact status PNP_SETUP counts as setup mode; any other value, a
                    // null or a read error gives false.
                    if(status == "PNP_SETUP" )
                        return true;
                }
                catch (System.Exception e)
                {
                    BillingLogger.Err("Exception: " + e.Message);
                }
                return false;
            }
        }

        public bool IsFrameTV {
            get {
                // Unlike the art-mode key below, a failure reading this key is not caught and
                // reaches the caller.
                bool retvalue = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");

                // True only on a frame TV that does not support art mode alone.
                // If the art-mode-only key cannot be read, it counts as false.
                bool retvalue2 = false;
                try
                {
                    retvalue2 = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/artapp.artmode_only_support");
                }
                catch (System.Exception e)
                {
                    BillingLogger.Err(e.Message);
                    BillingLogger.Err(e.StackTrace);
                    BillingLogger.Err("com.quavilor/featureconf/artapp.artmode_only_support is not supported");
                }
                return retvalue && !retvalue2;
            }
        }

        public string GetDuid()
        {
            string duid = "";
            try
            {
                // If the read throws, the empty string stays. GetAToken, GetLanguage,
                // GetInfolinkVersion and GetZipCode use the same fallback.
                duid = Vconf.GetString("db/comss/hwduid");
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return duid;
        }

        public string GetAToken()
        {
            string atoken = "";
            try
            {
                atoken = Vconf.GetString("db/comss/atoken");
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return atoken;
        }

        public string GetCountrycode()
        {
            // A non-null override wins without touching vconf. The vconf read is not wrapped in
            // try, so its errors reach the caller.
            if (debugCountry != null) {
                return debugCountry;
            } else {
                string countryCode = Vconf.GetString("db/comss/countrycode");
                BillingLogger.Info("countrycode = " + countryCode);
                return countryCode;
            }
        }

        public string GetSSOGUID()
        {
            BillingLogger.Info("");
            try
            {
                // Returns "" if the SSO call throws.
                return Tizen.TV.Service.Sso.Sso.GetGuid();
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return "";
        }

        public string GetLanguage()
        {
            string language = "";
            try
            {
                // Reads the same key that ReverseOSDUtil uses to decide right-to-left mode.
                language = Vconf.GetString("db/menu_widget/language");
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return language;
        }

        public int GetInfolinkServerType()
        {
            BillingLogger.Info("");
            try
            {
                // A thrown exception ends in -1, which the staging and production checks below
                // treat as neither.
                int type = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.INT_TYPE_INFOLINK_SERVER_TYPE);
                BillingLogger.Info("Systeminfo infolink server type: " + type);
                return type;
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return -1;
        }

        public string GetInfolinkVersion()
        {
            string version = "";
            try
            {
                version = Vconf.GetString("db/comss/infolinkversion");
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return version;
        }

        public int GetDisclaimerAgree()
        {
            BillingLogger.Info("");
            try
            {
                int agree;
                // A nonzero result code from GetInt means the read failed, and it gives -1, the
                // same value as an exception, so -1 covers both failure paths.
                if(Vconf.GetInt("db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree", out agree) != 0)
                    return -1;
                BillingLogger.Info("Disclaimer Agree: " + agree);
                return agree;
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return -1;
        }

        public int GetSSOLoginStatus()
        {
            BillingLogger.Info("");
            try
            {
                // Gives -1 on an exception; other values pass straight through from the SSO
                // service.
                return Tizen.TV.Service.Sso.Sso.GetLoginStatus();
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return -1;
        }

        public string GetSSOAccount()
        {
            BillingLogger.Info("");
            string account = "";
            try
            {
                Tizen.TV.Service.Sso.Sso.LoginInfo loginInfo = new Tizen.TV.Service.Sso.Sso.LoginInfo();
                // A nonzero error code is logged but does not stop LoginId from being read below.
                int error = Tizen.TV.Service.Sso.Sso.GetLoginInfo(out loginInfo);
                if(error != 0)
                {
                    BillingLogger.Err("Get login info failed ");
                }
                account = loginInfo.LoginId;
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return account;
        }

        public string GetSSOAccountImagePath()
        {
            BillingLogger.Info("");
            string accountImagePath = "";
            try
            {
                Tizen.TV.Service.Sso.Sso.LoginInfo loginInfo = new Tizen.TV.Service.Sso.Sso.LoginInfo();
                int error = Tizen.TV.Service.Sso.Sso.GetLoginInfo(out loginInfo);
                if(error != 0)
                {
                    BillingLogger.Err("Get login info failed ");
                }

                // user icon JSON format
                // [
                //   {"iconPy30":"iconPath_30 received for mobile app"},
                //   {"iconPy50":"50"},
                //   {"iconPath_60":"/opt/usr/home/.../profilePhoto/s001_p60.png"},
                //   {"iconPath_120":"/opt/usr/home/.../profilePhoto/s001_p120.png"}
                // ]
                JsonArray jArray = JsonNode.Parse(loginInfo.UserIcon)!.AsArray();
                // A null or unparsable UserIcon, or one that is not an array, throws during the
                // parse above and ends in the catch with an empty path. Only the element at index
                // 2 is examined, and it must be an object holding iconPath_120; otherwise the path
                // stays empty.
                if(jArray != null && jArray.Count > 2)
                {
                    JsonObject jIcon120Info = jArray[2]!.AsObject();
                    if(jIcon120Info != null && jIcon120Info.ContainsKey("iconPath_120") && jIcon120Info["iconPath_120"] != null)
                    {
                        accountImagePath = jIcon120Info["iconPath_120"]!.ToString();
                    }
                }
                BillingLogger.Info("Get iconPath_120 success ");
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            BillingLogger.Info("accountImagePath = " + accountImagePath);
            return accountImagePath;
        }

        public string GetZipCode()
        {
            string zipcode = "";
            try
            {
                zipcode = Vconf.GetString("db/provider_setup/entered_zipcode");
            }
            catch (System.Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
            return zipcode;
        }
        public bool IsStagingInfolinkServerType()
        {
            int infoLinkServerType = Instance.GetInfolinkServerType();
            // Goes through the shared Instance, which is this same object. Types 1 and 2 are
            // staging and 0 is production, so a failed read's -1 makes both checks false.
            return ((2 == infoLinkServerType) || (1 == infoLinkServerType));
        }
        public bool IsProductionInfolinkServerType()
        {
            int infoLinkServerType = Instance.GetInfolinkServerType();
            return (0 == infoLinkServerType);
        }
    }
}
