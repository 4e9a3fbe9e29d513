/*
 * Builds the multi-control setting element, which holds one menu item. The item's enabled state
 * and the element's UIJson follow a dim flag taken from device state. IsActivated sets that flag
 * by checking, in order: the multiview state, SSO login, Wi-Fi power, Wi-Fi connection, a
 * connected Ethernet link, and whether the current input source is an HDMI PC. Any of these can
 * block the item. The constructor computes the flag once to create the menu item, and Update
 * recomputes it, pushes it into Menu[0] and regenerates UIJson.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.Service.Sso;
using Tizen.Network.WiFi;
using Tizen.Network.Connection;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class MultiControlElement : Element
    {
        /// <summary>
        /// Kept only so that Update can pass it to ResourceMultiControl.Data.
        /// </summary>
        private ResourceMultiControl.UIType uiType;
        /// <summary>
        /// True means the setting is shown dimmed and its menu item disabled.
        /// </summary>
        private bool flagDim = false;

        private const string VCONF_KEY_MULTIVIEW_INFO = "memory/multiscreen/info";
        private const string VCONF_WIFI_STATUS_ON_OFF = "db/wifi/enabled";
        
        public MultiControlElement(Component parent, ResourceMultiControl.UIType type, bool enable)
        : base(parent,null) 
        {
            flagDim = false;
            if (!IsActivated())
            {
                flagDim = true;
            }

            // Exactly one item is added here, and Update depends on it sitting at index 0.
            Menu = new List<MenuItem>();
            if (Menu != null)
                Menu.Add(new MultiControlSettingsMenuItem(!flagDim));

            uiType = type;

            FSLogger.Info("flagdim is " + flagDim);
            FSLogger.Debug("MultiControlElement  Constructor"); 
        }

        public override void Update()
        {
            FSLogger.Debug("MultiControlElement  Update Function");
            // Cleared before re-checking, so that a state that has become allowed again removes
            // the dim.
            flagDim = false;
            if (!IsActivated())
            {
                flagDim = true;
            }
            if (Menu != null)
            {
                // Indexing 0 relies on the constructor's single item, so an empty Menu would throw
                // here.
                Menu[0].Enable = !flagDim;
                Menu[0].Update();
            }
            FSLogger.Info("flagdim is " + flagDim);
            // Built after the flag is recomputed, so the UI data matches the menu item's Enable.
            UIJson = ResourceMultiControl.Data(uiType, flagDim);
        }

        private bool IsMultiViewOn()
        {
            bool multiView = false;
            string getMode = null;

            // Check if multiview application is on/off
            string reqValue = Vconf.GetString(VCONF_KEY_MULTIVIEW_INFO);
            if (reqValue == null)
                return multiView;
            try
            {
                // The value must be a JSON object with a string "mode". A missing property or a
                // non-object root throws, and the catch then returns false.
                using (JsonDocument doc = JsonDocument.Parse(reqValue))
                {
                        getMode = doc.RootElement.GetProperty("mode").GetString();
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("Exception while parsing: " + ex.Message);
                return multiView;
            }
            // The comparison is case-sensitive: {"mode":"on"} gives true, while "ON", "off" or a
            // null mode give false.
            if (getMode == null)
                return multiView;
            else if (getMode.Equals("on"))
            {
                FSLogger.Info("MultiView App is ON");
                multiView =  true;
                return multiView;
            }
            FSLogger.Info("MultiView App is OFF");
            return multiView;
        }
        
        /// <summary>
        /// Returns the raw integer read from the Wi-Fi key. IsActivated treats 0 as powered off and
        /// 1 as powered on.
        /// </summary>
        private int IsWiFiOff()
        {
            int wiFiOn  = 0;
            int nRet = Vconf.GetInt(VCONF_WIFI_STATUS_ON_OFF, out wiFiOn);
            FSLogger.Info("wifi on/off : " + wiFiOn );
            return wiFiOn;
        }

        private bool IsWiredConnected()
        {
            try
            {
                ConnectionType _cType = ConnectionType.Disconnected;
                ConnectionState _cState = ConnectionState.Disconnected;

                // Any exception while reading the current connection is logged, and the method
                // reports not wired.
                ConnectionItem _currentConnection = ConnectionManager.CurrentConnection;
                _cType = _currentConnection.Type;
                _cState = _currentConnection.State;
                FSLogger.Info("ConnectionType : [" + _cType.ToString() + "], ConnectionState: [" + _cState.ToString() + "]");
                // Only an Ethernet connection in the Connected state counts as wired.
                if(_cType == ConnectionType.Ethernet && _cState == ConnectionState.Connected) {
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Info("Exception in checking wired connection : " + e);
            }
            return false;
        }

        /// <summary>
        /// Returns true only when every check passes. The first blocking condition returns false,
        /// and later checks such as the source-list lookup are skipped.
        /// </summary>
        private bool IsActivated()
        {
            if (IsMultiViewOn())
            {
                return false;
            }
            else if (Sso.GetLoginStatus() == 0) 
            {
                return false;
            }
            /* Check if the Wifi power status is off */
            else if(IsWiFiOff() == 0)
            {
                return false;               
            }

            // The key is read a second time. A value other than 0 or 1 skips the Wi-Fi connection
            // check.
            if (IsWiFiOff() == 1)
            {
                // Wi-Fi that is powered on but has no association still dims the setting.
                if (WiFiManager.ConnectionState == WiFiConnectionState.Disconnected)
                {
                    return false;
                }
            }

            /* To check when Internet-Connection is Wired */
            if(IsWiredConnected())
            {
                return false;
            }

            else if (InputSource.IsCurrentSourceHDMIPC())
            {
                return false;
            }

            return true;
        }
    }
}
