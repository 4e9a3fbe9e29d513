// Stand-in for the TV UI framework's vertical scroll view.
namespace Tizen.TV.FLUX.Component.Extension
{
    public class NScrollViewV : NScrollView
    {
        public NScrollViewV(string preset = "P_NScrollViewV_01") : base(preset)
        {
        }
    }
}
