/*
 * Answers device and display questions for the billing UI from Tizen system feature settings and
 * the NUI window. The private feature flags feed GetDeviceType, which prefers a device name
 * resolved from the product SID and otherwise picks a localized label by device kind. Feature
 * reads catch exceptions and fall back to false or -1 rather than throwing.
 */
using System;
using Tizen.NUI;
using Tizen.TV.System;

using System.Xml.Serialization;

namespace com.quavilor.tv.CSBilling.Core
{
    public sealed class SystemInfoGetter
    {
        private static readonly SystemInfoGetter instance = new SystemInfoGetter();

        public static SystemInfoGetter Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Each feature flag is read on every access; any exception from the system info call is
        /// logged and treated as false.
        /// </summary>
        static bool IsTheWall
        {
            get
            {
                try
                {
                    return Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
                }
                catch (Exception e)
                {
                    BillingLogger.Err(e.Message);
                    BillingLogger.Err(e.StackTrace);
                    return false;
                }
            }
        }

        public static bool IsProjector
        {
            get
            {
                try
                {
                    return Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                }
                catch (Exception e)
                {
                    BillingLogger.Err(e.Message);
                    BillingLogger.Err(e.StackTrace);
                    return false;
                }
            }
        }

        static bool IsSmartMonitor
        {
            get
            {
                try
                {
                    return Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                }
                catch (Exception e)
                {
                    BillingLogger.Err(e.Message);
                    BillingLogger.Err(e.StackTrace);
                    return false;
                }
            }
        }

        /// <summary>
        /// Portrait orientations count as portrait directly. Landscape also counts as portrait when
        /// the window width is at most 1080, so 1080x1920 gives true and 1920x1080 gives false. Any
        /// other orientation value gives false.
        /// </summary>
        public bool IsPortrait
        {
            get
            {
                bool isPortrait = false;
                Window.WindowOrientation nOrientation = Window.Instance.GetCurrentOrientation();
                if (nOrientation == Window.WindowOrientation.Portrait || nOrientation == Window.WindowOrientation.PortraitInverse)
                {
                    isPortrait = true;
                }
                else if (nOrientation == Window.WindowOrientation.Landscape || nOrientation == Window.WindowOrientation.LandscapeInverse)
                {
                    Size2D size = Window.Instance.Size;
                    if (size != null && size.Width <= 1080)
                    {
                        isPortrait = true;
                    }
                }

                return isPortrait;
            }
        }

        /// <summary>Product types of the "product.product_type" feature value.</summary>
        public enum ProductType
        {
            /// <summary>
            /// Values match the integers returned by GetProductType.
            /// </summary>
            TV = 0,
            OTT = 1,
        }

        /// <summary>
        /// Returns the raw feature value, which ProductType names for 0 and 1, or -1 if reading it
        /// throws.
        /// </summary>
        public int GetProductType()
        {
            BillingLogger.Info();
            int productType;
            try
            {
                productType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                BillingLogger.Info("Systeminfo product type: " + productType.ToString());
                return productType;
            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }

            return -1;
        }

        /// <summary>
        /// A non-empty text resource for the device SID wins. Otherwise the wall label is chosen,
        /// then the projector label, then the smart-monitor label, with the generic TV label when
        /// no flag is set. An exception while reading the SID is logged and falls through to the
        /// flag checks.
        /// </summary>
        public static string GetDeviceType()
        {
            BillingLogger.Start();
            string deviceType;

            try
            {
                string sid = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                BillingLogger.Info("Device SID: " + sid);
                if (!string.IsNullOrEmpty(sid))
                {
                    string deviceTypeFromSID = CommonReosurce.GetTextResource(sid);
                    if (!string.IsNullOrEmpty(deviceTypeFromSID))
                    {
                        BillingLogger.Info("Device type from SID: " + deviceTypeFromSID);
                        return deviceTypeFromSID;
                    }
                }
            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }

            // Default label, overwritten by at most one of the flags below in the order they are
            // tested.
            deviceType = CommonReosurce.GetTextResource("SID_TV");
            if (IsTheWall)
            {
                deviceType = CommonReosurce.GetTextResource("COM_SID_THE_WALL");
            }
            else if (IsProjector)
            {
                deviceType = CommonReosurce.GetTextResource("PJT_SID_TV");
            }
            else if (IsSmartMonitor)
            {
                deviceType = CommonReosurce.GetTextResource("COM_SID_SMNT_CAAUG_MNT");
            }

            BillingLogger.Info("Device type: " + deviceType);
            return deviceType;
        }
    }
}
