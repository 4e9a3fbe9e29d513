/*
 * Gives lazily created singleton access to product feature-configuration values read through
 * system_info. IsMultiControlSupported is the only reader here that is not marked Obsolete, and it
 * is the one the service calls in OnCreate. Each reader queries system_info every time it is
 * called and logs the value at error level.
 */
using System;
using Tizen.TV.System.Config;

namespace MultiControlService.Common
{
    public class DeviceProfile
    {

        /// <summary>
        /// The instance is created on first access; because the constructor is public, other
        /// instances can still be created directly.
        /// </summary>
        private static DeviceProfile _instance;
        public static DeviceProfile Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DeviceProfile();

                return _instance;
            }
        }


        private const string fmsKeyProductType = "com.quavilor/featureconf/product.product_type";
        private const string fmsKeySmartMonitor = "com.quavilor/featureconf/product.smart_monitor_feature_support";
        private const string fmsKeyMultiControl = "com.quavilor/featureconf/multi_control.support";
        private const string fmsKeyMultiControlHost = "com.quavilor/featureconf/multi_control.support_hostmode";

        /// <summary>
        /// With the default "0", GetAppOperationMode returns None until a caller sets a newer
        /// version.
        /// </summary>
        public string MultiControlServiceVersion { get; set; } = "0";


        public DeviceProfile()
        {
            Logger.Start();
        }

        [Obsolete]
        public LaunchType GetAppOperationMode()
        {
            // Example: "0" or "1.0.3" returns None without reading the key, while "2.1" goes on to
            // read the host-mode value.
            if (MultiControlServiceVersion.StartsWith("0")
                || MultiControlServiceVersion.StartsWith("1.0"))
                return LaunchType.None;

            int value = system_info.GetCustomInt(fmsKeyMultiControlHost);

            // A negative value gives None, and zero or any positive value gives HostSupport.
            if (value < 0)
                return LaunchType.None;

            return LaunchType.HostSupport;

        }

        [Obsolete]
        public bool IsSmartMonitorSupported()
        {
            bool isSmartMonitor = system_info.GetCustomBoolean(fmsKeySmartMonitor);
            Logger.Error("isSmartMonitor : " + isSmartMonitor);
            return isSmartMonitor;
        }

        public bool IsMultiControlSupported()
        {
            // The value is read fresh from system_info on every call; nothing is cached.
            bool isMultiControl = system_info.GetCustomBoolean(fmsKeyMultiControl);
            Logger.Error("isMultiControlSupport : " + isMultiControl);
            return isMultiControl;
        }

        [Obsolete]
        public bool IsPrdTypeSmartMonitor()
        {
            bool isSmartMonitorPrdType = false;

            var isPrdType = system_info.GetCustomInt(fmsKeyProductType);
            Logger.Error("isPrdType : " + isPrdType);

            // Only the value 1 yields true; every other value, including negatives, yields false.
            if (isPrdType == 1) //Smart Monitor
            {
                Logger.Error("Device is Smart Monitor");
                isSmartMonitorPrdType = true;
            }
            else
            {
                isSmartMonitorPrdType = false;
            }

            return isSmartMonitorPrdType;
        }

        [Obsolete]
        public bool IsPrdTypeTV()
        {
            bool isTVType = false;

            var isPrdType = system_info.GetCustomInt(fmsKeyProductType);
            Logger.Error("isPrdType : " + isPrdType);

            // Only the value 0 yields true.
            if (isPrdType == 0) //TV
            {
                Logger.Error("Device is TV");
                isTVType = true;
            }
            else
            {
                isTVType = false;
            }

            return isTVType;
        }
    }
}
