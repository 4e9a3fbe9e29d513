/*
 * Builds the TOP, NECK and BODY areas of the host view's template, and sets alignment on its SKIN
 * area. The TOP area gets a header with the title and a profile icon button; that button closes
 * this view and opens the account view. The NECK area shows guide text, set smaller for some
 * languages. The BODY area holds a switch tile and a table with a "connect to" row, a device list,
 * a large loading indicator and a no-device message, most created hidden for other code in the
 * partial class to show. Handlers are subscribed here to timers, fields and flags that this
 * partial class shares.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.System;
using Tizen.TV.System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using MultiControlApp.Common;
using MultiControlApp.Util;
using MultiControlApp.View;
using MultiControl = MultiControlApp.MultiControl;
using Component = Tizen.TV.FLUX.Component;
using MultiControlApp.ExternEvent;
using Event = Tizen.TV.FLUX.Component.Component.ExecuteEventArgs;
using Tizen.TV.Service.SourceList;
using Tizen.Network.Bluetooth;
using Tizen.TV.Service.Sso;



namespace MultiControlApp.View
{
    internal sealed partial class HostView
    {
        /// <summary>
        /// Sizes the TOP area to 240×16 units when the template has one, then always adds the
        /// header. The header's component area holds a horizontal row containing the profile icon
        /// button.
        /// </summary>
        private void UpdateTopArea()
        {
            Layout layout;
            layout = template.GetAreaLayout("TOP");
            if (layout != null)
            {
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
                layout.UnitSizeHeight = 16;
                layout.UnitSizeWidth = 240;
            }

            header01 = new Header()
            {
                UnitSizeHeight = 16,
                ExpandBgWidthToUIArea = true,
                UnitSizeWidth = 240,
                Text = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL,
            };

            // When the header has no component area, its size is skipped here and the row below is
            // not attached, so the icon button is built but never placed in the header.
            if (header01.ComponentArea != null)
            {
                header01.ComponentArea.UnitSize = new UnitSize(9, 3);
            }

            header02ComponentLayout = new Layout(LayoutTypes.HorizontalLayout)
            {
                Name = "header02ComponentLayout",
            };
            header02ComponentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            header02ComponentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            header02ComponentLayout.LayoutParam.Align = Aligns.TopStart;
            if (header01.ComponentArea != null)
            {
                header01.ComponentArea.Add(header02ComponentLayout);
            }

            // Starts with the default profile icon, which is replaced below only when SSO reports
            // a custom icon path.
            iconButton = new Component.ButtonBasicIcon("C_ButtonBasicIcon_01", null)
            {
                UnitSize = new UnitSize(9, 9),
                IconResourceURL = MCResourceManager.Instance.GetDefaultProfileIconPath(),
                Focusable = true,
                IconSize = new UnitSize(9, 9),
            };

            // Shapes the icon with the profile mask image; skipped if the "Icon" element is
            // missing or not an ImageBox.
            var imgBox = iconButton.GetElement("Icon") as ImageBox;
            if (imgBox != null)
            {
                imgBox.CropToMask = false;
                imgBox.AlphaMaskUrl = MCResourceManager.Instance.GetProfileMaskImagePath();
                imgBox.UseOverlayColor = false;
            }

            // A null or empty path keeps the default icon.
            var iconurl = SsoManager.Instance.GetSSOProfileIconPath();
            if (!string.IsNullOrEmpty(iconurl))
            {
                Logger.Info("" + iconurl + " iconPath_user_custom");
                iconButton.IconResourceURL = iconurl;
            }

            header02ComponentLayout.Add(iconButton);
            // A Return key-down and an Execute event both lead to LaunchSSO.
            iconButton.KeyEvent += IconButton_KeyEvent;
            iconButton.Execute += IconButton_Execute;
            iconButton.FocusGained += IconButton_FocusGained;

            // If either SSO call throws, the user is treated as signed out with an empty id.
            string loginId;
            try
            {
                loginState = SsoManager.Instance.IsLogin();
                loginId = SsoManager.Instance.GetLoginIDFromSSO();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " , " + e.StackTrace);
                loginState = false;
                loginId = string.Empty;
            }
            // The button name is also the tooltip text: the login id when signed in, otherwise
            // "Sign in".
            iconButton.Name = loginState ? loginId : "Sign in";
            tooltip = new Tooltip("C_TooltipSingleLine_01", iconButton.Name);
            // The tooltip arrow sits on the opposite side in right-to-left layouts.
            iconButton.AttachTooltip(tooltip, RTL ? Tooltip.ArrowImagePosition.Right : Tooltip.ArrowImagePosition.Left);

            // TopComponent is created and sized here but not added to any area by this method.
            TopComponent = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "titleComp1",
                Text = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                UnitPadding = new Extents(2, 0, 0, 0),
                PointSize = Constant.T52,
                TextWeight = "QuavilorOneUI_600"
            };
            TopComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            TopComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            // The header is added only after all its children are set; UpdateLayout and then
            // Update render the area.
            template.AddItem("TOP", header01);
            template.UpdateLayout();
            template.Update();
            Logger.Info("Update Top area -> render complete");
        }
        /// <summary>
        /// Always returns false, so the key is never consumed here. Only a Return key-down launches
        /// the account view; key-up events and other keys pass straight through.
        /// </summary>
        private bool IconButton_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {

            if (e.Key.State != Key.StateType.Down)
                return false;

            if (e.Key.KeyPressedName != "Return") return false;

            LaunchSSO();

            return false;
        }

        private void IconButton_Execute(object sender, Event e)
        {
            LaunchSSO();
        }

        /// <summary>
        /// Calls OnDestroy on this view first, then asks SsoManager to open the account view. The
        /// callback logs result and state and reopens this app on its "CONFIGURATION" view. An
        /// exception from either call is logged and swallowed, so a failure after OnDestroy leaves
        /// the view destroyed with no account view shown.
        /// </summary>
        private void LaunchSSO()
        {
            Logger.Debug("LaunchSSO");
            try
            {
                OnDestroy();
                SsoManager.Instance.LaunchAccountView((result, state) =>
                {
                    Logger.Info($"{result.ToString()} {state.ToString()}");
                    AppLauncher.ShowThisAppView("CONFIGURATION");
                });
            }
            catch (Exception exex)
            {
                Logger.Error(exex.Message + " , " + exex.StackTrace);
            }
        }
        /// <summary>
        /// Fills the NECK area with the host guide text from OSDTextHelper, placed in a rounded
        /// 208×27 vertical container that has 4 units of top padding. The area itself is sized
        /// 210×27 and centered at the top when the template has it.
        /// </summary>
        private void UpdateNeckArea()
        {
            neckComponentContent = OSDTextHelper.HostNeckText();

            Layout layout;
            layout = template.GetAreaLayout("NECK");
            if (layout != null)
            {
                layout.LayoutParam.Align = Aligns.TopCenter;
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                layout.UnitSizeHeight = 27;
                layout.UnitSizeWidth = 210;
                layout.LayoutParam.Padding.Bottom = 0;
            }

            ContainerForNeckComponent = new Layout(LayoutTypes.VerticalLayout)
            {
                UnitSizeWidth = 208,
                UnitSizeHeight = 27,
                CornerRadius = 16,
            };
            ContainerForNeckComponent.LayoutParam.Padding.Bottom = 0;
            ContainerForNeckComponent.LayoutParam.Padding.Top = 4;
            ContainerForNeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            ContainerForNeckComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            NeckComponent = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "titleComp",
                OverflowOption = 3,
                Text = neckComponentContent,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Bottom,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_600",
                UnitPositionY = 0
            };
            NeckComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            NeckComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            ContainerForNeckComponent.Add(NeckComponent);

            // Must run after NeckComponent and ContainerForNeckComponent exist, since AdjustFont
            // changes both, and before the container is added to the template.
            AdjustFont();

            template.AddItem("NECK", ContainerForNeckComponent);

            Logger.Info("Update Neck area -> render complete");
        }
        /// <summary>
        /// Reads the UI language and, for codes starting with "ml_" or "ta_", lowers the neck text
        /// from T32 to T28 and re-lays out the container. For example, "ta_IN" gives T28 and
        /// "en_US" leaves T32. If the read throws, lang stays null and the size is unchanged.
        /// </summary>
        private void AdjustFont()
        {
            string lang = null;
            try
            {
                lang = Vconf.GetString(LanguageKey);
            }
            catch (Exception e)
            {
                Logger.Info("Exception" + e.Message);
            }
            if (lang != null && (lang.StartsWith("ml_") || lang.StartsWith("ta_")))
            {
                NeckComponent.PointSize = Constant.T28;
                ContainerForNeckComponent.UpdateLayout();
                template.Update();
            }
        }
        /// <summary>
        /// Builds the 105×61 body column: a 97×11 switch row above a 97×46 table. The table stacks
        /// the "connect to" row, the device list, a full-size loading indicator and a no-device
        /// message, all initially hidden.
        /// </summary>
        private void UpdateBodyArea()
        {
            Layout layout;
            layout = template.GetAreaLayout("BODY");
            if (layout != null)
            {
                layout.LayoutParam.Align = Aligns.VCenter;
                layout.UnitSizeWidth = 105;
                layout.LayoutParam.ItemGap = 3;
            }

            BodyContainer = new Layout(LayoutTypes.VerticalLayout)
            {
                Name = "bodycontainer",
                UnitSizeWidth = 105,
                UnitSizeHeight = 61,
            };
            BodyContainer.LayoutParam.Align = Aligns.TopStart;
            BodyContainer.LayoutParam.ItemGap = 3;
            // In landscape the body stays top-aligned; any other orientation state centers it
            // vertically.
            var ori = EventNotifier.Instance.Proxy.GetOrientationState();
            if (ori != OrientationState.Landscape)
            {
                BodyContainer.LayoutParam.Align = Aligns.VCenter;
            }

            multiSwitch = new Layout()
            {
                UnitSizeWidth = 97,
                UnitSizeHeight = 11,
                BackgroundColor = Color.Transparent,
                CornerRadius = 16,
            };

            tableContainer = new Layout(LayoutTypes.VerticalLayout)
            {
                Name = "table",
                UnitSizeWidth = 97,
                UnitSizeHeight = 46,
                CornerRadius = 16,
            };
            tableContainer.LayoutParam.ItemGap = 0;
            tableContainer.LayoutParam.Align = Aligns.VCenter;
            BodyContainer.Add(multiSwitch);
            BodyContainer.Add(tableContainer);
            // The body container joins the template before its children are filled, so later
            // additions rely on the explicit UpdateLayout calls below.
            template.AddItem("BODY", BodyContainer);
            template.UpdateLayout();

            // The SKIN area only gets alignment and item gap here.
            layout = template.GetAreaLayout("SKIN");
            if (layout != null)
            {
                layout.LayoutParam.Align = Aligns.VCenter;
                layout.LayoutParam.ItemGap = 1;
            }

            Padding padding = new Padding
            {
                Left = 7,
                Right = 4
            };

            textTile = new TextTileSingleLine("C_TextTileSingleLine_02", true)
            {
                Name = "FirstSwitch",
                MainText = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_MULTI_CONTROL,
                InfoAreaPadding = padding,
                UnitSize = new UnitSize(97, 11),
                MainTextHorizontalAlignment = HorizontalAlignment.Begin

            };

            switchControl = new Switch("C_Switch_01");

            // An isMCEnable value that is neither CHECK_OFF nor CHECK_ON leaves the switch in its
            // initial state.
            if (isMCEnable == (int)CheckState.CHECK_OFF)
                switchControl.Checked = false;
            else if (isMCEnable == (int)CheckState.CHECK_ON)
                switchControl.Checked = true;

            textTile.ComponentAreaUnitSize = new UnitSize(5, 5);

            // The switch goes into the tile's component area, and SubText1 is hidden so the tile
            // shows only its main text.
            textTile.GetElement("ComponentArea").Add(switchControl);

            textTile.GetElement("SubText1").Hide();

            multiSwitch.Add(textTile);
            multiSwitch.ThemeBackgroundColorChip = "CC_BG220";
            tableContainer.ThemeBackgroundColorChip = "CC_BG220";
            textTile.UpdateLayout();

            // Key, execute and focus events are taken from the tile, not the switch inside it.
            textTile.KeyEvent += OnTextTileKeyEvent;
            textTile.Execute += TextTile_Execute;
            textTile.FocusGained += TextTile_FocusGained;
            textTile.FocusLost += TextTile_FocusLost;


            // A row for the "Connect to" label followed by the small loader. It is laid out, added
            // to the table, then hidden until other code shows it.
            ConnectToContainer = new Layout(LayoutTypes.HorizontalLayout)
            {
                UnitSizeHeight = 9,
                UnitSizeWidth = 97
            };
            ConnectToContainer.LayoutParam.Padding.Left = 7;
            ConnectToContainer.LayoutParam.Padding.Top = 2;
            ConnectToContainer.LayoutParam.Padding.Bottom = 2;
            ConnectToContainer.LayoutParam.ItemGap = 1;

            loadingSmallContainer = new Layout()
            {
                UnitSizeHeight = 5,
                UnitSizeWidth = 4,
            };
            loadingSmallContainer.LayoutParam.Align = Aligns.VCenter;

            loadingSmall = new Component.Loading("C_Loading_01")
            {
                Name = "Loading",
                UnitSize = new UnitSize(4, 4),
                IndicatorSize = Component.Loading.IndicatorSizeType.Small
            };
            // The small loader starts hidden; TimerForLoadingSmall_Tick toggles it once its timer
            // runs.
            loadingSmall.Hide();
            loadingSmallContainer.Add(loadingSmall);
            loadingSmallContainer.UpdateLayout();

            // The timers are only subscribed here, not started.
            timerForLoadingSmall.Tick += TimerForLoadingSmall_Tick;

            ConnectTo = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "GuideText1",
                PointSize = Constant.T24,
                Text = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_CONNECT_TO,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
                UnitSizeHeight = 5,
                UnitSizeWidth = 15,
                UnitMargin = 0,
                OverflowOption = 3
            };
            ConnectTo.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;

            ConnectToContainer.Add(ConnectTo);

            ConnectToContainer.Add(loadingSmallContainer);

            ConnectToContainer.UpdateLayout();

            tableContainer.Add(ConnectToContainer);
            tableContainer.UpdateLayout();
            ConnectToContainer.Hide();

            // The device list stays hidden until other code shows it. Its bridge wraps dataList,
            // so the items come from that list through the bridge.
            listDevice = new ListV("P_ListV_01")
            {
                Name = "ListV[SingleGroup]",
                PressFeedbackEnabled = false,
                BounceBackWithFocusMovementEnabled = true,
                EditModeFocusedItemGap = 8,
                EditModeIndicatorGap = 0,
                Padding = new Extents(5, 4, 0, 3),
                ScrollbarGap = 0,
                UnitSizeHeight = 37,
                UnitSizeWidth = 97,
                AutoFocusEnabled = true
            };

            listDevice.ExpandingClippingArea = new ListBase.ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(8, 8, 1, 0)
            };

            listDevice.EnableScrollBarTouchable = false;
            var scrollbar = listDevice.GetElement("ScrollBar") as ScrollBar;
            if (scrollbar != null)
            {
                scrollbar.ArrowVisibility = false;
            }

            listDevice.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            listDevice.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;

            tableContainer.Add(listDevice);
            listDevice.Hide();
            listDevice.KeyEvent += OnListVKeyEvent;
            listDevice.ListEvent += OnListVListEvent;
            listDevice.ItemClickEvent += OnListVItemClickEvent;

            // A new empty list and bridge replace any earlier ones each time the body is built.
            dataList = new List<ItemData>();
            bridge = new ListVBridge(dataList);
            listDevice.SetBridge(bridge);

            // The large loading indicator covers the whole 97×46 table with the "searching for
            // devices" text.
            loading = new Component.Loading("C_Loading_01")
            {
                Name = "Loading",
                UnitSize = new UnitSize(97, 46),
                Text2 = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_SEARCHING_FOR_DEVICES
            };
            loading.Hide();
            tableContainer.Add(loading);

            // Subscribes to the remaining timers; starting them is left to other code.
            timer.Tick += timerTick;
            timerToStopBigAnimation.Tick += TimerToStopBigAnimation_Tick;
            timerToResetDisconnectFlag.Tick += timerToResetDisconnectFlag_Tick;
            NoDeviceFound = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "nodevicefound",
                OverflowOption = 2,
                Text = MultiControlAppResources.TextResources.Resources.COM_SID_MC_CDNOV_NO_DEVICE_IS_AVAILABLE,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
                UnitSizeHeight = 12,
                UnitSizeWidth = 91,
            };
            // The no-device message uses the muted CC_Basic160 text color and is hidden until
            // needed.
            NoDeviceFound.ThemeColor["TextColor"].ColorChip = "CC_Basic160";
            tableContainer.Add(NoDeviceFound);
            NoDeviceFound.Hide();
            tableContainer.UpdateLayout();
            Logger.Info("Update Body area -> render complete");
        }

        /// <summary>
        /// Clears the disconnect-clicked flag back to CHECK_OFF. Returning false stops the timer,
        /// so it acts once per start.
        /// </summary>
        private bool timerToResetDisconnectFlag_Tick(object source, Timer.TickEventArgs e)
        {
            Logger.Info("Flag turned to false in the timerToResetDisconnectedFlag_Tick");
            isDisConnectClicked = (int)CheckState.CHECK_OFF;
            return false;
        }

        /// <summary>
        /// Blinks the small loader: showing it for 3000 ms and hiding it for 10000 ms. Each tick
        /// sets the next interval and returns true so the timer keeps running. Trace from
        /// isShowingLoadingSmall false: show, interval 3000, flag true; next tick hide, interval
        /// 10000, flag false.
        /// </summary>
        private bool TimerForLoadingSmall_Tick(object source, Timer.TickEventArgs e)
        {
            if (isShowingLoadingSmall)
            {
                loadingSmall.Hide();
                ConnectToContainer.UpdateLayout();
                timerForLoadingSmall.Interval = 10000;
            }
            else
            {
                loadingSmall.Show();
                ConnectToContainer.UpdateLayout();
                timerForLoadingSmall.Interval = 3000;
            }

            // The flag is flipped after the branch so it matches the visibility just applied.
            isShowingLoadingSmall = !isShowingLoadingSmall;
            return true;
        }

        /// <summary>
        /// Sets the flag so that the next focus on the tile is announced again.
        /// </summary>
        private void TextTile_FocusLost(object sender, EventArgs e)
        {
            isVoiceGuideForMultiControlButtonEnable = true;
        }

        /// <summary>
        /// While the flag is set, speaks the header text followed by the on or off word, based on
        /// MultiControlStatus. This handler only reads the flag and does not clear it.
        /// </summary>
        private void TextTile_FocusGained(object sender, EventArgs e)
        {
            if (isVoiceGuideForMultiControlButtonEnable)
            {
                if (MultiControl.MultiController.Instance.MultiControlStatus)
                    Common.Tts.Play($"{header01.Text}, {MultiControlAppResources.TextResources.Resources.SID_ON_KR_VOICE}");
                else
                    Common.Tts.Play($"{header01.Text}, {MultiControlAppResources.TextResources.Resources.SID_OFF_KR_VOICE}");
            }
        }
    }
}
