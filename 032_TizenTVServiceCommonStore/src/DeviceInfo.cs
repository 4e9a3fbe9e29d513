/*
 * Gathers TV device properties (model, country, language, memory, accessibility and parental-lock
 * settings, firmware type) from vconf, system info and platform wrappers into one shared object.
 * Init fills the fields through InitDeviceInfo and then registers vconf callbacks that refresh
 * accessibility, TTS, parental-lock and language state and raise EventMediator events. A language
 * change clears the store's local storage except the beta activation code, then asks the app to
 * exit. Memory figures are parsed from a used/total string and reduced when the wall feature is
 * supported, and three extra flags come from a ComSS method found by reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.Config;
using static Tizen.TV.System.Vconf;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Process-wide holder of device state; callers reach it through Instance or GetInstance, and
    /// the vconf callbacks registered in Init write into this same object.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Created once at type initialization; the public constructor still allows other
        /// instances, but those would not receive the callback updates wired to the shared one.
        /// </summary>
        private static DeviceInfo instance = new DeviceInfo();
        public DeviceInfo()
        {
        }
        public static DeviceInfo Instance
        {
            get
            {
                return instance;
            }
        }
        public static DeviceInfo GetInstance()
        {
            return instance;
        }
        /// <summary>
        /// Amount, in the same units as the parsed memory figures, that UpdateMemoryInfo withholds
        /// from AvailableMemory when the wall feature is supported, less the wall content already
        /// stored.
        /// </summary>
        private long MAX_WALL_CONTENTS_SIZE = 7340032000;
        /// <summary>
        /// NONE doubles as "not yet determined", so GetFarmwareType only caches a result other than
        /// NONE.
        /// </summary>
        private CommonDefines.FIRMWARE_TYPE firmwareType = CommonDefines.FIRMWARE_TYPE.NONE;
        public string Modelid { get; set; }
        public string ProductName { get; set; }
        public string Countrycode { get; set; }
        public string Lang { get; set; }
        public string Resolution { get; set; }
        public string Firmcode { get; set; }
        public string Duid { get; set; }
        public string ShareResPath { get; set; }
        /// <summary>
        /// UsedMemory, AvailableMemory and TotalMemory are written only by UpdateMemoryInfo; call
        /// it again to refresh them.
        /// </summary>
        public long UsedMemory { get; set; }
        public long AvailableMemory { get; set; }
        public long TotalMemory { get; set; }
        public bool LiteMode { get; set; }
        public bool IsReversed { get; set; }
        public bool IsHotelMode { get; set; }
        public bool IsSeroMode { get; set; }
        public bool IsRemovableByCountry { get; set; }
        public bool bParentalLock { get; set; }
        public long MovieRemoveThreshold { get; set; }
        /// <summary>
        /// IsEnforceLogin, IsUpdateNotification and IsAgeLock hold raw strings from the ComSS
        /// lookup: "" when the method is absent or fails, null if it returns a non-string.
        /// </summary>
        public string IsEnforceLogin { get; set; }
        public string IsUpdateNotification { get; set; }
        public string IsAgeLock { get; set; }
        private string addToHomeType;
        public string AddToHomePkgName
        {
            get
            {
                return addToHomeType;
            }
        }
        private bool highContrast = false;

        public bool HighContrast
        {
            get
            {
                return highContrast;
            }
        }

        private bool enlarge = false;

        public bool Enlarge
        {
            get
            {
                return enlarge;
            }
        }

        private bool bTTSOn = false;

        public bool TTSOn
        {
            get
            {
                return bTTSOn;
            }
        }

        /// <summary>
        /// Replaced with a fresh ComSSAPI object on every GetCommonConfigurationInfo call; nothing
        /// else reads it.
        /// </summary>
        private DownloadableApplications.ComSS.ComSSAPI comssApi;

        public CommonDefines.FIRMWARE_TYPE FirmwareType
        {
            get
            {
                return firmwareType;
            }
        }
        /// <summary>
        /// Call once at startup. The callbacks are registered after InitDeviceInfo so that Lang
        /// already holds the current language when OnLanguageChange first compares against it.
        /// </summary>
        public void Init()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            InitDeviceInfo();
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_WIDGET_LANGUAGE, new VconfCallBack(OnLanguageChange), null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST, new VconfCallBack(OnHighConstrastChange), null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM, new VconfCallBack(OnEnlargeChange), null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS, new VconfCallBack(OnTTSChange), null);
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SETTING_PARENTAL_LOCK, new VconfCallBack(OnParentalLockStateChanged), null);
        }

        /** * initialized device information@fn void InitDeviceInfo()* @brief initialized Device Info* @retval*/
        public void InitDeviceInfo()
        {
            // A single try covers every step, so an exception in any one of them skips all later
            // assignments and leaves those fields at their defaults; the order of the steps
            // therefore matters.
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                LiteMode = IsLiteMode();
                AppsLogger.Log("liteMode:" + LiteMode, AppsLogger.LogLevel.LOG_ERROR);
                Modelid = VconfWrapper.GetString(CommonDefines.DB_COMSS_MODELID, true);
                AppsLogger.Log("Modelid :" + Modelid, AppsLogger.LogLevel.LOG_ERROR);
                Countrycode = VconfWrapper.GetString(CommonDefines.DB_COMSS_COUNTRYCODE, true);
                // Lang must be set before IsOSDReversed runs; if vconf returns null here, the
                // StartsWith call there throws and the catch below skips the rest of the
                // initialization.
                Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE, true);
                Resolution = CommonDefines.RESOLUTION;
                Firmcode = WasWrapper.GetInfolinkVer();
                AppsLogger.Log("infolink version:" + Firmcode, AppsLogger.LogLevel.LOG_ERROR);
                Duid = VconfWrapper.GetString(CommonDefines.DB_COMSS_DUID, true);
                // The vconf value is an int, and Convert.ToBoolean maps any nonzero value to true
                // and 0 to false.
                highContrast = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
                enlarge = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
                addToHomeType = VconfWrapper.GetString(CommonDefines.DB_ADDTOHOME_TYPE, true);
                AppsLogger.Log("addToHomeType :" + addToHomeType, AppsLogger.LogLevel.LOG_ERROR);
                // Can throw if the memory string has no '/', which ends InitDeviceInfo at this
                // point.
                UpdateMemoryInfo();
                MovieRemoveThreshold = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/store_mode_movie_removal_threshold");
                IsReversed = IsOSDReversed();
                AppsLogger.Log("IsReversed :" + IsReversed, AppsLogger.LogLevel.LOG_ERROR);
                ShareResPath = CommonOperation.GetPkgSharedResPath("com.quavilor.tv.store");
                AppsLogger.Log("ShareResPath :" + ShareResPath, AppsLogger.LogLevel.LOG_ERROR);
                // Read a second time in the log line below only to show the live value next to the
                // stored one.
                bTTSOn = VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS);
                AppsLogger.Log("bTTSOn :" + bTTSOn + ",GetVconfBool:" + VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS), AppsLogger.LogLevel.LOG_ERROR);
                IsSeroMode = false;
                ProductName = CommonStatusFunction.GetProductName();
                IsRemovableByCountry = GetRemovableByCountry();
                AppsLogger.Log("IsRemovableByCountry : " + IsRemovableByCountry, AppsLogger.LogLevel.LOG_ERROR);
                // Defaults to true when the read fails, as CheckParentalLock describes.
                bParentalLock = CheckParentalLock();
                GetCommonConfigurationInfoFromComSSAPI();
                // Runs last, so any earlier exception leaves firmwareType at NONE until a later
                // GetFarmwareType call.
                firmwareType = GetFarmwareType();
                AppsLogger.Log("firmwareType :" + firmwareType, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.E("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Fetches the three ComSS flags. When updateNotification is exactly "1", it also turns the
        /// app auto-update vconf setting off as a side effect.
        /// </summary>
        private void GetCommonConfigurationInfoFromComSSAPI()
        {
            try
            {
                AppsLogger.Log("GetCommonConfigurationInfoFromComSSAPI In", AppsLogger.LogLevel.LOG_ERROR);

                IsEnforceLogin = GetCommonConfigurationInfo("enforceLogin");
                AppsLogger.Log("IsEnforceLogin = " + IsEnforceLogin, AppsLogger.LogLevel.LOG_ERROR);

                IsUpdateNotification = GetCommonConfigurationInfo("updateNotification");
                AppsLogger.Log("IsUpdateNotification = " + IsUpdateNotification, AppsLogger.LogLevel.LOG_ERROR);
                if (!string.IsNullOrEmpty(IsUpdateNotification) && IsUpdateNotification == "1")
                {
                    AppsLogger.Log("IsUpdateNotification == 1,  need hide autoupdate button.", AppsLogger.LogLevel.LOG_ERROR);
                    VconfWrapper.SetBool(CommonDefines.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
                }

                IsAgeLock = GetCommonConfigurationInfo("ageLock");
                AppsLogger.Log("IsAgeLock = " + IsAgeLock, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.E("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Looks up GetGPMUrlConfigProperties by name on a new ComSSAPI object, so the call still
        /// works when that method is not available; returns "" when it is missing or any step
        /// throws.
        /// </summary>
        private string GetCommonConfigurationInfo(string propertyKey)
        {
            AppsLogger.Log("propertyKey = " + propertyKey, AppsLogger.LogLevel.LOG_ERROR);

            string propertyValue = "";
            try
            {
                AppsLogger.Log("GetCommonConfigurationInfo In", AppsLogger.LogLevel.LOG_ERROR);
                comssApi = new DownloadableApplications.ComSS.ComSSAPI();
                // GetMethod with only a name finds a public method, and throws
                // AmbiguousMatchException if several overloads exist; the catch below turns that
                // into "".
                global::System.Reflection.MethodInfo methodInfo = comssApi.GetType().GetMethod("GetGPMUrlConfigProperties");
                AppsLogger.Log("methodInfo = " + methodInfo, AppsLogger.LogLevel.LOG_ERROR);

                if (null != methodInfo)
                {
                    AppsLogger.Log("comSS API : GetGPMUrlConfigProperties exist!", AppsLogger.LogLevel.LOG_ERROR);
                    object[] param = new object[] { propertyKey };
                    // The as cast yields null if the invoked method returns anything other than a
                    // string.
                    propertyValue = methodInfo.Invoke(comssApi, param) as string;
                    AppsLogger.Log("propertyValue = " + propertyValue, AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    AppsLogger.Log("There is no ComSS API : GetGPMUrlConfigProperties", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.E("Exception = " + e.Message);
            }

            return propertyValue;
        }

        /// <summary>
        /// Returns the stored previous hardware DUID, or null when it is null, empty or the read
        /// throws.
        /// </summary>
        public string GetPreHwduid()
        {
            AppsLogger.Log("GetPreHwduid In", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                string preHwduid = VconfWrapper.GetString(CommonDefines.DB_COMSS_PRE_HWDUID, true);
                AppsLogger.Log("GetPreHwduid preHwduid = " + preHwduid, AppsLogger.LogLevel.LOG_ERROR);
                if (preHwduid != null && preHwduid != (""))
                {
                    return preHwduid;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("GetPreHwduid Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return null;
        }

        /// <summary>
        /// True only for the exact, case-sensitive string "true"; any other value, null or a read
        /// failure gives false.
        /// </summary>
        private bool GetRemovableByCountry()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                String removable_by_country = VconfWrapper.GetString("db/was/removable_by_country", true);
                AppsLogger.Log("removable_by_country value = " + removable_by_country, AppsLogger.LogLevel.LOG_ERROR);
                if (removable_by_country == ("true"))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return false;
        }

        /// <summary>
        /// Parses a "used/total" string. For example, "5000000000/20000000000" gives UsedMemory
        /// 5000000000, TotalMemory 20000000000 and AvailableMemory 15000000000. Without a '/',
        /// Substring(0, -1) throws ArgumentOutOfRangeException, and this method does not catch it.
        /// </summary>
        public void UpdateMemoryInfo()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            string localMemory = WasWrapper.GetUsedMemoryByte();
            AppsLogger.Log("localMemory=" + localMemory, AppsLogger.LogLevel.LOG_ERROR);
            UsedMemory = long.Parse(localMemory.Substring(0, localMemory.IndexOf('/')), CultureInfo.InvariantCulture);
            TotalMemory = long.Parse(localMemory.Substring(localMemory.IndexOf('/') + 1), CultureInfo.InvariantCulture);
            AvailableMemory = TotalMemory - UsedMemory;
            AppsLogger.Log("UsedMemory=" + UsedMemory + ", TotalMemory =" + TotalMemory + ", AvailableMemory =" + AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);

            if (CommonStatusFunction.IsTheWallSupport())
            {
                AppsLogger.Log("Old this.UsedMemory = " + UsedMemory, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("Old this.AvailableMemory = " + AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);

                // The vconf value is multiplied by 1000 to bring it into the units of the parsed
                // memory figures; the multiplication is done in long.
                long readVconfValueForWall = (long)GetReadVconfValueForWALL();
                readVconfValueForWall = readVconfValueForWall * 1000;

                // Example: with the figures above and a vconf value of 1000000 (1000000000 after
                // scaling), UsedMemory becomes 4000000000 and AvailableMemory becomes 15000000000
                // - (7340032000 - 1000000000) = 8659968000. Both results are floored at 0.
                UsedMemory = (UsedMemory - readVconfValueForWall > 0) ? (UsedMemory - readVconfValueForWall) : 0;
                long temp = (AvailableMemory - (MAX_WALL_CONTENTS_SIZE - readVconfValueForWall));
                AvailableMemory = temp > 0 ? temp : 0;
                AppsLogger.Log("New this.UsedMemory = " + UsedMemory, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("New this.AvailableMemory = " + AvailableMemory, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Returns the wall content size from vconf widened to long, or 0 if the read throws, so a
        /// failed read subtracts nothing from UsedMemory.
        /// </summary>
        private long GetReadVconfValueForWALL()
        {
            try
            {
                AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                int readVconfValue = VconfWrapper.GetInt("memory/ambientscreen/wallcontentsize");
                AppsLogger.Log("readVconfValue = " + readVconfValue, AppsLogger.LogLevel.LOG_ERROR);
                return readVconfValue;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return 0;
        }

        /// <summary>
        /// Maps the vconf locale to a short code, returning "en" when it is null. "fr_CA.x" becomes
        /// "fr_CA" after the cut at '.', and then "fr-US". "ko_KR.x" has no special case and
        /// becomes "ko". Lang is overwritten with each read, so OnLanguageChange afterwards
        /// compares against whatever value was read here most recently.
        /// </summary>
        public string GetLanguage()
        {
            // getting TV Language from Vconf
            string strLang = "en";
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE, true);
            AppsLogger.Log("this.Lang: " + Lang, AppsLogger.LogLevel.LOG_ERROR);

            if (Lang != null)
            {
                string trimmedLang = Lang;

                // Cut the string for '.' character.
                int index = trimmedLang.IndexOf((".").ToCharArray()[0]);
                if (index != -1)
                {
                    trimmedLang = trimmedLang.Substring(0, index);
                }

                // Only these seven locales keep a region, written with a hyphen; every other
                // locale keeps just the part before '_'.
                if (trimmedLang == "fr_CA")
                {
                    trimmedLang = "fr-US";
                }
                else if (trimmedLang == "es_MX")
                {
                    trimmedLang = "es-US";
                }
                else if (trimmedLang == "pt_BR")
                {
                    trimmedLang = "pt-US";
                }
                // to be compatible with Tizen C# formattedprice.
                else if (trimmedLang == "en_GB")
                {
                    trimmedLang = "en-GB";
                }
                // to be compatible with Tizen C# formattedprice.
                else if (trimmedLang == "zh_CN")
                {
                    trimmedLang = "zh-CN";
                }
                // to be compatible with Tizen C# formattedprice.
                else if (trimmedLang == "zh_HK")
                {
                    trimmedLang = "zh-HK";
                }
                // to be compatible with Tizen C# formattedprice.
                else if (trimmedLang == "zh_TW")
                {
                    trimmedLang = "zh-TW";
                }
                else
                {
                    // Cut the string for '_' character.
                    int indexLang = trimmedLang.IndexOf(("_").ToCharArray()[0]);
                    if (indexLang != -1)
                    {
                        trimmedLang = trimmedLang.Substring(0, indexLang);
                    }
                }
                strLang = trimmedLang;
            }

            AppsLogger.Log("strLang: " + strLang, AppsLogger.LogLevel.LOG_ERROR);

            return strLang;
        }

        /// <summary>
        /// Returns the part before the first '.', keeping the underscore and region: "en_US.x"
        /// gives "en_US". If there is no '.', or Lang is null, it returns "en". Like GetLanguage,
        /// it overwrites Lang.
        /// </summary>
        public string GetLanguageCode()
        {
            string strLang = "en";
            Lang = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE, true);
            AppsLogger.Log("this.Lang: " + Lang, AppsLogger.LogLevel.LOG_ERROR);

            if (Lang != null)
            {
                string trimmedLang = Lang;

                // Cut the string for '.' character.
                int index = trimmedLang.IndexOf((".").ToCharArray()[0]);
                if (index != -1)
                {
                    strLang = trimmedLang.Substring(0, index);
                }
            }

            AppsLogger.Log("strLangCode: " + strLang, AppsLogger.LogLevel.LOG_ERROR);

            return strLang;
        }

        private void OnHighConstrastChange(IntPtr node, IntPtr userData)
        {
            // setting "high contrast"
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            AppsLogger.Log("OnHighConstrastChange: " + highContrast, AppsLogger.LogLevel.LOG_ERROR);
            // Subscribers receive the new boolean as the event payload.
            EventMediator.Trigger("EVENT_HIGH_CONTRAST_CHANGE", highContrast);
        }

        private void OnEnlargeChange(IntPtr node, IntPtr userData)
        {
            // setting "enlarge"
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(CommonDefines.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            AppsLogger.Log("OnEnlargeChange:" + enlarge, AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger("EVENT_ENLARGE_CHANGE", enlarge);
        }

        /// <summary>
        /// Turning TTS on initializes the TTS wrapper, but turning it off only updates the flag; no
        /// event is raised here.
        /// </summary>
        private void OnTTSChange(IntPtr node, IntPtr userData)
        {
            // setting "TTS"
            bTTSOn = VconfWrapper.GetBool(CommonDefines.DB_SETTING_ACCESSIBILITY_TTS);
            if (bTTSOn)
            {
                AppsTTSWrapper.GetInstance().Init();
            }
            AppsLogger.Log("bTTSOn:" + bTTSOn, AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Runs when the language key changes. If the value differs from Lang, it records the new
        /// value, clears store local storage, restores the activation code and raises
        /// EVENT_EXIT_APP.
        /// </summary>
        private void OnLanguageChange(IntPtr node, IntPtr userNode)
        {
            // setting "language"

            string currentTvLanguage = VconfWrapper.GetString(CommonDefines.DB_MENU_WIDGET_LANGUAGE, true);

            AppsLogger.Log("Previous lang:" + Lang + ", Current lang:" + currentTvLanguage, AppsLogger.LogLevel.LOG_ERROR);

            // The activation code is read before Clear so that it can be written back afterwards;
            // every other local storage item is lost.
            string storedActivationCode = StoreLocalStorage.Instance.GetItem(BetaTestDataManager.Instance.localKey) as string;
            AppsLogger.Log("ActivationCode stored :" + !string.IsNullOrEmpty(storedActivationCode), AppsLogger.LogLevel.LOG_ERROR);

            // Ordinal string comparison, so a callback that reports the same value does nothing.
            if (currentTvLanguage != Lang)
            {
                AppsLogger.Log("Lang Changed, exit store!", AppsLogger.LogLevel.LOG_ERROR);
                Lang = currentTvLanguage;

                StoreLocalStorage.Instance.Clear();
                StoreLocalStorage.Instance.SetItem(BetaTestDataManager.Instance.localKey, storedActivationCode);
                EventMediator.Trigger("EVENT_EXIT_APP", null);
            }
        }

        /// <summary>
        /// True when Lang starts with one of these five language prefixes followed by '_'. Lang
        /// must not be null here.
        /// </summary>
        private bool IsOSDReversed()
        {
            AppsLogger.Log("Lang = " + Lang, AppsLogger.LogLevel.LOG_ERROR);
            if (Lang.StartsWith("ur_") || Lang.StartsWith("fa_") || Lang.StartsWith("ar_") || Lang.StartsWith("he_") || Lang.StartsWith("ckb_"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lite mode means the system smart service type equals 1; any other value gives false, and
        /// a read exception goes up to InitDeviceInfo.
        /// </summary>
        private bool IsLiteMode()
        {
            int platformSmartType = Tizen.TV.System.Config.system_info.GetInt(SystemInfoKeye.values_tv_smart_service_type);
            AppsLogger.Log("platformSmartType = " + platformSmartType, AppsLogger.LogLevel.LOG_ERROR);
            if (platformSmartType == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Read from custom system config on every call without caching, and returns false if the
        /// read throws.
        /// </summary>
        public bool IsRoundCornerSupport()
        {
            bool isRoundCornerSupport = false;
            try
            {
                isRoundCornerSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                AppsLogger.Log("isRoundCornerSupport = " + isRoundCornerSupport, AppsLogger.LogLevel.LOG_ERROR);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
            return isRoundCornerSupport;
        }

        /*!*
         * \fn public static bool CheckParentalLock()
         *        Get parental control status.
         * \return To lock true, otherwise false.
         */
        public static bool CheckParentalLock()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool ret = true;
            try
            {
                ret = VconfWrapper.GetBool(CommonDefines.DB_SETTING_PARENTAL_LOCK);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
            AppsLogger.Log("ret =" + ret, AppsLogger.LogLevel.LOG_ERROR);
            return ret;
        }

        /// <summary>
        /// Stores the new lock state before raising the event; the payload is null, so subscribers
        /// must read bParentalLock themselves.
        /// </summary>
        private void OnParentalLockStateChanged(IntPtr node, IntPtr userData)
        {
            bParentalLock = VconfWrapper.GetBool(CommonDefines.DB_SETTING_PARENTAL_LOCK);
            AppsLogger.Log("bParentalLock = " + bParentalLock, AppsLogger.LogLevel.LOG_ERROR);

            //parental lock status is changed
            EventMediator.Trigger("EVENT_PARENTALLOCK_STATUS_CHANGED", null);
        }

        /// <summary>
        /// Returns the cached type when it is not NONE. Otherwise it checks the marker files in the
        /// order debug, perf, release, and the first one found wins. If none exist, the result
        /// stays NONE and the files are checked again on the next call.
        /// </summary>
        public CommonDefines.FIRMWARE_TYPE GetFarmwareType()
        {
            if (firmwareType != CommonDefines.FIRMWARE_TYPE.NONE)
            {
                return firmwareType;
            }

            try
            {
                if (global::System.IO.File.Exists("/etc/debug"))
                {
                    firmwareType = CommonDefines.FIRMWARE_TYPE.DEBUG;
                }
                else if (global::System.IO.File.Exists("/etc/perf"))
                {
                    firmwareType = CommonDefines.FIRMWARE_TYPE.PERF;
                }
                else if (global::System.IO.File.Exists("/etc/release"))
                {
                    firmwareType = CommonDefines.FIRMWARE_TYPE.RELEASE;
                }
                else
                {
                    firmwareType = CommonDefines.FIRMWARE_TYPE.NONE;
                }
                return firmwareType;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception : " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                // The exception path also returns NONE and leaves the cache unset, so a later call
                // tries again.
                return CommonDefines.FIRMWARE_TYPE.NONE;
            }
        }
    }
}
