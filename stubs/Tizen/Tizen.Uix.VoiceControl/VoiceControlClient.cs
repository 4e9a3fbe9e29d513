// Stand-in for the platform's voice control client: its language is the device store's
// "voicecontrol/language".
namespace Tizen.Uix.VoiceControl
{
    public enum State
    {
        None,
        Initialized,
        Ready,
    }

    public static class VoiceControlClient
    {
        public static State State { get; private set; } = State.None;

        public static string CurrentLanguage => DeviceStore.GetString("voicecontrol/language");

        public static void Initialize() => State = State.Initialized;

        public static void Deinitialize() => State = State.None;
    }
}
