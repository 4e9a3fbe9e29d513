// Stand-in for the FLUX text components' overflow options (values of a TextBox's OverflowOption).
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public static class OverflowOption
    {
        public const int Clip = FluxView.OverflowOptionType.Clip;
        public const int Ellipsis = FluxView.OverflowOptionType.Ellipsis;
        public const int Wrap = FluxView.OverflowOptionType.WrapWord;
        public const int Marquee = FluxView.OverflowOptionType.Marquee;
    }
}
