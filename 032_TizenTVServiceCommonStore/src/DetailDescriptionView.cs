/*
 * Builds and maintains the description section of an app detail page. It shows a privilege or
 * sync-status line, a row of info items (rating, price, size, developer, controller, update date,
 * version, languages, beta), the app description and a More button that opens a detail popup.
 * RenderView adds three child layouts to the given parent and fills them. HideView, ShowView and
 * DestroyView then hide, restore and dispose them. The info row is never built directly: a 300 ms
 * one-shot timer renders it in PriceTimerTick, HideView disposes it, and UpdateLineView rebuilds
 * it at once. All data comes from the DetailViewModel looked up by app id, and each shown text is
 * passed to CommonFunctions.UpdateWholeMsg after ClearWholeMsg has reset it.
 */
using System;
using Tizen.TV.DownloadableApplications;
using System.Text.RegularExpressions;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Sso;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Uix.VoiceControl;

namespace Tizen.TV.Service.CommonStore
{
    class DetailDescriptionView
    {
        /// <summary>
        /// Separator appended after most info-row items, so the row reads "A  | B  | C". The rate
        /// box carries none; the divider after it is the leading "|  " on the price box, or on the
        /// size box when there is no price box. The language box ends with it only when a beta item
        /// follows.
        /// </summary>
        private string dividerText = "  | ";

        /* models */
        private DetailViewModel detailViewModel = null;

        /* components */
        private Layout mainDescLayout = null;
        /// <summary>
        /// The three child layouts are added to the parent in this order: privilege line, info row,
        /// then description with the More button.
        /// </summary>
        private Layout privilegeLayout = null;
        /// <summary>
        /// Kept across HideView and ShowView; only the boxes inside it are disposed and rebuilt.
        /// </summary>
        private Layout lineViewLayout = null;
        private Layout descriptionLayout = null;
        /// <summary>
        /// Created once by RenderView and only hidden by HideView, so ShowView can show it again;
        /// DestroyView disposes it.
        /// </summary>
        private ButtonBasicIcon moreButton = null;
        /// <summary>
        /// Created together with the first More button and attached to it; DestroyView detaches it
        /// and disposes it separately.
        /// </summary>
        private Tooltip moreToolTip = null;
        /// <summary>
        /// Multi-line, markup-enabled box for either the sync progress text or the permissions
        /// prompt.
        /// </summary>
        private TextBox privilegeView = null;
        private TextBox descriptionText = null;
        /// <summary>
        /// Info-row boxes. Each is null whenever the row is not built, and UpdateData and
        /// DisposeLineView rely on that null.
        /// </summary>
        private TextBox rateBox = null;
        private TextBox sizeBox = null;
        private TextBox developerBox = null;
        private TextBox controllerBox = null;
        private TextBox updateDateView = null;
        private TextBox priceBox = null;
        private TextBox versionView = null;
        private TextBox languageView = null;
        private TextBox betaView = null;
        /// <summary>
        /// Only created for country code "BR", where the rating is shown as this icon instead of as
        /// text.
        /// </summary>
        private ImageBox rateIcon = null;
        /*timer*/
        private Timer priceDelayTimer;

        /// <summary>
        /// Builds nothing. RenderView must run before the other public methods, which use the
        /// components it creates.
        /// </summary>
        public DetailDescriptionView()
        {

        }

        /// <summary>
        /// Null before RenderView has built the button and after DestroyView.
        /// </summary>
        public ButtonBasicIcon MoreButton
        {
            get
            {
                return moreButton;
            }
        }

        /// <summary>
        /// Null before RenderView has built the view and after DestroyView.
        /// </summary>
        public TextBox PrivilegeView
        {
            get
            {
                return privilegeView;
            }
        }

        /// <summary>
        /// Takes parentView as mainDescLayout, which DestroyView later disposes. Order matters:
        /// each layout is added to the parent before its contents. privilegeView must exist before
        /// GetPrivilegeText writes its text, and descriptionLayout must exist before the
        /// description and the More button are added to it.
        /// </summary>
        public void RenderView(Layout parentView, string appID)
        {
            AppsLogger.Log("[DetailDescriptionView] RenderView");
            mainDescLayout = parentView;

            // If the lookup fails or the model is null, nothing is built and every component field
            // stays null.
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            
            if (null != detailViewModel && null != detailViewModel.model)
            {
                // Reset before the Render methods below each add their text through
                // UpdateWholeMsg.
                CommonFunctions.ClearWholeMsg();

                RenderPrivilegeLayout();
                RenderPrivilegeView();

                AddEventListener();

                RenderLineViewLayout();
                // The info row is only scheduled here; PriceTimerTick builds it 300 ms later
                // inside lineViewLayout, which the previous call has just created.
                CreatePriceDelayTimer(300);
                RenderDescriptionLayout();
                RenderDescription();
                RenderMoreButton();

                CommonFunctions.UpdateLayout(mainDescLayout, "");
            }
        }

        /// <summary>
        /// Restores what HideView left. It shows the kept components again, refreshes the privilege
        /// text and description, and schedules the info row, which HideView disposed. privilegeView
        /// and moreButton are used without null checks, so RenderView must have built them.
        /// </summary>
        public void ShowView(string appID)
        {
            AppsLogger.Log("[DetailDescriptionView] ShowView");
            detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appID) as DetailViewModel;
            if (null != detailViewModel)
            {
                // Refreshes the size text before the timer fires, so RenderSizeView picks up the
                // new DetailAppSizeText.
                detailViewModel.UpdateDetailAppSizeText(null);
            }

            descriptionText?.Show();

            // The privilege line and the sync listeners come back only for an app that is not
            // installed. For an installed app they stay hidden and unsubscribed, as HideView left
            // them.
            if (!WasWrapper.IsInstalledApp(appID))
            {
                AddEventListener();
                privilegeView.Show();
            }

            moreButton.Show();

            // CreatePriceDelayTimer first drops any pending timer, so at most one row render is
            // ever scheduled.
            CreatePriceDelayTimer(300);

