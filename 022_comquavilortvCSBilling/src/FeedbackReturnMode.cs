namespace com.quavilor.tv.CSBilling
{
    /// <summary>
    /// What a popup's button, Back and timeout do: Exit ends billing, Back returns to the view.
    /// </summary>
    public enum PopupFeedbackReturnCode
    {
        Exit = 0,
        Back = 1,
        CancelExit = 2,
    }

    /// <summary>
    /// The popup's single OK button: it returns to the view.
    /// </summary>
    public enum PopupButtonType
    {
        PopupOk = PopupFeedbackReturnCode.Back,
    }

    /// <summary>
    /// Feedback codes a view passes to its popup. Cancel ends billing like a server action code 0;
    /// Ok and eBack return to the view; NONE asks for nothing.
    /// </summary>
    public static class FeedbackReturnMode
    {
        public const int NONE = -1;
        public const int Cancel = (int)PopupFeedbackReturnCode.Exit;
        public const int Ok = (int)PopupFeedbackReturnCode.Back;
        public const int eBack = (int)PopupFeedbackReturnCode.Back;
    }
}
