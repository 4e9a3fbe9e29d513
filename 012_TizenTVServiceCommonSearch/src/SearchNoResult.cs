/*
 * Builds a centred "no results" panel: a vertical root layout holding one linear row with a
 * multi-line message text box and a "search again" button. The row's width is the screen width
 * minus the IME area width, first read from EntryViewState and later updated through an
 * EventMediator subscription made in the constructor and removed in explicit Dispose. ResetText
 * changes the message and speaks it with the typed keyword. SetFocusToButton focuses the button
 * and speaks a composed guide. Pressing Return on the button, or executing it, clears the entry
 * keyword and then either requests focus or shows the IME panel.
 */
using Tizen.NUI;
using TextResources = SearchTextResources.TextResources;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component.Extension;
using System.Linq;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Component for no result.
    /// </summary>
    internal class SearchNoResult : Component
    {
        /// <summary>
        /// Text and button sizes go to UnitSizeHeight/UnitSizeWidth, and LAYOUT_GAP becomes the
        /// ItemGap between the text box and the button inside bgLayout.
        /// </summary>
        private static readonly int TEXT_H = 11;
        private static readonly int TEXT_W = 119;
        private static readonly int BUTTON_H = 8;
        private static readonly int BUTTON_W = 35;
        private static readonly int LAYOUT_GAP = 2;
        private Layout rootLayout = null;
        private Layout bgLayout = null;
        private TextBox text = null;
        private ButtonBasicText NoResultbutton = null;

        public SearchNoResult() : base()
        {
            SearchLogger.Log("---start---");

            rootLayout = new Layout(LayoutTypes.VerticalLayout)
            {
                Name = "noResultSLayout"
            };
            rootLayout.LayoutParam.Align = Aligns.HcenterVcenter;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            Add(rootLayout);

            // The row width starts from the IME width known at construction. For example, if the
            // IME area later widens by 10 units, Resize narrows the row by the same 10 units.
            bgLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "bgLayout",
                UnitSizeHeight = CommonDefine.NSCROLLVIEW_ITEM_NO_RESULT_H,
                UnitSizeWidth = CommonDefine.SCREEN_W - StateMachine.EntryViewState.currentIMEAreaWidth,
            };
            bgLayout.LayoutParam.Align = Aligns.VcenterFill;
            bgLayout.LayoutParam.ItemGap = LAYOUT_GAP;
            rootLayout.Add(bgLayout); 

            text = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "noResultText",
                UnitSizeWidth = TEXT_W,
                UnitSizeHeight = TEXT_H,
                MultiLine = true,            
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                OverflowOption = 3
            };
            bgLayout.Add(text);

            NoResultbutton = new ButtonBasicText("C_ButtonBasicText_01", "button", ButtonBase.CapsuleTypes.Adaptive)
            {
                UnitSizeHeight = BUTTON_H,
                UnitSizeWidth = BUTTON_W,
                Text = TextResources.Resources.TV_SID_SEARCH_CESEP_SEARCH_AGAIN
            };
            NoResultbutton.KeyEvent += NoResultButtonClickEvent;
            NoResultbutton.Execute += NoResultbutton_Execute;
            bgLayout.Add(NoResultbutton);

            // Resize stays subscribed until explicit Dispose removes it, so the component must be
            // disposed explicitly to stop receiving width changes.
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, Resize);

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// A null payload is ignored. Otherwise the payload is unboxed as an int, the row width is
        /// recomputed from SCREEN_W, and the inner row is laid out before the root layout.
        /// </summary>
        private void Resize(object para)
        {
            if (para == null)
            {
                return;
            }
            int imeAreaWidthifloat = (int)para;
            SearchLogger.Log("ime area width = " + imeAreaWidthifloat);
            bgLayout.UnitSizeWidth = CommonDefine.SCREEN_W - imeAreaWidthifloat;

            FunctionProvider.Instance.UpdateLayout(bgLayout);
            FunctionProvider.Instance.UpdateLayout(rootLayout);
        }

        /// <summary>
        /// Pushes this component's UnitSize into the root layout, lays it out, then copies the
        /// root's resulting size back. The component therefore ends up with whatever size the root
        /// settles on under its FillToParent policies.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");

            rootLayout.UnitSize = UnitSize;
            rootLayout.UpdateLayout();

            UnitSize = rootLayout.UnitSize;

            SearchLogger.Log("UnitSize.Width : " + UnitSize.Width);
        }

        /// <summary>
        /// The spoken string uses text.Text as read back from the text box, not textStr. It is
        /// followed by the text box label and the current keyword, for example "message
        /// &lt;label&gt;, keyword".
        /// </summary>
        public void ResetText(string textStr)
        {
            text.Text = textStr;
            string speakingTextStr = text.Text;
            speakingTextStr += " " + TextResources.Resources.TV_SID_TEXT_BOX + ", ";
            speakingTextStr += StateMachine.EntryViewState.inputKeyword;
            FunctionProvider.Instance.VoiceGuide(speakingTextStr, false);
        }

        /// <summary>
        /// While PopupManager reports a created popup, nothing is focused or spoken. The voice
        /// guide is built only when TTS support is reported.
        /// </summary>
        public void SetFocusToButton()
        {
            SearchLogger.Log("Popup isCreated => " + PopupManager.Instance.isPopupCreated);
            if (!PopupManager.Instance.isPopupCreated)
            {
                SearchLogger.Log("SetFocus to NoResult Button");
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(NoResultbutton);
                if (SystemSettingsWrapper.Instance.GetTtsSupport())
                {
                    global::System.Text.StringBuilder speakingText = new global::System.Text.StringBuilder();
                    speakingText.Append(TextResources.Resources.COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND).Append(", ");
                    string cachedDomainHint = DomainCollection.GetCachedDomainHintString();
                    // The "try searching" hint and its trailing comma are added only when the
                    // cached domain hint is non-empty.
                    if (!string.IsNullOrEmpty(cachedDomainHint))
                    {
                        speakingText.Append(CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING, cachedDomainHint, null)).Append(", ");                    
                    }
                    // The guide reads, in order: no results, the optional hint, the text box label
                    // with the keyword, the button text, and then the word for button. The
                    // null-conditional on NoResultbutton makes a missing button contribute
                    // nothing.
                    speakingText.Append(TextResources.Resources.TV_SID_TEXT_BOX).Append(", ").Append(StateMachine.EntryViewState.inputKeyword).Append(", ");
                    speakingText.Append(NoResultbutton?.Text).Append(", ").Append(TextResources.Resources.COM_TV_SID_BUTTON);
                    FunctionProvider.Instance.VoiceGuide(speakingText.ToString(), false);
                }
            }
            else
            {
                SearchLogger.Log("Do not SetFocus!!!");
            }
        }

        /// <summary>
        /// Only a key-down of "Return" is handled, and it is consumed by returning true. Key-up
        /// events and all other keys return false so that they stay unhandled here.
        /// </summary>
        private bool NoResultButtonClickEvent(object sender, View.KeyEventArgs e)
        {
            SearchLogger.Log("btnKeyEvent key pressed State:" + e.Key.State + ", name: " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    ReturnToLandingpage();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An Execute event, such as a mouse click, takes the same path as the Return key.
        /// </summary>
        private void NoResultbutton_Execute(object sender, Component.ExecuteEventArgs e)
        {
            SearchLogger.Log("mouse click!!!");
            ReturnToLandingpage();
        }

        /// <summary>
        /// The entry keyword is cleared with an empty string in both branches. For a voice query, a
        /// focus request is triggered with true and both voice-launch flags are reset, so the next
        /// press takes the IME branch unless the flags are set again.
        /// </summary>
        private void ReturnToLandingpage()
        {
            SearchLogger.Log("NoResult Button click!!!");
            SearchLogger.Log("isVoiceQuery => " + StateMachine.SearchQueryState.isVoiceQuery);
            SearchLogger.Log("launchFromVIF => " + StateMachine.EnterPointState.launchFromVIF);

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SET_KEYWORD_TO_ENTRY, "");
            if (StateMachine.SearchQueryState.isVoiceQuery)
            {
                SearchLogger.Log("NoResult back to landingpage and Clear keyword");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, true);
                StateMachine.EnterPointState.launchFromVIF = false;
                StateMachine.SearchQueryState.isVoiceQuery = false;
            }
            else
            {
                SearchLogger.Log("NoResult back to landingpage and ime show");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_IME_PANEL);                
            }

        }

        /// <summary>
        /// Repeat calls return at once. Only an explicit dispose unsubscribes Resize, detaches both
        /// button handlers, and unparents and disposes the text box, the button and the root layout
        /// before the base class runs.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("---start---");
            if (type == DisposeTypes.Explicit)
            {
                //release your own managed resources here.
                EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, Resize);

                text.Unparent();
                text.Dispose();
                NoResultbutton.KeyEvent -= NoResultButtonClickEvent;
                NoResultbutton.Execute -= NoResultbutton_Execute;
                NoResultbutton.Unparent();
                NoResultbutton.Dispose();
                rootLayout.Unparent();  
                rootLayout.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("---end---");
        }
    }
}
