/*
 * Event arguments carrying one untyped UserData object given at construction, which receivers must
 * cast themselves.
 */
namespace CSServiceProvider.SrcView
{
    using System;

    public class SelectCancelAndPressReturnKeyEventArgs : EventArgs
    {
        public object UserData { get; set; }

        public SelectCancelAndPressReturnKeyEventArgs(object userData)
        {
            UserData = userData;
        }
    }
}