            CommonFunctions.ClearWholeMsg();
            // Runs before the timer fires, while the info boxes are still null after HideView.
            // Here it therefore refreshes only the privilege text and the description; each box
            // adds its own text when it is rendered.
            UpdateData();
            CommonFunctions.UpdateLayout(mainDescLayout, "");
        }

        /// <summary>
        /// Removing before adding keeps repeated calls from RenderView, ShowView and
        /// UpdateDescriptionForUSB from registering the same handlers twice.
        /// </summary>
        void AddEventListener()
        {
            RemoveEventListener();
            EventMediator.On("EVENT_APP_SYNC_PGROGRESS_CHANGED", OnAppSyncProgressChanged);
            EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
        }

        void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_APP_SYNC_PGROGRESS_CHANGED", OnAppSyncProgressChanged);
            EventMediator.Remove("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
        }

        /// <summary>
        /// On sync completion the progress text is replaced by the permissions prompt, or cleared
        /// when the model lists no privileges.
        /// </summary>
        void OnAppSyncFinished(object para)
        {
            AppsLogger.Log("");
            UpdatePrivilegeView(true);
        }

        /// <summary>
        /// Rewrites the progress text with the current percentage on each progress event.
        /// </summary>
        void OnAppSyncProgressChanged(object para)
        {
            AppsLogger.Log("WASAppSyncProgerss :" + SyncWrapper.WASAppSyncProgerss.ToString());
            UpdatePrivilegeView();
        }

        /// <summary>
        /// Rebuilds privilegeView's text from the sync state passed in by the event handlers.
        /// bFinished false gives the progress message with a percentage; true gives the permissions
        /// prompt or an empty string. It then refits the font size to the text width.
        /// </summary>
        private void UpdatePrivilegeView(bool bFinished = false)
        {
            try
            {
                if (null == detailViewModel || null == detailViewModel.model)
                {
                    AppsLogger.Log("detailViewModel or detailViewModel.model is null, just return");
                    return;
                }

                // For an installed app the text is left as it is; ShowView and
                // UpdateDescriptionForUSB keep the view hidden in that case.
                if (WasWrapper.IsInstalledApp(detailViewModel.model.id))
                {
                    AppsLogger.Log("current app is installed, no need display privilegeView");
                    return;
                }

                if (null != privilegeView)
                {
                    StringBuilder privilegeTxt = new StringBuilder();
                    privilegeTxt.Clear();

                    if (bFinished)
                    {
                        if (detailViewModel.model.privileges != null)
                        {
                            // A null or empty privilege list leaves the builder empty, so the
                            // view's text is cleared.
                            if (detailViewModel.model.privileges?.Count > 0)
                            {
                                privilegeTxt.Append(StoreResources.GetText("TV_SID_CHECK_APP_PERMISSIONS_APP"));
                            }
                        }
                    }
                    else
                    {
                        privilegeTxt.Append(StoreResources.GetText("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB"));
                        if (DeviceInfo.Instance.GetLanguageCode().Equals("tr_TR"))
                        {
                            // Turkish puts the percent sign before the number: "(%45)" instead of
                            // "(45%)". "&#x200e;" is a left-to-right mark. It is read as markup
                            // because privilegeView has EnableMarkup set.
                            privilegeTxt.Append("&#x200e;").Append("(%").Append(SyncWrapper.WASAppSyncProgerss.ToString()).Append(")");
                        }
                        else
                        {
                            privilegeTxt.Append("&#x200e;").Append("(").Append(SyncWrapper.WASAppSyncProgerss.ToString()).Append("%)");
                        }
                    }

                    AppsLogger.Log("privilegeTxt :" + privilegeTxt);
                    // Measured at FONT_SIZE_20 and the same height RenderPrivilegeView gives the
                    // view, so both places choose the font by the same rule.
                    int privilegeWidth = CommonFunctions.GetTextWidth(privilegeTxt.ToString(), OSDDefines.DETAIL_DES_PRIVILEGE_VIEW_HEIGHT + 2, OSDDefines.FONT_SIZE_20);
                    AppsLogger.Log("OSDDefines.Multi_SCREEN_W : " + OSDDefines.Multi_SCREEN_W.ToString() + ", privilegeTxt width :" + privilegeWidth.ToString());

                    // Example: with Multi_SCREEN_W at 1000 and a measured width of 985, 985 > 980,
                    // so FONT_SIZE_18 is used; a width of 980 keeps FONT_SIZE_20. Text still too
                    // wide is cut with the ellipsis set in RenderPrivilegeView.
                    privilegeView.PointSize = privilegeWidth > (OSDDefines.Multi_SCREEN_W - 20) ? OSDDefines.FONT_SIZE_18 : OSDDefines.FONT_SIZE_20;
                    AppsLogger.Log("privilegeView.PointSize :" + privilegeView.PointSize.ToString());

                    privilegeView.Text = privilegeTxt.ToString();
                    privilegeView.UpdateLayout();
                    CommonFunctions.UpdateLayout(privilegeLayout, "");
                    AppsLogger.Log("end");
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged, so an event callback does not throw and the view
                // keeps whatever text it had.
                AppsLogger.Log("Exception :" + e.ToString());
            }
        }
        /// <summary>
        /// Replaces any pending timer with a new one whose Tick renders the info row after milliSec
        /// ms; both callers pass 300.
        /// </summary>
        void CreatePriceDelayTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec.ToString());
            RemovePriceDelayTimer();

