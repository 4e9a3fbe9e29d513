using System;

namespace  com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Event data for a cancel or Return key press. UserData passes through unchanged.
    /// </summary>
    public class SelectCancelAndPressReturnKeyEventArgs : EventArgs
    {
        //Needn't contain view data. Just contain user data
        public object UserData { get; set; }

        /*▲SelectCancelAndPressReturnKeyEventArgs▲*/
        public SelectCancelAndPressReturnKeyEventArgs(object userData)
        {
            UserData = userData;
        }
    }
}
