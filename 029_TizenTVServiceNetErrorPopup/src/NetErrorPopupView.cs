/*
 * Builds, shows and tears down a bottom popup for a network error, and reports what happens to it
 * to a caller through JSON events. Init stores the parent layout and callback and loads the text
 * resources. Show fills the fields either from Wi-Fi settings in vconf or from a JSON argument,
 * builds or updates the popup, starts a timeout and sends the shown event. Focus and click events
 * on the buttons go to the callback, and each focus move restarts the timeout. The Back key, the
 * timeout and the plug-in's Hide all end in HideErrorPopup, which clears the parent view and
 * callback, so Init must run again before the next Show.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Runtime.CompilerServices;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Information;
using PluginTextResources;
using Tizen.TV.System;
using static Tizen.TV.Service.NetErrorPopup.CommonDefines;

/*
 * Namespace : Tizen.TV.Service.NetErrorPopup
 * Class     : NetErrorPopupView
 */
namespace Tizen.TV.Service.NetErrorPopup
{
	public class NetErrorPopupView
	{
		private string callerName = "";
		private string popupType = "";
		private string userParam = "";
		private string title = "";
		private string message = "";

		private List<string> buttonList = new List<string>();
		private PopupBottom popup = null;
		private Layout bgView = null;
		private UIPlugInEventHandler NetErrorCallBack = null;
		private Timer timer = null;

		private static readonly string USER_PARAM_WIFI_CONNECT_ERROR = "wifi_connect_error";
		private static readonly string USER_PARAM_DEFAULT_NETWORK_ERROR = "default_network_error";
		/// <summary>
		/// Timeout in milliseconds: 60000 is one minute, InitParams restores it, and the timer key
		/// in data mode can override it.
		/// </summary>
		private uint mSeconds = 60000;
		private int focusTimes = -1;	// Use to wait for timer focus update callback

		// Default
		private int buttonNum;
		private int defaultFocus;

		public NetErrorPopupView() { }

		/// <summary>
		/// The plug-in forwards to this one shared instance, so every plug-in object drives the
		/// same popup and fields.
		/// </summary>
		public static NetErrorPopupView Instance = new NetErrorPopupView();

		//FLUX Plugin API
		public void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
		{
			PluginLogger.I("SAFCommonPlugin version: 5.24.10290");

			// The parent view must be a Layout at run time, or this cast throws
			// InvalidCastException.
			this.bgView = (Layout)(object)parentView;
			this.callerName = callerID;
			this.NetErrorCallBack = callback;
			// Loads the localized text assemblies that supply the TextResources strings used by
			// SetParams.
			ResourceManager.Instance.LoadDll();
		}

		/// <summary>
		/// Order matters: parameters, then the popup, then the timeout, then the Shown event.
		/// A defaultFocus past the button texts gives the event an empty buttonText.
		/// </summary>
		public void Show(object viewinfo = null)
		{
			PluginLogger.I("");
			if (viewinfo == null)
			{
				SetParams();
			}
			else
			{
				SetParams(viewinfo);
			}
			CreateMsgBox();
			StartTimer(mSeconds);
			var jsonData = new JsonObject();
			jsonData["popupType"] = popupType;
			jsonData["userParam"] = userParam;
			jsonData["eventType"] = EVENT_NET_ERROR_POPUP_SHOWN;
			jsonData["title"] = title;
			jsonData["message"] = message;
			jsonData["buttonText"] = (defaultFocus >= 0 && defaultFocus < buttonList.Count) ? buttonList[defaultFocus] : "";
			// The callback gets null as sender and the JSON object as data; if Init was given no
			// callback, nothing is sent.
			NetErrorCallBack?.Invoke(null, jsonData);
		}

