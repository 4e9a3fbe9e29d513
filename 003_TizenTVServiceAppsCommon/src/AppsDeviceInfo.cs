/*
 * Keeps one shared snapshot of TV device settings (model, country, language, accessibility flags,
 * age-lock choices) read from vconf and system info, and keeps it current through vconf change
 * callbacks. Init runs InitDeviceInfo once; when the process type is "Business Process" it also
 * clears caches after a SmartHub reset, listens for parental lock and atoken changes, and hooks
 * network events. Atoken and network changes both lead to CheckRefreshAppsTabData, which either
 * raises OnChangedEvent or retries through a 5-second timer until country code, atoken, model ID
 * and DUID are all non-empty. A language change also raises OnChangedEvent after refreshing
 * right-to-left layout and culture.
 */
using System;
using System.Collections;
using System.Linq;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsDeviceInfo
    {
        public string Modelid { get; set; }                 /* Model ID */
        public string Countrycode { get; set; }             /* Country code */
        public string Language { get; set; }                /* Language */
        public string Resolution { get; set; }              /* Resolution */
        public string Firmcode { get; set; }                /* Firm version */
        public bool IsReversed { get; set; }                /* is reverse language osd support? */
        /// <summary>
        /// Set only in the "Business Process" branch of InitDeviceInfo and read through
        /// AddToHomePkgName; it stays null in other processes.
        /// </summary>
        private string addToHomeType;
        private bool bTTSOn = false;
        private bool highContrast = false;
        private bool enlarge = false;
        public bool bLiteMode { get; set; }
        public bool IsHotelMode { get; set; }
        public bool IsRemovableByCountry { get; set; }      /* is country support remove app ? */
        /// <summary>
        /// Public field set to true together with bInited on the first Init call.
        /// </summary>
        public bool IsDeviceInit = false;
        public bool bParentalLock { get; set; }             // let business process store the parentalLock state.
        public string IsEnforceLogin { get; set; }          // is support enfoceLogin.
        public string IsUpdateNotification { get; set; }
        public string IsAgeLock { get; set; }             // null is not support.
        public bool bAppsTabCacheExist { get; set; }
        /// <summary>
        /// Starts with only "OFF"; SetAgeLockText appends ages after it, so index 0 stays "OFF" and
        /// the last entry is the first value of the source string.
        /// </summary>
        public string[] AgeLockTextArray = { "OFF" };
        public string AddToHomePkgName { get { return addToHomeType; } }

        /// <summary>
        /// Compared with "Business Process" to enable the extra setup in InitDeviceInfo and the
        /// cache clearing in OnCountryCodeChange.
        /// </summary>
        private string processType = "";
        /// <summary>
        /// Guards the age-lock text so it is appended only once, because SetAgeLockText builds on
        /// the current AgeLockTextArray and InitDeviceInfo is public.
        /// </summary>
        private bool bAgeLockTextInit = false;

        /// <summary>
        /// Pending retry timer; CreateTimer replaces it and StopTimer disposes it and sets the
        /// field to null.
        /// </summary>
        private global::System.Timers.Timer timer;
        private bool bInited = false;
        /// <summary>
        /// Created eagerly the first time the class is used; Init must still be called to load any
        /// values.
        /// </summary>
        private static AppsDeviceInfo instance = new AppsDeviceInfo();
        public delegate void AppsDeviceInfoDelegate();
        /// <summary>
        /// Raised after a language change and after a successful CheckRefreshAppsTabData, so
        /// handlers can run on a vconf callback thread or on the timer's thread-pool thread.
        /// </summary>
        public event AppsDeviceInfoDelegate OnChangedEvent;

        public static AppsDeviceInfo Instance
        {
            get
            {
                return instance;
            }
        }

        public bool HighContrast { get { return highContrast; } }
        public bool Enlarge { get { return enlarge; } }
        public bool TTSOn { get { return bTTSOn; } }

        // currentProcess can be empty
        public void Init(string currentProcess = "")
        {
            // Later calls only log, so the processType from the first call stays in effect.
            if (bInited == false)
            {
                AppsCommonLogger.Info("currentProcess: " + currentProcess);
                // Must be set before InitDeviceInfo, which reads processType to decide on the
                // business-process setup.
                processType = currentProcess;
                InitDeviceInfo();
                IsDeviceInit = true;
                bInited = true;
            }
            else
            {
                AppsCommonLogger.Info("It has been inited. ");
            }
        }

        /// <summary>
        /// Order matters: Language is read before IsOSDReversed uses it, and
        /// GetCommonConfigurationInfoFromComSSAPI fills IsAgeLock before IsAgeLockSupport and
        /// SetAgeLockText read it.
        /// </summary>
        public void InitDeviceInfo()
        {
            AppsCommonLogger.Error("InitDeviceInfo");
            Language = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE, true);
            Modelid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_MODELID, true);
            Countrycode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE, true);
            Resolution = AppsCommonDefine.RESOLUTION;
            Firmcode = WasWrapper.GetInfolinkVer();
            bTTSOn = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            IsHotelMode = system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
            AppsCommonLogger.Info("IsHotelModel:" + IsHotelMode);
            //Register VCONF Change Callback            
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE, OnLanguageChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_COMSS_COUNTRYCODE, OnCountryCodeChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_SETTING_ACCESSIBILITY_TTS, OnTTSChange);
            // The vconf int maps to a bool as non-zero = true, so 0 means off and 1 means on.
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST, OnHighConstrastChange);
            VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM, OnEnlargeChange);

            // Get reverse language osd support value for right layout alignment  
            IsReversed = IsOSDReversed();
            AppsCommonLogger.Error("IsReversed :" + IsReversed);

            bLiteMode = IsLiteMode();
            AppsCommonLogger.Error("bLiteMode:" + bLiteMode);

            GetCommonConfigurationInfoFromComSSAPI();

            // Age lock applies when the country is BR or ComSS returned an ageLock value, and the
            // model is not LFD.
            if (IsAgeLockSupport())
            {
                AppsCommonLogger.Error("IsAgeLock = " + IsAgeLock);
                if (bAgeLockTextInit == false)
                {
                    if (!string.IsNullOrEmpty(IsAgeLock))
                    {
                        // For example, "10,12,14,16,18" from ComSS becomes
                        // OFF,18+,16+,14+,12+,10+.
                        SetAgeLockText(IsAgeLock);
                    }
                    else
                    {
                        // Default list, used mainly for Brazil when ComSS gives no ageLock value.
                        SetAgeLockText("10,12,14,16,18");
                    }
                    bAgeLockTextInit = true;
                }
            }
            // contents provider need AppsTab cache.
            if (processType == "Business Process")
            {
                bAppsTabCacheExist = false;

                // init parentallock
                bParentalLock = CheckParentalLock();
                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK, OnParentalLockStateChanged);

                // if smarthub Reset, we need clear appCache and localStorage, because appsRevision value is 0. 
                int restValue = VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_RESET);
                // A reset value of 0 clears the stored app cache string, the local AppsTab cache
                // and the stored age-lock selection.
                if (restValue == 0)
                {
                    AppsCommonLogger.Error("SmartHub Reset. Clear app cache data");
                    VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, "");
                    AppsTabLocalStorage.Instance.ClearLocalAppsCache();
                    VconfWrapper.SetString(AppsCommonDefine.DB_AGE_LOCK,"");
                }

                // if terms not agree, age and bp not install. wait for atoken changed
                int termsValue = VconfWrapper.GetInt(AppsCommonDefine.DB_SMARTHUB_TEARMS_AGREE);
                // The atoken listener is registered only while terms are not agreed; its callback
                // later triggers the AppsTab refresh check.
                if (termsValue == 0)
                {
                    AppsCommonLogger.Error("Terms not agree,  need listen atoken change event.");
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_COMSS_ATOKEN, OnAtokenChange);
                }

                // GetRemovableByCountry sets the property itself only when it returns true, so
                // this assignment also stores false.
                IsRemovableByCountry = GetRemovableByCountry();
                AppsCommonLogger.Error("IsRemovableByCountry : " + IsRemovableByCountry);

                addToHomeType = VconfWrapper.GetString(AppsCommonDefine.DB_ADDTOHOME_TYPE, true);
                AppsCommonLogger.Error("addToHomeType :" + addToHomeType);

                // add network change callback
                AddNetworkChangedCB();

                // Runs after the age-lock text is built, because CheckBRSettingOnOldVersion takes
                // the last entry of AgeLockTextArray.
                if (IsAgeLockSupport())
                {
                    CheckBRSettingOnOldVersion();
                }
            }
        }

        public bool IsAgeLockSupport()
        {
            // The country is read from vconf on each call rather than from the cached Countrycode.
            if (IsBrazilCountry() || !string.IsNullOrEmpty(Instance.IsAgeLock))
            {
                if (!AppsCommonFunction.IsLFDModel())
                {
                    AppsCommonLogger.Error("IsAgeLockSupport : true");
                    return true;
                }
            }
            return false;
        }

        public bool IsBrazilCountry()
        {
            bool Ret = false;
            string countryStr = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE, true);
            AppsCommonLogger.Info("IsBrazilCountry() = " + countryStr);
            if (countryStr == "BR")
            {
                Ret = true;
            }
            else
            {
                Ret = false;
            }
            return Ret;
        }

        /// <summary>
        /// One exception stops the remaining reads; if reading enforceLogin throws,
        /// IsUpdateNotification and IsAgeLock keep their earlier values.
        /// </summary>
        public void GetCommonConfigurationInfoFromComSSAPI()
        {
            try
            {
                AppsCommonLogger.Error("GetCommonConfigurationInfoFromComSSAPI In");
                // Enfoce Login
                IsEnforceLogin = AppsCommonFunction.GetCommonConfigurationInfo("enforceLogin");
                AppsCommonLogger.Error("IsEnforceLogin = " + IsEnforceLogin);

                // UpdateNotification
                IsUpdateNotification = AppsCommonFunction.GetCommonConfigurationInfo("updateNotification");
                AppsCommonLogger.Error("IsUpdateNotification = " + IsUpdateNotification);
                // Only the exact string "1" turns the auto-update setting off; nothing here turns
                // it back on.
                if (!string.IsNullOrEmpty(IsUpdateNotification) && IsUpdateNotification == "1")
                {
                    AppsCommonLogger.Error("IsUpdateNotification == 1,  need hide autoupdate button.");
                    VconfWrapper.SetBool(AppsCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, false);
                }

                // AgeLock
                IsAgeLock = AppsCommonFunction.GetCommonConfigurationInfo("ageLock");
                AppsCommonLogger.Error("IsAgeLock = " + IsAgeLock);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        ///     get the ageLock values from ComSS.
        ///     split by ','.
        ///     add '+' and skip 0, after the OFF entry.
        ///     Example : OFF,18+,16+,14+,12+,10+
        /// </summary>
        /// <param name="ageLockStr"></param>
        private void SetAgeLockText(string ageLockStr)
        {
            try
            {
                // Entries are kept exactly as split, so a value such as " 12" keeps its space and
                // becomes " 12+".
                string[] lockArrayTmp = ageLockStr.Split(",");
                ArrayList lockList = new ArrayList(AgeLockTextArray.ToList());
                // Walks from the end so ages are added in reverse: "0,12,18" gives OFF,18+,12+,
                // with the "0" skipped.
                for (int i = lockArrayTmp.Length - 1; i > -1; i--)
                {
                    AppsCommonLogger.Error("age : " + lockArrayTmp[i]);
                    if (!lockArrayTmp[i].Equals("0"))
                    {
                        lockList.Add(lockArrayTmp[i] + "+");
                    }
                }
                // The array is replaced only after the whole list is built, so an exception leaves
                // the previous array unchanged.
                AgeLockTextArray = (string[])lockList.ToArray(typeof(string));
                AppsCommonLogger.Error("AgeLockTextArray.Length : " + AgeLockTextArray.Length);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        private void OnLanguageChange(IntPtr node, IntPtr userNode)
        {
            string curLanguage = VconfWrapper.GetString(AppsCommonDefine.DB_MENU_WIDGET_LANGUAGE, true);
            AppsCommonLogger.Error("Previous Language:" + Language + ", Current Language:" + curLanguage);
            // A null read or an unchanged value does nothing, so repeated notifications for the
            // same language do not refresh the UI.
            if ((curLanguage != null) && (curLanguage != Language))
            {
                AppsCommonLogger.Error("Lang Changed");
                Language = curLanguage;
                // Recomputed after Language is updated, because IsOSDReversed reads the Language
                // property.
                IsReversed = IsOSDReversed();
                AppsCommonLogger.Error("UpdateCulture");
                // The culture is updated before OnChangedEvent so handlers see resources for the
                // new language.
                AppsLanguageResources.UpdateCulture();

                AppsCommonLogger.Error("Refresh AppsTab data");
                OnChangedEvent?.Invoke();
            }
        }        

        private void OnCountryCodeChange(IntPtr node, IntPtr userNode)
        {
            string countryCode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE, true);
            AppsCommonLogger.Error("Previous countrycode:" + Countrycode + ", Current countrycode:" + countryCode);
            // Unlike a language change, this raises no OnChangedEvent; it only updates Countrycode
            // and possibly clears caches.
            if (countryCode != Countrycode)
            {
                AppsCommonLogger.Error("countrycode Changed");
                Countrycode = countryCode;
                // Only the business process clears the app cache and the stored age-lock selection
                // when the country changes.
                if (processType == "Business Process")
                {
                    AppsCommonLogger.Error("country code is diff. clear app cache data");
                    VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, "");
                    VconfWrapper.SetString(AppsCommonDefine.DB_AGE_LOCK,"");
                }
            }
        }

        private void OnAtokenChange(IntPtr node, IntPtr userNode)
        {
            try
            {
                // recheck apps tab data.
                string atoken = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_ATOKEN, false);
                // An empty atoken is ignored; the check waits for the next change notification.
                if (!string.IsNullOrEmpty(atoken))
                {
                    AppsCommonLogger.Error("Atoken is changed.");
                    CheckRefreshAppsTabData();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        private void OnTTSChange(IntPtr node, IntPtr userData)
        {
            bTTSOn = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_ACCESSIBILITY_TTS);
            AppsCommonLogger.Error("bTTSOn:" + bTTSOn);
        }

        /// <summary>
        /// Reads all four keys fresh from vconf; if all are present it updates Modelid and raises
        /// OnChangedEvent, otherwise it schedules another check in 5 seconds.
        /// </summary>
        private void CheckRefreshAppsTabData()
        {
            try
            {
                string countryCode = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_COUNTRYCODE, true);
                string atoken = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_ATOKEN, false);
                string modelid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_MODELID, true);
                string duid = VconfWrapper.GetString(AppsCommonDefine.DB_COMSS_DUID, true);
                if (string.IsNullOrEmpty(countryCode) || string.IsNullOrEmpty(atoken) || string.IsNullOrEmpty(modelid) || string.IsNullOrEmpty(duid))
                {
                    AppsCommonLogger.Error("countryCode or atoken or modelid or duid is empty,  wait 5 second then try again.");
                    // Each tick calls this method again, so the retries continue until all four
                    // values are non-empty.
                    CreateTimer();
                }
                else
                {
                    Modelid = modelid;
                    AppsCommonLogger.Error("Refresh Apps Tab data.");
                    OnChangedEvent?.Invoke();
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        private void CreateTimer()
        {
            // Stopping first means the field holds at most one pending timer, and a new request
            // restarts the 5-second wait.
            StopTimer();
            AppsCommonLogger.Error("CreateTimer! ");
            // AutoReset keeps its default of true, but TimerTick stops the timer on its first
            // Elapsed, so it fires once.
            timer = new global::System.Timers.Timer(5000);
            timer.Elapsed += TimerTick;
            timer.Start();
        }

        private void StopTimer()
        {
            AppsCommonLogger.Error("StopTimer! ");
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the refresh check runs
        /// off the calling thread.
        /// </summary>
        private void TimerTick(Object source, EventArgs e)
        {
            AppsCommonLogger.Error("TimerTick! ");
            // The timer is stopped before the check so that CheckRefreshAppsTabData can start a
            // fresh one if values are still missing.
            StopTimer();
            CheckRefreshAppsTabData();
        }

        /// <summary>
        /// Returns false when the network check throws, as well as when it reports no connection.
        /// </summary>
        public bool GetNetworkStatus()
        {
            AppsCommonLogger.Error("GetNetworkStatus");
            bool networkStatus = false;
            try
            {
                networkStatus = FSNetworkUtil.FlagNetworkConnected();
                AppsCommonLogger.Error("GetNetworkStatus networkStatus = " + networkStatus);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return networkStatus;
        }

        private void OnHighConstrastChange(IntPtr node, IntPtr userData)
        {
            highContrast = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_HIGHCONTRAST));
            AppsCommonLogger.Error("OnHighConstrastChange: " + highContrast);
        }
        private void OnEnlargeChange(IntPtr node, IntPtr userData)
        {
            enlarge = Convert.ToBoolean(VconfWrapper.GetInt(AppsCommonDefine.DB_MENU_SYSTEM_ACCESSIBILITY_FOCUSZOOM));
            AppsCommonLogger.Error("OnEnlargeChange:" + enlarge);
        }

        // For these languages, OSD is laid out right to left.
        // prepare UI.
        private bool IsOSDReversed()
        {
            AppsCommonLogger.Error("Language = " + Language);
            if (Language != null)
            {
                // Matched by language prefix: "ar_AE" gives true, while "en_US" or a null Language
                // gives false.
                if (Language.StartsWith("ur_") || 
                    Language.StartsWith("fa_") ||
                    Language.StartsWith("ar_") ||
                    Language.StartsWith("he_") ||
                    Language.StartsWith("ckb_"))
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsLiteMode()
        {
            int r = system_info.GetInt(SystemInfoKeye.SYS_INFO_KEY_TIZENTV_PLATFORM_SMART_TYPE_INT_VALUE);
            AppsCommonLogger.Error("platformSmartType = " + r);
            // Lite mode holds only when the platform smart type equals PlatformLiteTypes.Lite.
            if (r == (int)PlatformLiteTypes.Lite)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A failed feature lookup is logged and reported as no round-corner support.
        /// </summary>
        public bool IsRoundCornerSupport()
        {
            bool result = false;
            try
            {
                result = system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                AppsCommonLogger.Error("isRoundCornerSupport = " + result);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception = " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Starts at true, so if the vconf read throws, the parental lock is treated as on.
        /// </summary>
        public static bool CheckParentalLock()
        {
            bool bParen = true;
            try
            {
                bParen = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.ToString());
            }
            AppsCommonLogger.Error("ret =" + bParen);
            return bParen;
        }

        private void OnParentalLockStateChanged(IntPtr node, IntPtr userData)
        {
            bParentalLock = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK);
            AppsCommonLogger.Error("bParentalLock = " + bParentalLock);
        }

        /// <summary>
        /// Only the exact string "true" returns true; any other value or an exception returns false
        /// and leaves IsRemovableByCountry as it was.
        /// </summary>
        public bool GetRemovableByCountry()
        {
            try
            {
                AppsCommonLogger.Error("");
                string removeableByCountry = VconfWrapper.GetString("db/was/removable_by_country", true);
                if(removeableByCountry == "true")
                {
                    IsRemovableByCountry = true;
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return false;
        }

        private void AddNetworkChangedCB()
        {
            try
            {
                // Add network related callback on work thread
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread((param) =>
                {
                    AppsCommonLogger.Error("Send to worker Thread.NetworkCB init start");
                    // One handler serves all six events, so any connection, cable, IP, proxy or
                    // Wi-Fi change leads to the same delayed refresh check.
                    ConnectionManager.ConnectionTypeChanged += OnNetworkChangedCallback;
                    ConnectionManager.EthernetCableStateChanged += OnNetworkChangedCallback;
                    ConnectionManager.IPAddressChanged += OnNetworkChangedCallback;
                    ConnectionManager.ProxyAddressChanged += OnNetworkChangedCallback;
                    WiFiManager.ConnectionStateChanged += OnNetworkChangedCallback;
                    WiFiManager.DeviceStateChanged += OnNetworkChangedCallback;
                    AppsCommonLogger.Error("NetworkCB init end");
                    return null;
                }, null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Removes the same six handlers that AddNetworkChangedCB adds.
        /// </summary>
        public void RemoveNetworkChangedCB()
        {
            try
            {
                ConnectionManager.ConnectionTypeChanged -= OnNetworkChangedCallback;
                ConnectionManager.EthernetCableStateChanged -= OnNetworkChangedCallback;
                ConnectionManager.IPAddressChanged -= OnNetworkChangedCallback;
                ConnectionManager.ProxyAddressChanged -= OnNetworkChangedCallback;
                WiFiManager.ConnectionStateChanged -= OnNetworkChangedCallback;
                WiFiManager.DeviceStateChanged -= OnNetworkChangedCallback;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// When connected, it waits 5 seconds and then runs CheckRefreshAppsTabData; when
        /// disconnected, it does nothing. A quick burst of events keeps restarting the one timer,
        /// so they end in a single check.
        /// </summary>
        private void OnNetworkChangedCallback(Object sender, EventArgs e)
        {
            try
            {
                bool isNetworkConnected = GetNetworkStatus();
                AppsCommonLogger.Error("isNetworkConnected " + isNetworkConnected);
                if (isNetworkConnected)
                {
                    // wait 5 second then try again
                    CreateTimer();
                }
            }
            catch (Exception exp)
            {
                AppsCommonLogger.Error("Exception:" + exp.Message);
            }
        }

        /// <summary>
        /// For br customers using older versions. If br is set locked and upgrade the os compay need reset
        /// </summary>
        private void CheckBRSettingOnOldVersion()
        {
            // Stays null and is logged as such when no migration is needed.
            string retStr = null;
            string lockSettingStr = VconfWrapper.GetString(AppsCommonDefine.DB_APPSTORE_BR_LOCK, true);
            AppsCommonLogger.Error("lockSettingStr :" + lockSettingStr);
            // The migration runs only when the old lock flag reads "1".
            if (lockSettingStr.Equals("1"))
            {
                // Takes the last entry, which is "10+" for the default list, or "OFF" if no ages
                // were added.
                retStr = AgeLockTextArray[AgeLockTextArray.Length - 1];
                // The old flag is reset to "0" so the migration does not repeat, then the chosen
                // age is stored and the app change is signalled.
                VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_BR_LOCK, "0");
                VconfWrapper.SetString(AppsCommonDefine.DB_AGE_LOCK, retStr);
                WasWrapper.SetAppChange();
            }
            AppsCommonLogger.Error("retStr :" + retStr);
        }
    }
}
