/*
 * Holds a discovered device's name, address and type, and stores the numeric device ID as its
 * decimal string; all properties stay settable after construction.
 */
using MultiControlApp.Data;

namespace MultiControlApp.MCF
{
    class DeviceDiscoverEventHandlerArgs
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Type { get; set; }
        public string DeviceID { get; set; }

        public DeviceDiscoverEventHandlerArgs(string name, string address, string type, int deviceId)
        {
            Name = name;
            Address = address;
            Type = type;
            DeviceID = deviceId.ToString();
        }
    }
}
