// Stand-in for the TV UI framework's bottom popup.
namespace Tizen.TV.FLUX.Component
{
    public class PopupBottom : PopupToastBase
    {
        public PopupBottom(string preset = "P_PopupBasicBottom_01") : base(preset)
        {
        }
    }
}
