/*
 * Answers two questions about TV sound output routes given as numeric strings: can a route be
 * offered now, with the display name to show for it, and how to switch to it.
 * IsAvailalbeSoundOutput parses the route and hands it to one private Get...Data helper per route.
 * Each helper checks hardware feature flags, vconf keys or connected-device lists before building
 * a name from resource text. SetSoundOutput applies a route through the audio, HDMI-CEC or
 * Bluetooth APIs. The static feature properties read system_info once and cache the result in
 * nullable fields that the helpers share, and both public methods log every exception instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.System.Hdmicec;
using QuickLaunch.System;

namespace QuickLaunch.Common
{
    public class SettingSoundOutput : Singleton<SettingSoundOutput>
    {
        /// <summary>
        /// Parses the route with NumberStyles.Any and invariant culture, so " 3 " yields 3. The int
        /// is cast to SoundTvOutputRoute without a range check, so a number that matches no member
        /// falls into the final else branch and is passed to SoundManagerSetSpeakerSelection
        /// unchanged. A parse failure is logged and nothing is switched.
        /// </summary>
        public void SetSoundOutput(string route)
        {
            try
            {
                SoundTvOutputRoute sound_route = (Tizen.TV.Multimedia.SoundTvOutputRoute)int.Parse(route, NumberStyles.Any, CultureInfo.InvariantCulture);
                Log.E($"speakerSelection : {sound_route}");
                if (sound_route == SoundTvOutputRoute.TvOutputReceiver)
                {
                    // The receiver is switched on over HDMI-CEC before the speaker selection is
                    // changed to it.
                    HdmiCec.CecSetReceiverOn();
                    Audio.SoundManagerSetSpeakerSelection(sound_route);
                }
                else if (sound_route == SoundTvOutputRoute.TvOutputBluetooth)
                {
                    // Bluetooth does not go through SoundManagerSetSpeakerSelection here; the
                    // route depends on BluetoothAudio reconnecting the last connected speakers.
                    var BtAudio = new BluetoothAudio();
                    BtAudio.ConnectLastBluetoothSpeakers(false);
                }
                else
                {
                    Audio.SoundManagerSetSpeakerSelection(sound_route);
                    if (sound_route == SoundTvOutputRoute.TvOutputExternalOut)
                    {
                        // Only the external-out route also clears master mute, and only after the
                        // selection has been set.
                        Audio.SoundManagerSetMasterMute(false);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.E("SetSoundOutput Fail: " + ex.Message);
            }
        }
        /// <summary>
        /// Returns true only when the helper for the route reports the device as usable, and
        /// deviceName carries the text to show. The default case and any exception leave the result
        /// false with an empty name. curRoute is parsed only in the Bluetooth case, so other routes
        /// accept any curRoute text.
        /// </summary>
        public bool IsAvailalbeSoundOutput(string soundRoute, string curRoute, out string deviceName)
        {
            bool ret = false;
            deviceName = "";
            try
            {
                Tizen.TV.Multimedia.SoundTvOutputRoute speakerSelection = (Tizen.TV.Multimedia.SoundTvOutputRoute)int.Parse(soundRoute, NumberStyles.Any, CultureInfo.InvariantCulture);
                // Every helper that takes a second bool gets false here, so names come from actual
                // device data rather than fixed generic labels.
                switch (speakerSelection)
                {
                    case  SoundTvOutputRoute.TvOutputSpeaker :
                            {
                                ret = GetTVSpeakerData(out deviceName);
                                break;
                            }
                    case SoundTvOutputRoute.TvOutputExternalOut:
                            {
                                ret = GetExternalSpeakerData(out deviceName, false);
                                break;
                            }
                    case SoundTvOutputRoute.TvOutputReceiver:
                            {
                                ret = GetReceiverData(out deviceName, false);
                                break;
                            }
                    case SoundTvOutputRoute.TvOutputBluetooth:
                            {
                                int currentRoute = int.Parse(curRoute, NumberStyles.Any, CultureInfo.InvariantCulture);
                                // Bluetooth is reported unavailable while the current route is
                                // SoundShare, without querying remembered speakers. For example, a
                                // curRoute equal to the SoundShare value returns false even if a
                                // speaker is stored.
                                if ((int)SoundTvOutputRoute.TvOutputSoundShare == currentRoute)
                                {
                                    Log.E("[BT] Curent Sound Output : SoundTvOutputSoundShare");
                                    ret = false;
                                }
                                else
                                {
                                    ret = GetBtDeviceData(out deviceName, false);
                                }
                                break;
                            }
                    // The six dual-output routes share one helper, which maps the route to a
                    // DualType and compares it with the stored collaboration type.
                    case SoundTvOutputRoute.TvOutputSymphony1Hdmi:
                    case SoundTvOutputRoute.TvOutputSymphony1Spdif:
                    case SoundTvOutputRoute.TvOutputSymphony1Wifi:
                    case SoundTvOutputRoute.TvOutputSoundShareHdmi:
                    case SoundTvOutputRoute.TvOutputSoundShareSpdif:
                    case SoundTvOutputRoute.TvOutputSoundShareWifi:
                            {
                                ret = GetDualSpeakerData(speakerSelection, out deviceName);
                                break;
                            }
                    case SoundTvOutputRoute.TvOutputHeadphone:
                            {
                                ret = GetHeadPhoneData(out deviceName);
                                break;
                            }
                    case SoundTvOutputRoute.TvOutputConnectWithExternalAudio:
                            {
                                ret = GetLineOutSpeakerData(out deviceName);
                                break;
                            }
                    case SoundTvOutputRoute.TvOutputUsbsound:
                            {
                                ret = GetUsbDeviceData(out deviceName, false);
                                break;
                            }
                    // An unknown route number lands here, and the method returns false with an
                    // empty name.
                    default:
                    {
                        Log.E("sound route Error ({speakerSelection})!!!!");
                        break;
                    }

                };
            }
            catch (Exception ex)
            {
                Log.E("SetSoundOutput Fail: " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Each feature property uses the same cache: null means not yet read, and the first
        /// successful read is stored in the static field. An exception returns a default without
        /// storing it, so the next access tries the read again.
        /// </summary>
        private static bool? isProjector = null;
        public static bool IsProjector
        {
            get
            {
                try
                {
                    if (!isProjector.HasValue)
                    {
                        isProjector = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
                        Log.E($"Projector?: {isProjector}");
                    }
                    return isProjector.Value;
                }
                catch (Exception ex)
                {
                    Log.E("Exception : " + ex.Message);
                    // Falls back to treating the device as a non-projector, which makes
                    // GetTVSpeakerData pick the TV speaker string.
                    return false;
                }
            }
        }

        private static bool? flagSupportInternalSpeaker = null;
        public static bool FlagSupportInternalSpeaker
        {
            get
            {
                try
                {
                    if (!flagSupportInternalSpeaker.HasValue)
                    {
                        flagSupportInternalSpeaker = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/internal_speaker_supported");
                        Log.E($" TV Speaker ? {flagSupportInternalSpeaker}");
                    }
                    return flagSupportInternalSpeaker.Value;
                }
                catch (Exception ex)
                {
                    Log.E("Exception : " + ex.Message);
                    // Unlike the other flags, a failed read assumes the internal speaker exists.
                    return true;
                }
            }
        }

        private static bool? flagSupportLineOut = null;
        public static bool FlagSupportLineOut
        {
            get
            {
                try
                {
                    if (!flagSupportLineOut.HasValue)
                    {
                        flagSupportLineOut = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.hp_lineout_common_jack_support");
                        Log.E($"LineOut ? {flagSupportLineOut}");
                    }
                    return flagSupportLineOut.Value;
                }
                catch (Exception ex)
                {
                    Log.E("Exception : " + ex.Message);
                    // A failed read gives false, which lets GetHeadPhoneData continue past its
                    // line-out check and makes GetLineOutSpeakerData reject the line-out route.
                    return false;
                }
            }
        }
        private static int? hpLineOutValue = null;
        public static int HPLineOutValue
        {
            get
            {
                try
                {
                    if (!hpLineOutValue.HasValue)
                    {
                        hpLineOutValue = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.mrt_hp_line");
                        Log.E($"hpLineOutValue ? {hpLineOutValue}");
                    }
                    return hpLineOutValue.Value;
                }
                catch (Exception ex)
                {
                    Log.E("Exception : " + ex.Message);
                    // A failed read yields 0, which GetHeadPhoneData accepts and
                    // GetExternalSpeakerData treats as no separate audio out.
                    return 0;
                }
            }
        }

        private static bool? flagSupportSpdif = null;
        public static bool FlagSupportSpdif
        {
            get
            {
                try
                {
                    if (!flagSupportSpdif.HasValue)
                    {
                        flagSupportSpdif = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/spdif_support");
                        Log.E($"flagSupportSpdif ? {flagSupportSpdif}");
                    }
                    return flagSupportSpdif.Value;
                }
                catch (Exception ex)
                {
                    Log.E("Exception : " + ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Always returns true. The chosen resource string is used as a format pattern, with the
        /// product device name inserted at its placeholder.
        /// </summary>
        private bool GetTVSpeakerData(out string deviceName)
        {
            string devNameOutputTvSpeaker = "";
            if (IsProjector)
            {
                devNameOutputTvSpeaker = "PJT_SID_TV_SPEAKER";
            }
            else
            {
                devNameOutputTvSpeaker = "TV_SID_MIX_CBJAN_SPEAKER";
            }

            deviceName = string.Format(ResourceUtil.Text(devNameOutputTvSpeaker), QuickLaunch.Config.EnvironmentConfig.ProductDeviceName);
            Log.I(deviceName);
            return true;
        }

        /// <summary>
        /// Picks the name in this order: with the flag set, a fixed optical label; otherwise a
        /// remembered external speaker name from vconf, wrapped in a mix string when that resource
        /// exists; otherwise a label chosen from the line-out value and SPDIF support. Always
        /// returns true, so this route is offered even when no device name is known.
        /// </summary>
        private bool GetExternalSpeakerData(out string deviceName, bool bUseBixbyDevName)
        {
            string opticalName = "";
            deviceName = "";

            try
            {
                // A failed read only logs and leaves opticalName empty, which moves on to the
                // feature-based labels below.
                opticalName = Vconf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
            }
            catch (Exception ex)
            {
                Log.E("Exception : " + ex.Message);
            }

            Log.E("opticalName: " + opticalName);
            if (bUseBixbyDevName)
            {
                deviceName = ResourceUtil.Text("TV_SID_OPTICAL_SLK_OUTPUT");
                return true;
            }

            if (!string.IsNullOrEmpty(opticalName))
            {
                string opticalMixWithDeviceName = ResourceUtil.Text("TV_SID_SOUND_MIX_OPTICAL");
                if (string.IsNullOrEmpty(opticalMixWithDeviceName))
                {
                    Log.E("OpticalMixWithDeviceName is null");
                    deviceName = opticalName;
                    return true;
                }
                deviceName = string.Format(opticalMixWithDeviceName, opticalName);
                return true;
            }

            bool supportAudioOut = true;
            // An HPLineOutValue of 0 or 2 means no separate audio out. Traced: SPDIF supported
            // with value 0 gives the receiver-type mix holding the optical label; SPDIF supported
            // with value 1 leaves the name empty; no SPDIF with value 1 gives the audio-out label;
            // no SPDIF with value 2 leaves it empty.
            if (HPLineOutValue == 2 || HPLineOutValue == 0)
            {
                supportAudioOut = false;
            }
            if (FlagSupportSpdif)
            {
                if (!supportAudioOut)
                {
                    deviceName = string.Format(ResourceUtil.Text("TV_SID_SOUND_MIX_CBAUG_RECEIVER_TIYPE"),
                        ResourceUtil.Text("TV_SID_OPTICAL_SLK_OUTPUT"));
                }
            }
            else
            {
                if (supportAudioOut)
                {
                    deviceName = ResourceUtil.Text("TV_SID_AUDIO_OUT");
                }
            }

            // Catches both empty outcomes above, and any empty resource string, by falling back to
            // the combined audio-out/optical label.
            if ((string.IsNullOrEmpty(deviceName)))
            {
                deviceName = ResourceUtil.Text("TV_SID_AUDIO_OUT_OPTICAL");
            }

            Log.I("Optical: {supportOptical} {supportAudioOut} --> {deviceName}");
            return true;
        }

        /// <summary>
        /// Headphone is offered only on models without the shared line-out jack, only with
        /// HPLineOutValue 0, and only when the earjack vconf reads exactly 1. Each failed condition
        /// returns false with an empty name.
        /// </summary>
        private bool GetHeadPhoneData(out string deviceName)
        {
            int jackStatus = -1;
            deviceName = "";

            if (FlagSupportLineOut)
            {
                Log.E("FlagSupportLineOut: True");
                return false;
            }

            try
            {
                if (HPLineOutValue !=  0)
                {
                    Log.E($"mrt_hp_line False : {hpLineOutValue}");
                    return false;
                }

                // An exception from the earjack read returns false. A read that succeeds with any
                // value other than 1 is rejected below.
                Vconf.GetInt("memory/sysman/earjack", out jackStatus);
            }
            catch (Exception ex)
            {
                Log.E("Fail: " + ex.Message);
                return false;
            }

            if (jackStatus != 1)
            {
                Log.E($"False {jackStatus}");
                return false;
            }

            deviceName = ResourceUtil.Text("SID_HEADPHONE");
            Log.E($"HeadPhone : hpLineOutValue= {hpLineOutValue}   jackStatus= {jackStatus}");
            return true;
        }

        /// <summary>
        /// Mirrors the headphone check: it requires the shared line-out jack flag and the same
        /// earjack value of 1, then shows the audio-out label. The vconf read here is outside any
        /// try, so an exception reaches IsAvailalbeSoundOutput's catch, which also yields false.
        /// </summary>
        private bool GetLineOutSpeakerData(out string deviceName)
        {
            deviceName = "";

            if (!FlagSupportLineOut)
            {
                Log.E("FlagSupportLineOut false");
                return false;
            }

            int jackStatus = -1;
            if (jackStatus != 1)
            {
                Vconf.GetInt("memory/sysman/earjack", out jackStatus);
            }

            if (jackStatus != 1)
            {
                Log.E($"jackStatus {jackStatus}");
                return false;
            }

            deviceName = ResourceUtil.Text("TV_SID_AUDIO_OUT");

            return true;
        }

        /// <summary>
        /// Has two gates: the show_symphony vconf bool must be true, and the stored collaboration
        /// type must equal the DualType mapped from the route. For example, TvOutputSymphony1Wifi
        /// maps to DualType.Wifi and passes only if the stored int equals (int)DualType.Wifi.
        /// </summary>
        private bool GetDualSpeakerData(SoundTvOutputRoute route, out string deviceName)
        {
            deviceName = "";
            bool isSymphonySupport = false;
            Vconf.GetBool("db/ssc/show_symphony", out isSymphonySupport);
            if (!isSymphonySupport)
            {
                Log.E("symphony is not available");
                return false;
            }

            int vconfDualType = -1;
            if (Vconf.GetInt("db/ssc/display_3dcollaboration_supported", out vconfDualType) != 0)
            {
                // A failed read is only logged; the comparison below still runs with whatever
                // value the out parameter holds.
                Log.E("Get Vconf db/ssc/display_3dcollaboration_supported failed");
            }

            // Routes outside the six cases keep DualType.None, but IsAvailalbeSoundOutput calls
            // this only for those six.
            DualType dualType = DualType.None;
            switch (route)
            {
                case SoundTvOutputRoute.TvOutputSymphony1Hdmi:
                    dualType = DualType.HDMI;
                    break;
                case SoundTvOutputRoute.TvOutputSymphony1Spdif:
                    dualType = DualType.Optical;
                    break;
                case SoundTvOutputRoute.TvOutputSymphony1Wifi:
                    dualType = DualType.Wifi;
                    break;
                case SoundTvOutputRoute.TvOutputSoundShareHdmi:
                    dualType = DualType.SoundFrame;
                    break;
                case SoundTvOutputRoute.TvOutputSoundShareSpdif:
                    dualType = DualType.HDMIBass;
                    break;
                case SoundTvOutputRoute.TvOutputSoundShareWifi:
                    dualType = DualType.OpticalBass;
                    break;
            };

            if (vconfDualType != (int)dualType)
            {
                Log.E($" {vconfDualType} ! = {dualType}");
                return false;
            }

            deviceName = ResourceUtil.Text("TV_SID_SBAR_CAMAR_Q_SYMPHONY");
            return true;
        }

        /// <summary>
        /// The receiver vconf string is split on newlines with empty lines dropped, and its first
        /// token is an integer connection type; type 1 excludes the receiver. For example,
        /// "0\nAVR\nx" gives three tokens and the name "AVR". Any token count other than 3 or 4
        /// falls back to the literal "Receiver" but still returns true.
        /// </summary>
        private bool GetReceiverData(out string deviceName, bool bUseBixbyDevName)
        {
            deviceName = "";
            string[] tokenValue;
            try
            {
                var receiverInformation = Vconf.GetString("memory/volume-setting/receiver-device");
                if (string.IsNullOrEmpty(receiverInformation))
                {
                    Log.E("Error get vconf");
                    return false;
                }
                tokenValue = receiverInformation.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokenValue.Length <= 0)
                {
                    Log.I("receiverInformation.Length <= 0");
                    return false;
                }

                // A non-numeric first token throws, is caught below, and returns false.
                if (int.Parse(tokenValue[0], NumberStyles.Any, CultureInfo.InvariantCulture) == 1)
                {
                    Log.I("Connection Type is 1, Do not Add Receiver");
                    return false;
                }

            }
            catch (Exception ex)
            {
                Log.E("Fail: " + ex.Message);
                return false;
            }
            // The flag replaces the stored receiver name with a fixed resource label.
            if (bUseBixbyDevName)
            {
                deviceName = ResourceUtil.Text("UID_RECEIVER_2");
            }
            else
            {
                switch (tokenValue.Length)
                {
                    case 3:
                        {
                            deviceName = tokenValue[1];
                            break;
                        }
                    case 4:
                        {
                            deviceName = tokenValue[1];
                            break;
                        }
                    default:
                        {
                            Log.I("Wrong length!!!");
                            deviceName = "Receiver";
                            break;
                        }
                }
            }

            Log.I("deviceName: " + deviceName);
            return true;
        }

        /// <summary>
        /// Builds the name from the last connected speakers: one entry gives its name, and two or
        /// more give the first two names joined with "+" (e.g. "A+B"), with later entries ignored.
        /// A null or empty list returns false.
        /// </summary>
        private bool GetBtDeviceData(out string deviceName, bool bUseBixbyDevName)
        {
            deviceName = "";
            try
            {
                var BtAudio = new BluetoothAudio();
                List<LastBluetoothSpeaker> btSpeakerList = BtAudio.GetLastConnectedSpeakerInfo();

                if (btSpeakerList == null || btSpeakerList.Count == 0)
                {
                    Log.I("btSpeakerList == null || btSpeakerList.Count == 0");
                    return false;
                }

                if (bUseBixbyDevName)
                {
                    // With the flag set, the generic speaker string is formatted with the word
                    // "Bluetooth" instead of device names.
                    deviceName = string.Format(ResourceUtil.Text("TV_SID_MIX_CBJAN_SPEAKER"), "Bluetooth");
                }
                else
                {
                    if (btSpeakerList.Count == 1)
                    {
                        deviceName = btSpeakerList[0].Info.Name;
                        Log.E("IconType: " + btSpeakerList[0].Info.IconType);
                    }
                    else
                    {
                        deviceName = btSpeakerList[0].Info.Name + "+" + btSpeakerList[1].Info.Name;
                        Log.E($"{btSpeakerList.Count} {btSpeakerList[0].Info.Name}       {btSpeakerList[1].Info.Name}");
                        Log.E("IconType: " + btSpeakerList[0].Info.IconType + " , " + btSpeakerList[1].Info.IconType);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.E(ex.Message);
                return false;
            }

            Log.I(deviceName);
            return true;
        }

        /// <summary>
        /// Follows the same naming rule as Bluetooth but uses listCount from the USB sound service:
        /// 1 gives the product name, and 2 or more join the first two products with "+". A null
        /// list or a count of 0 or below returns false.
        /// </summary>
        private bool GetUsbDeviceData(out string deviceName, bool bUseBixbyDevName)
        {
            deviceName = "";
            try
            {
                int listCount = 0;
                var usbdeviceList = UsbSoundApi.UsbSoundServiceGetDeviceListInfo(out listCount);

                Log.E($"listCount = {listCount}");

                if (usbdeviceList == null || listCount <= 0)
                {
                    Log.E("usbdeviceList == null || listCount <= 0");
                    return false;
                }
                if (bUseBixbyDevName)
                {
                    deviceName = string.Format(ResourceUtil.Text("TV_SID_MIX_CBJAN_SPEAKER"), "USB");
                    return true;
                }

                if (listCount == 1)
                {
                    deviceName = usbdeviceList[0].Product;
                    return true;
                }
                else
                {
                    deviceName = usbdeviceList[0].Product + "+" + usbdeviceList[1].Product;
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.E("Fail: " + ex.Message);
                return false;
            }
        }
    }
}
