/*
 * Keeps one process-wide agent that turns clipboard, drag-and-drop and connection activity into
 * analytics events sent through a single DiveLogSender. Each transfer method normalises the data
 * type, builds the entries, then packs and sends at once. Connection reporting spans several
 * calls: CampMultiControlConnection marks the start, AddDevice records peers, HostDevcieId names
 * the host, and SendConnectionInfo splits devices into host and guests, sends the end event and
 * clears that state for the next connection.
 */
using MultiControlApp.Common;
using MultiControlApp.MultiControl;
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.System;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.DataAnalytics
{
    public class KPIAgent
    {
        /// <summary>
        /// Suffixes that tell image data sent as bytes ("IMAGEB") from image data sent as a file
        /// ("IMAGEF"); other types pass unchanged.
        /// </summary>
        const string POSTFIX_IMAGE_BINARY = "B";
        const string POSTFIX_IMAGE_FILE = "F";
        /// <summary>
        /// Filled by Classify and cleared after each connection report; DiveLogSender sorts it in
        /// place when writing it.
        /// </summary>
        private List<DeviceType> guests = new List<DeviceType>();
        private MyRole myRole;
        /// <summary>
        /// Empty means this device is the host; otherwise it is matched against the ids given to
        /// AddDevice.
        /// </summary>
        public string HostDevcieId { get; set; } = string.Empty;
        private ILogSender diveLogSender;
        private ILogSender saLogSender;
        /// <summary>
        /// Peers recorded for the current connection as (id, type) pairs, kept without duplicates.
        /// </summary>
        private List<(String, DeviceType)> devices = new List<(String, DeviceType)>();

        private DeviceType myDeviceType;
        private DeviceType host;

        private static KPIAgent? _instance;

        /// <summary>
        /// Created lazily on first access; the constructor reads this device's type once, so later
        /// profile changes are not picked up.
        /// </summary>
        public static KPIAgent Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new KPIAgent();
                return _instance;
            }
        }

        private KPIAgent()
        {
            diveLogSender = new DiveLogSender();
            saLogSender = null;
            myDeviceType = DeviceProfile.Instance.MyDeviceType;
            myRole = MyRole.Instance;

            // The handler only logs role changes.
            myRole.RoleChangedEvent += Instance_RoleChangedEvent;
        }

        private void Instance_RoleChangedEvent(Role before, Role after)
        {
            Logger.Info($"KPI IMPLEMENTATION {before} => {after}");
        }

        public void SendCopy(DeviceType deviceType, string dataType)
        {
            // Uppercasing lets "image" and "Image" both match the IMAGE check below.
            dataType = dataType.ToUpperInvariant();
            if (dataType.Equals("IMAGE"))
                dataType += POSTFIX_IMAGE_BINARY;
            diveLogSender.AddCopy(deviceType, dataType)
                .AddAppId(GetCurrentFullScreenApplication());
            diveLogSender.PackMessage().Send();
        }

        public void SendDrag(DeviceType toDeviceType, string dataType)
        {
            dataType = dataType.ToUpperInvariant();
            if (dataType.Equals("IMAGE"))
                dataType += POSTFIX_IMAGE_BINARY;
            // A drag goes from this device to the target, while the drop methods below swap the
            // order so the other device is the source.
            diveLogSender.AddDrag(myDeviceType, toDeviceType, dataType)
                .AddAppId(GetCurrentFullScreenApplication());
            diveLogSender.PackMessage().Send();
        }

        public void SendDrop(DeviceType fromDeviceType, string dataType)
        {
            dataType = dataType.ToUpperInvariant();
            if (dataType.Equals("IMAGE"))
                dataType += POSTFIX_IMAGE_BINARY;
            diveLogSender.AddDrag(fromDeviceType, myDeviceType, dataType)
                .AddAppId(GetCurrentFullScreenApplication());
            diveLogSender.PackMessage().Send();
        }

        public void SendDropFile(DeviceType fromDeviceType, string dataType)
        {
            dataType = dataType.ToUpperInvariant();
            // File drops use the file suffix instead of the binary one.
            if (dataType.Equals("IMAGE"))
                dataType += POSTFIX_IMAGE_FILE;
            diveLogSender.AddDrag(fromDeviceType, myDeviceType, dataType)
                .AddAppId(GetCurrentFullScreenApplication());
            diveLogSender.PackMessage().Send();
        }

        public void SendDropFailExceedCapacity(DeviceType fromDeviceType, string dataType)
        {
            dataType = dataType.ToUpperInvariant();
            if (dataType.Equals("IMAGE"))
                dataType += POSTFIX_IMAGE_FILE;
            // The error entry is appended after the app id, so the packed text ends in
            // ";error=1}".
            diveLogSender.AddDrag(fromDeviceType, myDeviceType, dataType)
                .AddAppId(GetCurrentFullScreenApplication())
                .AddError("1");//file size exceed
            diveLogSender.PackMessage().Send();
        }

        public void AddDevice(string deviceId, DeviceType deviceType)
        {
            // Tuple equality compares both id and type, so the same id with another type is stored
            // as a second entry.
            if (devices.Contains((deviceId, deviceType)))
            {
                return;
            }
            devices.Add((deviceId, deviceType));
        }

        public void CampMultiControlConnection()
        {
            diveLogSender.ConnectionEstablish();
            return;
        }

        public void SendConnectionInfo()
        {
            // Classify must fill host and guests before ConnectionWithDraw writes them, and the
            // reset comes last so the next connection starts empty.
            Classify();

            diveLogSender.ConnectionWithDraw(host, guests);
            diveLogSender.PackMessage().Send();
            ResetConnectionInfo();
        }

        #region ## private method
        private void Classify()
        {
            // With no host id this device is the host; otherwise it joins the guests and the host
            // comes from the matching record below. If no record matches, host keeps its previous
            // value, DEVICE_TYPE_MONITOR once a reset has run.
            if (HostDevcieId == String.Empty)
            {
                host = myDeviceType;
            }
            else
            {
                guests.Add(myDeviceType);
            }

            foreach (var device in devices)
            {
                if (device.Item1 == HostDevcieId)
                {
                    host = device.Item2;
                }
                else
                    guests.Add(device.Item2);
            }
        }

        /// <summary>
        /// Clears everything Classify reads and writes, so the next connection begins with no
        /// recorded devices and no host id.
        /// </summary>
        private void ResetConnectionInfo()
        {
            HostDevcieId = string.Empty;
            host = DeviceType.DEVICE_TYPE_MONITOR;
            devices.Clear();
            guests.Clear();
        }

        private string GetCurrentFullScreenApplication()
        {
            // Reads the platform's current full-screen app id from vconf; it fills the appid entry
            // of each transfer event.
            string appId = Vconf.GetString("memory/appfw/current_fullscreen_appid");
            Logger.Info("cur fullscreen app = " + appId);
            return appId;
        }
        #endregion ## private method
        #region for UT
        /// <summary>
        /// Test hooks that expose or set the private state and steps.
        /// </summary>
        public List<DeviceType> GetGuestsTest() => guests;
        public DeviceType GetHostTest() => host;
        public void SetMyDeviceTypeTest(DeviceType type) => myDeviceType = type;
        public void ClassifyTest() => Classify();
        public void ResetConnectionInfoTest() => ResetConnectionInfo();
        #endregion for UT
    }
}
