/*
 * Shows a bottom-anchored text-entry popup on its own full-screen layer and drives the on-screen
 * input panel that comes with it. The popup holds an example-code title, a wide input field and a
 * character counter. RenderView builds the tree through RenderMainView and then RenderLayouts,
 * which adds the layer, focuses the field and opens the panel; ShowView and HideView only toggle
 * visibility. Field events update the counter, speak the text and, on Select, Return, Cancel or
 * Back from the panel, hide the view and raise ImeEntryViewEventHandler with Done, Empty or Cancel
 * arguments. Rotation and panel-area changes grow the background by the panel height, and a
 * touch-down on the view closes and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.InputBox;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using CSSPTextResources;

using InputFieldEventArgsHandler = System.EventHandler<CSServiceProvider.SrcView.ImeEntryViewArgs>;
using TextBox = Tizen.TV.FLUX.Component.TextBox;

namespace CSServiceProvider.SrcView
{
    /***************************************************************************************
     *
     * @ClassName         : EntryView
     * @Description       : This class implements Entry partial view
     *
     **************************************************************************************/
    public class EntryView : RootLayout, IPartialView
    {
        /// <summary>
        /// Raised from InputField_InputPanelKey after HideView; the single imeEntryViewArgs
        /// instance is mutated and passed on every raise, so a subscriber that keeps the object
        /// sees later values.
        /// </summary>
        public event InputFieldEventArgsHandler ImeEntryViewEventHandler = null;
        /// <summary>
        /// Raised only when the panel's reported visibility differs from isIMEShow, so repeated
        /// identical callbacks produce one event.
        /// </summary>
        public event EventHandler<InputPanelShowStateArgs> InputPanelShowStateChangeEvent = null;
        /// <summary>
        /// Raised only by OnAutoHideView, always with "FOCUSOUT", before the view disposes itself.
        /// </summary>
        public event EventHandler<SelectCancelAndPressReturnKeyEventArgs> SelectCancelAndPressReturnKeyEvent = null;
        /// <summary>
        /// Outermost background container added to this view; its unit height is raised by the
        /// panel height on rotation and on panel-area changes, and it is disposed and set to null
        /// on explicit disposal.
        /// </summary>
        private FluxLayout entryBgLayout = null;
        /// <summary>
        /// Side blocks with no children that sit left and right of entryBgContentLayout in the
        /// horizontal background row, each with a fixed unit size.
        /// </summary>
        private FluxLayout entryBgLPLayout = null;
        private FluxLayout entryBgRPLayout = null;
        /// <summary>
        /// Content column holding titleText on top and entryBgV2Layout below it.
        /// </summary>
        private FluxLayout entryBgContentLayout = null;
        /// <summary>
        /// Row that holds inputField followed by inputCharCount.
        /// </summary>
        private FluxLayout entryBgV2Layout = null;
        private FluxLayout entryBgV2G1Layout = null;
        private FluxLayout entryBgV2G2Layout = null;
        private TextBox titleText = null;
        private TextBox inputCharCount = null;
        private InputFieldWide inputField = null;
        /// <summary>
        /// Input method type given to the constructor and copied onto inputField in
        /// RenderInputField.
        /// </summary>
        private InputBox.InputMethodTypes imeType;
        /// <summary>
        /// Written only by InputField_OnFocusGained; ResetFocus restores focus only while it equals
        /// inputField.
        /// </summary>
        protected View lastFocusObj = null;
        /// <summary>
        /// Fallback panel heights in layout units, used by OnAngleChangeEvent when the vconf
        /// geometry string is empty or has fewer than four fields.
        /// </summary>
        private static readonly int IMEHEIGHT_PORTRAIT = 75;
        private static readonly int IMEHEIGHT_LANDSCAPE = 55;
        /// <summary>
        /// Local mirror of panel visibility; it filters duplicate visibility callbacks and keeps
        /// OnFocusGained from reopening a panel that is already up.
        /// </summary>
        private bool isIMEShow = false;
        /// <summary>
        /// Set in RenderView before any widget is built, because RenderInputField and
        /// RenderInputCharCounter read it for the length limit and the counter text.
        /// </summary>
        private int maxTextLength;
        private string inputTitle = "";
        /// <summary>
        /// hintText and initText keep their empty defaults in this class; RenderLayouts passes them
        /// to RenderInputField and writes initText into the field after the panel opens.
        /// </summary>
        private string hintText = "";
        private string initText = "";
        /// <summary>
        /// Starts as a Cancel event with empty text and is overwritten in place before each raise
        /// of ImeEntryViewEventHandler.
        /// </summary>
        private ImeEntryViewArgs imeEntryViewArgs = new ImeEntryViewArgs(InputFieldEventType.CancelEvent, "");
        /// <summary>
        /// Static, so every EntryView passes the same layer to the base constructor; RenderLayouts
        /// adds it to the window and Dispose removes it.
        /// </summary>
        private static Layer full_screen_layer = new Layer();
        /// <summary>
        /// Static flag shared by all instances; set true only by RenderView and cleared by the
        /// constructor, HideView, OnAutoHideView and Dispose.
        /// </summary>
        public static bool IsEntryShow { get; set;}
        /*****************************************************************************
         * @FunctionName    : EntryView
         * @Description     : EntryView constructor
         * @Parameter        : None
         * @Return          : None
         *******************************************************************************/
        public EntryView(InputBox.InputMethodTypes imeType = InputBox.InputMethodTypes.Normal) : base(full_screen_layer)
        {
            // The constructor only stores the type and wires key and rotation handlers; nothing is
            // drawn until RenderView is called.
            this.imeType = imeType;
            MinimumUnitSize = new UnitSize(1, 1);
            KeyEvent += OnKeyEvent;
            AngleChangeEventHandler += OnAngleChangeEvent;
            // Cleared here so the flag reads true only after RenderView has run.
            IsEntryShow = false;
        }

        /// <summary>
        /// Recomputes the background height for the new orientation and then resizes the touch area
        /// to match.
        /// </summary>
        private void OnAngleChangeEvent(object sender, AngleChangeEventArgs args)
        {
            string[] split;
            int w, h;
            int imeHeight = IMEHEIGHT_PORTRAIT;
            w = (args?.RotatedUnitSize).Width;
            h = (args?.RotatedUnitSize).Height;
            SPLog.Info(w + " " + h + " angle : " + args?.Angle);

            // Landscape means the rotated width exceeds the height; a square size counts as
            // portrait.
            bool isLand = w > h;
            // The vconf key is picked by orientation, so the portrait and landscape panel
            // geometries are read separately.
            string strIMEGeometry = VconfUtil.GetString(isLand ? "memory/isf/input_panel_land_geometry" : "memory/isf/input_panel_port_geometry");
            SPLog.Info(strIMEGeometry ?? "");
            imeHeight = isLand ? IMEHEIGHT_LANDSCAPE : IMEHEIGHT_PORTRAIT;
            // The fourth comma-separated field is taken as the panel height in pixels; for a
            // string "0,1000,1920,540" with a PIXPERUNIT of 10, imeHeight becomes 54 units, and
            // integer division drops any remainder. A non-numeric fourth field makes int.Parse
            // throw.
            if(!string.IsNullOrEmpty(strIMEGeometry) && ((split = strIMEGeometry.Split(',')) != null && split.Length > 3))
            {
                imeHeight = int.Parse(split[3], System.Globalization.CultureInfo.InvariantCulture)/UIUtil.PIXPERUNIT;
            }
            // Background height is the base entry height plus the panel height, both in units, so
            // the content sits above the panel.
            entryBgLayout.UnitSizeHeight = OSDDefines.Entry_BgLayout_H + imeHeight;
            SPLog.Info("entryBgLayout.UnitSizeHeight : " + entryBgLayout.UnitSizeHeight);

            // Set click area to make user scape this scene
            int bottomOffset = GetClickBottomOffset(entryBgLayout.UnitSizeHeight);
            // The offset's bottom edge is the negative pixel size of the new background height, so
            // the touch area follows the resized layout.
            TouchAreaOffset = new Offset(0, 0, bottomOffset, 0);
            // Rearrange
            UpdateLayout();
        }

        
        /// <summary>
        /// Converts a height in units to a negative pixel value for the bottom edge of
        /// TouchAreaOffset; with a PIXPERUNIT of 10, 30 units gives -300.
        /// </summary>
        private int GetClickBottomOffset(int offsetBase)
        {
            int bottomOffset = (-1) * UIUtil.PIXPERUNIT * offsetBase;
            SPLog.Info($"bottomOffset: {bottomOffset}");
            return bottomOffset;
        }

        /*************************************************************************
        * @FunctionName     : OnAutoHideView
        * @Description      : To hide entryView
        * @Parameter        : object
        * @Return           : void
        *************************************************************************/
        public void OnAutoHideView(object obj)
        {
            // The obj argument is ignored. HideView closes the panel and drops the focus-lost
            // registration before subscribers hear "FOCUSOUT", and only then is the view disposed.
            SPLog.Start("");
            HideView();
            SelectCancelAndPressReturnKeyEvent?.Invoke(this, new SelectCancelAndPressReturnKeyEventArgs("FOCUSOUT"));
            Dispose();
            IsEntryShow = false;
        }

        /*****************************************************************************
         * @FunctionName    : RenderView
         * @Description     : Render the system tool entry partial view
         * @Parameter       : None
         * @Return          : None
         *******************************************************************************/
        public void RenderView()
        {
            SPLog.Info("");
            // Must be set before RenderMainView, since the field limit and counter text built
            // inside it read this value.
            maxTextLength = CommonDefines.MAX_TEXT_LEN;
            RenderMainView();

            SPLog.Info("Register mouse touch cb");
            // Set click area to make user scape this scene
            int bottomOffset = GetClickBottomOffset(OSDDefines.IME_ENTRY_H);
            TouchAreaOffset= new Offset(0, 0, bottomOffset, 0);
            // Any touch-down then routes through EntryLayoutTouchEventCB to OnAutoHideView.
            TouchEvent += EntryLayoutTouchEventCB;
            IsEntryShow = true;

            // Registers for focus-lost handling; HideView and Dispose both undo this registration.
            PartialView.AddFocusLostEvent(this);
        }

        /*****************************************************************************
         * @FunctionName    : ResetFocus
         * @Description     : Reset focus to input field when focus lost and gain again
         * @Parameter       : None
         * @Return          : None
         *******************************************************************************/
        public void ResetFocus()
        {
            // Focus is restored only if the field was the last focused object; otherwise the call
            // does nothing.
            if (lastFocusObj != null && lastFocusObj.Equals(inputField))
            {
                SPLog.Info("window get focus again and set inputField focus");
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /*****************************************************************************
         * @FunctionName    : ShowView
         * @Description     : Display pop up
         * @Parameter       : None
         * @Return          : None
         *******************************************************************************/
        public void ShowView()
        {
            // Shows the view, opens the panel and then focuses the field; the layer and widgets
            // must already exist from RenderView.
            Show();
            inputField.ShowInputPanel();
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }

        /*****************************************************************************
         * @FunctionName    : HideView
         * @Description     : Hide pop up
         * @Parameter       : None
         * @Return          : None
         *******************************************************************************/
        public void HideView()
        {
            SPLog.Start("");
            // The panel is closed before the view hides; the view is not disposed, so ShowView can
            // bring it back.
            inputField.HideInputPanel();
            Hide();

            PartialView.RemoveFocusLostEvent(this);
            IsEntryShow = false;
        }

        /*****************************************************************************
         * @FunctionName    : RenderMainView
         * @Description     : Render the main view of ime pop up
         * @Parameter       : None
         * @Return          : None
         *******************************************************************************/
        private void RenderMainView()
        {
            // Bottom-centre alignment with no gap keeps the background block pinned to the bottom
            // of the full-screen layer.
            LayoutParam.Align = Aligns.BottomCenter;
            LayoutParam.ItemGap = 0;

            // The example text is built only when the configuration response carries a non-empty
            // sample code; for a sample "12345" the title becomes the localized example label, ":
            // " and "12345", otherwise it stays empty.
            string sampleZipCode = ApiRequest.Instance.GetConfigurationResp()?.sp_config?.sample_zipcode;
            string desString = "";
            if (!string.IsNullOrEmpty(sampleZipCode))
            {
                desString = TextResources.Resources.COM_MIS_TEXT_FTP_EXAMPLE_P + ": ";
                desString += sampleZipCode;
            }

            // Fixed width between the Entry_BgLayout_W_MIN and Entry_BgLayout_W unit sizes; its
            // height follows its content so later height changes can stretch it.
            entryBgLayout = new FluxLayout()
            {
                Name = "entryBgLayout",
                UnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W, OSDDefines.Entry_BgLayout_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W, OSDDefines.Entry_BgLayout_H),
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgLayout_W_MIN, OSDDefines.Entry_BgLayout_H)
            };
            entryBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToUnitSize;
            entryBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToContent;
            entryBgLayout.LayoutParam.Rearrange = RearrangeRules.VerticalBox;
            entryBgLayout.LayoutParam.Align = Aligns.Top;
                // Horizontal row carrying the nine-patch background; the high-contrast image is
                // used only when the accessibility vconf value equals 1.
                FluxLayout entryBgHorizontalLayout = new FluxLayout(LayoutTypes.Horizontal)
                {
                    BackgroundImage = UIUtil.GetImageResourceURL(VconfUtil.GetInt("db/menu/system/accessibility/highcontrast") == 1 ? "ime_input_bg_hc.9.png" : "ime_input_bg.9.png"),

                    UnitSizeHeight = OSDDefines.Entry_BgLayout_H,
                };
                entryBgHorizontalLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                entryBgHorizontalLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                entryBgHorizontalLayout.LayoutParam.ItemGap = 0;
                {
                    // Left block with fixed unit bounds and no children.
                    entryBgLPLayout = new FluxLayout(LayoutTypes.Horizontal)
                    {
                        UnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W, OSDDefines.Entry_BgLayout_H),
                        MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W_MIN, OSDDefines.Entry_BgLayout_H),
                        MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgLPLayout_W, OSDDefines.Entry_BgLayout_H)
                    };
                    entryBgLPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToContent; // 解决focused 状态下，layout会占满entryBgHorizontalLayout的问题
                    entryBgLPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToContent;
                    entryBgHorizontalLayout["entryBgLPLayout"] = entryBgLPLayout;
                }
                {
                    // Content column sized between Entry_BgContent_W_MIN and Entry_BgContent_W,
                    // with one unit of top padding.
                    entryBgContentLayout = new FluxLayout()
                    {
                        UnitSize = new UnitSize(OSDDefines.Entry_BgContent_W, OSDDefines.Entry_BgLayout_H),
                        MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgContent_W_MIN, OSDDefines.Entry_BgLayout_H),
                        MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgContent_W, OSDDefines.Entry_BgLayout_H)
                    };
                    entryBgContentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToContent;
                    entryBgContentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToContent;
                    entryBgContentLayout.LayoutParam.Padding.Top = 1;
                    {
                        // Single-line title showing desString; OnFocusChanged switches it between
                        // marquee and no overflow handling.
                        titleText = new TextBox("C_TextBoxSingleLine_01")
                        {
                            UnitSizeHeight = OSDDefines.Entry_Count_H,
                            Text = desString,
                            PointSize = Constant.T24,
                            ThemeTextColorPreset = "CP_Info190",
                            TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                            HorizontalAlign = HorizontalAlignment.Begin,
                            VerticalAlign = VerticalAlignment.Center
                        };
                        titleText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                        entryBgContentLayout["titleText"] = titleText;
                    }
                    {
                        // Row of fixed INPUTFIELD_H height that receives the field and counter
                        // later in RenderLayouts.
                        entryBgV2Layout = new FluxLayout(LayoutTypes.Horizontal)
                        {
                            UnitSizeHeight = OSDDefines.INPUTFIELD_H
                        };
                        entryBgV2Layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                        entryBgV2Layout.LayoutParam.Rearrange = RearrangeRules.VerticalBox;
                        entryBgV2Layout.LayoutParam.Align = Aligns.TopBottomLR;
                        entryBgContentLayout["entryBgV2Layout"] = entryBgV2Layout;
                    }
                    entryBgHorizontalLayout["entryBgContentLayout"] = entryBgContentLayout;
                }
                {
                    // Right block mirroring the left one, using the Entry_BgRPLayout sizes.
                    entryBgRPLayout = new FluxLayout(LayoutTypes.Horizontal)
                    {
                        UnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W, OSDDefines.Entry_BgLayout_H),
                        MinimumUnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W_MIN, OSDDefines.Entry_BgLayout_H),
                        MaximumUnitSize = new UnitSize(OSDDefines.Entry_BgRPLayout_W, OSDDefines.Entry_BgLayout_H)
                    };
                    entryBgRPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToContent;
                    entryBgRPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToContent;
                    entryBgHorizontalLayout["entryBgRPLayout"] = entryBgRPLayout;
                }
                entryBgLayout["entryBgHorizontalLayout"] = entryBgHorizontalLayout;
            // The container tree is attached to this view before RenderLayouts fills the inner row
            // with the field and counter.
            Add(entryBgLayout);

            RenderLayouts();
        }

        /*****************************************************************************
         * @FunctionName    : RenderLayouts
         * @Description     : Render the layouts in the main view of trigger ime pop up
         *                    with details of Content, Title, Buttons
         * @Parameter       : None
         * @Return          : None
         *******************************************************************************/
        private void RenderLayouts()
        {
            // Builds the field and counter, places them, then lays out from the innermost layout
            // outward so each parent measures its children's final sizes before the root does.
            SPLog.Start("");
            RenderInputField(hintText, initText);
            RenderInputCharCounter();

            entryBgV2Layout.Add(inputField);
            entryBgV2Layout.Add(inputCharCount);
            entryBgV2Layout.UpdateLayout(); // 需要layout 才能撑起高度
            entryBgContentLayout.Add(entryBgV2Layout);
            entryBgContentLayout.UpdateLayout();
            entryBgLayout.UpdateLayout();

            this.UpdateLayout();
            this.RaiseToTop();
            // The shared layer is added only after layout and raising, then focus and the panel
            // follow.
            Window.Instance.AddLayer(full_screen_layer);
            FocusManager.Instance.SetCurrentFocusView(inputField);
            SPLog.Info("inputField.ShowInputPanel()");
            inputField.ShowInputPanel();
            // The initial text is written after the panel is opened.
            inputField.Text = initText;
            SPLog.End("");
        }

        /// <summary>
        /// Forwards the panel's rectangle so the background grows by its pixel height.
        /// </summary>
        private void InputField_InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            SPLog.Info("rectangle.Height: " + rectangle.Height.ToString());

            // Slide view by rectangle.Height
            EntryViewSlide(rectangle);
        }

        private void ResetIME()
        {
            string specificDataStr = "";
            // For example, a limit of 10 gives
            // "entrylimit=10&action=clearall_for_voice_commit&caller=com.quavilor.tv.CSSP".
            specificDataStr = string.Format("entrylimit={0}&action=clearall_for_voice_commit&caller={1}", this.maxTextLength, "com.quavilor.tv.CSSP");
            SPLog.Info("ResetIME send specificDataStr to ime data : " + specificDataStr);
                inputField.SendSpecificDataToInputPanel(specificDataStr);
        }


        private void InputField_InputPanelVisibilityChanged(object o, bool visibility)
        {
            // Only real transitions pass: a second true while isIMEShow is already true, or a
            // false while it is already false, returns without raising the event.
            SPLog.Info("Visiblity: " + visibility.ToString());
            if (visibility)
            {
                if (isIMEShow == true)
                {
                    SPLog.Info("Ime panel has in visible statue");
                    return;
                }
                isIMEShow = true;
            }
            else
            {
                if (isIMEShow == false)
                {
                    SPLog.Info("Ime panel is not in visible statue, return");
                    return;
                }
                isIMEShow = false;
            }

            InputPanelShowStateChangeEvent?.Invoke(this, new InputPanelShowStateArgs(visibility));
        }

        /// <summary>
        /// Echoes the text back into the field, updates the counter, for example "7/20" for seven
        /// characters with a limit of 20, then speaks the text through the zip-code TTS helper.
        /// </summary>
        private void InputField_TextChanged(object sender, string text)
        {
            try
            {
                SPLog.Start(text);
                inputField.Text = text;
                inputCharCount.Text = text.Length.ToString() + "/" + maxTextLength.ToString();
                TtsUtil.Instance.Play(UIUtil.GetTtsTextForZipcode(text));
            }
            catch (Exception ex)
            {
                SPLog.Err(ex.GetType().ToString() + " + :: " + ex.Message);
            }
        }

        /// <summary>
        /// Only logs the length reached; the limit itself is enforced through
        /// MaximumInputtedTextLength.
        /// </summary>
        private void InputField_MaxLengthReached(object sender, int currentLength)
        {
            InputFieldWide inputfiled = sender as InputFieldWide;
            SPLog.Info($"Text Length: {currentLength}");
        }

        private void InputField_InputPanelSpecificCommandReceived(object sender, string command)
        {
            SPLog.Info(command);
            // Only this command clears the field; any other command is just logged.
            if (command == "Clear_current_str")
            {
                inputField.Text = "";
            }
        }

        private void InputField_InputPanelKey(object sender, string keyName)
        {
            SPLog.Err("keyName = " + keyName);
            // Select, Return and keypad Enter confirm input. The view hides first, then the
            // trimmed text is sent with EmptyEvent when the untrimmed text is empty and DoneEvent
            // otherwise, so "  " yields DoneEvent with empty inputText.
            if (keyName == "Select" || keyName == "Return" || keyName == "KP_Enter")
            {
                HideView();
                // 发送绑定事件
                imeEntryViewArgs.inputText = this.inputField.Text.Trim();
                if(inputField.Text.Length == 0)
                {
                    imeEntryViewArgs.eType = InputFieldEventType.EmptyEvent;
                }
                else
                {
                    imeEntryViewArgs.eType = InputFieldEventType.DoneEvent;
                }
                ImeEntryViewEventHandler?.Invoke(this, imeEntryViewArgs);

            }
            else if (keyName == "Cancel" || keyName == "XF86Back")
            {
                HideView();
                // 发送绑定事件
                imeEntryViewArgs.inputText = "";
                imeEntryViewArgs.eType = InputFieldEventType.CancelEvent;
                ImeEntryViewEventHandler?.Invoke(this, imeEntryViewArgs);
            }
        }

        private void InputField_OnFocusGained(object sender, EventArgs e)
        {
            SPLog.Info("");
            // When the panel is not already up, the postal-code and floating-UI data are sent
            // before it is opened, since StateEnableAutoInputPanel is off.
            if (!isIMEShow)
            {
                inputField.SendSpecificDataToInputPanel("action=postal_code&action=floating_ui");
                inputField.ShowInputPanel();
            }
            lastFocusObj = inputField;
        }

        private void InputField_OnFocusChanged(object sender, bool isFocused)
        {
            SPLog.Start("[InputField isFocused = ] " + isFocused.ToString());
            // While the field is focused the title scrolls as a marquee; on focus loss it stops,
            // and both widgets must exist for either change.
            if (isFocused)
            {
                if (null != inputField && null != titleText)
                {
                    // loop
                    titleText.OverflowOption = OverflowType.Marquee;
                }
            }
            else
            {
                if (null != inputField && null != titleText)
                {
                    // clip
                    titleText.OverflowOption = OverflowType.None;
                }
            }
            titleText?.UpdateLayout();
        }

        /// <summary>
        /// Always returns false, so key events on the field keep propagating to the view's own
        /// OnKeyEvent.
        /// </summary>
        private bool InputField_KeyEvent(object source, View.KeyEventArgs e)
        {
            SPLog.Info("");
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                }
            }
            return false;
        }

        /// <summary>
        /// On key-down this consumes Back and the rotate-panel key without further action, and for
        /// Return reopens the panel; every other key and every key-up returns false.
        /// </summary>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                SPLog.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        {
                            return true;
                        }
                    case "Return":
                        {
                            inputField.ShowInputPanel();
                            return true;
                        }
                    case "XF86KeyRotatePanel":
                        {
                            return true;
                        }
                }
            }
            return false;
        }

        /*****************************************************************************
         * @FunctionName    : EntryViewSlide
         * @Description     : Slide entry view by input panel rectangle height
         * @Parameter       : Rectangle input panel rectangle
         * @Return          : None
         *******************************************************************************/
        
        public void EntryViewSlide(Rectangle rectangle)
        {
            // The panel's pixel height is converted to units with integer division, so a height of
            // 450 with a PIXPERUNIT of 10 adds 45 units to the base background height.
            int sliderHeight = rectangle.Height;
            SPLog.Info("Entry view slide: " + sliderHeight.ToString());
            entryBgLayout.UnitSizeHeight = OSDDefines.Entry_BgLayout_H + sliderHeight / UIUtil.PIXPERUNIT;
            SPLog.Info("UnitSizeHeight: " + UnitSizeHeight.ToString());
            this.UpdateLayout();
        }

        /*****************************************************************************
         * @FunctionName    : IsPortraitMode
         * @Description     : Check whether the input panel rectangle lies outside the landscape screen
         * @Parameter       : Rectangle
         * @Return          : bool
         *******************************************************************************/
        private bool IsPortraitMode(Rectangle rectangle)
        {
            SPLog.Start("");
            int screenWidth = 1080;
            int screenHight = 1920;
            int x = rectangle.Y;
            int y = rectangle.X;
            if (screenWidth >= x && 0 <= x && screenHight >= y && 0 <= y)
            {
                return false;
            }
            return true;
        }

        /*****************************************************************************
         * @FunctionName    : RenderInputField
         * @Description     : Render Entry input field
         * @Parameter       : string
         * @Return          : None
         *******************************************************************************/
        private void RenderInputField(string hintText, string initText)
        {
            // Creates the field and applies sizes, the length limit and behaviour flags, then
            // subscribes the nine handlers that Dispose later detaches.
            SPLog.Start("");
            inputField = new InputFieldWide("C_InputFieldW_01");
            inputField.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToUnitSize;
            inputField.InputMethodType = imeType;
            inputField.UnitSize = new UnitSize(OSDDefines.INPUTFIELD_W, OSDDefines.INPUTFIELD_H);
            inputField.MinimumUnitSize = new UnitSize(OSDDefines.INPUTFIELD_W_MIN, OSDDefines.INPUTFIELD_H);
            inputField.MaximumUnitSize = new UnitSize(OSDDefines.INPUTFIELD_W, OSDDefines.INPUTFIELD_H);
            inputField.AutoCapitalType = InputBox.AutoCapitalTypes.WordType;
            inputField.HintText = hintText;
            inputField.TTSEnabled = false;
            inputField.PivotPoint = PivotPoint.CenterLeft;
            inputField.Focusable = true;
            // Reads maxTextLength, so RenderView must set it before this runs.
            inputField.MaximumInputtedTextLength = maxTextLength;
            inputField.EnableChangeStateFromFocusedToSelectedAutomatically = true;
            // With automatic panel display off, the panel opens only through explicit calls in
            // RenderLayouts, ShowView, OnFocusGained and the Return key.
            inputField.StateEnableAutoInputPanel = false;
            inputField.TextPredictionEnabled = false;
            // A selected-state scale of 1 and InheritScale false on the UIPlate and InputBox
            // elements, when present, keep the field at its normal size while selected.
            inputField.UpdateStateProperty(StateUtility.Selected, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
            inputField.Name = "C_InputFieldW_01";
            if (inputField.GetElement("UIPlate") != null)
            {
                inputField.GetElement("UIPlate").InheritScale = false;
            }
            if (inputField.GetElement("InputBox") != null)
            {
                inputField.GetElement("InputBox").InheritScale = false;
            }

            inputField.InputPanelAreaInfoChanged += InputField_InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputField_InputPanelVisibilityChanged;
            inputField.TextChanged += InputField_TextChanged;
            inputField.InputPanelSpecificCommandReceived += InputField_InputPanelSpecificCommandReceived;//逆Ime向客户端发起的请求，客户端按需响应
            inputField.MaxLengthReached += InputField_MaxLengthReached;
            inputField.InputPanelKey += InputField_InputPanelKey;
            inputField.KeyEvent += InputField_KeyEvent;
            inputField.FocusGained += InputField_OnFocusGained;//拿到焦点后的状态变化
            inputField.FocusChanged += InputField_OnFocusChanged;//拿到/失去焦点后的状态变化
        }

        /*****************************************************************************
         * @FunctionName    : RenderInputCharCounter
         * @Description     : Render Entry input character numbers statistics
         * @Parameter       : None
         * @Return          : None
         *******************************************************************************/
        private void RenderInputCharCounter()
        {
            // The counter starts as "0/" plus the limit, for example "0/20", and
            // InputField_TextChanged rewrites it on each change.
            SPLog.Start("");
            inputCharCount = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = "0/" + this.maxTextLength.ToString(),
                UnitSizeHeight = OSDDefines.Entry_Count_H,
                MinimumUnitSize = new UnitSize(OSDDefines.Entry_Count_W, OSDDefines.Entry_Count_H),
                MaximumUnitSize = new UnitSize(OSDDefines.Entry_Count_W, OSDDefines.Entry_Count_H),
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info180",
                TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400,
                Opacity = 0.6f,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom
            };
            inputCharCount.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToChild;
        }

        /// <summary>
        /// Every disposal clears the flag, hides the view, drops focus-lost handling and removes
        /// the shared layer; only explicit disposal also clears subscribers, closes the panel,
        /// detaches field handlers and disposes the background.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            SPLog.Start("");
            IsEntryShow = false;

            this.Hide();

            PartialView.RemoveFocusLostEvent(this);

            Window.Instance.RemoveLayer(full_screen_layer);
            if (type == DisposeTypes.Explicit)
            {
                SPLog.Info("remove widget");
                InputPanelShowStateChangeEvent = null;
                ImeEntryViewEventHandler = null;

                if (null != inputField)
                {
                    inputField.HideInputPanel();
                    inputField.InputPanelAreaInfoChanged -= InputField_InputPanelAreaInfoChanged;
                    inputField.InputPanelVisibilityChanged -= InputField_InputPanelVisibilityChanged;
                    inputField.TextChanged -= InputField_TextChanged;
                    inputField.InputPanelSpecificCommandReceived -= InputField_InputPanelSpecificCommandReceived;
                    inputField.MaxLengthReached -= InputField_MaxLengthReached;
                    inputField.InputPanelKey -= InputField_InputPanelKey;
                    inputField.KeyEvent -= InputField_KeyEvent;
                    inputField.FocusGained -= InputField_OnFocusGained;
                    inputField.FocusChanged -= InputField_OnFocusChanged;
                }

                // Nulling the background makes EntryLayoutTouchEventCB skip OnAutoHideView for any
                // touch that arrives afterwards.
                entryBgLayout.Dispose();
                entryBgLayout = null;

            }
            // These handlers are removed for both disposal types before the view leaves the
            // default layer and base cleanup runs.
            KeyEvent -= OnKeyEvent;
            AngleChangeEventHandler -= OnAngleChangeEvent;
            Window.Instance.GetDefaultLayer().Remove(this);
            base.Dispose(type);
            SPLog.End("");
        }

        /// <summary>
        /// Converts the touch point to units only for logging; any touch-down while the background
        /// exists closes and disposes the view through OnAutoHideView.
        /// </summary>
        private bool EntryLayoutTouchEventCB(object sender, TouchEventArgs e)
        {
            if (e != null)
            {
                if(e.Touch != null)
                {
                    if(e.Touch.GetState(0) == PointStateType.Down)
                    {
                        int localX = (int)(e.Touch.GetLocalPosition(0).X/UIUtil.PIXPERUNIT);
                        int localY = (int)(e.Touch.GetLocalPosition(0).Y/UIUtil.PIXPERUNIT);
                        SPLog.Info($"Unit: {localX} {localY}");
                        if(entryBgLayout != null)
                        {
                            this.OnAutoHideView(null);
                        }
                    }
                }
                
            }
            // Returns true for every touch, including null or non-down events, so touches on this
            // view never reach views below it.
            return true;
        }
    }
}
