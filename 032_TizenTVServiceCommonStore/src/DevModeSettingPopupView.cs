/*
 * Shows a popup where the user turns developer mode on or off and enters a four-part host IP
 * address, with both values kept in vconf keys. RenderContentView builds a status row (text plus
 * On and Off buttons) and a row of four digit fields separated by dot labels, and InitInputBtnText
 * fills the fields by splitting the stored IP at each '.'. Pressing Enter on On or Off writes the
 * mode key at once, and the vconf change callback registered in ShowView keeps the status text in
 * step with that key. Digit keys type up to three characters into the focused field, and OK joins
 * the four fields into the IP key only when the mode is 1. HideView detaches handlers, disposes
 * everything the render methods created and resets the per-field buffers.
 */
namespace Tizen.TV.Service.CommonStore
{
    using global::System;
    using global::System.Collections.Generic;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.Service.Flux.SAF;
    using static Tizen.TV.System.Vconf;

    /// <summary>
    /// DevModeSettingPopupView.
    /// </summary>
    internal class DevModeSettingPopupView : BasePopupView
    {
        /// <summary>
        /// Root linear layout placed in the popup's custom area; its Relayout handler sizes it and
        /// moves focus to the On button.
        /// </summary>
        private Layout contentView = null;

        /// <summary>
        /// Horizontal row holding the status text followed by the On and Off buttons.
        /// </summary>
        private Layout statusBg = null;

        /// <summary>
        /// UpdateStatus writes to this only while it is non-null, so once HideView nulls it the
        /// vconf callback leaves it alone.
        /// </summary>
        private TextBox statusText = null;

        /// <summary>
        /// On and Off share OnButtonKeyEvent, which tells them apart by Name.
        /// </summary>
        private ButtonBasicText onButton = null;

        private ButtonBasicText offButton = null;

        /// <summary>
        /// Horizontal row that holds the four input fields with a dot label between each pair.
        /// </summary>
        private Layout inputFiledBg = null;

        /// <summary>
        /// The four address fields in order; field i is named with suffix i, which GetInputBtnIndex
        /// relies on to map a sender back to its slot.
        /// </summary>
        private List<ButtonBasicText> inputFieldArray = new List<ButtonBasicText>();

        /// <summary>
        /// Holds the three dot labels, one fewer than the fields, so HideView skips index 3 for
        /// this list.
        /// </summary>
        private List<TextBox> gapTextArray = new List<TextBox>();

        private TextBox ipText = null;

        /// <summary>
        /// Digits typed into each field since it last gained focus, parallel to inputFieldArray;
        /// each entry holds at most three characters.
        /// </summary>
        private string[] inputText = new string[4];

        /// <summary>
        /// Initializes a new instance of the <see cref="DevModeSettingPopupView" /> class.
        /// DevModeSettingPopupView.
        /// </summary>
        public DevModeSettingPopupView()
        {
            ViewName = "DevModeSettingPopupView";
        }

        /// <summary>
        /// ShowView.
        /// </summary>
        /// <param name="viewInfo">parameter.</param>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.DeveloperPopup, null);
            base.ShowView(viewInfo);

            // HideView detaches this same handler from baseBgView before calling base.HideView.
            baseBgView.KeyEvent += KeyEventHandler;

            // Registers UpdateStatus for changes of the developer-mode key, so the status text
            // follows writes made by the On and Off buttons.
            VconfWrapper.NotifyKeyChanged(CommonDefines.DB_SDK_DEVELOPER_MODE, UpdateStatus, null);
        }

        /// <summary>
        /// HideView.
        /// </summary>
        /// <param name="viewInfo">parameter.</param>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupHide(CommonDefines.PopupType.DeveloperPopup);

            // Each component is disposed and then nulled; nulling statusText also stops later
            // UpdateStatus callbacks from touching a disposed text box.
            CommonFunctions.ComponentDispose(statusText);
            statusText = null;

            CommonFunctions.ComponentDispose(statusBg);
            statusBg = null;

            CommonFunctions.ComponentDispose(ipText);
            ipText = null;

            // Key handlers are removed before disposal so the buttons keep no reference back to
            // this view.
            if (onButton != null)
            {
                onButton.KeyEvent -= OnButtonKeyEvent;
            }

