// Stand-in for the TV's feature configuration: a custom key reads the device store's value of that key.
namespace Tizen.TV.System.Config
{
    public static class system_info
    {
        public static bool GetCustomBoolean(string key) => DeviceStore.GetBool(key);
        public static int GetCustomInt(string key) => DeviceStore.GetInt(key);
    }
}
