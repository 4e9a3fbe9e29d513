// Stand-in for a Wi-Fi access point handle: its network and security information as given.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Tizen.Network.WiFi
{
    public class WiFiAP : IDisposable
    {
        public WiFiAP(string essid, string bssid, int frequency, WiFiConnectionState state)
        {
            NetworkInformation = new WiFiNetwork { Essid = essid, Bssid = bssid, Frequency = frequency, ConnectionState = state };
            SecurityInformation = new WiFiSecurity();
        }

        public WiFiNetwork NetworkInformation { get; }
        public WiFiSecurity SecurityInformation { get; }

        /// <summary>
        /// Does nothing here, while the platform's Update reloads the access point's information.
        /// </summary>
        public void Update() { }

        /// <summary>Connecting is a request to the network service: written to the log; nothing connects.</summary>
        public Task ConnectAsync()
        {
            Log.Write("I", "WIFI", "connect " + NetworkInformation.Essid);
            return Task.CompletedTask;
        }

        public Task ConnectWpsAsync(WpsInfo info)
        {
            Log.Write("I", "WIFI", "connect wps " + NetworkInformation.Essid);
            return Task.CompletedTask;
        }

        public void ForgetAP() => Log.Write("I", "WIFI", "forget " + NetworkInformation.Essid);
        public void Dispose() { }
    }

    public class WiFiNetwork
    {
        public string Essid { get; set; } = "";
        public string Bssid { get; set; } = "";
        public int Frequency { get; set; }
        public WiFiRssiLevel RssiLevel { get; set; }
        public WiFiConnectionState ConnectionState { get; set; }
        public string ProxyAddress { get; set; } = "";
        public WiFiAddressInformation IPv4Setting { get; } = new WiFiAddressInformation();
        public WiFiAddressInformation IPv6Setting { get; } = new WiFiAddressInformation();
        public IEnumerable<IPAddress> GetAllIPv6Addresses() => new List<IPAddress>();
    }

    public class WiFiAddressInformation
    {
        public IPAddress IP { get; set; } = IPAddress.Any;
        public IPAddress Dns1 { get; set; } = IPAddress.Any;
        public IPAddress Dns2 { get; set; } = IPAddress.Any;
        public IPAddress SubnetMask { get; set; } = IPAddress.Any;
        public IPAddress Gateway { get; set; } = IPAddress.Any;
        public IPConfigType IPConfigType { get; set; }
    }

    public abstract class WpsInfo
    {
    }

    public class WpsPbcInfo : WpsInfo
    {
    }

    public class WpsPinInfo : WpsInfo
    {
        public WpsPinInfo(string pin)
        {
            Pin = pin;
        }

        public string Pin { get; }
    }

    public class InvalidKeyException : Exception
    {
        public InvalidKeyException(string message) : base(message)
        {
        }
    }

    public class WiFiSecurity
    {
        public WiFiSecurityType SecurityType { get; set; }
        public bool IsWpsSupported { get; set; }

        /// <summary>
        /// The passphrase is ignored here, while the platform keeps it for the next connection and
        /// throws ArgumentNullException on null.
        /// </summary>
        public void SetPassphrase(string passphrase)
        {
        }
    }
}
