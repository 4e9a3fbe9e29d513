/*
 * Bundles the nine settings that UIUtil.CreateTextBox copies onto a new FLUX TextBox: unit size
 * with its minimum and maximum, text weight, theme color chip, point size, text, and the width and
 * height resize policies.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSServiceProvider.Common
{
    public class TextBoxInfor
    {
        public UnitSize UnitSize;
        public UnitSize MinimumUnitSize;
        public UnitSize MaximumUnitSize;
        public string TextWeight;
        public string ThemeTextColorChip;
        public int PointSize;
        public string Text;
        public ResizePolicyTypes WidthResizePolicy;
        public ResizePolicyTypes HeightResizePolicy;

        /// <summary>
        /// Assigns each argument to its matching field without any checks, so null strings or
        /// default sizes pass straight through to the text box built from this object.
        /// </summary>
        public TextBoxInfor(UnitSize _UnitSize, UnitSize _MinimumUnitSize, UnitSize _MaximumUnitSize, string _TextWeight, string _ThemeTextColorChip, int _PointSize, string _Text, ResizePolicyTypes _WidthResizePolicy, ResizePolicyTypes _HeightResizePolicy)
        {

            this.UnitSize = _UnitSize;
            this.MinimumUnitSize = _MinimumUnitSize;
            this.MaximumUnitSize = _MaximumUnitSize;
            this.TextWeight = _TextWeight;
            this.ThemeTextColorChip = _ThemeTextColorChip;
            this.PointSize = _PointSize;
            this.Text = _Text;
            this.WidthResizePolicy = _WidthResizePolicy;
            this.HeightResizePolicy = _HeightResizePolicy;

        }
    }
}
