/*
 * Reads device and platform properties for the search service, such as software and DTV system
 * info, feature flags, vendor and product type, display orientation, ambient mode, resolution and
 * local set. Most getters query system_info, log the value, and fall back to a default when the
 * lookup throws. Several getters cache their first usable result in private fields, so later calls
 * skip the platform query. It also runs a factory-reset check that reads reset markers from
 * SystemSettingsWrapper, clears recent-search data and two storage keys, and writes an updated
 * marker back. IsSeroTv lazily creates a DisplayRotator whose DataUpdated handler keeps
 * EnterPointState.isSeroTV current and raises a rotation event.
 */
using System;
using System.Globalization;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.Manager;
using SearchTextResources;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.System.Config;
using static Tizen.TV.Service.CommonSearch.StateMachine;

namespace Tizen.TV.Service.CommonSearch
{
    internal class TVStatusGetter
    {
        /// <summary>
        /// Shared instance used by callers; the caches below belong to each instance, so a
        /// separately constructed instance queries the platform again.
        /// </summary>
        public static readonly TVStatusGetter Instance = new TVStatusGetter();

        /// <summary>
        /// Created on the first GetFreesiaVersion call that finds no cached value, then reused.
        /// </summary>
        private ITVPlus? pTVPlusAPI;

        /// <summary>
        /// -1 marks "not read yet"; it stays -1 if the custom lookup throws, so GetProductType then
        /// returns -1 and retries on the next call.
        /// </summary>
        private int productType = -1;
        /// <summary>
        /// For these three caches, the empty string is the not-yet-read marker, so an empty
        /// platform result is fetched again on every call.
        /// </summary>
        private string freesiaVer = "";
        private string vendorCode = "";
        private string localSet = "";
        /// <summary>
        /// Created and subscribed in IsSeroTv; stays null until that method runs.
        /// </summary>
        private DisplayRotator? dispRot;
        /// <summary>
        /// Zero means not read; GetMaxResolutionWidth and GetMaxResolutionHeight fill these on the
        /// first successful lookup.
        /// </summary>
        private int maxResolutionWidth;
        private int maxResolutionHeight;

        public TVStatusGetter()
        {
        }

        public void UpdateInfoFromVconf()
        {
            SearchLogger.I("start");
            // Registers change callbacks on both wrappers so later setting and vconf key changes
            // are pushed to this service.
            SystemSettingsWrapper.Instance.SetChangedCbEvents();
            VconfWrapper.Instance.SetNotifyKeyChangedEvents();
            SearchLogger.I("end");
        }

        public string GetFreesiaVersion()
        {
            // A non-empty cache short-circuits both the API lookup and the version query.
            if (freesiaVer != "")
            {
                SearchLogger.Log($"freesiaVer: {freesiaVer}");
                return freesiaVer;
            }

            if (pTVPlusAPI == null)
            {
                pTVPlusAPI = Broadcast.Hybridcast.HybridcastAPIFactory.GetTVPlusAPI();
            }

            // Passing the field by ref lets the API write straight into the cache, so a true
            // result populates freesiaVer for later calls; on false the method returns an empty
            // string.
            if (pTVPlusAPI.GetFreesiaVersion(ref freesiaVer))
            {
                SearchLogger.Log($"value: {freesiaVer}");
                return freesiaVer;
            }

            return "";
        }

        public string GetSWVersion()
        {
            // Stays empty when the lookup throws, and the exception is logged but not rethrown.
            string swValue = "";
            try
            {
                swValue = system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TV_SW_VERSION);
                SearchLogger.Log("value: " + swValue);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return swValue;
        }

