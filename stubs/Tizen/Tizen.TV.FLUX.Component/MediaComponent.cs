// Stand-in for the TV UI framework's media component: a tile that shows a main content view (video) over
// its thumbnail; showing and hiding only switch the content view's visibility.
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class MediaComponent : Component
    {
        private View mainContentView;

        public MediaComponent(string preset)
        {
            Preset = preset;
        }

        public string VoiceInteractionName { get; set; }
        public string AlternativeResourceURL { get; set; }

        public View MainContentView
        {
            get => mainContentView;
            set
            {
                if (mainContentView != null && mainContentView.GetParent() == this)
                {
                    Remove(mainContentView);
                }
                mainContentView = value;
                if (mainContentView != null)
                {
                    Add(mainContentView);
                }
            }
        }

        public void ShowMainContent() => mainContentView?.Show();

        public void ShowMainContentWithTime(int delay, int duration) => mainContentView?.Show();

        public void HideMainContent() => mainContentView?.Hide();
    }
}
