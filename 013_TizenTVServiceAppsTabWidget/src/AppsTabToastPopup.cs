/*
 * Shows one shared toast. Show builds a transparent root and background layout and creates a
 * PopupToast from the "content" and numeric "type" entries of the param dictionary. It then
 * attaches the toast, registers with BPIFactory and starts a 3-second timer whose tick calls
 * OnHide. OnHide stops the timer, hides and disposes the toast and both layouts, and unregisters,
 * so the next Show rebuilds everything. AppsTabToastPopupInfo connects the shared instance's Show
 * and OnHide to the delegates of an AppsTabWidgetInfo.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using System.Globalization;
using static Tizen.TV.Service.AppsTab.Widget.ATWidgetCommonDefine;
using System.Text.Json.Nodes ;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabToastPopup : ExternalWidget
    {
        /// <summary>
        /// Created eagerly when the type is first used; AppsTabToastPopupInfo subscribes this
        /// instance's methods.
        /// </summary>
        private static AppsTabToastPopup instance = new AppsTabToastPopup();
        public static AppsTabToastPopup Instance
        {
            get
            {
                return instance;
            }
        }

        private JsonObject extraParams;
        protected Layout rootLayout;
        private Layout bgLayout;
        private PopupToast toastPopup;
        private Timer timer;

        public AppsTabToastPopup()
        {
            ATWidgetLogger.Error(" ");
        }

        /// <summary>
        /// Does nothing; Show is the entry point that actually displays the toast.
        /// </summary>
        public void OnShow()
        {
        }

        /// <summary>
        /// If a toast already exists from an earlier Show that was not yet hidden, param is not
        /// read, the existing toast is shown again and the 3-second timer restarts.
        /// </summary>
        public void Show(Dictionary<string, string> param, ServiceManager.ReplyCallback callback = null)
        {
            ATWidgetLogger.Error("Show, param : " + param);
            if (rootLayout == null)
            {
                CreateRootLayout();
            }
            if (bgLayout == null)
            {
                RenderBgLayout();
            }

            if (toastPopup == null)
            {
                string content = String.Empty;
                if (param.ContainsKey("content"))
                {
                    content = param["content"];
                }

                // Without a "type" entry, or when it maps to eDefault, no toast is created and
                // nothing is shown, although the root and background layouts are still built.
                ATWidgetCommonDefine.ATToastType type = ATWidgetCommonDefine.ATToastType.eDefault;

                if (param.ContainsKey("type"))
                {
                    int typeValue;
                    // When the text does not parse, TryParse leaves typeValue at 0, so a value
                    // such as "abc" is treated as type 0.
                    int.TryParse(param["type"].ToString(), NumberStyles.Any,
                        CultureInfo.InvariantCulture, out typeValue);
                    type = (ATWidgetCommonDefine.ATToastType) typeValue;
                }

                if (type != ATWidgetCommonDefine.ATToastType.eDefault)
                {
                    RenderToast(content, type);
                }
            }

            // The toast and background are only displayed and registered when a toast was actually
            // created.
            if (toastPopup != null && bgLayout != null)
            {
                rootLayout.RaiseToTop();
                bgLayout.Add(toastPopup);
                rootLayout.UpdateLayout();
                bgLayout.Show();
                toastPopup.Show();
                BPIFactory.GetInstance().RegisterWidget(this);
                StartTimer(3000); //3s
            }
        }

        private void CreateRootLayout()
        {
            ATWidgetLogger.Error("");
            if (rootLayout == null)
            {
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LINEAR_LAYOUT);
                rootLayout.BackgroundColor = Color.Transparent;
                rootLayout.Name = "AppsTabToastPopupRoot";
                rootLayout.LayoutParam.Align = Aligns.CENTER;
                rootLayout.Focusable = true;
            }
        }

        private void RenderBgLayout()
        {
            if (bgLayout == null)
            {
                bgLayout = new Layout(LayoutTypes.LINEAR_LAYOUT);
                LayoutItemParam bgParam = (LayoutItemParam)bgLayout.LayoutParam;
                bgParam.WidthResizePolicy = ResizePolicyTypes.FILL;
                bgParam.HeightResizePolicy = ResizePolicyTypes.FILL;
                bgLayout.LayoutParam.Align = Aligns.CENTER;
                bgLayout.BackgroundColor = Color.Transparent;
                rootLayout.Add(bgLayout);
            }
        }

        /// <summary>
        /// eDimUpdateAll or type 0 selects the "P_PopupToast_03" style with the multi-line height.
        /// Any other type selects "P_PopupToast_01" with the single-line height. Both share
        /// POPUP_TOAST_W as the width.
        /// </summary>
        private void RenderToast(string text, ATWidgetCommonDefine.ATToastType type = ATWidgetCommonDefine.ATToastType.eDefault)
        {
            ATWidgetLogger.Error("type: " + type);
            if (toastPopup == null)
            {
                if (type == ATWidgetCommonDefine.ATToastType.eDimUpdateAll || type == 0)
                {
                    toastPopup = new PopupToast("P_PopupToast_03");
                    toastPopup.UnitSize = new UnitSize(POPUP_TOAST_W, POPUP_TOAST_MULTILINE_H);
                }
                else
                {
                    toastPopup = new PopupToast("P_PopupToast_01");
                    toastPopup.UnitSize = new UnitSize(POPUP_TOAST_W, POPUP_TOAST_SINGLELINE_H);
                }
                toastPopup.MessageText = text;
                // The font size, weight and colour chip are applied only when the "Message"
                // element exists and is a TextBox; otherwise the style's defaults remain.
                var view = toastPopup.GetElement("Message");

                ATWidgetLogger.Error("component :" + view);
                if (view != null)
                {
                    TextBox textBox = view as TextBox;

                    if (textBox != null)
                    {
                        textBox.PointSize = FONT_SIZE_28;
                        textBox.TextWeight = FONT_TYPE_500;
                        textBox.ThemeTextColorChip = TEXT_COLOR_CHIP_BASIC_1100;
                    }
                }
                toastPopup.UpdateLayout();
            }
        }

        /// <summary>
        /// StopTimer first keeps only one timer alive, so a new Show resets the countdown.
        /// </summary>
        protected void StartTimer(uint millisecond = 3000)//3s
        {
            ATWidgetLogger.Error("StartTime !!!");
            StopTimer();
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        protected void StopTimer()
        {
            ATWidgetLogger.Error("StopTimer !!!");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        protected bool TimerTick(object source, EventArgs e)
        {
            ATWidgetLogger.Error("TimerTick !!!");
            OnHide();
            // Returning false makes the timer one-shot.
            return false;
        }

        /// <summary>
        /// Each disposal is guarded by a null check, so a second call only stops the timer and
        /// unregisters again. The toast is disposed before its background and the root, and the
        /// root is lowered to the bottom before it is disposed.
        /// </summary>
        public void OnHide()
        {
            ATWidgetLogger.Error("");
            StopTimer();

            if (toastPopup != null)
            {
                toastPopup.Hide();
                toastPopup.Dispose();
                toastPopup = null;
            }

            if (bgLayout != null)
            {
                bgLayout.Dispose();
                bgLayout = null;
            }

            if (rootLayout != null)
            {
                rootLayout.LowerToBottom();
                rootLayout.Dispose();
                rootLayout = null;
            }
            BPIFactory.GetInstance().UnregisterWidget(this);
        }
    }

    /// <summary>
    /// Describes the toast under the command "AppsTabToastPopupInfo" and routes its OnShow and
    /// OnHide delegates to the shared AppsTabToastPopup.
    /// </summary>
    public class AppsTabToastPopupInfo : AppsTabWidgetInfo
    {
        private static AppsTabToastPopupInfo instance = new AppsTabToastPopupInfo();
        public static AppsTabToastPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabToastPopupInfo()
        {
            ATWidgetLogger.Error("AppsTabToastPopupInfo");
            Command = "AppsTabToastPopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";

            // Uses += on the delegate fields, so any handlers already set on them are kept.
            OnShow += AppsTabToastPopup.Instance.Show;
            OnHide += AppsTabToastPopup.Instance.OnHide;
        }
    }
}
