// Stand-in for the TV's Bluetooth audio: no speaker has been connected here; a reconnect request is
// written to the log.
using System.Collections.Generic;

namespace Tizen.TV.Network.BluetoothDevice
{
    public class BluetoothSpeakerInfo
    {
        public string Name { get; set; } = "";
        public int IconType { get; set; }
    }

    public class LastBluetoothSpeaker
    {
        public BluetoothSpeakerInfo Info { get; set; } = new BluetoothSpeakerInfo();
    }

    public class BluetoothAudio
    {
        public List<LastBluetoothSpeaker> GetLastConnectedSpeakerInfo() => new List<LastBluetoothSpeaker>();

        public void ConnectLastBluetoothSpeakers(bool showPopup)
        {
            Log.Write("I", "BLUETOOTH", "connect last speakers");
        }
    }
}
