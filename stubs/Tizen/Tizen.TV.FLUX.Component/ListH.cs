// Stand-in for the TV UI framework's horizontal list.
namespace Tizen.TV.FLUX.Component
{
    public class ListH : ListBase
    {
        public ListH(string preset = "P_ListH_01")
        {
            Preset = preset;
        }
    }
}
