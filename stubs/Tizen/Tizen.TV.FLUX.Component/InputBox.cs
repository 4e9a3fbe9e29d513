// Stand-in for the TV UI framework's input box settings: capitalisation, input method and the
// on-screen keyboard's meta keys.
namespace Tizen.TV.FLUX.Component
{
    public class InputBox : Component
    {
        public enum AutoCapitalTypes
        {
            None,
            Word,
            Sentence,
            AllCharacter,
        }

        public enum InputMethodTypes
        {
            None,
            Default,
            Number,
            Email,
            Url,
            Password,
        }

        public enum InputPanelMetaKey
        {
            Send,
            Done,
            Search,
        }
    }
}
