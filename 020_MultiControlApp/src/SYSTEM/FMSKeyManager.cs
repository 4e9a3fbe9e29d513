/*
 * Reads device feature flags from the TV system feature configuration through the system_info
 * custom getters. Every getter is static, shares no state and follows one pattern: read one key,
 * log any exception and fall back to 0 or false, then log the resulting value and return it.
 * Callers therefore cannot tell an unreadable key from a real false or 0.
 */
using System;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using MultiControlApp.Common;

namespace MultiControlApp.SYSTEM
{
    internal class FMSKeyManager
    {
        private const string fmsKeyProductType = "com.quavilor/featureconf/product.product_type";
        private const string fmsKeySmartMonitor = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        private const string fmsKeyMultiControlHostMode = "com.quavilor/featureconf/multi_control.support_hostmode";
        private const string fmsIsRemovableRfTunerSupport = "com.quavilor/featureconf/broadcast.removable_rf_tuner_support";
        private const string fmsIsThisProjector = "com.quavilor/featureconf/projector_feature_support";

        /// <summary>
        /// Returns 0 when the product-type key cannot be read.
        /// </summary>
        public static int GetProductType()
        {
            int productType = 0;

            try
            {
                productType = system_info.GetCustomInt(fmsKeyProductType);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }

            // Written through Logger.Error on every call, even when the read succeeded.
            Logger.Error($"{fmsKeyProductType} value is {productType}");
            return productType;
        }

        public static bool GetIsThisSmartMonitor()
        {
            bool status = false;

            try
            {
                status = system_info.GetCustomBoolean(fmsKeySmartMonitor);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }

            Logger.Error($"{fmsKeySmartMonitor} value is {status}");
            return status;
        }

        /// <summary>
        /// Unlike the two getters above, a read failure here and in the getters below is logged at
        /// Info level, with a null message replaced by an empty string.
        /// </summary>
        public static bool GetHostModeSupported()
        {
            bool status = false;

            try
            {
                status = Tizen.TV.System.Config.system_info.GetCustomBoolean(fmsKeyMultiControlHostMode);
            }
            catch (Exception e)
            {
                Logger.Info(e.Message ?? "");
            }
            Logger.Error($"{fmsKeyMultiControlHostMode} value is {status}");
            return status;
        }

        public static bool GetRemovableRfTunerSupported()
        {
            bool status = false;

            try
            {
                status = Tizen.TV.System.Config.system_info.GetCustomBoolean(fmsIsRemovableRfTunerSupport);
            }
            catch (Exception e)
            {
                Logger.Info(e.Message ?? "");
            }

            Logger.Error($"{fmsIsRemovableRfTunerSupport} value is {status}");
            return status;
        }

        /// <summary>
        /// False is the fallback, so a failed read reports the device as not a projector.
        /// </summary>
        public static bool GetIsThisProjector()
        {
            bool status = false;

            try
            {
                status = Tizen.TV.System.Config.system_info.GetCustomBoolean(fmsIsThisProjector);
            }
            catch (Exception e)
            {
                Logger.Info(e.Message ?? "");
            }

            Logger.Error($"{fmsIsThisProjector} value is {status}");
            return status;
        }
    }
}
