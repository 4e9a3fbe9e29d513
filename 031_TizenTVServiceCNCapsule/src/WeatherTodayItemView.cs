/*
 * Horizontal row of three fixed-size cells: time text, weather icon and temperature text, in that
 * order. Text and icon are filled through SetCustomResource, and the three children are disposed
 * with the row.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    public class WeatherTodayItemView : Layout
    {
        /// <summary>
        /// Widths 13 + 11 + 10 = 34 leave 20 of the 54 units, which matches the two item gaps of 10
        /// set in the constructor.
        /// </summary>
        private static readonly UnitSize BASE_UNITSIZE = new UnitSize(54, 11);
        private static readonly UnitSize TEXTBOX_1_UNITSIZE = new UnitSize(13, 11);
        private static readonly UnitSize TEXTBOX_2_UNITSIZE = new UnitSize(10, 11);
        private static readonly UnitSize IMAGEBOX_1_UNITSIZE = new UnitSize(11, 11);

        TextBox textBox1;
        ImageBox imageBox1;
        TextBox textBox2;

        public WeatherTodayItemView() : base(LayoutTypes.Horizontal)
        {
            this.UnitSize = BASE_UNITSIZE;
            this.LayoutParam.ItemGap = 10;

            // The time text is centered and the temperature text is end-aligned, so the
            // temperature stays against the row's right edge. Both share the same point size and
            // weight and differ only in color chip.
            textBox1 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_1_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            this.Add(textBox1);
            imageBox1 = new ImageBox() { UnitSize = IMAGEBOX_1_UNITSIZE };
            this.Add(imageBox1);
            textBox2 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_2_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.End,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };
            this.Add(textBox2);
            this.UpdateLayout();
        }

        /// <summary>
        /// Each call replaces all three values at once; the arguments map left to right onto the
        /// row's cells.
        /// </summary>
        public void SetCustomResource(string time, string weatherIconUrl, string temperature)
        {
            textBox1.Text = time;
            imageBox1.ResourceUrl = weatherIconUrl;
            textBox2.Text = temperature;
        }

        /// <summary>
        /// Children are released in the reverse of the order they were added, before the base
        /// dispose runs. This happens for every dispose type.
        /// </summary>
        override protected void Dispose(Tizen.NUI.DisposeTypes type)
        {
            CommonFunctions.DisposeView(imageBox1);
            CommonFunctions.DisposeView(textBox2);
            CommonFunctions.DisposeView(textBox1);

            base.Dispose(type);
        }
    }
}
