/*
 * Starts TV video for the home screen in two ways. PlayContent sets the preview source for an
 * action type and may then send an MBR channel number or fire an HTTP GET. SelectContent handles a
 * full-screen selection. It first checks that home owns the full screen and that the TVPlus app is
 * ready, and may switch the TV mode. It then launches tv-viewer through ChangeSource, records the
 * current source and, unless the content is already playing or auto-tuning, sends an STB channel
 * key or an HTTP request. DecodeChToMajorMinor and DoHttpRequestAsync are helpers used by both
 * paths. The only shared state is the lazily cached static isHbbtvSupportTVPlus flag, which
 * decides whether the HbbTV app is launched after tv-viewer.
 */
using System;
using System.Net.Http;
using System.Globalization;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System.Mbr;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Reached through Singleton&lt;TuneManager&gt;; apart from the timeout constant it keeps no
    /// per-instance state, so the one instance can serve any number of calls.
    /// </summary>
    internal class TuneManager : Singleton<TuneManager>
    {
        /// <summary>
        /// Null means the config has not been read yet; the first get of IsHbbtvSupportTVPlus fills
        /// it, and the value is kept for the rest of the process.
        /// </summary>
        private static bool? isHbbtvSupportTVPlus;

        /// <summary>
        /// HTTP request timeout time in milliseconds
        /// </summary>
        private readonly int HTTP_REQUEST_TIMEOUT_MS = 10000;

        public TuneManager()
        {
        }

        /// <summary>
        /// Returns nothing; every exception, including a bad channel id parsed in SetPreviewSource,
        /// is logged here and swallowed, and in that case the [After] timing log is skipped.
        /// </summary>
        public void PlayContent(ActionType actionType, Tizen.TV.Broadcast.TVService.Types.Source sourceType, string actionData)
        {
            try
            {
                FSLogger.CheckTimeC("[Before] ActionType: %s1, SourceType: %s2, ActionData: %s3", s1: FSLogger.GetEnumName(actionType), s2: FSLogger.GetEnumName(sourceType), s3: actionData);
                // The power guard runs only for a defined source when the supervise-type config
                // reads 0; if the TV power state is then Off, nothing is tuned. An Undefined
                // source skips the guard entirely.
                if (sourceType != Source.Undefined)
                {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.ID_CBHM_I_HOME_SUPERVISE_TYPE, out int superviseType);
                    if (superviseType == 0)
                    {
                        FSPowerManager powerManager = new FSPowerManager();
                        FSPowerManager.State powerState = powerManager.PowerState();
                        if (powerState == FSPowerManager.State.Off)
                        {
                            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STRING_CBHM_I_HOME_CURRENT_FULLSCREEN_APPID, out string appId);
                            FSLogger.ErrorC("[END] Invalid Autoplay. current_fullscreen_appid:%s1, firstscreen_state:%d1, power: %s2"
                                , s1: appId, d1: superviseType, s2: FSLogger.GetEnumName(powerState));
                            return;
                        }
                    }
                }

                switch (actionType)
                {
                    // Always uses Source.Tv whatever sourceType says, and passes actionData as the
                    // channel id, which SetPreviewSource parses as an unsigned number.
                    case ActionType.TunnerRequest:
                        SetPreviewSource(Source.Tv, actionData);
                        break;
                    case ActionType.MbrRequest:
                        // The bool from SetPreviewSource is ignored, so the channel number below
                        // is still sent when setting the preview fails.
                        SetPreviewSource(sourceType);
                        {
                            if (!string.IsNullOrEmpty(actionData))
                            {
                                // mbr service
                                DecodeChToMajorMinor(actionData, out int mbrMajor, out int mbrMinor);
                                FSLogger.InfoC("SendChannelNumberWithSourceTypeNoChangeSource %s1, %d1-%d2", s1: FSLogger.GetEnumName(sourceType), d1: mbrMajor, d2: mbrMinor);
                                // For example, actionData "7-2" gives major 7 and minor 2, sent
                                // with the source enum cast to its int value.
                                Mbr.SendChannelNumberWithSourceTypeNoChangeSource(mbrMajor, mbrMinor, (int)sourceType);
                            }
                        }
                        break;
                    case ActionType.HttpRequest:
                        SetPreviewSource(sourceType);
                        {
                            if (!string.IsNullOrEmpty(actionData))
                            {
                                // Not awaited: the GET runs in the background, so the [After] log
                                // below is usually written before any response arrives.
                                DoHttpRequestAsync(actionData);
                            }
                        }
                        break;
                    // Preview only, with no action data. ActionType values not listed in this
                    // switch do nothing at all.
                    case ActionType.Unknown:
                        SetPreviewSource(sourceType);
                        break;
                }
                FSLogger.CheckTimeC("[After] ActionType: %s1, SourceType: %s2, ActionData: %s3", s1: FSLogger.GetEnumName(actionType), s2: FSLogger.GetEnumName(sourceType), s3: actionData);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Returns true only when the source-control API returns 1; negative enum values are
        /// rejected before any control is created, and an empty actionID picks the overload without
        /// a channel id.
        /// </summary>
        private bool SetPreviewSource(Source source, string actionID = "")
        {
            FSLogger.InfoC("source : %s1", s1: FSLogger.GetEnumName(source));
            if ((int)source <= -1)
            {
                FSLogger.ErrorC("Invalid source type. Do not SetPreviewSource! [%s1]", s1: FSLogger.GetEnumName(source));
                return false;
            }

            using (new CheckTime($"SetPreviewSource {source},{actionID}"))
            {
                int ret = -1;
                // The control is created for the main profile, screen 0, and disposed by the using
                // block right after the single call.
                using (ISourceControl sc = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
                {
                    if (!string.IsNullOrEmpty(actionID))
                    {
                        // NumberStyles.Any lets whitespace, signs and separators through, but text
                        // that is not a valid ulong still throws, and the exception leaves this
                        // method for the caller to handle.
                        ret = sc.SetPreviewSource(source, ulong.Parse(actionID, NumberStyles.Any, CultureInfo.InvariantCulture), "com.quavilor.tv.csfs");
                    }
                    else
                    {
                        ret = sc.SetPreviewSource(source, "com.quavilor.tv.csfs");
                    }

                    FSLogger.InfoC("SetPreviewSource[%s1|%s2], ret[%d1]",
                        s1: FSLogger.GetEnumName(source),
                        s2: actionID,
                        d1: ret);
                }

                // The return is inside both using blocks, so the control and the CheckTime timer
                // are disposed after ret is read.
                return ret == 1;
            }
        }

        /// <summary>
        /// <para> Decode chNumber to major and minor value </para>
        /// </summary>
        private void DecodeChToMajorMinor(string chNumber, out int major, out int minor)
        {
            // "-" takes precedence over "." and a separator only counts past index 0: "11-3" and
            // "11.3" both give 11/3, "11" gives 11/0, "-5" gives -5/0, and "7--1" gives 7/-1.
            int idx_line, idx_point;
            try
            {
                idx_line = chNumber.IndexOf("-", StringComparison.InvariantCulture);
                idx_point = chNumber.IndexOf(".", StringComparison.InvariantCulture);
                if (idx_line > 0)
                {
                    major = int.Parse(chNumber.Substring(0, idx_line), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(idx_line + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else if (idx_point > 0)
                {
                    major = int.Parse(chNumber.Substring(0, idx_point), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(idx_point + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else
                {
                    major = int.Parse(chNumber, NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = 0;
                }
            }
            catch (Exception e)
            {
                // Any parse failure resets both outputs, even when major already parsed. For
                // example "5-" fails on the empty minor, as do a null or non-numeric string, and
                // all give 0/0.
                FSLogger.Error(e);
                major = 0;
                minor = 0;
            }

            FSLogger.DebugC("chNumber[%s1] --> major[%d1], minor[%d2]", s1: chNumber, d1: major, d2: minor);
        }

        /// <summary>
        /// async void, so callers cannot await or observe it; only the status code is logged, the
        /// body is never read, and a new HttpClient is made and disposed for each call.
        /// </summary>
        private async void DoHttpRequestAsync(string url)
        {
            FSLogger.ErrorC("[HTTP RequestAsync] %s1", s1: url);
            try
            {
                using (HttpClient httpClient = new HttpClient() { Timeout = TimeSpan.FromMilliseconds(HTTP_REQUEST_TIMEOUT_MS) })
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    HttpResponseMessage response = await httpClient.SendAsync(request);

                    FSLogger.ErrorC("[HTTP RESPONSE] StatusCode: %s1", s1: FSLogger.GetEnumName(response.StatusCode));
                }
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// set antennamode sourcemode of targetsource in originsource
        /// if already targetsource, pass
        /// <para/> - 1. Check current tvmode and tvmode for targetsource.
        /// <para/> - 2. SetTvMode with app class.
        /// </summary>
        private bool CheckAndChangeTvModeForTVPlus(HomeVideoSourceData data)
        {
            // Returns true only when a mode switch was attempted and succeeded. It returns false
            // when the current mode can't be read, when no switch is needed, or when the switch
            // fails or times out.
            if (!Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out TvMode curTvMode))
            {
                FSLogger.ErrorC("Failed to get current tvmode");
                return false;
            }

            TvMode tvModeHavingChannels = null;
            // A -1 in either field means the data carries no mode. In that case TVServiceManager
            // is asked for the mode used for TVPlusReal, and if it leaves the mode null, no switch
            // is attempted.
            if ((int)data.TVPlusAntennaMode != -1 && (int)data.TVPlusServiceMode != -1)
            {
                tvModeHavingChannels = new TvMode(data.TVPlusAntennaMode, data.TVPlusServiceMode);
            }
            else
            {
                Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.TVPlusReal, out tvModeHavingChannels);
            }

            if (tvModeHavingChannels != null && curTvMode != tvModeHavingChannels)
            {
                FSLogger.ErrorC("TvMode for %s1: %s2/%s3", s1: data.action_play_url, s2: FSLogger.GetEnumName(tvModeHavingChannels.antennaMode), s3: FSLogger.GetEnumName(tvModeHavingChannels.serviceMode));

                // Do SetTvMode
                int success = 0;
                // SetTvMode runs under FSTimeoutCall with a 5000 ms limit; success is written by
                // the lambda, so a timed-out call leaves it at 0 and timeoutRet false.
                bool timeoutRet = FSTimeoutCall.Run<object>(o =>
                {
                    using (IServiceNavigation sn = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
                    {
                        // A numeric action_play_url is treated as a channel id to tune to along
                        // with the mode change; anything else changes the mode only.
                        if (ulong.TryParse(data.action_play_url, NumberStyles.Any, CultureInfo.InvariantCulture, out ulong originChannelId))
                        {
                            FSLogger.ErrorC("SetTvMode %s1, %s2 and tune to %s3", s1: FSLogger.GetEnumName(tvModeHavingChannels.antennaMode), s2: FSLogger.GetEnumName(tvModeHavingChannels.serviceMode), s3: originChannelId.ToString());
                            success = sn.SetTvMode(tvModeHavingChannels, originChannelId, DB.PACKAGE_NAME);
                        }
                        else
                        {
                            FSLogger.ErrorC("SetTvMode to %s1, %s2", s1: FSLogger.GetEnumName(tvModeHavingChannels.antennaMode), s2: FSLogger.GetEnumName(tvModeHavingChannels.serviceMode));
                            success = sn.SetTvMode(tvModeHavingChannels, DB.PACKAGE_NAME);
                        }
                    }
                }, null, 5000);

                if (success != 1 || !timeoutRet)
                {
                    FSLogger.ErrorC("Fail to SetTvMode. ret: %d1, timeoutRet: %s1", success, s1: timeoutRet ? "T" : "F");
                    return false;
                }

                return true;
            }

            return false;
        }

        private bool ChangeSource(HomeVideoSourceData data, bool isPlayed, bool retry = false)
        {
            // An Undefined source is only logged; tv-viewer is still launched, without a source
            // change.
            if (data.source == Source.Undefined)
            {
                FSLogger.ErrorC("SourceType is Undefined !!! Launch tv-viewer without change_source");
            }

            FSLogger.ErrorC("Changing Source >>>>> %s1/%s2 (isTVPlus:%s3, action_play_url: %s4)"
                , s1: FSLogger.GetEnumName(data.source)
                , s2: FSLogger.GetEnumName(data.mbrIndex)
                , s3: data.isTVPlus ? "T" : "F"
                , s4: data.action_play_url);

            // Set before launching so that code reading PreviousFullScreenApp sees the tv-viewer
            // launch as the origin.
            Singleton<TVServiceController>.GetInstance().PreviousFullScreenApp = "Launch_TVViewer";
            var launchData = data.GetLaunchData();
            launchData.Add("__K_EX_FORCE_BOOST", "enable");

            // With retry there are at most two launch attempts: 2 → rejected → 1 → rejected → 0
            // and the loop ends. It also stops at once if home is no longer the full-screen app,
            // and HbbTV is started only after an accepted launch.
            if (retry)
            {
                int retry_cnt = 2;
                while (retry_cnt > 0)
                {
                    if (AppLauncher.LaunchAppWithResult("org.tizen.tv-viewer", launchData, false))
                    {
                        if (IsHbbtvSupportTVPlus && CheckTargetSourceIsTVPlus(data))
                        {
                            LaunchHbbTV();
                        }

                        break;
                    }
                    else
                    {
                        if (!HomeVideoUtil.IsCurrentFullScreen())
                        {
                            FSLogger.ErrorC("Current full screen is not home!");
                            break;
                        }

                        FSLogger.ErrorC("[%d1] Launch Reject!!!", retry_cnt);
                        retry_cnt--;
                    }
                }
            }
            else
            {
                // Without retry the launch result is not checked, so HbbTV may be started even if
                // tv-viewer did not come up.
                AppLauncher.LaunchApp("org.tizen.tv-viewer", launchData, false);
                if (IsHbbtvSupportTVPlus && CheckTargetSourceIsTVPlus(data))
                {
                    LaunchHbbTV();
                }
            }

            return true;
        }

        /// <summary>
        /// Steps run in order: foreground check, auto-tune timer reset, TVPlus readiness, source
        /// change, CurrentSource update, then channel key or HTTP request. A false return means
        /// nothing was launched, or ChangeSource reported failure.
        /// </summary>
        public bool SelectContent(HomeVideoSourceData data, bool isPlayed, bool autoTune)
        {
            FSLogger.InfoC("ActionType: %s1, Source: %s2/%s3, isTVPlus: %s4",
                s1: FSLogger.GetEnumName(data.action_type),
                s2: FSLogger.GetEnumName(data.source),
                s3: FSLogger.GetEnumName(data.mbrIndex),
                s4: data.isTVPlus ? "T" : "F");
            FSLogger.InfoC("ActionData: %s1, autoTune: %s2, isPlayed: %s3",
                s1: data.action_play_url,
                s2: autoTune ? "T" : "F",
                s3: isPlayed ? "T" : "F");

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STRING_CBHM_I_HOME_CURRENT_FULLSCREEN_APPID, out string curFullScreenAppId);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.STRING_CBHM_I_HOME_APPLICATION_ID, out string HomeAppID);
            // An empty current full-screen id counts as home, so selection goes ahead.
            if (!string.IsNullOrEmpty(curFullScreenAppId) && curFullScreenAppId != HomeAppID)
            {
                FSLogger.ErrorC("SKip to select [%s1|%s2]. current full screen app is not Home",
                    s1: FSLogger.GetEnumName(data.source),
                    s2: data.action_play_url);
                return false;
            }

            Singleton<AutoTuneTimeManager>.GetInstance().SetToDefaultTime();

            // A missing or still-installing TVPlus app stops the selection. The result of the mode
            // change is ignored, so the launch proceeds even if SetTvMode failed.
            if (data.isTVPlus)
            {
                if (!HomeVideoUtil.TVPlusIsInstalled())
                {
                    FSLogger.ErrorC("SKip to select [%s1|%s2]. TVPlus is not installed",
                        s1: FSLogger.GetEnumName(data.source),
                        s2: data.action_play_url);
                    return false;
                }
                else if (HomeVideoUtil.TVPlusIsInstalling())
                {
                    FSLogger.ErrorC("SKip to select [%s1|%s2]. TVPlus is installing",
                        s1: FSLogger.GetEnumName(data.source),
                        s2: data.action_play_url);
                    return false;
                }
                else if (data.HasValidActionPlayUrl())
                {
                    CheckAndChangeTvModeForTVPlus(data);
                }
            }

            if (!ChangeSource(data, isPlayed, autoTune))
            {
                FSLogger.ErrorC("Failed to change source [%s1|%s2]",
                    s1: FSLogger.GetEnumName(data.source),
                    s2: data.action_play_url);
                return false;
            }

            // An Undefined source leaves the previously recorded CurrentSource unchanged.
            if (data.source != Source.Undefined)
            {
                Singleton<TVServiceController>.GetInstance().CurrentSource = data.source;
            }

            // Content already playing needs no channel key; the launch alone is enough, and the
            // call reports success.
            if (isPlayed)
            {
                FSLogger.ErrorC("Do NOT Send Channel KEY. %s1, %s2/%s3, %s4, autoTune: %s5",
                    s1: FSLogger.GetEnumName(data.action_type),
                    s2: FSLogger.GetEnumName(data.source),
                    s3: FSLogger.GetEnumName(data.mbrIndex),
                    s4: data.action_play_url,
                    s5: autoTune ? "T" : "F");
                return true;
            }

            // Auto-tune skips this step. Only MbrRequest and HttpRequest act here; TunnerRequest
            // and other types do nothing further.
            if (data.HasValidActionPlayUrl() && !autoTune)
            {
                switch (data.action_type)
                {
                    case ActionType.MbrRequest:
                        DecodeChToMajorMinor(data.action_play_url, out int mbrMajor, out int mbrMinor);
                        // A negative minor is clamped, so "7--1" decoded as 7/-1 is sent as 7/0.
                        mbrMinor = (mbrMinor < 0) ? 0 : mbrMinor;
                        Singleton<MbrManager>.GetInstance().SendSTBChannelKey(data.source, mbrMajor, mbrMinor);
                        break;
                    case ActionType.HttpRequest:
                        DoHttpRequestAsync(data.action_play_url);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// True unless the config marks the TVPlus app as a standalone type. It is read once and
        /// cached in isHbbtvSupportTVPlus, so later config changes are not seen.
        /// </summary>
        public static bool IsHbbtvSupportTVPlus
        {
            get
            {
                if (isHbbtvSupportTVPlus == null)
                {
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.BOOL_CBHM_I_STANDALONE_TYPE_SUPPORT, out bool isTvplusStandaloneType);
                    FSLogger.DebugC("TVPlusStandaloneTypeSupport: %s1", s1: isTvplusStandaloneType ? "T" : "F");
                    isHbbtvSupportTVPlus = !isTvplusStandaloneType;
                }

                return (bool)isHbbtvSupportTVPlus;
            }
        }

        /// <summary>
        /// Fire-and-forget: the reply callback is null, so whether the HbbTV app actually started
        /// is never known. Exceptions are logged by message only.
        /// </summary>
        private static void LaunchHbbTV()
        {
            try
            {
                AppControl appControl = new AppControl
                {
                    ApplicationId = "org.tizen.hbbtv",
                };
                appControl.ExtraData.Add("TVPLUS_APP_DIRECT_LAUNCH", "enable");
                AppControl.SendLaunchRequestAsync(appControl, null);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// The data's isTVPlus flag is checked first. A null data or an Undefined source falls back
        /// to the last-service setting, and any other defined source returns false.
        /// </summary>
        internal static bool CheckTargetSourceIsTVPlus(HomeVideoSourceData data)
        {
            if (data == null)
            {
                return IsLastServiceTVPlus();
            }

            if (data.isTVPlus)
            {
                // TV Plus is in first order
                return true;
            }

            if (data.source == Source.Undefined)
            {
                return IsLastServiceTVPlus();
            }

            return false;
        }

        internal static bool IsLastServiceTVPlus()
        {
            // Only the exact value "vc-service" in db/boot/last_service counts as TVPlus.
            string strLastServicce = Vconf.GetString("db/boot/last_service");
            if (strLastServicce.Equals("vc-service"))
            {
                return true;
            }
            return false;
        }
    }
}
