// Stand-in for the TV UI framework's TTS player: what it would speak is written to the log.
namespace Tizen.TV.FLUX
{
    public class TTSPlayer
    {
        public static TTSPlayer Instance { get; } = new TTSPlayer();

        public void Play(string text)
        {
            Log.Write("I", "TTS", "speak " + text);
        }

        public void Stop()
        {
            Log.Write("I", "TTS", "stop");
        }
    }
}
