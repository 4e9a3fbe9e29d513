/*
 * Coordinates the app's popups. It tracks in static fields, shared by every call, whether a basic
 * (message-box style) popup and a navigate (routed view) popup are showing, and which type each
 * one is. Init must run first: it registers the event listeners and builds the idle delegate, and
 * ShowPopup rejects every request until it has run. ShowPopup filters requests by view and app
 * state, hides whatever is showing through HideView, remembers the focus to return to, and then
 * hands off to the message-box helpers or to ShowNavigatePopup, which fills a parameter object and
 * navigates the Router. NotifyPopupShow and NotifyPopupHide keep the flags in step, and
 * OnMsgBoxButtonClicked maps each message-box button press to an action such as launching an app,
 * uninstalling, going back or exiting.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using LitJson;
using Tizen.Applications;


namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// PopupController: Manager the interaction of all basic popup
    /// </summary>
    public static class PopupController
    {     

        //Can be reset for Business Popup Finish
        static CommonDefines.PopupType nCurrentBasicType = CommonDefines.PopupType.NONE;
        /// <summary>
        /// Type of the routed popup currently recorded as showing, or NONE. Only NotifyPopupShow
        /// sets it and NotifyPopupHide clears it. ShowNavigatePopup reads it to ignore a repeat of
        /// the same popup, and HideView and HideBasicPopup give PinPopup special handling based on
        /// it.
        /// </summary>
        static CommonDefines.PopupType nCurrentNavigateType = CommonDefines.PopupType.NONE;
        /// <summary>
        /// True while a basic popup is up. ShowPopup sets it before calling the message-box
        /// helpers, NotifyPopupShow sets it for types in the basic range, and NotifyPopupHide or
        /// ShowPinPopup's null-param path clears it.
        /// </summary>
        static bool bIsBasicPopupShow = false;
        /// <summary>
        /// Set by NotifyPopupShow and at the end of every routed ShowNavigatePopup call, and
        /// cleared by NotifyPopupHide. Together with the basic flag it decides IsPopupShow.
        /// </summary>
        static bool bIsNavigatePopupShow = false;

        /// <summary>
        /// Guard set by Init. While it is false, ShowPopup logs an error and returns without
        /// showing anything.
        /// </summary>
        static bool bInit = false;
        /// <summary>
        /// Widget to hand focus back to when a popup closes. ShowPopup overwrites it on each
        /// request that passes its checks. It is then passed to the popups, to the SSO save, and to
        /// the delete popup opened from an insufficient-space box.
        /// </summary>
        static FluxViewEx vLastFocusWgt = null;

        /// <summary>
        /// Holds the "preTouch" value as a string, copied from a confirmed return-button message
        /// box. IdleCallbackFunction only acts on the exact text "true". The initial empty value
        /// never matches, and NotifyPopupHide turns "true" back into "false".
        /// </summary>
        static string preTouchValue = "";

        /// <summary>
        /// Wraps IdleCallbackFunction so it can be queued with AppInstant.AddIdle. Init builds it
        /// once, and the return-button handler reuses the same instance on every click.
        /// </summary>
        static global::System.Delegate idleEventDelegate;
        /// <summary>
        /// Parameterless signature that lets IdleCallbackFunction be stored as a System.Delegate.
        /// </summary>
        private delegate void IdleCallbackFunctionDelegate();
        /// <summary>
        /// Read-only views of the flags; only code in this class writes the backing fields.
        /// </summary>
        public static bool BIsBasicPopupShow { get => bIsBasicPopupShow; }
        public static bool BIsNavigatePopupShow { get => bIsNavigatePopupShow;  }
        /// <summary>
        /// Basic popup type last recorded by NotifyPopupShow. It goes back to NONE when
        /// NotifyPopupHide gets a type in the basic range.
        /// </summary>
        public static CommonDefines.PopupType CurrentBasicType { get => nCurrentBasicType;  }


        /// <summary>
        /// Call once at startup, before any ShowPopup; until it runs, every ShowPopup call is
        /// rejected. The listeners are registered before bInit is set, and the idle delegate is
        /// built last.
        /// </summary>
        public static void Init()
        {

            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            AddListener();
           
            bInit = true;
            idleEventDelegate = new IdleCallbackFunctionDelegate(IdleCallbackFunction);
        }


        /// <summary>
        /// Runs from the idle queue after a return-button message box is confirmed, and fires the
        /// exit event on every path. On models where IsLFDModel is true it may first ask the
        /// platform to launch the menu app. On other models it sets the voice-guide first-entry
        /// flag before exiting.
        /// </summary>
        private static void IdleCallbackFunction(){
            
            AppsLogger.Log("IdleCallbackFunction", AppsLogger.LogLevel.LOG_ERROR);

            if(CommonStatusFunction.IsLFDModel())
            {
                // The menu launch happens only when the device supports touch and the box that
                // queued this callback carried preTouch "true". For example, a touch device with
                // preTouch "false" exits without launching anything.
                if(CommonStatusFunction.IsTouchSupport() && preTouchValue == "true")
                {
                    AppControl appControl = new AppControl();
                                appControl.ApplicationId = "org.tizen.menu";
                                // Extra data is added only when the AppControl exposes an
                                // ExtraData collection; the launch request is sent either way.
                                if(null != appControl.ExtraData)
                                {
                                    appControl.ExtraData.Add("menuitem", "ep-appstore");
                                }
                                AppControl.SendLaunchRequest(appControl);
                }
                AppsLogger.Log("It's LFD model,  exit app directly.", AppsLogger.LogLevel.LOG_ERROR);
                // The exit event fires after the launch request is sent, on both the touch and the
                // non-touch path.
                EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP, null);
            }
            else{
                // The voice-guide flag is set before the exit event, so it is already in place
                // while the exit is handled.
                VoiceGuideMgr.Instance.IsFirstEnterIntoApps = true;
                EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP, null);
            }
        }


        /// <summary>
        /// Calls RemoveListener first, so that running Init again does not register the same three
        /// handlers on top of earlier registrations.
        /// </summary>
        private static void AddListener()    
        {          
            AppsLogger.I();
            RemoveListener();

            // Button presses from message boxes go to OnMsgBoxButtonClicked, deactivation goes to
            // OnDeactive, and the deep link to the smarthub view goes to DetailBoxTypeOfSmarthub.
            EventMediator.On(EventManager.MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);   
            EventMediator.On("EVENT_DEEPLINK_TO_SMARTHUB_VIEW", DetailBoxTypeOfSmarthub);   
                       
        }

        /// <summary>
        /// Mirrors AddListener handler for handler. The same event keys and method groups are used
        /// so that each removal matches the handler that was added.
        /// </summary>
        private static void RemoveListener()
        {
            AppsLogger.I();
            EventMediator.Remove(EventManager.MSG_POPUP_BUTTON_CLICKED, OnMsgBoxButtonClicked);
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);   
            EventMediator.Remove("EVENT_DEEPLINK_TO_SMARTHUB_VIEW", DetailBoxTypeOfSmarthub);    
        }

        //Judge popup prority
        public static void ShowPopup(CommonDefines.PopupType type ,FluxViewEx lastFocusWgt = null, JsonData param = null, object model = null)
        {
            // Single entry point for showing any popup. A request is dropped with a log when the
            // type is outside the range, Init has not run, the current view is SearchAllView, the
            // common-detail flag is on while the current view name is empty, or a MessageBox is
            // requested while the app is terminating or deactivated.
            AppsLogger.Log("type = " + type.ToString() + " ,binit = " + bInit.ToString() , AppsLogger.LogLevel.LOG_ERROR);  
            AppsLogger.Log("AppsVersion: "+ CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);              
            // NONE and MAX are exclusive bounds, so NONE and MAX are themselves rejected along
            // with anything beyond them.
            if (type <= CommonDefines.PopupType.NONE || type >= CommonDefines.PopupType.MAX || !bInit)
            {
                AppsLogger.Log("Error: type not support or PopupController no init! ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            if("SearchAllView" == CommonFunctions.GetCurrentViewName())
            {
                AppsLogger.Log("Current in Searchview not show popup ! ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            // Both conditions must hold. With the common-detail flag on and a non-empty view name,
            // the request goes ahead.
            if(CommonStatusFunction.IsCommonDetail && CommonFunctions.GetCurrentViewName()== "")
            {
                AppsLogger.Log("Return to search all view, don't show popup.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
           
            // Only the MessageBox type checks app state. NetworkErrorPopup and POPUP_INSUFFICIENT
            // are still shown while the app is deactivated.
            if(type == CommonDefines.PopupType.MessageBox)
            {
                if(AppController.IsTerminate || AppController.GetAppState() == AppController.AppState.Stat_Deactive)
                {
                    AppsLogger.Log("It's Terminate or Deactive status, don't show basic popup.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            
            // Every accepted request first hides whatever basic or routed popup is up, and also
            // stops the launch plugin. Focus is captured after this step, so when no widget is
            // passed, GetCurrentFocus is read once the hiding has been requested.
            HideView();  

            AppsLogger.Log("lastFocusWgt = " +lastFocusWgt, AppsLogger.LogLevel.LOG_ERROR); 
            // A widget passed by the caller wins. Otherwise the current focus is stored, and that
            // may be null; later code checks for null before reading names from it.
            if(null != lastFocusWgt)
            {
                vLastFocusWgt = lastFocusWgt;
            }else{
                vLastFocusWgt = StoreFocusController.GetCurrentFocus();
                AppsLogger.Log("FocusWidget: " +vLastFocusWgt?.FocusWidget + ",name:"+vLastFocusWgt?.FocusWidget?.Name, AppsLogger.LogLevel.LOG_ERROR);
            }

            // Three routes: standard message boxes, the custom message box, and the routed popups,
            // which include PinPopup.
            switch (type)
            {
                case CommonDefines.PopupType.MessageBox:
                case CommonDefines.PopupType.NetworkErrorPopup:
                case CommonDefines.PopupType.POPUP_INSUFFICIENT:
                {
                    // The flag is set before the helper runs. The helper then records the exact
                    // basic type through NotifyPopupShow, provided its param check passes.
                    bIsBasicPopupShow = true;
                    ShowMessageBox(param);
                }
                break;
                case CommonDefines.PopupType.CusTMessageBox:
                {
                    // Same pattern as the message-box branch, but drawn by MessageBoxEx instead of
                    // a plugin wrapper.
                    bIsBasicPopupShow = true;
                    ShowCustomerMessageBox(param);
                }
                break;
                case CommonDefines.PopupType.PinPopup:
                case CommonDefines.PopupType.DeletePopup:
                case CommonDefines.PopupType.LockAppsPinPopup:
                case CommonDefines.PopupType.DetailMorePopup:
                case CommonDefines.PopupType.QrCodePopup:
                case CommonDefines.PopupType.AutoUpdatePopup:
                case CommonDefines.PopupType.UsbInstallPopup:
                case CommonDefines.PopupType.DeveloperPopup:
                case CommonDefines.PopupType.DeepLink3rdPartyPopup:
                case CommonDefines.PopupType.SettingCopyRightPopup:
                case CommonDefines.PopupType.SettingUserCountPopup:
                case CommonDefines.PopupType.SettingActivationPopup:
                case CommonDefines.PopupType.SmartHubInfoPopup:
                {
                    AppsLogger.Log("[PopupController] setting mode: " + model, AppsLogger.LogLevel.LOG_ERROR);

                    // The model object is passed through untouched; ShowNavigatePopup casts it per
                    // type.
                    ShowNavigatePopup(type, param, model);
                }
                break;
                // These two types pass every check and still trigger HideView and the focus
                // capture, but nothing is shown here.
                case CommonDefines.PopupType.ContextMenu:
                case CommonDefines.PopupType.RatingPopup:
                break;
            }
        }



        //Notify manager popup show type
        public static void NotifyPopupShow(CommonDefines.PopupType type ,Tizen.NUI.BaseComponents.View lastFocusWgt = null)
        {
            // Marks a popup as visible by range. A type between BasicPopupStart and BasicPopupEnd
            // sets the basic flag and type, and a type between NavigatePopupStart and
            // NavigatePopupEnd sets the navigate pair. Both ranges are inclusive and checked
            // independently: a type in both sets both pairs, and a type in neither changes
            // nothing.
            AppsLogger.Log("type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if(type >= CommonDefines.PopupType.BasicPopupStart 
            && type <= CommonDefines.PopupType.BasicPopupEnd)
            {
                bIsBasicPopupShow = true;
                nCurrentBasicType = type;
            }

            if(type >= CommonDefines.PopupType.NavigatePopupStart
            && type <= CommonDefines.PopupType.NavigatePopupEnd)
            {
                bIsNavigatePopupShow = true;
                nCurrentNavigateType = type;
            }

            AppsLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow.ToString() + " ,nCurrentBasicType:"+nCurrentBasicType.ToString(), AppsLogger.LogLevel.LOG_ERROR); 
            AppsLogger.Log("bIsNavigatePopupShow = " + bIsNavigatePopupShow.ToString() + " ,nCurrentNavigateType" + nCurrentNavigateType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        //Notify manager popup hide type
        public static void NotifyPopupHide(CommonDefines.PopupType type)
        {
            // Clears the same ranges that NotifyPopupShow sets. Any hide, whatever its type, also
            // turns a stored preTouch "true" into "false", so a later idle callback will not
            // launch the menu app because of an older box.
            AppsLogger.Log("type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if(preTouchValue == "true")
            {
                preTouchValue = "false";
            }

            // The range checks mirror NotifyPopupShow, so a hide only clears the pair whose range
            // contains the given type.
            if(type >= CommonDefines.PopupType.BasicPopupStart
            && type <= CommonDefines.PopupType.BasicPopupEnd)
            {
                bIsBasicPopupShow = false;
                nCurrentBasicType = CommonDefines.PopupType.NONE;
            }

            if(type >= CommonDefines.PopupType.NavigatePopupStart
            && type <= CommonDefines.PopupType.NavigatePopupEnd)
            {
                bIsNavigatePopupShow = false;
                nCurrentNavigateType = CommonDefines.PopupType.NONE;
            }

            AppsLogger.I("bIsBasicPopupShow = " + bIsBasicPopupShow.ToString() + " ,nCurrentBasicType:"+nCurrentBasicType.ToString());
            AppsLogger.I("bIsNavigatePopupShow = " + bIsNavigatePopupShow.ToString() + " ,nCurrentNavigateType" + nCurrentNavigateType.ToString());          
        }


        /// <summary>
        /// Shows a standard message box whose kind is read from param's MESSAGE_BOX_TYPE as an
        /// integer and cast to MsgBoxType. The network and server-error-network kinds go to
        /// NetworkUtilPluginWrapper; every other kind goes to MsgBoxPluginWrapper. Both receive the
        /// saved focus widget and the param.
        /// </summary>
        private static void ShowMessageBox(JsonData param)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            // With no param or no type entry it returns before NotifyPopupShow, so the MessageBox
            // type is not recorded as current. The basic flag set by ShowPopup stays as it was.
            if(null == param || null == param[CommonDefines.MESSAGE_BOX_TYPE])
            {
                AppsLogger.Log("Error: msgbox type not support!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            //Popup show confirm
            NotifyPopupShow(CommonDefines.PopupType.MessageBox);

            // For GroupEmpty and AppNotSupport boxes only, the focused widget's name is written
            // into param under "focusWgtName", so the box receives it with the rest of its data.
            // The step is skipped when no focus was captured.
            if(null != vLastFocusWgt && null != vLastFocusWgt.FocusWidget)
            {
                if((int)param[CommonDefines.MESSAGE_BOX_TYPE] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty
                    || (int)param[CommonDefines.MESSAGE_BOX_TYPE] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport)
                {

                    param["focusWgtName"] = vLastFocusWgt.FocusWidget.Name;
                    AppsLogger.Log("focusWgtName :" + param[CommonDefines.FOCUS_WIDGET_NAME]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            AppsLogger.Log("msgBoxType :" + param[CommonDefines.MESSAGE_BOX_TYPE]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            // Choice of plugin: for example, a type value equal to eMsgBoxTypeNetwork takes the
            // first branch, and a GroupEmpty box takes the second.
            if((int)param[CommonDefines.MESSAGE_BOX_TYPE] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeNetwork
            || (int)param[CommonDefines.MESSAGE_BOX_TYPE] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork)
            {
                NetworkUtilPluginWrapper.Instance.ShowNetworkErrorPopup((CommonDefines.MsgBoxType)(int)param[CommonDefines.MESSAGE_BOX_TYPE]
                , vLastFocusWgt, param, "");
            }else{

                MsgBoxPluginWrapper.Instance.ShowMsgBox((CommonDefines.MsgBoxType)(int)param[CommonDefines.MESSAGE_BOX_TYPE]
                , vLastFocusWgt, param, "");
            }
        }


        /// <summary>
        /// Same checks and focus-name step as ShowMessageBox. It records CusTMessageBox as the
        /// current basic type and draws the box with MessageBoxEx.CreateMsgBox.
        /// </summary>
        private static void ShowCustomerMessageBox(JsonData param)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if(null == param || null == param[CommonDefines.MESSAGE_BOX_TYPE])
            {
                AppsLogger.Log("Error: msgbox type not support!", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            //Popup show confirm
            NotifyPopupShow(CommonDefines.PopupType.CusTMessageBox);

            if (vLastFocusWgt != null && vLastFocusWgt.FocusWidget != null)
            {
                if ((int)param[CommonDefines.MESSAGE_BOX_TYPE] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeGroupEmpty
                    || (int)param[CommonDefines.MESSAGE_BOX_TYPE] == (int)CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport)
                {

                    param["focusWgtName"] = vLastFocusWgt.FocusWidget.Name;
                    AppsLogger.Log("focusWgtName :" + param[CommonDefines.FOCUS_WIDGET_NAME]?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
            }

            // The same integer-to-enum cast as the standard path picks the box kind.
            MessageBoxEx.Instance.CreateMsgBox((CommonDefines.MsgBoxType)(int)param[CommonDefines.MESSAGE_BOX_TYPE], vLastFocusWgt, param);
        }





        /// <summary>
        /// A null param clears the basic flag and returns without recording anything. Otherwise it
        /// parses the IS_LOCK entry and records PinPopup as shown through NotifyPopupShow.
        /// </summary>
        private static void ShowPinPopup(JsonData param)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if(null == param)
            {
                AppsLogger.Log("Error: pin popup param error!", AppsLogger.LogLevel.LOG_ERROR);
                bIsBasicPopupShow = false;
                return;
            }

            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace,
            // and throws FormatException for any other text.
            bool bIsLocked = bool.Parse(param[CommonDefines.IS_LOCK].ToString());

            //Popup show confirm
            NotifyPopupShow(CommonDefines.PopupType.PinPopup);

        }

        /// <summary>
        /// Builds a BasePopupPara (size, type, model, focus and param) for the new popup and an
        /// AppsViewInfo holding the focus to restore on the view below, picks the view name, and
        /// navigates the Router. PinPopup is the exception: it is shown through
        /// PinPopupPluginWrapper and the method returns before navigating.
        /// </summary>
        private static void ShowNavigatePopup(CommonDefines.PopupType type, JsonData param, Object modelObj)
        {
            AppsLogger.Log("type = " + type.ToString(), AppsLogger.LogLevel.LOG_ERROR);  

            // A request for the popup type already showing is ignored. A different type goes
            // ahead; ShowPopup has already run HideView by this point.
            if(bIsNavigatePopupShow && type == nCurrentNavigateType)
            {
                AppsLogger.Log("Same navigate popup Show, Return.", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
                                    
            // Stays empty for any type that has no case below.
            string sViewName = "";
            AppsViewInfo navigationBarAppsViewInfo = new AppsViewInfo();
            BasePopupView.BasePopupPara popupParam = new BasePopupView.BasePopupPara();
            ViewInfo viewInfo = new ViewInfo();
            switch(type)
            {
                case CommonDefines.PopupType.DeletePopup:
                {
                    // The "as" cast yields null when modelObj is not a ListItemModel, so the popup
                    // gets a null model instead of an exception. The BaseModel casts in later
                    // cases behave the same way.
                    ListItemModel listItemModel = modelObj as ListItemModel;
                    if(null != vLastFocusWgt)
                    {
                        // FocusWidgetID is filled only when a focus widget exists, while
                        // FocusWidget is assigned either way and may be null. Most cases below
                        // repeat this pattern.
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Width = OSDDefines.DELETE_APP_POPUP_W;
                    popupParam.Height = OSDDefines.DELETE_APP_POPUP_H;
                    popupParam.Type = CommonDefines.PopupType.DeletePopup;
                    popupParam.Model = listItemModel;
                    popupParam.LastFocusV = vLastFocusWgt;
                    // The delete popup also carries the raw param, for example the one passed on
                    // from an insufficient-space box.
                    popupParam.Param = param;
                    sViewName = "DeleteAppPopupView";
                } break;

                
                case CommonDefines.PopupType.DetailMorePopup:
                {
                    // The detail-more popup gets a model but no param.
                    BaseModel baseModel = modelObj as BaseModel;
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Height = OSDDefines.DETAIL_MORE_POPUP_H;
                    popupParam.Width = OSDDefines.DETAIL_MORE_POPUP_W;
                    popupParam.Type = CommonDefines.PopupType.DetailMorePopup;
                    popupParam.Model = baseModel;
                    popupParam.LastFocusV = vLastFocusWgt;
                    sViewName = "DetailMorePopupView";
                    AppsLogger.Log("Height = " + popupParam.Height.ToString() + ",Width=" + popupParam.Width.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                break;
                case CommonDefines.PopupType.QrCodePopup:
                {
                    BaseModel baseModel = modelObj as BaseModel;
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    // The QR code popup reuses the detail-more size and also carries param.
                    popupParam.Height = OSDDefines.DETAIL_MORE_POPUP_H;
                    popupParam.Width = OSDDefines.DETAIL_MORE_POPUP_W;
                    popupParam.Type = CommonDefines.PopupType.QrCodePopup;
                    popupParam.Model = baseModel;
                    popupParam.LastFocusV = vLastFocusWgt;
                    popupParam.Param = param;
                    sViewName = "QrCodePopupView";
                    AppsLogger.Log("Height = " + popupParam.Height.ToString() + ",Width=" + popupParam.Width.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                break;
                case CommonDefines.PopupType.SettingCopyRightPopup:
                {
                    BaseModel baseModel = modelObj as BaseModel;
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Height = OSDDefines.COPYRIGHT_POPUP_H;
                    popupParam.Width = OSDDefines.COPYRIGHT_POPUP_W;
                    popupParam.Type = CommonDefines.PopupType.SettingCopyRightPopup;
                    AppsLogger.Log("[PopupController] model: " + baseModel, AppsLogger.LogLevel.LOG_ERROR);
                    popupParam.Model = baseModel;
                    popupParam.LastFocusV = vLastFocusWgt;
                    sViewName = "SettingCopyRightPopupView";
                }
                break;
                case CommonDefines.PopupType.SettingUserCountPopup:
                {
                    BaseModel baseModel = modelObj as BaseModel;
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    // The user-count popup reuses the detail-more size.
                    popupParam.Height = OSDDefines.DETAIL_MORE_POPUP_H;
                    popupParam.Width = OSDDefines.DETAIL_MORE_POPUP_W;
                    popupParam.Type = CommonDefines.PopupType.SettingUserCountPopup;
                    AppsLogger.Log("[PopupController] model: " + baseModel, AppsLogger.LogLevel.LOG_ERROR);
                    popupParam.Model = baseModel;
                    popupParam.LastFocusV = vLastFocusWgt;
                    sViewName = "SettingUserCountPopupView";
                }
                break;
                case CommonDefines.PopupType.AutoUpdatePopup:
                {
                    // The only case that sets no FocusWidgetID, just FocusWidget, and it uses
                    // neither model nor param.
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Width = OSDDefines.AUTO_UPDATE_POPUP_W;
                    popupParam.Height = OSDDefines.AUTO_UPDATE_POPUP_H;
                    popupParam.Type = CommonDefines.PopupType.AutoUpdatePopup;
                    popupParam.Model = null;
                    popupParam.LastFocusV = vLastFocusWgt;
                    sViewName = "AutoUpdatePopupView";
                } break;
                case CommonDefines.PopupType.UsbInstallPopup:
                {
                    // The USB install popup gets the cast model and no param.
                    BaseModel baseModel = modelObj as BaseModel;
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Width = OSDDefines.USB_INSTALL_POPUP_W;
                    popupParam.Height = OSDDefines.USB_INSTALL_POPUP_H;
                    popupParam.Type = CommonDefines.PopupType.UsbInstallPopup;
                    popupParam.Model = baseModel;
                    popupParam.LastFocusV = vLastFocusWgt;
                    sViewName = "UsbInstallPopupView";
                }
                break;
                case CommonDefines.PopupType.DeveloperPopup:
                {
                    // The developer popup opens the view named "DevModeSettingPopupView" with the
                    // cast model.
                    BaseModel baseModel = modelObj as BaseModel;
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Width = OSDDefines.DEVELOPER_POPUP_W;
                    popupParam.Height = OSDDefines.DEVELOPER_POPUP_H;
                    popupParam.Type = CommonDefines.PopupType.DeveloperPopup;
                    popupParam.Model = baseModel;
                    popupParam.LastFocusV = vLastFocusWgt;
                    sViewName = "DevModeSettingPopupView";
                    
                }
                break;
                case CommonDefines.PopupType.DeepLink3rdPartyPopup :
                {
                    // The deep-link popup has no model and passes param through.
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Width = OSDDefines.DEEPLINK_3RD_POPUP_W;
                    popupParam.Height = OSDDefines.DEEPLINK_3RD_POPUP_H;
                    popupParam.Type = CommonDefines.PopupType.DeepLink3rdPartyPopup;
                    popupParam.Model = null;
                    popupParam.LastFocusV = vLastFocusWgt;
                    popupParam.Param = param;
                    sViewName = "DeepLink3rdPartyPopupView";
                } break;
                case CommonDefines.PopupType.PinPopup:
                {
                    // PinPopup fills popupParam and sViewName like the other cases, but it returns
                    // below before the Router step, so the PIN view is opened by
                    // PinPopupPluginWrapper with SetPinParam instead.
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Width = OSDDefines.PIN_POPUP_W;
                    popupParam.Height = OSDDefines.PIN_POPUP_H;
                    popupParam.Type = CommonDefines.PopupType.PinPopup;
                    popupParam.Model = null;
                    popupParam.LastFocusV = vLastFocusWgt;
                    popupParam.Param = param;
                    sViewName = "PinPopupView";
                    // param must not be null in this case, because ContainsKey is called on it
                    // directly. Missing keys leave limitAge, appTitle and appId null.
                    string limitAge = param.ContainsKey("limitAge") ? param["limitAge"]?.ToString() : null;
                    JsonData SetPinParam = new JsonData();
                    
                    string appTitle = param.ContainsKey("title") ? param["title"]?.ToString() : null;

                    SetPinParam["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup);

                    // The title is chosen in order. If BrazilLockController says a lock image is
                    // needed for this limitAge, the unlock title is used and the message text and
                    // limit age are added. Otherwise a true "isLocked" entry also gives the unlock
                    // title, and anything else gives the lock title.
                    if (BrazilLockController.Instance.IsNeedShowLockImage(limitAge))
                    {
                        SetPinParam["title"] = StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                        // When there is no title, Replace receives null, and .NET then removes
                        // "{0}" instead of filling it.
                        SetPinParam[CommonDefines.MESSAGE_TEXT] = StoreResources.GetText("TV_SID_APPS_MIX_CDMAY_OPEN_APP_ENTER_PIN_CODE").Replace("{0}", appTitle);
                        SetPinParam["message"] = StoreResources.GetText("COM_ENTER_YOUR_PIN");
                        SetPinParam[CommonDefines.LIMIT_AGE] = limitAge;                             
                    }
                    else if (param.ContainsKey("isLocked") && param["isLocked"]!=null && (bool)param["isLocked"])
                    {
                        SetPinParam["title"] = StoreResources.GetText("COM_SID_UNLOCK_M_UNLOCK");
                    }
                    else
                    {
                        SetPinParam["title"] = StoreResources.GetText("SID_LOCK_KR_HOTEL");
                    }
                    // This message and the close-button text are the same whichever title branch
                    // was taken.
                    SetPinParam["message"] = StoreResources.GetText("COM_ENTER_YOUR_PIN_KR_PIN");
                    SetPinParam["buttonText"] = StoreResources.GetText("COM_SID_CLOSE");
                    // The PIN is read from the vconf key each time the popup opens, not cached
                    // here.
                    SetPinParam["pinCode"] = VconfWrapper.GetString("db/menu/system/change_pin");
                    // The raw JsonData entry is copied, or null when param has no "appId".
                    SetPinParam["appId"]  = param.ContainsKey("appId") ? param["appId"] : null;
                    SetPinParam["preset"] = "P_PopupBasicBottom_01";
                    SetPinParam["ThemeCustomAreaColorChip"] = "CC_BG200";
                    SetPinParam["timer"] = 60000;

                    // The plugin's focus widget and params are assigned before ShowPinPopup is
                    // called.
                    PinPopupPluginWrapper.Instance.lastFocusWgt = vLastFocusWgt;
                    PinPopupPluginWrapper.Instance.param = SetPinParam;
                    PinPopupPluginWrapper.Instance.ShowPinPopup(SetPinParam);

                    // Returning here skips the Router step, so bIsNavigatePopupShow is not set by
                    // this path. HideView therefore avoids Router.Back when the current navigate
                    // type is PinPopup and relies on the hide event fired from HideBasicPopup.
                    return;
                }
                case CommonDefines.PopupType.LockAppsPinPopup:
                {
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    // popupParam is filled only when param's "appId" is the text
                    // "ShowBrazilLockView"; it then opens the same PinPopupView through the Router
                    // with LockAppsPinPopup as its type.
                    if(null != param && null != param["appId"] && param["appId"].ToString() == "ShowBrazilLockView")
                    {
                        popupParam.Width = OSDDefines.PIN_POPUP_W;
                        popupParam.Height = OSDDefines.PIN_POPUP_H;
                        popupParam.Type = CommonDefines.PopupType.LockAppsPinPopup;
                        popupParam.Model = null;
                        popupParam.LastFocusV = vLastFocusWgt;
                        popupParam.Param = param;
                        sViewName = "PinPopupView";
                    }
                }
                break;

                case CommonDefines.PopupType.SmartHubInfoPopup :
                {
                    // The smarthub info popup uses the detail-more size and sets no model or
                    // param.
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Height = OSDDefines.DETAIL_MORE_POPUP_H;
                    popupParam.Width = OSDDefines.DETAIL_MORE_POPUP_W;
                    popupParam.Type = CommonDefines.PopupType.SmartHubInfoPopup;
                    popupParam.LastFocusV = vLastFocusWgt;
                    sViewName = "SmartHubInfoPopup";
                }
                break;
                case CommonDefines.PopupType.SettingActivationPopup :
                {
                    // The activation popup passes param and has no model.
                    if(null != vLastFocusWgt)
                    {
                        navigationBarAppsViewInfo.FocusWidgetID = vLastFocusWgt.Name;
                    }
                    navigationBarAppsViewInfo.FocusWidget = vLastFocusWgt;
                    popupParam.Width = OSDDefines.ACTIVATION_POPUP_W;
                    popupParam.Height = OSDDefines.ACTIVATION_POPUP_H;
                    popupParam.Type = CommonDefines.PopupType.SettingActivationPopup;
                    popupParam.Model = null;
                    popupParam.LastFocusV = vLastFocusWgt;
                    popupParam.Param = param;
                    sViewName = "ActivationPopupView";
                } break;
            }

            // Shared by every routed case. The popup is parented to the root, typed POPUP and
            // created with the destroy flag set. navigateViewInfo carries the popup's
            // BasePopupPara to the new view, and currentViewInfo carries the focus details to the
            // view beneath it.
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewType = ViewType.POPUP;
            viewInfo.navigateViewInfo.IsDestroyView = true;
            if(bIsNavigatePopupShow)
            {
                viewInfo.navigateViewInfo.IsDestroyView = true;
            }
            viewInfo.navigateViewInfo.Parameter = popupParam;
            viewInfo.currentViewInfo.Parameter = navigationBarAppsViewInfo;

            // The navigate flag is set right after navigation, but the navigate type is recorded
            // only when NotifyPopupShow is called for it, so the same-type check above depends on
            // that call.
            Router.GetInstance().Navigate(sViewName, viewInfo);
            bIsNavigatePopupShow = true;

        }

        /// <summary>
        /// True when either a basic or a routed popup is flagged as showing.
        /// </summary>
        public static bool IsPopupShow()    
        {
            if(bIsNavigatePopupShow || bIsBasicPopupShow)
            {
                return true;
            }
            return false;
        }
       
        /// <summary>
        /// Hides everything before a new popup or on deactivation. HideBasicPopup handles toasts,
        /// basic popups and the PIN popup, Router.Back pops a routed popup, and the launch plugin
        /// is stopped. The flags themselves are not cleared here; they change through
        /// NotifyPopupHide.
        /// </summary>
        public static void HideView()
        {
            AppsLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow.ToString()+ " ,nCurrentBasicType:"+nCurrentBasicType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("bIsNavigatePopupShow = " + bIsNavigatePopupShow.ToString()+" ,nCurrentNavigateType" + nCurrentNavigateType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                      
            HideBasicPopup();

            // Router.Back is skipped for PinPopup because that popup was not pushed through the
            // Router by ShowNavigatePopup. Backing out would instead pop the view under it.
            if(bIsNavigatePopupShow && nCurrentNavigateType != CommonDefines.PopupType.PinPopup)
            {
                Router.GetInstance().Back();
            }

            AppsLogger.Log("Hide rating before show popup", AppsLogger.LogLevel.LOG_ERROR);
            // This runs on every call, whether or not any popup was showing.
            AppLaunchPluginWrapper.Instance.Stop();

        }

        /// <summary>
        /// The toast view is hidden unconditionally. The hide event fires when a basic popup is up,
        /// or when the recorded navigate type is PinPopup, which is the path HideView uses for that
        /// type.
        /// </summary>
        public static void HideBasicPopup()
        {
            AppsLogger.Log("bIsBasicPopupShow = " + bIsBasicPopupShow.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            ToastPopupView.Instance.HideView();
            if(bIsBasicPopupShow || nCurrentNavigateType == CommonDefines.PopupType.PinPopup)
            {
                EventMediator.Trigger("EVENT_DEACTIVE_HIDE_POPUP");
            }
        }
        
        //Message event
        private static void SendLaunchRequst(string applicationId)
        {
            // Launches an app by id. Any exception from the launch request is logged and
            // swallowed, so callers such as the network handlers still go on to their exit checks.
            AppsLogger.Log("SendLaunchRequst : " +applicationId, AppsLogger.LogLevel.LOG_ERROR);
            AppControl appControl = new AppControl();
            appControl.ApplicationId = applicationId;
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch(global::System.Exception e)
            {
                AppsLogger.Log("SendLaunchRequest exception e: " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);   
            }
        }

        /// <summary>
        /// Handles message-box button presses. The payload is cast straight to MsgBoxEvent, so any
        /// other object type throws InvalidCastException. buttonIndex 0 is the confirm button, 1 is
        /// cancel and -1 is the standby button; any other index, or a box type without a case, does
        /// nothing.
        /// </summary>
        private static void OnMsgBoxButtonClicked(object obj)
        {
            MsgBoxInfoProvider.MsgBoxEvent msgBoxEvent = (MsgBoxInfoProvider.MsgBoxEvent)obj;
            AppsLogger.Log("msgBoxType = " + msgBoxEvent.msgBoxType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                        
            if(msgBoxEvent.buttonIndex == 0)
            {
                //Yes event opt
                switch(msgBoxEvent.msgBoxType)
                {
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork:
                    {
                        // The "wifi_connect_error" user param takes the Wi-Fi path. A null result
                        // from ConnectWifi launches the connection test and may exit, while a
                        // non-null result does nothing more.
                        if(null != msgBoxEvent.param && null != msgBoxEvent.param[CommonDefines.USER_PARAM] && string.Equals(msgBoxEvent.param[CommonDefines.USER_PARAM].ToString(), "wifi_connect_error")) 
                        {
                            AppsLogger.Log("Select Wifi Connect button", AppsLogger.LogLevel.LOG_ERROR);                            

                            if (NetworkUtilPluginWrapper.Instance.ConnectWifi() == null)
                            {
                                SendLaunchRequst(CommonDefines.NETWORK_CONNECTION_TEST);
                                // The empty block means the exit event fires only when neither the
                                // main view's temporary-content flag nor the common-detail flag is
                                // true. For example, with both false the app exits after the
                                // launch; with either true it stays open.
                                if (MainView.BContentExistTempory == true || CommonStatusFunction.IsCommonDetail == true) {}
                                else
                                {
                                    EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP);
                                }
                            }
                        }
                        else
                        {
                            AppsLogger.Log("Launch smarthub-connection-test", AppsLogger.LogLevel.LOG_ERROR);
                            SendLaunchRequst(CommonDefines.NETWORK_CONNECTION_TEST);
                            if (MainView.BContentExistTempory == true || CommonStatusFunction.IsCommonDetail == true) {}
                            else
                            {
                                EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP);
                            }
                        }
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport:
                        // Server-error-guide and app-not-support boxes both resolve by going back
                        // or exiting through DetailBoxTypeOfServerError.
                        DetailBoxTypeOfServerError();
                        break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    {                        
                        JsonData param = msgBoxEvent.param;

                        // With exactly one entry, its "app_id" is uninstalled alone; any other
                        // count, including zero, goes to MultiUninstallApps with the whole list.
                        // Nothing happens when param or "app_list" is null.
                        if(null != param && null != param["app_list"])
                        {
                            int count = param["app_list"].Count;
                            AppsLogger.Log("count = " + count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            if (count == 1)
                            {
                                UninstallMgr.UninstallApp(param["app_list"][0]["app_id"].ToString());
                            }
                            else
                            {
                                UninstallMgr.MultiUninstallApps(param["app_list"]);
                            }
                            //Delay uninstall app, and hide popup ui firstly
                            if(bIsNavigatePopupShow)
                            {
                                Router.GetInstance().Back();
                            }
                        }
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    {
                        JsonData param = msgBoxEvent.param;
                        if(null != param)
                        {
                            // All five keys must be present. Only the exact text "True", which is
                            // how a .NET bool prints, counts as a USB install. The saved focus
                            // widget is stored along with the app info before the SSO popup opens.
                            SSOWrapper.SaveAppInfo(param["appID"].ToString(), param["icon"].ToString(), param["appTitle"].ToString(), param["size"].ToString(), param["bUsbInstall"].ToString() == "True", vLastFocusWgt);
                            SSOWrapper.ShowSSOPopup();
                            AppsKPILogger.AddEventLog("SSOSIGNIN", null);
                        }
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownload:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeInsufficientToDownloadInternal:
                    {
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        // Confirming an insufficient-space box opens the delete popup with the
                        // same param and the saved focus. It goes through the full ShowPopup
                        // checks, which also run HideView first.
                        ShowPopup(CommonDefines.PopupType.DeletePopup, vLastFocusWgt, msgBoxEvent.param);
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypePressReturnButton:
                    {                        
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        // The preTouch value is stored for IdleCallbackFunction, and the exit is
                        // deferred to the idle queue. If AppInstant is null, the "?." yields null,
                        // which is not false, so no error is logged and nothing is queued.
                        preTouchValue = msgBoxEvent.param["preTouch"]?.ToString();
                        AppsLogger.Log("preTouchValue " + preTouchValue, AppsLogger.LogLevel.LOG_ERROR);
                        if(AppController.AppInstant?.AddIdle(idleEventDelegate) == false)
                        {
                            AppsLogger.Log("Error Add Idle function.", AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    {
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        // The connection-test app is launched first, then the server-error
                        // handling goes back or exits.
                        SendLaunchRequst(CommonDefines.NETWORK_CONNECTION_TEST);
                        DetailBoxTypeOfServerError();
                    }
                    break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                    {
                        // Called with null because DetailBoxTypeOfSmarthub ignores its argument
                        // and only checks the current view.
                        DetailBoxTypeOfSmarthub(null);
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount:
                    {
                        // The EU user-count box only signals its hide event; the same happens for
                        // the standby button below.
                        EventMediator.Trigger("EVENT_EU_USER_COUNT_POPUP_HIDE");
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeExpiredApp:
                    {
                        JsonData param = msgBoxEvent.param;
                        if(param != null && param["app_id"] != null)
                        {
                            // The expired app is uninstalled only when the param names an
                            // "app_id".
                            UninstallMgr.UninstallApp(param["app_id"].ToString());
                        }
                    }
                    break;              
                }
            }else if(msgBoxEvent.buttonIndex == 1){
                //Cancel event opt
                
                AppsLogger.I("msgBoxEvent.buttonIndex = 1");
                // Cancel actions: the delete box signals its hide with true, the network box may
                // exit, the SSO box logs a cancel event, and the server-error-network box goes
                // back or exits.
                switch(msgBoxEvent.msgBoxType)
                {
                    case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    {
                        AppsLogger.I("cancel delete");
                        EventMediator.Trigger("EVENT_DELETE_APP_POPUP_HIDE", true);

                    }
                    break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork:
                    {
                        // The same exit rule as the confirm branch: the app exits unless the
                        // temporary-content flag or the common-detail flag is true.
                        if(MainView.BContentExistTempory == true || CommonStatusFunction.IsCommonDetail == true){}
                        else
                        {
                            EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP);
                        }
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeNeedSignInSso:
                    {
                        AppsKPILogger.AddEventLog("SSOCANCEL", null);
                    }
                    break;

                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    {
                        AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
                        DetailBoxTypeOfServerError();
                    }
                    break;
                }
            }else if(msgBoxEvent.buttonIndex == -1){//Standby button event
                // The standby button mostly repeats the cancel handling. It also covers the
                // server-error-guide, app-not-support, smarthub-info and EU user-count boxes, but
                // not the SSO box.
                switch(msgBoxEvent.msgBoxType)
                {
                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorGuide:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeServerErrorNetwork:
                    case CommonDefines.MsgBoxType.eMsgBoxTypeAppNotSupport:
                        {
                            DetailBoxTypeOfServerError();
                        }
                        break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeDeleteMyApps:
                    {
                        AppsLogger.I(" ");
                        EventMediator.Trigger("EVENT_DELETE_APP_POPUP_HIDE", true);
                    }break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeNetwork:
                    {
                        if(MainView.BContentExistTempory == true || CommonStatusFunction.IsCommonDetail == true){}
                        else
                        {
                            EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP);
                        }
                    }
                    break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeSmarthubInfoView:
                    {
                        DetailBoxTypeOfSmarthub(null);
                    }break;
                    case CommonDefines.MsgBoxType.eMsgBoxTypeEUUserCount:
                    {
                        EventMediator.Trigger("EVENT_EU_USER_COUNT_POPUP_HIDE");
                    }
                    break;
                }
            }
            
        }

        /// <summary>
        /// On MainGroupView the error is handed to that view through an event. Elsewhere, with more
        /// than one view in the Router's list, it goes back through RouterController using the
        /// Router's ID; with one view or none, the app exits. For example, a list count of 1 exits
        /// and a count of 3 goes back.
        /// </summary>
        private static void DetailBoxTypeOfServerError()
        {
            if(CommonFunctions.GetCurrentViewName() == "MainGroupView")
            {
                EventMediator.Trigger("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW");
                return;
            }
            AppsLogger.Log("ViewList Count = " + Router.GetInstance().GetListCount().ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (Router.GetInstance().GetListCount() > 1) {
                RouterController.GetInstance().Back(Router.GetInstance().ID);
            }
            else {
                EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP);
            }
        }

        /// <summary>
        /// Exits only when the current view is SmartHubView; otherwise it does nothing. It serves
        /// as both the deep-link event handler and a direct call with null from the button handler.
        /// </summary>
        private static void DetailBoxTypeOfSmarthub(object obj)
        {
            AppsLogger.I();
            BaseView currentView = RouterController.GetInstance().GetCurrentView() as BaseView;
            if(currentView != null && currentView.ViewName == "SmartHubView")
            {
                EventMediator.Trigger(AppStoreEvents.EVENT_EXIT_APP);  
            }
        }

        /// <summary>
        /// Popups are hidden on deactivation only when IsBelongViewContentExist returns true.
        /// </summary>
        private static void OnDeactive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);    
            if(IsBelongViewContentExist() == true)
            {
                AppsLogger.Log("Need hide ", AppsLogger.LogLevel.LOG_ERROR);
                HideView();
            }
        }

        /// <summary>
        /// Returns true by default, so a null current view or any unlisted view name leads to
        /// hiding. MainView, DetailView, SettingView and SearchAllView return false when their
        /// BContentExist is false, and SmartHubView returns false in every case.
        /// </summary>
        private static bool IsBelongViewContentExist()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool bRet = true;

            BaseView baseView = Router.GetInstance().GetCurrentView() as BaseView;
            if(baseView != null)
            {
               AppsLogger.Log("ViewName：" + baseView.ViewName, AppsLogger.LogLevel.LOG_ERROR);
               switch(baseView.ViewName)
               {
                   case "MainView":
                   {
                       // Set whenever the current view is MainView, whether or not it has content.
                       VoiceGuideMgr.Instance.IsBackIntoApps = true;

                       if(baseView.BContentExist == false)
                       {
                         bRet = false;
                       } 
                   }
                   break;
                   case "DetailView":
                   {
                        if(baseView.BContentExist == false)
                        {
                            bRet = false;
                        }
                   }break;
                   case "SettingView":
                   {
                        if(baseView.BContentExist == false)
                        {
                            bRet = false;
                        }
                   }break;
                   case "SearchAllView":
                   {
                        if(baseView.BContentExist == false)
                        {
                            bRet = false;
                        }
                   }break;
                    case "SmartHubView":
                    {
                        // SmartHubView returns false without checking content, so deactivation
                        // never hides popups over it.
                        bRet = false;
                    }break;
                   default:break;
               }
            }

            return bRet;
        }
    }
}
