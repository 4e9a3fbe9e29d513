// Stand-in for the AV output control daemon: the home set is kept in the device store ("avoc/new_home").
namespace Tizen.TV.System.Avoc
{
    public static class Avocd
    {
        public static int AvocSetNewHome(int home)
        {
            DeviceStore.Set("avoc/new_home", home.ToString());
            return 0;
        }
    }
}