            CommonFunctions.ComponentDispose(onButton);
            onButton = null;

            if (offButton != null)
            {
                offButton.KeyEvent -= OnButtonKeyEvent;
            }

            CommonFunctions.ComponentDispose(offButton);
            offButton = null;

            // Walks the four field slots; the three gap labels sit at indexes 0 to 2, hence the i
            // != 3 check below.
            for (int i = 0; i < 4; i++)
            {
                AppsLogger.Log("HideView test 000. i = " + i);
                if (inputFieldArray.Count > 0 && inputFieldArray[i] != null)
                {
                    inputFieldArray[i].FocusGained -= OnInputFocusGained;
                    inputFieldArray[i].KeyEvent -= InputBtnKeyEventHandler;

                    CommonFunctions.ComponentDispose(inputFieldArray[i]);
                    inputFieldArray[i] = null;
                }

                // Clears the typed-digit buffer so a later showing starts with empty buffers.
                inputText[i] = string.Empty;

                AppsLogger.Log("HideView test 111. i = " + i);

                if (i != 3)
                {
                    if (gapTextArray[i] != null)
                    {
                        CommonFunctions.ComponentDispose(gapTextArray[i]);
                        gapTextArray[i] = null;
                    }
                }

                AppsLogger.Log("HideView test 222. i = " + i);
            }

            AppsLogger.Log("HideView test 111.");

            CommonFunctions.ComponentDispose(inputFiledBg);
            inputFiledBg = null;

