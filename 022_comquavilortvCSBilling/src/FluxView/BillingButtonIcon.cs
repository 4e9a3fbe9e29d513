/*
 * An icon-only button that keeps at most one tooltip attached and chooses the tooltip's arrow side
 * from screen orientation and reverse-OSD mode. Setting TooltipText disposes any earlier tooltip
 * and attaches a new one. RenderBottomIcon sizes the button, then sets its icon and tooltip. On
 * focus the tooltip text is read through TTS, together with any pending PlayText, which is spoken
 * once and then cleared. A Return key-down or the base Execute event raises ClickedEvent.
 */
using com.quavilor.tv.CSBilling.Core;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingButtonIcon : ButtonBasicIcon
    {
        /// <summary>
        /// Because the icon has no label, this is also the text that TTS reads on focus.
        /// </summary>
        private string tooltipText = "";
        private string playText = "";
        private Tooltip tooltip;

        public event EventHandler<OnButtonClickEventArgs> ClickedEvent;

        public new string PlayText {
            set { playText = value; }
        }

        /// <summary>
        /// Detaches the tooltip and attaches it again so the arrow position can change. In portrait
        /// the arrow goes top-right under reverse OSD and bottom-right otherwise; in landscape it
        /// goes right. Without a tooltip it only logs an error.
        /// </summary>
        private void SetToolTipArrowImagePosition()
        {
            BillingLogger.Start("");

            if (tooltip == null)
            {
                BillingLogger.Err("tooltip == null !!");
                return;
            }

            DettachTooltip(tooltip);
            if (SystemInfoGetter.Instance.IsPortrait)
            {
                if (Utils.ReverseOSD.IsReverseOSD())
                {
                    AttachTooltip(tooltip, Tooltip.ArrowImagePosition.ArrowTopRight);
                }
                else
                {
                    AttachTooltip(tooltip, Tooltip.ArrowImagePosition.ArrowBottomRight);
                }
            }
            else
            {
                AttachTooltip(tooltip, Tooltip.ArrowImagePosition.ArrowRight);
            }
        }

        /// <summary>
        /// Lets callers reapply the arrow position for the current orientation and OSD direction.
        /// </summary>
        public void UpdateToolTipArrowImagePosition()
        {
            BillingLogger.Start("");
            SetToolTipArrowImagePosition();
        }

        /// <summary>
        /// The previous tooltip is detached before it is disposed, so only the newest one stays
        /// attached, and the new tooltip gets its arrow position at once.
        /// </summary>
        public new string TooltipText
        {
            set
            {
                tooltipText = value;
                if (tooltip != null)
                {
                    DettachTooltip(tooltip);
                    tooltip.Dispose();
                }
                tooltip = new Tooltip("C_TooltipSingleLine_01", value);
                SetToolTipArrowImagePosition();
            }
        }

        /// <summary>
        /// Both handlers are removed again in an explicit Dispose.
        /// </summary>
        public BillingButtonIcon(string style = "C_ButtonBasicIcon_01") : base(style)
        {
            FocusGained += OnFocusGained;
            Execute += OnButtonIconExecute;
            Focusable = true;
            MinimumUnitSize = new UnitSize(9, 9);
        }

        public void RenderBottomIcon(string tooltipText, string resourceURL)
        {
            BillingLogger.Start("");
            UnitSize = new UnitSize(OSDDefines.COMMON_SMALL_BTN_W, OSDDefines.COMMON_SMALL_BTN_H);
            IconResourceURL = resourceURL;
            IconSize = new UnitSize(OSDDefines.COMMON_SMALL_BTN_ICON_W, OSDDefines.COMMON_SMALL_BTN_ICON_H);
            // Goes through the TooltipText setter, so any existing tooltip is replaced.
            TooltipText = tooltipText;
        }

        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Start();
            if (Disposed)
            {
                return;
            }

            // Handlers are unsubscribed only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                FocusGained -= OnFocusGained;
                Execute -= OnButtonIconExecute;
            }

            base.Dispose(type);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            BillingLogger.Start();
            RaiseToTop();

            string ttsText = "";

            // PlayText is one-shot: once spoken it is cleared, so later focus gains read only the
            // tooltip text.
            if (playText != "")
            {
                ttsText = TtsUtil.ConcatTtsText(ttsText, playText);
                playText = "";
            }

            TtsUtil.TtsForButtonText(tooltipText, Disabled, ttsText);
        }

        protected override bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");
            // Only a key-down of Return raises ClickedEvent and consumes the key. Any other key or
            // state returns false.
            if ((e.Key.State == Key.StateType.Down) && (e.Key.KeyPressedName == "Return"))
            {
                ClickedEvent?.Invoke(this, new OnButtonClickEventArgs());
                return true;
            }
            return false;
        }

        private void OnButtonIconExecute(object sender, Component.ExecuteEventArgs e)
        {
            ClickedEvent?.Invoke(this, new OnButtonClickEventArgs());
        }
    }

    public class OnButtonClickEventArgs : EventArgs
    {
        public OnButtonClickEventArgs()
        {
        }
    }
}
