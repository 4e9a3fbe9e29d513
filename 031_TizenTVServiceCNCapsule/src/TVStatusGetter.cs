/*
 * Reads TV settings and device identifiers from vconf keys and system info, caching several of
 * them in fields after the first read. The shared instance's constructor registers a change
 * callback on the default assistant key, and that callback ends the program when the assistant
 * becomes anything other than CommonDefine.BIXBY_VA_APP_ID. Other change handlers in the class
 * overwrite the cached TTS, enlarge, high-contrast, IP-control and MVPD fields from a changed
 * vconf node. Some methods return fixed application ids. Others combine a vconf JSON value, a
 * vconf flag and a feature flag to answer IsNoScreenMode.
 */
using System;
using System.Runtime.InteropServices;
using LitJson;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Get PsID, DuID, InfoLink version and other TV status values
    /// </summary>
    class TVStatusGetter
    {
        /// <summary>
        /// Null means not yet read; GetTtsSupport fills it once, and OnChangeTtsSupport overwrites
        /// it.
        /// </summary>
        private bool? ttsSupport = null;
        /// <summary>
        /// -1 means not yet read, for both this field and enlarge, so a stored vconf value of -1
        /// causes a fresh read on every call.
        /// </summary>
        public int highContrast = -1;
        private string menuLanguage = "";
        private string ipControl = "";
        private string mvpdType = "";
        /// <summary>
        /// These string caches are filled on first use; an empty value counts as unread, so an
        /// empty vconf result is read again on the next call.
        /// </summary>
        private string psId = "";
        private string duId = "";
        private string infoLinkVersion = "";
        private string searchGpmurl = "";
        private string edenGpmurl = "";
        private int enlarge = -1;
        private int keyboardLanguage = -1;
        private string modelID = "";
        public static readonly TVStatusGetter Instance = new TVStatusGetter();

        public TVStatusGetter()
        {
            //Register callback registration for VA changed event
            UpdateInfoFromVconf();
        }

        /// <summary>
        /// Register the vconf change callback for the default VA.
        /// This should call just once when initializing.
        /// </summary>
        public void UpdateInfoFromVconf()
        {
            Logger.I("start");

            // Runs from the constructor, so the callback is registered as soon as Instance is
            // created.
            Vconf.NotifyKeyChanged("db/multi-assistant/default_assistant_appid", OnChangeDefaultVa, IntPtr.Zero);

            Logger.I("end");
        }

        /// <summary>
        /// Is AOV needed.
        /// </summary>
        public bool IsNoScreenMode()
        {
            // True only when both checks pass; because && short-circuits, the feature flag is not
            // read when IsAOVAvailable returns false.
            return IsAOVAvailable() && IsLUXOModel();
        }

        /// <summary>
        /// Is model LUXO or not.
        /// </summary>
        public bool IsLUXOModel()
        {
            bool isLUXOModel = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
            Logger.Log("LUXO model: " + isLUXOModel);
            return isLUXOModel;
        }

        /// <summary>
        /// Is AOV available.
        /// </summary>
        public bool IsAOVAvailable()
        {
            bool bRet;
            const string INFO_LINK_VOICE_ASSISTANT = "org.tizen.voice-app";
            // AOV setting
            try
            {
                // The key holds a JSON object keyed by app id; a parse failure lands in the catch
                // and the method returns false.
                JsonData aovJson = JsonMapper.ToObject(Vconf.GetString("db/multi-assistant/aov_mode_setter"));

                if (null != aovJson && aovJson.ContainsKey(INFO_LINK_VOICE_ASSISTANT)
                    && null != aovJson[INFO_LINK_VOICE_ASSISTANT]
                    && ("on" == aovJson[INFO_LINK_VOICE_ASSISTANT].ToString()))
                {
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                // aov_normal_off true	: Off Mode 설정
                // aov_normal_off false	: Voice UI Mode 설정
                bool isAovOff = false;
                Vconf.GetBool("db/multi-assistant/aov_normal_off", out isAovOff);
                // The & gives true only when the voice app entry is on and aov_normal_off is true,
                // so an on entry with aov_normal_off false returns false.
                return bRet & isAovOff;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Get PsID
        /// </summary>
        public string GetPsId()
        {
            // Vconf is queried only while the cache is empty, and the value is reused afterwards;
            // GetDuId, GetInfoLinkVersion and GetModelID follow the same pattern.
            if (psId == "")
            {
                psId = Vconf.GetString("db/adagent/psid");
            }
            Logger.Log("value: " + psId);
            return psId;
        }

        /// <summary>
        /// Get DuID
        /// </summary>
        public string GetDuId()
        {
            if (duId == "")
            {
                duId = Vconf.GetString("db/comss/duid");
            }
            Logger.Log("value: " + duId);
            return duId;
        }

        /// <summary>
        /// Get InfoLink version
        /// </summary>
        public string GetInfoLinkVersion()
        {
            if (infoLinkVersion == "")
            {
                infoLinkVersion = Vconf.GetString("db/comss/infolinkversion");
            }
            Logger.Log("value: " + infoLinkVersion);
            return infoLinkVersion;
        }

        /// <summary>
        /// Get SW Version.
        /// </summary>
        public string GetSWVersion()
        {
            // Not cached; every call queries system info.
            string version = Config.system_info.GetString(Config.SystemInfoKeye.TizenVersion);
            Logger.Log("value: " + version);
            return version;
        }

        /// <summary>
        /// Is support animation.
        /// </summary>
        public bool IsSupportAnimation()
        {
            Config.SystemInfoPlatformTypeE smartType = (Config.SystemInfoPlatformTypeE)(Config.system_info.GetInt(Config.SystemInfoKeye.SmartTv));
            Logger.Log("smartType: " + smartType.ToString());
            // Only the SMARTTV_NONE platform type enables animation; every other type returns
            // false.
            if (smartType == Config.SystemInfoPlatformTypeE.SMARTTV_NONE) { return true; }
            else { return false; }
        }

        /// <summary>
        /// Update current IP control value from vconf.
        /// </summary>
        private void OnChangeIpControl(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            // Copies the native key node into a managed struct so its name and value can be read;
            // each change handler starts with these same steps.
            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref key);
            string changedValue = Vconf.KeynodeGetStr(ref key);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + changedValue);
            ipControl = changedValue;
        }

        /// <summary>
        /// Update MVPD type value from vconf.
        /// </summary>
        private void OnChangeMvpdType(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref key);
            string changedValue = Vconf.KeynodeGetStr(ref key);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + changedValue);
            mvpdType = changedValue;
        }


        public string GetEdenAppName()
        {
            string sdpAppName = "";
            try
            {
                sdpAppName = Vconf.GetString("db/first_screen/type");
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e);
            }

            // Replaces a null vconf result with an empty string; on the exception path the initial
            // empty string remains.
            sdpAppName = sdpAppName ?? "";
            Logger.Log("Get Vconf eden app name : " + sdpAppName);
            if (sdpAppName.Length > 0)
            {
                sdpAppName = sdpAppName ?? "";
            }
            else
            {
                // An empty or failed read falls back to this fixed application id.
                sdpAppName = "com.quavilor.tv.csfs";
            }

            Logger.Log("Eden app name : " + sdpAppName);
            return sdpAppName;
        }
        public string GetUBAppName()
        {
            return "com.quavilor.tv.UniversalBrowse";
        }
        public string GetStoreAppName()
        {
            return "com.quavilor.tv.store";
        }
        public string GetVoiceAppName()
        {
            return "org.tizen.voice-app";
        }
        public string GetSearchAllAppName()
        {
            return CommonDefine.APP_ID;
        }
        /// <summary>
        /// Get text to speech support
        /// </summary>
        public bool GetTtsSupport()
        {
            if (ttsSupport == null)
            {
                bool value = false;
                Vconf.GetBool("db/setting/accessibility/tts", out value);
                ttsSupport = value;
            }
            Logger.Log("value: " + ttsSupport);
            // The cast holds because the branch above always leaves ttsSupport non-null.
            return (bool)ttsSupport;
        }

        /// <summary>
        /// Get Default VA App Id.
        /// </summary>
        public string GetDefaultVaAppId()
        {
            // Read from vconf on every call, unlike the cached getters.
            return Vconf.GetString("db/multi-assistant/default_assistant_appid");
        }

        /// <summary>
        /// Update text to speech support vconf value
        /// </summary>
        private void OnChangeTtsSupport(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref key);
            // The value arrives as an int; Convert.ToBoolean maps 0 to false and any other value
            // to true.
            int changedValue = Vconf.KeynodeGetBool(ref key);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + changedValue.ToString());
            ttsSupport = Convert.ToBoolean(changedValue);
            Logger.Log("ttsSupport : " + ttsSupport);
        }

        /// <summary>
        /// Get enlarge vconf value
        /// </summary>
        public int GetEnlarge()
        {
            if (enlarge == -1)
            {
                // The value is read straight into the field; OnChangeEnlarge can replace it later
                // without another read.
                Vconf.GetInt("db/menu/system/accessibility/focuszoom", out enlarge);
            }
            Logger.Log("enlarge: " + enlarge);
            return enlarge;
        }

        /// <summary>
        /// Get highContrast vconf value
        /// </summary>
        public int GetHighContrast()
        {
            if (highContrast == -1)
            {
                Vconf.GetInt("db/menu/system/accessibility/highcontrast", out highContrast);
            }
            Logger.Log("highContrast: " + highContrast);
            return highContrast;
        }

        /// <summary>
        /// Update enlarge vconf value
        /// </summary>
        private void OnChangeEnlarge(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref key);
            int changedValue = Vconf.KeynodeGetInt(ref key);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + changedValue);
            enlarge = changedValue;
        }

        /// <summary>
        /// Update highContrast vconf value
        /// </summary>
        private void OnChangeHighConstrast(IntPtr node, IntPtr userData)
        {
            Logger.Log("change vconf");
            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref key);
            int changedValue = Vconf.KeynodeGetInt(ref key);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + changedValue);
            highContrast = changedValue;
        }

        private void OnChangeDefaultVa(IntPtr node, IntPtr userData)
        {
            VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref key);
            string changedValue = Vconf.KeynodeGetStr(ref key);
            Logger.Log("changed name : " + name);
            Logger.Log("changed value : " + changedValue);

            // Get default VA.
            if (changedValue != CommonDefine.BIXBY_VA_APP_ID)
            {
                // Change VA.
                Logger.Log("VA changed and its not Bixby, Exit.");
                // Any assistant id other than CommonDefine.BIXBY_VA_APP_ID, including an empty
                // one, ends the program here.
                Program.ExitApp();
            }
        }

        public bool isCurTTS()
        {
            try
            {
                string bixby_setting = Vconf.GetString("db/mybixby/bixby_setting_config");
                Logger.Log("bixby_setting : " + bixby_setting);

                // Only a VoiceResponse whose text is exactly True returns true; a missing key, any
                // other text or a parse error gives false.
                JsonData bixby_setting_jsonData = JsonMapper.ToObject(bixby_setting);
                if (null != bixby_setting_jsonData && bixby_setting_jsonData.ContainsKey("VoiceResponse"))
                {
                    Logger.Log("VoiceResponse : " + bixby_setting_jsonData["VoiceResponse"].ToString());
                    if (bixby_setting_jsonData["VoiceResponse"].ToString() == "True")
                    {
                        return true;//bixby voice out is on
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e);
                return false;
            }
        }

        /// <summary>
        /// Get Home UI url
        /// </summary>
        public string GetHomeUIUrl()
        {
            string homeUiUrl = "";
            // Read on every call with no caching.
            homeUiUrl = Vconf.GetString("rtc/db/comss/gpmurl/homeui");


            Logger.Log("value: " + homeUiUrl);
            return homeUiUrl;
        }

        /// <summary>
        /// Get Panel ModelID
        /// </summary>
        public string GetModelID()
        {
            if (modelID == "")
            {
                modelID = Vconf.GetString("db/comss/modelid");
            }
            Logger.Log("value: " + modelID);
            return modelID;
        }

    }
}
