/*
 * Defines the kinds of result an input-field entry can report, and event arguments that carry that
 * result together with the entered text. Both default to CancelEvent and an empty string.
 */
namespace CSServiceProvider.SrcView {
    using System;

    public enum InputFieldEventType { 
        CancelEvent,
        OkEvent,
        DoneEvent,
        EmptyEvent,
        HideByOthers,
        RequestRegionList
    }
    public class ImeEntryViewArgs : EventArgs
    {
        public InputFieldEventType eType;
        public string inputText;  

        public ImeEntryViewArgs(InputFieldEventType _type = InputFieldEventType.CancelEvent, string _inputText= "")
        {
            eType = _type;
            inputText = _inputText;
        }
    }

}
