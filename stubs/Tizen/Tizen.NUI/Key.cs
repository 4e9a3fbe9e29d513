// Stand-in for NUI's Key: a remote key press or release.
namespace Tizen.NUI
{
    public class Key
    {
        public enum StateType
        {
            Down,
            Up,
            Unknown,
        }

        public Key()
        {
        }

        public Key(string keyName, StateType state)
        {
            KeyPressedName = keyName;
            KeyPressed = keyName;
            LogicalKey = keyName;
            State = state;
        }

        public string KeyPressedName { get; set; }
        public string KeyPressed { get; set; }
        public string LogicalKey { get; set; }
        public StateType State { get; set; }
        public int KeyCode { get; set; }
        public uint Time { get; set; }
        public string DeviceClass { get; set; } = "";
        public string DeviceSubClass { get; set; } = "";
        public string DeviceName { get; set; } = "";
    }
}
