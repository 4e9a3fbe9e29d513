// Stand-in for a saved Wi-Fi network's configuration: its name and security type as given.
namespace Tizen.Network.WiFi
{
    public class WiFiConfiguration
    {
        public WiFiConfiguration(string name, string passPhrase, WiFiSecurityType type)
        {
            Name = name;
            SecurityType = type;
        }

        public string Name { get; }
        public WiFiSecurityType SecurityType { get; }
    }
}
