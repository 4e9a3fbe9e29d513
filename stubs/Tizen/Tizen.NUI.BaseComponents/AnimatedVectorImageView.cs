// Stand-in for NUI's animated vector image view: plays nothing; its resource URL shows in the
// printed tree.
namespace Tizen.NUI.BaseComponents
{
    public class AnimatedVectorImageView : ImageView
    {
        public AnimatedVectorImageView()
        {
        }

        public string ResourceURL
        {
            get => ResourceUrl;
            set => ResourceUrl = value;
        }
    }
}
