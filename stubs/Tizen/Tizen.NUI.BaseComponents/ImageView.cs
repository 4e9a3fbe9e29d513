// Stand-in for NUI's ImageView: loads nothing; its resource URL shows in the printed tree.
namespace Tizen.NUI.BaseComponents
{
    public class ImageView : View
    {
        public ImageView()
        {
        }

        public ImageView(string url)
        {
            ResourceUrl = url;
        }

        public string ResourceUrl { get; set; } = "";

        internal override string TreeUrl => ResourceUrl;
    }
}
