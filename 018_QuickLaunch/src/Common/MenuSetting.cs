/*
 * Lets quick-launch actions read, write and check TV menu settings through the settings service.
 * IsItemVisible decides whether an action can be offered. It caches each menu's current value and
 * its enable, visible and parent-enable flags in a dictionary, rejects actions whose value is
 * already set, checks the parent menu and the per-value flags, and then fills the action's display
 * text. SetItemValue sends a write either to the generic settings store by menu id or, for the
 * sound-output sub-API, to SettingSoundOutput. For sound output, a caller registers a callback
 * before writing, and each later speaker-change event reports whether the stored value now matches
 * the requested one.
 */
using System.Collections.Generic;
using QuickLaunch.Data.ActionMap;
using QuickLaunch.System;
using QuickLaunch.Config;

using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Multimedia;
using System;

namespace QuickLaunch.Common
{
    public class MenuSetting : Singleton<MenuSetting>
    {
        /// <summary>
        /// bChanged receives true when the value read back after the event equals the value that
        /// was requested.
        /// </summary>
        public delegate void OnMenuChanged(ActionMapData action, bool bChanged);
        /// <summary>
        /// To make event handler for TV's response of request
        /// </summary>
        public static OnMenuChanged callback = null;
        public static RequestData reqData = new RequestData();

        /// <summary>
        /// Keyed by menu id; an entry is created on the first IsItemVisible call for that id and
        /// kept until Initialize clears it.
        /// </summary>
        private Dictionary<string, MenuItemStatus> m_MenuEnableList = new Dictionary<string, MenuItemStatus>();

        /// <summary>
        /// Handling call backs of Audio Toggle (Behind) Setting
        /// </summary>
        private void OnAudioSpeakerChanged(object sender, SpeakerSelectionChangeEvent e)
        {
            // Handles speaker route changes while a sound-output request is pending.
            var newDevice = e.Route;
            Log.E($" {newDevice}");
            if (callback != null)
            {
                bool bSameValue = false;

                string deviceName;
                string SoundOutputConnectedList;

                // Re-reads the stored setting for the pending action's id; if that read throws,
                // the value is "" and the comparison below fails for any non-empty request.
                GetItemValue(reqData.action.Id, out deviceName, out SoundOutputConnectedList);

                if (SoundOutputConnectedList == reqData.value)
                    bSameValue = true;

                // Runs on every speaker-change event while the handler is attached, not only the
                // first one.
                callback(reqData.action, bSameValue);
            }
        }

        public void Initialize()
        {
            // Empties the cache so later checks query the settings service again instead of
            // reusing flags and values from an earlier round.
            m_MenuEnableList.Clear();
        }

        public void RegisterSettingWaitCallback(ActionMapData action, string value, OnMenuChanged cb)
        {
            Log.E("RegisterSettingWaitCallback");
            callback = cb;
            reqData.action = action;
            reqData.value = value;

            // Only the SetSoundOutput sub-API subscribes to an event here; for other actions the
            // callback is only stored.
            if (action.ApiSub == "SetSoundOutput")
            {
                Audio.speakerChanged += OnAudioSpeakerChanged;
            }
        }

        public void UnRegisterSettingWaitCallback()
        {
            Log.E("UnRegisterSettingWaitCallback");
            // Removing a handler that was never attached is a no-op for a C# event.
            Audio.speakerChanged -= OnAudioSpeakerChanged;
        }

