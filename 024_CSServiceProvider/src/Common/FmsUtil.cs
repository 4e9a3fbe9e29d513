/*
 * Reads product feature settings from the system's custom configuration keys and returns them as
 * flags, integers, strings and one product-type classification. Each method queries the
 * configuration again on every call, with nothing cached, and most of them log the value they
 * read. GetProductType combines several of the checks in a fixed priority order. A device that
 * matches more than one check is therefore given the first type that matches.
 */
using System;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace CSServiceProvider.Common
{
    public static class FmsUtil
    {
        /// <summary>
        /// Returns the raw integer stored for the key; callers decide what each value means.
        /// </summary>
        public static int GetEwbsFMSValue()
        {
            SPLog.Err("");
            return Config.system_info.GetCustomInt("com.quavilor/featureconf/ewbs_support");
        }

        /// <summary>
        /// Returns the configured on-screen display height as a raw integer, read again on every
        /// call.
        /// </summary>
        public static int GetResolutionHeight()
        {
            return Config.system_info.GetCustomInt("com.quavilor/featureconf/product.osd_resolution_height");
        }

        public static string GetDeviceSID()
        {
            return Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
        }

        public static bool CheckIfSupportTuner()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.connectivity.rf_tuner_support");
            SPLog.Err($"rf_tuner_support:{bSupport}");
            return bSupport;
        }

        public static bool CheckIfSupportMBR()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/mbr_support");
            SPLog.Err($"bSupport:{bSupport}");
            return bSupport;
        }

        public static bool CheckIfProjector()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
            SPLog.Err($"rf_tuner_support:{bSupport}");
            return bSupport;
        }

        public static bool CheckIfSmartMonitor()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            SPLog.Err($"rf_tuner_support:{bSupport}");
            return bSupport;
        }

        public static bool CheckIfFlip()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
            SPLog.Err($"rf_tuner_support:{bSupport}");
            return bSupport;
        }

        public static bool CheckIfKiosk()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.kiosk_feature_support");
            SPLog.Err($"rf_tuner_support:{bSupport}");
            return bSupport;
        }

        /// <summary>
        /// Signage needs both conditions at once: product type 4 and the flip setting off. Example:
        /// product type 4 with the flip setting true returns false, and any type other than 4
        /// returns false whatever the flip setting is.
        /// </summary>
        public static bool CheckIfSignage()
        {
            int nProductType = Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
            bool bIsPensee = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");

            SPLog.Err($"nProductType: {nProductType}, bIsPensee: {bIsPensee}");
            if ((4 == nProductType) && (false == bIsPensee))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads its own key for auto-detection support, separate from the tuner key.
        /// </summary>
        public static bool IsSupportAutoDetection()
        {
            bool bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/autodetection.mvpd_support");
            SPLog.Err($"rf_tuner_support:{bSupport}");
            return bSupport;
        }

        /// <summary>
        /// The order of the checks decides the result. The wall version comes first, with 1 and 2
        /// mapping to two different types. Then come projector, smart monitor, flip, kiosk and
        /// signage, and TV is returned only when none of them match. Example: wall version 0 on a
        /// device that reports both projector and kiosk support returns the projector type.
        /// </summary>
        public static ProductType GetProductType()
        {
            int nWallVersion = Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");
            SPLog.Err($"nWallVersion:{nWallVersion}");

            if (nWallVersion == 1)
            {
                return ProductType.ProductTypeTheWall;
            }
            else if (nWallVersion == 2)
            {
                return ProductType.ProductTypeOscarp;
            }
            else if (CheckIfProjector())
            {
                return ProductType.ProductTypeProjector;
            }
            else if (CheckIfSmartMonitor())
            {
                return ProductType.ProductTypeSmartMonitor;
            }
            else if (CheckIfFlip())
            {
                return ProductType.ProductTypeFlip;
            }
            else if (CheckIfKiosk())
            {
                return ProductType.ProductTypeQuavilorKiosk;
            }
            else if (CheckIfSignage())
            {
                return ProductType.ProductTypeSignage;
            }
            else
            {
                return ProductType.ProductTypeTV;
            }
        }

        /// <summary>
        /// Compares the manufacturer string exactly and case-sensitively with a fixed literal; any
        /// other string gives false.
        /// </summary>
        public static bool IsBELREZOModel()
        {
            if (Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer") == "BELREZO")
            {
                SPLog.Err("BELREZO Model.");
                return true;
            }
            else
            {
                SPLog.Err("Not BELREZO Model.");
                return false;
            }
        }

        public static bool IsLOEWEModel()
        {
            // Exact, case-sensitive match, as for BELREZO.
            bool bLoewe = Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer") == CommonDefines.LOEWE_Model;
            SPLog.Err($"LOEWE Model: {bLoewe}");
            return bLoewe;
        }

        /// <summary>
        /// Only the two exact language-set values listed below return true. If reading or comparing
        /// the value throws, including a NullReferenceException when the value is null, the
        /// exception is logged and swallowed and the method returns false.
        /// </summary>
        public static bool IsChinaModel()
        {
            try
            {
                String localset = Config.system_info.GetString(Config.SystemInfoKeye.SYSTEM_INFO_KEY_LANGUAGE_LANGSET);
                SPLog.Err("localset : " + localset);

                if (localset.Equals("CHI_DTV") || localset.Equals("EA_CHINA"))
                {
                    SPLog.Err("China Model.");
                    return true;
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }

            return false;
        }
    }
}