            priceDelayTimer = new Timer(milliSec);
            priceDelayTimer.Tick += PriceTimerTick;
            priceDelayTimer.Start();
        }
        /// <summary>
        /// Stops, unhooks and disposes the timer, then nulls the field, so a second call, or a call
        /// with no timer, does nothing.
        /// </summary>
        void RemovePriceDelayTimer()
        {
            if (null != priceDelayTimer)
            {
                priceDelayTimer.Stop();
                priceDelayTimer.Tick -= PriceTimerTick;
                priceDelayTimer.Dispose();
                priceDelayTimer = null;
            }
        }

        /// <summary>
        /// Adds the info boxes to lineViewLayout in a fixed order. Price appears only for
        /// IapSupport "true", controller only for gesture "true", and beta only for a beta test
        /// app. Example without price: "Rated: 12", "|  size  | ", "Developer: name  | ", and so
        /// on, ending with the language box without a divider.
        /// </summary>
        void RenderLineView()
        {
            AppsLogger.Log("RenderLineView start");
            if (null == detailViewModel)
                return;
            RenderRateView();
            AppsLogger.Log("IapSupport : " + detailViewModel.model.IapSupport);
            // The comparison is an exact string match, so only the literal "true" adds the price
            // box, whose leading "|  " then supplies the divider after the rating.
            if (detailViewModel.model.IapSupport == "true")
            {
                RenderPriceView();
            }

            RenderSizeView();
            RenderDeveloperView();
            if (detailViewModel.model.gesture == "true")
            {
                RenderControllerView();
            }

            RenderUpdateDateView();
            RenderVersionView();
            RenderLanguageView();
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                AppsLogger.Log("this app is beta test app : " + detailViewModel.model.id);
                RenderBetaView();
            }
            AppsLogger.Log("RenderLineView end");
        }

        public void UpdateLineView()
        {
            AppsLogger.Log("");
            // Unlike RenderView and ShowView, this disposes and rebuilds the line at once, without
            // the timer, and drops a pending one.
            RemovePriceDelayTimer();
            DisposeLineView();

            RenderLineView();

            // For beta test apps, UpdateData also re-evaluates the description, which depends on
            // beta state. It is also where the beta box's text reaches UpdateWholeMsg, since
            // RenderBetaView does not pass it on.
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                UpdateData();
            }

            CommonFunctions.UpdateLayout(mainDescLayout, "");
        }

        /// <summary>
        /// Disposes each info-row box and nulls its field, leaving lineViewLayout itself in place.
        /// Fields that are already null are skipped, so repeated calls are fine.
        /// </summary>
        void DisposeLineView()
        {
            AppsLogger.Log("");

            if (rateBox != null)
            {
                CommonFunctions.ComponentDispose(rateBox);
                rateBox = null;
            }

            if (rateIcon != null)
            {
                CommonFunctions.ComponentDispose(rateIcon);
                rateIcon = null;
            }

            if (sizeBox != null)
            {
                CommonFunctions.ComponentDispose(sizeBox);
                sizeBox = null;
            }

            if (developerBox != null)
            {
                CommonFunctions.ComponentDispose(developerBox);
                developerBox = null;
            }

            if (controllerBox != null)
            {
                CommonFunctions.ComponentDispose(controllerBox);
                controllerBox = null;
            }

            if (priceBox != null)
            {
                CommonFunctions.ComponentDispose(priceBox);
                priceBox = null;
            }

            if (updateDateView != null)
            {
                CommonFunctions.ComponentDispose(updateDateView);
                updateDateView = null;
            }

            if (versionView != null)
            {
                CommonFunctions.ComponentDispose(versionView);
                versionView = null;
            }

            if (languageView != null)
            {
                CommonFunctions.ComponentDispose(languageView);
                languageView = null;
            }
            if (betaView != null)
            {
                CommonFunctions.ComponentDispose(betaView);
                betaView = null;
            }
        }

        /// <summary>
        /// Hides rather than disposes the privilege line, description and More button, so ShowView
        /// can reuse them. It disposes the info row and any pending timer, and removes the sync
        /// listeners regardless of install state.
        /// </summary>
        public void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailDescriptionView] HideView");

            RemovePriceDelayTimer();

            DisposeLineView();

            privilegeView?.Hide();
            RemoveEventListener();
            descriptionText?.Hide();
            moreButton?.Hide();
        }

        /// <summary>
        /// Releases everything RenderView built: first the timer and info row, then the More button
        /// with its handlers, the child layouts and their contents, the tooltip, and finally the
        /// parent layout itself.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailDescriptionView] DestroyView");
            RemovePriceDelayTimer();
            DisposeLineView();

            // When mainDescLayout is null, only the timer and the info row are released; the sync
            // listeners stay as they were.
            if (mainDescLayout != null)
            {
                if (moreButton != null)
                {
                    // Unhooks exactly the handlers RenderMoreButton attached. Execute was attached
                    // only under touch or mouse-pointing support, so the same test guards its
                    // removal.
                    moreButton.KeyEvent -= OnButtonKeyEvent;

                    moreButton.FocusGained -= OnFocusGained;
                    moreButton.FocusLost -= OnFocusLost;

                    if (CommonStatusFunction.IsTouchSupport() || CommonStatusFunction.IsMousePointingSupport())
                    {
                        moreButton.Execute -= OnButtonExecute;
                    }
                    // The tooltip is detached before the button is disposed; the tooltip itself is
                    // disposed further below.
                    moreButton.DettachTooltip(moreToolTip);

                    CommonFunctions.ComponentDispose(moreButton);
                    moreButton = null;
                }

                if (privilegeLayout != null)
                {
                    CommonFunctions.ComponentDispose(privilegeLayout);
                    privilegeLayout = null;
                }

                if (lineViewLayout != null)
                {
                    CommonFunctions.ComponentDispose(lineViewLayout);
                    lineViewLayout = null;
                }

                if (descriptionLayout != null)
                {
                    CommonFunctions.ComponentDispose(descriptionLayout);
                    descriptionLayout = null;
                }

                if (descriptionText != null)
                {
                    CommonFunctions.ComponentDispose(descriptionText);
                    descriptionText = null;
                }

                if (privilegeView != null)
                {
                    CommonFunctions.ComponentDispose(privilegeView);
                    privilegeView = null;
                }

                if (moreToolTip != null)
                {
                    CommonFunctions.ComponentDispose(moreToolTip);
                    moreToolTip = null;
                }
                // The parent is disposed last, after each child component has been disposed and
                // its field nulled.
                CommonFunctions.ComponentDispose(mainDescLayout);
                mainDescLayout = null;

                RemoveEventListener();
            }
        }

        /// <summary>
        /// Stack layout for the privilege line: fixed width, full height, weight 30, centred, with
        /// 2 units of bottom padding.
        /// </summary>
        void RenderPrivilegeLayout()
        {
            AppsLogger.Log(" ");
            privilegeLayout = new Layout(LayoutTypes.Stack);
            privilegeLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            privilegeLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            privilegeLayout.LayoutParam.Weight = 30;

            privilegeLayout.LayoutParam.Align = Aligns.CENTER;
            privilegeLayout.LayoutParam.Padding.Bottom = 2;
            privilegeLayout.Name = "PrivilegeLayout";

            mainDescLayout.Add(privilegeLayout);
        }

        /// <summary>
        /// Flex layout holding the info boxes side by side with an item gap of 1, centred
        /// vertically, weight 28.
        /// </summary>
        void RenderLineViewLayout()
        {
            AppsLogger.Log(" ");

            lineViewLayout = new Layout(LayoutTypes.Flex);
            lineViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            lineViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            lineViewLayout.LayoutParam.Weight = 28;
            lineViewLayout.LayoutParam.ItemGap = 1;
            lineViewLayout.Name = "LineViewLayout";
            lineViewLayout.LayoutParam.Align = Aligns.VERTICAL_CENTER;
            lineViewLayout.LayoutParam.Padding.Bottom = 3;
            mainDescLayout.Add(lineViewLayout);
        }

        /// <summary>
        /// Flex layout holding the description text and the More button, weight 41. It is raised to
        /// the top here and again whenever the More button gains focus.
        /// </summary>
        void RenderDescriptionLayout()
        {
            AppsLogger.Log(" ");

            descriptionLayout = new Layout(LayoutTypes.Flex);
            descriptionLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            descriptionLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            descriptionLayout.LayoutParam.Weight = 41;
            descriptionLayout.LayoutParam.ItemGap = 2;
            descriptionLayout.LayoutParam.Align = Aligns.LEFT;
            descriptionLayout.LayoutParam.Rearrange = RearrangeRules.Type1;
            descriptionLayout.LayoutParam.Padding.Bottom = 5;
            descriptionLayout.Name = "DescriptionLayout";
            descriptionLayout.RaiseToTop();

            mainDescLayout.Add(descriptionLayout);
        }

        /// <summary>
        /// Chooses the description source: the beta guide plus the beta terms, or the model's HTML
        /// description converted to display text. UpdateData repeats the same choice on ShowView.
        /// </summary>
        void RenderDescription()
        {
            AppsLogger.Log(" ");

            descriptionText = new TextBox("C_TextBoxMultiLine_01");
            // The beta guide is used only when all three hold: the app is a beta test app, a guide
            // exists for it, and the beta version is not installed. If any fails, the normal
            // description is shown.
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id) && BetaTestDataManager.Instance.IsAppGuideExist(detailViewModel.model.id)
                && !BetaTestDataManager.Instance.IsBetaVersionInstalled(detailViewModel.model.id))
            {
                descriptionText.Text = BetaTestDataManager.Instance.betaAppDictionary[detailViewModel.model.id].betaAppGuide + "\n" + BetaTestDataManager.Instance.BetaTermsInformation;
            }
            else
            {
                descriptionText.Text = ConvertFunction.ConvertHtmlText(detailViewModel.model.description);
            }
            AppsLogger.Log("OSDDefines.Multi_SCREEN_W = " + OSDDefines.Multi_SCREEN_W.ToString());
            descriptionText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            descriptionText.UnitSizeHeight = OSDDefines.DETAIL_DES_DESCRIPTION_VIEW_HEIGHT;
            descriptionText.Name = "DescriptionView";
            descriptionText.MultiLine = true;
            // Weight 1 with width FILL lets the text take the row space that the More button
            // leaves.
            descriptionText.LayoutParam.Weight = 1;
            descriptionText.PointSize = OSDDefines.FONT_SIZE_32;
            descriptionText.TextWeight = OSDDefines.FONT_TYPE_600;
            descriptionText.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            descriptionLayout.Add(descriptionText);

            CommonFunctions.UpdateWholeMsg(descriptionText.Text);
        }

        /// <summary>
        /// Builds the More button and adds it to descriptionLayout after the description. Keys
        /// always reach OnButtonKeyEvent; Execute is hooked only when touch or mouse pointing is
        /// supported.
        /// </summary>
        void RenderMoreButton()
        {
            AppsLogger.Log("");

            moreButton = new ButtonBasicIcon("C_ButtonBasicIcon_01", null);
            moreButton.Name = "DetailView.More";
            moreButton.UnitSize = new UnitSize(10, 10);
            moreButton.IconSize = new UnitSize(5, 5);
            // Touch support takes precedence and uses PointingIsFocus. Mouse-only pointing uses
            // ExecuteIsFocus. With neither, only the key handler opens the popup.
            if (CommonStatusFunction.IsTouchSupport())
            {
                AppsLogger.Log("one touch(PIF)");
                moreButton.PointingBehavior = PointingBehaviorMode.PointingIsFocus;
                moreButton.Execute += OnButtonExecute;
            }
            else if (CommonStatusFunction.IsMousePointingSupport())
            {
                AppsLogger.Log("ExecuteIsFocus(EIF)");
                moreButton.PointingBehavior = PointingBehaviorMode.ExecuteIsFocus;
                moreButton.Execute += OnButtonExecute;
            }
            moreButton.IconResourceURL = ResourceManager.GetCommonResourcePath("i_icon_function_more");
            moreButton.Focusable = true;
            moreButton.KeyEvent += OnButtonKeyEvent;
            moreButton.FocusGained += OnFocusGained;
            moreButton.FocusLost += OnFocusLost;
            descriptionLayout.Add(moreButton);

            // The tooltip is created and attached only when none exists yet.
            if (null == moreToolTip)
            {
                moreToolTip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_TV_SID_MORE"));
                moreButton.AttachTooltip(moreToolTip, Tooltip.ArrowImagePosition.Right);
            }
        }

        /// <summary>
        /// Reacts only when the first touch point is released on the More button: it hides the
        /// tooltip, opens the More popup and returns true to consume the touch. Any other touch
        /// returns false.
        /// </summary>
        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            AppsLogger.Log("");
            ButtonBasicIcon btn = source as ButtonBasicIcon;
            if (btn == null)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Up && btn.Name == "DetailView.More")
            {
                if (moreToolTip != null)
                {
                    moreToolTip.Hide();
                }
                OnMoreButtonClicked();
                return true;
            }

            return false;
        }

        /// <summary>
        /// For the More button it raises descriptionLayout above its siblings and shows the
        /// tooltip. With TTS on, it also speaks the tooltip label followed by the info and button
        /// words.
        /// </summary>
        void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            ButtonBasicIcon btn = sender as ButtonBasicIcon;
            if (btn == null)
            {
                return;
            }

            if (btn.Name == "DetailView.More")
            {
                descriptionLayout.RaiseToTop();
                moreToolTip?.Show();
                if (DeviceInfo.Instance.TTSOn)
                {
                    VoiceGuideMgr.Instance.VoiceGuide(moreToolTip?.Label + " " + StoreResources.GetText("COM_SID_INFORMATION_M_INFO") + ", " + StoreResources.GetText("TV_SID_BUTTON"), false);
                }
            }
        }

        /// <summary>
        /// Hides the tooltip when the More button loses focus, matching the Show in OnFocusGained.
        /// </summary>
        void OnFocusLost(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            ButtonBasicIcon btn = sender as ButtonBasicIcon;
            if (btn == null)
            {
                return;
            }

            if (btn.Name == "DetailView.More")
            {
                moreToolTip.Hide();
            }
        }

        /// <summary>
        /// Creates privilegeView and sets its first text through GetPrivilegeText. The font is
        /// chosen by the same width rule as UpdatePrivilegeView: FONT_SIZE_18 when the text is
        /// wider than Multi_SCREEN_W minus 20, otherwise FONT_SIZE_20.
        /// </summary>
        void RenderPrivilegeView()
        {
            AppsLogger.Log("");

            privilegeView = new TextBox("C_TextBoxMultiLine_01");
            // Markup is needed so the "&#x200e;" entity in the progress text is read as a
            // left-to-right mark and not shown as characters.
            privilegeView.EnableMarkup = true;
            privilegeView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            privilegeView.UnitSizeHeight = OSDDefines.DETAIL_DES_PRIVILEGE_VIEW_HEIGHT+2;
            privilegeView.Name ="PrivilegeView";

            // GetPrivilegeText also assigns privilegeView.Text, so the view has to be created
            // before this call.
            int privilegeWidth = CommonFunctions.GetTextWidth(GetPrivilegeText(), privilegeView.UnitSizeHeight, OSDDefines.FONT_SIZE_20);
            AppsLogger.Log("privilegeTxt width :" + privilegeWidth.ToString());
            AppsLogger.Log("OSDDefines.Multi_SCREEN_W : " + OSDDefines.Multi_SCREEN_W.ToString());
            if (privilegeWidth > (OSDDefines.Multi_SCREEN_W - 20))
            {
                privilegeView.PointSize = OSDDefines.FONT_SIZE_18;
            }
            else
            {
                privilegeView.PointSize = OSDDefines.FONT_SIZE_20;
            }
            privilegeView.TextWeight = OSDDefines.FONT_TYPE_400;
            privilegeView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_170;
            privilegeView.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            privilegeView.VerticalAlign = VerticalAlignment.Center;
            privilegeLayout.Add(privilegeView);

            CommonFunctions.UpdateLayout(privilegeLayout, "");

            AppsLogger.Log("privilegeLayout.UnitSizeHeight:" + privilegeLayout.UnitSizeHeight.ToString());
        }

        /// <summary>
        /// Builds the privilege text from the TV sync state. It writes the text into privilegeView,
        /// which must therefore be non-null, and also returns it so the caller can measure its
        /// width.
        /// </summary>
        string GetPrivilegeText()
        {
            AppsLogger.Log("");
            StringBuilder privilege_Txt = new StringBuilder("");
            WASDBSyncState tvSyncStatus = WasWrapper.GetTVSyncState();
            AppsLogger.Log("tvSyncStatus : " + tvSyncStatus.ToString());

            // Any TV sync state other than WASDBNotVerifiedTVSync shows the progress message,
            // whether or not the app is installed.
            if (tvSyncStatus != WASDBSyncState.WASDBNotVerifiedTVSync)
            {
                AppsLogger.Log("000000");
                privilege_Txt.Append(StoreResources.GetText("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB"));
                if (DeviceInfo.Instance.GetLanguageCode().Equals("tr_TR"))
                {
                    privilege_Txt.Append("&#x200e;").Append("(%").Append(SyncWrapper.WASAppSyncProgerss).Append(")");
                }
                else
                {
                    privilege_Txt.Append("&#x200e;").Append("(").Append(SyncWrapper.WASAppSyncProgerss).Append("%)");
                }
            }
            else if (null != detailViewModel &&
                    !WasWrapper.IsInstalledApp(detailViewModel.model.id) &&
                    detailViewModel.model.privileges != null)
            {
                // The permissions prompt appears only for an app that is not installed and whose
                // model lists at least one privilege; in every other case the text stays empty.
                if (detailViewModel.model.privileges?.Count > 0)
                {
                    AppsLogger.Log("222222");
                    privilege_Txt.Append(StoreResources.GetText("TV_SID_CHECK_APP_PERMISSIONS_APP"));
                }
            }

            privilegeView.Text = privilege_Txt.ToString();

            AppsLogger.Log("privilegeText = " + privilege_Txt.ToString());
            return privilege_Txt.ToString();
        }

        /// <summary>
        /// Builds the rating box. For country "BR" the text is only the "Rated:" label, and
        /// RenderRateIcon adds the rating as an image after it. Elsewhere the rating value is
        /// appended to the text.
        /// </summary>
        void RenderRateView()
        {
            AppsLogger.Log("RenderRateView");
            String country = DeviceInfo.Instance.Countrycode;
            AppsLogger.Log(" country is : " + DeviceInfo.Instance.Countrycode);
            string richText = StoreResources.GetText("COM_SID_RATED") + ":";

            if (country != "BR")
            {
                richText = richText + " " + detailViewModel.model.rated;
            }

            rateBox = new TextBox("C_TextBoxSingleLine_01");
            // Each info box is sized to its own text measured at FONT_SIZE_24 and the fixed row
            // height, so boxes sit tightly in the flex row.
            rateBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            rateBox.PointSize = OSDDefines.FONT_SIZE_24;
            rateBox.TextWeight = OSDDefines.FONT_TYPE_400;
            rateBox.Name = "RateBox";
            rateBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            rateBox.Text = richText;
            rateBox.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            rateBox.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(rateBox);

            if (country == "BR")
            {
                RenderRateIcon();
            }
            CommonFunctions.UpdateWholeMsg(rateBox.Text);
        }

        void RenderRateIcon()
        {
            AppsLogger.Log(" RenderRateIcon ");

            rateIcon = new ImageBox();
            rateIcon.UnitSize = new UnitSize(OSDDefines.DETAIL_AGE_ICON_WIDTH, OSDDefines.DETAIL_AGE_ICON_HEIGHT);
            rateIcon.ResourceUrl = detailViewModel.model.ratedIcon;
            rateIcon.Opacity = 1f;
            AppsLogger.Log(" rate icon URL : " + rateIcon.ResourceUrl);
            lineViewLayout.Add(rateIcon);
        }

        /// <summary>
        /// The size box gets a leading "|  " only when there is no price box. With IAP the price
        /// box, rendered just before it, already ends with the divider.
        /// </summary>
        void RenderSizeView()
        {
            AppsLogger.Log("RenderSizeView");
            string richText = "";
            if (detailViewModel.model.IapSupport == "true")
            {
                richText = detailViewModel.DetailAppSizeText + dividerText;
            }
            else
            {
                richText = "|  " + detailViewModel.DetailAppSizeText + dividerText;
            }

            sizeBox = new TextBox("C_TextBoxSingleLine_01");
            sizeBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            sizeBox.PointSize = OSDDefines.FONT_SIZE_24;
            sizeBox.TextWeight = OSDDefines.FONT_TYPE_400;
            sizeBox.Name = "SizeBox";
            sizeBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            sizeBox.Text = richText;
            sizeBox.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            sizeBox.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(sizeBox);
            CommonFunctions.UpdateWholeMsg(sizeBox.Text);
        }

        /// <summary>
        /// Builds the developer box from the vendor name. It is the only info box with markup
        /// enabled, and its text is wrapped in left-to-right marks, with the divider after the
        /// closing mark.
        /// </summary>
        void RenderDeveloperView()
        {
            AppsLogger.Log("RenderDeveloperView");
            string richText = "";
            richText = StoreResources.GetText("COM_SID_DEVELOPER") + ": " + detailViewModel.model.vendor + dividerText;

            developerBox = new TextBox("C_TextBoxSingleLine_01");
            developerBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            developerBox.PointSize = OSDDefines.FONT_SIZE_24;
            developerBox.TextWeight = OSDDefines.FONT_TYPE_400;
            developerBox.Name = "DeveloperBox";
            developerBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            // The box has markup enabled, so "&" in a vendor name is escaped to "&amp;" to show
            // literally. The width set above was measured on the unescaped text, without the
            // left-to-right marks.
            richText = Regex.Replace(StoreResources.GetText("COM_SID_DEVELOPER") + ": " + detailViewModel.model.vendor, "&", "&amp;");
            developerBox.Text = "&#x200e;" + richText + "&#x200e;" + dividerText;
            developerBox.EnableMarkup = true;
            developerBox.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            developerBox.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(developerBox);
            CommonFunctions.UpdateWholeMsg(developerBox.Text);
        }

        /// <summary>
        /// Added only when the model's gesture flag is "true"; the text uses fixed resource strings
        /// and no model data.
        /// </summary>
        void RenderControllerView()
        {
            AppsLogger.Log("RenderControllerView");
            string richText = "";
            richText = StoreResources.GetText("TV_SID_CONTROLLER") + ": " + StoreResources.GetText("TV_SID_GESTURE_AVAILABLE") + dividerText;

            controllerBox = new TextBox("C_TextBoxSingleLine_01");
            controllerBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            controllerBox.PointSize = OSDDefines.FONT_SIZE_24;
            controllerBox.TextWeight = OSDDefines.FONT_TYPE_400;
            controllerBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            controllerBox.Text = richText;
            controllerBox.Name = "ControllerBox";
            controllerBox.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            controllerBox.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(controllerBox);
            CommonFunctions.UpdateWholeMsg(controllerBox.Text);
        }

        /// <summary>
        /// The leading "|  " makes the price box supply the divider after the rating, which has
        /// none of its own.
        /// </summary>
        void RenderPriceView()
        {
            AppsLogger.Log("RenderPriceView");
            string richText = "";
            richText = "|  " + StoreResources.GetText("TV_PRICE") + ": " + StoreResources.GetText("COM_TV_SID_IN_APP_PURCHASES") + dividerText;

            priceBox = new TextBox("C_TextBoxSingleLine_01");
            priceBox.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            priceBox.PointSize = OSDDefines.FONT_SIZE_24;
            priceBox.TextWeight = OSDDefines.FONT_TYPE_400;
            priceBox.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            priceBox.Text = richText;
            priceBox.Name = "PriceBox";
            priceBox.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            priceBox.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(priceBox);
            CommonFunctions.UpdateWholeMsg(priceBox.Text);
        }

        /// <summary>
        /// The model's updated value is formatted through ConvertFunction.CovertFormatDate before
        /// display.
        /// </summary>
        void RenderUpdateDateView()
        {
            AppsLogger.Log("RenderUpdateDateView");
            string richText = "";
            richText = StoreResources.GetText("COM_TV_UPDATED_KR_NALJA") + ": " + ConvertFunction.CovertFormatDate(detailViewModel.model.updated) + dividerText;

            updateDateView = new TextBox("C_TextBoxSingleLine_01");
            updateDateView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            updateDateView.PointSize = OSDDefines.FONT_SIZE_24;
            updateDateView.TextWeight = OSDDefines.FONT_TYPE_400;
            updateDateView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            updateDateView.Text = richText;
            updateDateView.Name = "UpdateDateView";
            updateDateView.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            updateDateView.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(updateDateView);
            CommonFunctions.UpdateWholeMsg(updateDateView.Text);
        }

        /// <summary>
        /// The version text comes from GetVersion, which can also overwrite model.version for beta
        /// test apps.
        /// </summary>
        void RenderVersionView()
        {
            AppsLogger.Log("RenderUpdateDateView");
            string richText = "";
            richText = StoreResources.GetText("COM_TV_SID_LASTEST_VERSION") + ": " + GetVersion() + dividerText;

            versionView = new TextBox("C_TextBoxSingleLine_01");
            versionView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            versionView.PointSize = OSDDefines.FONT_SIZE_24;
            versionView.TextWeight = OSDDefines.FONT_TYPE_400;
            versionView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            versionView.Text = richText;
            versionView.Name = "VersionView";
            versionView.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            versionView.VerticalAlign = VerticalAlignment.Center;
            lineViewLayout.Add(versionView);
            CommonFunctions.UpdateWholeMsg(versionView.Text);
        }

        /// <summary>
        /// The language box is last in the row unless a beta box follows, so it gets the divider
        /// only for beta test apps.
        /// </summary>
        void RenderLanguageView()
        {
            AppsLogger.Log("RenderUpdateDateView");
            string richText = "";
            richText = StoreResources.GetText("COM_SID_LANGUAGES_KR_SUPPORT") + ": " + detailViewModel.model.titleLangDesc;
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                richText = StoreResources.GetText("COM_SID_LANGUAGES_KR_SUPPORT") + ": " + detailViewModel.model.titleLangDesc + dividerText;
            }

            languageView = new TextBox("C_TextBoxSingleLine_01");
            languageView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            languageView.PointSize = OSDDefines.FONT_SIZE_24;
            languageView.TextWeight = OSDDefines.FONT_TYPE_400;
            languageView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            languageView.Text = richText;
            languageView.Name = "LanguageView";
            languageView.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            languageView.VerticalAlign = VerticalAlignment.Center;

            lineViewLayout.Add(languageView);
            CommonFunctions.UpdateWholeMsg(languageView.Text);
        }

        /// <summary>
        /// Always the last box in the row, so it carries no divider. Its text reaches
        /// UpdateWholeMsg only through UpdateData.
        /// </summary>
        void RenderBetaView()
        {
            AppsLogger.Log("RenderBetaView");
            string richText = "";

            richText = StoreResources.GetText("COM_TV_APP") + ": Beta";

            betaView = new TextBox("C_TextBoxSingleLine_01");
            betaView.UnitSize = new UnitSize(CommonFunctions.GetTextWidth(richText, OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT, OSDDefines.FONT_SIZE_24), OSDDefines.DETAIL_DESCRIPTION_LINEVIEW_HEIGHT);
            betaView.PointSize = OSDDefines.FONT_SIZE_24;
            betaView.TextWeight = OSDDefines.FONT_TYPE_400;
            betaView.ThemeTextColorChip = OSDDefines.TEXT_COLOR_CHIP_BASIC_180;
            betaView.Text = richText;
            betaView.Name = "BetaView";
            betaView.OverflowOption = TextBox.OverflowOptionType.Ellipsis;
            betaView.VerticalAlign = VerticalAlignment.Center;

            lineViewLayout.Add(betaView);
        }

        /// <summary>
        /// Returns the store version, followed by the installed version in brackets when the app is
        /// installed. For a beta test app it first overwrites model.version with the beta version,
        /// which changes the shared model for later readers too.
        /// </summary>
        string GetVersion()
        {
            string installedVersion = null;
            string versionNumberText;

            //First I'll check the Application is installed or not if installed get the installed applications version
            if (WasWrapper.IsInstalledApp(detailViewModel.model.id))
            {
                // Built-in apps are looked up by their native package name and read "Version";
                // other installed apps read "app_version" from their app info.
                if (BetaTestDataManager.Instance.IsBuiltInApp(detailViewModel.model.id))
                {
                    LitJson.JsonData builtInAppversion = WasWrapper.GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(detailViewModel.model.id));
                    if (builtInAppversion != null)
                    {
                        installedVersion = builtInAppversion["Version"].ToString();
                        AppsLogger.Log("Built in app installed version = " + installedVersion);
                    }
                }
                else
                {
                    LitJson.JsonData appVersion = WasWrapper.GetAppInfo(detailViewModel.model.id);
                    if (appVersion != null)
                    {
                        installedVersion = appVersion["app_version"].ToString();
                        AppsLogger.Log("was app installed version = " + installedVersion);
                    }
                }
            }
            else
            {
                installedVersion = null;
            }

            if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id))
            {
                detailViewModel.model.version = BetaTestDataManager.Instance.betaAppDictionary[detailViewModel.model.id].BetaAppVersion;
            }

            versionNumberText = detailViewModel.model.version;
            // Example: store version 2.0 with 1.5 installed gives "2.0(1.5 " + the installed label
            // + ")". If the info lookup returned null, installedVersion is null and the brackets
            // hold only the label.
            if (WasWrapper.IsInstalledApp(detailViewModel.model.id))
            {
                versionNumberText = versionNumberText + "(" + installedVersion + " " + StoreResources.GetText("COM_TV_SID_INSTALLED") + ")";
                AppsLogger.Log("strVersion: " + versionNumberText);
            }

            return versionNumberText;
        }

        /// <summary>
        /// Opens the More popup on key-down of Return or KP_Enter on the More button, logs a
        /// DETAILPAGEMORE KPI event with the app id, and returns true to consume the key. Every
        /// other key returns false.
        /// </summary>
        bool OnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source?.ToString());
            if (e.Key.State == Key.StateType.Down)
            {
                if ((e.Key.KeyPressedName == "Return") || (e.Key.KeyPressedName.Equals("KP_Enter")))
                {
                    ButtonBasicIcon btn = source as ButtonBasicIcon;
                    if (null == btn)
                    {
                        return false;
                    }
                    if (btn.Name == "DetailView.More")
                    {
                        OnMoreButtonClicked();
                        LitJson.JsonData log_info = new LitJson.JsonData();
                        log_info["appid"] = detailViewModel.model.id;
                        AppsKPILogger.AddEventLog("DETAILPAGEMORE", log_info);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pointer path to the same action as the Enter key: it opens the popup and logs the same
        /// KPI event.
        /// </summary>
        void OnButtonExecute(object source, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("source :" + source?.ToString());
            ButtonBasicIcon btn = source as ButtonBasicIcon;
            if (null == btn)
            {
                return;
            }
            if (btn.Name == "DetailView.More")
            {
                OnMoreButtonClicked();
                LitJson.JsonData log_info = new LitJson.JsonData();
                log_info["appid"] = detailViewModel.model.id;
                AppsKPILogger.AddEventLog("DETAILPAGEMORE", log_info);
            }
        }

        /// <summary>
        /// Opens the detail More popup for the current model, passing the More button as the
        /// popup's focus widget.
        /// </summary>
        void OnMoreButtonClicked()
        {
            AppsLogger.Log("[DetailDescriptionView] OnMoreButtonClicked");

            FluxViewEx fluxViewEx = new FluxViewEx();
            fluxViewEx.FocusWidget = moreButton;
            PopupController.ShowPopup(CommonDefines.PopupType.DetailMorePopup, fluxViewEx, null, detailViewModel.model);
        }

        /// <summary>
        /// Resyncs the view with the current install state. A non-installed app gets the privilege
        /// line and sync listeners; an installed one loses both. The size text is refreshed and the
        /// info row rebuilt at once, without the timer.
        /// </summary>
        public void UpdateDescriptionForUSB()
        {
            AppsLogger.Log("UpdateDescriptionForUSB");

            //Get information and update View only if the app is not installed
            if (!WasWrapper.IsInstalledApp(detailViewModel.model.id))
            {
                privilegeView.Show();
                AddEventListener();
            }
            else
            {
                privilegeView.Hide();
                RemoveEventListener();
            }

            detailViewModel.UpdateDetailAppSizeText(null);
            UpdateLineView();
        }

        /// <summary>
        /// One-shot: renders the row, refreshes its layout, then removes its own timer and returns
        /// false. It adds boxes without disposing old ones, so the row must be empty when it fires,
        /// as it is after RenderView, HideView or UpdateLineView.
        /// </summary>
        bool PriceTimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("time to render line view");
            RenderLineView();
            CommonFunctions.UpdateLayout(lineViewLayout, "");
            RemovePriceDelayTimer();
            return false;
        }

        /// <summary>
        /// Refreshes the privilege text and the description from the model and passes each existing
        /// box's text to UpdateWholeMsg again; null boxes are skipped.
        /// </summary>
        void UpdateData()
        {
            AppsLogger.Log("UpdateData");
            if (null == detailViewModel)
            {
                return;
            }

            if (null != privilegeView)
            {
                // Only its side effect is needed here: it rewrites privilegeView.Text from the
                // current sync state.
                GetPrivilegeText();
            }

            if (null != rateBox)
            {
                CommonFunctions.UpdateWholeMsg(rateBox.Text);
            }

            if (null != sizeBox)
            {
                CommonFunctions.UpdateWholeMsg(sizeBox.Text);
            }

            if (null != developerBox)
            {
                CommonFunctions.UpdateWholeMsg(developerBox.Text);
            }
            if (null != controllerBox)
            {
                CommonFunctions.UpdateWholeMsg(controllerBox.Text);
            }

            if (null != priceBox)
            {
                CommonFunctions.UpdateWholeMsg(priceBox.Text);
            }

            if (null != updateDateView)
            {
                CommonFunctions.UpdateWholeMsg(updateDateView.Text);
            }

            if (null != versionView)
            {
                CommonFunctions.UpdateWholeMsg(versionView.Text);
            }

            if (null != languageView)
            {
                CommonFunctions.UpdateWholeMsg(languageView.Text);
            }
            if (null != betaView)
            {
                CommonFunctions.UpdateWholeMsg(betaView.Text);
            }

            if (null != descriptionText)
            {
                // Same three-part beta guide test as RenderDescription, so a change in beta
                // install state since rendering switches the text between the guide and the
                // description.
                if (BetaTestDataManager.Instance.IsBetaTestApp(detailViewModel.model.id) && BetaTestDataManager.Instance.IsAppGuideExist(detailViewModel.model.id) && !BetaTestDataManager.Instance.IsBetaVersionInstalled(detailViewModel.model.id))
                {
                    descriptionText.Text = BetaTestDataManager.Instance.betaAppDictionary[detailViewModel.model.id].betaAppGuide + "\n" + BetaTestDataManager.Instance.BetaTermsInformation;
                }
                else
                {
                    descriptionText.Text = ConvertFunction.ConvertHtmlText(detailViewModel.model.description);
                }
                CommonFunctions.UpdateWholeMsg(descriptionText.Text);
            }
        }
    }
}
