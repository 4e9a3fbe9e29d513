namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Ids, screen figures and the enums shared by the managers and views.
    /// </summary>
    public static class CommonDefine
    {
        public const string APP_ID = "com.quavilor.tv.cnvoice-assistant";

        /// <summary>
        /// The voice assistant this program belongs to; any other default assistant ends it.
        /// </summary>
        public const string BIXBY_VA_APP_ID = "org.tizen.voice-app";

        /// <summary>
        /// Screen size in layout units; ViewManager sets it from the root layout and on rotation.
        /// </summary>
        public static class UI
        {
            public const int LANDSCAPE_SCREEN_WIDTH = 240;
            public static int SCREEN_WIDTH_UNIT = LANDSCAPE_SCREEN_WIDTH;
            public static int SCREEN_HEIGHT_UNIT = 135;
            public static Orientation ORIENTATION = Orientation.Landscape;
        }

        public enum Orientation
        {
            Landscape,
            Portrait,
            Horizontal = Landscape,
            Full,
        }

        public enum MessagePortEventType
        {
            Unknown,
            ShowView,
            AppLaunched,
            TTSFinished,
            Select,
            PageOperation,
            FarFieldCmd,
        }

        public enum ViewResultType
        {
            Success,
            Pending,
            Error,
            Invalid_Location,
            Invalid_Date,
        }

        public enum FarFieldCmd
        {
            Exit,
        }

        public enum ListType
        {
            SSO,
            SOURCE,
            RESET,
            IOT,
        }

        public enum toastPopupType
        {
            NoWakeup,
            NotInstall,
            QA,
            IOT,
            QRError,
        }

        public enum WeatherType
        {
            WeatherToday,
            WeatherWeek,
            WeatherFuture,
            WeatherIndex,
            WeatherIndexItem,
            WeatherMoment,
        }
    }
}