        public int GetDTVType()
        {
            // 0 is returned when the lookup throws, which IsTripletSupported treats as
            // unsupported.
            int dTVType = 0;
            try
            {
                dTVType = system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.LIVETV_SUPPORTED_DTV_SYSTEM);
                SearchLogger.Log("---value: " + dTVType.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return dTVType;
        }

        public bool IsTripletSupported()
        {
            int value = GetDTVType();

            // Only DTV type 1 or 2 yields true; the 0 fallback from a failed lookup yields false.
            if (value == 1 ||
               value == 2)
            {
                SearchLogger.Log("--Triplet is supported! need to use TVS API to get major / minor / channel_number.");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The reset marker read here is either 1, 2, 1000 or a four-digit composite. Digit 2 keeps
        /// the original value, digit 3 is pending for callers other than the search-all app, and
        /// digit 4 is pending for the search-all app. Each caller clears only its own digit and
        /// stores the result. Any exception is logged and swallowed, and a throw before the smart
        /// hub step skips that step too.
        /// </summary>
        public void CheckIfNeedRestData()
        {
            try
            {
                int vconfValue = SystemSettingsWrapper.Instance.GetSearchAllReset(); /** if vconf is not reset yet then it will reset **/
                SearchLogger.Log("factory reset vocnf value : " + vconfValue.ToString());
                if (vconfValue == 1 || vconfValue == 2)
                {
                    // Template for the composite: leading 1, original value in slot 1, and the
                    // pending slots filled in below.
                    String[] strParam = { "1", "0", "0", vconfValue.ToString() };

                    // Trace for value 1: the search-all app builds 1,1,1,0 giving 1110, leaving
                    // digit 3 pending for other callers. Any other caller builds 1,1,0,1 giving
                    // 1101, leaving digit 4 pending for the search-all app. Value 2 gives 1220 and
                    // 1202.
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        strParam[1] = vconfValue.ToString();
                        strParam[2] = vconfValue.ToString();
                        strParam[3] = "0";
                        ClearDataAfterFactoryRest(Int32.Parse(strParam[0] + strParam[1] + strParam[2] + strParam[3], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        strParam[1] = vconfValue.ToString();
                        ClearDataAfterFactoryRest(Int32.Parse(strParam[0] + strParam[1] + strParam[2] + strParam[3], CultureInfo.InvariantCulture));
                    }
                }
                else if (vconfValue > 1000)
                {
                    // combined value  ex)  1012
                    string vconfSValue = vconfValue.ToString();
                    // Only the first four digits are read, so a value of five or more digits is
                    // reduced to its leading four.
                    string[] strParam = { vconfSValue.Substring(0, 1), vconfSValue.Substring(1, 1),
                        vconfSValue.Substring(2, 1), vconfSValue.Substring(3, 1) };
                    // Trace for 1012 from the search-all app: digit 4 is 2, so it becomes 0 and
                    // 1010 is stored. From any other caller, digit 3 is 1, so it becomes 0 and
                    // 1002 is stored. A digit already 0 means that caller has cleared before, so
                    // nothing happens.
                    if (CommonFunction.GetCallerID() == CommonFunction.GetSearchAllAppName())
                    {
                        if (strParam[3] == "1" || strParam[3] == "2")
                        {
                            strParam[3] = "0";
                            ClearDataAfterFactoryRest(Int32.Parse(strParam[0] + strParam[1] + strParam[2] + strParam[3], CultureInfo.InvariantCulture));
                        }
                    }
                    else
                    {
                        if (strParam[2] == "1" || strParam[2] == "2")
                        {
                            strParam[2] = "0";
                            ClearDataAfterFactoryRest(Int32.Parse(strParam[0] + strParam[1] + strParam[2] + strParam[3], CultureInfo.InvariantCulture));
                        }
                    }
                }
                else if (vconfValue == 1000)
                {
                    // 1000 means every pending digit is cleared, so the marker is reset to 0.
                    SystemSettingsWrapper.Instance.SetSearchAllReset(0);
                }

                int homeValue = SystemSettingsWrapper.Instance.GetSmartHubResetSearchAll(); /** if home is not reset yet then it will reset **/
                SearchLogger.Log("smart hub value : " + homeValue.ToString());
                // 0 means the smart hub reset is still pending for search. The flag is set to 1
                // before clearing, so the history is wiped once per reset.
                if (homeValue == 0)
                {
                    SearchLogger.Log("need reset history keywords");
                    SystemSettingsWrapper.Instance.SetSmartHubResetSearchAll(1);
                    RecentSearchSelectionCollection.Instance.ClearAllData();
                    RecentKeywordCollection.Instance.ClearAllKeyword();
                    SearchStorage.Instance.SetItem("UseUSBData", "");
                    SearchStorage.Instance.SetItem("TunableCheck", "");
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e?.ToString());
            }
        }

        /// <summary>
        /// Stores the updated marker, then clears recent selections, recent keywords and the two
        /// storage keys.
        /// </summary>
        private void ClearDataAfterFactoryRest(int vconfValue)
        {
            SearchLogger.Log("need reset history keywords");
            SearchLogger.Log("vconfValue : " + vconfValue.ToString());
            SystemSettingsWrapper.Instance.SetSearchAllReset(vconfValue);
            RecentSearchSelectionCollection.Instance.ClearAllData();
            RecentKeywordCollection.Instance.ClearAllKeyword();
            SearchStorage.Instance.SetItem("UseUSBData", ""); /** don't use past USB connection **/
            SearchStorage.Instance.SetItem("TunableCheck", ""); /**  don't show tunable pop-up **/
        }

        public bool IsChineseKeyboard()
        {
            int keyboardLanguage = SystemSettingsWrapper.Instance.GetKeyboardLanguage();
            // True only for the five Chinese keyboard language constants; any other value,
            // including unknown ones, yields false.
            if(keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_HONGKONG
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_SIMPLIFIED 
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_SINGAPORE 
                || keyboardLanguage == CommonDefine.KEYBOARD_LANGUAGE_CHINESE_TRADITIONAL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public string GetVendorCode()
        {
            // Cached after the first non-empty read. A lookup that throws or returns empty leaves
            // the field empty and is retried next time.
            if (vendorCode != "")
            {
                SearchLogger.Log("vendorCode: " + vendorCode);
                return vendorCode;
            }
            try
            {
                vendorCode = system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
                SearchLogger.Log("vendorCode: " + vendorCode);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return vendorCode;
        }

        public int GetProductType()
        {
            try
            {
                // The product type is read only once after it succeeds; a throwing lookup leaves
                // -1 and is logged.
                if (productType == -1)
                {
                    productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                }
                SearchLogger.Log("type: " + productType.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return productType;
        }

        public bool IsLicenseModel()
        {
            // True for any vendor code other than the fixed literal, including the empty string
            // returned after a failed lookup.
            if (GetVendorCode() != "Quavilor")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsSeroTv()
        {
            // The first call creates the rotator and subscribes DispRot_DataUpdated once; later
            // calls reuse it and read the current orientation.
            if (dispRot == null)
            {
                dispRot = new DisplayRotator();
                dispRot.DataUpdated += DispRot_DataUpdated;
                SearchLogger.Log("Add DisplayRotator DataUpdated callback ");
            }
            SearchLogger.Log("dispRot.Orientation = " + dispRot.Orientation.ToString());

            // Normal and Flipped count as true; any other orientation yields false.
            if (dispRot.Orientation == DisplayRotatorOrientation.Normal || dispRot.Orientation == DisplayRotatorOrientation.Flipped)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void DispRot_DataUpdated(object? sender, DisplayRotatorDataUpdatedEventArgs e)
        {
            SearchLogger.Log("e.Status = " + e.Status.ToString());
            SearchLogger.Log("e.Orientation = " + e.Orientation.ToString());
            // Only Stable updates change state; updates in any other status are just logged.
            if (e.Status == DisplayRotatorStatus.Stable)
            {
                if (e.Orientation == DisplayRotatorOrientation.Normal || e.Orientation == DisplayRotatorOrientation.Flipped)
                {
                    EnterPointState.isSeroTV = true;
                }
                else
                {
                    EnterPointState.isSeroTV = false;
                }
                // The event carries the new flag so listeners need not query the rotator again.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_DISPLAY_ROTATED, EnterPointState.isSeroTV);
            }
        }

        public bool IsSmartMonitor()
        {
            // False when the custom feature key lookup throws.
            bool isSmartMonitor = false;
            try
            {
                isSmartMonitor = system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                SearchLogger.Log("isSmartMonitor: " + isSmartMonitor.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return isSmartMonitor;
        }

        public bool IsProjector()
        {
            // False when the custom feature key lookup throws.
            bool isProjector = false;
            try
            {
                isProjector = system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                SearchLogger.Log("isProjector: " + isProjector.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return isProjector;
        }

        private bool IsAmbientModeOn()  /**  true : ambient on or no support(old deviced),  false : ambient off **/
        {
            try
            {
                AmbientMode AmbientMode = Deviced.GetAmbientMode();
                SearchLogger.Log("-----GetAmbientMode === " + AmbientMode.ToString());
                if (AmbientMode != AmbientMode.Off)  /** AmbientMode.On or AmbientMode.NotSupport **/
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                // A throw from Deviced is logged and reported as ambient off.
                SearchLogger.Log("----- exception error " + e?.ToString());
            }
            return false;
        }

        public bool IsAmbientOrArtStoreType() /**  true : ambient and Art store drm(scenario and demo reference) **/
        {
            // When ambient mode is off, the mode type is not queried, which avoids a second
            // Deviced call.
            if (!IsAmbientModeOn())
            {
                SearchLogger.Log("----- AmbientMode is Off , no need to check GetAmbientModeType()");
                return false;
            }

            try
            {
                AmbientModeType ambientModeType = Deviced.GetAmbientModeType();
                SearchLogger.Log("-----GetAmbientModeType === " + ambientModeType.ToString());
                // Only the Ambient and ArtStoreDrm types yield true; other types or a throw yield
                // false.
                if (ambientModeType == AmbientModeType.Ambient || ambientModeType == AmbientModeType.ArtStoreDrm)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("----- exception error " + e?.ToString());
            }

            return false;
        }

        public bool IsServerTypeDevelopmentOrDeveloping()
        {
            // A new AppManager is created on each call; null debug info yields false.
            AppManager appManager = new AppManager();
            AppManager.DebugInfo? debugInfo = appManager.GetDebugInfo();

            if (debugInfo != null)
            {
                // Only the exact lowercase strings "development" and "developing" match.
                if (debugInfo.ServerType == "development" ||
                    debugInfo.ServerType == "developing")
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsGameSupported()
        {
            // Delegates to the vconf wrapper with the game category key.
            return VconfWrapper.Instance.IsCategorySupported("d/game.category");
        }

        public int GetScreenResolution()
        {
            // 0 is returned when the custom lookup throws.
            int ret = 0;
            try
            {
                ret = system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
                SearchLogger.Log("value: " + ret.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return ret;
        }

        public bool Is4KTV()
        {
            // Only an exact 3840x2160 maximum counts; the 1920x1080 fallback used after a failed
            // lookup yields false.
            if (GetMaxResolutionWidth() == 3840 && GetMaxResolutionHeight() == 2160)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public double GetScreenRatio()
        {
            SearchLogger.Log("CommonDefine.SCREEN_W: " + CommonDefine.SCREEN_W.ToString());
            SearchLogger.Log("CommonDefine.SCREEN_H: " + CommonDefine.SCREEN_H.ToString());
            // Derived from the CommonDefine screen constants, not from the queried maximum
            // resolution.
            return CommonDefine.SCREEN_W / CommonDefine.SCREEN_H;
        }

        public int GetMaxResolutionWidth()
        {
            // A nonzero value is cached. A 0 result from the lookup is not cached, so it is read
            // again next time.
            if (maxResolutionWidth != 0)
            {
                SearchLogger.Log("maxResolutionWidth: " + maxResolutionWidth.ToString());
                return maxResolutionWidth;
            }
            try
            {
                maxResolutionWidth = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
                SearchLogger.Log("maxResolutionWidth: " + maxResolutionWidth.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
                // The fallback is returned without being stored, so the next call retries the
                // lookup.
                return 1920; /**  default value **/
            }
            return maxResolutionWidth;
        }

        public int GetMaxResolutionHeight()
        {
            if (maxResolutionHeight != 0)
            {
                SearchLogger.Log("maxResolutionHeight: " + maxResolutionHeight.ToString());
                return maxResolutionHeight;
            }
            try
            {
                maxResolutionHeight = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
                SearchLogger.Log("maxResolutionHeight: " + maxResolutionHeight.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
                // The fallback is returned without being stored, so the next call retries the
                // lookup.
                return 1080; /** default value **/
            }
            return maxResolutionHeight;
        }

        public bool IsSystemInfoKey360vrSupport()
        {
            bool isSupport = false;
            try
            {
                // The shared key enum value is cast to the config key enum that
                // system_info.GetBoolean expects.
                isSupport = system_info.GetBoolean((Tizen.TV.System.Config.SystemInfoKeye)SystemInfoKeyShare.FW_360VR_SUPPORT);
                SearchLogger.Log("isSupport: " + isSupport.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return isSupport;
        }

        public bool IsFrameTVSupport()
        {
            bool isSupport = false;
            // False when the custom feature key lookup throws.
            try
            {
                isSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
                SearchLogger.Log("isSupport: " + isSupport.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return isSupport;
        }

        public bool IsAmbientScreenSupport()
        {
            bool isSupport = false;
            // False when the custom feature key lookup throws.
            try
            {
                isSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/ambient_screen_support");
                SearchLogger.Log("isSupport: " + isSupport.ToString());
            }
            catch (Exception e)
            {
                SearchLogger.Log("Exception : " + e.Message);
            }
            return isSupport;
        }

        public string GetPromtionMessage()
        {
            SearchLogger.Log("---start---");
            try
            {
                // Both Frame TV and ambient screen support select the artwork message; otherwise
                // the general video message is used. The general message is also the fallback when
                // anything here throws.
                if (IsFrameTVSupport() && IsAmbientScreenSupport())
                {
                    return SearchTextResources.TextResources.Resources.TV_SID_SEARH_CBAUG_SEARCH_VIDEO_DECOR_ARTWORK_MSG;
                }
                return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD;
            }
            catch (Exception e)
            {
                SearchLogger.E("Exception : " + e.Message);
                return SearchTextResources.TextResources.Resources.TV_SID_SEARCH_CBOCT_SEARCH_VIDEO_CONTENT_OVER_WORLD;
            }
        }

        public string GetLocalSet()
        {
            // Queried only while the cache is empty; a throwing lookup leaves it empty so the next
            // call retries.
            if (localSet == "")
            {
                try
                {
                    localSet = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TCL_SYSTEM_INFO_KEY_PLATFORM_FEATURE_LOCAL_SET);
                    SearchLogger.Log("value: " + localSet);
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Exception : " + e.Message);
                }
            }
            return localSet;
        }
    }
}
