// Stand-in for the TV UI framework's base of the bottom and toast popups (a popup with a message).
namespace Tizen.TV.FLUX.Component
{
    public class PopupToastBase : PopupBase
    {
        public PopupToastBase(string preset) : base(preset)
        {
        }
    }
}
