/*
 * Answers device capability and mode questions for the store UI. It reads feature-config keys
 * through FMS.system_info, runtime settings through SystemSettings, vconf values through
 * VconfWrapper, and properties of DeviceInfo. Every member is static and stateless, except the
 * IsCommonDetail flag and the CommonDefines.NetFlix_ID value that GetNetflixID writes. Several
 * checks build on each other: IsAppsTabSupport and SkipCheckSSO call IsLFDModel,
 * CheckNetflixVisible gates IsNetflixVisible behind IsB2BSupport, IsAutoUpgradeSupport defers to
 * IsSupportUpdateNotification, and IsBixbySupport to IsSDKEmulator. Many methods catch exceptions
 * and return a fixed fallback, which is usually false, though IsNetflixVisible falls back to true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Logger;
using Tizen.TV.Service.Sso;
using Tizen.TV.System.Config;
using Tizen.TV.System.Information;
using FMS = Tizen.TV.System.Config;
using APP = Tizen.Applications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds only static members, so callers use it without an instance; the public IsCommonDetail
    /// field is process-wide state that any caller can change.
    /// </summary>
    public class CommonStatusFunction
    {
        /// <summary>
        /// Whether it's Common detail
        /// </summary>
        public static bool IsCommonDetail = false;

        /// <summary>
        /// Check whether B2B is supported
        /// </summary>
        /// <returns></returns>
        public static bool IsB2BSupport()
        {
            // Any exception from the config read is logged and becomes false, so callers such as
            // CheckNetflixVisible and SkipCheckSSO treat an unreadable key as a non-B2B product.
            try
            {
                AppsLogger.Log("");

                bool supportB2B = false;
                supportB2B = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");

                AppsLogger.Log("IsB2BSupport: " + supportB2B);

                return supportB2B;
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }

            // Reached only from the catch block, so a throwing read answers false.
            return false;
        }

        /// <summary>
        /// Check whether AppsTab is supported
        /// </summary>
        /// <returns></returns>
        public static bool IsAppsTabSupport()
        {
            try
            {
                AppsLogger.Log("");

                // An LFD product (product_type 4, see IsLFDModel) is the only case that hides the
                // tab.
                if (IsLFDModel())
                {
                    AppsLogger.Log("This is LFD model,  not support Apps Tab.");
                    return false;
                }

            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }
            AppsLogger.Log("AppsTab Support");
            // Reached both when the product is not LFD and after an exception, so a failure
            // defaults to showing the tab.
            return true;
        }

        /// <summary>
        /// Get Netflix ID from WAS api
        /// </summary>
        public static void GetNetflixID()
        {
            AppsLogger.Log("");

            string strAppID = "";
            // The ID is looked up by run title. A null or empty result leaves
            // CommonDefines.NetFlix_ID with whatever value it held before, so the shared field is
            // only overwritten with a non-empty ID.
            strAppID = WasWrapper.GetAppIdByRuntitle("Netflix");
            if(strAppID == null || string.IsNullOrEmpty(strAppID))
            {
                AppsLogger.Log("Fail to get Netflix id from WAS api.");
            }
            else
            {
                CommonDefines.NetFlix_ID = strAppID;
            }
            AppsLogger.Log("CommonDefines.NetFlix_ID = " + CommonDefines.NetFlix_ID);
            return;
        }

        /// <summary>
        /// Check Netflix Visible
        /// </summary>
        /// <returns></returns>
        public static bool CheckNetflixVisible()
        {
            AppsLogger.Log("Check Netflix Visible");
            // Only B2B products consult the visibility setting, and every other product reports
            // visible without reading it. Example: B2B true with the setting false gives false;
            // B2B false gives true whatever the setting holds.
            if (IsB2BSupport())
            {
                AppsLogger.Log("IsB2BSupport");

                bool bAvailable= IsNetflixVisible();
                AppsLogger.Log("SYSTEM_INFO_KEY_HOTEL_PVOD_APPS_VISIBILITY = " + bAvailable);

                return bAvailable;
            }

            return true;
        }

        /// <summary>
        /// Get whether Netflix is visible
        /// </summary>
        /// <returns></returns>
        public static bool IsNetflixVisible()
        {
            try
            {
                AppsLogger.Log("");
                // The key is confirmed as a defined member of SystemInfoKeye before the read. If
                // it is not, or the read throws, the method answers true, so the app stays visible
                // by default.
                bool bExist = Enum.IsDefined(typeof(FMS.SystemInfoKeye), FMS.SystemInfoKeye.PvodAppsVisibility);
                AppsLogger.Log("bExist = " + bExist);

                if(bExist)
                {
                    AppsLogger.Log("");
                    bool bAvailable = FMS.system_info.GetBoolean(FMS.SystemInfoKeye.PvodAppsVisibility);

                    AppsLogger.Log("IsNetflixVisible : " + bAvailable);
                    return bAvailable;
                }

                return true;
            }
            catch (Exception e)
            {
                AppsLogger.Log("IsNetflixVisible Exception = " + e.Message);
                return true;
            }
        }

        /// <summary>
        /// Check whether The Wall is supported
        /// </summary>
        /// <returns></returns>
        public static bool IsTheWallSupport()
        {
            AppsLogger.Log("");

            // No try block here, so an exception from the config read reaches the caller instead
            // of becoming false as in IsB2BSupport.
            bool bTheWall = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
            AppsLogger.Log("IsTheWallSupport: " + bTheWall);

            return bTheWall;
        }

        /// <summary>
        /// Get product name
        /// </summary>
        /// <returns></returns>
        public static string GetProductName()
        {
            AppsLogger.Log("");
            // Starts from the generic SID_TV text, so every path that sets nothing else returns
            // it, including an exception partway through.
            string strProductName = StoreResources.GetText("SID_TV");

            try
            {
                string strDeviceSID = FMS.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                AppsLogger.Log("strDeviceSID = " + strDeviceSID);

                // The device SID key counts as not ready when it is null, empty, or the literal
                // NOT_READY; only then is the name derived from individual feature flags.
                if (strDeviceSID == null || (strDeviceSID == "NOT_READY") || (strDeviceSID == ""))
                {
                    AppsLogger.Log("The FMS key is not ready,  use old logic.");

                    int iWallVersion = FMS.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
                    AppsLogger.Log("the_wall_version :" + iWallVersion);

                    // Wall versions 1 and 2 pick dedicated texts; any other value, including 0,
                    // moves on to the projector flag and then the smart-monitor flag. Example:
                    // version 0, projector false, smart monitor true yields the
                    // COM_SID_SMNT_CAAUG_MNT text; all flags false keeps SID_TV.
                    if (iWallVersion == 1)
                    {
                        strProductName = StoreResources.GetText("COM_SID_THE_WALL");
                    }
                    else if (iWallVersion == 2)
                    {
                        strProductName = StoreResources.GetText("TV_SID_MLED_CAOCT_NON_MICRO_LED");
                    }
                    else
                    {
                        bool bProjector = false;

                        bProjector = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                        AppsLogger.Log("IsProjectorSupport: " + bProjector);

                        if (bProjector == true)
                        {
                            strProductName = StoreResources.GetText("PJT_SID_TV");
                        }
                        else
                        {
                            // The bProjector variable is reused here to hold the smart-monitor
                            // flag.
                            bProjector = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                            AppsLogger.Log("IsSmartMonitorSupport: " + bProjector);

                            if (bProjector == true)
                            {
                                strProductName = StoreResources.GetText("COM_SID_SMNT_CAAUG_MNT");
                            }
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("Get Device Name vis FMS key.");

                    // The SID read from config is itself used as the resource key; an empty lookup
                    // result keeps the default text rather than returning an empty name.
                    string strDeviceName = StoreResources.GetText(strDeviceSID);
                    AppsLogger.Log("strDeviceName = " + strDeviceName);

                    if (!string.IsNullOrEmpty(strDeviceName))
                    {
                        strProductName = strDeviceName;
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }

            AppsLogger.Log("GetProductName = " + strProductName);
            return strProductName;
        }

        public static bool IsOperatingServer()
        {
            // Server type 0 is the only value that yields true. The read is not wrapped in a try
            // block, so failures propagate to the caller.
            int iServerType = (int)FMS.system_info.GetInt(FMS.SystemInfoKeye.Server_Type);
            AppsLogger.Log("GetServerType: " + iServerType);

            if (iServerType != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Emulator does not support Bixby
        /// </summary>
        /// <returns></returns>
        public static bool IsBixbySupport()
        {
            // IsSDKEmulator runs twice here, once for the log and once for the decision, so the
            // setting is read twice per call.
            AppsLogger.Log("IsSDKEmulator() :" + IsSDKEmulator());

            if(IsSDKEmulator())
            {
                AppsLogger.Log("Bixby Not Support.");
                return false;
            }

            AppsLogger.Log("Bixby Support.");
            return true;
        }

        /// <summary>
        /// Get whether it is Emulator
        /// </summary>
        /// <returns></returns>
        public static bool IsSDKEmulator ()
        {
            int iIsEmulator = 0;
            // Only the value 1 counts as emulator; 0 or any other value returns false.
            SystemSettings.GetValueInt(SystemSettingsKey.SetCurrentEmulatorOn, out iIsEmulator);
            AppsLogger.Log("Is SDKEmulator = " + iIsEmulator);

            if (iIsEmulator == 1)
            {
                AppsLogger.Log("Is SDKEmulator.");
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Check the product whether support skip SSO
        /// </summary>
        /// <returns></returns>
        public static bool SkipCheckSSO()
        {
            bool bSkip = false;
           
            // Any one of the four conditions is enough. They short-circuit left to right, so the
            // B2B and LFD config keys are read only when the device is not in hotel mode and its
            // country code is not CN.
            if (DeviceInfo.Instance.IsHotelMode || DeviceInfo.Instance.Countrycode == "CN" || IsB2BSupport() || IsLFDModel())
            {
                bSkip = true;
            }

            AppsLogger.Log("bSkip :" + bSkip);
            return bSkip;
        }

        /// <summary>
        /// Check if it is already develop model
        /// </summary>
        /// <returns></returns>
        public static bool IsDevelopMode()
        {
            AppsLogger.Log("IsDevelopMode in");
            int isDevelopM = 0;
            // Any non-zero value counts as develop mode, unlike IsSDKEmulator and
            // IsKpiServiceReady, which require exactly 1.
            SystemSettings.GetValueInt(SystemSettingsKey.RuntimeInfoSmartevaluationMode, out isDevelopM);
            AppsLogger.Log("isDevelopM = " + isDevelopM);

            if (isDevelopM != 0)
            {
                AppsLogger.Log("It's Develop mode.");
                return true;
            }

            return false;
        }



        /// <summary>
        /// Animation is supported unless the platform smart type is "Entry"
        /// </summary>
        /// <returns></returns>
        public static bool IsSystemAniSupported()
        {
            // An unset variable gives null, which is not equal to Entry, so animation counts as
            // supported when the variable is absent. The comparison is ordinal and case-sensitive,
            // so a lowercase entry also yields true.
            string type = Environment.GetEnvironmentVariable("PlatformSmartType");
            AppsLogger.Log("type = " + type);

            if(type != "Entry")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Is HotelMode
        /// </summary>
        /// <returns></returns>
        public static bool IsHotelAdminModel()
        {
            // The value comes from the vconf key named by CommonDefines.MEMORY_HOTEL_FACTORYMODE
            // and is returned unchanged.
            bool isHotelAdminMode = VconfWrapper.GetBool(CommonDefines.MEMORY_HOTEL_FACTORYMODE);
            AppsLogger.Log("Hotel TV case, isHotelAdminMode = " + isHotelAdminMode);

            return isHotelAdminMode;
        }

        /// <summary>
        /// Get whether the KPI service is ready
        /// </summary>
        /// <returns></returns>
        public static bool IsKpiServiceReady()
        {
            int isReady = VconfWrapper.GetInt(CommonDefines.MEMORY_DATA_SERVICE_READY);
            AppsLogger.Log("KPI data service isReady = " + isReady);

            // Exactly 1 means ready; 0 or any other number read from the key yields false.
            if (isReady == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get whether the App is installing
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public static bool IsAppInstalling(string appID)
        {
            AppsLogger.Log("Case IsAppInstalling: appID = " + appID);
            List<InstallingApp> lsInstallingApps = null;
            // If creating the AppManager or listing the installing apps throws, the list stays
            // null and the method answers false, so a failed query looks the same as the app not
            // installing.
            try
            {
                var appManager = new AppManager();
                lsInstallingApps = appManager.GetInstallingApps();
                AppsLogger.Log($"{lsInstallingApps?.Count} items");
            }
            catch (Exception ex)
            {
                AppsLogger.Log($"exception : {ex.Message}");
            }

            if (lsInstallingApps!= null && lsInstallingApps.Count > 0)
            {
                foreach (var installingApp in lsInstallingApps)
                {
                    // Matching uses string equality on the ID, which is ordinal and
                    // case-sensitive; the first match returns at once.
                    if (installingApp.Id == appID)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get app version from app ID
        /// If input appvariable is PKGID,  this API may not work correctly.
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public static string GetPluginVersion(string appID)
        {
            AppsLogger.Log("plugin app : " + appID);

            string appVersion = "";
            // The using block disposes ApplicationInfo after the package lookup. The try block
            // covers only that lookup, so an exception raised while constructing ApplicationInfo
            // is not caught here.
            using (APP.ApplicationInfo appInfo = new APP.ApplicationInfo(appID))
            {
                if (appInfo != null)
                {
                    try
                    {
                        // The null-conditional access gives null when GetPackage returns no
                        // package, so callers can receive null as well as an empty string or a
                        // version.
                        appVersion = APP.PackageManager.GetPackage(appInfo.PackageId)?.Version;
                    }
                    catch (Exception ex)
                    {
                        AppsLogger.Log("ex.message = " + ex.Message);
                        // A failed package lookup returns this fixed placeholder, which differs
                        // from the empty string returned when no lookup result is set.
                        appVersion = "0000-00000";
                    }
                }
                else
                {
                    AppsLogger.Log("appInfo is null");
                }
            }

            AppsLogger.Log("End, appVersion = " + appVersion);

            return appVersion;
        }
        /// <summary>
        /// Check AutoUpgrade is supported
        /// </summary>
        /// <returns></returns>
        public static bool IsAutoUpgradeSupport()
        {
            AppsLogger.Log("");

            //return = 0(false) : not support Auto-Update
            //       = 1(true)  : support Auto-Update
            //       = -1(abnormal) : maybe Config key not existed
            int nAutoUpdate = FMS.system_info.GetCustomInt("com.quavilor/featureconf/product.apps_auto_upgrade");
            AppsLogger.Log("ret =" +  nAutoUpdate);

            // Only 0 and -1 return false here. Every other value goes on to the update-notification
            // check.
            if (nAutoUpdate == -1 || nAutoUpdate == 0)
                return false;

            //For FR country,  it's Update notification case. So don't show UpdateAll and AutoUpdate buttons,  default is false.
            if (IsSupportUpdateNotification())
            {
                // Example: a key value of 1 on a device with country code FR passes the first
                // check but returns false here, because IsSupportUpdateNotification is true.
                AppsLogger.Log("Support UpdateNotification,  don't show UpdateAll and AutoUpdate button.");
                return false;
            }

            // Reached only when the key holds a value other than 0 or -1 and update notification
            // is off, for example 1 with a country other than FR and IsUpdateNotification not
            // equal to 1.
            return true;
        }

        /// <summary>
        /// Check whether Updtenotification is support
        /// For update Notification case, don't show UpdateAll and AutoUpdate button,  it will enter list view directly.
        /// </summary>
        /// <returns></returns>
        public static bool IsSupportUpdateNotification()
        {
            AppsLogger.Log("");

            // Country code FR turns this on regardless of the flag. Elsewhere
            // DeviceInfo.IsUpdateNotification must be exactly the string 1, and null or empty
            // counts as off.
            if (DeviceInfo.Instance.Countrycode == "FR" ||
                (!string.IsNullOrEmpty(DeviceInfo.Instance.IsUpdateNotification) && DeviceInfo.Instance.IsUpdateNotification == "1"))
            {
                AppsLogger.Log("This country supports UpdateNotification.");
                return true;
            }

            return false;
        }

        /// <summary>
        /// check whether it's retail mode
        /// </summary>
        /// <returns></returns>
        public static bool IsRetailMode()
        {
            AppsLogger.Log("");

            // A demo-mode value of 0 returns at once, before the network status and terms values
            // are read.
            SystemSettings.GetValueInt(SystemSettingsKey.RuntimeInfoDemomode, out int iRetailValue);
            AppsLogger.Log("bRetailMode = " + iRetailValue);

            if (iRetailValue == 0)
            {
                AppsLogger.Log("This is not Retail mode,  enter Apps normally.");
                return false;
            }

            bool isConnected = NetWorkWrapper.GetNetworkStatus();
            AppsLogger.Log("NetworkStatus = " + isConnected);

            int termsAgree = VconfWrapper.GetInt(CommonDefines.DB_SMARTHUB_TEARMS_AGREE);
            AppsLogger.Log("termsAgree = " + termsAgree);

            // Only demo value 1 can yield true, and only when the terms are not agreed (0) or are
            // agreed (1) while offline. Example: demo 1, terms 1, connected gives false; demo 1,
            // terms 1, disconnected gives true; demo 2 gives false whatever the other values. A
            // terms value other than 0 or 1 also gives false.
            if ((iRetailValue == 1) && (termsAgree == 0 || (termsAgree == 1 && !isConnected)))
            {
                AppsLogger.Log("It's retail mode, only show downloaded list.");
                return true;
            }

            AppsLogger.Log("Enter Apps normally.");

            return false;
        }

        /// <summary>
        /// check whether it's LFD model
        /// </summary>
        /// <returns></returns>
        public static bool IsLFDModel()
        {
            try
            {
                //return None = 0,
                //       TV = 1,
                //       Monitor = 2,
                //       Sinage = 3,
                //       FLIP = 4
                int productType = FMS.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsLogger.I("ProductType = " + productType);

                // Product type 4 alone decides the answer. The pensee flag read next only changes
                // the log message, and both branches return true. Every other type, or an
                // exception, returns false.
                if (productType == 4)
                {
                    bool bFlip =  FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                    AppsLogger.Log("IsFlip = " + bFlip);

                    if (bFlip)
                    {
                        AppsLogger.Log("This is Flip product.");
                    }
                    else
                    {
                        AppsLogger.Log("This is Signage product.");
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// check whether it's flip product
        /// </summary>
        /// <returns></returns>
        public static bool IsFlipProduct()
        {
            AppsLogger.Log("Check whether it is FlipProduct");

            // Unlike IsLFDModel, this checks only the pensee flag and ignores product type. It has
            // no try block, so a read failure reaches the caller.
            bool bPenseeSupport = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            AppsLogger.Log("pensee_support = " + bPenseeSupport);

            if (bPenseeSupport)
            {
                AppsLogger.Log("This is Flip product");
                return true;
            }
            
            {
                AppsLogger.Log("This is not Flip product");
                return false;
            }
        }

        /// <summary>
        /// check whether it supports touch
        /// </summary>
        /// <returns></returns>
        public static bool IsTouchSupport()
        {
            try
            {
                AppsLogger.Log("Check whether it is support touch.");

                bool bPenseeSupport = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                AppsLogger.Log("pensee_support = " + bPenseeSupport);

                // The pensee flag is checked first; the product type is read only when that flag
                // is false.
                if (bPenseeSupport)
                {
                    AppsLogger.Log("This is Flip product, support touch.");
                    return true;
                }

                int productType = FMS.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                AppsLogger.Log("ProductType = " + productType);

                // Product type 4 needs both the LFD touch feature and the touch_enable vconf
                // setting. The feature on but the setting off falls through to false, and every
                // other product type also returns false.
                if (productType == 4 && !bPenseeSupport)
                {
                    bool isLfdTouchSupport = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");
                    AppsLogger.Log("lfd_touch_support = " + isLfdTouchSupport);

                    if (!isLfdTouchSupport)
                    {
                        AppsLogger.Log("This is LFD model and not support touch functional!");
                        return false;
                    }
                    else
                    {
                        bool touchEnable = VconfWrapper.GetBool("db/menu/system/touch_control/touch_enable");
                        AppsLogger.Log("touchEnable = " + touchEnable);

                        if (touchEnable)
                        {
                            AppsLogger.Log("This is LFD model and support touch.");
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// check whether it supports Tuner
        /// </summary>
        /// <returns></returns>
        public static bool IsTunerSupport()
        {
            try
            {
                AppsLogger.Log("Check whether it is support Tuner.");

                bool bRFTunerSupport = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/broadcast.removable_rf_tuner_support");
                AppsLogger.Log("tuner_support = " + bRFTunerSupport);

                // Only the removable RF tuner flag is checked; false or an exception both return
                // false.
                if (bRFTunerSupport)
                {
                    AppsLogger.Log("it is support Tuner");
                    return true;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// check whether it supports wheel
        /// </summary>
        /// <returns></returns>
        public static bool IsWheelSupport()
        {
            AppsLogger.Log("");
            bool bIsSupport = false;
            try
            {
                // bIsSupport stays false if the read throws, so an unreadable key means no wheel
                // support.
                bIsSupport = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
                AppsLogger.Log("IsWheelSupport: " + bIsSupport);
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString());
            }

            return bIsSupport;
        }

        /// <summary>
        /// check whether it supports pointing device
        /// </summary>
        /// <returns></returns>
        public static bool IsMousePointingSupport()
        {
            // Three flags are checked in order (smart monitor, default mouse, then IR touch
            // detection) and the first true one returns at once; later keys are not read after a
            // match.
            try
            {
                //In case of Smart Monitor, need support mouse pointing.
                bool bIsFeatureEnabled = false;

                
                bIsFeatureEnabled = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                AppsLogger.Log("smart_monitor_feature_support: " + bIsFeatureEnabled);

                if (bIsFeatureEnabled == true)
                {
                    AppsLogger.Log("This is Smart Monitor product,  need support Mouse Pointing.");
                    return bIsFeatureEnabled;
                }


                bIsFeatureEnabled = false;
                bIsFeatureEnabled = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/product.default_mouse_support");
                AppsLogger.Log("default_mouse_support: " + bIsFeatureEnabled);

                if (bIsFeatureEnabled == true)
                {
                    AppsLogger.Log("This is Mouse support product,  need support Mouse Pointing.");
                    return bIsFeatureEnabled;
                }
                

                //In case of Projector touch model, need support touch pointing.
                bIsFeatureEnabled = false;
                bIsFeatureEnabled = FMS.system_info.GetCustomBoolean("com.quavilor/featureconf/touch_detection.ir_touch_detection_support");
                AppsLogger.Log("ir_touch_detection_support: " + bIsFeatureEnabled);

                if (bIsFeatureEnabled == true)
                {
                    AppsLogger.Log("This is Projector Touch model,  need support touch.");
                    return bIsFeatureEnabled;
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString());
            }

            // Reached when all three flags are false or any read throws; an exception on an early
            // key skips the remaining ones.
            return false;
        }
        /// <summary>
        /// check whether it is a wide screen
        /// </summary>
        /// <returns></returns>
        public static bool IsWideScreen()
        {
            AppsLogger.Log("");
            int appFWwideScreenResolution = FMS.system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
            AppsLogger.Log("GetPanelResolution AppFWPillarboxResolution : " + appFWwideScreenResolution);
            // Only pillarbox values 1 and 2 count as wide; 0, -1 or any other value returns false.
            if (appFWwideScreenResolution == 1 || appFWwideScreenResolution == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get current Week
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentWeek()
        {
            AppsLogger.Log("");

            GregorianCalendar gc = new GregorianCalendar();
            // FirstFullWeek with Monday as the first day means week 1 begins on the year's first
            // Monday. Days before it count as the last week of the previous year, so early January
            // can return 52 or 53. The date is local time from DateTime.Now.
            int weekNumber = gc.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);
            AppsLogger.Log("currentWeek = " + weekNumber);

            // Returned as an unpadded string, so week 5 becomes 5, not 05.
            return weekNumber.ToString();
        }

        public static bool IsPerfOrDebugFirmware()
        {
            // The PERF value and any firmware type whose underlying number is 0 return true; all
            // other types return false.
            CommonDefines.FIRMWARE_TYPE firmwareType = DeviceInfo.GetInstance().FirmwareType;
            if (firmwareType == CommonDefines.FIRMWARE_TYPE.PERF || (int)firmwareType == 0)
            {
                return true;
            }
            return false;
        }

        public static bool IsReleaseFirmware()
        {
            // Only the RELEASE value returns true.
            if (DeviceInfo.GetInstance().FirmwareType == CommonDefines.FIRMWARE_TYPE.RELEASE)
            {
                return true;
            }
            return false;
        }
    }
}
