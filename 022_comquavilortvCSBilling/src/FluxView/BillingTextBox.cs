/*
 * A FLUX TextBox whose size, text color chip and color preset setters also record the values.
 * Focus changes swap the text color to a focus chip and then back to the recorded chip.
 */
using log = com.quavilor.tv.CSBilling.Core.BillingLogger;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingTextBox : TextBox
    {
        private int pointSize;
        private string themeColorChip;
        private string themeColorPreset;

        /// <summary>
        /// The getter returns the last value set through this property, not the base control's
        /// current size.
        /// </summary>
        public int PointSize
        {
            set
            {
                pointSize = value;
                base.PointSize = pointSize;
            }
            get
            {
                return pointSize;
            }
        }

        public string ThemeTextColorChip
        {
            set
            {
                themeColorChip = value;
                // The value is also stored so OnFocusLost can restore it after a focus color.
                base.ThemeColor["TextColor"].ColorChip = themeColorChip;
            }
            get
            {
                return themeColorChip;
            }
        }

        public string ThemeTextColorPreset
        {
            set
            {
                themeColorPreset = value;
                base.ThemeColor["TextColor"].ColorPreset = themeColorPreset;
            }
            get
            {
                return themeColorPreset;
            }
        }
        public BillingTextBox(string preset = "C_TextBoxSingleLine_01") : base(preset)
        {
            // A 1x1 minimum unit size and empty text are set at creation.
            MinimumUnitSize = new UnitSize(1, 1);
            Text = "";
        }

        protected override void Dispose(DisposeTypes type)
        {
            log.Info();
            if (this.Disposed)
            {
                return;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// An overload with a color parameter, not an override. The focus chip replaces the text
        /// color until OnFocusLost, and the control also takes focus itself.
        /// </summary>
        public void OnFocusGained(string focusChip = "CC_Basic2100")
        {
            base.ThemeColor["TextColor"].ColorChip = focusChip;
            base.OnFocusGained();
            this.SetFocus();
        }

        public override void OnFocusLost()
        {
            // Restores the chip last given to ThemeTextColorChip; if none was set, the stored
            // value is null.
            base.ThemeColor["TextColor"].ColorChip = themeColorChip;
            base.OnFocusLost();
            this.KillFocus();
        }
    }
}
