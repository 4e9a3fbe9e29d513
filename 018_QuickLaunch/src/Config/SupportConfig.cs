/*
 * Reads product feature flags and the remote-control type from the platform's custom system info,
 * and caches each value in a nullable static field so a successful lookup runs only once per
 * process. Each property works the same way: a null cache triggers a GetCustom* call, a success
 * stores the result, and an exception logs the error and returns a fixed fallback without storing
 * it, so the next read tries again. PreInitialize forces most properties to load and logs them.
 * IsSeperatedColorKeyCase and IsConnectedDeviceButtonSupport combine cached flags with the remote
 * type and the region check from EnvironmentConfig.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System.Config;
using static Log;

namespace QuickLaunch.Config
{
    /// @brief Check support information using VDFMS
    internal class SupportConfig
    {
        /// <summary>
        /// Key of the integer that SmartControlType casts to the remote-control enum.
        /// </summary>
        static readonly string VDFMS_SC_TYPE = "com.quavilor/featureconf/sc_type";
        /// <summary>
        /// Null means the type has not been read yet or the last read threw; the other nullable
        /// flags below follow the same rule.
        /// </summary>
        static SystemInfoSmartControlTypeE? scType = null;

        /// @brief Feature flag to indicate TV model is Premium or not
        /// @description The value stored in FMS_PRODUCT_SMART_TYPE indicates the type of TV product.
        /// @description If the value is "premium", it is a premium TV.
        static readonly string FMS_PRODUCT_SMART_TYPE = "com.quavilor/featureconf/uifw.theme_type";
        /// <summary>
        /// Set only by IsPremiumTV after a successful string read.
        /// </summary>
        static bool? isPremiumTV = null;

        /// @brief Feature flag to indicate DigicalButler is supported or not
        static readonly string VDFMS_DIGITAL_BUTLER_SUPPORT = "com.quavilor/featureconf/digitalbutler.support";
        static bool? isDigitalButlerSupport = null;
        /// @brief Feature flag to indicate Freestyle(Lighthome) is supported or not
        static readonly string VDFMS_FREESTYLE_SUPPORT = "com.quavilor/featureconf/luxo.lighthome_support";
        static bool? isFreestyle = null;
        /// @brief Feature flag to indicate Smart Monitor is supported or not
        static readonly string VDFMS_SMART_MONITOR_SUPPORT = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        static bool? isSmartMonitorSupport = null;
        /// @brief Feature flag to indicate Remote Guide is supported or not
        static readonly string VDFMS_REMOTE_GUIDE_SUPPORT = "com.quavilor/featureconf/broadcasting.remote_guide.support";
        static bool? isRemoteGuideSupport = null;

        /// @brief Feature flag to indicate AI Hint is supported or not
        ///        This flag is only used in QuickLaunch
        static readonly string VDFMS_QUICKLAUNCH_AIHINT_SUPPORT = "com.quavilor/featureconf/quicklaunch.aihint_support";
        /// <summary>
        /// Unlike most flags here, a failed read of this key makes the property report true.
        /// </summary>
        static bool? isAIHintSupport = null;
        
        // Connected device and SmartThings
        static readonly string VDFMS_QUICKLAUNCH_CONNECTED_DEVICE_SUPPORT = "com.quavilor/featureconf/quicklaunch.connecteddevice_support";
        /// <summary>
        /// Both QuickLaunch flags below also fall back to true when the read fails.
        /// </summary>
        static bool? isConnectedDeviceSupport = null;
        static readonly string VDFMS_QUICKLAUNCH_SMARTTHINGS_SUPPORT = "com.quavilor/featureconf/quicklaunch.smartthings_support";
        static bool? isSmartThingsSupport = null;

        /// @brief SmartControl types have Color Key devided top and bottom parts.
        static readonly List<SystemInfoSmartControlTypeE> SeparatedColorKeySCTypes = new() {
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_KATANA_MINI,
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_ARTIC
        };

        /// @brief SmartControl types have Color Key as a combined single row.
        static readonly List<SystemInfoSmartControlTypeE> CombinedColorKeySCTypes = new() {
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_CHOP,
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_HUMAARI,
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_KEDAMA,
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_LOUIS,
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_PINECONE,
            SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_MAVERICK,
        };
        /// <summary>
        /// Reads nine of the eleven properties and methods once and logs them, filling their caches
        /// up front; IsFreestyle and IsSmartThingsSupport stay lazy until first use.
        /// </summary>
        public static void PreInitialize()
        {
            E($"IsSmartMonitorSupport : {IsSmartMonitorSupport}");
            E($"SmartControlType : {SmartControlType}");
            E($"IsPremiumTV : {IsPremiumTV}");
            E($"IsDigitalButlerSupport : {IsDigitalButlerSupport}");
            E($"IsRemoteGuideSupport : {IsRemoteGuideSupport}");
            E($"IsAIHintSupport : {IsAIHintSupport}");
            E($"IsConnectedDeviceSupport : {IsConnectedDeviceSupport}");
            E($"IsConnectedDeviceButtonSupport : {IsConnectedDeviceButtonSupport}");
            // By this point IsSmartMonitorSupport and SmartControlType are already cached, so only
            // the EnvironmentConfig region check does new work.
            E($"IsSeperatedColorKeyCase : {IsSeperatedColorKeyCase()}");
        }

        /// <summary>
        /// Returns true only when the model is not a smart monitor, the remote type is in
        /// CombinedColorKeySCTypes, and EnvironmentConfig reports a European model;
        /// HasSeparatedColorKey is not consulted.
        /// </summary>
        public static bool IsSeperatedColorKeyCase()
        {
            // The smart-monitor check comes first and overrides the other two; for example, a
            // European model with a combined-key remote still returns false here.
            if (IsSmartMonitorSupport) {
                E($"Color Key is not supported in smart monitor model.");
                return false;
            }
            else if (HasCombinedColorKey() && EnvironmentConfig.IsEuropeanModel())
                return true;
            // Reached for any remote type outside the combined list, or for a non-European model.
            return false;
        }

        /// @brief Smart Control Model Type. Katana, Ible, others.
        ///        others mostly means Breit, I&I.
        internal static SystemInfoSmartControlTypeE SmartControlType
        {
            get
            {
                if (scType == null)
                {
                    try
                    {
                        // The int is cast without a range check, so a value that matches no enum
                        // member is cached as-is and then appears in neither color-key list.
                        scType = (SystemInfoSmartControlTypeE)system_info.GetCustomInt(VDFMS_SC_TYPE);
                    }
                    catch (Exception e)
                    {
                        // The fallback is BREIT, which is in neither color-key list, so both
                        // color-key checks return false until a later read succeeds.
                        E($"Fail to get '{VDFMS_SC_TYPE}'. error {e.Message}");
                        // Fail safe
                        return SystemInfoSmartControlTypeE.CONFIG_SYSTEM_INFO_SMART_CONTROL_TYPE_BREIT;
                    }
                }
                // Logs on every access, including cached ones, so each color-key check also writes
                // a log line.
                E($"{VDFMS_SC_TYPE} is {scType}");
                return (SystemInfoSmartControlTypeE)scType;
            }
        }

        /// Feature flag to indicate Color key (Red, Green, Yellow, Blue) is seperated into upper and lower parts or not
        public static bool HasSeparatedColorKey()
        {
            // Re-reads SmartControlType on each call; for example, KATANA_MINI gives true and
            // BREIT gives false.
            return SeparatedColorKeySCTypes.Contains(SmartControlType);
        }
        /// Feature flag to indicate Color key (Red, Green, Yellow, Blue) is combined single row or not
        public static bool HasCombinedColorKey()
        {
            // CHOP, for example, gives true here and false from HasSeparatedColorKey, because no
            // type appears in both lists.
            return CombinedColorKeySCTypes.Contains(SmartControlType);
        }

        internal static bool IsPremiumTV
        {
            get
            {
                if (isPremiumTV is null)
                {
                    try
                    {
                        // Any exception from the lookup is handled by the catch below, and the
                        // cache stays null.
                        string smartType = system_info.GetCustomString(FMS_PRODUCT_SMART_TYPE);
                        // Ordinal, case-sensitive equality: only the exact text "premium" gives
                        // true, so "Premium" or a null result gives false.
                        isPremiumTV = smartType == "premium";
                        E($"{FMS_PRODUCT_SMART_TYPE} is {smartType} ");
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{FMS_PRODUCT_SMART_TYPE}'. error {e.Message}");
                        // The false fallback is not stored, so the lookup is retried on the next
                        // access.
                        return false;
                    }
                }
                // Logs only the boolean, without the key name that the other properties include.
                E($"{isPremiumTV}");
                return (bool)isPremiumTV;
            }
        }

        internal static bool IsDigitalButlerSupport
        {
            get
            {

                if (isDigitalButlerSupport is null)
                {
                    try
                    {
                        // Stores whatever GetCustomBoolean returns; the null check above means
                        // this runs again only while earlier reads have failed.
                        isDigitalButlerSupport = system_info.GetCustomBoolean(VDFMS_DIGITAL_BUTLER_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{VDFMS_DIGITAL_BUTLER_SUPPORT}'. error {e.Message}");
                        // Returns false without caching it, matching the other flags whose
                        // fallback is false.
                        return false;
                    }
                }
                E($"{VDFMS_DIGITAL_BUTLER_SUPPORT} is {isDigitalButlerSupport}");
                return (bool)isDigitalButlerSupport;
            }
        }
        internal static bool IsFreestyle
        {
            get
            {

                if (isFreestyle is null)
                {
                    try
                    {
                        // PreInitialize does not read this property, so the first lookup happens
                        // at first use elsewhere.
                        isFreestyle = system_info.GetCustomBoolean(VDFMS_FREESTYLE_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{VDFMS_FREESTYLE_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }
                E($"{VDFMS_FREESTYLE_SUPPORT} is {isFreestyle}");
                return (bool)isFreestyle;
            }
        }

        internal static bool IsSmartMonitorSupport
        {
            get
            {
                if (isSmartMonitorSupport is null)
                {
                    try
                    {
                        // Read first by PreInitialize, and also consulted by
                        // IsSeperatedColorKeyCase and IsConnectedDeviceButtonSupport.
                        isSmartMonitorSupport = system_info.GetCustomBoolean(VDFMS_SMART_MONITOR_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{VDFMS_SMART_MONITOR_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }
                E($"{VDFMS_SMART_MONITOR_SUPPORT} is {isSmartMonitorSupport}");
                return (bool)isSmartMonitorSupport;
            }
        }

        internal static bool IsRemoteGuideSupport
        {
            get
            {
                if (isRemoteGuideSupport is null)
                {
                    try
                    {
                        // Same lazy pattern with a false fallback; a successful false is cached,
                        // and only a failure leaves the field null.
                        isRemoteGuideSupport = system_info.GetCustomBoolean(VDFMS_REMOTE_GUIDE_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{VDFMS_REMOTE_GUIDE_SUPPORT}'. error {e.Message}");
                        return false;
                    }
                }
                E($"{VDFMS_REMOTE_GUIDE_SUPPORT} is {isRemoteGuideSupport}");
                return (bool)isRemoteGuideSupport;
            }
        }

        internal static bool IsAIHintSupport
        {
            get
            {
                if (isAIHintSupport is null)
                {
                    try
                    {
                        isAIHintSupport = system_info.GetCustomBoolean(VDFMS_QUICKLAUNCH_AIHINT_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{VDFMS_QUICKLAUNCH_AIHINT_SUPPORT}'. error {e.Message}");
                        // The true fallback is returned but not cached, so a later successful read
                        // can still change the result to false.
                        return true;
                    }
                }
                E($"{VDFMS_QUICKLAUNCH_AIHINT_SUPPORT} is {isAIHintSupport}");
                return (bool)isAIHintSupport;
            }
        }

        internal static bool IsConnectedDeviceSupport
        {
            get
            {
                if (isConnectedDeviceSupport is null)
                {
                    try
                    {
                        isConnectedDeviceSupport = system_info.GetCustomBoolean(VDFMS_QUICKLAUNCH_CONNECTED_DEVICE_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{VDFMS_QUICKLAUNCH_CONNECTED_DEVICE_SUPPORT}'. error {e.Message}");
                        // Returns true without caching it, as with IsAIHintSupport.
                        return true;
                    }
                }
                E($"{VDFMS_QUICKLAUNCH_CONNECTED_DEVICE_SUPPORT} is {isConnectedDeviceSupport}");
                return (bool)isConnectedDeviceSupport;
            }
        }

        internal static bool IsSmartThingsSupport
        {
            get
            {
                if (isSmartThingsSupport is null)
                {
                    try
                    {
                        // PreInitialize does not touch this flag, so its first read and any
                        // failure log appear only when a caller uses it.
                        isSmartThingsSupport = system_info.GetCustomBoolean(VDFMS_QUICKLAUNCH_SMARTTHINGS_SUPPORT);
                    }
                    catch (Exception e)
                    {
                        E($"Fail to get '{VDFMS_QUICKLAUNCH_SMARTTHINGS_SUPPORT}'. error {e.Message}");
                        // Like the other QuickLaunch flags, a failed read yields true and leaves
                        // the cache null.
                        return true;
                    }
                }
                E($"{VDFMS_QUICKLAUNCH_SMARTTHINGS_SUPPORT} is {isSmartThingsSupport}");
                return (bool)isSmartThingsSupport;
            }
        }

        internal static bool IsConnectedDeviceButtonSupport
        {
            get
            {
                // Short-circuits: when IsSmartMonitorSupport is true, IsConnectedDeviceSupport is
                // not read. For example, smart monitor true and connected-device false gives true;
                // both false gives false. A failed connected-device read gives true through its
                // fallback.
                return IsSmartMonitorSupport || IsConnectedDeviceSupport;
            }
        }
    }
}
