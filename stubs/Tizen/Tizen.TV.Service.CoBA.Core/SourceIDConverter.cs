// Stand-in for the CoBA core's source types and their component class ids ("s/source.<type>").
namespace Tizen.TV.Service.CoBA.Core
{
    public enum SourceType
    {
        TV = 0,
        HDMI = 1,
        AV = 2,
        COMPONENT = 3,
        USB = 4,
        DLNA = 5,
    }

    public static class SourceIDConverter
    {
        public static string SourceClassID(SourceType type) => "s/source." + type.ToString().ToLowerInvariant();
    }
}