        public bool IsServiceReady()
        {
            // Setting Menu
            if (!Settings.FlagServiceReady())
            {
                Log.E("setting service is not ready.");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns false only for a null or empty value; the other branches return true whatever
        /// the write's outcome.
        /// </summary>
        public bool SetItemValue(ActionMapData action, string value)
        {
            bool bFlag = true;
            if (string.IsNullOrEmpty(value))
            {
                Log.E("Error : " + value);
                return false;
            }
            string APISub = action.ApiSub;

            if (string.IsNullOrEmpty(APISub))
            {
                SetItemValue(action.Id, value);
            }
            else if (APISub == "SetSoundOutput")
            {
                SettingSoundOutput.GetInstance().SetSoundOutput(value);
            }
            else
            {
                Log.E("Error !!!!: " + APISub + " ");
            }

            return bFlag;

        }

        /// <summary>
        /// Succeeds only if the write reports success, the read-back succeeds, and the stored value
        /// equals value exactly; for example, writing "2" when the service still stores "1" gives
        /// false. Exceptions are logged and give false.
        /// </summary>
        public bool SetItemValue(string menuID, string value)
        {
            bool bFlag = false;
            if (string.IsNullOrEmpty(menuID) || string.IsNullOrEmpty(value))
            {
                Log.E("Error :" + menuID + " " + value);
                return false;
            }
            try
            {
                bool res1 = false;
                bool res2 = false;

                string editedvalue = "";
                string storedValue = "";

                res1 = Settings.SetItemValue(menuID, value);
                res2 = Settings.GetItemValue(menuID, out editedvalue, out storedValue);

                if (res1 && res2 && value == storedValue)
                    bFlag = true;

                Log.E($" {menuID} result==> {res1}, {res2}, value==> {value}, {storedValue}");

            }
            catch (Exception e)
            {
                Log.E("SetItemValue Fail: " + e.Message);
            }


            return bFlag;
        }

        public bool GetItemValue(string menuID, out string valueName, out string value)
        {
            bool bFlag = false;

            try
            {
                // On success the service call assigns both out values; the catch assigns them so
                // the out parameters are always set.
                bFlag = Settings.GetItemValue(menuID, out valueName, out value);
            }
            catch (Exception e)
            {
                valueName = "";
                value = "";
                Log.E("GetItemValue Fail: " + e.Message);
            }

            return bFlag;
        }

        /// <summary>
        /// Returns true only when the action's value differs from the current one, its menu and
        /// value are enabled and visible, and non-empty text can be built.
        /// </summary>
        public bool IsItemVisible(ActionMapData actionMapData, string value)
        {
            bool bRetVal = false;
            string deviceName = "";

            bool bVisible = false;
            bool bEnable = false;

            string id = actionMapData.Id;

            MenuItemStatus menuStatus = null;

            try
            {
                // Rewrites the passed action's Id in place, so the caller's object and the steps
                // below all use the smart-monitor id.
                if (id == "game-mode-setting-game-mode-auto" && SupportConfig.IsSmartMonitorSupport == true)
                {
                    actionMapData.Id = "game-mode-auto-smartmonitor";
                    id = actionMapData.Id;
                    Log.E($"[SmartMonitor] game-mode menuid  --> {id}");
                }

                if (m_MenuEnableList.TryGetValue(id, out menuStatus))
                {
                    Log.E($" current staus {id} : {menuStatus}");
                }
                else
                {
                    // On a cache miss, the current value is read once; null flags mean the service
                    // has not yet been asked.
                    string valueName, currentValue;
                    GetItemValue(id, out valueName, out currentValue);
                    menuStatus = new MenuItemStatus(null, null, null, currentValue);
                    m_MenuEnableList.Add(id, menuStatus);
                }

                // An action that would set the value already in place is hidden, e.g. current
                // "standard" and action value "standard".
                if (value == menuStatus.m_value)
                {
                    Log.E($" [{id}] same as current value : {menuStatus.m_value}");
                    return false;
                }


                // For sound output, SettingSoundOutput decides availability instead of the
                // service's enable flags and also supplies the device name used as text.
                if (actionMapData.Id == "soundoutput")
                {
                    if (IsItemVisibleSoudOutput(menuStatus, actionMapData.Id, value, out deviceName) == false)
                    {
                        Log.E($"soundouput : {value} is not available.");
                        return false;
                    }

                    menuStatus.m_bEnable = true;
                    menuStatus.m_bVisible = true;

                    bEnable = true;
                    bVisible = true;
                }

                else
                {
                    
                    if (IsItemEnableParent(menuStatus, actionMapData.Id) == false)
                    {
                        Log.E($"{actionMapData.Id} - parent is not available ");
                        return false;
                    }
                    // Enable and visible flags are fetched lazily and cached on the status so
                    // later calls skip the service.
                    if (menuStatus.m_bEnable == null)
                    {
                        Settings.GetItemEnable(id, out bool bEnable1);
                        menuStatus.m_bEnable = bEnable1;

                    }
                    if (menuStatus.m_bEnable == true)
                    {
                        if (menuStatus.m_bVisible == null)
                        {
                            Settings.GetItemVisible(id, out bool bVisible1);
                            menuStatus.m_bVisible = bVisible1;
                        }

                        // Per-value flags start false, so if the service leaves them untouched the
                        // item stays hidden.
                        Settings.GetItemDataListEnable(id, value, ref bEnable);
                        Settings.GetItemDataListVisible(id, value, ref bVisible);
                        
                    }
                    else
                    {
                        Log.E("Disable menu : " + id);
                    }

                }
            }
            catch (Exception e)
            {
                Log.E("IsItemVisible Fail: " + e.Message);
            }

            // The cached enable state and both per-value flags must hold before text is resolved,
            // and empty text also hides the item.
            if (menuStatus.IsMenuEnabled() && bEnable && bVisible)
            {
                if (GetText(actionMapData, value, deviceName))
                    bRetVal = true;
            }

            Log.E($" [{bRetVal}] ({id}, {value}) -> {menuStatus}, enable list: {bEnable} Visible :{bVisible}");

            return bRetVal;
        }

        /// <summary>
        /// Only four menu ids have a parent menu; any other id counts as enabled.
        /// </summary>
        private bool IsItemEnableParent(MenuItemStatus menuItemStatus, string menuID)
        {
            bool bRetVal = true;
            string masterMenuId = "";
            switch (menuID)
            {
                case "soundoutput":
                    masterMenuId = "sound";
                    break;
                case "sound-mode":
                    masterMenuId = "sound";
                    break;
                case "picturemode":
                    masterMenuId = "picture";
                    break;
                case "picturesize-mode":
                    masterMenuId = "picture";
                    break;
            }
            if (string.IsNullOrEmpty(masterMenuId) == false)
            {
                bRetVal = false;
                try
                {
                    // The parent flag is cached on the dictionary entry; IsItemVisible has already
                    // added an entry for menuID, so the indexer finds it.
                    if (menuItemStatus.m_bParentEnable == null)
                    {
                        Settings.GetItemEnable(masterMenuId, out bRetVal);
                        m_MenuEnableList[menuID].m_bParentEnable = bRetVal;
                    }
                    else
                    {
                        bRetVal = menuItemStatus.m_bParentEnable.Value;
                    }
                }
                catch (Exception e)
                {
                    // On an exception the result stays false, so the item is treated as having a
                    // disabled parent.
                    Log.E($" menu: {menuID}, parent: {masterMenuId} {e.Message}");
                }
            }

            return bRetVal;
        }
        private bool IsItemVisibleSoudOutput(MenuItemStatus menuItemStatus, string menuId, string value, out string deviceName)
        {
            deviceName = "";

            if (IsItemEnableParent(menuItemStatus, menuId) == false)
            {
                Log.E("soundouput parent : sound is not available ");
                return false;
            }

            // Passes both the requested value and the cached current value; deviceName comes back
            // from SettingSoundOutput and becomes the display text.
            return SettingSoundOutput.GetInstance().IsAvailalbeSoundOutput(value, menuItemStatus.m_value, out deviceName);
        }

        private bool GetText(ActionMapData actionMapData, string value, string deviceName)
        {
            bool bRetVal = true;

            // Checks run in order: sleeptimer inserts Name into the Sid text's {0}; sound output
            // uses the device name; a Name containing "_SID_" is resolved as a resource before
            // being inserted; otherwise only the Sid text is used.
            if (actionMapData.Id == "sleeptimer" && !string.IsNullOrEmpty(actionMapData.Name))
            {
                actionMapData.Text = string.Format(ResourceUtil.Text(actionMapData.Sid), actionMapData.Name);
            }
            else if (actionMapData.Id == "soundoutput" && !string.IsNullOrEmpty(deviceName))
            {
                actionMapData.Text = deviceName;
            }
            else if (!string.IsNullOrEmpty(actionMapData.Name) && actionMapData.Name.Contains("_SID_"))
            {
                actionMapData.Text = string.Format(ResourceUtil.Text(actionMapData.Sid), ResourceUtil.Text(actionMapData.Name));
            }
            else
            {
                actionMapData.Text = ResourceUtil.Text(actionMapData.Sid);
            }

            Log.E(" SID : " + actionMapData.Text);

            // Empty resolved text makes IsItemVisible report the item as not visible.
            if (string.IsNullOrEmpty(actionMapData.Text))
            {
                bRetVal = false;
            }

            return bRetVal;
        }
    }
}
