// Stand-in for the platform's feedback player (sound and vibration patterns): a play is written to the log.
namespace Tizen.System
{
    public enum FeedbackType
    {
        All,
        Sound,
        Vibration,
    }

    public class Feedback
    {
        public void Play(FeedbackType type, string pattern)
        {
            Log.Write("I", "FEEDBACK", "play " + type + " " + pattern);
        }

        public void Stop()
        {
            Log.Write("I", "FEEDBACK", "stop");
        }
    }
}