		/*
		 * undefined mode :
		 * 	 - SetParams(): operate with default settings
		 */
		private void SetParams()
		{
			PluginLogger.I("");
			// Resets the fields first so that button texts from an earlier Show do not pile up in
			// buttonList.
			InitParams();
			try
			{
				string? strNetworkType = Vconf.GetString("db/menu/network/network_type");
				PluginLogger.I("strNetworkType = " + strNetworkType);
				Vconf.GetInt("db/wifi/enabled", out int nWifiEnable);
				PluginLogger.I("nWifiEnable = " + nWifiEnable);
				// Only a Wireless network type with Wi-Fi disabled (0) gives the Wi-Fi error with
				// Connect and Cancel; any other type or value gives the general network error with
				// Troubleshoot and Cancel.
				if ((strNetworkType == "Wireless") && (nWifiEnable == 0))
				{
					popupType = NAME_POPUP_NETERROR;
					title = TextResources.Resources.TV_SID_CBJAN_NO_WIFI_CONNECTION;
					message = TextResources.Resources.COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE;
					userParam = USER_PARAM_WIFI_CONNECT_ERROR;
					buttonNum = 2;
					defaultFocus = 0;
					buttonList.Add(TextResources.Resources.TV_SID_CONNECT);
					buttonList.Add(TextResources.Resources.COM_SID_CANCEL);
				}
				else
				{
					popupType = NAME_POPUP_NETERROR;
					title = TextResources.Resources.TV_SID_FRAMETV_NETWORK_ERROR;
					message = TextResources.Resources.TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION;
					userParam = USER_PARAM_DEFAULT_NETWORK_ERROR;
					buttonNum = 2;
					defaultFocus = 0;
					buttonList.Add(TextResources.Resources.COM_TV_SID_TROUBLESHOOT);
					buttonList.Add(TextResources.Resources.COM_SID_CANCEL);
				}

				PluginLogger.I("popupType = " + popupType
								+ " ,title = " + title
								+ " ,message = " + message
								+ " ,userParam = " + userParam
								+ ",buttonNum = " + buttonNum
								+ ",defaultFocus = " + defaultFocus
								+ ", button0Text = " + buttonList[0]
								+ ", button1Text = " + buttonList[1]
								+ ", timer(ms) = " + mSeconds);
			}
			catch (Exception e)
			{
				// The exception is logged, and the popup is still built with whatever fields were
				// set before it.
				PluginLogger.E("SetParams exception = " + e.Message);
			}
		}
		/*
		 * data mode :
		 * 	 - SetParams(mdata): Required mdata(JSON data)
		 */
		private void SetParams(object mdata)
		{
			PluginLogger.I("");
			if (mdata == null)
			{
				return;
			}
			InitParams();
			// mdata is turned into a string and parsed, so it must hold a JSON object; absent keys
			// keep the values set by InitParams.
			JsonObject? jsonData = JsonNode.Parse(mdata.ToString()).AsObject();
			PluginLogger.I(" data:" + jsonData);
			if (jsonData["popupType"] != null)
			{
				popupType = jsonData["popupType"].ToString();
			}
			if (jsonData["title"] != null)
			{
				title = jsonData["title"].ToString();
			}
			if (jsonData["message"] != null)
			{
				message = jsonData["message"].ToString();
			}
			if (jsonData["userParam"] != null)
			{
				userParam = jsonData["userParam"].ToString();
			}
			if (jsonData["message"] != null)
			{
				message = jsonData["message"].ToString();
			}
			if (jsonData["buttonNum"] != null)
			{
				// Numbers are read through explicit JsonNode casts; for example
				// {"buttonNum":2,"defaultFocus":1,"timer":5000} gives two buttons, focus on the
				// second, and a five-second timeout.
				buttonNum = (int)jsonData["buttonNum"];
			}
			if (jsonData["defaultFocus"] != null)
			{
				defaultFocus = (int)jsonData["defaultFocus"];
			}
			if (jsonData["timer"] != null)
			{
				mSeconds = (uint)jsonData["timer"];
			}

			PluginLogger.I("popupType = " + popupType
								+ " ,title = " + title
								+ " ,message = " + message
								+ " ,userParam = " + userParam
								+ ",buttonNum = " + buttonNum
								+ ",defaultFocus = " + defaultFocus
								+ ", timer(ms) = " + mSeconds);
			// Keys are read as button0Text, button1Text and so on. A missing key adds null, so
			// each text keeps its index and the list holds buttonNum entries.
			for (int i = 0; i < buttonNum; i++)
			{
				string buttonTextKey = "button" + i + "Text";
				buttonList.Add(jsonData[buttonTextKey]?.ToString());
			}
		}

