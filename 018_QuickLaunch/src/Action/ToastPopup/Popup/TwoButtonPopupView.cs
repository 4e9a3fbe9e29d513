/*
 * Builds a two-button popup from a payload dictionary and reports the user's choice, together with
 * the popup type, through OnCompleted. A click reports the index of the clicked button. A Back or
 * Exit key press reports index 1, the same as choosing the second button. Other keys are left
 * unhandled.
 */
using System.Collections.Generic;
using QuickLaunch.System;
using QuickLaunch.TTS;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Log = Tizen.Log;

namespace QuickLaunch.Action.ToastPopup.Popup
{
    internal class TwoButtonPopupView : PopupBaseCustom
    {
        public enum TwoButtonPopupType
        {
            WifiOff,
            NoSetting,
            ErrorCommon,
        }

        public delegate void onCompleted(int index, TwoButtonPopupType type);

        /// <summary>
        /// The empty default handler means the event can be raised even when no one has subscribed.
        /// </summary>
        public event onCompleted OnCompleted = (_, _) => { };

        private TwoButtonPopupType type;

        public TwoButtonPopupView(Dictionary<string, string> payLoad, TwoButtonPopupType type)
        {
            this.type = type;
            CreateUI(payLoad);
        }

        private void CreateUI(Dictionary<string, string> payLoad)
        {
            // The payload must contain title, text, btn1_txt and btn2_txt. A missing key makes the
            // indexer throw KeyNotFoundException out of the constructor.
            TitleText = payLoad["title"];
            MessageText = payLoad["text"];
            SetPopupButton(payLoad["btn1_txt"], payLoad["btn2_txt"]);
            ButtonEvent = OnButtonEvent;
            KeyEvent = OnKeyEvent;
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Log.E($"Focused Button Index : {e.ButtonIndex}, e : {e}");
            // Only Clicked events complete the popup; the base class still speaks the button text
            // for other event types.
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                OnCompleted(e.ButtonIndex, type);
            }
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.E($"OnKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} " +
                  $"[KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");
            // Only key-down events are handled. Returning true marks Back and Exit as consumed,
            // and any other key returns false so it keeps propagating.
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case RemoteKey.KEY_BACK:
                    case RemoteKey.KEY_EXIT:
                        OnCompleted(1, type);
                        return true;
                }
            }

            return false;
        }
    }
}
