/*
 * Wraps the Tizen WiFiManager for the app. It can turn the radio on and off and scan. Each scan
 * result becomes an AP view model carrying its IP, DNS and proxy details. It connects with a
 * passphrase or WPS, forgets networks, and writes IP configuration back to an AP's platform
 * handle. A scan is a two-step sequence: await Scan or ScanSpecificAP, then call GetScanResult or
 * GetSpecificScanResult. The second step caches the platform list in a field and converts it.
 * Platform connection-state and device-state events are turned into the app's own event types. The
 * class subscribes to the platform only while at least one local handler is attached.
 */
using System;
using MultiControlApp.Common;
using System.Collections.Generic;
using Tizen.Network.WiFi;
using System.Threading.Tasks;
using System.Net;
using System.Globalization;
using Tizen.Network.Connection;

namespace MultiControl
{
    /// <summary>
    /// The app-side mirror of WiFiConnectionState. convertWiFiState maps platform values onto it.
    /// </summary>
    public enum WiFiState
    {
        Disconnected,
        Association,
        Configuration,
        Connected
    }

    /// <summary>
    /// Carries the BSSID of the access point whose state changed, so listeners can find the
    /// matching AP by Bssid.
    /// </summary>
    internal class WiFiStateChangedEventArgs
    {
        internal WiFiStateChangedEventArgs(string bssid, WiFiState state)
        {
            Bssid = bssid;
            State = state;
        }

        internal string Bssid { get; set; }
        internal WiFiState State { get; set; }
    }

    public class WiFi
    {
        /// <summary>
        /// Filled by GetScanResult and read by GetAPList. Until a result has been fetched,
        /// GetAPList returns an empty list.
        /// </summary>
        private IEnumerable<WiFiAP> mApList = new List<WiFiAP>();
        /// <summary>
        /// Filled by GetSpecificScanResult and read by GetSpecificAPList.
        /// </summary>
        private IEnumerable<WiFiAP> specificAPList = new List<WiFiAP>();

        // Activate WiFi
        public async Task Activate()
        {
            Logger.Error("WiFi.Activate");
            try
            {
                await WiFiManager.ActivateAsync();
            }
            catch (Exception e)
            {
                Logger.Error("Fail to activate WiFi " + e.ToString());
            }
        }

        // Deactivate WiFi
        public Task Deactivate()
        {
            Logger.Error("WiFi.Deactivate");
            return WiFiManager.DeactivateAsync();
        }

        // Scan available WiFi AP
        public async Task Scan()
        {
            Logger.Error("WiFi.Scan");
            try
            {
                await WiFiManager.ScanAsync();
            }
            catch (Exception e)
            {
                Logger.Error("Fail to scan " + e.ToString());
            }
        }

        // Get available wifi list
        public List<AP> GetScanResult()
        {
            Logger.Error("WiFi.GetScanResult");
            try
            {
                mApList = WiFiManager.GetFoundAPs();
                return GetAPList();
            }
            catch (Exception e)
            {
                Logger.Error("Fail to get scan result " + e.ToString());
            }
            return null;
        }

        // Connect to wifi with ap and password
        public async Task Connect(AP ap, string password)
        {
            Logger.Error("WiFi.Connect");

            if (ap == null)
            {
                Logger.Error("Cannot find AP");
                return;
            }

            var apHandle = ap.ApHandle;
            if (password.Length > 0)
            {
                apHandle.SecurityInformation.SetPassphrase(password);
            }

            try
            {
                await apHandle.ConnectAsync();
            }
            catch (InvalidKeyException e)
            {
                Logger.Error("Failed to connect " + e.Message + " : " + e.Source);
            }
            catch (Exception e)
            {
                Logger.Error("Failed to connect " + e.ToString());
            }
        }

