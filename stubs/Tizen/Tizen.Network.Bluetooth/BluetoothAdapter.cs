// Stand-in for the Bluetooth adapter: on when the device store's "bluetooth/enabled" is true.
namespace Tizen.Network.Bluetooth
{
    public static class BluetoothAdapter
    {
        public static bool IsBluetoothEnabled => DeviceStore.GetBool("bluetooth/enabled");
    }
}
