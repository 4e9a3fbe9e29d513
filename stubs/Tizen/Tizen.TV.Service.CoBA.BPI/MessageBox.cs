// Stand-in for the CoBA business-plug-in interface's message box request: its texts, images, buttons and kind.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    public enum MessageBoxType
    {
        Normal,
    }

    public class MessageBoxButton
    {
        private readonly string text;
        private readonly Action handler;

        public MessageBoxButton(string text, Action handler)
        {
            this.text = text;
            this.handler = handler;
        }

        public string Text() => text;
        public Action Handler() => handler;
    }

    public class MessageBox
    {
        /// <summary>The kinds of message box a component asks for (the apps widget's numbers).</summary>
        public enum TYPE
        {
            DELETE_DISABLED = 1,
            DELETE_CONFIRM_POPUP = 4,
            LOCK_DISABLED = 6,
        }

        private readonly string title;
        private readonly string contents;
        private readonly List<MessageBoxButton> buttons = new List<MessageBoxButton>();

        public MessageBox(string title, string contents)
        {
            this.title = title;
            this.contents = contents;
        }

        public void AddButton(MessageBoxButton button) => buttons.Add(button);

        public string Title() => title;
        public string Contents() => contents;
        public int FocusButtonIndex() => 0;
        public string Image() => null;
        public string Icon() => null;
        public DimType GetDimType() => DimType.Full;
        public List<MessageBoxButton> ListButtons() => buttons;
        public MessageBoxType Type() => MessageBoxType.Normal;
        public List<string> ExtraContents() => null;
    }
}
