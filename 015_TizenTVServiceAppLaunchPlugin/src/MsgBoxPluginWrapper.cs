/*
 * Loads the message-box plug-in from a fixed library path the first time it is needed, then drives
 * it. ShowMsgBox stores the caller's callback, initialises the plug-in on the popup parent with
 * OnPluginEvent as its handler, and shows it with the popup type added to the parameters. Plug-in
 * events reach only the callback from the latest ShowMsgBox.
 */
using System;
using LitJson;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// Shows a message box through the common message-box plug-in (SAFMessageBoxPlugin); the
    /// plug-in's events go to the caller's callback as JSON.
    /// </summary>
    class MsgBoxPluginWrapper
    {
        public static MsgBoxPluginWrapper Instance { get; } = new MsgBoxPluginWrapper();

        private const string DLL_NAME = "SAFMessageBoxPlugin.dll";
        private UIPlugIn plugin = null;
        private Action<string> callback = null;

        private UIPlugIn Plugin
        {
            get
            {
                // A failed creation is logged and leaves plugin null, so the next access tries
                // again.
                if (plugin == null)
                {
                    try
                    {
                        plugin = UIPlugInFactory.Instance.CreateUIPlugIn("SAFMessageBoxPlugin", "com.quavilor.tv.SAFCommonPlugin",
                            "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/" + DLL_NAME, DLL_NAME, "Tizen.TV.Service.MessageBox.MessageBoxPlugin");
                    }
                    catch (Exception e)
                    {
                        LaunchPluginLogger.E("create SAFMessageBoxPlugin failed: " + e.Message);
                    }
                }
                return plugin;
            }
        }

        public void ShowMsgBox(LaunchPluginDefines.PopupType type, View parent, JsonData param, Action<string> cb)
        {
            LaunchPluginLogger.Log("type = " + type);
            callback = cb;
            if (Plugin == null)
            {
                return;
            }
            // param is the same JsonData object, so the caller's own param also gains the
            // popupType key.
            JsonData data = param ?? new JsonData();
            data["popupType"] = type.ToString();
            Plugin.Init(LaunchPluginCommonUtils.GetPopupParent(), "com.quavilor.tv.applaunchplugin", OnPluginEvent);
            Plugin.Show(data.ToJson());
        }

        public void HideView()
        {
            // Uses the field rather than the property, so hiding never loads the plug-in.
            plugin?.Hide();
        }

        private void OnPluginEvent(object sender, object data)
        {
            // JsonData events become JSON text, other objects become their ToString, and null
            // stays null.
            string text = data is JsonData json ? json.ToJson() : data?.ToString();
            LaunchPluginLogger.Log("event: " + text);
            callback?.Invoke(text);
        }
    }
}
