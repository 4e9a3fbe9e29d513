using System;
using System.Text.Json.Nodes;
using LitJson;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Names of the events the popup plug-ins' answers are sent as.
    /// </summary>
    public static class EventManager
    {
        public const string MSG_POPUP_BUTTON_CLICKED = "MSG_POPUP_BUTTON_CLICKED";
    }

    /// <summary>
    /// Styles of the message box plug-in's buttons (which one has focus, and what Back does).
    /// </summary>
    public static class PopupMessageBox
    {
        public enum MsgBoxStyle
        {
            DEFAULT_FOCUS_OK_GONE_CANCEL = 0,
            DEFAULT_FOCUS_OK_GONE_CLOSE = 1,
            NO_FOCUS_OK_GONE_CANCEL_FULL_HORIZONTAL = 3,
        }
    }

    /// <summary>
    /// Shows a message box through the message box plug-in: its texts and buttons come from
    /// MsgBoxInfoProvider; a pressed button comes back as EventManager.MSG_POPUP_BUTTON_CLICKED
    /// with the box type, the button index and the box's parameters. A box closed (a button or
    /// Back) is reported hidden; closed with no button pressed, it comes back as index -1.
    /// </summary>
    public class MsgBoxPluginWrapper
    {
        public static MsgBoxPluginWrapper Instance { get; } = new MsgBoxPluginWrapper();

        /// <summary>Name of the widget focused before the box, focused again when it closes.</summary>
        public string lastFocusWgtName = "";

        private UIPlugIn plugIn = null;
        private FluxViewEx lastFocusWgt = null;
        private CommonDefines.MsgBoxType shownType;
        private JsonData shownParam;
        private bool answered;

        public void ShowMsgBox(CommonDefines.MsgBoxType type, FluxViewEx lastFocus, JsonData param, string caller)
        {
            if (plugIn == null)
            {
                plugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin");
                if (plugIn == null)
                {
                    AppsLogger.Log("SAFMessageBoxPlugin is not ready", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            // The plug-in's Hide drops its parent and callback: each box is given them again.
            plugIn.Init(CommonFunctions.GetPopupParent(), "com.quavilor.tv.store", OnPlugInEvent);
            shownType = type;
            shownParam = param;
            answered = false;
            lastFocusWgt = lastFocus;
            lastFocusWgtName = lastFocus?.FocusWidget?.Name ?? lastFocusWgtName;
            JsonData info = MsgBoxInfoProvider.Instance.GetMsgBoxInfo(type, param);
            plugIn.Show(info?.ToJson());
        }

        public void Hide()
        {
            plugIn?.Hide();
        }

        private void OnPlugInEvent(object sender, object data)
        {
            JsonObject result = data as JsonObject;
            bool hidden = result?["eventType"]?.ToString() == "event_msgbox_hidden";
            if (hidden)
            {
                PopupController.NotifyPopupHide(CommonDefines.PopupType.MessageBox);
            }
            if (result == null || answered || !hidden && (result["eventType"]?.ToString() != "event_msgbox_button_clicked" || result["FocusButtonIndex"] == null))
            {
                return;
            }
            answered = true;
            var msgBoxEvent = new MsgBoxInfoProvider.MsgBoxEvent
            {
                msgBoxType = shownType,
                buttonIndex = hidden ? -1 : (int)result["FocusButtonIndex"],
                param = shownParam,
            };
            plugIn?.Hide();
            EventMediator.Trigger(EventManager.MSG_POPUP_BUTTON_CLICKED, msgBoxEvent);
            GiveFocusBack(lastFocusWgt?.FocusWidget, lastFocusWgtName);
        }

        /// <summary>
        /// A closed box leaves no widget focused. Unless the button's handler has moved the focus (a new
        /// page or popup) or ended the store, it goes back to the widget focused before the box, or to
        /// the one of the name the box's texts set.
        /// </summary>
        internal static void GiveFocusBack(FluxView widget, string name)
        {
            if (StoreFocusController.GetFocus() != null || AppController.IsTerminate)
            {
                return;
            }
            if (name != "" && widget?.Name != name)
            {
                widget = CommonFunctions.GetRootParent()?.FindChildByName(name) as FluxView;
            }
            StoreFocusController.SetFocus(widget);
        }
    }

    /// <summary>
    /// The store's own message boxes (those the plug-in cannot show), built from the same
    /// MsgBoxInfoProvider texts.
    /// </summary>
    public class MessageBoxEx
    {
        public static MessageBoxEx Instance { get; } = new MessageBoxEx();

        public void CreateMsgBox(CommonDefines.MsgBoxType type, FluxViewEx lastFocus, JsonData param)
        {
            MsgBoxPluginWrapper.Instance.ShowMsgBox(type, lastFocus, param, "");
        }
    }

    /// <summary>
    /// The PIN popup plug-in: asks for the TV's PIN; an accepted PIN comes back as EVENT_PIN_ACCEPTED
    /// with the popup's parameters.
    /// </summary>
    public class PinPopupPluginWrapper
    {
        public static PinPopupPluginWrapper Instance { get; } = new PinPopupPluginWrapper();

        public FluxViewEx lastFocusWgt = null;
        public JsonData param = null;

        private UIPlugIn plugIn = null;

        public void ShowPinPopup(JsonData pinParam)
        {
            if (plugIn == null)
            {
                plugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFPinPopupPlugin");
                if (plugIn == null)
                {
                    AppsLogger.Log("SAFPinPopupPlugin is not ready", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
            }
            plugIn.Init(CommonFunctions.GetPopupParent(), "com.quavilor.tv.store", OnPlugInEvent);
            plugIn.Show(pinParam?.ToJson());
        }

        public void Hide()
        {
            plugIn?.Hide();
        }

        /// <summary>
        /// A correct PIN accepts; a hidden popup gives focus back to the widget focused before it.
        /// </summary>
        private void OnPlugInEvent(object sender, object data)
        {
            string eventType = (data as JsonObject)?["eventType"]?.ToString() ?? "";
            AppsLogger.Log("pin popup: " + eventType);
            if (eventType == "event_pin_popup_pins_correct")
            {
                plugIn?.Hide();
                EventMediator.Trigger(EventDefines.EVENT_PIN_ACCEPTED, param);
            }
            else if (eventType == "event_pin_popup_hidden")
            {
                StoreFocusController.SetFocus(lastFocusWgt);
            }
        }
    }

    /// <summary>
    /// The network plug-ins: the network check and the network error popup.
    /// </summary>
    public class NetworkUtilPluginWrapper
    {
        public static NetworkUtilPluginWrapper Instance { get; } = new NetworkUtilPluginWrapper();

        private IUtilityPlugInBase networkUtilPlugin = null;
        private UIPlugIn netErrorPopupPlugIn = null;

        private void Init()
        {
            if (networkUtilPlugin == null)
            {
                networkUtilPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
            }
            if (netErrorPopupPlugIn == null)
            {
                netErrorPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFNetErrorPopupPlugIn");
            }
        }

        public void CheckNetworkAsync(string functionName, object[] param)
        {
            Init();
            networkUtilPlugin?.CallAPI(functionName, param);
        }

        /// <summary>Null when the Wi-Fi settings could be opened, else why not.</summary>
        public object ConnectWifi()
        {
            Init();
            return networkUtilPlugin == null ? "SAFNetworkUtilPlugin is not ready" : networkUtilPlugin.CallAPI("ConnectWifi");
        }

        public void ShowNetworkErrorPopup(CommonDefines.MsgBoxType type, FluxViewEx lastFocus, JsonData param, string caller)
        {
            Init();
            if (netErrorPopupPlugIn == null)
            {
                MsgBoxPluginWrapper.Instance.ShowMsgBox(type, lastFocus, param, caller);
                return;
            }
            lastFocusWgt = lastFocus;
            shownType = type;
            shownParam = param;
            answered = false;
            netErrorPopupPlugIn.Init(CommonFunctions.GetPopupParent(), "com.quavilor.tv.store", OnPlugInEvent);
            // Shown without data, the plug-in picks its popup from the TV's network settings: Wi-Fi
            // connect (userParam "wifi_connect_error", which the popup controller asks for) or troubleshoot.
            netErrorPopupPlugIn.Show();
        }

        private FluxViewEx lastFocusWgt = null;
        private CommonDefines.MsgBoxType shownType;
        private JsonData shownParam;
        private bool answered;

        /// <summary>
        /// A pressed button of the network error popup comes back as MSG_POPUP_BUTTON_CLICKED with
        /// the popup's type, the button index and its parameters, as the message box's do; its
        /// hiding is reported as the box's, and closed with no button pressed it comes back as index -1;
        /// then the focus goes back as after the box's.
        /// </summary>
        private void OnPlugInEvent(object sender, object data)
        {
            JsonObject result = data as JsonObject;
            bool hidden = result?["eventType"]?.ToString() == "event_net_error_popup_hidden";
            if (hidden)
            {
                PopupController.NotifyPopupHide(CommonDefines.PopupType.MessageBox);
            }
            if (result == null || answered || !hidden && (result["eventType"]?.ToString() != "event_net_error_popup_button_clicked" || result["FocusButtonIndex"] == null))
            {
                return;
            }
            answered = true;
            var msgBoxEvent = new MsgBoxInfoProvider.MsgBoxEvent
            {
                msgBoxType = shownType,
                buttonIndex = hidden ? -1 : (int)result["FocusButtonIndex"],
                param = shownParam ?? new JsonData(),
            };
            // Which popup the plug-in showed (the Wi-Fi connect one or the troubleshoot one) is its userParam.
            msgBoxEvent.param[CommonDefines.USER_PARAM] = result["userParam"]?.ToString() ?? "";
            netErrorPopupPlugIn?.Hide();
            EventMediator.Trigger(EventManager.MSG_POPUP_BUTTON_CLICKED, msgBoxEvent);
            MsgBoxPluginWrapper.GiveFocusBack(lastFocusWgt?.FocusWidget, "");
        }
    }

    /// <summary>
    /// The app launch plug-in: launches an app with its checks (PIN of a locked app, sign-in, update)
    /// and their popups shown over the store.
    /// </summary>
    public class AppLaunchPluginWrapper
    {
        public static AppLaunchPluginWrapper Instance { get; } = new AppLaunchPluginWrapper();

        private const string DLL_NAME = "Tizen.TV.Service.AppLaunchPlugin.dll";
        private IUtilityPlugInBase plugIn = null;

        private void Init()
        {
            if (plugIn == null)
            {
                plugIn = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("AppLaunchPlugin", "com.quavilor.tv.SAFCommonPlugin",
                    "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/" + DLL_NAME, DLL_NAME, "Tizen.TV.Service.AppLaunchPlugin.AppLaunchPlugin");
                plugIn?.CallAPI("Init");
            }
        }

        public void LaunchApp(string appId, global::System.Collections.Generic.Dictionary<string, string> extraData)
        {
            Init();
            if (plugIn == null)
            {
                AppsLogger.Log("AppLaunchPlugin is not ready", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            plugIn.CallAPI("LaunchApp", appId, extraData);
        }

        public void Stop()
        {
            plugIn?.CallAPI("Stop");
        }
    }
}
