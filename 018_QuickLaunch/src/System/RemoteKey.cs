/*
 * Holds key-name constants that key handlers compare with NUI's Key.KeyPressedName, as
 * TwoButtonPopupView does for Back and Exit.
 */
namespace QuickLaunch.System
{
    internal class RemoteKey
    {
        public const string KEY_BACK = "XF86Back";
        public const string KEY_CANCEL = "Cancel";
        public const string KEY_ENTER = "Return";
        public const string KEY_SELECT = "Select";
        public const string KEY_EXIT = "XF86Exit";

        /// <summary>
        /// These names have the XF86 prefix used for remote-control keys, like Back and Exit above.
        /// </summary>
        public const string KEY_CAPTION = "XF86Caption";
        public const string KEY_MORE = "XF86More";
        public const string KEY_HOME = "XF86Home";
        public const string KEY_CH_UP = "XF86RaiseChannel";
        public const string KEY_CH_DOWN = "XF86LowerChannel";
        public const string KEY_ANDROID_MENU = "XF86AndroidMenu";
        public const string KEY_VOICE = "XF86BTVoice";
        public const string KEY_CHANNEL_GUIDE = "XF86ChannelGuide";

        /// <summary>
        /// The arrow keys use plain names with no XF86 prefix.
        /// </summary>
        public const string KEY_UP = "Up";
        public const string KEY_DOWN = "Down";
        public const string KEY_LEFT = "Left";
        public const string KEY_RIGHT = "Right";
    }
}
