// Stand-in for NUI's animated vector image view: plays nothing; its resource URL shows in the
// printed tree.
namespace Tizen.NUI.BaseComponents
{
    public class AnimatedVectorImageView : ImageView
    {
        public AnimatedVectorImageView()
        {
        }

        public enum RepeatModes
        {
            Restart,
            Reverse,
        }

        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
        }

        public RepeatModes RepeatMode { get; set; }
        public int RepeatCount { get; set; }
        public bool IsPlaying { get; private set; }

        /// <summary>Raised when code raises it: the stand-in loads no resource.</summary>
        public event global::System.EventHandler ResourcesLoaded;

        public void Play() => IsPlaying = true;

        public void Stop(EndActions endAction = EndActions.Cancel) => IsPlaying = false;

        public string ResourceURL
        {
            get => ResourceUrl;
            set => ResourceUrl = value;
        }
    }
}
