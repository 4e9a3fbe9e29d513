// Stand-in for the TV UI framework's bottom popup.
namespace Tizen.TV.FLUX.Component
{
    public class PopupBottom : PopupBase
    {
        public PopupBottom(string presetName = null)
        {
            Preset = presetName;
        }
    }
}