            if (contentView != null)
            {
                contentView.Relayout -= OnRelayout;

                CommonFunctions.ComponentDispose(contentView);
                contentView = null;
            }

            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= KeyEventHandler;
            }
            AppsLogger.Log("HideView End.", AppsLogger.LogLevel.LOG_ERROR);

            // The base class hides last, after this view's own components are already disposed.
            base.HideView(viewInfo);
        }

        /// <summary>
        /// RenderContentView.
        /// </summary>
        protected override void RenderContentView()
        {
            AppsLogger.Log("Content bg", AppsLogger.LogLevel.LOG_ERROR);

            contentView = new Layout(LayoutTypes.Linear);
            contentView.WidthResizePolicy = ResizePolicyType.FillToParent;
            contentView.HeightResizePolicy = ResizePolicyType.FillToParent;
            // Two units of padding on the left and right of the content.
            contentView.LayoutParam.Padding.Left = contentView.LayoutParam.Padding.Right = 2;
            contentView.Relayout += OnRelayout;

            AppsLogger.Log("contentView Height = " + contentView.UnitSizeHeight, AppsLogger.LogLevel.LOG_ERROR);

            // Status row is added before the IP label and fields, so it appears first in the
            // linear layout.
            RenderStatus();
            RenderInPutField();

            basePopup.AddToCustom(contentView);

            // Forces a layout pass on the popup parent so the newly added content is sized.
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        /// <summary>
        /// OnRelayout.
        /// </summary>
        /// <param name="sender">parameter.</param>
        /// <param name="e">parameter.</param>
        private void OnRelayout(object sender, EventArgs e)
        {
            // Only FluxView senders are handled; anything else returns without resizing or moving
            // focus.
            var view = sender as FluxView;
            if (view == null)
            {
                return;
            }

            int width = view.UnitSize.Width;
            int height = view.UnitSize.Height;
            string name = view.Name;

            AppsLogger.Log("Height = " + height + ",width :" + width, AppsLogger.LogLevel.LOG_ERROR);

            if (contentView != null)
            {
                // Copies the sender's unit size onto contentView and re-lays it out.
                contentView.UnitSizeHeight = height;
                contentView.UnitSizeWidth = width;
                CommonFunctions.UpdateLayout(contentView);
            }

            // Every relayout puts focus back on the On button.
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(onButton);
        }

        /// <summary>
        /// Set custom focus rule.
        /// </summary>
        protected override void SetFocusRule()
        {
            // Only logs; no custom focus rule is set.
            AppsLogger.Log(" SetFocusRule", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// RenderStatus.
        /// </summary>
        private void RenderStatus()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            statusBg = new Layout(LayoutTypes.Horizontal);
            statusBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchConstraintParent;
            statusBg.UnitSizeHeight = OSDDefines.DEVELOPER_PER_LINE_H;
            statusBg.LayoutParam.ItemGap = 2;
            contentView.Add(statusBg);

            // The "Off" text is a placeholder that UpdateStatus replaces right after the box is
            // added.
            statusText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = "Developer mode: Off",
                UnitSizeWidth = OSDDefines.DEVELOPER_STATUS_W,
                VerticalAlign = VerticalAlignment.Center
            };
            statusText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchConstraintParent;
            statusBg.Add(statusText);
            // Reads the current mode immediately instead of waiting for a change notification; the
            // two pointer arguments are not used by UpdateStatus.
            UpdateStatus(IntPtr.Zero, IntPtr.Zero);

            onButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSizeWidth = OSDDefines.DEVELOPER_TopBtn_W,
                Name = "DevModeSettingPopupView.On",
                Text = "On",
                Focusable = true
            };
            onButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchConstraintParent;
            // Both buttons are full row height and share one key handler.
            onButton.KeyEvent += OnButtonKeyEvent;
            statusBg.Add(onButton);

            offButton = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSizeWidth = OSDDefines.DEVELOPER_TopBtn_W,
                Name = "DevModeSettingPopupView.Off",
                Text = "Off",
                Focusable = true
            };
            offButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchConstraintParent;
            offButton.KeyEvent += OnButtonKeyEvent;
            statusBg.Add(offButton);

            CommonFunctions.UpdateLayout(statusBg);
        }

        /// <summary>
        /// RenderInPutField.
        /// </summary>
        private void RenderInPutField()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            ipText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = "Host PC IP :",
                UnitSizeHeight = OSDDefines.DEVELOPER_PER_LINE_H,
                VerticalAlign = VerticalAlignment.Bottom
            };
            ipText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchConstraintParent;
            contentView.Add(ipText);

            inputFiledBg = new Layout(LayoutTypes.Horizontal);
            inputFiledBg.UnitSizeHeight = OSDDefines.DEVELOPER_PER_LINE_H;
            inputFiledBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchConstraintParent;
            contentView.Add(inputFiledBg);

            // InitInputBtn appends to these lists, so they are cleared first; otherwise a second
            // render would leave old entries at the front and index i would no longer match field
            // i.
            inputFieldArray.Clear();
            gapTextArray.Clear();

            for (int i = 0; i < 4; i++)
            {
                InitInputBtn(i);
            }

            // Runs after all four fields exist because it writes to them by index.
            InitInputBtnText();

            CommonFunctions.UpdateLayout(inputFiledBg);
        }

        /// <summary>
        /// InitInputBtn.
        /// </summary>
        /// <param name="i">parameter.</param>
        private void InitInputBtn(int i)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            var oneInputBtn = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSizeWidth = OSDDefines.DEVELOPER_Input_Box_W,
                Name = "DevModeSettingPopupView.Input" + i,
                Text = string.Empty,
                Focusable = true
            };
            oneInputBtn.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchConstraintParent;
            oneInputBtn.FocusGained += OnInputFocusGained;
            oneInputBtn.KeyEvent += InputBtnKeyEventHandler;
            inputFieldArray.Add(oneInputBtn);
            inputFiledBg.Add(oneInputBtn);

            inputText[i] = string.Empty;

            // A dot label follows fields 0, 1 and 2 only, giving field . field . field . field.
            if (i < 3)
            {
                TextBox gapText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = ".",
                    UnitSizeWidth = OSDDefines.DEVELOPER_Input_Box_GAP,
                    VerticalAlign = VerticalAlignment.Center,
                    HorizontalAlign = HorizontalAlignment.Center
                };
                gapText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchConstraintParent;

                gapTextArray.Add(gapText);
                inputFiledBg.Add(gapText);
            }
        }

        /// <summary>
        /// InitInputBtnText.
        /// </summary>
        private void InitInputBtnText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            var strIP = VconfWrapper.GetString(CommonDefines.DB_SDK_DEVELOPER_IP, true);
            int nStartIndex = 0;
            int nLastFetchedIndex = 0;
            int row = 0;

            nLastFetchedIndex = strIP.IndexOf(".");

            while (nLastFetchedIndex != -1 && (row < 4))
            {
                AppsLogger.Log("nFindIndex = " + nLastFetchedIndex);
                // Because the string is cut after each piece, the start stays 0 and the dot
                // position doubles as the piece length.
                inputFieldArray[row++].Text = strIP.Substring(nStartIndex, nLastFetchedIndex);

                nLastFetchedIndex++;
                nStartIndex = 0;
                strIP = strIP.Substring(nLastFetchedIndex);
                AppsLogger.Log("strIP = " + strIP);

                nLastFetchedIndex = strIP.IndexOf(".");
            }

            // The text after the last dot, or the whole string when it has no dot, goes into the
            // field at the current row.
            inputFieldArray[row].Text = strIP;
        }

        /// <summary>
        /// UpdateStatus.
        /// </summary>
        private void UpdateStatus(IntPtr node, IntPtr userData)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != statusText)
            {
                int mode = VconfWrapper.GetInt(CommonDefines.DB_SDK_DEVELOPER_MODE);
                AppsLogger.Log("mode = " + mode);

                // Any value other than 1 shows Off.
                statusText.Text = mode == 1 ? "Developer mode: On" : "Developer mode: Off";
            }

            AppsLogger.Log("UpdateStatus end ");
        }

        /// <summary>
        /// OnInputFocusGained.
        /// </summary>
        /// <param name="sender">parameter.</param>
        /// <param name="e">parameter.</param>
        private void OnInputFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            var button = sender as ButtonBasicText;
            if (button == null)
            {
                return;
            }

            int nIndex = GetInputBtnIndex(button.Name);

            if (nIndex != -1)
            {
                // Only the buffer is cleared, not the shown text, so the first digit typed
                // replaces the field's value instead of adding to it.
                inputText[nIndex] = string.Empty;
            }
        }

        /// <summary>
        /// GetInputBtnIndex.
        /// </summary>
        /// <param name="btnName">parameter.</param>
        /// <returns>value.</returns>
        private int GetInputBtnIndex(string btnName)
        {
            int nIndex = -1;

            for (int i = 0; i < 4; i++)
            {
                // Names other than Input0 to Input3, such as the On and Off buttons, leave the
                // result at -1.
                if (btnName == ("DevModeSettingPopupView.Input" + i))
                {
                    nIndex = i;
                    break;
                }
            }

            AppsLogger.Log("nIndex = " + nIndex);
            return nIndex;
        }

        /// <summary>
        /// button key event.
        /// </summary>
        /// <param name="source">parameter.</param>
        /// <param name="e">parameter.</param>
        /// <returns>value.</returns>
        private bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source, AppsLogger.LogLevel.LOG_ERROR);

            // Only key-down of Return or KP_Enter is acted on; other keys return false and are not
            // consumed.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return" || e.Key.KeyPressedName.Equals("KP_Enter"))
                {
                    ButtonBasicText button = source as ButtonBasicText;
                    if (null == button)
                    {
                        return false;
                    }

                    AppsLogger.Log("button.Name = " + button.Name);

                    // On deletes the configuration file and sets the mode to 1; Off creates the
                    // file, sets the mode to 0 and empties the inspect key.
                    if (button.Name == ("DevModeSettingPopupView.On"))
                    {
                        ConfigurationFileManager.Instance.ManagerFile(ConfigurationFileManager.FileOperationType.eDeleteFile);
                        VconfWrapper.SetInt(CommonDefines.DB_SDK_DEVELOPER_MODE, 1);
                    }
                    else if (button.Name == ("DevModeSettingPopupView.Off"))
                    {
                        ConfigurationFileManager.Instance.ManagerFile(ConfigurationFileManager.FileOperationType.eCreateFile);
                        VconfWrapper.SetInt(CommonDefines.DB_SDK_DEVELOPER_MODE, 0);
                        AppsLogger.Log("When set developer mode to Off,  clear the db/rwi/inspected_appid", AppsLogger.LogLevel.LOG_ERROR);
                        VconfWrapper.SetString(CommonDefines.DB_INSPECT, string.Empty);
                    }

                    // Both title-refresh events are triggered after the key is handled, whichever
                    // button was pressed.
                    EventMediator.Trigger("EVENT_MAIN_UPDATE_TITLE", null);
                    EventMediator.Trigger("EVENT_SETTING_UPDATE_TITLE", null);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// input button event.
        /// </summary>
        /// <param name="source">parameter.</param>
        /// <param name="e">parameter.</param>
        /// <returns>value.</returns>
        private bool InputBtnKeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log(e.Key.KeyPressedName + " [KeyState] : " + e.Key.State + " [KeyTime] : " + e.Key.Time, AppsLogger.LogLevel.LOG_ERROR);

            ButtonBasicText button = source as ButtonBasicText;
            if (button == null)
            {
                return false;
            }

            AppsLogger.Log(button.Name ?? string.Empty, AppsLogger.LogLevel.LOG_ERROR);

            // Accepts a key-down whose name is one character between "0" and "9" by ordinal
            // comparison, that is, a single digit.
            if ((e.Key.State == Key.StateType.Down) && e.Key.KeyPressedName.Length == 1 && string.CompareOrdinal(e.Key.KeyPressedName, "0") >= 0 && string.CompareOrdinal(e.Key.KeyPressedName, "9") <= 0)
            {
                int nIndex = GetInputBtnIndex(button.Name);

                // Caps each field at three digits; a fourth digit is still consumed but does not
                // change the field.
                if (nIndex != -1 && inputText[nIndex].Length < 3)
                {
                    inputText[nIndex] += e.Key.KeyPressedName;
                    inputFieldArray[nIndex].Text = inputText[nIndex];
                }

                // Returns true for every digit, even an ignored one, so digit keys are consumed
                // here.
                return true;
            }

            return false;
        }

        /// <summary>
        /// RenderButtonView.
        /// </summary>
        protected override void RenderButtonView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Button 0 is OK and button 1 is Cancel, matching the indexes checked in
            // OnPopupButtonClicked.
            basePopup.ButtonCount = 2;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
            basePopup.SetButtonText(1, StoreResources.GetText("COM_SID_CANCEL"));
        }

        /// <summary>
        /// OnPopupButtonClicked.
        /// </summary>
        /// <param name="sender">parameter.</param>
        /// <param name="e">parameter.</param>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("ButtonIndex: " + e.ButtonIndex, AppsLogger.LogLevel.LOG_ERROR);

            // Only Clicked events act; any other event type returns here.
            if (e.EventType != PopupBase.EventTypes.Clicked)
            {
                return;
            }

            if (e.ButtonIndex == 0)
            {
                int mode = VconfWrapper.GetInt(CommonDefines.DB_SDK_DEVELOPER_MODE);

                // With the mode at 0, Back is called here, and SetConfigIP then skips the IP write
                // but still shows the message box.
                if (mode == 0)
                {
                    Router.GetInstance().Back();
                }

                SetConfigIP();
            }
            else if (e.ButtonIndex == 1)
            {
                AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
                // Cancel navigates back without saving the IP.
                Router.GetInstance().Back();
            }
        }

        /// <summary>
        /// SetConfigIP.
        /// </summary>
        private void SetConfigIP()
        {
            int mode = VconfWrapper.GetInt(CommonDefines.DB_SDK_DEVELOPER_MODE);
            AppsLogger.Log("mode = " + mode, AppsLogger.LogLevel.LOG_ERROR);

            if (mode == 1)
            {
                var ip = inputFieldArray[0].Text + "." + inputFieldArray[1].Text + "." + inputFieldArray[2].Text + "." + inputFieldArray[3].Text;
                AppsLogger.Log("ip = " + ip);

                VconfWrapper.SetString(CommonDefines.DB_SDK_DEVELOPER_IP, ip);
                Router.GetInstance().Back();
            }

            // The message box is shown after either branch, whatever the mode.
            LitJson.JsonData param = new LitJson.JsonData();
            param["msgBoxType"] = 20;
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, param, null);
        }

        /// <summary>
        /// OnFocusCustomerComponent.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="args">Object.</param>
        protected override void OnFocusCustomerComponent(object sender, View.KeyEventArgs args)
        {
            // Only logs; no custom focus handling.
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// TimerTick.
        /// </summary>
        /// <param name="source">parameter.</param>
        /// <param name="e">parameter.</param>
        /// <returns>value.</returns>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Removes the dim layer before navigating back, and returns false.
            DimView.Instance.DestroyDim();

            Router.GetInstance().Back();

            return false;
        }
    }
}
