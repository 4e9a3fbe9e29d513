/*
 * Static factory helpers that each return a new, unattached layout sized in layout units for the
 * weather panels. They cover a main icon, a small indicator icon, a thin divider line, a two-line
 * value-and-name block and a horizontal row container. Callers add the result to their own parent,
 * and no state is shared between calls.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.CNCapsule
{
    class WeatherCommon
    {
        /// <summary>
        /// A 14 by 14 flex layout with the given image path as its background.
        /// </summary>
        public static Layout GetMainIcon(string icon)
        {
            Layout mainIcon = new Layout(LayoutTypes.Flex)
            {
                BackgroundImage = icon,
                UnitSize = new UnitSize(14, 14)
            };
            return mainIcon;
        }

		/// <summary>
		/// Uses the default layout type, unlike the other helpers, and is sized 2 by 2 units.
		/// </summary>
		public static Layout GetIndicatorIcon(string icon)
        {
            Layout indicatorIcon = new Layout()
            {
                BackgroundImage = icon,
                UnitSize = new UnitSize(2, 2)
            };
            return indicatorIcon;
        }

        /// <summary>
        /// White at 10% opacity. Its width of 56 units equals the company-name and location text
        /// widths. Its height is set through SizeHeight to 1 rather than in units.
        /// </summary>
        public static Layout GetHorizontalLine()
        {
            Layout line = new Layout(LayoutTypes.Flex)
            {
                BackgroundColor = new Color(1f, 1f, 1f, 0.1f),
                UnitSizeWidth = 56,
                SizeHeight = 1f
            };

            return line;
        }

        /// <summary>
        /// Stacks the value text (point size 32, 7 units tall) above the name text (24, 5 units
        /// tall). Together they fill the block's 12-unit height exactly, and both are centered in
        /// its 20-unit width.
        /// </summary>
        public static Layout indexLayout(string value, string name)
        {
            Layout header = new Layout(LayoutTypes.Flex)
            {
                UnitSize = new UnitSize(20, 12),
                LayoutParam =
                {
                    Rearrange = RearrangeRules.Vertical,
                    Align = Aligns.VerticalCenter | Aligns.HorizontalCenter
                }
            };

            TextBox headerNumber = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = value,
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                UnitSize = new UnitSize(20, 7),
                PointSize = 32,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            header.Add(headerNumber);

            TextBox headerDescription = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = name,
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_400",
                UnitSize = new UnitSize(20, 5),
                PointSize = 24,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
            };
            header.Add(headerDescription);

            return header;
        }

        /// <summary>
        /// An empty 56 by 13 linear row. Its items are placed left to right with a gap of 2.
        /// </summary>
        public static Layout GetLifeStyleRowAreaLayout()
        {
            return new Layout(LayoutTypes.Linear)
            {
                UnitSize = new UnitSize(56, 13),
                LayoutParam =
                {
                    Rearrange = RearrangeRules.Horizontal,
                    ItemGap = 2
                }
            };
        }

    }
}