        /// <summary>
        /// Any state other than Activated is reported as Deactivated.
        /// </summary>
        private WiFiDeviceCurrentState ConvertWiFiDeviceState(WiFiDeviceState state)
        {
            switch (state)
            {
                case WiFiDeviceState.Activated:
                    return WiFiDeviceCurrentState.Activated;
                case WiFiDeviceState.Deactivated:
                default:
                    return WiFiDeviceCurrentState.Deactivated;
            }
        }

        // Unregister wifi 
        public async Task Forget(AP ap)
        {
            Logger.Error("WiFi.Forget");

            if (ap == null)
            {
                Logger.Error("Cannot find AP");
                return;
            }

            var apHandle = ap.ApHandle;
            apHandle.ForgetAP();
        }

        /// <summary>
        /// Scans for one ESSID only. Read the results afterwards with GetSpecificScanResult.
        /// </summary>
        public async Task ScanSpecificAP(string essid)
        {
            Logger.Error("WiFi.ScanSpecificAP");
            try
            {
                await WiFiManager.ScanSpecificAPAsync(essid);
            }
            catch (Exception e)
            {
                Logger.Error("Fail to scan specific AP " + e.ToString());
            }
        }

        /// <summary>
        /// Same null-on-exception versus empty-list behaviour as GetScanResult.
        /// </summary>
        public List<AP> GetSpecificScanResult()
        {
            Logger.Error("WiFi.GetSpecificScanResult");
            try
            {
                specificAPList = WiFiManager.GetFoundSpecificAPs();
                return GetSpecificAPList();
            }
            catch (Exception e)
            {
                Logger.Error("Fail to get scan result " + e.ToString());
            }
            return null;
        }

        /// <summary>
        /// A null pin selects push-button (PBC) mode. Any non-null pin, even an empty one, is sent
        /// as a PIN.
        /// </summary>
        public async Task ConnectWps(AP ap, string pin)
        {
            Logger.Error("WiFi.ConnectWps");

            if (ap == null)
            {
                Logger.Error("Cannot find AP");
                return;
            }

            var apHandle = ap.ApHandle;

            try
            {
                if (pin == null)
                {
                    // Push Button Interface (PBC)
                    await apHandle.ConnectWpsAsync(new WpsPbcInfo());
                }
                else
                {
                    await apHandle.ConnectWpsAsync(new WpsPinInfo(pin));
                }
            }
            catch (Exception e)
            {
                Logger.Error("Fail to connect" + e.ToString());
            }
        }

        public bool IsActive()
        {
            Logger.Error("WiFi.IsActive");

            if (WiFiManager.IsActive == true)
                return true;
            return false;
        }

        /// <summary>
        /// Returns null when no AP is connected; otherwise the frequency value formatted as a
        /// string.
        /// </summary>
        public string GetConnectedAPFrequency()
        {
            var ap = WiFiManager.GetConnectedAP();

            return ap?.NetworkInformation.Frequency.ToString();
        }

        public string GetConnectedAP()
        {
            Logger.Error("WiFi.GetConnectedAP");

            var ap = WiFiManager.GetConnectedAP();

            return ap?.NetworkInformation.Essid;
        }

        public string GetConnectionState()
        {
            Logger.Error("WiFi.GetConnectionState");

            return WiFiManager.ConnectionState.ToString();
        }

        /// <summary>
        /// Converts the cached list from the last GetScanResult and does not scan again; each AP
        /// gets its full network details through CreateAp.
        /// </summary>
        public List<AP> GetAPList()
        {
            Logger.Error("WiFi.GetAPList");

            List<AP> apList = new List<AP>();

            foreach (WiFiAP ap in mApList)
            {
                var newAp = CreateAp(ap);
                Logger.Error("AP Info. IPv4[" + newAp.IPv4 + "] IPv6[" + newAp.IPv6 + "] Mac[" + newAp.Bssid + "] ProxyAddress[" + newAp.ProxyAddress + "] ProxyPort[" + newAp.ProxyPort + "]");
                apList.Add(newAp);
            }

            return apList;
        }

