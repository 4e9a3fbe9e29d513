/*
 * Wraps one Wi-Fi access point as a bindable view model for UI lists. The seven-argument
 * constructor copies the name, connection state, security type, WPS support, BSSID and signal
 * level out of a platform WiFiAP handle. From those values it computes a signal strength bucket
 * and an icon file name once. The default constructor builds an empty placeholder that has no
 * handle. Only Essid and StateInfo raise PropertyChanged. The network settings are plain
 * properties that the WiFi class fills in after construction.
 */
using System.ComponentModel;
using Tizen.Network.WiFi;
using MultiControlApp.Common;
using Tizen.Network.Connection;

namespace MultiControl
{
    /// <summary>
    /// The icon and the signal strength are fixed when the object is built, so a later change in
    /// signal level needs a new AP instance.
    /// </summary>
    public class AP : INotifyPropertyChanged
    {
        /// <summary>
        /// Read by UpdateWiFiAPIcon, so each constructor must set it before calling that method.
        /// </summary>
        private SignalStrengthIndicator signalStrength = SignalStrengthIndicator.UNKNOWN;

        private string iconDir;
        private string essid;
        private WiFiState state;
        private string stateInfo;
        private WiFiSecurityType secType;
        private bool isWps;

        /// <summary>
        /// Leaves ApHandle null, so WiFi methods that use ap.ApHandle cannot work on this
        /// placeholder.
        /// </summary>
        public AP()
        {
            ApHandle = null;
            essid = "";
            state = WiFiState.Disconnected;
            secType = WiFiSecurityType.None;
            isWps = false;
            Bssid = "";
            StateInfo = GetStateInfo(state);
            signalStrength = SignalStrengthIndicator.UNKNOWN;
            UpdateWiFiAPIcon();
        }

        /// <summary>
        /// The State setter also runs GetStateInfo, which fills StateInfo and raises
        /// PropertyChanged during construction, before any subscriber can exist.
        /// </summary>
        public AP(WiFiAP apHandle, string apEssid, WiFiState apState, WiFiSecurityType apSecType, bool apIsWps, string apBssid, WiFiRssiLevel apRssiLevel)
        {
            ApHandle = apHandle;
            essid = apEssid;
            state = apState;
            secType = apSecType;
            isWps = apIsWps;
            State = apState;
            Bssid = apBssid;
            StateInfo = GetStateInfo(state);
            signalStrength = ConvertToSignalStrength(apRssiLevel);
            UpdateWiFiAPIcon();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Logs every notification at error level before invoking the subscribers.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            Logger.Error("OnPropertyChanged " + propertyName);

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public WiFiAP ApHandle { get; set; }

        public string Essid
        {
            get
            {
                return essid;
            }
            set
            {
                essid = value;
                OnPropertyChanged("Essid");
            }
        }

        public WiFiState State
        {
            get
            {
                return state;
            }
            // Updating StateInfo here is what notifies listeners; State itself raises no
            // PropertyChanged.
            set
            {
                state = value;
                StateInfo = GetStateInfo(state);
            }
        }

        private string GetStateInfo(WiFiState state)
        {
            return "";
        }

        // Determine whether the AP is opened or not.
        public bool IsAPOpen()
        {
            if (secType == WiFiSecurityType.None)
                return true;
            return false;
        }

        // Determine whether the AP is connected or not.
        public bool IsConnected()
        {
            if (state == WiFiState.Connected)
                return true;
            return false;
        }

        /// <summary>
        /// Returns a bare file name such as "wifi-ap_icon_lock_02.png", not a full path or URL.
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return iconDir;
            }
        }

        public string StateInfo
        {
            get
            {
                return stateInfo;
            }
            set
            {
                stateInfo = value;
                OnPropertyChanged("StateInfo");
            }
        }

        public string SecType
        {
            get
            {
                return secType.ToString();
            }
        }

        public bool IsWps
        {
            get
            {
                return isWps;
            }
        }

        public SignalStrengthIndicator SignalStrength
        {
            get
            {
                return signalStrength;
            }
        }

        public string Bssid { get; set; }
        public string IPv4 { get; set; }
        public string IPv6 { get; set; }
        public string ProxyAddress { get; set; }
        public int ProxyPort { get; set; }
        public bool StaticIPConfig { get; set; }
        public string SubnetMask { get; set; }
        public string GatewayAddress { get; set; }
        public string Dns1 { get; set; }
        public string Dns2 { get; set; }

        /// <summary>
        /// Level0 and Level1 both map to VERY_WEAK; any other value maps to UNKNOWN.
        /// </summary>
        private SignalStrengthIndicator ConvertToSignalStrength(WiFiRssiLevel wifiRssiLevel)
        {
            Logger.Error("ConvertToRssiLevel");

            switch (wifiRssiLevel)
            {
                case WiFiRssiLevel.Level4:
                    return SignalStrengthIndicator.EXCELLENT;
                case WiFiRssiLevel.Level3:
                    return SignalStrengthIndicator.GOOD;
                case WiFiRssiLevel.Level2:
                    return SignalStrengthIndicator.WEAK;
                case WiFiRssiLevel.Level0:
                case WiFiRssiLevel.Level1:
                    return SignalStrengthIndicator.VERY_WEAK;
                default:
                    return SignalStrengthIndicator.UNKNOWN;
            }
        }

        /// <summary>
        /// Builds "wifi-ap_icon_", adds "lock_" for any secured AP, then a two-digit bar count and
        /// ".png". For example, a WPA access point at Level3 gives GOOD and so
        /// "wifi-ap_icon_lock_02.png". VERY_WEAK has no case of its own, so it falls to the default
        /// and gets "00", the same as UNKNOWN.
        /// </summary>
        private void UpdateWiFiAPIcon()
        {
            string path = "wifi-ap_icon_";

            if (secType != WiFiSecurityType.None)
                path += "lock_";

            switch (signalStrength)
            {
                case SignalStrengthIndicator.EXCELLENT:
                    path += "03";
                    break;
                case SignalStrengthIndicator.GOOD:
                    path += "02";
                    break;
                case SignalStrengthIndicator.WEAK:
                    path += "01";
                    break;
                case SignalStrengthIndicator.UNKNOWN:
                default:
                    path += "00";
                    break;
            }

            path += ".png";
            iconDir = path;

            Logger.Error("Signal: " + signalStrength.ToString() + ", IconDir: " + iconDir);
        }

        public enum SignalStrengthIndicator
        {
            EXCELLENT,
            GOOD,
            WEAK,
            VERY_WEAK,
            UNKNOWN,
        }
    }
}
