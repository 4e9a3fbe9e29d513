// Stand-in for the TV's model configuration, over the stand-in host's DeviceStore
// ("config/" and the key).
namespace Tizen.TV.System.Config
{
    public static class system_info
    {
        public static int GetCustomInt(string key) => DeviceStore.GetInt("config/" + key);

        public static bool GetCustomBoolean(string key) => DeviceStore.GetBool("config/" + key);
    }
}
