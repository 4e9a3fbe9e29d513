// Stand-in for the TV UI framework's image box: loads nothing; its URL shows in the printed tree.
namespace Tizen.TV.FLUX.Component
{
    public class ImageBox : Component
    {
        public ImageBox()
        {
        }

        public ImageBox(string presetName)
        {
            Preset = presetName;
        }

        public string ResourceUrl { get; set; } = "";

        internal override string TreeUrl => ResourceUrl;
    }
}
