using Tizen.TV.FLUX;
using Tizen.TV.System;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Speaks popup texts while the screen reader is on.
    /// </summary>
    class LaunchPluginTTSWrapper
    {
        private static readonly LaunchPluginTTSWrapper instance = new LaunchPluginTTSWrapper();

        public static LaunchPluginTTSWrapper GetInstance() => instance;

        public bool IsTtsOn()
        {
            Vconf.GetBool("db/setting/accessibility/tts", out bool on);
            return on;
        }

        /// <summary>With append false, what is being spoken stops first.</summary>
        public void Play(string text, bool append)
        {
            if (!append)
            {
                TTSPlayer.Instance.Stop();
            }
            TTSPlayer.Instance.Play(text);
        }
    }
}
