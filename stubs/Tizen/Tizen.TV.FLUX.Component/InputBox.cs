// Stand-in for the TV UI framework's input box types: input methods and capitalisation.
namespace Tizen.TV.FLUX.Component
{
    public class InputBox : Component
    {
        public enum InputMethodTypes
        {
            Normal,
            NUMBER,
            NORMAL_NO_AUTOMATIC_HIDE,
            Password,
        }

        public enum AutoCapitalTypes
        {
            None,
            WordType,
            SentenceType,
            AllCharacterType,
        }
    }
}
