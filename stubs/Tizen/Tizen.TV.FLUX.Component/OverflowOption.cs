// Stand-in for the FLUX text components' overflow options (values of a TextBox's OverflowOption).
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public static class OverflowOption
    {
        public const int Wrap = FluxView.OverflowOptionType.WrapWord;
    }
}
