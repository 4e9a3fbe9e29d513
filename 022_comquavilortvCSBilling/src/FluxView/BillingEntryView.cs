/*
 * Shows a one-line text entry strip at the bottom of its own window layer, raised to the top, and
 * drives the on-screen input panel for email, coupon or plain input. The constructor creates the
 * layer and root layout and attaches this view to them. RenderView stores the title, length limit,
 * hint and initial text, then builds the background, the input field, the character counter and
 * the inner weighted layouts, focuses the field and opens the input panel. Panel callbacks update
 * the counter, toggle the Send key, push email suggestions and grow the strip as the panel area
 * changes, while the isIMEShow flag, shared by the visibility and key handlers, keeps a done or
 * cancel from being reported twice. Dispose unhooks the handlers and tears the view tree down from
 * the innermost views outward, removing the layer last.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// A horizontal layout that is itself the content of a private RootLayout. It reports its
    /// result only through the two events below.
    /// </summary>
    public class BillingEntryView : Layout
    {
        /// <summary>
        /// Raised with null arguments when the entry is dismissed: a Cancel or Back key on the
        /// panel, Back on the root while the panel is shown, or the panel hiding while it is still
        /// marked as shown.
        /// </summary>
        public event EventHandler<SelectCancelAndPressReturnKeyEventArgs> SelectCancelAndPressReturnKeyEvent;
        /// <summary>
        /// Raised with the trimmed field text when the panel reports Select, Return or KP_Enter.
        /// </summary>
        public event EventHandler<SelectDoneBtnEventArgs> SelectDoneBtnEvent;

        private RootLayout rootLayout;
        /// <summary>
        /// Dedicated layer created with the instance. The constructor adds it to the window and
        /// Dispose removes it.
        /// </summary>
        private Layer layer = new Layer();

        /// <summary>
        /// View tree built by RenderMainView and RenderLayouts: entryBgLayout holds
        /// entryBgContentLayout, which holds the left pad, the content and the right pad. The
        /// content holds H1 (the input field), the G1 spacer and the counter.
        /// </summary>
        private BillingLayout entryBgLayout;
        private BillingLayout entryBgContentLayout;
        private BillingLayout entryContentLPLayout;
        private BillingLayout entryContentRPLayout;
        private BillingLayout entryContentLayout;
        private BillingLayout entryContentH1Layout;
        private BillingLayout entryG1Layout;

        /// <summary>
        /// Shows "current/limit". It is created by RenderInputCharCounter but placed into the tree
        /// by RenderLayouts.
        /// </summary>
        private BillingTextBox inputCharCount;
        private InputFieldStack inputField;

        private string title = "";
        private string hintText = "";
        private string initText = "";
        /// <summary>
        /// True while the input panel is known to be visible. The visibility and key handlers use
        /// it to ignore repeated notifications and to pick between reopening the panel and
        /// cancelling.
        /// </summary>
        private bool isIMEShow = false;
        private readonly BillingImeType imeType;
        /// <summary>
        /// Used both as the field's length cap and as the entrylimit value sent to the input panel.
        /// </summary>
        private int maxTextLength;

        /// <summary>
        /// Only wires the layer and root layout. Nothing is visible until RenderView builds the
        /// content.
        /// </summary>
        public BillingEntryView(BillingImeType imeType) : base(LayoutTypes.Horizontal)
        {
            this.imeType = imeType;
            // The layer consumes touch and hover so they do not pass through to layers beneath the
            // entry strip.
            layer.SetTouchConsumed(true);
            layer.SetHoverConsumed(true);
            Window.Instance.AddLayer(layer);
            rootLayout = new RootLayout(layer);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            rootLayout.MinimumUnitSize = new UnitSize(1, 1);
            // Root-level key handling covers Back, Return and panel rotation when the input field
            // itself does not consume the key.
            rootLayout.KeyEvent += OnKeyEvent;
            rootLayout.AngleChangeEventHandler += OnRotationChanged;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // This view becomes the root's only content; its MatchParent sizing fills the layer,
            // and Align Bottom in RenderMainView keeps the strip at the bottom.
            rootLayout.Add(this);
            // Raising after the root is attached keeps this layer above any layers the window
            // already holds.
            layer.RaiseToTop();
        }

        /// <summary>
        /// Tears down in reverse order of construction: leaves first, then their parents, then the
        /// root and the layer, so each Remove call still finds its parent alive.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info("");
            // Check whether the instance is currently being disposed.
            if (Disposed)
            {
                return;
            }

            // Dispose managed objects.
            if (type == DisposeTypes.Explicit)
            {
                // Dropping subscribers first means no done or cancel event can reach a listener
                // while teardown is running.
                SelectCancelAndPressReturnKeyEvent = null;
                SelectDoneBtnEvent = null;

                // Each handler is unhooked before HideInputPanel so a visibility or text callback
                // raised by hiding cannot run against half-disposed fields.
                if (null != inputField)
                {
                    inputField.InputPanelAreaInfoChanged -= InputField_InputPanelAreaInfoChanged;
                    inputField.InputPanelVisibilityChanged -= InputField_InputPanelVisibilityChanged;
                    inputField.TextChanged -= InputField_TextChanged;
                    inputField.InputPanelSpecificCommandReceived -= InputField_InputPanelSpecificCommandReceived;
                    inputField.MaxLengthReached -= InputField_MaxLengthReached;
                    inputField.InputPanelKey -= InputField_InputPanelKey;
                    inputField.KeyEvent -= InputField_KeyEvent;
                    inputField.HideInputPanel();
                    entryContentLayout.Remove(inputField);
                    inputField.Dispose();
                    inputField = null;
                }

                if (null != inputCharCount)
                {
                    entryContentLayout.Remove(inputCharCount);
                    inputCharCount.Dispose();
                    inputCharCount = null;
                }

                // Content layout is removed only after the field and counter have been taken out
                // of it. It still holds the pads and inner layouts created by RenderLayouts.
                if (null != entryContentLayout)
                {
                    entryBgContentLayout.Remove(entryContentLayout);

                    entryContentLayout.Dispose();
                    entryContentLayout = null;
                }

                if (null != entryBgContentLayout)
                {
                    entryBgLayout.Remove(entryBgContentLayout);

                    entryBgContentLayout.Dispose();
                    entryBgContentLayout = null;
                }

                // The background layout is the only child this view adds directly, so it is
                // removed from this.
                if (null != entryBgLayout)
                {
                    entryBgLayout.TouchEvent -= EntryBg_OnTouchEvent;
                    this.Remove(entryBgLayout);
                    entryBgLayout.Dispose();
                    entryBgLayout = null;
                }

                // Unhooking the root's handlers before disposing it stops key or rotation
                // callbacks from reaching fields that are already null.
                if (rootLayout != null)
                {
                    rootLayout.KeyEvent -= OnKeyEvent;
                    rootLayout.AngleChangeEventHandler -= OnRotationChanged;
                    layer.Remove(rootLayout);

                    rootLayout.Dispose();
                    rootLayout = null;
                }

                // The layer goes last because the root layout was attached to it.
                if (null != layer)
                {
                    Window.Instance.RemoveLayer(layer);
                    layer.Dispose();
                    layer = null;
                }
            }

            // Runs for both explicit and implicit disposal. Only the explicit path releases the
            // child views.
            base.Dispose(type);
        }

        /// <summary>
        /// Must run once before HideView or any panel callback, because the input field, counter
        /// and layouts those use are created here.
        /// </summary>
        public void RenderView(string title, int maxTextLength, string hintText = "", string initText = "")
        {
            BillingLogger.Info("");
            // Records the start time with the KPI log when the entry is rendered.
            BillingKPILog.Instance.SetStartTime(Time.GetTimeOfDay());
            this.maxTextLength = maxTextLength;
            this.title = title;
            this.hintText = hintText;
            this.initText = initText;
            RenderMainView();
        }

        /// <summary>
        /// Hides the whole root and then closes the panel. Callers clear isIMEShow first so the
        /// resulting visibility change is not reported as a second cancel.
        /// </summary>
        public void HideView()
        {
            rootLayout.Hide();
            inputField.HideInputPanel();
        }

        /// <summary>
        /// Builds the outer background strip at bottom alignment, then fills it at once.
        /// </summary>
        private void RenderMainView()
        {
            LayoutParam.Align = Aligns.Bottom;
            LayoutParam.ItemGap = 0;

            entryBgLayout = new BillingLayout(LayoutTypes.Horizontal);
            // Base strip height. EntryViewSlide later raises it by one eighth of the panel height.
            entryBgLayout.UnitSizeHeight = OSDDefines.IME_ENTRY_H;
            entryBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            entryBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SetUnit;
            entryBgLayout.LayoutParam.Rearrange = RearrangeRules.Increasable;
            entryBgLayout.LayoutParam.ItemGap = 0;
            entryBgLayout.LayoutParam.Align = Aligns.HorizontalCenter;
            entryBgLayout.LayoutParam.ExpandWidthToUIArea = false;
            entryBgLayout.TouchEvent += EntryBg_OnTouchEvent;

            entryBgContentLayout = new BillingLayout(LayoutTypes.Horizontal);
            // Content width is weighted between 131 and 181 units, at the fixed entry height.
            entryBgContentLayout.UnitSize = new UnitSize(181, OSDDefines.IME_ENTRY_H);
            entryBgContentLayout.MaximumUnitSize = new UnitSize(181, OSDDefines.IME_ENTRY_H);
            entryBgContentLayout.MinimumUnitSize = new UnitSize(131, OSDDefines.IME_ENTRY_H);
            // Nine-patch background that switches to the high-contrast asset when that setting is
            // on.
            entryBgContentLayout.BackgroundImage = GetInputFieldBg();
            entryBgContentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
            entryBgContentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SetUnit;
            entryBgContentLayout.LayoutParam.Rearrange = RearrangeRules.Increasable;
            entryBgContentLayout.LayoutParam.Align = Aligns.HorizontalCenter;
            entryBgContentLayout.LayoutParam.ItemGap = 0;

            entryBgLayout.Add(entryBgContentLayout);
            this.Add(entryBgLayout);

            // Called directly with null arguments; the handler reads only fields, not its
            // parameters.
            EntryBoxView_ResourcesLoaded(null, null);
        }

        /// <summary>
        /// Creates the field and counter before RenderLayouts, because RenderLayouts adds both to
        /// the tree.
        /// </summary>
        private void EntryBoxView_ResourcesLoaded(object sender, EventArgs e)
        {
            RenderInputField(hintText, initText);
            RenderInputCharCounter();

            // Input mode depends on the type chosen at construction: email, coupon, or anything
            // else.
            if (imeType == BillingImeType.eImeNormalEmail)
            {
                inputField.InputMethodType = InputBox.InputMethodTypes.Email;

                // With no initial email text the Send key starts disabled. InputField_TextChanged
                // re-enables it once the text validates.
                if (string.IsNullOrWhiteSpace(initText))
                {
                    inputField.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.Send);
                }
            }
            else if (imeType == BillingImeType.eImeNormalCoupon)
            {
                inputField.InputMethodType = InputBox.InputMethodTypes.Default;
                // Coupon starts with Send disabled and prediction off. InputField_TextChanged
                // enables Send for any non-empty trimmed text.
                inputField.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.Send);
                inputField.TextPredictionEnabled = false;
            }
            else
            {
                // Any other type gets the None input method and no Send key handling.
                inputField.InputMethodType = InputBox.InputMethodTypes.None;
            }

            RenderLayouts();

            // Focus is set after the field is in the tree; the panel is then shown explicitly,
            // since automatic panel opening is disabled in RenderInputField.
            FocusManager.Instance.SetCurrentFocusView(inputField);
            inputField.SendSpecificDataToInputPanel("action=floating_ui");
            inputField.ShowInputPanel();
            // The initial text is assigned last, when the counter exists and all handlers are
            // attached, so a TextChanged raised here can update the counter and the Send key.
            inputField.Text = initText;
        }

        /// <summary>
        /// Forwards the panel's new area to EntryViewSlide, so the strip grows with the panel
        /// height.
        /// </summary>
        private void InputField_InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            BillingLogger.Info("rectangle.Height: " + rectangle.Height);
            EntryViewSlide(rectangle);
        }

        /// <summary>
        /// Sends the length limit to the panel; for example, maxTextLength 50 gives
        /// "entrylimit=50&amp;caller=..." and email prefixes "layouttype=1&amp;". Called each time
        /// the panel becomes visible.
        /// </summary>
        private void ResetIME()
        {
            string specificDataStr = "";
            if (imeType == BillingImeType.eImeNormalEmail)
            {
                specificDataStr = string.Format("layouttype=1&entrylimit={0}&caller={1}", maxTextLength, "com.quavilor.tv.CSBilling");
            }
            else
            {
                specificDataStr = string.Format("entrylimit={0}&caller={1}", maxTextLength, "com.quavilor.tv.CSBilling");
            }
            BillingLogger.Info("ResetIME send specificDataStr to ime data : " + specificDataStr);
            inputField.SendSpecificDataToInputPanel(specificDataStr);
        }
        
        /// <summary>
        /// Acts only on a real change of state. A repeated "visible" is ignored, and a "hidden"
        /// that arrives after a key handler has already cleared isIMEShow is ignored too, so only
        /// one cancel is raised.
        /// </summary>
        private void InputField_InputPanelVisibilityChanged(object o, bool visibility)
        {
            BillingLogger.Info($"Visiblity: {visibility}, isIMEShow: {isIMEShow}");
            if (visibility)
            {
                if (isIMEShow)
                {
                    BillingLogger.Info("Ime panel has in visible statue");
                    return;
                }

                // The first visible notification marks the panel as shown and resends the entry
                // settings.
                isIMEShow = true;
                ResetIME();
            }
            else
            {
                if (!isIMEShow)
                {
                    BillingLogger.Info("Ime panel is not in visible statue, return");
                    return;
                }

                isIMEShow = false;
                // The panel was closed without a done or cancel key, so the entry is hidden and
                // treated as a cancel.
                rootLayout.Hide();
                SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs(null));
            }
        }

        /// <summary>
        /// Counts the trimmed text. For example, "  ab " with a limit of 30 shows "2/30".
        /// </summary>
        private void InputField_TextChanged(object sender, string text)
        {
            BillingLogger.Info("");

            string curText = text.Trim();
            BillingLogger.Info("current text: [" + curText + "]");

            inputCharCount.Text = curText.Length.ToString() + "/" + maxTextLength.ToString();
            if (imeType == BillingImeType.eImeNormalEmail)
            {
                // Send is enabled only when the trimmed text passes email validation. Suggestions
                // are then refreshed from the same text.
                inputField.EnableMetaKeyAtInputPanel(Utils.InputValidationChecker.ValidateEmail(curText), InputBox.InputPanelMetaKey.Send);
                SetEmailAutoKeywords(curText);
            }
            else if (imeType == BillingImeType.eImeNormalCoupon)
            {
                // Coupon never support empty input
                if (curText.Length > 0)
                {
                    inputField.EnableMetaKeyAtInputPanel(true, InputBox.InputPanelMetaKey.Send);
                }
                else
                {
                    inputField.EnableMetaKeyAtInputPanel(false, InputBox.InputPanelMetaKey.Send);
                }
            }
        }

        private void SetEmailAutoKeywords(string text)
        {
            BillingLogger.Info("");
            string[] keyWords = new string[] { "@gmail.com", "@hotmail.com", "@yahoo.com" };
            string specificDataStr = "layouttype=1&ignorecaller=1&autoword=";
            // Empty text, or text that already contains "@", sends the prefix with an empty word
            // list.
            if (text.Length > 0 && !text.Contains("@"))
            {
                string split = (Convert.ToChar(0x07).ToString() + Convert.ToChar(0x06).ToString());
                for (int i = 0; i < keyWords.Length; ++i)
                {
                    string temp = text + keyWords[i];
                    if (i == 0)
                    {
                        specificDataStr += temp;
                    }
                    else
                    {
                        specificDataStr += split + temp;
                    }
                }
            }
            BillingLogger.Info("send specificDataStr to ime data : " + specificDataStr);
            // A failure to send suggestions is logged and swallowed, so typing goes on unaffected.
            try
            {
                inputField.SendSpecificDataToInputPanel(specificDataStr);
            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Reaching the limit is only logged. The field's MaximumInputtedTextLength already stops
        /// further input.
        /// </summary>
        private void InputField_MaxLengthReached(object sender, int currentLength)
        {
            BillingLogger.Info(string.Format("Text Length: {0}", currentLength));
        }

        private void InputField_InputPanelSpecificCommandReceived(object sender, string command)
        {
            BillingLogger.Info(command);
            // The panel can ask for the text to be cleared; the resulting text change updates the
            // counter and the Send key.
            if (command == "Clear_current_str")
            {
                inputField.Text = "";
            }
        }

        /// <summary>
        /// Handles keys reported by the panel itself. isIMEShow is cleared before HideView in both
        /// the done and cancel paths, so the visibility handler does not raise a second cancel.
        /// </summary>
        private void InputField_InputPanelKey(object sender, string keyName)
        {
            BillingLogger.Info("keyName = " + keyName);
            if (keyName == "Select" || keyName == "Return" || keyName == "KP_Enter")
            {
                isIMEShow = false;
                HideView();
                // The done result is the trimmed text, the same form the counter counted.
                SelectDoneBtnEvent?.Invoke(this, new SelectDoneBtnEventArgs(inputField.Text.Trim(), null));
            }
            else if (keyName == "Cancel" || keyName == "XF86Back")
            {
                isIMEShow = false;
                HideView();
                SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs(null));
            }
            else if (keyName == "XF86KeyRotatePanel")
            {
                // The rotate key only starts rotation. Layout changes follow in OnRotationChanged.
                ScreenRotationController.Instance.OnRotationStart();
            }
        }

        /// <summary>
        /// Consumes a pressed Up key so focus does not leave the field. All other keys pass on.
        /// </summary>
        private bool InputField_KeyEvent(object source, View.KeyEventArgs e)
        {
            BillingLogger.Info("");
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Root-level keys, acting on key-down only. Back either reopens a closed panel or cancels
        /// an open one; Return always reopens the panel.
        /// </summary>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                BillingLogger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        if (!isIMEShow)
                        {
                            // This vconf flag is cleared before reopening the panel, so the panel
                            // is shown again on Back while it is closed, instead of dismissing the
                            // entry.
                            Vconf.SetBool("memory/isf/hw_keyboard_input_detected", false);
                            inputField.ShowInputPanel();
                            return true;
                        }
                        isIMEShow = false;
                        HideView();
                        SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs(null));
                        return true;
                    case "Return":
                        // Same flag reset as the Back path, then the panel is shown again.
                        Vconf.SetBool("memory/isf/hw_keyboard_input_detected", false);
                        inputField.ShowInputPanel();
                        return true;
                    case "XF86KeyRotatePanel":
                        ScreenRotationController.Instance.OnRotationStart();
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Touches on the background are only logged and reported as handled, so they go no
        /// further.
        /// </summary>
        private bool EntryBg_OnTouchEvent(object o, View.TouchEventArgs e)
        {
            BillingLogger.Info("OnTouchEvent, touch X: " + e.Touch.GetScreenPosition(0).X + ", Y: " + e.Touch.GetScreenPosition(0).Y);
            return true;
        }

        /// <summary>
        /// Grows the strip by one eighth of the panel height using integer division. For example, a
        /// 400-high panel adds 50 units and a 7-high panel adds 0.
        /// </summary>
        public void EntryViewSlide(Rectangle rectangle)
        {
            int height = rectangle.Height;
            BillingLogger.Info("Entry view slide: " + height);
            entryBgLayout.UnitSizeHeight = OSDDefines.IME_ENTRY_H + height / 8;
            
            // The new height takes effect only after the root recalculates its layout.
            rootLayout.UpdateLayout();
        }

        private void RenderInputField(string hintText, string initText)
        {
            // The field's label shows the title. Its width fills the parent, and the length cap
            // comes from maxTextLength, so RenderView must store those values before this runs.
            inputField = new InputFieldStack("C_InputFieldS_01");
            inputField.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            inputField.StateLabelEnabled = true;
            inputField.LabelText = title;
            inputField.UnitSizeHeight = 14;
            inputField.AutoCapitalType = InputBox.AutoCapitalTypes.None;
            inputField.HintText = hintText;
            inputField.Focusable = true;
            inputField.MaximumInputtedTextLength = maxTextLength;
            inputField.EnableChangeStateFromFocusedToSelectedAutomatically = true;
            // Automatic panel opening is off. EntryBoxView_ResourcesLoaded and OnKeyEvent open the
            // panel explicitly.
            inputField.StateEnableAutoInputPanel = false;
            // Scale stays at 1 in the Selected state, so the field does not resize when selected.
            inputField.UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
            // The label element is restyled only when it exists and is a TextBox.
            if (inputField.GetElement("Label") is TextBox element)
            {
                element.PointSize = Constant.T24;
                element.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            }
            // Each subscription here has a matching unsubscribe in Dispose, and the two lists must
            // stay in step.
            inputField.InputPanelAreaInfoChanged += InputField_InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputField_InputPanelVisibilityChanged;
            inputField.TextChanged += InputField_TextChanged;
            inputField.InputPanelSpecificCommandReceived += InputField_InputPanelSpecificCommandReceived;
            inputField.MaxLengthReached += InputField_MaxLengthReached;
            inputField.InputPanelKey += InputField_InputPanelKey;
            inputField.KeyEvent += InputField_KeyEvent;
        }

        /// <summary>
        /// Sets the counter's initial "0/limit" text and its style; RenderLayouts adds it to the
        /// tree.
        /// </summary>
        private void RenderInputCharCounter()
        {
            inputCharCount = new BillingTextBox("C_TextBoxSingleLine_01");
            inputCharCount.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
            inputCharCount.UnitSizeHeight = 5;
            // Weight 9 against the spacer's weight 1 and the field holder's 115 sets the counter's
            // share of the content row.
            inputCharCount.LayoutParam.Weight = 9;
            inputCharCount.Text = "0/" + maxTextLength.ToString();
            inputCharCount.PointSize = Constant.T24;
            inputCharCount.ThemeTextColorPreset = "CP_Info180";
            inputCharCount.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            inputCharCount.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
        }

        /// <summary>
        /// Builds the three-part row inside the background content, and the field, spacer and
        /// counter inside the middle part.
        /// </summary>
        private void RenderLayouts()
        {
            BillingLogger.Start("");
            entryContentLPLayout = new BillingLayout(LayoutTypes.Horizontal);
            entryContentLPLayout.Name = nameof(entryContentLPLayout);
            entryContentLPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            entryContentLayout = new BillingLayout(LayoutTypes.Horizontal);
            entryContentLayout.Name = nameof(entryContentLayout);
            entryContentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
            entryContentLayout.UnitSizeHeight = 14;
            entryContentLayout.LayoutParam.Rearrange = RearrangeRules.Increasable;
            entryContentLayout.LayoutParam.ItemGap = 0;
            entryContentLayout.LayoutParam.Align = Aligns.VerticalCenter | Aligns.Left;
            entryContentLayout.LayoutParam.Padding.Top = 1;

            entryContentRPLayout = new BillingLayout(LayoutTypes.Horizontal);
            entryContentRPLayout.Name = nameof(entryContentRPLayout);
            entryContentRPLayout.UnitSizeHeight = 14;
            entryContentRPLayout.LayoutParam.Rearrange = RearrangeRules.Increasable;
            entryContentRPLayout.LayoutParam.Padding.Left = 1;
            entryContentRPLayout.LayoutParam.ItemGap = 0;
            entryContentRPLayout.LayoutParam.Align = Aligns.VerticalCenter | Aligns.Left;

            entryBgContentLayout.Add(entryContentLPLayout);
            entryBgContentLayout.Add(entryContentLayout);
            entryBgContentLayout.Add(entryContentRPLayout);

            // The portrait and landscape widths here must match OnRotationChanged. Portrait uses
            // fixed 8-unit pads with content weight 115; landscape uses weights 33, 125 and 23 for
            // left, content and right.
            if (SystemInfoGetter.Instance.IsPortrait)
            {
                entryContentLPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetUnit;
                entryContentLPLayout.UnitSizeWidth = 8;
                entryContentRPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetUnit;
                entryContentRPLayout.UnitSizeWidth = 8;
                entryContentLayout.LayoutParam.Weight = 115;
            }
            else
            {
                entryContentLPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
                entryContentLPLayout.LayoutParam.Weight = 33;
                entryContentRPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
                entryContentRPLayout.LayoutParam.Weight = 23;
                entryContentLayout.LayoutParam.Weight = 125;
            }

            entryContentH1Layout = new BillingLayout(LayoutTypes.Horizontal);
            entryContentH1Layout.Name = nameof(entryContentH1Layout);
            entryContentH1Layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            entryContentH1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
            entryContentH1Layout.LayoutParam.Weight = 115;
            entryContentH1Layout.LayoutParam.Rearrange = RearrangeRules.Increasable;
            entryContentH1Layout.LayoutParam.ItemGap = 0;
            entryContentH1Layout.LayoutParam.Align = Aligns.None;

            // The input field is added only after RenderInputField has created it.
            entryContentH1Layout.Add(inputField);

            entryG1Layout = new BillingLayout(LayoutTypes.Horizontal);
            entryG1Layout.Name = nameof(entryG1Layout);
            entryG1Layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            entryG1Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
            entryG1Layout.LayoutParam.Weight = 1;

            entryContentLayout.Add(entryContentH1Layout);

            entryContentLayout.Add(entryG1Layout);
            entryContentLayout.Add(inputCharCount);

            // Recalculates the layout once the whole tree is in place.
            rootLayout.UpdateLayout();
        }
       
        /// <summary>
        /// Reapplies the same portrait or landscape pad and content widths as RenderLayouts, then
        /// relayouts. It depends on RenderLayouts having created those layouts.
        /// </summary>
        private void OnRotationChanged(object sender, RootLayout.AngleChangeEventArgs e)
        {
            BillingLogger.Info("");

            if (SystemInfoGetter.Instance.IsPortrait)
            {
                entryContentLPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetUnit;
                entryContentLPLayout.UnitSizeWidth = 8;
                entryContentRPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetUnit;
                entryContentRPLayout.UnitSizeWidth = 8;
                entryContentLayout.LayoutParam.Weight = 115;
            }
            else
            {
                entryContentLPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
                entryContentLPLayout.LayoutParam.Weight = 33;
                entryContentRPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SetWeight;
                entryContentRPLayout.LayoutParam.Weight = 23;
                entryContentLayout.LayoutParam.Weight = 125;
            }

            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Picks the nine-patch background by the TV's high-contrast setting, and is read once
        /// during RenderMainView.
        /// </summary>
        private string GetInputFieldBg()
        {
            if (TVStatusGetter.Instance.IsHighContrast)
            {
                return CommonReosurce.GetLocalImageResourceURL("ime_input_bg_hc.9");
            }
            return CommonReosurce.GetLocalImageResourceURL("ime_input_bg.9");
        }
    }
}
