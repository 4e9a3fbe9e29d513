// Stand-in for the TV UI framework's bottom popup.
namespace Tizen.TV.FLUX.Component
{
    public class PopupBottom : PopupBase
    {
        public PopupBottom(string preset = "P_PopupBasicBottom_01") : base(preset)
        {
        }
    }
}
