/*
 * Connects the voice assistant to the store's deep-link handling: Initialize registers one handler
 * for the "DeepLink" action and one for app-state queries on the shared Bixby instance, and Close
 * removes both. When the action arrives, its parameter bundle is copied into a
 * Program.AulEventArgs. The assistant is then answered with success or fail, and on success the
 * request is passed on through EventMediator.
 */
using System;
using Tizen.Applications;
using Tizen.Bixby;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Voice deep links: the voice assistant's "DeepLink" action becomes the same deep-link request a
    /// launch carries (Sub_Menu, widget_id, category_id, category_Type, and keyword for a search),
    /// sent as EVENT_BIXBY_ACTION_DEEPLINK. The app reports "foreground" as its state.
    /// </summary>
    static class BixbyMgr
    {
        public const string ACTION_DEEPLINK = "DeepLink";

        public static void Initialize()
        {
            Tizen.Bixby.Bixby.Instance.ActionExecutionRequestedEventHandler[ACTION_DEEPLINK] = OnDeepLinkAction;
            Tizen.Bixby.Bixby.Instance.ApplicationStateRequestedEventHandler = OnStateRequested;
        }

        public static void Close()
        {
            Tizen.Bixby.Bixby.Instance.ActionExecutionRequestedEventHandler.Remove(ACTION_DEEPLINK);
            Tizen.Bixby.Bixby.Instance.ApplicationStateRequestedEventHandler = null;
        }

        private static void OnStateRequested(object sender, StateRequestEventArgs e)
        {
            e.ApplicationState = "foreground";
        }

        private static void OnDeepLinkAction(object sender, ActionRequestEventArgs e)
        {
            Bundle parameters = e.Parameters;
            var args = new Program.AulEventArgs
            {
                SubMenu = Read(parameters, "Sub_Menu"),
                AppId = Read(parameters, "widget_id"),
                CategoryId = Read(parameters, "category_id"),
                CategoryType = Read(parameters, "category_Type"),
                Keyword = Read(parameters, "keyword"),
                CallId = "org.tizen.voice-client",
            };
            AppsLogger.Log("voice deep link: " + args.SubMenu + " " + args.AppId + " " + args.Keyword);
            // Success depends only on Sub_Menu being present. widget_id and the other keys may be
            // null, and a null SubMenu both reports fail and stops the event from being triggered.
            Tizen.Bixby.Bixby.Instance.CompleteExecutionRequestHandler(e.ActionHandlerKey, args.SubMenu == null ? "fail" : "success");
            if (args.SubMenu != null)
            {
                EventMediator.Trigger("EVENT_BIXBY_ACTION_DEEPLINK", args);
            }
        }

        private static string Read(Bundle parameters, string key)
        {
            // A missing bundle or a missing key gives null rather than an exception, which is what
            // lets the SubMenu null check decide the outcome.
            return parameters?.GetItem(key)?.ToString();
        }
    }
}
