/*
 * Presents multi control as a two-choice Off/On setting whose state is the vconf integer
 * "db/multicontrol/enable", where 1 means on. The constructor subscribes to three vconf keys and
 * builds the elements. A key change, a language change event or a successful selection then
 * refreshes the view by calling GenerateElements, SetCurrentElement, UpdateElements and UpdateItem
 * in that order. A selection first checks a chain of conditions: multi view, account login, Wi-Fi
 * state, wired link and a PC HDMI source. The first condition that fails shows a toast, and only
 * when all pass is the stored value flipped. The static MultiControlEnable is shared by all
 * instances and is re-read from vconf every time SetCurrentElement runs.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Implements MultiControl Setting.
    /// </summary>
    public sealed class CompSettingMultiControl : Component, OnBPIListener
    {
        /// <summary>
        /// Defines the Class ID.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting.layer.multicontrol";
        /// <summary>
        /// defines and initialze VCONF_KEY_MULTIVIEW_INFO
        /// </summary>
        private const string VCONF_KEY_MULTIVIEW_INFO = "memory/multiscreen/info";

        /// <summary>
        /// defines and initialze VCONF_KEY_WIFI_STATUS_ON_OFF
        /// </summary>
        private const string VCONF_WIFI_STATUS_ON_OFF = "db/wifi/enabled";

        /// <summary>
        /// defines and initialze VCONF_KEY_MULTICONTROL_ENABLE
        /// </summary>
        private const string VCONF_KEY_MULTICONTROL_ENABLE = "db/multicontrol/enable";

        /// <summary>
        /// defines and initialze VCONF_KEY_HDMI_INFO
        /// </summary>
        private const string VCONF_KEY_HDMI_INFO = "memory/system/source_type";

        /// <summary>
        /// defines and initialze VCONF_KEY_FULL_SCREEN_APP_ID
        /// </summary>
        private const string VCONF_KEY_FULL_SCREEN_APP_ID = "memory/appfw/current_fullscreen_appid";

        private static string m_strAPName;
        /// <summary>
        /// Defines MultiControl status.
        /// </summary>
        private int MultiControlstatus = 1;
        /// <summary>
        /// Defines the MultiControlEnable.
        /// </summary>
        public static bool MultiControlEnable = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompSettingMultiControl" /> class.
        /// </summary>
        /// <param name="parent"> Parent component</param>
        /// <param name="instanceId"> Instance ID</param>

        public CompSettingMultiControl(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // All three keys route to OnVconfCallBack with no user data, so the callback cannot
            // tell which key changed and always does a full refresh.
            Tizen.TV.System.Vconf.NotifyKeyChanged(VCONF_KEY_MULTIVIEW_INFO, OnVconfCallBack, global::System.IntPtr.Zero);
            Tizen.TV.System.Vconf.NotifyKeyChanged(VCONF_WIFI_STATUS_ON_OFF, OnVconfCallBack, global::System.IntPtr.Zero);
            Tizen.TV.System.Vconf.NotifyKeyChanged(VCONF_KEY_MULTICONTROL_ENABLE, OnVconfCallBack, global::System.IntPtr.Zero);
            // The order matters because SetCurrentElement indexes Elements[0] and Elements[1], so
            // GenerateElements must fill the array first. UpdateElements and UpdateItem then
            // render the element that was chosen.
            GenerateElements();
            SetCurrentElement();
            UpdateElements();
            UpdateItem();
        }

        /// <summary>
        /// Destructor of the CompSettingMultiControl class 
        /// </summary>
        ~CompSettingMultiControl() //Component Destructor
        {

        }
        /// <summary>
        /// Invoked when the BPIEvent is triggered.
        /// </summary>
        /// <param name="e"> BPI Event.</param>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Error("MultiControl OnBPIEvent Function");
            // All other BPI events are ignored. On these two events the elements are recreated
            // rather than updated in place, and the current element is chosen again from vconf.
            if (e == BPIEvent.LANGUAGE_CHANGED || e == BPIEvent.EASY_LANGUAGE_NOTEASY_CHANGED)
            {
                GenerateElements();
                SetCurrentElement();
                UpdateElements();
                UpdateItem();
            }
        }

        /// <summary>
        ///  Allocates an instance of <see cref="CompSettingMultiControl"/> class.
        /// </summary>
        /// <param name="parent"> Parent Component.</param>
        /// <param name="instanceId"> Unique instance ID of a component.</param>
        /// <returns> An instance of <see cref="CompSettingMultiControl"/> class.</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingMultiControl(parent, instanceId);
        }

        /// <summary>
        /// Creates an instance of MultiControlElement and adds to element array
        /// </summary>
        private void GenerateElements()
        {
            FSLogger.Error("MultiControl GenerateElements Function");
            // Index 0 must stay Off and index 1 must stay On, because SetCurrentElement maps vconf
            // value 1 to Elements[1] and every other value to Elements[0]. Both elements receive
            // MultiControlEnable as it is before SetCurrentElement refreshes it from vconf.
            this.Elements = new Element[]
                {
                    new MultiControlElement(this, ResourceMultiControl.UIType.Off, MultiControlEnable),
                    new MultiControlElement(this, ResourceMultiControl.UIType.On, MultiControlEnable),
                };
        }

        /// <summary>
        /// Overrides Run function.
        /// </summary>
        /// <param name="syncCount"> Parameter for TTS.</param>
        /// 
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // Registration happens here rather than in the constructor, so OnBPIEvent receives
            // nothing until Run has been called.
            BPIFactory.GetInstance().RegisterEvent(this);
        }

        
        /// <summary>
        /// Update Multi Control Status
        /// </summary>
        private void ToggleMultiControl()
        {
            int status = 0;
            // The result code of GetInt is not checked, and any value other than 1 counts as off.
            Tizen.TV.System.Vconf.GetInt(VCONF_KEY_MULTICONTROL_ENABLE, out status);
 
            if(status == 1)
            {
                MultiControlEnable =  true;
            }
            else
            {
                MultiControlEnable =  false;
            }
            FSLogger.Error("[MultiControl] ToggleMultiControl");
            SetOnOff(global::System.Convert.ToInt32(!MultiControlEnable));
            FSLogger.Error("MC is " + MultiControlEnable);
            MultiControlEnable = !MultiControlEnable;
            FSLogger.Error("MC is " + MultiControlEnable);
        }

        /// <summary>
        /// Writes the value straight to the multicontrol enable key. That key is watched in the
        /// constructor, so the change also triggers OnVconfCallBack.
        /// </summary>
        private void SetOnOff(int onoff)
        {
            FSLogger.Error("set the factory_mode:" + onoff);
            Tizen.TV.System.Vconf.SetInt(VCONF_KEY_MULTICONTROL_ENABLE, onoff);
        }

        /// <summary>
        /// Selects Multi Control 
        /// </summary>
        public override void OnSelected(Element element)
        {
            FSLogger.Error("[MultiControl] OnSelected");
            base.OnSelected(element);
            {
                // The conditions are tested in this order. The first one that fails shows its
                // toast, and the setting is then left unchanged.
                if (IsMultiViewOn())
                {
                    BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("COM_SID_MC_CDNOV_THIS_FEATURE_IS_NOT_AVAILABLE_ON_MULTI_VIEW")));
                }
                else if(Tizen.TV.Service.Sso.Sso.GetLoginStatus() == 0)
                {
                    // A login status of 0 is treated as not signed in.
                    BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_TO_BE_REGISTERED_WITH_YOUR_QUAVILOR_ACCOUNT")));

                }
                else if(IsWiFiOff() == 0)
                {
                    // IsWiFiOff returns the raw "db/wifi/enabled" value, so despite the method
                    // name, 0 here means Wi-Fi is switched off.
                    BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("COM_SID_MC_CDNOV_TO_SET_UP_THIS_FEATURE_TURN_ON_WI_FI")));

                }
                else
                {
                    // This branch is reached with any nonzero Wi-Fi value, but only the value 1
                    // gets the connection-state check. A disconnected Wi-Fi shows a toast and
                    // returns before the wired check.
                    if (IsWiFiOff() == 1)
                    {
                        if (Tizen.Network.WiFi.WiFiManager.ConnectionState == Tizen.Network.WiFi.WiFiConnectionState.Disconnected)
                        {
                            BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_A_WI_FI_CONNECTION")));
                            return;
                        }
                    }

                    // A connected Ethernet link blocks the feature with the same "needs a Wi-Fi
                    // connection" message. This happens even when Wi-Fi is on and connected.
                    if (IsWiredConnected())
                    {
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("COM_SID_MC_CDNOV_THIS_FEATURE_NEEDS_A_WI_FI_CONNECTION")));

                    }
                    else if (InputSource.IsCurrentSourceHDMIPC())
                    {
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(ResourceSettingHelper.Text("TV_SID_MC_CEJUL_MULTI_CONTROL_CAN_T_BE_SET_UP_WHEN_A_PC_IS_THE_CURRENT_SCREEN")));
                    }
                    else
                    {
                        // This is the only branch that changes the setting, and the only one that
                        // reports the selection to KPIManager.
                        ToggleAndUpdateMultiControlValue();
                        KPIManager.SendSelect(this);
                    }
                }
            }
        }

        /// <summary>
        /// A public entry point that flips the stored value and refreshes the view without any of
        /// the checks in OnSelected. The elements are not regenerated here; the current one is only
        /// reselected and redrawn.
        /// </summary>
        public void ToggleAndUpdateMultiControlValue()
        {
            ToggleMultiControl();
            FSLogger.Error("MC is " + MultiControlEnable);
            SetCurrentElement();
            FSLogger.Error("MC is " + MultiControlEnable);
            UpdateElements();
            FSLogger.Error("MC is " + MultiControlEnable);
            UpdateItem();
            FSLogger.Error("MC is " + MultiControlEnable);


        }
        /// <summary>
        /// Sets the Element for the current UI TYPE.
        /// </summary>
        private void SetCurrentElement()
        {
            FSLogger.Error("MultiControl SetCurrentElement Function Start");
            int status = 0;
            // vconf is the source of truth. The static flag is overwritten from the key on every
            // call, so any other write to MultiControlEnable lasts only until the next refresh.
            Tizen.TV.System.Vconf.GetInt(VCONF_KEY_MULTICONTROL_ENABLE, out status);
            // The try block guards the array indexing, for example when Elements holds fewer than
            // two entries. In that case the exception is logged and CurrentElement keeps its
            // previous value.
            try
            {
                if (status == 1)
                {
                    MultiControlEnable = true;
                    CurrentElement = this.Elements[1];
                    FSLogger.Error("IsMultiControlEnable ON");
                }
                else
                {
                    MultiControlEnable = false;
                    CurrentElement = this.Elements[0];
                    FSLogger.Error("IsMultiControlEnable OFF");

                }
            }
            catch (global::System.Exception exception)
            {
                FSLogger.Exception(exception);
            }
            FSLogger.Error("MultiControl SetCurrentElement Function End");
        }

        /// <summary>
        /// Function to Get Multiview Status
        /// </summary>
        private bool IsMultiViewOn()
        {
            bool isOn = false;
            string mode = null;

            // The key holds JSON with a string property named "mode". For example, {"mode":"on"}
            // yields true. A missing key, a missing or non-string property, or malformed JSON all
            // yield false.
            string jsonString = Tizen.TV.System.Vconf.GetString(VCONF_KEY_MULTIVIEW_INFO);
            if (jsonString == null) return isOn;

            try
            {
                using (var doc = global::System.Text.Json.JsonDocument.Parse(jsonString))
                {
                    // GetProperty throws when "mode" is absent, and GetString throws when the
                    // value is neither a string nor null. Both cases reach the catch below and
                    // return false.
                    mode = doc.RootElement.GetProperty("mode").GetString();
                }
            }
            catch (global::System.Exception exception)
            {
                FSLogger.Error(("Exception while parsing: " + exception.Message).ToString());
                return isOn;
            }

            if (mode == null) return isOn;

            // The comparison is ordinal and case sensitive, so a value such as "ON" is treated as
            // off.
            if (mode.Equals("on"))
            {
                FSLogger.Info("MultiView App is ON");
                isOn = true;
            }
            else
            {
                FSLogger.Info("MultiView App is OFF");
            }

            return isOn;
        }

        /// <summary>
        /// Function to Get WiFi on/off Status
        /// </summary>
        private int IsWiFiOff()
        {
            int status = 0;
            // The result code is not checked, and status is returned as read. Callers compare it
            // with 0 (off) and 1 (on).
            int result = Tizen.TV.System.Vconf.GetInt(VCONF_WIFI_STATUS_ON_OFF, out status);
            FSLogger.Info("wifi on/off : " + status);
 
            return status;
        }

        /// <summary>
        /// Function to check if wired network connection
        /// </summary>
        private bool IsWiredConnected()
        {
            Tizen.Network.Connection.ConnectionType type = Tizen.Network.Connection.ConnectionType.Disconnected;
            Tizen.Network.Connection.ConnectionState status = Tizen.Network.Connection.ConnectionState.Disconnected;

            try
            {
                // Only the current default connection is examined. If that connection is Wi-Fi
                // while a cable is also plugged in, the method returns false. Any exception from
                // the connection manager also yields false.
                Tizen.Network.Connection.ConnectionItem ethernetConnection = Tizen.Network.Connection.ConnectionManager.CurrentConnection;
                type = ethernetConnection.Type;
                status = ethernetConnection.State;
                FSLogger.Info("ConnectionType : [" + type + "], ConnectionState: [" + status + "]");
                if (type == Tizen.Network.Connection.ConnectionType.Ethernet && status == Tizen.Network.Connection.ConnectionState.Connected)
                {
                    return true;
                }
            }
            catch (global::System.Exception exception)
            {
                FSLogger.Info("Exception in checking wired connection : " + exception);
            }
            return false;
        }

        /// <summary>
        /// Callback for updating items when vconf changes.
        /// </summary>
        /// <param name="node"> Changed node information </param>
        /// <param name="userData"> User Data sent when the vconf has been registered</param>
        private void OnVconfCallBack(global::System.IntPtr node, global::System.IntPtr userData)
        {
            // Runs for any of the three watched keys, including the write made by SetOnOff. It
            // regenerates the elements and takes the current one from vconf.
            FSLogger.Info("vconf is changed");
            FSLogger.Error($"[MultiControl] Notify Component :{this.ID} , {this.Parent?.ID}, {this.Parent?.Parent?.Parent?.ClassID}");
            GenerateElements();
            SetCurrentElement();
            UpdateElements();
            FSLogger.Error("MC is " + MultiControlEnable);
            UpdateItem();

        }
    }
}
