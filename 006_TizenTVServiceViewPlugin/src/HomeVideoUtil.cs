/*
 * Static helpers that answer questions about the TV's current state, such as source, signal, AV
 * status, resolution, rating and channel locks and ATSC 3.0 certificate status, and that also read
 * config flags, send a KPI event and look up one app's install state. Each TV-service query
 * creates a short-lived control object from TVServiceAPI for the main profile, uses it once and
 * disposes it. Several queries run inside FSTimeoutCall with a 5000 limit, and most failures end
 * in a fixed fallback value rather than an exception. The only shared state is the two lazily
 * cached feature values. CheckCIValid builds on GetNumberOfCI and GetAVStatus, and
 * CheckIsATSC3InsecureChannel builds on IsInsecureChannelSupport and IsATSC3CertificateInvalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.NUI;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin
{
    public static class HomeVideoUtil
    {
        /// <summary>
        /// Config keys read through FSConfigAdapter: the first two by CheckCIValid, the third by
        /// GetNoSignalWithLoadingFlag.
        /// </summary>
        public static readonly string VCONF_CI_STATUS_VALID = "db/commoninterface/ci_status_valid";
        public static readonly string VCONF_NAGSAM_STATUS_VALID = "memory/nagsam_status_valid";
        public static readonly string VCONF_NOSIGNAL_WITH_LOADING = "db/tv-viewer/replace_nosignal_with_loading";
        public static readonly uint STB_AUTO_PLAY_DELAY_TIME = 2000;
        public static readonly uint NO_SIGNAL_DISPLAY_DELAY_TIME = 1000;
        
        /// <summary>
        /// Each member has an entry in TVPlusCallerValueDic, and SetTVPlusCallerValue writes that
        /// entry's string to config.
        /// </summary>
        public enum TVPlusCallerType
        {
            RecentClick = 0,
            RecentAuto,
            RecommendationClick,
        }

        /// <summary>
        /// Checked by IsUSBRelatedApp with default string equality, so a match must be exact and
        /// case-sensitive.
        /// </summary>
        private static List<string> usbRelatedAppList = new List<string> { MyContentsAppID,
                                                                            "org.tizen.mycontent-photo-player-tv",
                                                                            "org.tizen.mycontent-video-player-tv" };

        /// <summary>
        /// Lookup used by SetTVPlusCallerValue. A TVPlusCallerType value without an entry here
        /// makes that method do nothing.
        /// </summary>
        private static Dictionary<TVPlusCallerType, string> TVPlusCallerValueDic = new Dictionary<TVPlusCallerType, string>() {
            { TVPlusCallerType.RecentClick, "eden_recent_click" },
            { TVPlusCallerType.RecentAuto, "eden_recent_auto" },
            { TVPlusCallerType.RecommendationClick, "eden_recommendation_row_click" }
        };

        /// <summary>
        /// Both stay null until their property reads the system value successfully, and they are
        /// then reused for the rest of the process.
        /// </summary>
        private static int? numOfCI;
        private static bool? isInsecureChannelSupport = null;
        private static readonly string TVPLUS_APP_ID = "3202405035480";

        public const string MyContentsAppID = "com.quavilor.tv.mycontents";

        /// <summary>
        /// Opens a source control for the main profile and the given sub id inside a CheckDeadlock
        /// scope. It returns the reported source only when the result code is OK. Any other code,
        /// or any exception, gives Source.NoConnection, so callers cannot tell a failed query from
        /// a real lack of connection.
        /// </summary>
        public static Source GetCurrentSource(ushort subid = 0)
        {
            try
            {
                using (new CheckDeadlock(nameof(ISourceControl.GetCurrentSourceInfo), nameof(GetCurrentSource)))
                using (ISourceControl m_sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, subid))
                {
                    // Seeded so that the ref argument holds a defined value even if the call
                    // leaves it untouched.
                    Source curSource = Source.NoConnection;
                    int ret = m_sourceControl.GetCurrentSourceInfo(ref curSource);
                    FSLogger.ErrorC("GetCurrentSourceInfo(Profile Main, subID:%d) ret: %d, curSource: %s",
                        subid, ret, FSLogger.GetEnumName(curSource));
                    if (ret == (int)TVServiceControlErrorType.RESULT_TV_SERVICE_CONTROL_OK)
                    {
                        return curSource;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return Source.NoConnection;
        }

        /// <summary>
        /// Checks the feature flag first, so the service query runs only when the flag is on. The
        /// flag property returns true when its read throws, so in that case the certificate check
        /// still runs.
        /// </summary>
        public static bool CheckIsATSC3InsecureChannel()
        {
            if (!IsInsecureChannelSupport) return false;

            if (IsATSC3CertificateInvalid())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fetches the ATSC 3.0 flag and the certificate tag for the current service. It returns
        /// true only when the flag is 1 and the certificate value is 0. For example, flag 1 with
        /// cert 0 gives true, flag 1 with cert 1 gives false, and flag 0 gives false. A timeout, a
        /// bad result code, a missing tag or an exception all give false.
        /// </summary>
        public static bool IsATSC3CertificateInvalid()
        {
            try
            {
                using (ServiceData data = new ServiceData())
                {
                    int ret = 0;

                    // ret is set inside the closure and read only after Run returns true. A false
                    // result from Run is logged as a timeout and answered with false.
                    if (!FSTimeoutCall.Run<object>(o =>
                    {
                        using (IServiceNavigation serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
                        {
                            CriteriaHelper helper = new CriteriaHelper();
                            helper.Fetch(ServiceDataTag.SERVICE_DATA_TAG_ATSC3_0);
                            helper.Fetch(ServiceDataTag.SERVICE_DATA_TAG_ANTENNA_SZCZ);
                            ret = serviceNavi.GetCurrentServiceInfo(helper, data);
                        }
                    }, null, 5000))
                    {
                        FSLogger.ErrorC("GetCurrentServiceData Timeout");
                        return false;
                    }

                    if (ret != (int)TVServiceControlErrorType.RESULT_TV_SERVICE_CONTROL_OK)
                    {
                        FSLogger.ErrorC("Failed GetCurrentServiceInfo. ret[%d]", ret);
                        return false;
                    }

                    if (data == null)
                    {
                        FSLogger.ErrorC("GetCurrentServiceInfo ServiceData is null");
                        return false;
                    }

                    object flagAtsc30 = data.Get(ServiceDataTag.SERVICE_DATA_TAG_ATSC3_0);
                    object is30CertValid = data.Get(ServiceDataTag.SERVICE_DATA_TAG_ANTENNA_SZCZ);
                    if (flagAtsc30 == null || is30CertValid == null)
                    {
                        FSLogger.ErrorC("Failed to get data");
                        return false;
                    }
                    FSLogger.DebugC("FlagATSC3_0: %s, ATSC30CertValid: %s", flagAtsc30.ToString(), is30CertValid.ToString());
                    // Both casts unbox the stored objects as int. If a value is boxed as some
                    // other type, the cast throws, the catch below handles it, and the method
                    // returns false.
                    bool isAtsc30 = ((int)flagAtsc30 == 1);
                    bool isCertInvalid = ((int)is30CertValid == 0);
                    return isAtsc30 && isCertInvalid;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Fetches only the locked-channel tag of the current service and returns true when its
        /// locked mode has the underlying value 1. A timeout, a bad result code or an exception
        /// gives false.
        /// </summary>
        public static bool IsCurrentChannelLocked()
        {
            try
            {
                using (ServiceData data = new ServiceData())
                {
                    int ret = 0;
                    if (!FSTimeoutCall.Run<object>(o =>
                    {
                        using (IServiceNavigation serviceNavi = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
                        {
                            CriteriaHelper helper = new CriteriaHelper();
                            helper.Fetch(ServiceDataTag.SERVICE_DATA_TAG_IS_LOCKED_CH);
                            ret = serviceNavi.GetCurrentServiceInfo(helper, data);
                        }
                    }, null, 5000))
                    {
                        FSLogger.ErrorC("GetCurrentServiceData Timeout");
                        return false;
                    }

                    if (ret != (int)TVServiceControlErrorType.RESULT_TV_SERVICE_CONTROL_OK)
                    {
                        FSLogger.ErrorC("Failed GetCurrentServiceInfo. ret[%d]", ret);
                        return false;
                    }

                    if (data == null)
                    {
                        FSLogger.ErrorC("GetCurrentServiceInfo ServiceData is null");
                        return false;
                    }

                    // A null locked mode falls back to LockedMode.UNLOCKED before the value is
                    // boxed.
                    object isLockedChannel = (LockedMode?)data?.GetLockedMode() ?? LockedMode.UNLOCKED;
                    if (isLockedChannel == null)
                    {
                        FSLogger.ErrorC("Failed to get data");
                        return false;
                    }

                    // Compares the numeric value of the mode with 1 rather than with a named
                    // member.
                    return (int)isLockedChannel == 1;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Returns the inverse of the watch flag. If the user has watched with an invalid
        /// certificate, the flag is true and the method returns false. When the query's result code
        /// is below OK, the method returns true. The call is not wrapped in try, so exceptions
        /// reach the caller.
        /// </summary>
        public static bool CheckATSC3ServiceCertWatchStatus()
        {
            bool watchInvalidCert = false;
            using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main, 0))
            {
                // The comparison uses less-than, so result codes above OK count as success.
                if (avControl.GetATSC3ServiceCertWatchStatus(ref watchInvalidCert) < (int)TVServiceControlErrorType.RESULT_TV_SERVICE_CONTROL_OK)
                {
                    FSLogger.ErrorC("can't get the status that user watch ATSC 3.0 service with invalid certificates");
                    return true;
                }
                else
                {
                    FSLogger.DebugC("watchInvalidCert: %s", watchInvalidCert ? "T" : "F");
                }
            }

            return !watchInvalidCert;
        }

        /// <summary>
        /// With no CI slots, or when the slot count could not be read (it is 0 then), this returns
        /// true without any AV query. Otherwise it returns false only when the AV status is
        /// SCRAMBLED and either config flag is false. For example, SCRAMBLED with CI valid and
        /// nagsam invalid gives false.
        /// </summary>
        public static bool CheckCIValid()
        {
            if (GetNumberOfCI <= 0)
            {
                return true;
            }

            var curAvStatus = GetAVStatus();
            // The success results of GetConfigBool are ignored, so whatever the out values hold is
            // used as is.
            FSConfigAdapter.GetInstance().GetConfigBool(VCONF_CI_STATUS_VALID, out bool isCIValid);
            FSConfigAdapter.GetInstance().GetConfigBool(VCONF_NAGSAM_STATUS_VALID, out bool isNagsamValid);
            FSLogger.InfoC("avStatus: %s, ciValid: %s, nagsamValid: %s", FSLogger.GetEnumName(curAvStatus),
                                                                    isCIValid ? "T" : "F", isNagsamValid ? "T" : "F");
            if (curAvStatus == AVStatus.SCRAMBLED && (!isCIValid || !isNagsamValid))
            {
                FSLogger.DebugC("ci status is false and avStatus is scrambled");
                return false;
            }
            return true;
        }

        public static bool GetNoSignalWithLoadingFlag()
        {
            // The non-short-circuit & evaluates both operands, so the result is true only when the
            // read reports success and the stored value is true.
            return FSConfigAdapter.GetInstance().GetConfigBool(VCONF_NOSIGNAL_WITH_LOADING, out bool loadingFlag) & loadingFlag;
        }

        /// <summary>
        /// Starts from NO_SIGNAL, and the result code is only logged, so a failed query returns
        /// whatever is left in the ref variable. With withSource, the current source is also read
        /// and written to TVServiceController.CurrentSource, but only when that read succeeds and
        /// the state is not NO_SIGNAL. While there is no signal, the controller keeps its previous
        /// source.
        /// </summary>
        public static SourceState GetSourceState(bool withSource = false)
        {
            SourceState curSourceState = SourceState.NO_SIGNAL;
            using (new CheckTime(nameof(GetSourceState), nameof(GetSourceState)))
            {
                using (ISourceControl m_sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
                {
                    int ret = m_sourceControl.GetSourceState(ref curSourceState);
                    FSLogger.DebugC("sourceState: %s, ret: %d", FSLogger.GetEnumName(curSourceState), ret);
                    if (withSource)
                    {
                        Source curSource = Source.NoConnection;
                        ret = m_sourceControl.GetCurrentSourceInfo(ref curSource);
                        FSLogger.ErrorC("ret: %d, curSource: %s", ret, FSLogger.GetEnumName(curSource));
                        if (ret == (int)TVServiceControlErrorType.RESULT_TV_SERVICE_CONTROL_OK && curSourceState != SourceState.NO_SIGNAL)
                        {
                            Singleton<TVServiceController>.GetInstance().CurrentSource = curSource;
                        }
                    }
                }
            }

            return curSourceState;
        }

        /// <summary>
        /// Defaults to 1080P, and the result code is only logged. The ResolutionInformation
        /// argument is created fresh and then discarded. Exceptions are not caught here.
        /// </summary>
        public static Resolution GetResolutionState()
        {
            Resolution curResolutionState = Resolution.RESOLUTION_1080P;
            using (new CheckTime("GetResolution", nameof(GetResolutionState)))
            {
                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main, 0))
                {
                    int ret = avControl.GetResolution(ref curResolutionState, new ResolutionInformation());
                    FSLogger.DebugC("resolution: %s, ret: %d",
                        FSLogger.GetEnumName(curResolutionState), ret);
                }
            }

            return curResolutionState;
        }

        /// <summary>
        /// Defaults to BLANK, and the result code is only logged. CheckCIValid relies on this value
        /// to detect SCRAMBLED.
        /// </summary>
        public static AVStatus GetAVStatus()
        {
            AVStatus curAVStatus = AVStatus.BLANK;
            using (new CheckTime(nameof(GetAVStatus), nameof(GetAVStatus)))
            {
                using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main, 0))
                {
                    int ret = avControl.GetAVStatus(ref curAVStatus);
                    FSLogger.DebugC("avStatus: %s, ret: %d",
                        FSLogger.GetEnumName(curAVStatus), ret);
                }
            }
            return curAVStatus;
        }

        /// <summary>
        /// A non-OK result code forces the answer to unlocked. If an exception is thrown, it is
        /// logged and the method returns isRatingLocked as it stood at that moment.
        /// </summary>
        public static bool GetCurrentTVRatingLockedState()
        {
            bool isRatingLocked = false;
            try
            {
                using (new CheckTime("GetRatingLockState", nameof(GetCurrentTVRatingLockedState)))
                {
                    using (IAVControl avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Main, 0))
                    {
                        int ret = avControl.GetRatingLockState(ref isRatingLocked);
                        FSLogger.InfoC("GetRatingLockState. ret: %d, ratingLocked: %s", ret, isRatingLocked ? "T" : "F");
                        if (ret != (int)TVServiceControlErrorType.RESULT_TV_SERVICE_CONTROL_OK)
                        {
                            FSLogger.ErrorC("GetRatingLockState failed. ret: %d", ret);
                            isRatingLocked = false;
                        }
                    }
                }
                FSLogger.DebugC("Rating Lock: %s", isRatingLocked ? "locked" : "unlocked");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return isRatingLocked;
        }

        /// <summary>
        /// Asks the Hybridcast TVPlus API instead of the AV control. A null API object or an
        /// exception gives false.
        /// </summary>
        public static bool GetCurrentTVPlusRatingLockedState()
        {
            bool isRatingLocked = false;
            try
            {
                using (new CheckTime("CheckTVPlusRatingLock", nameof(GetCurrentTVPlusRatingLockedState)))
                {
                    Tizen.TV.Broadcast.Hybridcast.TVPlus.ITVPlus m_TVPlus = HybridcastAPIFactory.GetTVPlusAPI();
                    if (m_TVPlus == null)
                    {
                        FSLogger.ErrorC("Can't get TVPlus API.");
                        return false;
                    }

                    isRatingLocked = m_TVPlus.CheckTVPlusRatingLock();
                    FSLogger.DebugC("Rating Lock: %s", isRatingLocked ? "locked" : "unlocked");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return isRatingLocked;
        }

        /// <summary>
        /// Reads the rating util's temporary-unblock flag under a 5000 timeout. The result code is
        /// only logged. A timeout gives false, and any other failure leaves the flag at its initial
        /// false.
        /// </summary>
        public static bool ChannelIsUnlockedByPIN()
        {
            bool unlocked = false;

            if (!FSTimeoutCall.Run<object>(o =>
            {
                using (IRatingUtil m_RatingUtil = TVServiceAPI.Instance().CreateRatingUtil(Profile.Main, 0))
                {
                    int ret = m_RatingUtil.FlagTempUnblockedZiggoChildLock(ref unlocked);
                    FSLogger.InfoC("ret: %d, unlocked: %s", ret, unlocked ? "O" : "X");
                }
            }, null, 5000))
            {
                FSLogger.ErrorC("Timeout - FlagTempUnblockedZiggoChildLock");
                return false;
            }

            return unlocked;
        }

        /// <summary>
        /// Picks an auto-play delay from CurrentState.AutoPlayTimeForTV and the model tier, and
        /// low- and mid-performance models get the longer value. For example,
        /// WithThumbnailNoEmbeddedVideo gives 1500 on a mid model and 1200 otherwise. Both
        /// embedded-video cases and any unlisted value share the default pair of 1200 and 1000.
        /// </summary>
        public static uint GetAutoPlayTimerForTV()
        {
            switch (CurrentState.AutoPlayTimeForTV)
            {
                case CurrentState.AutoPlayType.NoThumbnailNoEmbeddedVideo:
                    return VPGUIDef.LOW_PERF_MODEL || VPGUIDef.MID_PERF_MODEL ? 500u : 300u;
                case CurrentState.AutoPlayType.WithThumbnailNoEmbeddedVideo:
                    return VPGUIDef.LOW_PERF_MODEL || VPGUIDef.MID_PERF_MODEL ? 1500u : 1200u;
                case CurrentState.AutoPlayType.NoThumbnailWithEmbeddedVideo:
                case CurrentState.AutoPlayType.WithThumbnailWithEmbeddedVideo:
                default:
                    return VPGUIDef.LOW_PERF_MODEL || VPGUIDef.MID_PERF_MODEL ? 1200u : 1000u;
            }
        }

        /// <summary>
        /// Compares the calling thread's managed id with the id stored in
        /// CurrentState.MainThreadId.
        /// </summary>
        public static bool IsMainThread() => CurrentState.MainThreadId == global::System.Threading.Thread.CurrentThread.ManagedThreadId;

        /// <summary>
        /// The success result of the config read is ignored, and the out value is returned
        /// directly. The same holds for IsParentalLockEnabled.
        /// </summary>
        public static bool IsChannelLockEnabled()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_IS_CHANNEL_LOCK_ENABLED, out bool ret);
            return ret;
        }

        public static bool IsParentalLockEnabled()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_IS_PARENTAL_LOCK_ENABLED, out bool ret);
            return ret;
        }

        /// <summary>
        /// Returns true when the current item id is non-empty and equals the focused item id,
        /// compared case-sensitively. For example, "a" and "a" give true, while two empty ids give
        /// false.
        /// </summary>
        public static bool IsCurrentFullScreen()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_CURRENT_ITEM_ID, out string id);
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_CURRENT_FOCUSED_ITEM_ID, out string fid);
            return !string.IsNullOrEmpty(id) && string.Equals(id, fid) ? true : false;

        }

        /// <summary>
        /// Builds a four-entry payload whose type is always "SelectKPI" and sends it through
        /// IPCManager, addressed with bpID. Null arguments are stored as null values in the
        /// payload.
        /// </summary>
        public static void SendSelectKPI(string bpID, string id, string clickType, string focusTime)
        {
            Dictionary<string, string> selectKpiDic = new Dictionary<string, string>
            {
                { "type", "SelectKPI" },
                { "compID", id },
                { "clickType", clickType },
                { "focusTime", focusTime }
            };

            FSLogger.DebugC("compID: %s", id);
            FSLogger.DebugC("clickType: %s", clickType);
            FSLogger.DebugC("focusTime: %s", focusTime);

            Singleton<IPCManager>.GetInstance().SendCommonEvent(selectKpiDic, bpID);
        }

        /// <summary>
        /// For a type with no entry in the lookup, nothing is written and the stored context keeps
        /// its earlier value.
        /// </summary>
        public static void SetTVPlusCallerValue(TVPlusCallerType type)
        {
            if (!TVPlusCallerValueDic.ContainsKey(type))
            {
                return;
            }

            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.DB_ATSC_TVPLUS_APP_CONTEXT, TVPlusCallerValueDic[type]);
        }
        /// <summary>
        /// ToUpperInvariant makes the comparison case-insensitive. A missing value leaves the
        /// string null, the null-conditional yields null, and the result is false.
        /// </summary>
        public static bool IsUGSupported()
        {
            FSConfigAdapter.GetInstance().GetConfigStr("db/eden/homeRecommendation", out string feasture);

            return feasture?.ToUpperInvariant() == "TRUE";
        }

        /// <summary>
        /// Reads the CI slot count once and caches it. If the read throws, the property returns 0
        /// without caching, so the next access tries again. For example, a stored count of 2 is
        /// cached, and CheckCIValid then goes on to its AV check.
        /// </summary>
        public static int GetNumberOfCI
        {
            get
            {
                if (!numOfCI.HasValue)
                {
                    try
                    {
                        int ci = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.num_of_ci");
                        FSLogger.DebugC("[num_of_ci|%d]", ci);
                        numOfCI = ci;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[NumberOfHdmi] - %s", e.Message);
                        return 0;
                    }
                }
                return numOfCI.Value;
            }
        }

        /// <summary>
        /// Reads the feature flag once and caches it. If the read throws, the property returns true
        /// without caching, so later accesses retry the read.
        /// </summary>
        public static bool IsInsecureChannelSupport
        {
            get
            {
                if (!isInsecureChannelSupport.HasValue)
                {
                    try
                    {
                        bool insecureChannelSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/tvviewer.insecure_channel_support");
                        FSLogger.DebugC("[insecure_channel_support|%s]", insecureChannelSupport ? "T" : "F");
                        isInsecureChannelSupport = insecureChannelSupport;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsInsecureChannelSupport] - %s", e.Message);
                        return true;
                    }
                }
                return isInsecureChannelSupport.Value;
            }
        }

        /// <summary>
        /// Returns true only when the stored integer is exactly 1. Any exception is logged and
        /// gives false.
        /// </summary>
        public static bool IsMuteAutoPlaySound()
        {
            try
            {
                Vconf.GetInt("db/home/mute_autoplay_sound", out int ret);
                return ret == 1;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the stored string without any check or fallback.
        /// </summary>
        public static string GetRecentAppID()
        {
            return Vconf.GetString("memory/eden/recent_app_id");
        }

        /// <summary>
        /// A null appId matches no entry, so it gives false.
        /// </summary>
        public static bool IsUSBRelatedApp(string appId)
        {
            return usbRelatedAppList.Contains(appId);
        }

        /// <summary>
        /// Tests existence by looking the app up. The returned object is not used. A
        /// DownLoadableAppException gives false. Any other exception is logged, and the method
        /// still returns true.
        /// </summary>
        public static bool TVPlusIsInstalled()
        {
            try
            {
                AppDB mAppDB = new AppDB();
                DownloadableApp app = mAppDB.GetDownloadableApp(TVPLUS_APP_ID);
            }
            catch (DownLoadableAppException)
            {
                FSLogger.ErrorC("%s is not exist in WAS DB", TVPLUS_APP_ID);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }

            return true;
        }

        /// <summary>
        /// Returns the answer from AppDB directly. Any exception is logged and gives false.
        /// </summary>
        public static bool TVPlusIsInstalling()
        {
            try
            {
                AppDB mAppDB = new AppDB();
                return mAppDB.CheckAppIsInstalling(TVPLUS_APP_ID);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }

            return false;
        }
    }
}
