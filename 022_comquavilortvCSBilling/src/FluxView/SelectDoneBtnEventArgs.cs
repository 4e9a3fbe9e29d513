using System;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Event data for the Done button, holding the entered text and the caller's state.
    /// </summary>
    public class SelectDoneBtnEventArgs : EventArgs
    {
        //Needn't contain view data. Contain user data and input string
        public string InputString { get; set; }
        public object UserData { get; set; }

        /*▲SelectDoneBtnEventArgs▲*/
        public SelectDoneBtnEventArgs(string inputString, object userData)
        {
            InputString = inputString;
            UserData = userData;
        }
    }
}
