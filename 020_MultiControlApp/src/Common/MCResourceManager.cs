/*
 * Builds file-system paths to the app's image assets by appending fixed relative paths to a
 * settable ResourcePath root, and holds two groups of fixed UI values. Callers reach one lazily
 * created shared instance through Instance. Each path is computed from the current ResourcePath on
 * every call, so ResourcePath must be assigned before the getters are useful. The nested value
 * classes are created once per manager by the fields at the end, so HostViewResource reads the
 * device name when the manager is first built.
 */
using System.Text;
using Tizen.TV.System;

namespace MultiControlApp.Common
{
    internal class MCResourceManager
    {
        private static MCResourceManager _instance;
        /// <summary>
        /// Created on first access without locking; every later access returns the same object.
        /// </summary>
        public static MCResourceManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MCResourceManager();
                }
                return _instance;
            }
        }
        public string ResourcePath { get; set; } = null;

        #region Method
        public string GetArrowImagePath()
        {
            return ResourcePath + "/images/Arrow@3x.svg";
        }
        public string GetDividerImagePath()
        {
            return ResourcePath + "/images/mc_img_divider.svg";
        }
        public string GetDefaultProfileIconPath()
        {
            return ResourcePath + "/sso_icon/account_icon_profile_signin.svg";
        }
        public string GetProfileMaskImagePath()
        {
            return ResourcePath + "/sso_icon/st_account_btn_masking.png";
        }
        public string GetCloseButtonIconPath()
        {
            return ResourcePath + "/images/mc_icon_close.svg";
        }
        /// <summary>
        /// Get each device's icon path
        /// </summary>
        /// <returns>DeviceIconPath</returns>
        public string GetConnectionIconPath(DeviceType deviceType)
        {
            string deviceIconRoot = ResourcePath + "/Dark_theme/Icon/device/";
            switch (deviceType)
            {
                case DeviceType.DEVICE_TYPE_PHONE:
                    return deviceIconRoot + "list_icon_phone.svg";
                case DeviceType.DEVICE_TYPE_TABLET:
                    return deviceIconRoot + "list_icon_tablet.svg";
                case DeviceType.DEVICE_TYPE_TV:
                    return deviceIconRoot + "list_icon_TV.svg";
                case DeviceType.DEVICE_TYPE_PC:
                    return deviceIconRoot + "list_icon_pc.svg";
                case DeviceType.DEVICE_TYPE_PROJECTOR:
                    return deviceIconRoot + "list_icon_Projector.svg";
                case DeviceType.DEVICE_TYPE_MONITOR:
                    return deviceIconRoot + "list_icon_Monitor.svg";
                default:
                    return deviceIconRoot;
            }
        }
        /// <summary>
        /// String counterpart of GetConnectionIconPath with the same files. Matching is exact and
        /// case-sensitive: "Phone" gives .../list_icon_phone.svg, while "phone", null or any
        /// unknown name yields the bare folder path.
        /// </summary>
        public string GetDeviceIconPath(string deviceType)
        {
            string deviceIconRoot = ResourcePath + "/Dark_theme/Icon/device/";
            switch (deviceType)
            {
                case "Phone":
                    return deviceIconRoot + "list_icon_phone.svg";
                case "Tablet":
                    return deviceIconRoot + "list_icon_tablet.svg";
                case "TV":
                    return deviceIconRoot + "list_icon_TV.svg";
                case "PC":
                    return deviceIconRoot + "list_icon_pc.svg";
                case "Projector":
                    return deviceIconRoot + "list_icon_Projector.svg";
                case "Monitor":
                    return deviceIconRoot + "list_icon_Monitor.svg";
                default:
                    return deviceIconRoot;
            }
        }
        /// <summary>
        /// Chooses a thumbnail by MIME type. Both plain-text forms map to TEXT.png and a URI list
        /// to IMG.png. Every other value, including null, falls to HTML.png, e.g. "text/html" gives
        /// ResourcePath + "/HTML.png".
        /// </summary>
        public string GetFileThumbnailIconPath(string fileMimeType)
        {
            string fileThumbnailIconRoot = ResourcePath + "/";
            switch (fileMimeType)
            {
                case "text/plain;charset=utf-8":
                    return fileThumbnailIconRoot + "TEXT.png";
                case "text/plain":
                    return fileThumbnailIconRoot + "TEXT.png";
                case "text/uri-list":
                    return fileThumbnailIconRoot + "IMG.png";
                default:
                    return fileThumbnailIconRoot + "HTML.png";
            }
        }
        #endregion

        #region SubClass
        /// <summary>
        /// Read-only values for drawing the connection panel; the two durations are in milliseconds
        /// as marked. They are instance fields, fixed at construction.
        /// </summary>
        public class ConnectionPanelValue
        {
            public readonly uint containerColor = 0x010202;
            public readonly uint middleColor = 0x000000;
            public readonly uint bottomColor = 0x387CFF;

            public readonly float containerOpacity = 0.40f;
            public readonly float middleOpacity = 0.20f;
            public readonly float bottomOpacity = 1.00f;

            public readonly float containerCornerRadius = 8.5f;
            public readonly float middleCornerRadius = 8.5f;
            public readonly float bottomCornerRadius = 8.5f;

            public readonly int containerThickness = 28;
            public readonly int offset = 40;
            public readonly int unitPadding = 1;
            public readonly int deviceIconSize = 56;
            public readonly int containerPadding = 4;

            public readonly int slideAnimationDuration = 1950;      //ms
            public readonly int rippleAnimationDuration = 1300;     //ms
        }
        public class HostViewResource
        {
            /// <summary>
            /// Read from Vconf once, when this object is built as a field initializer of the
            /// manager; later changes to the setting are not seen through this field.
            /// </summary>
            public readonly string deviceName = Tizen.TV.System.Vconf.GetString("db/menu/network/devicename/tv_name");

            public readonly float shellThicknessRatioLandscape = 1.035f;
            public readonly float shellThicknessRatioPortrait = 1.021f;

            //Projector Only
            public readonly float ProjectorShellShiftX = 0.0125f;
            public readonly float ProjectorShellShiftY = 0.011111111f;
            public readonly float ProjectorWidthScale = 0.025f;
        }
        #endregion
        /// <summary>
        /// Both are created along with the manager, so one set of each is shared through Instance.
        /// </summary>
        public ConnectionPanelValue connectionPanelValue = new ConnectionPanelValue();
        public HostViewResource hostViewResource = new HostViewResource();
    }
}
