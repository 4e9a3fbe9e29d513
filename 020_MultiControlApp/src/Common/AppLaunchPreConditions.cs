/*
 * Decides whether the multi-control feature may start by running device checks in a fixed order
 * and stopping at the first one that fails. CheckMultiControlPreConditions rejects, in order: an
 * active Ethernet link, Wi-Fi switched off, Wi-Fi enabled but disconnected, no SSO sign-in,
 * multi-view turned on, and an HDMI current source. Each rejection shows one toast. A failure sets
 * preCheckFail both here and on ToastPopup, and success sets firstLaunch. The helpers read the
 * current network connection, an integer vconf Wi-Fi setting and a JSON vconf multi-view string.
 */
using MultiControlAppResources.TextResources;
using System.Text.Json;
using Tizen.Network.Connection;
using Tizen.Network.WiFi;
using Tizen.TV.System;
using System;

namespace MultiControlApp.Common

{
    public class AppLaunchPreConditions
    {
        private const string VCONF_WIFI_STATUS_ON_OFF = "db/wifi/enabled";
        private const string VCONF_KEY_MULTIVIEW_INFO = "memory/multiscreen/info";
        private const string VCONF_KEY_USB_SOURCE_SETUP = "db/menu/connection/external_device_manager/usb_source_setup";

