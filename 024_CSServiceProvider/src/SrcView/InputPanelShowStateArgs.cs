/*
 * Event arguments carrying one flag, IsIMEShow, taken from the constructor and settable
 * afterwards.
 */
namespace CSServiceProvider.SrcView
{
    using System;

    public class InputPanelShowStateArgs : EventArgs
    {
        public bool IsIMEShow { get; set; }

        public InputPanelShowStateArgs(bool isShow)
        {
            IsIMEShow = isShow;
        }
    }
}
