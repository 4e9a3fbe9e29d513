// Stand-in for the CoBA service library's system properties: the platform year comes from the
// device store ("systeminfo/tizen_year").
namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSSystemProperty
    {
        public static string TizenYear => DeviceStore.GetString("systeminfo/tizen_year");
    }
}
