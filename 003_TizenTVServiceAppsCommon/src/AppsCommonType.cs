namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Kinds the Apps tab passes around: the option indexes of AppsCommonFunction.CheckOptionAvailable
    /// and the message kinds sent to the widget.
    /// </summary>
    public static class AppsCommonType
    {
        public const int App_Option_Delete = 0;
        public const int APP_Option_Display_Detail = 2;
        public const int App_Option_Lock = 3;
        public const int App_Option_AddToHome = 6;
        public const int App_Option_ReInstall = 7;

        public enum AppsCommonMessageType
        {
            MESSAGE_BOX = 6,
        }
    }
}
