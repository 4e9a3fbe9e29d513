using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// The home's hold on the TV service: the source it shows, its audio and video mutes and the
    /// full-screen app it came from. Requests are written to the log.
    /// </summary>
    public class TVServiceController
    {
        private static readonly TVServiceController instance = new TVServiceController();

        public static TVServiceController GetInstance()
        {
            return instance;
        }

        /// <summary> The source the home shows (an out-of-range value when none) </summary>
        public Source CurrentSource { get; set; } = (Source)(-1);

        /// <summary> The app that was in full screen before the home </summary>
        public string PreviousFullScreenApp { get; set; }

        /// <summary> The video canvas the home's tiles show the TV picture in </summary>
        public Tizen.TV.FLUX.VideoCanvasView CurrentVideoCanvasView { get; set; }

        public void DeactivateSource()
        {
            FSLogger.InfoC("DeactivateSource %s1", s1: CurrentSource.ToString());
            CurrentSource = (Source)(-1);
        }

        public void ConnectToVideo(bool connect, bool withAudio = true)
        {
            FSLogger.InfoC("ConnectToVideo %s1 %s2", s1: connect ? "T" : "F", s2: withAudio ? "T" : "F");
        }

        public void MuteAV(int mute)
        {
            FSLogger.InfoC("MuteAV %d1", mute);
        }

        public void MuteAudio(int mute)
        {
            FSLogger.InfoC("MuteAudio %d1", mute);
        }

        public void MuteVideo(int mute, bool withBlack)
        {
            FSLogger.InfoC("MuteVideo %d1 %s1", mute, s1: withBlack ? "T" : "F");
        }

        public void TvsExclusiveAVSession(bool exclusive)
        {
            FSLogger.InfoC("TvsExclusiveAVSession %s1", s1: exclusive ? "T" : "F");
        }
    }
}
