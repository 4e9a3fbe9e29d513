using System;
using System.Collections.Generic;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CommonStore
{
    class DetailMorePopupView : BasePopupView
    {
        private DetailModel detailModel;

        private Layout customerLayout;

        private TextArea contentText;

        private Layout textLayout;

        private Tab tabView;

        private Layout bgLayout;

        /// <summary>
        /// True only between ShowView and HideView. It gates the About-tab and OK-button
        /// announcements.
        /// </summary>
        private bool ttsFlag;

        /// <summary>
        /// -1 means no tab focus change has happened yet; the text-area handler then falls back to
        /// tab 0.
        /// </summary>
        private int focuslost = -1;
        private int focusgain = -1;

        public DetailMorePopupView() : base()
        {
            AppsLogger.Log("");
            ViewName = "DetailMorePopupView";
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            PopupController.NotifyPopupHide(CommonDefines.PopupType.DetailMorePopup);

            StopTimer();

            // Handlers are detached before disposal, and fields are nulled so a second HideView
            // skips them.
            if(contentText != null)
            {
                contentText.KeyEvent -= OnTextAreaKeyPressed;
                CommonFunctions.ComponentDispose(contentText);
                contentText = null;
            }

            if(tabView != null)
            {
                tabView.KeyEvent -= OnTabKeyPressed;
                CommonFunctions.ComponentDispose(tabView);
                tabView = null;
            }

            if (customerLayout != null)
            {
                CommonFunctions.ComponentDispose(customerLayout);
                customerLayout = null;
            }

            if (baseBgView != null)
            {
                baseBgView.KeyEvent -= OnKeyPressed;
            }

            base.HideView(viewInfo);
            ttsFlag = false;
            // Must match the EventMediator.On in ShowView, or rotation would rebuild a layout
            // after hide.
            EventMediator.Remove("EVENT_ROTATION_CHANGED", OnRotationChanged);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            PopupController.NotifyPopupShow(CommonDefines.PopupType.DetailMorePopup);
            // base.ShowView runs only when the model is a DetailModel. The handlers below are
            // attached either way.
            detailModel = para.Model as DetailModel;
            if (null != detailModel)
            {
                base.ShowView(viewInfo);
            }

            baseBgView.KeyEvent += OnKeyPressed;
            ttsFlag = true;
            EventMediator.On("EVENT_ROTATION_CHANGED", OnRotationChanged);
        }

        /// <summary>
        /// Rebuilds textLayout around the current contentText so OnRelayout resizes it to the new
        /// screen shape.
        /// </summary>
        private void OnRotationChanged(object sender)
        {
            AppsLogger.Log("");
            if(textLayout != null)
            {
                CommonFunctions.ComponentDispose(textLayout);
            }
            CreateTextLayout();
        }

        /// <summary>
        /// Focuses About, starts the close timeout, then reads the title, tab position and content.
        /// </summary>
        protected override void SetFocusRule()
        {
            AppsLogger.Log("[DetailMorePopupView] SetFocusRule");
            tabView.SetFocusTo(0);
            StartTimer(60000u);
            PlayVoiceGuide();
        }

        private void CreateCustomerLayout()
        {
            AppsLogger.Log("");
            // The layout is built once per show. CreateTab must run before RenderContentText: the
            // tab bar is added to the vertical layout first so it sits above the text, and
            // customerLayout must already exist for the text to be added.
            if(customerLayout == null)
            {
                customerLayout = new Layout(LayoutTypes.VLayout);
                customerLayout.LayoutParam.ExpandWidthToUIArea = true;
                customerLayout.LayoutParam.ItemGap = 0;
                customerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                customerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                customerLayout.LayoutParam.Padding.Top = 0;
                customerLayout.LayoutParam.Align = Aligns.Left;
                basePopup.AddToCustom(customerLayout);

                CreateTab();
                RenderContentText();
            }

            if(customerLayout != null)
            {
                customerLayout.UpdateLayout();
                customerLayout.Show();
            }
        }

        private void CreatebgLayout()
        {
            bgLayout = new Layout(LayoutTypes.HLayout);
            bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            bgLayout.UnitSizeWidth = OSDDefines.DETAIL_MORE_TAB_BGLAYOUT_WIDTH;
            bgLayout.Name = "TabBglayout";
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.Padding.Top = OSDDefines.DETAIL_MORE_TAB_PADDING_TOP;
            bgLayout.LayoutParam.Padding.Bottom = 0;
            bgLayout.LayoutParam.Padding.Left = OSDDefines.DETAIL_MORE_TAB_PADDING_LEFT;
            bgLayout.LayoutParam.Padding.Right = OSDDefines.DETAIL_MORE_TAB_PADDING_RIGHT;

            customerLayout.Add(bgLayout);

            bgLayout.Add(tabView);
            customerLayout.Add(bgLayout);
        }

        /// <summary>
        /// contentText must be set before this call. Each new layout subscribes OnRelayout, which
        /// sizes the text area to it.
        /// </summary>
        private void CreateTextLayout()
        {
            textLayout = new Layout(LayoutTypes.HLayout);
            textLayout.LayoutParam.ExpandWidthToUIArea = true;
            textLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchToParent;
            textLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;

            textLayout.Add(contentText);
            textLayout.Relayout += OnRelayout;
            textLayout.UpdateLayout();

            customerLayout.Add(textLayout);
        }

        protected override void RenderContentView()
        {
            AppsLogger.Log("");
            CommonFunctions.ClearWholeMsg();
            CreateCustomerLayout();
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
        }

        private void CreateTab()
        {
            AppsLogger.Log("");
            tabView = new Tab("P_TabV_01");

            tabView.UnitSizeWidth = OSDDefines.DETAIL_MORE_TAB_ITEM_WIDTH;
            tabView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            tabView.Padding = (Extents)(ushort)0;
            tabView.Focusable = true;
            tabView.Name = "MorePopupTab";

            tabView.TabItemSize.Width = OSDDefines.DETAIL_MORE_TAB_ITEM_WIDTH;

            // The order of these two items fixes the indices used in OnTabEvent and OnKeyPressed.
            tabView.AddTabItem(new Tab.TabItemData(StoreResources.GetText("CAP_BIX_TAB_ABOUT"), "", "C_TextTileSingleLine_01"));
            tabView.AddTabItem(new Tab.TabItemData(StoreResources.GetText("TV_SID_APPS_CDSEP_UPDATES"), "", "C_TextTileSingleLine_01"));
            tabView.TabEvent += OnTabEvent;
            tabView.NavigationKeyConsumeEnabled = false;
            tabView.KeyEvent += OnTabKeyPressed;

            ListV listV = tabView?.GetElement("List") as ListV;
            if (listV != null)
            {
                listV.ExpandingClippingArea = new ListBase.ClippingArea
                {
                    ExpandingType = "Fixed",
                    ClippingUnitArea = new Tizen.NUI.Extents(2, 2, 2, 2)
                };
            }

            CreatebgLayout();
        }

        private void OnTabEvent(object sender, Tab.TabEventArgs e)
        {
            AppsLogger.Log($"EventType :{e.EventType}");
            if (e.EventType == Tab.EventTypes.FocusChanged)
            {
                // index[0] is the tab that lost focus and index[1] the tab that gained it.
                // focuslost is kept so the text-area key handler can return focus to that tab.
                focuslost = e.index[0];
                focusgain = e.index[1];
                AppsLogger.Log($"focuslost: {focuslost}, focusgain: {focusgain}");

                StringBuilder voice = new StringBuilder();
                StringBuilder updateMsg = CommonFunctions.GetWholeMsg();
                StringBuilder offsetStr = new StringBuilder();

                // Tab indices follow the AddTabItem order in CreateTab: 0 is About, 1 is Updates.
                if (focusgain == 0)
                {
                    RenderContentText();
                    if (ttsFlag && DeviceInfo.Instance.TTSOn)
                    {
                        voice.Clear();

                        offsetStr.Clear();
                        offsetStr.Append(StoreResources.GetText("CAP_BIX_TAB_ABOUT")).Append(", ").Append(StoreResources.GetText("TV_SID_TAB")).Append(", ");
                        // focusgain is zero-based; adding 1 gives the spoken position, e.g. "1 of
                        // 2".
                        offsetStr.Append((focusgain + 1).ToString() + " ").Append(StoreResources.GetText("COM_SID_ACCESSIBILITY_CAAPR_OF") + " ").Append(tabView?.TabItemCount).Append(".");

                        byte[] offSetByte = Encoding.UTF8.GetBytes(offsetStr.ToString());
                        AppsLogger.Log($"offsetStr.length = {offsetStr.Length},offsetStr.bSize.length = {offSetByte.Length}");

                        // The budget handed to CheckWholeMsgByte is the prefix length in UTF-8
                        // bytes plus DETAIL_MORE_TTS_OFFSET, not its char count. "About, Tab, 1 of
                        // 2." is 19 chars and 19 bytes, but each non-ASCII letter in a translated
                        // string adds 2 to 4 bytes.
                        string needRead = ConvertFunction.CheckWholeMsgByte(updateMsg, offSetByte.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET);
                        AppsLogger.Log($"needRead = {needRead}");

                        voice.Append(offsetStr).Append(needRead);
                        AppsLogger.Log($"voiceText: {voice}");
                    }
                }
                else if (focusgain == 1)
                {
                    RenderUpdateText();
                    // Unlike the About branch, this announcement is not gated by ttsFlag and reads
                    // the whole message with no byte budget.
                    if (DeviceInfo.Instance.TTSOn)
                    {
                        voice.Clear();
                        voice.Append(StoreResources.GetText("TV_SID_APPS_CDSEP_UPDATES")).Append(", ").Append(StoreResources.GetText("TV_SID_TAB")).Append(", ");
                        voice.Append((focusgain + 1).ToString() + " ").Append(StoreResources.GetText("COM_SID_ACCESSIBILITY_CAAPR_OF") + " ").Append(tabView?.TabItemCount).Append(".");
                        voice.Append(updateMsg);
                        AppsLogger.Log($"voiceText: {voice}");
                    }
                }

                if(DeviceInfo.Instance.TTSOn)
                    VoiceGuideMgr.Instance.VoiceGuide(voice.ToString());
            }
        }

        /// <summary>
        /// Text area height equals the layout height, and width is the layout width minus
        /// DETAIL_MORE_POPUP_TEXTAREA_PADDING. Padding and point size are reapplied on every
        /// relayout.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("");
            FluxView view = sender as FluxView;
            if (view != null)
            {
                int width = view.UnitSize.Width;
                int height = view.UnitSize.Height;

                AppsLogger.Log($"width : {width},height :{height},contentText:{contentText}");
                if (contentText != null && contentText.GetTextElement() != null)
                {
                    contentText.UnitSizeHeight = height;
                    contentText.GetTextElement().UnitPadding = new Extents(3, 3, 0, 0);
                    contentText.UnitSizeWidth = width - OSDDefines.DETAIL_MORE_POPUP_TEXTAREA_PADDING;

                    contentText.GetTextElement().PointSize = Constant.T24;
                    contentText.UpdateLayout();
                }

                CommonFunctions.UpdateLayout(customerLayout);
            }
        }

        /// <summary>
        /// Reuses the existing contentText rather than making a new one, so RenderContentText must
        /// have run first. detailModel is not null-checked here.
        /// </summary>
        private void RenderUpdateText()
        {
            AppsLogger.Log("");
            CommonFunctions.ClearWholeMsg();

            StringBuilder sb = new StringBuilder();
            AppsLogger.Log($"this.detailModel.updateDescription = {detailModel.updateDescription}");
            if (!string.IsNullOrEmpty(detailModel.version))
            {
                // Version and description join with a comma and no space: version "1.2.0" and
                // description "Bug fixes" give "• 1.2.0,Bug fixes". The description is shown only
                // when a version exists.
                sb.Append("• " + detailModel.version);
                if (!string.IsNullOrEmpty(detailModel.updateDescription))
                {
                    sb.Append("," + detailModel.updateDescription);
                }
                contentText.Text = sb.ToString();
            }
            else
            {
                // With no version the area gets two spaces, so the text is never empty.
                sb.Append("  ");
                contentText.Text = sb.ToString();
            }

            if (textLayout != null)
            {
                CommonFunctions.ComponentDispose(textLayout);
            }

            CreateTextLayout();
            customerLayout.UpdateLayout();

            // The whole message is refreshed after the text is set, so voice output on this tab
            // reads the update notes.
            CommonFunctions.UpdateWholeMsg(contentText.Text);
        }

        /// <summary>
        /// Returns early without a model and leaves contentText as it was. Otherwise it builds a
        /// new TextArea on every call, wraps it in a fresh textLayout and resets the whole message
        /// used for voice output.
        /// </summary>
        private void RenderContentText()
        {
            AppsLogger.Log("");
            if (detailModel == null)
            {
                AppsLogger.Log("detailModel is null");
                return;
            }

            if(textLayout != null)
            {
                CommonFunctions.ComponentDispose(textLayout);
            }

            CommonFunctions.ClearWholeMsg();

            StringBuilder ratedDataText = new StringBuilder(StoreResources.GetText("COM_SID_RATED") + ": ");
            string availebleStorage = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
            // Installed apps show their installed size; others show the uninstalled size.
            string appSize = ConvertFunction.FormatSize(WasWrapper.IsInstalledApp(detailModel.id) ? detailModel.installedSize : detailModel.uninstalledSize);
            ratedDataText.Append(detailModel.rated).Append("  ").Append(StoreResources.GetText("COM_BDP_SID_HTS_SPKR_SIZE_TEXT")).Append(": ").Append(appSize).Append(" (").Append(StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER")).Append(" ").Append(availebleStorage).Append(")");
            ratedDataText.Append("\n").Append(StoreResources.GetText("COM_SID_DEVELOPER")).Append(": ").Append(detailModel.vendor);

            AppsLogger.Log($"model.gesture = {detailModel.gesture}");
            // Only the exact, case-sensitive string "true" adds the gesture line; the empty check
            // keeps Equals from being called on null.
            if (!string.IsNullOrEmpty(detailModel.gesture) && detailModel.gesture.Equals("true"))
            {
                ratedDataText.Append(",").Append(StoreResources.GetText("TV_SID_CONTROLLER")).Append(": ").Append(StoreResources.GetText("TV_SID_GESTURE_AVAILABLE"));
            }
            ratedDataText.Append("\n");

            // In-app purchase lines need IapSupport to be exactly "true" and at least one product;
            // products with an empty name are skipped below.
            if (detailModel.IapSupport == "true" && detailModel.IapProductDetails.Count > 0)
            {
                ratedDataText.Append("\n").Append(StoreResources.GetText("COM_TV_SID_GAMES_MSG_OFFER_IN_APP_PURCHASED"));
                ratedDataText.Append("\n");
            }
            string temp = ConvertFunction.ConvertHtmlText(detailModel.description);
            AppsLogger.Log($"temp:{temp}");
            ratedDataText.Append("\n").Append(temp);
            ratedDataText.Append("\n");

            ratedDataText.Append("\n").Append(StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE"));
            ratedDataText.Append("\n").Append(StoreResources.GetText("COM_TV_UPDATED_KR_NALJA")).Append(": ").Append(ConvertFunction.CovertFormatDate(detailModel.updated));
            ratedDataText.Append("\n").Append(StoreResources.GetText("COM_TV_SID_LASTEST_VERSION")).Append(": ").Append(detailModel.version);
            ratedDataText.Append("\n").Append(StoreResources.GetText("COM_SID_LANGUAGES_KR_SUPPORT")).Append(": ").Append(detailModel.titleLangDesc);
            bool isTitleCreated = false;
            if (detailModel.IapSupport == "true" && detailModel.IapProductDetails.Count > 0)
            {
                AppsLogger.Log($"iapTitle 0000");
                ratedDataText.Append("\n").Append(StoreResources.GetText("COM_TV_SID_IN_APP_PURCHASES"));
                for (int j = 0; j < detailModel.IapProductDetails.Count; j++)
                {
                    if (detailModel.IapProductDetails[j].productName.Length > 0)
                    {
                        string iapContent = $"{detailModel.IapProductDetails[j].productName}: {detailModel.IapProductDetails[j].productCurrencyCode} {detailModel.IapProductDetails[j].productPrice}";
                        AppsLogger.Log($"iapContent:{iapContent}");
                        ratedDataText.Append("\n").Append(iapContent);
                    }
                }
            }

            // The developer-info header appears when vendor or homepage is non-empty. Contact is
            // printed only under that header, so a contact with neither vendor nor homepage is not
            // shown.
            if (detailModel.vendor?.Length > 0 || detailModel.homepage?.Length > 0)
            {
                ratedDataText.Append("\n").Append(StoreResources.GetText("COM_TV_SID_DEVELOPER_INFO"));
                if (detailModel.contact?.Length > 0)
                {
                    ratedDataText.Append("\n").Append(detailModel.contact);
                }
                AppsLogger.Log($"homepage 0000");
                if (detailModel.homepage?.Length > 0)
                {
                    ratedDataText.Append("\n").Append(detailModel.homepage);
                }
            }

            ratedDataText.Append("\n");

            AppsLogger.Log($"privileges 0000");
            // Set to true before the first privilege that passes the filter, so the permissions
            // header is appended exactly once, and not at all when none pass.
            isTitleCreated = false;
            if (detailModel.privileges.Count > 0)
            {
                for (int j = 0; j < detailModel.privileges.Count; j++)
                {
                    if (detailModel.privileges[j].name.Length > 0)
                    {
                        AppsLogger.Log($"privileges's name: {detailModel.privileges[j].name}");
                        AppsLogger.Log($"nativePrivilege: {detailModel.nativePrivilege}");

                        string privilegeContent;
                        try
                        {
                            if (detailModel.nativePrivilege == "true")
                            {
                                // "true" in nativePrivilege (exact, case-sensitive) resolves the
                                // name as a Tpk package. Any other value, including null, resolves
                                // it as Wgt. "7.0" is passed as the API version for both.
                                privilegeContent = Security.Privilege.GetDisplayName("7.0", detailModel.privileges[j].name, Applications.PackageType.Tpk);
                            }
                            else
                            {
                                privilegeContent = Security.Privilege.GetDisplayName("7.0", detailModel.privileges[j].name, Applications.PackageType.Wgt);
                            }
                        }
                        catch (Exception e)
                        {
                            AppsLogger.Log($"Privilege.GetDisplayName throw exception = {e.Message}");
                            privilegeContent = "INVALID_PRIVILEGE_NAME";
                        }

                        AppsLogger.Log($"privilegeContent : {privilegeContent}");

                        // A privilege is listed only when the lookup gave a real display name. The
                        // three sentinel strings are dropped, and so is any result that is a
                        // substring of the raw privilege name. If the lookup hands back the name
                        // unchanged, Contains is true and that entry is skipped.
                        if (privilegeContent != "INVALID_PRIVILEGE_NAME" && privilegeContent != "UNDFFIND_SID"
                                && privilegeContent != "-1" && !detailModel.privileges[j].name.Contains(privilegeContent))
                        {
                            AppsLogger.Log($"isTitleCreated: {isTitleCreated}");
                            if (!isTitleCreated)
                            {
                                ratedDataText.Append("\n").Append(StoreResources.GetText("TV_SID_APP_PERMISSIONS"));
                                isTitleCreated = true;
                            }
                            ratedDataText.Append("\n").Append(privilegeContent);
                        }
                    }
                }
            }

            ratedDataText.Append("\n");
            ratedDataText.Append("\n").Append(StoreResources.GetText("TV_SID_QUAVILOR_ELECTRONICS_PLAY_ROLE_INTERMEDIARY_REGISTERED"));
            contentText = new TextArea("C_TextArea_02");

            // A beta-test app that has a guide and no installed beta version shows the guide plus
            // the beta terms instead of the details built above.
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailModel.id) && BetaTestDataManager.Instance.IsAppGuideExist(detailModel.id)
                    && !BetaTestDataManager.Instance.IsBetaVersionInstalled(detailModel.id))
            {
                contentText.Text = BetaTestDataManager.Instance.betaAppDictionary[detailModel.id].betaAppGuide
                        + "\n" + BetaTestDataManager.Instance.BetaTermsInformation;
            }
            else
            {
                contentText.Text = ratedDataText.ToString();
            }

            contentText.ScrollType = TextArea.ScrollTypes.Manual;
            contentText.WidthResizePolicy = ResizePolicyType.FillToParent;
            contentText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchToFluxParent;
            contentText.KeyEvent += OnTextAreaKeyPressed;

            CreateTextLayout();
            customerLayout.UpdateLayout();
            CommonFunctions.UpdateWholeMsg(contentText.Text);
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("[DetailMorePopupView] RenderButtonView");
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        private void PlayVoiceGuide()
        {
            AppsLogger.Log("");
            if (!DeviceInfo.Instance.TTSOn)
            {
                return;
            }

            StringBuilder voiceText = new StringBuilder();

            StringBuilder updateMsg = CommonFunctions.GetWholeMsg();

            StringBuilder offsetStr = new StringBuilder();
            string countTest = "NUMBER ALL ITEMS: ";
            AppsLogger.Log($"{countTest}{tabView?.TabItemCount}");
            offsetStr.Append(StoreResources.GetText("TV_SID_MORE_INFORMATION")).Append(", ");
            offsetStr.Append(StoreResources.GetText("CAP_BIX_TAB_ABOUT")).Append(", ").Append(StoreResources.GetText("TV_SID_TAB")).Append(", ");
            offsetStr.Append("1 ").Append(StoreResources.GetText("COM_SID_ACCESSIBILITY_CAAPR_OF") + " ").Append(tabView?.TabItemCount).Append(".");
            byte[] offSetByte = Encoding.UTF8.GetBytes(offsetStr.ToString());
            AppsLogger.Log($"offsetStr.length = {offsetStr.Length},offsetStr.bSize.length = {offSetByte.Length}");

            string needRead = ConvertFunction.CheckWholeMsgByte(updateMsg, offSetByte.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET);
            AppsLogger.Log($"needRead = {needRead}");

            voiceText.Append(offsetStr).Append(needRead);
            VoiceGuideMgr.Instance.VoiceGuide(voiceText.ToString());
        }

        /// <summary>
        /// Always returns false, so the key still propagates after focus moves. Left returns focus
        /// to the last tab left, or tab 0 before any tab change, in both layouts; Right does so
        /// only when the layout is reversed. Either move restarts the timeout.
        /// </summary>
        private bool OnTextAreaKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log($"OnTextAreaKeyPressed():KeyPressedName:{e.Key.KeyPressedName}");
            if (e.Key.State == Key.StateType.Down)
            {
                if(e.Key.KeyPressedName == "Right" && DeviceInfo.Instance.IsReversed)
                {
                    if(focuslost >= 0)
                    {
                        tabView.SetFocusTo(focuslost);
                    }
                    else
                    {
                        tabView.SetFocusTo(0);
                    }
                    StartTimer(60000u);
                }

                if(e.Key.KeyPressedName == "Left")
                {
                    if (focuslost >= 0)
                    {
                        tabView.SetFocusTo(focuslost);
                    }
                    else
                    {
                        tabView.SetFocusTo(0);
                    }
                    StartTimer(60000u);
                }
            }

            return false;
        }

        /// <summary>
        /// The key pointing away from the content (Left normally, Right when reversed) is consumed
        /// so focus cannot leave the tab bar that way.
        /// </summary>
        private bool OnTabKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log($"OnTabKeyPressed():KeyPressedName:{e.Key.KeyPressedName}");
            if (e.Key.State == Key.StateType.Down)
            {

                if(DeviceInfo.Instance.IsReversed)
                {
                    if(e.Key.KeyPressedName == "Right")
                    {
                        return true;
                    }
                }
                else
                {
                    if (e.Key.KeyPressedName == "Left")
                    {
                        return true;
                    }
                }

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    UpdateTermsCheckStatus();
                    Router.GetInstance().Back();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On the background, the outward key focuses tab 1 (Updates) and restarts the timeout.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log($"OnKeyPressed(), keyName = {e.Key.KeyPressedName}");
                if (DeviceInfo.Instance.IsReversed)
                {
                    if (e.Key.KeyPressedName.Equals("Right"))
                    {
                        tabView.SetFocusTo(1);
                        StartTimer(60000u);
                        return true;
                    }
                }
                else
                {
                    if (e.Key.KeyPressedName.Equals("Left"))
                    {
                        tabView.SetFocusTo(1);
                        StartTimer(60000u);
                        return true;
                    }
                }

                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    UpdateTermsCheckStatus();
                    Router.GetInstance().Back();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every way of closing (Back on the tab or background, OK, timeout) passes through here.
        /// For a beta-test app, closing the popup marks the terms as checked and fires the
        /// install-update event with the app id.
        /// </summary>
        private void UpdateTermsCheckStatus()
        {
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailModel.id))
            {
                AppsLogger.Log("Terms Checked");
                detailModel.IsTermsChecked = true;
                EventMediator.Trigger("EVENT_UPDATE_INSTALL_FOR_BETATEST", detailModel.id);
            }
        }

        /// <summary>
        /// The dim is removed before navigating back, and terms status is committed as on the other
        /// close paths.
        /// </summary>
        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");

            DimView.Instance.DestroyDim();
            UpdateTermsCheckStatus();
            Router.GetInstance().Back();
            return false;
        }

        /// <summary>
        /// Only index 0 exists, since RenderButtonView sets one button.
        /// </summary>
        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("");
            if(e.EventType == PopupBase.EventTypes.ButtonSelected && e.ButtonIndex == 0)
            {
                AppsLogger.Log("HidePopup");
                UpdateTermsCheckStatus();
                Router.GetInstance().Back();
                AppsKPILogger.AddEventLog("MOREINFO_OK", null);
            }
        }

        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {
            AppsLogger.Log($"PopupFocusChanged.");
            // With a single button there is nothing else to distinguish, so it always reads "OK,
            // button".
            if (DeviceInfo.Instance.TTSOn && ttsFlag)
            {
                AppsLogger.Log($"There's only one button, just read OK.");
                StringBuilder voice = new StringBuilder();
                voice.Append(StoreResources.GetText("SID_OK")).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                VoiceGuideMgr.Instance.VoiceGuide(voice.ToString());
            }
        }
    }
}