        /// <summary>
        /// Reads security, state and network information from the handle, then fills the AP's
        /// address, DNS, gateway and proxy fields.
        /// </summary>
        private AP CreateAp(WiFiAP wifiAp)
        {
            var secType = wifiAp.SecurityInformation.SecurityType;
            var isWps = wifiAp.SecurityInformation.IsWpsSupported;
            var state = convertWiFiState(wifiAp.NetworkInformation.ConnectionState);
            var networkInformation = wifiAp.NetworkInformation;

            var ap = new AP(wifiAp, networkInformation.Essid, state, secType, isWps, networkInformation.Bssid, networkInformation.RssiLevel);
            ap.IPv4 = networkInformation.IPv4Setting.IP.ToString();
            var ipv6s = networkInformation.GetAllIPv6Addresses();
            int count = 0;
            Logger.Error("SSID: " + ap.Essid);
            // Keeps only the last address that is not "::". With ["::", "fe80::1", "2001:db8::5"],
            // IPv6 ends as "2001:db8::5" and count is 2.
            foreach (var ipv6 in ipv6s)
            {
                var item = ipv6.ToString();
                Logger.Error("item ipv6:: " + item);
                if (item != "::")
                {
                    ap.IPv6 = item;
                    count++;
                }
            }
            Logger.Error("Count of ipv6: " + count);

            var proxy = networkInformation.ProxyAddress;
            if (proxy.Contains(':'))
            {
                var addr = proxy.Split(":");
                ap.ProxyAddress = addr[0];
                int proxyPort = 0;
                if (int.TryParse(addr[1], NumberStyles.Any, CultureInfo.InvariantCulture, out proxyPort) == true)
                {
                    ap.ProxyPort = proxyPort;
                }
                else
                {
                    ap.ProxyPort = -1;
                }
            }

            ap.StaticIPConfig = (networkInformation.IPv4Setting.IPConfigType == IPConfigType.Static);
            ap.Dns1 = networkInformation.IPv4Setting.Dns1.ToString();
            ap.Dns2 = networkInformation.IPv4Setting.Dns2.ToString();
            ap.SubnetMask = networkInformation.IPv4Setting.SubnetMask.ToString();
            ap.GatewayAddress = networkInformation.IPv4Setting.Gateway.ToString();
            return ap;
        }

        /// <summary>
        /// Refreshes the platform handle only. The AP's cached Essid, IPv4 and other fields keep
        /// their old values until a new AP is built from the handle.
        /// </summary>
        public void UpdateApInfo(AP ap)
        {
            ap.ApHandle.Update();
        }

        /// <summary>
        /// Builds APs straight from the constructor without CreateAp, so the IP, DNS, gateway and
        /// proxy properties of these APs stay unset.
        /// </summary>
        public List<AP> GetSpecificAPList()
        {
            Logger.Error("WiFi.GetSpecificAPList");

            List<AP> apList = new List<AP>();

            foreach (WiFiAP ap in specificAPList)
            {
                Logger.Error("AP name: " + ap.NetworkInformation.Essid);
                Logger.Error("AP connection state: " + ap.NetworkInformation.ConnectionState.ToString());

                var secType = ap.SecurityInformation.SecurityType;
                var isWps = ap.SecurityInformation.IsWpsSupported;
                var state = convertWiFiState(ap.NetworkInformation.ConnectionState);
                var networkInformation = ap.NetworkInformation;

                var newAp = new AP(ap, networkInformation.Essid, state, secType, isWps, networkInformation.Bssid, networkInformation.RssiLevel);
                apList.Add(newAp);
            }

            return apList;
        }

