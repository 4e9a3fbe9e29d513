// Stand-in for the TV UI framework's input box inside an input field, with its input method and
// capitalisation types.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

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
            Word,
            Sentence,
            WordType,
            SentenceType,
            AllCharacterType,
        }

        public enum InputPanelMetaKey
        {
            ReturnKey,
        }

        public bool Ellipsis { get; set; }

        public void SetFocus()
        {
            View target = this;
            while (target != null && !target.Focusable) target = target.Parent;
            if (target != null) FocusManager.Instance.SetCurrentFocusView(target);
        }
    }
}
