/*
 * Reads device settings from vconf keys, system info and platform services and exposes them as
 * static checks for the launcher. Country id, country code and DTV type are cached in static
 * fields after their first successful read. A failed read returns a fallback value (-1, empty
 * string or Normal) without caching it, so the next access tries again. The other checks read
 * their source on every call. IsEuropeanModel combines the cached country id with IsDtvType, and
 * PreInitialize runs every check once to fill the caches and log the starting state.
 */
using System;

using QuickLaunch.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace QuickLaunch.Config
{
    class EnvironmentConfig
    {
        private static readonly string VCONF_COUNTRY = "db/system/country";
        private static readonly string VCONF_COUNTRY_CODE = "db/comss/countrycode";
        private static readonly string FMS_PRODUCT_DEVICE_SID = "com.quavilor/featureconf/product.device_sid";

        /// <summary>
        /// Null means not read yet; set by the first read that does not throw and then kept for the
        /// life of the process.
        /// </summary>
        private static int? countryId = null;
        /// <summary>
        /// Empty means not read yet, so an empty value from vconf is read again on every access.
        /// </summary>
        private static string countryCode = string.Empty;
        private static SystemInfoDtvTypeE? dtvType = null;

        private static readonly string VCONF_MAINTENANCE_MODE = "db/menu/maintenance_mode";
        private static readonly string VCONF_CHINA_AOT_KIDS_MODE = "db/cnmedia/kids_mode";

        /// <summary>
        /// On a read exception it returns -1 and leaves countryId null, so a later access retries
        /// the vconf read.
        /// </summary>
        private static int CountryId
        {
            get
            {
                if (countryId == null)
                {
                    try
                    {
                        Vconf.GetInt(VCONF_COUNTRY, out var id);
                        countryId = id;
                    }
                    catch (Exception ex)
                    {
                        Log.E($"Fail to get '{VCONF_COUNTRY}'. error " + ex.Message);
                        return -1;
                    }
                }

                Log.E(VCONF_COUNTRY + " is " + countryId);
                // The cast cannot fail here because countryId was either already set or assigned
                // just above.
                return (int)countryId;
            }
        }

        private static string CountryCode
        {
            get
            {
                // Only a non-empty stored code skips the vconf read; a failure returns empty
                // without storing anything.
                if (string.IsNullOrEmpty(countryCode))
                {
                    try
                    {
                        countryCode = Vconf.GetString(VCONF_COUNTRY_CODE);
                    }
                    catch (Exception ex)
                    {
                        Log.E($"Fail to get '{VCONF_COUNTRY_CODE}'. error " + ex.Message);
                        return string.Empty;
                    }
                }

                Log.E(VCONF_COUNTRY_CODE + " is " + countryCode);
                return countryCode;
            }
        }

        private static SystemInfoDtvTypeE DTVType
        {
            get
            {
                if (dtvType == null)
                {
                    try
                    {
                        // The raw system-info integer is cast straight to the enum, so values
                        // outside its named members are stored as they are.
                        dtvType = (SystemInfoDtvTypeE)system_info.GetInt(SystemInfoKeye.DTV_TYPE);
                    }
                    catch (Exception ex)
                    {
                        Log.E($"Fail to get 'DTV type'. error " + ex.Message);
                        // Normal is only the fallback for this call; dtvType stays null so the
                        // next access reads system info again.
                        return SystemInfoDtvTypeE.Normal;
                    }
                }

                Log.E("DTV type is " + dtvType);
                return (SystemInfoDtvTypeE)dtvType;
            }
        }

        public static string ProductDeviceName
        {
            get
            {
                // The default text is looked up before the try block, so it is outside the
                // exception handling below.
                string defaultName = ResourceUtil.Text("REP_DEVICE_TV");
                try
                {
                    // Each access reads a string id from system info and resolves it as resource
                    // text; a null or empty result falls back to the default device text.
                    string sid = system_info.GetCustomString(FMS_PRODUCT_DEVICE_SID);
                    string productDeviceName = ResourceUtil.Text(sid);
                    if (string.IsNullOrEmpty(productDeviceName))
                    {
                        Log.E($"{sid} is not defined at app.");
                        return defaultName;
                    }
                    else
                    {
                        Log.E($"{sid} is {productDeviceName}");
                        return productDeviceName;
                    }
                }
                catch (Exception ex)
                {
                    Log.E($"Fail to get {FMS_PRODUCT_DEVICE_SID}. error {ex.Message}");
                    return defaultName;
                }
            }
        }

        /// <summary>
        /// The first three checks fill the cached country id and DTV type as a side effect; the
        /// remaining checks are only read and logged.
        /// </summary>
        public static void PreInitialize()
        {
            Log.E($"CountryId : {CountryId}");
            Log.E($"IsMaintenanceMode : {IsMaintenanceMode()}");
            Log.E($"IsKidsMode : {IsKidsMode()}");
            Log.E($"IsEuropeanModel : {IsEuropeanModel()}");
            Log.E($"IsDtvType : {IsDtvType()}");
            Log.E($"IsTnCAgreed : {IsTnCAgreed()}");
            Log.E($"IsNetworkConnected : {IsNetworkConnected()}");
            Log.E($"IsSSOLogin : {IsSSOLogin()}");
        }

        public static bool IsMaintenanceMode()
        {
            try
            {
                Vconf.GetInt(VCONF_MAINTENANCE_MODE, out var maintenanceMode);
                Log.E($"{VCONF_MAINTENANCE_MODE} is {maintenanceMode}");
                // Only the value 1 counts as maintenance mode; any other value, or a read
                // exception, gives false.
                return maintenanceMode == 1;
            }
            catch (Exception ex)
            {
                Log.E($"Fail to get {VCONF_MAINTENANCE_MODE}, err = {ex.Message}");
                return false;
            }
        }

        public static bool IsKidsMode()
        {
            try
            {
                var kid_mode_vconf = Vconf.GetString(VCONF_CHINA_AOT_KIDS_MODE);
                Log.E($"{kid_mode_vconf} {VCONF_CHINA_AOT_KIDS_MODE} is {kid_mode_vconf == "1"}");
                // Only the exact string "1" counts as kids mode; null or any other text gives
                // false.
                return kid_mode_vconf == "1";
            }
            catch (Exception ex)
            {
                Log.E($"Fail to get {VCONF_CHINA_AOT_KIDS_MODE}, err = {ex.Message}");
                return false;
            }
        }

        public static bool IsEuropeanModel()
        {
            // CountryId is evaluated twice, but after the first successful read both evaluations
            // use the cached value. If the country read failed, -1 matches neither id and the
            // decision falls to the DTV type check.
            if (CountryId == 23 || CountryId == 37)
            {
                return true;
            }
            else if (IsDtvType())
            {
                return true;
            }
            return false;
        }

        public static bool IsDtvType()
        {
            // Only the Dvb type returns true; a failed read yields Normal and therefore false.
            if (DTVType == SystemInfoDtvTypeE.Dvb)
            {
                return true;
            }
            return false;
        }

        public static bool IsTnCAgreed()
        {
            // Asks the shared Disclaimer instance whether the default disclaimer has been agreed
            // to.
            bool isTnCAgreed = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            Log.E($"IsTnCAgreed : {isTnCAgreed}");
            return isTnCAgreed;
        }

        public static bool IsNetworkConnected()
        {
            bool isNetworkConnected = FSNetworkUtil.FlagNetworkConnected();
            Log.E($"IsNetworkConnected : {isNetworkConnected}");
            return isNetworkConnected;
        }

        public static bool IsSSOLogin()
        {
            // Only a login status of exactly 1 counts as logged in; any other status gives false.
            bool isSSOLogin = (Sso.GetLoginStatus() == 1);
            Log.E($"IsSSOLogin {isSSOLogin}");
            return isSSOLogin;
        }
    }
}
