// Stand-in for the TV UI framework's toast popup: its message shows in the printed tree.
namespace Tizen.TV.FLUX.Component
{
    public class PopupToast : PopupBase
    {
        public PopupToast(string preset = "P_PopupToast_01") : base(preset)
        {
        }
    }
}
