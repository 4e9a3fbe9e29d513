/*
 * Puts each SAF common plug-in behind its own singleton wrapper. The popup wrappers share
 * PopupPluginWrapper: a show call records the popup type and hide callback, creates the plug-in on
 * first use, then initializes and shows it. The plug-in's events come back through OnPluginEvent,
 * which turns them into mediator events or runs the hide callback once. The utility wrappers
 * create their plug-in in the constructor, call its APIs by name and fall back to a fixed answer
 * when it is missing or fails.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The base of the wrappers around the SAF popup plug-ins: the plug-in is created once by the
    /// SAF factory, shown on the popup background with its JSON data, and its callback events
    /// (button clicked, PIN correct, hidden) are turned into the search's popup events.
    /// </summary>
    internal abstract class PopupPluginWrapper
    {
        private readonly string pluginName;
        private readonly string dllName;
        private readonly string typeName;
        /// <summary>
        /// Stays null when creation failed; the created flag keeps that failure from being retried.
        /// </summary>
        private UIPlugIn plugin;
        private bool created;
        /// <summary>
        /// popupType and hideCallback belong to the popup shown last, so a second show before the
        /// first popup hides replaces both.
        /// </summary>
        protected string popupType = "";
        protected PopupBaseView.HidePopupcallback hideCallback;

        /// <summary>
        /// ShowMsgBox is the only method here that sets param; the PIN-correct event passes it on
        /// as it is.
        /// </summary>
        public JsonData param;

        protected PopupPluginWrapper(string pluginName, string dllName, string typeName)
        {
            this.pluginName = pluginName;
            this.dllName = dllName;
            this.typeName = typeName;
        }

        protected UIPlugIn Plugin
        {
            get
            {
                if (!created)
                {
                    // The flag is set before the attempt, so one failed creation is final for this
                    // wrapper and every later read returns null without trying again.
                    created = true;
                    try
                    {
                        plugin = UIPlugInFactory.Instance.CreateUIPlugIn(pluginName, "com.quavilor.tv.SAFCommonPlugin",
                            "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/" + dllName, dllName, typeName);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.E("create " + pluginName + " failed: " + e.Message);
                    }
                    SearchLogger.Log(pluginName + (plugin == null ? " is null" : " created"));
                }
                return plugin;
            }
        }

        protected void ShowPlugin(string type, string json, RootLayout parent, PopupBaseView.HidePopupcallback callback)
        {
            popupType = type;
            hideCallback = callback;
            // Without a plug-in nothing is shown and the hide callback runs at once, so callers
            // waiting for the popup to close still move on.
            if (Plugin == null)
            {
                callback?.Invoke();
                return;
            }
            // Init runs on every show, binding the plug-in again to the current parent and to
            // OnPluginEvent.
            Plugin.Init(parent, CommonFunction.GetCallerID(), OnPluginEvent);
            if (json != null)
            {
                Plugin.SetData(json);
            }
            // Show gets the JSON even when it is null, as for the network error popup, which
            // passes no data.
            Plugin.Show(json);
        }

        public void HideView()
        {
            Plugin?.Hide();
        }

        private void OnPluginEvent(object sender, object data)
        {
            // JsonData is serialized back to text so every event is parsed the same way; a null
            // event gives null text.
            string text = data is JsonData jd ? jd.ToJson() : data?.ToString();
            SafeJsonElement json = SafeJsonElement.Parse(text);
            string eventType = (string)json?["eventType"] ?? "";
            SearchLogger.Log(pluginName + " event: " + text);
            // Event names are matched by suffix, so any prefix works, e.g. "msgbox_button_clicked"
            // and "pinpopup_button_clicked" both land here.
            if (eventType.EndsWith("_button_clicked", StringComparison.Ordinal))
            {
                // The event carries the popup type recorded at show time, the focused button index
                // taken from FocusButtonIndex, and the full event as JsonData.
                var msgBoxEvent = new PopupBaseView.MsgBoxEvent
                {
                    msgBoxType = popupType,
                    buttonIndex = (int)json["FocusButtonIndex"],
                    param = text == null ? null : JsonMapper.ToObject(text),
                };
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_MSG_POPUP_BUTTON_CLICKED, msgBoxEvent);
            }
            else if (eventType.EndsWith("_pins_correct", StringComparison.Ordinal))
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PINS_CORRECT, param);
            }
            else if (eventType.EndsWith("_hidden", StringComparison.Ordinal))
            {
                // The callback is cleared before it runs, so a repeated hidden event does not run
                // it twice, and a callback that opens another popup keeps the new callback it
                // sets.
                var callback = hideCallback;
                hideCallback = null;
                callback?.Invoke();
            }
        }
    }

    /// <summary>The message box plug-in (SAFMessageBoxPlugin).</summary>
    internal class MsgBoxPluginWrapper : PopupPluginWrapper
    {
        public static MsgBoxPluginWrapper Instance { get; } = new MsgBoxPluginWrapper();

        private MsgBoxPluginWrapper() : base("SAFMessageBoxPlugin", "SAFMessageBoxPlugin.dll", "Tizen.TV.Service.MessageBox.MessageBoxPlugin")
        {
        }

        public void ShowMsgBox(string type, JsonData data, RootLayout parent, PopupBaseView.HidePopupcallback callback)
        {
            param = data;
            ShowPlugin(type, data?.ToJson(), parent, callback);
        }
    }

    /// <summary>The PIN popup plug-in (SAFPinPopupPlugin): the entered PIN is checked against the data's pinCode.</summary>
    internal class PinPopupPluginWrapper : PopupPluginWrapper
    {
        public static PinPopupPluginWrapper Instance { get; } = new PinPopupPluginWrapper();

        private PinPopupPluginWrapper() : base("SAFPinPopupPlugin", "SAFPinPopupPlugin.dll", "Tizen.TV.Service.PinPopup.PinPopupPlugin")
        {
        }

        public void ShowPinPopup(JsonData data, RootLayout parent, PopupBaseView.HidePopupcallback callback)
        {
            // When the data has no popupType the type is "pippopup"; null data gives that type and
            // null JSON.
            ShowPlugin((string)data?["popupType"] ?? "pippopup", data?.ToJson(), parent, callback);
        }
    }

    /// <summary>The game hub's PIN popup plug-in, where the game hub provides one.</summary>
    internal class GHPinpopupPluginWrapper : PopupPluginWrapper
    {
        public static GHPinpopupPluginWrapper Instance { get; } = new GHPinpopupPluginWrapper();

        private GHPinpopupPluginWrapper() : base("GHPinPopupPlugin", "GHPinPopupPlugin.dll", "Tizen.TV.Service.GHPinPopup.GHPinPopupPlugin")
        {
        }

        public void ShowPinPopup(JsonData data, RootLayout parent, PopupBaseView.HidePopupcallback callback)
        {
            ShowPlugin("game_pinpopup", data?.ToJson(), parent, callback);
        }
    }

    /// <summary>The network error popup plug-in (SAFNetErrorPopupPlugIn): Wi-Fi or troubleshoot, from the network settings.</summary>
    internal class NetErrorPopupPluginWrapper : PopupPluginWrapper
    {
        public static NetErrorPopupPluginWrapper Instance { get; } = new NetErrorPopupPluginWrapper();

        private NetErrorPopupPluginWrapper() : base("SAFNetErrorPopupPlugIn", "SAFNetErrorPopupPlugIn.dll", "Tizen.TV.Service.NetErrorPopup.NetErrorPopupPlugIn")
        {
        }

        public void ShowNetworkErrorPopup(string type, RootLayout parent, PopupBaseView.HidePopupcallback callback)
        {
            // No JSON is passed, so on the search side only the type tells these popups apart.
            ShowPlugin(type, null, parent, callback);
        }
    }

    /// <summary>
    /// The parental rating lock plug-in (ParentLockPlugin): whether a rating is locked for the
    /// TV's country rules, as the plug-in answers (an empty rating too). Without the plug-in, or
    /// when it fails, the item counts as locked.
    /// </summary>
    internal class ParentLockPluginWrapper
    {
        public static ParentLockPluginWrapper Instance { get; } = new ParentLockPluginWrapper();

        private readonly IUtilityPlugInBase plugin;

        private ParentLockPluginWrapper()
        {
            try
            {
                plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("ParentLockPlugin", "com.quavilor.tv.SAFCommonPlugin",
                    "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFParentLockPlugin.dll",
                    "SAFParentLockPlugin.dll", "Tizen.TV.Service.ParentLockPlugin.ParentLockPlugin");
            }
            catch (Exception e)
            {
                SearchLogger.E("create ParentLockPlugin failed: " + e.Message);
            }
        }

        private bool Call(string api, string arg)
        {
            if (plugin == null)
            {
                return true;
            }
            try
            {
                // Only a bool answer is taken at face value: true or false passes through, and any
                // other result, null included, counts as locked.
                return !(plugin.CallAPI(api, new object[] { arg }) is bool locked) || locked;
            }
            catch (Exception e)
            {
                SearchLogger.E(api + " failed: " + e.Message);
                return true;
            }
        }

        public bool CheckAdultLock(string rating) => Call("CheckAdultLock", rating);

        public bool CheckAdultLockUsingMultiJsonString(string multiRatingJson) => Call("CheckAdultLockUsingMultiJsonString", multiRatingJson);
    }

    /// <summary>
    /// The game hub's rating lock: a game is locked when its age rating is at or over the rating
    /// lock value that the game hub keeps (0 means no lock).
    /// </summary>
    internal class GHRatingLockPluginWrapper
    {
        public static GHRatingLockPluginWrapper Instance { get; } = new GHRatingLockPluginWrapper();

        private int lockAge;

        private GHRatingLockPluginWrapper()
        {
            // The lock value is read only here and in UpdateRatingList, so UpdateRatingList must
            // be called again for a changed setting to take effect.
            UpdateRatingList();
        }

        public void UpdateRatingList()
        {
            // An empty or non-numeric setting fails to parse and leaves lockAge at 0, which means
            // no lock.
            int.TryParse(VconfWrapper.Instance.GetStringVconf(VconfWrapper.StringKeys.GAME_RATING_LOCK), out lockAge);
        }

        public bool CheckAdultLock(string rating)
        {
            if (lockAge <= 0 || string.IsNullOrEmpty(rating))
            {
                return false;
            }
            // Every digit in the rating is joined into one number, e.g. "PEGI 16" gives 16, which
            // is locked when lockAge is 12; a rating with no digits fails to parse and is never
            // locked.
            string digits = "";
            foreach (char c in rating)
            {
                if (char.IsDigit(c)) digits += c;
            }
            return int.TryParse(digits, out int age) && age >= lockAge;
        }
    }

    /// <summary>The image cache plug-in (ImageCachePlugin): recommendation images kept in the search's cache folder.</summary>
    internal class ImageCachePluginWrapper
    {
        public static ImageCachePluginWrapper Instance { get; } = new ImageCachePluginWrapper();

        private readonly IUtilityPlugInBase plugin;
        private readonly List<string> pending = new List<string>();

        private ImageCachePluginWrapper()
        {
            try
            {
                plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("ImageCachePlugin", "com.quavilor.tv.SAFCommonPlugin",
                    "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFImageCachePlugin.dll",
                    "SAFImageCachePlugin.dll", "Tizen.TV.Service.ImageCachePlugin.ImageCachePlugin");
                // If Application.Current is null the folder is just "search_image_cache/", a
                // relative path.
                plugin?.CallAPI("InitEnv", new object[] { Tizen.Applications.Application.Current?.DirectoryInfo.Cache + "search_image_cache/" });
            }
            catch (Exception e)
            {
                SearchLogger.E("create ImageCachePlugin failed: " + e.Message);
            }
        }

        /// <summary>Queues an image; AddImageList downloads the queued ones into the cache.</summary>
        public void AddImage(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                // Null or empty URLs are dropped; duplicates are kept.
                pending.Add(url);
            }
        }

        public void AddImageList()
        {
            // When there is no plug-in or nothing is queued, the queue is left as it is.
            if (plugin == null || pending.Count == 0)
            {
                return;
            }
            try
            {
                // A copy is handed over so clearing the queue cannot change the list the plug-in
                // received; if the call throws, Clear is skipped and the same URLs go out on the
                // next call.
                plugin.CallAPI("AddImageList", new object[] { new List<string>(pending), true });
                pending.Clear();
            }
            catch (Exception e)
            {
                SearchLogger.E("AddImageList failed: " + e.Message);
            }
        }
    }

    /// <summary>The network utility: connects the saved Wi-Fi network through the network settings app.</summary>
    internal class NetworkUtilPluginWrapper
    {
        public static NetworkUtilPluginWrapper Instance { get; } = new NetworkUtilPluginWrapper();

        public bool ConnectWifi()
        {
            // Launches the system network popup with the wifi_connect content and reports true
            // without waiting for any result.
            FunctionProvider.Instance.LaunchAppWithAul("org.tizen.net-popup", new Dictionary<string, string> { { "_SYSPOPUP_CONTENT_", "wifi_connect" } });
            return true;
        }
    }
}