        /// <summary>
        /// Created on the first read of Instance and then kept; because the constructor is private,
        /// Instance is the only way to get an object.
        /// </summary>
        private static AppLaunchPreConditions _instance;
        public static AppLaunchPreConditions Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new AppLaunchPreConditions();
                return _instance;
            }
        }

        /// <summary>
        /// Every failing branch of CheckMultiControlPreConditions sets this to true, together with
        /// the same flag on ToastPopup. This class sets it to false only in its constructor, so a
        /// later successful check does not clear it.
        /// </summary>
        public bool preCheckFail = false;

        /// <summary>
        /// Set to true only when every check passes; nothing in this class sets it back to false.
        /// </summary>
        public bool firstLaunch = false;

        private AppLaunchPreConditions() {
            preCheckFail = false;
        }

        /*
         AND condition check for all
         * Connect to WIFI
         * Register with Quavilor Account
         * Check Multiview is ON or OFF
         * Current source is not HDMI
        */
        public bool CheckMultiControlPreConditions()
        {
            Logger.Start("START");

            // Ethernet is checked first, so a wired link that is up fails with the Wi-Fi-required
            // toast even if Wi-Fi is also enabled.
            if (IsWiredConnected())
            {
                MultiControlApp.Popups.ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_A_WI_FI_CONNECTION);
                MultiControlApp.Popups.ToastPopup.Instance.preCheckFail = true;
                preCheckFail = true;
                return false; //Failed
            }
            else if (IsWiFiOff() == 0)
            {
                // Reached when the Wi-Fi setting reads 0, which this method treats as switched
                // off.
                MultiControlApp.Popups.ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_TO_SET_UP_THIS_FEATURE_TURN_ON_WI_FI);
                MultiControlApp.Popups.ToastPopup.Instance.preCheckFail = true;
                preCheckFail = true;
                return false; //Failed
            }
            else
            {
                // if wifi is on but, there is no actual connection, show same popup as above.
                if (IsWiFiOff() == 1)
                {
                    // IsWiFiOff reads the setting again here instead of reusing the earlier value.
                    // Only a reading of exactly 1 leads to this connection check; any other
                    // non-zero reading, e.g. 2, skips straight to the sign-in check.
                    if (WiFiManager.ConnectionState == WiFiConnectionState.Disconnected)
                    {
                        MultiControlApp.Popups.ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_A_WI_FI_CONNECTION);
                        MultiControlApp.Popups.ToastPopup.Instance.preCheckFail = true;
                        preCheckFail = true;
                        return false; //Failed
                    }
                }

                // Not Login with SamusngAccount : should pop up
                if (!SsoManager.Instance.IsLogin())
                {
                    // Every branch returns right after its Show call, so at most one toast appears
                    // per call.
                    MultiControlApp.Popups.ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_TO_BE_REGISTERED_WITH_YOUR_QUAVILOR_ACCOUNT);
                    MultiControlApp.Popups.ToastPopup.Instance.preCheckFail = true;
                    preCheckFail = true;
                    return false; //Failed
                }
                // Mulitivew is on: should pop up
                else if (IsMultiViewOn())
                {
                    MultiControlApp.Popups.ToastPopup.Instance.Show(Resources.COM_SID_MC_CDNOV_THIS_FEATURE_IS_NOT_AVAILABLE_ON_MULTI_VIEW);
                    MultiControlApp.Popups.ToastPopup.Instance.preCheckFail = true;
                    preCheckFail = true;
                    return false; //Failed
                }
                // Source is HDMI: should pop up
                else if (InputSource.Instance.IsCurrentSourceHDMI())
                {
                    MultiControlApp.Popups.ToastPopup.Instance.Show(Resources.TV_SID_MC_CEJUL_MULTI_CONTROL_CAN_T_BE_SET_UP_WHEN_A_PC_IS_THE_CURRENT_SCREEN);
                    MultiControlApp.Popups.ToastPopup.Instance.preCheckFail = true;
                    preCheckFail = true;
                    return false; //Failed
                }
                else
                {
                    // Reached only after the wired, Wi-Fi, sign-in, multi-view and HDMI checks
                    // have all passed.
                    firstLaunch = true;
                    return true; //Success
                }
            }
        }

        /*
         find out if wired is connected.
         true if connected, false if not.
        */
        private bool IsWiredConnected()
        {
            // These defaults mean the method answers false if CurrentConnection throws before the
            // type and state are read.
            ConnectionType type = ConnectionType.Disconnected;
            ConnectionState state = ConnectionState.Disconnected;

            try
            {
                var conn = ConnectionManager.CurrentConnection;
                type = conn.Type;
                state = conn.State;
                Logger.Error("ConnectionType : [" + type.ToString() + "], ConnectionState: [" + state.ToString() + "]");
                // Only an Ethernet connection in the Connected state counts; any other type or
                // state, including Wi-Fi, falls through to false.
                if ((type == ConnectionType.Ethernet) && (state == ConnectionState.Connected))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the connection is logged and treated as not wired, so
                // the caller moves on to the Wi-Fi checks.
                Logger.Error("Exception in checking wired connection : " + ex);
            }

            return false;
        }

        /*
         find out if Wifi is off
         return int value
         0 - OFF
         1 - ON
        */
        private int IsWiFiOff()
        {
            int value = 0;

            // This function returns 0 on success and 
            // the err_code must be checked for failures.
                Vconf.GetInt(VCONF_WIFI_STATUS_ON_OFF, out value);
            Logger.Info("wifi on/off : " + value.ToString());

            // Returns the raw stored integer; the caller compares it only against 0 and 1.
            return value;
        }

        /*
        find out multiview is ON in Settings
        return bool value
        true - ON
        false - OFF
        */
        private bool IsMultiViewOn()
        {
            Logger.Start("START");
            bool ret = false;
            string json_info = null;
            // A missing key gives null, which counts as multi-view off.
            string value = Vconf.GetString(VCONF_KEY_MULTIVIEW_INFO);
            if (null == value) return ret;
            else
            {
                Logger.Info("info : " + value);
            }

            try
            {
                using (JsonDocument doc = JsonDocument.Parse(value))
                {
                    // GetProperty throws when "mode" is absent, and GetString throws when the
                    // value is neither a JSON string nor null. Both cases land in the catch below
                    // and count as off.
                    json_info = doc.RootElement.GetProperty("mode").GetString();
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception while parsing: " + ex.Message.ToString());
                return ret;
            }

            // A JSON null for "mode" arrives here as a null string.
            if (null == json_info) return ret;

            // The comparison is ordinal and case-sensitive: {"mode":"on"} gives true, while
            // {"mode":"ON"} or {"mode":"off"} gives false.
            if (json_info.Equals("on"))
            {
                Logger.Info("MultiView App is ON");
                ret = true;
                return ret;
            }
            else
            {
                Logger.Info("MultiView App is OFF");
            }
            return ret;
        }  
    }
}