		private void CreateMsgBox()
		{
			PluginLogger.I("");
			if (popup == null)
			{
				popup = new PopupBottom("P_PopupBasicBottom_01");
				popup.Name = NAME_POPUP_NETERROR;
				popup.ButtonEvent += ButtonEventHandler;
			}

			// Set - Size, Focused index, Set - Button Number, Titile text.
			popup.UnitSize = new UnitSize(125, 50);
			popup.TitleText = title;
			popup.MessageText = message;
			popup.ButtonCount = buttonNum;
			// A null text, from a missing key, is skipped, so that button gets no text set here.
			for (int i = 0; i <= (buttonNum - 1); i++)
			{
				if (buttonList[i] != null)
				{
					popup.SetButtonText(i, buttonList[i]);
				}
			}
			// The message is measured at the Message element's width. A height up to 18 units
			// gives a fixed popup height of 47, while 24 units sets Message to 24 and the popup to
			// 24 + 29 = 53.
			int height = GetTextHeightForWidth(popup.MessageText, ((FluxView)popup.GetElement("Message")).UnitSizeWidth);
			if (height <= 18)
			{
				popup.UnitSizeHeight = 47;
			}
			else
			{
				((FluxView)popup.GetElement("Message")).UnitSizeHeight = height;
				popup.UnitSizeHeight = height + 29;
			}
			if (bgView != null)
			{
				bgView.Add(popup);
				// Removing the handler before adding it keeps only one key handler if Show runs
				// again while the popup is open.
				bgView.KeyEvent -= BgViewKeyEventHandler;
				bgView.KeyEvent += BgViewKeyEventHandler;
				bgView.UpdateLayout();
			}
			popup.FocusedButtonIndex = defaultFocus;
		}
		private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
		{
			PopupBase? source = sender as PopupBase;
			if (null == source)
			{
				PluginLogger.E("source is null");
				return;
			}

			if (e.EventType == PopupBase.EventTypes.Focused)
			{
				PluginLogger.I("source.Name =" + source.Name + ", FocusButtonIndex =" + e.ButtonIndex);
				// Each focus move restarts the full timeout, so the popup closes only after
				// mSeconds pass with no focus change.
				StartTimer(mSeconds);
				focusTimes += 1;
				PluginLogger.I("focusTimes=" + (focusTimes));
				// focusTimes starts at -1, so the first Focused event after InitParams only brings
				// it to 0 and is not reported; later ones send the button index and its text.
				if (focusTimes > 0)
				{
					var jsonData = new JsonObject();
					jsonData["popupType"] = popupType;
					jsonData["userParam"] = userParam;
					jsonData["eventType"] = EVENT_NET_ERROR_POPUP_BUTTON_FOCUS_CHANGED;
					jsonData["FocusButtonIndex"] = e.ButtonIndex;
					jsonData["buttonText"] = buttonList[e.ButtonIndex];
					NetErrorCallBack?.Invoke(null, jsonData);
				}
			}
			else if (e.EventType == PopupBase.EventTypes.Clicked)
			{
				PluginLogger.I("popupType = " + popupType + ", source.Name = " + source.Name + ", FocusButtonIndex = " + e.ButtonIndex);
				var jsonData = new JsonObject();
				jsonData["popupType"] = popupType;
				jsonData["userParam"] = userParam;
				jsonData["eventType"] = EVENT_NET_ERROR_POPUP_BUTTON_CLICKED;
				jsonData["FocusButtonIndex"] = e.ButtonIndex;
				// The network type is read from vconf at click time. The popup stays open; only
				// the Back key, the timeout or Hide close it.
				jsonData["networkType"] = Vconf.GetString("db/menu/network/network_type");
				NetErrorCallBack?.Invoke(null, jsonData);
			}
		}
		private bool BgViewKeyEventHandler(object source, View.KeyEventArgs e)
		{
			PluginLogger.I("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
			// Only a Back key press (key down) closes the popup and is consumed; any other key
			// returns false and passes on.
			if ((e.Key.State == Key.StateType.Down) && e.Key.KeyPressedName.Equals("XF86Back"))
			{
				HideErrorPopup();
				return true;
			}
			return false;
		}
		public void HideErrorPopup()
		{
			PluginLogger.I("");
			if (popup != null)
			{
				popup.ButtonEvent -= ButtonEventHandler;
				if (bgView != null)
				{
					bgView.Remove(popup);
				}
				popup.Dispose();
				popup = null;
				// The hidden event is sent only when a popup existed, and before the callback is
				// cleared below.
				var data = new JsonObject();
				data["eventType"] = EVENT_NET_ERROR_POPUP_HIDDEN;
				data["popupType"] = popupType;
				data["userParam"] = userParam;
				NetErrorCallBack?.Invoke(null, data);
			}
			if (bgView != null)
			{
				bgView.KeyEvent -= BgViewKeyEventHandler;
				bgView = null;
			}
			// The timer and caller state are cleared on every call, even when no popup was shown.
			StopTimer();
			callerName = "";
			NetErrorCallBack = null;
		}
		private void InitParams()
		{
			PluginLogger.I("");
			popupType = "";
			title = "";
			message = "";
			buttonNum = 0;
			defaultFocus = 0;
			// userParam is not reset here, so data-mode JSON without that key keeps the earlier
			// value.
			if ((buttonList != null) && (buttonList.Count > 0))
			{
				buttonList.Clear();
			}
			mSeconds = 60000;
			focusTimes = -1;
		}

		private void StartTimer(uint mSeconds)
		{
			PluginLogger.I("CreateTimer! ");
			// StopTimer disposes any running timer first, so a new Timer is made each time and the
			// countdown starts from full.
			StopTimer();
			if (timer == null)
			{
				timer = new Timer(mSeconds);
				timer.Tick += TimerTick;
			}
			timer.Start();
		}
		private bool TimerTick(object source, EventArgs e)
		{
			PluginLogger.I("");
			HideErrorPopup();
			// Returning false ends the timer after this single tick.
			return false;
		}
		public void StopTimer()
		{
			if (timer != null)
			{
				timer.Stop();
				timer.Tick -= TimerTick;
				timer.Dispose();
				timer = null;
			}
		}

		private int GetTextHeightForWidth(string text, int width)
		{
			int height = 0;
			// A temporary multi-line TextBox with overflow off and the given width grows to fit
			// the text; its height is read and the box is then disposed.
			TextBox tempLabel = new TextBox("C_TextBoxMultiLine_01");
			tempLabel.OverflowOption = TextBox.OverFlowOptions.NONE;
			tempLabel.UnitSizeWidth = width;
			tempLabel.Text = text;
			height = tempLabel.UnitSize.Height;
			tempLabel.Dispose();
			return height;
		}
	}
}