        private event EventHandler<WiFiStateChangedEventArgs> wifiStateChanged = null;
        /// <summary>
        /// Subscribes to WiFiManager.ConnectionStateChanged only when the first local handler is
        /// added, and unsubscribes once the last one is removed. This way the platform event is
        /// wired at most once.
        /// </summary>
        internal event EventHandler<WiFiStateChangedEventArgs> WiFiStateChangedEventArgs
        {
            add
            {
                if (wifiStateChanged == null)
                    WiFiManager.ConnectionStateChanged += OnConnectionStateChanged;

                wifiStateChanged += value;
            }
            remove
            {
                wifiStateChanged -= value;

                if (wifiStateChanged == null)
                    WiFiManager.ConnectionStateChanged -= OnConnectionStateChanged;
            }

        }

        private event EventHandler<WifiDeviceStateChangedEventArgs> wifiDeviceStateChanged = null;
        /// <summary>
        /// Uses the same first-add / last-remove pattern as the connection event, here for
        /// WiFiManager.DeviceStateChanged.
        /// </summary>
        public event EventHandler<WifiDeviceStateChangedEventArgs> WifiDeviceStateChangedEventArgs
        {
            add
            {
                if (wifiDeviceStateChanged == null)
                {
                    WiFiManager.DeviceStateChanged += OnDeviceStateChanged;
                    Logger.Info("Device State Change Subscribed");
                }
                wifiDeviceStateChanged += value;
            }
            remove
            {
                wifiDeviceStateChanged -= value;

                if (wifiDeviceStateChanged == null)
                    WiFiManager.DeviceStateChanged -= OnDeviceStateChanged;
            }
        }


        /// <summary>
        /// Forwards the platform event with a null sender and the state mapped through
        /// ConvertWiFiDeviceState.
        /// </summary>
        private void OnDeviceStateChanged(object sender, DeviceStateChangedEventArgs e)
        {
            Logger.Error("Wifi Device State Changed is called");
            var state = e.State;
            var deviceStateEvent = ConvertWiFiDeviceState(state);
            var wifiDeviceStateEventArgs = new WifiDeviceStateChangedEventArgs(deviceStateEvent);
            wifiDeviceStateChanged(null, wifiDeviceStateEventArgs);
        }


        /// <summary>
        /// Events without an AP are dropped. Otherwise listeners receive the AP's BSSID and the
        /// mapped state, with a null sender.
        /// </summary>
        private void OnConnectionStateChanged(object sender, ConnectionStateChangedEventArgs e)
        {
            Logger.Error("OnConnectionStateChanged is callled");
            var ap = e.AP;
            if (ap != null)
            {
                var bssid = ap.NetworkInformation.Bssid;
                var state = convertWiFiState(e.State);
                var args = new WiFiStateChangedEventArgs(bssid, state);
                wifiStateChanged(null, args);
            }
        }

        /// <summary>
        /// Any unlisted platform value is treated as Disconnected.
        /// </summary>
        private WiFiState convertWiFiState(WiFiConnectionState state)
        {
            switch (state)
            {
                case WiFiConnectionState.Disconnected:
                    return WiFiState.Disconnected;
                case WiFiConnectionState.Association:
                    return WiFiState.Association;
                case WiFiConnectionState.Configuration:
                    return WiFiState.Configuration;
                case WiFiConnectionState.Connected:
                    return WiFiState.Connected;
                default:
                    return WiFiState.Disconnected;
            }
        }

        /// <summary>
        /// Sets IPv4 and IPv6 to the same method. An exception is logged and not rethrown, so if
        /// the IPv4 write succeeds and the IPv6 write throws, only IPv4 has changed.
        /// </summary>
        public void UpdateIpConfigMethod(AP ap, bool isStaticIpConfig)
        {
            if (isStaticIpConfig)
            {

                //Static.
                try
                {
                    ap.ApHandle.NetworkInformation.IPv4Setting.IPConfigType = IPConfigType.Static;
                    ap.ApHandle.NetworkInformation.IPv6Setting.IPConfigType = IPConfigType.Static;
                }
                catch (Exception e)
                {
                    Logger.Error("Exception occured: " + e.Message + " " + e.StackTrace);
                }


            }
            else
            {
                //DHCP
                try
                {
                    ap.ApHandle.NetworkInformation.IPv4Setting.IPConfigType = IPConfigType.Dynamic;
                    ap.ApHandle.NetworkInformation.IPv6Setting.IPConfigType = IPConfigType.Dynamic;
                }
                catch (Exception e)
                {
                    Logger.Error("Exception occured: " + e.Message + " " + e.StackTrace);

                }

            }
        }

