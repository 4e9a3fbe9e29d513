/*
 * Speaks quick-launch announcements through a TTSWraper: entrance summaries built from localized
 * strings with a count and a name, and announcements when focus moves. Initialize must run before
 * any Play method, because it is the only place the wrapper is created. Terminate does nothing.
 * Every announcement is played with ContentPosition.Total.
 */
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.TextResource;

namespace QuickLaunch.TTS
{
    using TextResource = QuickLaunch.TextResource.TextResource;

    internal class TTSManager : Singleton<TTSManager>
    {
        TTSWraper ttsWrapper;

        public TTSManager()
        {
        }

        /// <summary>
        /// Calling this more than once keeps the first wrapper.
        /// </summary>
        public void Initialize()
        {
            if (ttsWrapper == null)
            {
                ttsWrapper = new TTSWraper();
            }
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Unlike the focus methods, this has no empty-string check.
        /// </summary>
        public void Play(string contents)
        {
            QDebug.print("Play " + contents);
            ttsWrapper.Play(contents, TTSWraper.ContentPosition.Total);
        }
        
        /// <summary>
        /// Play tts when quicklaunch popup show
        /// PopupTitle + ", " + N items + ", " + "Button + CurrentFocusedButtonName
        /// </summary>
        public void PlayAppsEntrance(int buttonCount, string buttonName)
        {
            // The parts are joined with ", " in this order. For example, a count of 5 and the name
            // Netflix give the popup title, the item-count text formatted with 5, then the button
            // phrase formatted with Netflix.
            string contents = "";
            contents += TextResource.Resources.TV_SID_REMOTE_CBDEC_OPEN_SETTINGS_CONTROL_PADS;
            contents += ", ";
            contents += string.Format(TextResource.Resources.TV_SID_MIX_ITEMS_KR_ITEM, buttonCount);
            contents += ", ";
            contents += string.Format(TextResource.Resources.COM_SID_MIX_BUTTON, buttonName);
            QDebug.print("PlayAppsEntrance " + contents);
            ttsWrapper.Play(contents, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Play tts when quicklaunch popup focusedidx changed
        /// Button + CurrentFocusedButtonName
        /// </summary>
        public void PlayAppsFocused(string buttonName)
        {
            QDebug.print("PlayAppsFocused " + buttonName);
            if (string.IsNullOrEmpty(buttonName))
            {
                QDebug.print("skip tts because button name is empty");
                return;
            }
            ttsWrapper.Play(string.Format(TextResource.Resources.COM_SID_MIX_BUTTON, buttonName), TTSWraper.ContentPosition.Total);
        }
        
        /// <summary>
        /// Same shape as PlayAppsEntrance, but the hint name is appended as is, without the button
        /// phrase.
        /// </summary>
        public void PlayAIHintEntrance(int hintCount, string hintName)
        {
            string contents = "";
            contents += TextResource.Resources.TV_SID_QLAUNCH_CEFEB_SUGGESTIONS; // TV_SID_QLAUNCH_CEFEB_SUGGESTIONS
            contents += ", ";
            contents += string.Format(TextResource.Resources.TV_SID_MIX_ITEMS_KR_ITEM, hintCount);
            contents += ", ";
            contents += hintName;
            QDebug.print("PlayAIHintEntrance " + contents);
            ttsWrapper.Play(contents, TTSWraper.ContentPosition.Total);
        }

        /// <summary>
        /// Empty or null names produce no speech. The name is spoken as is.
        /// </summary>
        public void PlayAIHintFocused(string hintName)
        {
            QDebug.print("PlayAppsFocused " + hintName);
            if (string.IsNullOrEmpty(hintName))
            {
                QDebug.print("skip tts because hintName is empty");
                return;
            }
            
            ttsWrapper.Play(hintName, TTSWraper.ContentPosition.Total);
        }

    }
}
