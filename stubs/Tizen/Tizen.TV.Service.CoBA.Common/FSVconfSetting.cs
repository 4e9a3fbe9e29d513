// Stand-in for the CoBA service library's TV setting writes over vconf.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSVconfSetting
    {
        /// <summary>Turns picture-in-picture off: "db/menu/picture/pip/onoff" becomes 0.</summary>
        public static void TurnOffPIP() => Tizen.TV.System.Vconf.SetInt("db/menu/picture/pip/onoff", 0);
    }
}
