/*
 * Shows the last page of the service-provider setup wizard, either summarising the chosen
 * location, provider and source or, when none was chosen, asking whether to finish anyway.
 * WhetherSkip lets the page appear only in PROVIDER_RECOMMEND_SETUP entry mode and arms the
 * first-entry flag. OnPrepare then reads the step counters and calls GetBodyText, which fills the
 * text fields and sets hasProvider. CreatePage builds the NECK, BODY and BUTTONS areas from those
 * values, and OnShow focuses the first button and speaks the whole page once through TTS. Button
 * keys, mouse clicks, wizard components and the Back key all end in SwitchPage, moving forward or
 * back, and OnHide removes every item the page added.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Wizard;
using Tizen.TV.Service.Wizard.Activity;
using CSSPTextResources;

namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// Wizard page driven by the SPBasePage lifecycle; all of its UI is rebuilt on every OnPrepare
    /// and torn down in OnHide.
    /// </summary>
    class CompletePage : SPBasePage
    {
        override public string ActivityId { set; get; }
        override public string PageName { set; get; }
        override public Layout PageLayout { set; get; }

        /// <summary>
        /// Created in CreateBodyPart in this order and given text_1_3_1..3, so GetBodyText must run
        /// before them.
        /// </summary>
        private TextBox bodyTextBox_1_3_1 = null;
        private TextBox bodyTextBox_1_3_2 = null;
        private TextBox bodyTextBox_1_3_3 = null;

        /// <summary>
        /// basicButton1 is always created; basicButton2 exists only in the no-provider layout, and
        /// its null check is how the key handlers, Mouseclick and ReadFirstEnterTTS tell the two
        /// layouts apart.
        /// </summary>
        private ButtonBasicText basicButton1 = null;
        private ButtonBasicText basicButton2 = null;

        /// <summary>
        /// Filled by GetBodyText; if CommonData.curSettingViewInfo is null they keep their previous
        /// values, which start as empty strings.
        /// </summary>
        private string text_1_3_1 = string.Empty;
        private string text_1_3_2 = string.Empty;
        private string text_1_3_3 = string.Empty;

        /// <summary>
        /// Spoken form of text_1_3_2; in the provider case any digits in the location part are
        /// rewritten by UIUtil.GetTtsTextForZipcode.
        /// </summary>
        private string ttsText_1_3_2 = string.Empty;

        /// <summary>
        /// Decides the title text, the OK text versus the Complete/second-button layout, and is set
        /// only by GetBodyText, so it keeps its last value when the setting info is null.
        /// </summary>
        private bool hasProvider = true;

        /// <summary>
        /// Only stores identifiers and the layer; no views exist until OnPrepare builds them.
        /// </summary>
        public CompletePage(string activityId, string pageName, Layer contentlayer)
        {
            SPLog.Info("CompletePage");
            ContentLayer = contentlayer;

            ActivityId = activityId;
            PageName = pageName;
        }

        override public void DeveloperInfo(ref DeveloperInfos info)
        {
            SPLog.Info("DeveloperInfo");
            info.Owner = "jdoe";
            info.MainComponent = "TP_OnTV";
            info.SubComponent = "TP_OnTV";
        }

        override public void OnCreate()
        {
            SPLog.Info("OnCreate");
        }

        /// <summary>
        /// Leaving the wizard from this page hands control to the menu through
        /// CompletePageUtil.LaunchMenu.
        /// </summary>
        override public void OnDestroy()
        {
            SPLog.Info("OnDestroy");
            CompletePageUtil.LaunchMenu();
        }

        override public void OnHide(PageMovingDirections direction)
        {
            SPLog.Info();

            try
            {
                focusedView = null;

                // Clears the shared page name only if it still names this page, so a name set by
                // another page is not erased.
                CCommonUtil.curShowingPageName = CCommonUtil.curShowingPageName == "ProviderCompletePage" ? string.Empty : CCommonUtil.curShowingPageName;

                RemoveTemplateItem("NECK", titleTextBox);
                RemoveTemplateItem("NECK", subtitle1TextBox);
                RemoveTemplateItem("NECK", subtitle2TextBox);

                RemoveTemplateItem("BODY", bodyTextBox_1_3_1);
                RemoveTemplateItem("BODY", bodyTextBox_1_3_2);
                RemoveTemplateItem("BODY", bodyTextBox_1_3_3);

                // Mouse handlers are detached before the buttons leave the template; basicButton2
                // is reset so that, if the next build takes the provider path and never assigns
                // it, the null checks see the single-button layout.
                mouseSupport?.RemoveMouseEvent(basicButton1);
                mouseSupport?.RemoveMouseEvent(basicButton2);
                RemoveTemplateItem("BUTTONS", basicButton1);
                RemoveTemplateItem("BUTTONS", basicButton2);
                basicButton2 = null;

                Hide();
            }
            catch (Exception e)
            {
                // Any failure during teardown is logged and swallowed, so Hide() is skipped if an
                // earlier removal throws.
                SPLog.All(e.ToString());
            }
        }

        override public void OnMessageFromMobile(string message)
        {
            SPLog.Info();
        }

        override public void OnMobileConnected(MobileConnectionStatuses status)
        {
            SPLog.Info();
        }

        override public void OnMobileDelaying(string mobileName)
        {
            SPLog.Info();
        }

        override public void OnMobileUnConnected(string mobileName,
            MobileUnConntionReasons reason = MobileUnConntionReasons.Unknown)
        {
            SPLog.Info();
        }

        override public void OnPageChanged(string curpage, string prevpage)
        {
            SPLog.Info($"curpage = {curpage},prevpage = {prevpage}");
        }

        override public void OnPageMessage(string from, string message, ref string reply)
        {
            SPLog.Info();
        }

        override public void OnPagePassed(List<string> passedpage, PageMovingDirections direction)
        {
            SPLog.Info();
        }

        override public void OnPrepare(PageMovingDirections direction)
        {
            SPLog.Info();

            HideIndicatorAndArrow();

            // Marks this page as showing; OnHide clears the name again only while it still has
            // this value.
            CCommonUtil.curShowingPageName = "ProviderCompletePage";

            // Stored as strings because ReadFirstEnterTTS only reads the step prefix when both are
            // non-empty.
            currentStepNum = WizardData.GetCurrentStepNum().ToString();

            totalStepCount = WizardData.GetTotalStepCount().ToString();

            SPLog.Info($"totalStepCount = {totalStepCount},currentStepNum={currentStepNum}");

            // Must precede CreatePage: CreateNeckPart and CreateButtonsPart read hasProvider, and
            // CreateBodyPart reads the text fields.
            GetBodyText();

            CreatePage();
        }

        override public void OnShow(PageMovingDirections direction)
        {
            SPLog.Info();

            // In recommend-setup mode the JSON stored at this vconf key is read, two fields are
            // overwritten (str_menuitem_clicked = "about-service-provider", int_item_enable = 1)
            // and the whole object is written back as a string.
            if (CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP)
            {
                JsonObject json = VconfUtil.GetJObject("db/ontv/menu_entry_support");

                json["str_menuitem_clicked"] = "about-service-provider";
                json["int_item_enable"] = 1;

                VconfUtil.SetString("db/ontv/menu_entry_support", json.ToString());
            }

            // Focus is set before the page is spoken; bIsFirstEnter is still true here, so this
            // focus change does not also speak the button on its own.
            FocusManager.Instance.SetCurrentFocusView(basicButton1);

            ReadFirstEnterTTS();
        }

        override public void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction)
        {
            SPLog.Info();
        }

        override public void OnWizardObjectClick(Components obj)
        {
            SPLog.Info();
            // COMP_SUB_OK and COMP_NEXT move forward and COMP_BACK moves back; any other component
            // is ignored.
            if (obj == Components.COMP_SUB_OK || obj == Components.COMP_NEXT) 
            {
                SwitchPage(NextStepType.NEXT_STEP_SUCESS);
            }
            else if (obj == Components.COMP_BACK) 
            {
                SwitchPage(NextStepType.NEXT_STEP_BACK);
            }
        }

        override public bool WhetherActivity()
        {
            SPLog.Info("WhetherActivityForMobile");
            return true;
        }

        public override bool WhetherActivityForMobile()
        {
            SPLog.Info();
            return true;
        }

        /// <summary>
        /// Besides the decision, this arms bIsFirstEnter so the first focus is silent until
        /// ReadFirstEnterTTS has run, and it records the direction of entry.
        /// </summary>
        override public bool WhetherSkip(PageMovingDirections direction)
        {
            bIsFirstEnter = true;

            pageDirection = direction;

            SPLog.Err($"wizardEntryMode = {CCommonUtil.wizardEntryMode},pageDirection = {pageDirection}");
            // Only the PROVIDER_RECOMMEND_SETUP entry mode shows the page; every other mode skips
            // it.
            if (CCommonUtil.wizardEntryMode == SettingActiveData.PROVIDER_RECOMMEND_SETUP) 
            {
                return false;
            }

            return true;
        }

        public override bool WhetherSkipForMobile(PageMovingDirections direction)
        {
            SPLog.Info();
            return true;
        }

        protected override void SetFocusWhenFocusIn()
        {
            try
            {
                SPLog.Start();
                // Restores the view that last gained focus (tracked by the FocusGained handlers);
                // before any button has focus, focus falls back to basicButton1.
                if (focusedView != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(focusedView);
                }
                else
                {
                    FocusManager.Instance.SetCurrentFocusView(basicButton1);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        protected override void HidePopupIfFocusOut()
        {
            try
            {
                SPLog.Start();
                FocusManager.Instance.ClearFocus();
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        #region 创建各个子区域
        /// <summary>
        /// Configures the NECK area to full width and natural height, then adds a title whose text
        /// depends on hasProvider.
        /// </summary>
        private void CreateNeckPart()
        {
            Layout layout = PageTemplate.GetAreaLayout("NECK");
            if (layout != null)
            {
                layout.LayoutParam.WidthResizePolicy  = ResizePolicyTypes.FILL_TO_PARENT;
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
                layout.LayoutParam.ItemGap = 0;
                layout.LayoutParam.Align = Aligns.Center;
                layout.LayoutParam.Padding = LayoutStyle.PaddingOnly(0, 0, 5, 0);

                titleTextBox = CompletePageUtil.CreateTitle(ref layout);

                if (hasProvider)
                {
                    titleTextBox.Text = TextResources.Resources.TV_SID_CAJUL_SETUP_COMPLETE;
                }
                else 
                {
                    titleTextBox.Text = TextResources.Resources.TV_SID_SP_CAAUG_NO_SP;
                }

                PageTemplate.AddItem("NECK", titleTextBox);
            }

            SPLog.Err($"titleText: {titleTextBox.Text}");
        }

        /// <summary>
        /// Creates the three body text boxes in a centred, naturally sized column and copies in the
        /// strings prepared by GetBodyText.
        /// </summary>
        private void CreateBodyPart()
        {
            Layout layout = PageTemplate.GetAreaLayout("BODY");
            if (layout != null)
            {
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
                layout.LayoutParam.ItemGap = 0;
                layout.LayoutParam.Align = Aligns.Center;
                layout.LayoutParam.Padding = LayoutStyle.PaddingOnly(0, 0, 4, 0);

                bodyTextBox_1_3_1 = CompletePageUtil.CreateBodyTextBox_1_3_1(ref layout);
                bodyTextBox_1_3_2 = CompletePageUtil.CreateBodyTextBox_1_3_2(ref layout);
                bodyTextBox_1_3_3 = CompletePageUtil.CreateBodyTextBox_1_3_3(ref layout);

                SPLog.Err($"text_1_3_2: {text_1_3_2}");
                bodyTextBox_1_3_1.Text = text_1_3_1;
                bodyTextBox_1_3_2.Text = text_1_3_2;
                bodyTextBox_1_3_3.Text = text_1_3_3;

                layout.UpdateLayout();
            }
        }

        /// <summary>
        /// Creates one or two 49x9 buttons in the fixed-height BUTTONS area with a gap of 3, wiring
        /// key, mouse, focus and TTS behaviour for each.
        /// </summary>
        private void CreateButtonsPart()
        {
            Layout layout = PageTemplate.GetAreaLayout("BUTTONS");
            if (layout != null)
            {
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                layout.LayoutParam.Align = Aligns.Center;
                layout.LayoutParam.ItemGap = 3;

                basicButton1 = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    UnitSize = new UnitSize(49, 9),
                    Focusable = true,
                    Text = ""
                };
                layout.Add(basicButton1);
                mouseSupport?.SetMouseEvent(basicButton1);

                // Handles only key-down events, after mapping the key name through
                // UIUtil.ReverseKey; returning true consumes the key, and false leaves it to the
                // default handling.
                basicButton1.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>((o, key) => {
                    try
                    {
                        if (key.Key.State == Key.StateType.Down)
                        {
                            SPLog.Err("keyname: " + key?.Key?.KeyPressedName);
                            String keyname = UIUtil.ReverseKey(key?.Key?.KeyPressedName);

                            if (keyname == "Return" || keyname == "KP_Enter")
                            {
                                SPLog.Info("goto nextpage");

                                // A non-null basicButton2 means the no-provider layout, where
                                // confirming also sets the menu item status to 0 before moving on.
                                if (basicButton2 != null)
                                {
                                    CompletePageUtil.SetMenuItemStatus(0);
                                }

                                SwitchPage(NextStepType.NEXT_STEP_SUCESS);
                                return true;
                            }
                            else if (keyname == "Left")
                            {
                                SwitchPage(NextStepType.NEXT_STEP_BACK);
                                return true;
                            }
                            else if (keyname == "Right")
                            {
                                // With a single button Right also moves forward; with two buttons
                                // it returns false so focus can move on to basicButton2.
                                if (basicButton2 == null)
                                {
                                    SwitchPage(NextStepType.NEXT_STEP_SUCESS);
                                    return true;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SPLog.All(e.ToString());
                    }

                    return false;
                });

                basicButton1.FocusGained += (o, e) =>
                {
                    SPLog.Err("basicButton1.FocusGained");

                    // Recorded so SetFocusWhenFocusIn can restore the same button when the page
                    // regains focus.
                    focusedView = basicButton1;
                    // Speaks the button text plus the button suffix only after the first-entry
                    // announcement has run, so the initial focus is not read twice.
                    if (!bIsFirstEnter)
                    {
                        string strTTS = basicButton1.Text;
                        strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");

                        TtsUtil.Instance.Play(strTTS);
                    }
                };

                // OK按钮或者“Complete”按钮
                if (hasProvider)
                {
                    // 设置OK
                    basicButton1.Text = TextResources.Resources.SID_OK;
                }
                else
                {
                    // 设置Complete
                    basicButton1.Text = TextResources.Resources.SID_COMPLETE_COMPLETE;

                    // Second button exists only when no provider was found; it goes back to the
                    // previous page, while basicButton1 completes the setup.
                    basicButton2 = new ButtonBasicText("C_ButtonBasicText_01")
                    {
                        UnitSize = new UnitSize(49, 9),
                        Focusable = true,
                        Text = TextResources.Resources.SID_CANCEL
                    };
                    layout.Add(basicButton2);
                    mouseSupport?.SetMouseEvent(basicButton2);

                    // Enter goes back and Right goes forward; Left and other keys return false and
                    // are left to the default handling.
                    basicButton2.KeyEvent += new EventHandlerWithReturnType<object, View.KeyEventArgs, bool>((o, key) => {
                        try
                        {
                            if (key.Key.State == Key.StateType.Down)
                            {
                                SPLog.Err("keyname: " + key?.Key?.KeyPressedName);

                                String keyname = UIUtil.ReverseKey(key?.Key?.KeyPressedName);
                                if (keyname == "Return" || keyname == "KP_Enter")
                                {
                                    SPLog.Info("goto previous page");
                                    
                                    SwitchPage(NextStepType.NEXT_STEP_BACK);
                                    return true;
                                }
                                else if (keyname == "Right")
                                {
                                    SwitchPage(NextStepType.NEXT_STEP_SUCESS);
                                    return true;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            SPLog.All(e.ToString());
                        }

                        return false;
                    });

                    basicButton2.FocusGained += (o, e) =>
                    {
                        SPLog.Err("basicButton2.FocusGained");
                        focusedView = basicButton2;
                        if (!bIsFirstEnter)
                        {
                            string strTTS = basicButton2.Text;
                            strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");
                            TtsUtil.Instance.Play(strTTS);
                        }
                    };
                }

                // Both layouts start with focus on basicButton1.
                FocusManager.Instance.SetCurrentFocusView(basicButton1);

                layout.UpdateLayout();
            }
        }

        /// <summary>
        /// Builds one comma-separated utterance: step info if known, the title, the first body
        /// line, the TTS form of the middle text, then the buttons part, then the button suffix,
        /// and plays it once.
        /// </summary>
        private void ReadFirstEnterTTS()
        {
            try
            {
                SPLog.Start();
                var strTTS = string.Empty;

                if (!string.IsNullOrEmpty(currentStepNum) && !string.IsNullOrEmpty(totalStepCount))
                {
                    // The format string gets totalStepCount as argument 0 and currentStepNum as
                    // argument 1.
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, string.Format(TextResources.Resources.TV_MIX_STEP_OF, totalStepCount, currentStepNum), ", ");
                }

                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, titleTextBox.Text, ", ");
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_1.Text, ", ");
                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, ttsText_1_3_2, ", ");

                // The NUI handle's ! operator is true when basicButton2 is absent, i.e. the
                // provider layout, where text_1_3_3 is empty, so only the button text is read; the
                // two-button layout also reads the third body line.
                if (!basicButton2)
                {
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, basicButton1.Text, ", ");
                }
                else
                {
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, bodyTextBox_1_3_3.Text, ", ");
                    strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, basicButton1.Text, ", ");
                }

                strTTS = TtsUtil.Instance.ConcatTtsText(strTTS, TextResources.Resources.COM_IDS_CATEGORY_CALENDAR_BUTTON, ", ");

                SPLog.Err($"strTTS:{strTTS}");
                TtsUtil.Instance.Play(strTTS);

                // Turns on focus announcements from now on; if anything above throws, the flag
                // stays true and later focus changes stay silent.
                bIsFirstEnter = false;
            }
            catch (Exception e)
            {
                SPLog.Err(e.ToString());
            }
        }

        /// <summary>
        /// Builds the StackUp1 template and then the areas in NECK, BODY and BUTTONS order,
        /// followed by one template update.
        /// </summary>
        private void CreatePage()
        {
            CreateTemplate(new TemplateParam("StackUp1", 10, 28, 50, 13));

            CreateNeckPart();

            CreateBodyPart();

            CreateButtonsPart();

            PageTemplate.Update();
        }

        /// <summary>
        /// Reads the current setting info and derives the three body strings, their spoken form and
        /// hasProvider; if the info is null it returns early and changes nothing.
        /// </summary>
        private void GetBodyText()
        {
            SPLog.Start();
            SettingViewInfo info = CommonData.curSettingViewInfo;
            if (info == null)
            {
                SPLog.Err("curSettingInfo == null");
                return;
            }

            var ZipCode = info.strCityZipCode;
            var cityName = info.strCityName;
            var providerName = info.strProviderName;
            // Source text comes from the TV source and source type through
            // CCommonUtil.GetSourceStr.
            var source = CCommonUtil.GetSourceStr(info.eTvSource, info.eTvSourceType);

            var bodyTxt_1_3_1 = TextResources.Resources.TV_SID_SP_MIX_CAAUG_A_WILL_DISABLED;
            var bodyTxt_1_3_2 = TextResources.Resources.TV_SID_SP_CAAUG_SOME_BC_FEATURE_WILL_UNAVAILABLE;
            var bodyTxt_1_3_3 = TextResources.Resources.TV_SID_SP_MIX_CAAUG_U_CAN_A_IN_B;
            // No provider only when both the provider name and the source are empty; if only one
            // is empty, the provider branch runs and shows an empty value after its label.
            if (string.IsNullOrEmpty(providerName) && string.IsNullOrEmpty(source))
            {
                hasProvider = false;
                // Menu path is three resource strings joined by " > ", used as the second argument
                // of the third line's format.
                var menuPath = TextResources.Resources.COM_SID_SETTINGS;
                menuPath += " > ";
                menuPath += TextResources.Resources.TV_SID_BRODCASTING_M_MENU;
                menuPath += " > ";
                menuPath += TextResources.Resources.TV_SID_CAJUL_SERVICE_PROVIDER;

                // The first format string takes one argument and the third takes two, the settings
                // name and then the menu path.
                bodyTxt_1_3_1 =string.Format(bodyTxt_1_3_1, TextResources.Resources.TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS);
                bodyTxt_1_3_3 = string.Format(bodyTxt_1_3_3, 
                    TextResources.Resources.TV_SID_BRAODCAST_CBJUL_SERVICE_PROVIDER_INFO_SETTINGS,
                    menuPath);

                text_1_3_1 = TextResources.Resources.TV_SID_SP_CAAUG_U_NOT_SELECTED_SP;
                // The three derived lines are joined with newlines into one text box; its spoken
                // form is the same text.
                text_1_3_2 = bodyTxt_1_3_1 + "\n" + bodyTxt_1_3_2 + "\n" + bodyTxt_1_3_3;
                text_1_3_3 = TextResources.Resources.TV_SID_SP_CAAUG_DO_WANT_COMPLETE_SETUP;
                ttsText_1_3_2 = text_1_3_2;
            }
            else
            {
                hasProvider = true;

                bodyTxt_1_3_1 = TextResources.Resources.SID_LOCATION;
                // Location line is "label: value": with all locations chosen the value is the
                // all-locations text followed by the country code in parentheses.
                if (info.bAllLocSelected)
                {
                    bodyTxt_1_3_1 = $"{bodyTxt_1_3_1}: {TextResources.Resources.TV_SID_ALL_LOCATIONS}({VconfUtil.GetCountryCode()})";
                }
                else
                {
                    // Otherwise the server's sp_type decides: "zipcode" shows the zip code, "list"
                    // shows the city name, and any other value or a null chain leaves just
                    // "label:".
                    var type = ApiRequest.Instance?.GetConfigurationResp()?.sp_config?.sp_type;
                    if (type == "zipcode")
                    {
                        bodyTxt_1_3_1 = $"{bodyTxt_1_3_1}: {ZipCode}";
                    }
                    else if (type == "list")
                    {
                        bodyTxt_1_3_1 = $"{bodyTxt_1_3_1}: {cityName}";
                    }
                    else
                    {
                        bodyTxt_1_3_1 += ":";
                        SPLog.Err("wrong type, show empty text.");
                    }
                }

                bodyTxt_1_3_2 = TextResources.Resources.TV_SID_CAJUL_SERVICE_PROVIDER;
                bodyTxt_1_3_2 = $"{bodyTxt_1_3_2}: {providerName}";

                bodyTxt_1_3_3 = TextResources.Resources.TV_SID_SOURCE;
                bodyTxt_1_3_3 = $"{bodyTxt_1_3_3}: {source}";

                text_1_3_1 = TextResources.Resources.TV_SID_CAJUL_YOUR_SERVICE_PROVIDER_SET_AS_BELOW;
                text_1_3_2 = bodyTxt_1_3_1 + "\n" + bodyTxt_1_3_2 + "\n" + bodyTxt_1_3_3;
                // Provider layout has no question line, so ReadFirstEnterTTS skips the third box
                // in this case.
                text_1_3_3 = "";

                // When the location line holds digits, everything after its first colon is
                // rewritten for speech; e.g. "label: 12345" passes " 12345" to
                // UIUtil.GetTtsTextForZipcode, and the provider and source lines are appended
                // after it.
                if (UIUtil.IsContainDigitalText(bodyTxt_1_3_1))
                {
                    int index = bodyTxt_1_3_1.IndexOf(":");
                    ttsText_1_3_2 = TextResources.Resources.SID_LOCATION + ": " + UIUtil.GetTtsTextForZipcode(bodyTxt_1_3_1.Substring(index + 1))
                                + bodyTxt_1_3_2 + ", "  + bodyTxt_1_3_3 + "\n";
                }
                else 
                {
                    ttsText_1_3_2 = text_1_3_2;
                }
            }

            SPLog.Err($"ttsText_1_3_2: {ttsText_1_3_2}");
            SPLog.Err($"text_1_3_1: {text_1_3_1}");
            SPLog.Err($"text_1_3_2: {text_1_3_2}");
            SPLog.Err($"text_1_3_3: {text_1_3_3}");
        }
        #endregion

        #region some event
        /// <summary>
        /// Mouse click on basicButton1 behaves like Enter on it, on basicButton2 goes back, and any
        /// other sender is ignored.
        /// </summary>
        protected override void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {
            SPLog.Err();

            if (sender != null && sender == basicButton1)
            {
                SPLog.Err("basicButton1 clicked,goto nextpage");

                if (basicButton2 != null)
                {
                    CompletePageUtil.SetMenuItemStatus(0);
                }

                SwitchPage(NextStepType.NEXT_STEP_SUCESS);
            }
            else if (sender != null && sender == basicButton2)
            {
                SPLog.Err("basicButton2 clicked,goto previous page");
                SwitchPage(NextStepType.NEXT_STEP_BACK);
            }
        }

        /// <summary>
        /// Page-level key handler: only a key-down of XF86Back is consumed, going back; the raw key
        /// name is used here without ReverseKey, and all other keys return false.
        /// </summary>
        protected override bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            SPLog.Start();
            try
            {
                SPLog.Err($"source: {source},basicButton1: {basicButton1},basicButton2: {basicButton2}");
                SPLog.Err("keyName: " + e.Key.KeyPressedName + ",keyState: " + e.Key.State.ToString());
                if (e.Key.State == Key.StateType.Down)
                {
                    var keyname = e.Key.KeyPressedName;
                    if (keyname == "XF86Back")
                    {
                        SwitchPage(NextStepType.NEXT_STEP_BACK);
                        return true;
                    }
                }
            }
            catch (Exception err)
            {
                SPLog.Err(err.ToString());
            }
            return false;
        }
        #endregion
    }
}
