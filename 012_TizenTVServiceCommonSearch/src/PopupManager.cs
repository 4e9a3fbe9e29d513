/*
 * Shows one modal popup at a time over a dimmed full-screen background layer, and acts on
 * message-box button clicks that arrive through an event subscription. CreatePopup records the
 * requested type and the focused view, builds the shared background and gesture detectors, then
 * hands the popup either to a plugin wrapper (network error, message box, PIN, game PIN) or to a
 * local PopupBaseView subclass, always passing PopupHideCallback. When a popup hides,
 * PopupHideCallback removes the background through RemoveBg, requests focus restoration and clears
 * currentPopupType. State is shared through the singleton Instance: isPopupCreated,
 * currentPopupType, currentPopup and popupBgLayout. OnMsgBoxButtonClicked picks its action from
 * the popup type string and the button index (0, 1 or -1).
 */
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonSearch.StateMachine;
using System.Diagnostics;
using LitJson;
using Resources = SearchTextResources.TextResources.Resources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Singleton coordinator; callers are expected to go through Instance so that popup state and
    /// the event subscription exist once.
    /// </summary>
    internal class PopupManager
    {
        /// <summary>
        /// The instance of the PopupManager
        /// </summary>
        public static readonly PopupManager Instance = new PopupManager();

        /// <summary>
        /// Set to true after a popup is shown and cleared by RemoveBg; CreatePopup checks it to
        /// hide an existing popup before showing another.
        /// </summary>
        public bool isPopupCreated = false;

        /// <summary>
        /// Holds a popup only for the types shown through local view classes (clear, settings,
        /// Bixby debug); plugin-backed types do not assign it, and RemoveBg nulls it.
        /// </summary>
        private PopupBaseView currentPopup = null;
        /// <summary>
        /// Shared dim background, created lazily by CreateBg and disposed by RemoveBg; every popup
        /// is given it as its parent layout.
        /// </summary>
        private RootLayout popupBgLayout = null;

        /// <summary>
        /// Captured before a popup takes focus; on hide it is only tested for null and then
        /// cleared.
        /// </summary>
        private FluxView lastFocusedView = null;
        /// <summary>
        /// Pan, tap and long-press detectors are attached to the background while a popup is up;
        /// this class connects no handlers to their detected events.
        /// </summary>
        private PanGestureDetector panGestureDetector = null;
        private TapGestureDetector tapGestureDetector = null;
        private LongPressGestureDetector longPressGestureDetector = null;

        /// <summary>
        /// Type of the popup now shown, or empty when none; used for the duplicate check in
        /// CreatePopup and to choose the hide path in HideCurrentPopup.
        /// </summary>
        public string currentPopupType = "";


        /// <summary>
        /// Type passed to the latest CreatePopup call, stored before the duplicate check, so it is
        /// updated even when the call returns early.
        /// </summary>
        private string popupType = "";

        /// <summary>
        /// Removing the handler before adding it keeps the static handler registered once, even if
        /// the constructor runs more than once.
        /// </summary>
        public PopupManager()
        {
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
        }

        /// <summary>
        /// Receives the click payload from a shown message box and acts by popup type: index 0 is
        /// the first button, 1 the second, and -1 is the case handled as the network popup being
        /// hidden.
        /// </summary>
        private static void OnMsgBoxButtonClicked(object obj)
        {
            SearchLogger.Log(" ");
            // The payload must be a MsgBoxEvent; any other object makes this cast throw
            // InvalidCastException.
            PopupBaseView.MsgBoxEvent msgBoxEvent = (PopupBaseView.MsgBoxEvent)obj;
            SearchLogger.Log("type = " + msgBoxEvent.msgBoxType + ", FocusButtonIndex = " + msgBoxEvent.buttonIndex);

            if (msgBoxEvent.buttonIndex == 0)
            {
                switch (msgBoxEvent.msgBoxType)
                {
                    case "ask_check_network":
                        {
                            // The param string is parsed as JSON, and its userParam value
                            // separates a Wi-Fi connect error from other network errors.
                            JsonData jd = SafeJson.Parse(msgBoxEvent.param);
                            if (String.Equals(jd["userParam"].ToString(), "wifi_connect_error"))
                            {
                                SearchLogger.Log("Select Wifi Connect button");
                                // When ConnectWifi returns false, the connection test app is
                                // launched as the fallback.
                                bool ret = NetworkUtilPluginWrapper.Instance.ConnectWifi();
                                if (!ret)
                                {
                                    FunctionProvider.Instance.LaunchAppWithAul("org.tizen.smarthub-connection-test", null);
                                }
                            }
                            else
                            {
                                SearchLogger.Log("-----launch smarthub-connection-test");
                                // With entry point "ug", search exits before the connection test
                                // app is launched, instead of remaining open behind it.
                                if (EnterPointState.enterPoint == "ug")
                                {
                                    SearchLogger.Log("launch from explore more(CB), but network error, exit searchall!!!");
                                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                                }
                                FunctionProvider.Instance.LaunchAppWithAul("org.tizen.smarthub-connection-test", null);
                            }
                        }
                        break;
                    case "ask_check_terms_condition":
                        SearchLogger.Log("-----launch wizard");
                        // Launch arguments for the wizard: a setup type plus the name of this app
                        // as launcher.
                        Dictionary<string, string> bundle = new Dictionary<string, string>();
                        bundle.Add("type", "SMARTHUB_SETUP");
                        bundle.Add("launcher", CommonFunction.GetSearchAllAppName());
                        FunctionProvider.Instance.LaunchAppWithAul("org.tizen.wizard", bundle);
                        break;
                    case "ask_clear_all_recent_searches_popup":
                        // Keywords are cleared first, then the view is told with change type
                        // Delete so that it redraws from the emptied collection.
                        RecentKeywordCollection.Instance.ClearAllKeyword();
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_KEYWORD_VIEW, CommonDefine.HistoryChangeType.Delete);
                        break;
                    // Both server error popups have only an OK button, and pressing it exits
                    // search.
                    case "server_return_error":
                    case "recoverable_server_error Popup":
                        {
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                        }
                        break;
                    default:
                        break;
                }
            }
            else if (msgBoxEvent.buttonIndex == 1)
            {
                // On the two-button network and terms popups the second button is Cancel, and it
                // exits search; for the clear-recent popup a second-button press does nothing
                // here.
                if (msgBoxEvent.msgBoxType == "ask_check_network" || msgBoxEvent.msgBoxType == "ask_check_terms_condition")
                {
                    EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                }
            }
            else if (msgBoxEvent.buttonIndex == -1)
            {
                // Only the network popup reacts to index -1, and it exits only when the entry
                // point is "ug".
                if (msgBoxEvent.msgBoxType == "ask_check_network")
                {
                    SearchLogger.Log("network popup hiden!");
                    if (EnterPointState.enterPoint == "ug")
                    {
                        SearchLogger.Log("launch from explore more(CB), but network error, exit searchall!!!");
                        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                    }
                }
            }
        }


        /// <summary>
        /// Shows the popup for popupType; arg is used only by the server maintenance message. The
        /// order of steps matters: checks, hiding any old popup, recording state, then building the
        /// background before the popup is shown on it.
        /// </summary>
        public void CreatePopup(string popupType, string arg = "")
        {
            // No popup is created while the detail view is shown, and no state is changed in that
            // case.
            if (DetailViewState.isShown)
            {
                SearchLogger.Log("detail dll is shown, no create popup, return");
                return;
            }

            SearchLogger.Log("popup Type = " + popupType);
            SearchLogger.Log("commonsearch version :" + FunctionProvider.Instance.GetCommonSearchVer());

            this.popupType = popupType;

            // Example: a second CreatePopup("server_return_error") while that popup is still up
            // returns here; currentPopupType is only reset by PopupHideCallback, so the type can
            // be shown again after it hides.
            if (popupType == currentPopupType)
            {
                SearchLogger.Log("no need create same popup, return");
                return;
            }

            // HideCurrentPopup switches on currentPopupType, which still holds the old type at
            // this point because it is reassigned only afterwards.
            if (isPopupCreated)
            {
                SearchLogger.Log("hide current popup first, then create new");
                HideCurrentPopup();
            }

            //ime panel opened, then close
            if (EntryViewState.isIMEShown)
            {
                // The IME panel is closed so that it does not stay over the popup.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, null);
            }

            // When launched from voice input while an utterance plays, the parent view is shown
            // and the window is activated so that the popup can be seen.
            if (StateMachine.EnterPointState.launchFromVIF && VIFState.isPlayUtterance)
            {
                SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, show popup");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_SHOW_PARENT_VIEW, null);
                Window.Instance.Activate();
            }

            // Type and focus are recorded before the popup is shown, because the popup takes focus
            // once it appears.
            currentPopupType = popupType;
            lastFocusedView = SAFFocusMgr.GetInstance().GetFocus();
            if (lastFocusedView != null)
            {
                SearchLogger.Log("lastFocusedView = " + lastFocusedView + " lastFocusedView.Name = " + lastFocusedView.Name);
            }

            // The background must exist first: Create_GestureDetector attaches only to a non-null
            // background, and every popup receives it as its parent.
            CreateBg();

            JsonData msgBoxData = new JsonData();

            Create_GestureDetector();

            switch (popupType)
            {
                // The network popup does not use msgBoxData; the wrapper receives only the type,
                // the background and the hide callback.
                case "ask_check_network":
                    NetErrorPopupPluginWrapper.Instance.ShowNetworkErrorPopup(popupType, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                case "ask_check_terms_condition":
                    //P_PopupSmallBottom_01
                    msgBoxData["popupType"] = "ask_check_terms_condition";
                    // Button 0 (Setup) leads to the wizard launch in OnMsgBoxButtonClicked, and
                    // button 1 (Cancel) exits search.
                    msgBoxData["title"] = Resources.COM_TV_TERMS_AND_CONDITIONS;
                    msgBoxData["preset"] = "P_PopupSmallBottom_01";
                    msgBoxData["message"] = Resources.TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW;
                    msgBoxData["buttonNum"] = 2;
                    msgBoxData["defaultFocus"] = 0;
                    msgBoxData["button0Text"] = Resources.COM_STR_SETUP;
                    msgBoxData["button1Text"] = Resources.COM_TV_SID_CANCEL;

                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));

                    isPopupCreated = true;
                    return;
                case "app_sync_not_completed":
                    msgBoxData["popupType"] = "app_sync_not_completed";
                    msgBoxData["title"] = Resources.COM_SID_INFORMATION_M_INFO;
                    msgBoxData["preset"] = "P_PopupSmallBottom_01";
                    msgBoxData["message"] = Resources.COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB;
                    msgBoxData["buttonNum"] = 1;
                    msgBoxData["defaultFocus"] = 0;
                    msgBoxData["button0Text"] = Resources.COM_SID_OK;

                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                case "server_return_error":
                    msgBoxData["popupType"] = "server_return_error";
                    msgBoxData["title"] = Resources.COM_SID_ERROR_KR_ERROR;
                    // The caller's arg is merged into the maintenance message through
                    // TransferMultiLanguage.
                    msgBoxData["message"] = CommonFunction.TransferMultiLanguage(Resources.TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE, arg);
                    msgBoxData["buttonNum"] = 1;
                    msgBoxData["defaultFocus"] = 0;
                    msgBoxData["button0Text"] = Resources.COM_SID_OK;

                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                case "recoverable_server_error Popup":
                    msgBoxData["popupType"] = "recoverable_server_error Popup";
                    msgBoxData["title"] = Resources.COM_SID_ERROR_KR_ERROR;
                    msgBoxData["message"] = Resources.COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH;
                    msgBoxData["buttonNum"] = 1;
                    msgBoxData["defaultFocus"] = 0;
                    msgBoxData["button0Text"] = Resources.COM_SID_OK;

                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                // Shows the version string returned by GetCommonSearchVer; OnMsgBoxButtonClicked
                // has no case for this type, so OK only closes it.
                case "search_version_popup":
                    msgBoxData["popupType"] = "search_version_popup";
                    msgBoxData["title"] = "Search Version";
                    msgBoxData["message"] = FunctionProvider.Instance.GetCommonSearchVer();
                    msgBoxData["buttonNum"] = 1;
                    msgBoxData["defaultFocus"] = 0;
                    msgBoxData["button0Text"] = Resources.COM_SID_OK;
                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                case "ask_clear_all_recent_searches_popup":
                    msgBoxData["popupType"] = "ask_clear_all_recent_searches_popup";
                    msgBoxData["title"] = Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
                    msgBoxData["preset"] = "P_PopupSmallBottom_01";
                    msgBoxData["message"] = Resources.TV_SID_NO_GT_ABBR_CDSEP_CLEAR_YOUR_RECENT_SEARCHES_FROM_YOUR_SCREEN;
                    msgBoxData["buttonNum"] = 2;
                    msgBoxData["defaultFocus"] = 0;
                    // Button 0 maps to ClearAllKeyword in OnMsgBoxButtonClicked.
                    msgBoxData["button0Text"] = Resources.TV_SID_CLEAR_KR_DELETE;
                    msgBoxData["button1Text"] = Resources.COM_TV_SID_CANCEL;
                    MsgBoxPluginWrapper.Instance.ShowMsgBox(popupType, msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                case "ask_clear_all_recent_selections_popup":
                    // Local view types break out of the switch instead of returning, and are shown
                    // by the common ShowPopup call after it.
                    currentPopup = new ClearPopup();
                    break;
                case "setting_popup":
                    currentPopup = new SettingsPopup();
                    break;
                case "pippopup":
                    string messageStr = Resources.COM_ENTER_YOUR_PIN_KR_PIN;
                    msgBoxData["popupType"] = "pippopup";
                    msgBoxData["title"] = Resources.COM_SID_PIN;
                    msgBoxData["ThemeCustomAreaColorChip"] = "CC_BG200";
                    msgBoxData["message"] = messageStr;
                    msgBoxData["buttonText"] = Resources.COM_TV_SID_CANCEL;
                    // The PIN popup receives the stored PIN code in its data, and the same data is
                    // also kept on the wrapper's param before it is shown.
                    msgBoxData["pinCode"] = FunctionProvider.Instance.GetPinCode();
                    PinPopupPluginWrapper.Instance.param = msgBoxData;
                    PinPopupPluginWrapper.Instance.ShowPinPopup(msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                case "game_pinpopup":
                    msgBoxData["popupType"] = "game_pinpopup";
                    GHPinpopupPluginWrapper.Instance.param = msgBoxData;
                    GHPinpopupPluginWrapper.Instance.ShowPinPopup(msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
                    isPopupCreated = true;
                    return;
                case "bix_debug_popup":
                    // This type uses the key "type" instead of "popupType" and sets only
                    // button1Text.
                    msgBoxData["type"] = "bix_debug_popup";
                    msgBoxData["title"] = "Bixby Debug";
                    msgBoxData["message"] = "";
                    msgBoxData["button1Text"] = Resources.COM_SID_OK;
                    currentPopup = new BixbyDebugPopup();
                    break;
                default:
                    break;
            }
            //if popup is not MSGBOX
            currentPopup.ShowPopup(msgBoxData, popupBgLayout, new PopupBaseView.HidePopupcallback(PopupHideCallback));
            // Reached only by the types that break out of the switch and are shown through
            // currentPopup.
            isPopupCreated = true;
        }

        /// <summary>
        /// popup disappear callback
        /// </summary>
        private void PopupHideCallback()
        {
            // Passed to every popup as its hide callback; it undoes what CreatePopup set up.
            SearchLogger.Log("");

            // RemoveBg also clears isPopupCreated and currentPopup.
            RemoveBg();

            // Both branches raise the same focus event; the only difference is that a recorded
            // view is also cleared.
            if (lastFocusedView != null)
            {
                SearchLogger.Log("lastFocusedView = " + lastFocusedView + " lastFocusedView.Name = " + lastFocusedView.Name);
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, null);
                lastFocusedView = null;
            }
            else
            {
                SearchLogger.Log("trigger COMMONSEARCH_SET_FOUCS_TO_ENTRY");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, null);
            }

            // Clearing the type allows the next CreatePopup call with the same type to pass the
            // duplicate check.
            currentPopupType = "";
        }

        /// <summary>
        /// Lazily builds the shared background and returns the existing one on later calls, so
        /// repeated popups reuse one layout until RemoveBg disposes it.
        /// </summary>
        public RootLayout CreateBg()
        {
            SearchLogger.Log("begin");
            if (popupBgLayout == null)
            {
                SearchLogger.Log("create popup bg view");
                // Dim layer on the default window layer, centred, and raised to the top so that it
                // covers the search views.
                popupBgLayout = new RootLayout(Window.Instance.GetDefaultLayer())
                {
                    Name = "popupBgLayout",
                    ThemeBackgroundColorChip = "CC_Dim50",
                };
                ((FluxLayoutParam)popupBgLayout.LayoutParam).Align = Aligns.Center;
                // The key handler catches the Back key while a popup is over the background.
                popupBgLayout.KeyEvent += BgViewKeyEventHandler;
                popupBgLayout.RaiseToTop();
                // The touch and hover handlers return true, which consumes the events so that
                // views beneath the dim layer do not receive them.
                popupBgLayout.TouchEvent += PopupBgLayout_TouchEvent;
                popupBgLayout.HoverEvent += PopupBgLayout_HoverEvent;
            }

            return popupBgLayout;
        }

        /// <summary>
        /// Consumes every hover event that reaches the background.
        /// </summary>
        private bool PopupBgLayout_HoverEvent(object source, View.HoverEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// Consumes every touch event that reaches the background.
        /// </summary>
        private bool PopupBgLayout_TouchEvent(object source, View.TouchEventArgs e)
        {
            return true;
        }

        /// <summary>
        /// A method to remove the popup background layout from the default layer.
        /// </summary>
        public void RemoveBg()
        {
            // Safe to call when no background exists; the flag and currentPopup are still reset.
            SearchLogger.Log("begin");
            if (popupBgLayout != null)
            {
                // Detectors are detached before the layout they are attached to is disposed.
                Destroy_GestureDetector();
                popupBgLayout.TouchEvent -= PopupBgLayout_TouchEvent;
                popupBgLayout.HoverEvent -= PopupBgLayout_HoverEvent;
                popupBgLayout.KeyEvent -= BgViewKeyEventHandler;
                // The layout is removed from the layer before it is disposed, and the field is
                // nulled so that CreateBg builds a new one next time.
                Window.Instance.GetDefaultLayer().Remove(popupBgLayout);
                popupBgLayout.Dispose();
                popupBgLayout = null;
            }

            isPopupCreated = false;

            // The reference is dropped without calling HidePopup on it.
            if (currentPopup != null)
            {
                currentPopup = null;
            }
        }

        /// <summary>
        /// Only a Down press of XF86Back is handled and consumed; other keys and states return
        /// false and pass on.
        /// </summary>
        private bool BgViewKeyEventHandler(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State = " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        SearchLogger.Log("Return press");
                        if (currentPopup != null)
                        {
                            // Only a local-view popup is hidden here; plugin-backed popups are not
                            // hidden by this handler.
                            currentPopup.HidePopup();
                            currentPopup = null;
                        }
                        // As in the network popup handling, entry point "ug" makes Back also exit
                        // search.
                        if (EnterPointState.enterPoint == "ug")
                        {
                            SearchLogger.Log("launch from explore more(CB), but network error, exit searchall!!!");
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT, null);
                        }
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Chooses the hide path from currentPopupType: plugin types call HideView on their
        /// wrapper, and the six message-box types share MsgBoxPluginWrapper.
        /// </summary>
        public void HideCurrentPopup()
        {
            SearchLogger.Log("currentPopupType = " + currentPopupType);
            switch (currentPopupType)
            {
                case "ask_check_network":
                    NetErrorPopupPluginWrapper.Instance.HideView();
                    break;
                case "ask_check_terms_condition":
                case "app_sync_not_completed":
                case "server_return_error":
                case "recoverable_server_error Popup":
                case "search_version_popup":
                case "ask_clear_all_recent_searches_popup":
                    MsgBoxPluginWrapper.Instance.HideView();
                    break;
                case "game_pinpopup":
                    GHPinpopupPluginWrapper.Instance.HideView();
                    break;
                case "pippopup":
                    PinPopupPluginWrapper.Instance.HideView();
                    break;
                default:
                    // Local-view popups, and any unknown type, fall through to currentPopup when
                    // it is set.
                    if (currentPopup != null)
                    {
                        currentPopup.HidePopup();
                        currentPopup = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each detector is created only when it is null and the background exists, so repeated
        /// calls do not attach duplicates.
        /// </summary>
        private void Create_GestureDetector()
        {
            SearchLogger.Log("");
            if (panGestureDetector == null && popupBgLayout != null)
            {
                panGestureDetector = new PanGestureDetector();
                panGestureDetector.Attach(popupBgLayout);
            }
            if (tapGestureDetector == null && popupBgLayout != null)
            {
                tapGestureDetector = new TapGestureDetector();
                tapGestureDetector.Attach(popupBgLayout);
            }

            if (longPressGestureDetector == null && popupBgLayout != null)
            {
                longPressGestureDetector = new LongPressGestureDetector();
                longPressGestureDetector.Attach(popupBgLayout);
            }
        }

        /// <summary>
        /// Each detector is detached, disposed and nulled so that the next Create_GestureDetector
        /// builds fresh ones.
        /// </summary>
        private void Destroy_GestureDetector()
        {
            SearchLogger.Log("");
            if (panGestureDetector != null)
            {
                panGestureDetector.DetachAll();
                panGestureDetector.Dispose();
                panGestureDetector = null;
            }
            if (tapGestureDetector != null)
            {
                tapGestureDetector.DetachAll();
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
            }

            if (longPressGestureDetector != null)
            {
                longPressGestureDetector.DetachAll();
                longPressGestureDetector.Dispose();
                longPressGestureDetector = null;
            }

        }
    }
}
