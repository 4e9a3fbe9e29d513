using Tizen.TV.FLUX;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Reads the pages' texts aloud through the TV UI framework's TTS player, only while the screen
    /// reader setting is on. Mode says why a text is read; ContentPosition where it sits in the
    /// reading order.
    /// </summary>
    public static class TtsPlayer
    {
        public enum Mode
        {
            TTS_MODE_FORCE_NONE,
            TTS_MODE_FORCE_QUEUE,
            TTS_MODE_FORCE_IGNORE_ONCE,
            TTS_MODE_BUNDLE_FORCE_QUEUE,
            TTS_MODE_SETUP_FORCE_INTERRUPT,
            TTS_MODE_UPDATE_CURRENT,
            TTS_MODE_RECENT_APP,
            TTS_MODE_BUTTON,
            DelayBeforeRead,
            NoDelayBeforeRead,
            EDIT_LIST,
            EDIT_LIST_MOVABLE_LAUNCHER,
            FocusOnOff,
            FocusingGroup,
            FocusingItem,
            GETTING_LIST,
            Interaction,
            LIST,
            LastFocusTTS,
            LeftRightNavi,
            UpDownNavi,
            StatusChange,
            Swipe,
            SwitchTileType,
            UnFocusing,
        }

        public enum ContentPosition
        {
            URGENT,
            PRIORITY_0,
            CENTER,
            Bottom,
            BACK,
            TWO_ROW,
            SettingAppsAutoUpdate,
        }

        private const string VCONF_TTS = "db/setting/accessibility/tts";

        /// <summary>True while the screen reader setting is on.</summary>
        public static bool FlagEnable()
        {
            return Vconf.GetBool(VCONF_TTS);
        }

        public static void Play(string text, ContentPosition position)
        {
            if (!FlagEnable() || string.IsNullOrEmpty(text))
            {
                return;
            }
            TTSPlayer.Instance.Play(text);
        }
    }
}
