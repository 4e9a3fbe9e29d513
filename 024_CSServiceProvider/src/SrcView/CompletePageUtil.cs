/*
 * Builds the text boxes and the button of a completion page, and handles two side tasks: setting a
 * menu-item enable flag stored as JSON in vconf, and relaunching the menu app. Every builder uses
 * the multi-line text box or basic button style. The text boxes differ only in size limits, font
 * size, colour chip, markup and vertical alignment. The body and button builders add their control
 * to the passed layout and refresh it before returning it, while CreateTitle only returns its box.
 * Both side tasks catch and log any exception instead of letting it reach the caller.
 */
using CSServiceProvider.Common;

namespace CSServiceProvider.SrcView
{
    using System;
    using System.Text.Json.Nodes;
    using Tizen.NUI;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Application;
    using Tizen.Applications;
    using static Tizen.TV.FLUX.Component.Constant;

    internal static class CompletePageUtil
    {
        /// <summary>
        /// Reads the whole JSON object stored under the menu-entry key, replaces only its
        /// int_item_enable field with value, and writes the object back as a string, so its other
        /// fields are kept. If the read, the field update or the write throws, the error is logged
        /// and nothing is rethrown.
        /// </summary>
        public static void SetMenuItemStatus(int value)
        {
            try
            {
                SPLog.Err($"value = {value}");

                JsonObject jObject = VconfUtil.GetJObject("db/ontv/menu_entry_support");
                jObject["int_item_enable"] = value;
                VconfUtil.SetString("db/ontv/menu_entry_support", jObject.ToString());
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        public static TextBox CreateTitle(ref Layout parent)
        {
            // Width may range from 119 to 208 units while height stays at 18 in every limit. Of
            // the boxes built here, only the title has markup enabled.
            var titlebox = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "title",
                UnitSize = new UnitSize(208, 18),
                MaximumUnitSize = new UnitSize(208, 18),
                MinimumUnitSize = new UnitSize(119, 18),
                EnableMarkup = true,
                PointSize = T60,
                TextWeight = "QuavilorOneUI_700",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 1f,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FILL,
                        HeightResizePolicy = ResizePolicyTypes.WFH,
                    }
            };

            // Unlike the other builders, this one does not add the box to parent, so the caller
            // has to add it.
            return titlebox;
        }

        public static TextBox CreateBodyTextBox_1_3_1(ref Layout parent)
        {
            // Starts at 119 by 7 units and may grow to 208 by 14, with the text centred both
            // vertically and horizontally.
            var body = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(119, 7),
                MaximumUnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 7),
                EnableMarkup = false,
                PointSize = T28,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 1f,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FILL,
                        HeightResizePolicy = ResizePolicyTypes.FILL,
                    }
            };

            parent.Add(body);
            parent.UpdateLayout();
            return body;
        }

        public static TextBox CreateBodyTextBox_1_3_2(ref Layout parent)
        {
            // Taller box with a smaller font: 119 by 20 units, growing to at most 208 by 30, using
            // T24, a different colour chip and top alignment.
            var body = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_2",
                UnitSize = new UnitSize(119, 20),
                MaximumUnitSize = new UnitSize(208, 30),
                MinimumUnitSize = new UnitSize(119, 20),
                EnableMarkup = false,
                PointSize = T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic170",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 1f,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FILL,
                        HeightResizePolicy = ResizePolicyTypes.FILL,
                    }
            };

            parent.Add(body);
            parent.UpdateLayout();
            return body;
        }

        public static TextBox CreateBodyTextBox_1_3_3(ref Layout parent)
        {
            // Same sizes, font and colour as CreateBodyTextBox_1_3_1; only the vertical alignment
            // differs, putting the text at the top instead of the centre.
            var body = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "BodyTextBox_1_3_1",
                UnitSize = new UnitSize(119, 7),
                MaximumUnitSize = new UnitSize(208, 14),
                MinimumUnitSize = new UnitSize(119, 7),
                EnableMarkup = false,
                PointSize = T28,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                OverflowOption = 2,
                MultiLine = true,
                Focusable = false,
                Opacity = 1f,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Center,
                LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FILL,
                        HeightResizePolicy = ResizePolicyTypes.FILL,
                    }
            };

            parent.Add(body);
            parent.UpdateLayout();
            return body;
        }

        public static ButtonBasicText CreateButton(ref Layout parent)
        {
            SPLog.Start("");

            // Fixed at 49 by 9 units. It is the only focusable control these builders create.
            var buttonbox = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(49, 9),
                Focusable = true,
            };

            parent.Add(buttonbox);
            parent.UpdateLayout();
            return buttonbox;
        }

        /// <summary>
        /// Relaunches the menu app only when the wizard was originally started by the menu and the
        /// menu is not running now; in every other case it does nothing.
        /// </summary>
        public static void LaunchMenu()
        {
            try
            {
                bool isMenuRunning = ApplicationManager.IsRunning("org.tizen.menu");
                string callerAppId = AppManagerExtension.GetOriginalCallerAppId("com.quavilor.tv.wizard");
                SPLog.Err($"callerAppId : {callerAppId}" + $",isMenuRunning : {isMenuRunning}");
                // Example: a caller of org.tizen.menu with isMenuRunning false sends the request.
                // If the menu is still running, or another app started the wizard, no request is
                // sent.
                if (callerAppId == "org.tizen.menu" && !isMenuRunning)
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "org.tizen.menu";
                    // These extras ask the menu to resume at its service-provider item. The ?.
                    // operator skips an extra when ExtraData is null, but the launch request is
                    // still sent.
                    appControl.ExtraData?.Add("launchoption", "resumeMenu");
                    appControl.ExtraData?.Add("menuitem", "about-service-provider");
                    appControl.ExtraData?.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                    AppControl.SendLaunchRequest(appControl);
                }
            }
            catch (Exception ex)
            {
                SPLog.Err("Exception : " + ex.ToString());
            }
        }


    }

}
