/*
 * Exposes the network-error popup as a FLUX UI plug-in by forwarding calls to the shared
 * NetErrorPopupView instance. Init passes on the parent view, caller ID and callback, and Show and
 * Hide open and close the popup. The other lifecycle hooks do nothing, and GetData returns null.
 * CommonDefines holds the popup name and the event-type strings that the view puts into the JSON
 * it sends to the callback.
 */
using System.Runtime.Versioning;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System.Information;

using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;

/*
 * Namespace : Tizen.TV.Service.NetErrorPopup
 * Class     : NetErrorPopupPlugIn
 */
namespace Tizen.TV.Service.NetErrorPopup
{
	class NetErrorPopupPlugIn : UIPlugIn
	{
		public NetErrorPopupPlugIn()
		{
			PluginLogger.I("");
		}
		public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
		{
			PluginLogger.I("");
			// Init must come before Show, because the view keeps the parent view and callback it
			// gets here and hiding clears both.
			NetErrorPopupView.Instance.Init(parentView, callerID, callback);
		}
		public override void Show(object viewinfo = null)
		{
			NetErrorPopupView.Instance.Show(viewinfo);
		}
		public override void Hide(object viewinfo = null)
		{
			// Hide goes to HideErrorPopup, which also stops the timeout and, if a popup was open,
			// sends the hidden event.
			NetErrorPopupView.Instance.HideErrorPopup();
		}
		public override void Active(object viewinfo = null)
		{
		}
		public override void Deactive(object viewinfo = null)
		{
		}
		public override void Render(object viewinfo = null) {}

		public override void Destroy(object viewinfo = null) {}

		public override void Pause(object viewinfo = null) {}

		public override void Resume(object viewinfo = null) {}

		public override void SetFocus(object viewinfo = null){}

		public override void SetData(object mdata) {}

		public override object GetData()
		{
			return null;
		}
	}

	/* @brief: Defines for Plugin */
	public static class CommonDefines
	{
		/* PopupName */
		public const string NAME_POPUP_NETERROR = "NetErrorPopup";

		public const string POPUP_TYPE = NAME_POPUP_NETERROR; // NetErrorPopup

		public const string EVENT_NET_ERROR_POPUP_HIDDEN = "event_net_error_popup_hidden";

		public const string EVENT_NET_ERROR_POPUP_SHOWN = "event_net_error_popup_shown";

		public const string EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED = "event_net_error_popup_button_focus_changed";

		public const string EVENT_NET_ERROR_POPUP_BUTTON_CLICKED = "event_net_error_popup_button_clicked";
	}
}
