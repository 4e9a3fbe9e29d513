using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Reads texts aloud while the TV's screen reader is on.
    /// </summary>
    public class VoiceGuideMgr
    {
        /// <summary>Longest text read at once, in bytes.</summary>
        public const int TTS_MAX_LENGTH = 2000;

        public static VoiceGuideMgr Instance { get; } = new VoiceGuideMgr();

        public bool IsFirstEnterIntoApps { get; set; } = true;
        public bool IsBackIntoApps { get; set; } = false;
        public bool IsFirstEnterInfoDetail { get; set; } = false;

        public int GetTtsMaxLength()
        {
            return TTS_MAX_LENGTH;
        }

        /// <summary>
        /// Reads the text; with stopPrevious false it is queued after what is being read.
        /// </summary>
        public void VoiceGuide(string text, bool stopPrevious = true)
        {
            if (!DeviceInfo.Instance.TTSOn || string.IsNullOrEmpty(text))
            {
                return;
            }
            AppsLogger.Log("tts: " + text);
            if (stopPrevious)
            {
                TTSPlayer.Instance.Stop();
            }
            TTSPlayer.Instance.Play(text);
        }
    }
}