        /// <summary>
        /// Writes to the platform handle only; the AP's IPv4 string keeps its old value. Returns
        /// false without touching the handle when IPAddress.TryParse rejects the text.
        /// </summary>
        public bool UpdateIPAddress(AP ap, string ip)
        {
            IPAddress ipAddress;
            var success = IPAddress.TryParse(ip, out ipAddress);

            if (!success)
            {
                Logger.Error("IP address parsing error");
                return false;
            }
            else
            {
                ap.ApHandle.NetworkInformation.IPv4Setting.IP = ipAddress;
                return true;
            }
        }

        /// <summary>
        /// Uses the same parse-then-write pattern as UpdateIPAddress, applied to the IPv4 subnet
        /// mask.
        /// </summary>
        public bool UpdateSubnetMask(AP ap, string mask)
        {
            IPAddress ipAddress;
            var success = IPAddress.TryParse(mask, out ipAddress);
            if (!success)
            {
                Logger.Error("IP address parsing error");
                return false;
            }
            else
            {
                ap.ApHandle.NetworkInformation.IPv4Setting.SubnetMask = ipAddress;
                return true;
            }
        }

        /// <summary>
        /// Uses the same parse-then-write pattern, applied to the IPv4 gateway.
        /// </summary>
        public bool UpdateGatewayAddress(AP ap, string address)
        {
            IPAddress ipAddress;
            var success = IPAddress.TryParse(address, out ipAddress);
            if (!success)
            {
                Logger.Error("IP address parsing error");
                return false;
            }
            else
            {
                ap.ApHandle.NetworkInformation.IPv4Setting.Gateway = ipAddress;
                return true;
            }
        }

        /// <summary>
        /// Uses the same parse-then-write pattern, applied to the first IPv4 DNS server.
        /// </summary>
        public bool UpdateDns1(AP ap, string address)
        {
            IPAddress ipAddress;
            var success = IPAddress.TryParse(address, out ipAddress);
            if (!success)
            {
                Logger.Error("IP address parsing error");
                return false;
            }
            else
            {
                ap.ApHandle.NetworkInformation.IPv4Setting.Dns1 = ipAddress;
                return true;
            }
        }

        /// <summary>
        /// Uses the same parse-then-write pattern, applied to the second IPv4 DNS server.
        /// </summary>
        public bool UpdateDns2(AP ap, string address)
        {
            IPAddress ipAddress;
            var success = IPAddress.TryParse(address, out ipAddress);
            if (!success)
            {
                Logger.Error("IP address parsing error");
                return false;
            }
            else
            {
                ap.ApHandle.NetworkInformation.IPv4Setting.Dns2 = ipAddress;
                return true;
            }
        }

        /// <summary>
        /// Stores the string as given, with no parsing, and always returns true. CreateAp later
        /// reads it back as "address:port".
        /// </summary>
        public bool UpdateProxy(AP ap, string proxy)
        {
            ap.ApHandle.NetworkInformation.ProxyAddress = proxy;
            return true;
        }
    }

    public enum WiFiDeviceCurrentState
    {
        Deactivated,
        Activated
    }


    /// <summary>
    /// The public counterpart of the platform device-state event, raised by OnDeviceStateChanged.
    /// </summary>
    public class WifiDeviceStateChangedEventArgs
    {
        public WifiDeviceStateChangedEventArgs(WiFiDeviceCurrentState state)
        {
            State = state;
        }

        public WiFiDeviceCurrentState State { get; set; }
    }
}
