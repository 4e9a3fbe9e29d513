/*
 * A text button with a size bounded between 29x9 and 39x9 units that reads its label through TTS
 * on focus. PlayText is one-shot: it is spoken with the label on the next focus gain and then
 * cleared. ClickedEvent is raised on a Return key-down or on Execute, but only while the button is
 * enabled and has a subscriber.
 */
using com.quavilor.tv.CSBilling.Core;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingButtonText : ButtonBasicText
    {
        private string playText = "";

        public event EventHandler<OnButtonClickEventArgs> ClickedEvent;

        public new string PlayText
        {
            set
            {
                playText = value;
                BillingLogger.Info("playText = " + playText);
            }
        }

        public BillingButtonText(string style = "C_ButtonBasicText_01") : base(style)
        {
            FocusGained += OnFocusGained;
            Execute += OnButtonExecute;
            Focusable = true;
            // These bounds limit how far the unit size may shrink or grow around the label text.
            MinimumUnitSize = new UnitSize(29, 9);
            MaximumUnitSize = new UnitSize(39, 9);
        }

        /// <summary>
        /// Sets the label, which defaults to empty, and then applies the common normal-button size.
        /// </summary>
        public void RenderBottomButton(string text = "")
        {
            BillingLogger.Start();
            Text = text;
            UnitSize = new UnitSize(OSDDefines.COMMON_NORMAL_BTN_W, OSDDefines.COMMON_NORMAL_BTN_H);
        }

        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Start();
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                FocusGained -= OnFocusGained;
                Execute -= OnButtonExecute;
            }

            base.Dispose(type);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            BillingLogger.Start();
            RaiseToTop();
            string ttsText = "";
            // After it is spoken, PlayText is cleared, so later focus gains read only the label.
            if (playText != "")
            {
                ttsText = TtsUtil.ConcatTtsText(ttsText, playText);
                playText = "";
            }

            TtsUtil.TtsForButtonText(Text, Disabled, ttsText);
        }

        protected override bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");
            // Needs a Return key-down, an enabled button and at least one subscriber. If any is
            // missing, false is returned and the key is not consumed.
            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName == "Return")
                && (Disabled == false) && (ClickedEvent != null))
            {
                ClickedEvent(this, new OnButtonClickEventArgs());
                return true;
            }
            return false;
        }

        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            BillingLogger.Info($"ClickedEvent:{ClickedEvent}");
            // This is the same guard as the key path, so a disabled button ignores Execute.
            if (Disabled == false && ClickedEvent != null)
            {
                ClickedEvent(this, new OnButtonClickEventArgs());
            }
        }
    }
}
