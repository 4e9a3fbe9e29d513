// Stand-in for the TV's ini configuration, over the stand-in host's DeviceStore
// ("tvconfig/<section>/<key>").
namespace TVConfigItem
{
    public class TVConfigIni
    {
        public static TVConfigIni Instance { get; } = new TVConfigIni();

        public bool SetBoolByKey(int id, string key, string section, bool value)
        {
            Tizen.DeviceStore.Set("tvconfig/" + section + "/" + key, value);
            return true;
        }
    }
}
