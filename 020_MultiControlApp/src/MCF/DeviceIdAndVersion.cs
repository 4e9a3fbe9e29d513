/*
 * Lazily created singleton that holds this device's ID and its multi-control version record.
 * Create must run before SetMyDeviceID, which writes the ID into MyselfMCVersion. SetMyDeviceID
 * reads the ID from the service's current device and falls back to the text "NULL" when there is
 * none. It then registers the ID, together with the local device type, in the layout manager.
 */
using System;
using Quavilor.Tizen.Mcf;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.MultiControl;
using static System.FormattableString;

namespace MultiControlApp.MCF
{
    sealed class DeviceIdAndVersion
    {
        public static string MyDeviceID { get; private set; } = string.Empty;
        public MCVersion MyselfMCVersion { get; private set; }

        private static DeviceIdAndVersion _instance;
        
        public static DeviceIdAndVersion Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new DeviceIdAndVersion();
                return _instance;
            }
        }

        public void Create(string deviceId)
        {
            Logger.Info($"deviceId {deviceId}");
            MyselfMCVersion = new MCVersion(
                deviceId,
                MCSpecification.MCProtocolVersion(),
                MCSpecification.MCSupportedFeatures()
            );
        }

        public string SetMyDeviceID()
        {
            try
            {
                Logger.Start("START");
                Device thisDevice = Service.ThisDevice;

                // If Create has not run, the next line throws after MyDeviceID is already set, so
                // the layout manager is never told; the catch only logs it, and the ID is still
                // returned.
                MyDeviceID = thisDevice?.Id.ToString() ?? "NULL";

                MyselfMCVersion.DEVICE_ID = MyDeviceID;

                Logger.Info($"My Device is {MyDeviceID}, type from mcf : {thisDevice?.Type}, local : {DeviceProfile.Instance.MyDeviceType}");
                LayoutManager.Instance.SetMyDevice(MyDeviceID, DeviceProfile.Instance.MyDeviceType);
            }
            catch (Exception e)
            {
                Logger.Error("Exception occurred in SetMyDeviceID " + e.Message + " " + e.StackTrace);
            }
            return MyDeviceID;
        }

    }
}
