// Stand-in for the SAF text-to-speech wrapper: what it would say is written to the log ("TTS").
namespace Tizen.TV.Service.Flux.SAF
{
    public class TtsWrapper
    {
        private static readonly TtsWrapper instance = new TtsWrapper();

        public static TtsWrapper GetInstance() => instance;

        public void Init()
        {
        }

        public void Play(string text, bool append)
        {
            Log.Write("I", "TTS", text);
        }
    }
}
