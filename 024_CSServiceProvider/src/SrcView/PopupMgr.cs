/*
 * Shows the popups used while setting up a service provider and turns each user reply into a page
 * event. ShowPopup picks the title, text, buttons and reply handler for a PopupID, creates a
 * CSSPPopup, subscribes the handler to it and stores the caller's page callback. Each handler
 * hides and drops the current popup, then maps the reply type and focused button to a PageEvent
 * sent through the stored callback. The change-provider and skip-change-provider handlers can
 * reopen each other's popup. ShowRequestFailedPopup stores an error message in a field that the
 * not-connect popup reads later, so the two must run in that order.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen;
using TA = Tizen.Applications;
using Tizen.TV.Application;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using static CSServiceProvider.Common.SPLog;
using CSSPTextResources;

namespace CSServiceProvider.SrcView
{
    /// <summary>
    /// Usually reached through Instance, but the constructor is public, so any other instance keeps
    /// its own popup, callback and message state.
    /// </summary>
    public class PopupMgr
    {
        /// <summary>
        /// Page callback stored by ShowPopup and invoked by every reply handler with a null sender.
        /// Inside the class this field-like event is assigned directly, which replaces any earlier
        /// subscriber instead of adding to it.
        /// </summary>
        public event PageEventHandler<Component, PageEvent> PageBackEventCB;
        /// <summary>
        /// Holds the reply handler chosen by the latest ShowPopup call. It is reassigned in every
        /// switch case and then added to the new popup's PopupBackEvent.
        /// </summary>
        private event CSSPPopupEventHandler<PopupBackData> PopupBackEventCB;
        /// <summary>
        /// The popup currently on screen, or null. ShowPopup and every handler hide it and set it
        /// to null first, so only one popup from this manager is live and a chained ShowPopup
        /// starts clean.
        /// </summary>
        public CSSPPopup commonPopup = null;

        /// <summary>
        /// Message body for PopupIdNotConnectToServer. Only the default branch of
        /// ShowRequestFailedPopup writes it, so showing that ID directly reuses the last stored
        /// text, or an empty string if none was stored.
        /// </summary>
        private string strFailedPopupMsg = string.Empty;
        public PopupMgr()
        {
        }

        /// <summary>
        /// Shared instance, created once by the static property initializer.
        /// </summary>
        public static PopupMgr Instance { get; } = new PopupMgr();

        /// <summary>
        /// Maps an HTTP status to a popup: 400 shows the invalid-header notice, 500 and 503 both
        /// show the server-down notice, and any other code, for example 404, formats httpErrCode
        /// into the not-connect message. The bool from ShowPopup is dropped, and exceptions are
        /// only logged.
        /// </summary>
        public void ShowRequestFailedPopup(long httpCode, string httpErrCode, PageEventHandler<Tizen.TV.FLUX.Component.Component, PageEvent> PageBackEventCB)
        {
            try
            {
                switch (httpCode)
                {
                    case 400:
                        ShowPopup(PopupID.PopupIdNotifyInvalidHeader, PageBackEventCB);
                        break;
                    case 500:
                    case 503:
                        ShowPopup(PopupID.PopupIdNotifyServerDown, PageBackEventCB);
                        break;
                    default:
                        // Must run before ShowPopup, because the PopupIdNotConnectToServer case
                        // reads this field instead of taking the text as an argument.
                        strFailedPopupMsg = string.Format(TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, httpErrCode);
                        ShowPopup(PopupID.PopupIdNotConnectToServer, PageBackEventCB);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }

        /// <summary>
        /// Builds the content for the change-provider prompt, or returns null to tell ShowPopup not
        /// to show it. Content is built only when the wizard entry mode is provider setup, hot plug
        /// or live TV and a source and provider can be read from the current setting view info.
        /// </summary>
        private PopupInfor GetChangeProviderPopupInfor()
        {
            try
            {
                // Logs the start of the method.
                Start("");

                // Any other entry mode skips straight to the null return, and the caller reports
                // "Needn't to show popup."
                if((SettingActiveData.PROVIDER_SETUP_SETTING == CCommonUtil.wizardEntryMode)
                || (SettingActiveData.HOT_PLUG_SETTING == CCommonUtil.wizardEntryMode)
                || (SettingActiveData.LIVE_TV_SETTING == CCommonUtil.wizardEntryMode))
                {
                    string strSource = string.Empty;
                    string strProvider = string.Empty;
                    // When the lookup returns false, no text boxes are built and the method
                    // returns null. The out values fill the second text box.
                    if(ZipCodePageUtil.GetSourceAndProvider(CommonData.curSettingViewInfo, out strSource, out strProvider))
                    {
                        string strChgPrompt2 = TextResources.Resources.TV_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV;
                        List<TextBox> ListTextBoxes = new List<TextBox>();

                        // The Wall and projector product types use different wording for the first
                        // prompt. Every other product keeps the TV text set above.
                        if((ProductType.ProductTypeTheWall == FmsUtil.GetProductType())
                        || (ProductType.ProductTypeProjector == FmsUtil.GetProductType()) )
                        {
                            strChgPrompt2 = TextResources.Resources.WALL_SID_SETUP_SERVICE_PROVIDER_CURRENT_TV;
                        }
                        // First box holds the leading prompt. It is 109 units wide, starts 7 units
                        // tall and grows with its content up to 15 units, with start-aligned text.
                        ListTextBoxes.Add(new TextBox("C_TextBoxMultiLine_01") {
                                                                UnitSize = new UnitSize(109, 7),
                                                                MaximumUnitSize = new UnitSize(109, 15),//optimize the textbox height problem caused by too long text.
                                                                MinimumUnitSize = new UnitSize(109, 7),//optimize the textbox height problem caused by too long text.
                                                                EnableMarkup = true,
                                                                PointSize = Constant.T28,
                                                                TextWeight = "QuavilorOneUI_400",
                                                                OverflowOption = 3,
                                                                MultiLine = true,
                                                                Opacity = 1.0f,
                                                                VerticalAlign = VerticalAlignment.Center,
                                                                HorizontalAlign = HorizontalAlignment.Begin,
                                                                LayoutParam = {
                                                                    WidthResizePolicy = ResizePolicyTypes.Cached,
                                                                    HeightResizePolicy = ResizePolicyTypes.AdjustToContents,
                                                                },
                                                                Text = strChgPrompt2
                        });

                        // Second box has a fixed 15-unit height that fills its parent. It is
                        // centered, uses the CC_Point3100 theme colour and shows the current
                        // source and provider from the lookup above.
                        ListTextBoxes.Add(new TextBox("C_TextBoxMultiLine_01") {
                                                                UnitSize = new UnitSize(109, 15),
                                                                EnableMarkup = true,
                                                                PointSize = Constant.T28,
                                                                TextWeight = "QuavilorOneUI_400",
                                                                ThemeTextColorChip = "CC_Point3100",
                                                                OverflowOption = 2,
                                                                MultiLine = true,
                                                                Opacity = 1.0f,
                                                                VerticalAlign = VerticalAlignment.Center,
                                                                HorizontalAlign = HorizontalAlignment.Center,
                                                                LayoutParam = {
                                                                    WidthResizePolicy = ResizePolicyTypes.Cached,
                                                                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                                                                },
                                                                Text = string.Format(TextResources.Resources.TV_SID_MIX_CURRENT_PROVIDER_, strSource, strProvider),
                        });

                        // Third prompt joins its lines with "\n" so each sentence starts on its
                        // own line in the multi-line box.
                        string strChgPrompt3 = TextResources.Resources.TV_SID_SETUP_NEW_SERVICE_PROVIDER_CONNECTED_DEVICE + "\n";
                        strChgPrompt3 += TextResources.Resources.TV_SID_SETUP_NEW_SERVICE_PORVIDER_EXPERIENCE_LISTED + "\n";

                        ConfigurationResponse response = ApiRequest.Instance.GetConfigurationResp();

                        // Only a service_list that is exactly the empty string skips this line. If
                        // the response, sp_config or the list is null, the chain yields null,
                        // which is unequal to string.Empty, so the line is still added and
                        // string.Format renders the null argument as empty text.
                        if (response?.sp_config?.service_list != string.Empty)
                        {
                            strChgPrompt3 += string.Format(TextResources.Resources.TV_SID_MIX_SERVICES_PROVIDED, response?.sp_config?.service_list);
                        }

                        // Third box starts 20 units tall and can grow to 40 units to fit the
                        // longer multi-line text.
                        ListTextBoxes.Add(new TextBox("C_TextBoxMultiLine_01") {
                                                        UnitSize = new UnitSize(109, 20),
                                                        MaximumUnitSize = new UnitSize(109, 40),//optimize the textbox height problem caused by too long text.
                                                        MinimumUnitSize = new UnitSize(109, 20),//optimize the textbox height problem caused by too long text.
                                                        EnableMarkup = true,
                                                        PointSize = Constant.T28,
                                                        TextWeight = "QuavilorOneUI_400",
                                                        OverflowOption = 3,
                                                        MultiLine = true,
                                                        Opacity = 1.0f,
                                                        VerticalAlign = VerticalAlignment.Center,
                                                        HorizontalAlign = HorizontalAlignment.Begin,
                                                        LayoutParam = {
                                                            WidthResizePolicy = ResizePolicyTypes.Cached,
                                                            HeightResizePolicy = ResizePolicyTypes.AdjustToContents,
                                                        },
                                                        Text = strChgPrompt3
                        });

                        // The message argument is empty because all visible text comes from the
                        // three text boxes. The two buttons are Yes and No, which
                        // ChgProviderPopUpCB tells apart by the focused button index.
                        return new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                        "",
                                                        TextResources.Resources.SID_YES,
                                                        TextResources.Resources.SID_NO, 0,
                                                        ListTextBoxes);
                        }
                }

                // Reached when the entry mode does not match or the source and provider lookup
                // fails.
                return null;
            }
            catch(Exception e)
            {
                // An exception is logged and falls through to return null, so ShowPopup shows
                // nothing for the change-provider ID.
                All(e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Replaces any current popup with the one for popupId and wires its reply handler. It
        /// returns false when the change-provider content is null or an exception is thrown, and
        /// true once the popup has been created. The timeout and style are passed unchanged to
        /// CSSPPopup.
        /// </summary>
        public bool ShowPopup(PopupID popupId, PageEventHandler<Tizen.TV.FLUX.Component.Component, PageEvent> PageBackEventCB, uint timeout = 30000u, string style = "P_PopupSmallBottom_01")
        {
            try
            {
                // Logs the timeout for each call.
                Err($"timeout = {timeout}");

                // The old popup is hidden before the new one is built, so a popup shown from
                // inside a reply handler does not stack on top of another.
                commonPopup?.Hide();
                commonPopup = null;

                // Every switch branch either sets this or returns, so the constructor call after
                // the switch always receives non-null information.
                PopupInfor OwnPopInfo = null;
                switch (popupId)
                {
                    // The empty and invalid ZIP code popups share one handler that reopens input
                    // after OK. They differ only in the message.
                    case PopupID.PopupIdZipCodeIsEmpty:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                    TextResources.Resources.TV_SID_NEED_TO_ENTER_ZIP_CODE,
                                                    TextResources.Resources.SID_OK, null, 0, null);
                        PopupBackEventCB = WrongZipCodePopUpCB;
                        break;

                    case PopupID.PopupIdZipCodeIsInvalid:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                    TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN,
                                                    TextResources.Resources.SID_OK, null, 0, null);
                        PopupBackEventCB = WrongZipCodePopUpCB;
                        break;

                    case PopupID.PopupIdChangeProvider:
                        // May return null, for example in other entry modes. In that case nothing
                        // is created and the existing PageBackEventCB is left unchanged.
                        OwnPopInfo = GetChangeProviderPopupInfor();
                        if (OwnPopInfo == null)
                        {
                            Err("Needn't to show popup.");
                            return false;
                        }
                        PopupBackEventCB = ChgProviderPopUpCB;
                        break;

                    // Shown when No is chosen on the change-provider popup. Its own No button
                    // reopens that popup.
                    case PopupID.PopupIdSkipChangeProvider:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                    TextResources.Resources.TV_SID_NOT_SETUP_NEW_SERVICE_PROVIDER_SOME_DEVICE_NOT_AVAIL,
                                                    TextResources.Resources.SID_YES,
                                                    TextResources.Resources.SID_NO, 0, null);
                        PopupBackEventCB = SkipChgProviderPopUpCB;
                        break;

                    // The message comes from strFailedPopupMsg, which ShowRequestFailedPopup fills
                    // in.
                    case PopupID.PopupIdNotConnectToServer:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    strFailedPopupMsg,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP, 0, null);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    // All error popups below use Return and Skip buttons and
                    // ConnectNoServerPopUpCB, which goes back a page or ends the app.
                    case PopupID.PopupIdNetworkError:
                        ConfigurationResponse responseNto = ApiRequest.Instance.GetConfigurationResp();
                        // If the response or its err part is null, the code argument is null and
                        // string.Format leaves the placeholder empty.
                        string strMsg = string.Format(TextResources.Resources.TV_SID_IOTTHINGS_MIX_UNABLE_CONNECT_QUAVILOR_SERVER_CHECK, responseNto?.err?.code);
                        OwnPopInfo = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    strMsg,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP, 0, null);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    case PopupID.PopupIdATokenNotAvailable:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP, 0, null);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    case PopupID.PopupIdNotifyServerDown:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    TextResources.Resources.TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP, 0, null);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;

                    // This ID and the ForProvider ID below share the same message. They differ in
                    // the first button label (Skip or OK) and in the handler, which decides
                    // whether a confirm goes to the next page or skips it.
                    case PopupID.PopupIdSkipSettingProvider:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                    TextResources.Resources.TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP,
                                                    TextResources.Resources.COM_SID_SKIP,
                                                    TextResources.Resources.SID_CANCEL, 0, null);
                        PopupBackEventCB = SkipProviderSetPopUpCB;
                        break;

                    case PopupID.PopupIdSkipSettingProviderForProvider:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                    TextResources.Resources.TV_SID_SKIP_STEP_BROADCAST_NOT_AVAIL_SKIP,
                                                    TextResources.Resources.SID_OK,
                                                    TextResources.Resources.SID_CANCEL, 0, null);
                        PopupBackEventCB = SkipProviderSetPopUpCbForProvider;
                        break;

                    case PopupID.PopupIdZipCodeIsInvalidForProvider:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.TV_SID_EDEN_INFORMATION_SINGULAR,
                                                    TextResources.Resources.TV_SID_ZIP_CODE_INVALID_TRY_AGAIN,
                                                    TextResources.Resources.SID_OK, null, 0, null);
                        PopupBackEventCB = WrongZipCodePopUpCbForProvider;
                        break;

                    // Unlisted IDs fall back to the same error popup and handler as
                    // PopupIdATokenNotAvailable.
                    default:
                        OwnPopInfo = new PopupInfor(TextResources.Resources.SID_ERROR,
                                                    TextResources.Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH,
                                                    TextResources.Resources.COM_SID_RETURN,
                                                    TextResources.Resources.COM_SID_SKIP, 0, null);
                        PopupBackEventCB = ConnectNoServerPopUpCB;
                        break;
                }
                // The popup object is created here with the chosen timeout and style.
                commonPopup = new CSSPPopup(OwnPopInfo, timeout, style);
                // Copies the message onto the popup.
                commonPopup.MessageText = OwnPopInfo.message;
                // The popup is new, so from this class it carries only the handler picked in the
                // switch above.
                commonPopup.PopupBackEvent += PopupBackEventCB;
                // A null page callback keeps the one stored by an earlier call, so replies still
                // reach the page that registered last.
                if (null != PageBackEventCB)
                {
                    this.PageBackEventCB = PageBackEventCB;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
                // After an exception commonPopup may already point to a new popup that has no
                // handler attached.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handler for the one-button invalid ZIP popup in the ForProvider flow. OK or timeout
        /// skips to the next page, hiding by another view refreshes without focus, and Back
        /// refreshes with focus. Any other reply type only hides the popup.
        /// </summary>
        private void WrongZipCodePopUpCbForProvider(CSSPPopup popup, PopupBackData popupBackData)
        {
            try
            {
                // Logs the reply type and focused button for each reply.
                Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");

                // The popup is cleared before the page is notified, so the page can open another
                // popup from its handler.
                commonPopup?.Hide();
                commonPopup = null;
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.PopupTimeout:
                        PageBackEventCB?.Invoke(null, PageEvent.PageSkipNextPage);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }

        /// <summary>
        /// Same mapping as the ForProvider variant, except OK or timeout sends PageShowImeOrNumpad
        /// so the ZIP code can be entered again instead of moving on.
        /// </summary>
        private void WrongZipCodePopUpCB(CSSPPopup popup, PopupBackData popupBackData)
        {
            try
            {
                Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");

                commonPopup?.Hide();
                commonPopup = null;
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.PopupTimeout:
                        PageBackEventCB?.Invoke(null, PageEvent.PageShowImeOrNumpad);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }

        /// <summary>
        /// Shared by all server and network error popups. Both button clicks and a timeout are
        /// decided by the focused button, not the reply type. With Button1 (Return) focused, even a
        /// timeout goes to the previous page. Any other focus sends PageTerminalApp.
        /// </summary>
        private void ConnectNoServerPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {

                Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();
                commonPopup = null;
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if(popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoPrePage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageTerminalApp);
                        }
                        break;

                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }

        /// <summary>
        /// Handler for the second confirmation after No on the change-provider popup. Yes records
        /// "second_yes" on the current setting view info before moving to the next page. No reopens
        /// the change-provider popup with the P_PopupBasicBottom_02 style.
        /// </summary>
        private void SkipChgProviderPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {
                Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();
                commonPopup = null;
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        // Decided by the focused button, so a timeout with the first button
                        // focused counts as Yes. The No path calls ShowPopup, which stores
                        // PageBackEventCB again and returns true only if the change-provider
                        // content can still be built.
                        if(popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            CommonData.curSettingViewInfo.strPopupMethod = "second_yes";
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoNextPage);
                        }
                        else
                        {
                            //show previous popup
                            ShowPopup(PopupID.PopupIdChangeProvider, PageBackEventCB, 30000u, "P_PopupBasicBottom_02");
                        }
                        break;

                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;

                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }

        /// <summary>
        /// Handler for the change-provider question. Yes resets the current setting view info, then
        /// records "first_yes" and sends PageCancelFocus. No opens the skip-change-provider popup,
        /// so the two popups can alternate until Yes or a Back or hide reply ends the chain.
        /// </summary>
        private void ChgProviderPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {
                Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");
                commonPopup?.Hide();
                commonPopup = null;
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        // The focused button decides the result for both clicks and timeouts. Here
                        // Button1 is Yes.
                        if(popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            // Reset runs before the assignment, so "first_yes" is the value left
                            // on the info object when the page event arrives.
                            CommonData.curSettingViewInfo.Reset();
                            CommonData.curSettingViewInfo.strPopupMethod = "first_yes";
                            PageBackEventCB?.Invoke(null, PageEvent.PageCancelFocus);
                        }
                        else
                        {
                            // show next popup
                            ShowPopup(PopupID.PopupIdSkipChangeProvider, PageBackEventCB, 30000u, "P_PopupSmallBottom_01");
                        }
                        break;

                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;

                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }

        /// <summary>
        /// Handler for the skip-setting popup in the ForProvider flow. With the first button (OK)
        /// focused, it skips to the next page. Otherwise, including Cancel or a timeout on Cancel,
        /// it refreshes the page with focus.
        /// </summary>
        private void SkipProviderSetPopUpCbForProvider(object o, PopupBackData popupBackData)
        {
            try
            {
                Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");

                commonPopup?.Hide();
                commonPopup = null;
                switch (popupBackData.eventType)
                {
                    // Both clicks and a timeout are decided only by the focused button index.
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        if(popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageSkipNextPage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        }
                        break;
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }

        /// <summary>
        /// Handler for the skip-setting popup in the wizard flow. Skip sends a KPI event, marks the
        /// ZIP code to be cleared and moves to the next page. Cancel refreshes with focus.
        /// </summary>
        private void SkipProviderSetPopUpCB(object o, PopupBackData popupBackData)
        {
            try
            {
                Err($"eventType:{popupBackData.eventType},focusedBtnIdx:{popupBackData.nBtnIdx}");

                commonPopup?.Hide();
                commonPopup = null;
                switch (popupBackData.eventType)
                {
                    case PopupBackEventType.Button1Click:
                    case PopupBackEventType.Button2Click:
                    case PopupBackEventType.PopupTimeout:
                        // A timeout with the Skip button focused counts the same as pressing Skip.
                        if(popupBackData.nBtnIdx == FocusedBtnIdx.Button1Focused)
                        {
                            // The KPI event and the bClrZipCode flag are set before the page
                            // event, so the next page already sees the flag.
                            CSSPKPILog.Instance.SendKpiEvent028Log("No service", "skip");
                            CommonData.curSettingViewInfo.bClrZipCode = true;
                            PageBackEventCB?.Invoke(null, PageEvent.PageGoNextPage);
                        }
                        else
                        {
                            PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        }
                        break;
                    // The remaining reply types match the other handlers: hiding by another view
                    // refreshes without focus, and Back refreshes with focus.
                    case PopupBackEventType.HideByOthers:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshNoFocus);
                        break;
                    case PopupBackEventType.XF86BackClick:
                        PageBackEventCB?.Invoke(null, PageEvent.PageRefreshFocus);
                        break;
                }
            }
            catch(Exception e)
            {
                All(e.ToString());
            }
        }
    }
}
