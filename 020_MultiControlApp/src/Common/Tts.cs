/*
 * Initializes the TTS wrapper once, before first use, then speaks given text.
 */
using Tizen.TV.Service.Flux.SAF;

namespace MultiControlApp.Common
{
    public static class Tts
    {
        static Tts() => TtsWrapper.GetInstance().Init();
        public static void Play(string content) => TtsWrapper.GetInstance().Play(content, false);
    }
}
