/*
 * Holds the shared fields and helpers of the auto-play singleton. The timer Start and Stop methods
 * re-post themselves to the main thread at high priority and create their timers lazily.
 * OccupyResource and ReleaseResource track per type whether the video or app resource is held, so
 * each is connected or disconnected only once. PlayItem and StopItem also run only on the main
 * thread and skip items whose play state makes the call pointless. Other helpers reject sources
 * that must not auto play and parse numeric TVS signal payloads with range checks.
 */
#define DEBUG
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.FLUX.VideoCanvasView;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using AntennaMode = Tizen.TV.Broadcast.Hybridcast.Types.AntennaMode;
using ServiceMode = Tizen.TV.Broadcast.Hybridcast.Types.ServiceMode;
using Tizen.TV.Broadcast.TVWindowControl;
using Tizen.TV.NUI.VideoWindowControl;
using static Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView;
using static Tizen.TV.Service.CoBA.Common.FSPowerManager;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.ViewPlugin
{
    internal partial class AutoPlayManager : Singleton<AutoPlayManager>, IDisposable, IListener, IConfigStrListener, IConfigIntListener, ITvsSignalEventListener, ITvsSignalListener
    {
        /// <summary>
        /// Delay in ms before DelayStateHandle reads the source state again.
        /// </summary>
        private static readonly uint STATE_HANDLE_DELAY_TIME = 2000;

        /// <summary>
        /// Cache for ProductYear; computed on first use.
        /// </summary>
        private int? pyear = null;

        private int ProductYear
        {
            get
            {
                if (pyear == null)
                {
                    // For example, TizenYear "9" gives 2000 + 9 - 1 = 2008. A non-numeric value
                    // makes Int32.Parse throw on every access, because nothing is cached.
                    pyear = 2000 + Int32.Parse(FSSystemProperty.TizenYear, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture) - 1;
                }
                return pyear.Value;
            }
        }

        /// <summary>
        /// Whether a recent item existed at the last CheckIfPlayPIG; compared with the fresh value
        /// to detect removal.
        /// </summary>
        private bool isRecentItemExists = false;
        /// <summary>
        /// Whether the single recent item had source data at the last CheckIfPlayPIG; compared to
        /// detect it becoming ready.
        /// </summary>
        private bool isRecentItemPrepared = false;
        /// <summary>
        /// Set after a manual or automatic tune. While set, IsPIGFocusOut is true and PlayItem
        /// refuses to play. It is cleared by ResetTuneFlag, the activate-status vconf, and the
        /// first-screen and full-screen config changes.
        /// </summary>
        private bool isTuned = false;

        /// <summary>
        /// Passed to the video view when OccupyResource selects the GVSync or default player.
        /// </summary>
        TVWindowControlAPI tvwindowControlAPI = new TVWindowControlAPI();

        /// <summary>
        /// Per type, whether the resource is held. A missing key counts as not held.
        /// </summary>
        private Dictionary<AutoPlayableType, bool> resourceState = new Dictionary<AutoPlayableType, bool>();
        /// <summary>
        /// Order matters: Find in _CurrentFocusedTileChanged returns the first item that wants the
        /// tile.
        /// </summary>
        private List<IAutoPlayable> autoPlayableItems = new List<IAutoPlayable>();
        private bool isEventListening = false;
        /// <summary>
        /// The item currently driving playback. Timers, the TVS handlers and the worker threads act
        /// on it, and a tune clears it to null.
        /// </summary>
        private IAutoPlayable currentFocusedItem = null;

        /// <summary>
        /// All five timers are created lazily by their Start methods, or for blockMediaTimer by
        /// OnVconfPowerAnimation, and disposed in Dispose.
        /// </summary>
        private Timer autoPlayTimer = null;
        private Timer autoTuneTimer = null;
        private Timer delayStateHandleTimer = null;
        private Timer blockMediaTimer = null;
        private Timer fullVisCheckTimer = null;

        /// <summary>
        /// Stamped when an item occupies resources and requests play; read by GetLastFocusTime.
        /// </summary>
        private DateTime lastFocusTime = DateTime.UtcNow;
        private Tile lastFocusedTile = null;

        private readonly string VconfActivateStatus = "memory/eden/activate_status";

        /// <summary>
        /// Private constructor for the singleton. It initialises AutoTuneTimeManager and subscribes
        /// for the whole lifetime to window focus and the activate-status vconf key, independently
        /// of Register.
        /// </summary>
        private AutoPlayManager()
        {
            Singleton<AutoTuneTimeManager>.GetInstance();
            CurrentState.WindowFocusChanged += WindowFocusChanged;
            Vconf.NotifyKeyChanged(VconfActivateStatus, OnVconfActivateStatus, IntPtr.Zero);
        }

        /// <summary>
        /// Undoes both constructor subscriptions when the instance is finalised.
        /// </summary>
        ~AutoPlayManager()
        {
            CurrentState.WindowFocusChanged -= WindowFocusChanged;
            Vconf.IgnoreKeyChanged(VconfActivateStatus, OnVconfActivateStatus);
        }

        /// <summary>
        /// Value 1 of the activate-status key clears the tune flag so auto play can resume.
        /// </summary>
        private void OnVconfActivateStatus(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            int status = keyNode.intValue;
            FSLogger.InfoC("status : %d1", status);
            if (status == 1)
            {
                FSLogger.InfoC("set isTuned false");
                isTuned = false;
            }
        }

        /// <summary>
        /// True only when the cached TV mode exists and matches both the antenna and the service
        /// mode. The log uses -1 in place of missing values.
        /// </summary>
        private static bool IsCurrentTvMode(AntennaMode antennaMode, ServiceMode serviceMode)
        {
           Tizen.TV.Broadcast.TVService.Types.TvMode currTvMode;
            Singleton<TvModeCache>.GetInstance().GetTvMode(out currTvMode);
            if (currTvMode != null
                && currTvMode.antennaMode == antennaMode && currTvMode.serviceMode == serviceMode)
                return true;

            FSLogger.InfoC("curTvMode: %s1-%s2, givenTvMode: %s3-%s4"
            , (currTvMode?.antennaMode ?? (AntennaMode)(-1)).GetEnumName(), (currTvMode?.serviceMode ?? (ServiceMode)(-1)).GetEnumName()
            , antennaMode.GetEnumName(), serviceMode.GetEnumName()
            );
            return false;
        }
        
        /// <summary>
        /// True when the home screen is shown with a recent Video app and the previous full-screen
        /// app equals that fixed package id. In that case OccupyResource skips muting.
        /// </summary>
        private static bool IsCurrentRecentTVPlusStandalone()
        {
            if(CurrentState.ShownWithRecentApp == RecentAppSupportType.Video
                && Singleton<TVServiceController>.GetInstance().PreviousFullScreenApp == "HEPsqFNie0.tvplusstandalone")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True means do not auto play. Checks run in order: missing data; a Tuner source that is
        /// not TVPlus while recording forbids a channel change (which also shows a toast); PIG auto
        /// play off; and, for TVPlus, the virtual service count, install state and TV mode.
        /// </summary>
        private bool IsExceptCaseOfAutoPlay(HomeVideoSourceData sourceData)
        {
            if(sourceData == null)
            {
                return true;
            }
            
            if(sourceData.source == Source.Tuner && !sourceData.isTVPlus && !PvrManager.IsChChangeAvailableOnRecording(sourceData.action_play_url))
            {
                ShowToastPIGAutoPlayNotAvailable();
                return true;
            }

            if (!CurrentState.PIGAutoplaySupport)
                return true;

            if (sourceData.source == Source.Tuner && sourceData.isTVPlus)
            {
                int numOfVService = 0;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NUM_OF_V_SERVICE, out numOfVService);
                // A missing or zero virtual service count blocks TVPlus auto play.
                if(numOfVService <= 0)
                {
                    FSLogger.ErrorC("NumOfVirtualService is %d1, Do not auto play", numOfVService);
                    return true;
                }

                if(!HomeVideoUtil.TVPlusIsInstalled())
                {
                    FSLogger.Error("TVPlus is not installed, Do not auto play");
                    return true; 
                }

                if(HomeVideoUtil.TVPlusIsInstalling())
                {
                    FSLogger.Error("TVPlus is installing, Do not auto play");
                    return true; 
                }

                // if TVPlus sourceView is Antennal 
                if(!IsCurrentTvMode(sourceData.TVPlusAntennaMode, sourceData.TVPlusServiceMode))
                {
                    FSLogger.ErrorC("Current antenna is not for TVPlus(%s1, %s2-%s3)",
                        sourceData.action_play_url,
                        sourceData.TVPlusAntennaMode.GetEnumName(),
                        sourceData.TVPlusServiceMode.GetEnumName());
                    return true; 
                }
            }

            return false;
        }

        /// <summary>
        /// The toast is shown directly on the main thread and posted there from any other thread.
        /// </summary>
        private static void ShowToastPIGAutoPlayNotAvailable()
        {
            if (global::System.Threading.Thread.CurrentThread.ManagedThreadId == CurrentState.MainThreadId)
            {
                new ToastPopup(Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.PIGAutoPlayNotAvailable)).Show();
            }
            else
            {
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(
                obj => {
                    new ToastPopup(Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.PIGAutoPlayNotAvailable)).Show();
                }), new FSEventManager.Object(null));
            }
        }
        /// <summary>
        /// Parses a decimal source id. A FormatException gives Disable and false. The finally block
        /// also rejects any parsed value below Disable or at or above 48. Only FormatException is
        /// caught: overflowing or null input throws out of the method after the finally block runs.
        /// </summary>
        private bool GetSourceTypeFromSignalData(SignalType signal, string signalData, out Source source)
        {
            bool ret = true;

            source = Source.Disable;
            try
            {
                
                FSLogger.DebugC("%s1: %s2 (source type)", signal.GetEnumName(), 
                        signalData);
                
                source = (Source)Int32.Parse(signalData, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
            }
            catch(FormatException ex)
            {
                FSLogger.ErrorC("[%s1] %s2: %s3", signal.GetEnumName(), ex.Message, signalData);
                source = Source.Disable;
                ret = false;
            }
            finally
            {
                if((int)source < (int)Source.Disable || 48 <= (int)source)
                {
                    FSLogger.ErrorC("[%s1] Invalid Source Type: %s2", signal.GetEnumName(), signalData);
                    source = Source.Disable;
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Same pattern for source state, with the valid range from Initializing up to 4 inclusive.
        /// For example, "7" gives Initializing and false.
        /// </summary>
        private bool GetSourceStateFromSignalData(SignalType signal, string signalData, out SourceState state)
        {
            bool ret = true;

            state = SourceState.Initializing;
            try
            {
                FSLogger.DebugC("%s1: %s2 (source state)", signal.GetEnumName(),
                        signalData);

                state = (SourceState)Int32.Parse(signalData, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
            }
            catch(FormatException ex)
            {
                FSLogger.ErrorC("[%s1] %s2: %s3", signal.GetEnumName(), ex.Message, signalData);
                state = SourceState.Initializing;
                ret = false;
            }
            finally
            {
                if((int)state < (int)SourceState.Initializing || 4 < (int)state)
                {
                    FSLogger.ErrorC("[%s1] Invalid Source State: %s2", signal.GetEnumName(), signalData);
                    state = SourceState.Initializing;
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Only a Tuner source in NoSignal can be shown as loading, and only when the loading flag
        /// is set.
        /// </summary>
        private bool IsNoSignalReplacedWithLoading(Source sourceType, HomeVideoSourceState sourceState)
        {
            if(sourceType == Source.Tuner
                && sourceState == HomeVideoSourceState.NoSignal)
            {
                return HomeVideoUtil.GetNoSignalWithLoadingFlag();
            }

            return false;
        }
        /// <summary>
        /// True when no item has focus, after a tune, or while the home screen is not shown. Timers
        /// and worker threads call this before touching currentFocusedItem.
        /// </summary>
        private bool IsPIGFocusOut()
        {
            FSLogger.DebugC("currentFocusedItem : %s1, isTuned : %s2, Shown : %s3",
                currentFocusedItem == null ? "null":currentFocusedItem.TileName(),
                isTuned ? "T" : "F",
                CurrentState.Shown ? "T" : "F");

            return !(currentFocusedItem != null && isTuned == false) || CurrentState.Shown == false;
        }

        private bool IsRecentExists()
        {
            return autoPlayableItems.Exists(x => x.IsRecent());
        }

        /// <summary>
        /// Ready only when exactly one recent item exists and its source is not Disable. Zero or
        /// two recent items give false, while null source data counts as ready.
        /// </summary>
        private bool IsRecentPrepared()
        {
            var itemList = autoPlayableItems.FindAll(x => x.IsRecent());
            if (itemList.Count != 1)
            {
                FSLogger.ErrorC("Recent Items [%s1]",
                    string.Join(",", itemList.ConvertAll<string>(x => x.TileName())));
                return false;
            }

            var sourceData = itemList[0].GetSourceData();
            if (sourceData != null && sourceData.source == Source.Disable)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refreshes both snapshots even when it returns early, so the next call compares against
        /// current values.
        /// </summary>
        private void CheckIfPlayPIG()
        {
            var prevRecentExists = isRecentItemExists;
            isRecentItemExists = IsRecentExists();

            var prevRecentPrepared = isRecentItemPrepared;
            isRecentItemPrepared = IsRecentPrepared();

            if (currentFocusedItem == null || currentFocusedItem.GetSourceData() == null)
                return;

            // For example, the recent item existed but had source Disable, and now has a source:
            // focus is re-evaluated so it can start.
            if (prevRecentExists && isRecentItemExists && !prevRecentPrepared && isRecentItemPrepared)
            {
                CurrentFocusedTileChanged();
            }

            // The recent item vanished before it was ever ready: focus is re-evaluated so another
            // item can take over.
            if (prevRecentExists && !isRecentItemExists && !prevRecentPrepared)
            {
                CurrentFocusedTileChanged();
            }
        }

        /// <summary>
        /// Timers belong to the main loop, so calls from other threads re-post themselves at high
        /// priority and return.
        /// </summary>
        private void StopDelayStateHandleTimer()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StopDelayStateHandleTimer();
                        }), null, FSEventManager.Priority.High);
                return;
            }


            FSLogger.DebugC("[%s1] current source state %s2", currentFocusedItem?.TileName(), sourceState.GetEnumName());
            if(delayStateHandleTimer != null && delayStateHandleTimer.IsRunning())
            {
                delayStateHandleTimer.Stop();
            }
        }

        /// <summary>
        /// Restarts the one-shot 2000 ms re-check from now; a second call while it is running
        /// pushes it back.
        /// </summary>
        private void StartDelayStateHandleTimer()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StartDelayStateHandleTimer();
                        }), null, FSEventManager.Priority.High);
                return;
            }

            if(delayStateHandleTimer == null)
            {
                delayStateHandleTimer = new Timer(STATE_HANDLE_DELAY_TIME);
                delayStateHandleTimer.Tick += DelayStateHandle;
            }

            FSLogger.DebugC("[%s1] current source state %s2", currentFocusedItem?.TileName(), sourceState.GetEnumName());
            // stop timer if it already exists
            if (delayStateHandleTimer.IsRunning())
            {
                delayStateHandleTimer.Stop();
            }

            delayStateHandleTimer.Start();
        }


        /// <summary>
        /// One-shot re-check after the delay. NoSignal becomes NoSignal, Initializing becomes None
        /// (which stops the item), and any other state leaves sourceState as it is.
        /// </summary>
        private bool DelayStateHandle(object source, Timer.TickEventArgs args)
        {
            if(IsPIGFocusOut())
            {
                FSLogger.ErrorC("Ignore by IsPIGFocusOut");
                return false;
            }

            var curSourceState = HomeVideoUtil.GetSourceState();
            FSLogger.DebugC("current source state: %s1", curSourceState.GetEnumName());
            if(curSourceState == SourceState.NoSignal)
            {
                UpdatePIGSourceState(HomeVideoSourceState.NoSignal, StopReason.SourceStateChange);
            }
            else if(curSourceState == SourceState.Initializing)
            {
                UpdatePIGSourceState(HomeVideoSourceState.None, StopReason.SourceStateChange);
            }

            return false;
        }

        /// <summary>
        /// Restarts a 500 ms one-shot visibility check that decides whether playback continues
        /// after a focus move.
        /// </summary>
        private void StartFullVisCheckTimer()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StartFullVisCheckTimer();
                        }), null, FSEventManager.Priority.High);
                return;
            }

            if(fullVisCheckTimer == null)
            {
                fullVisCheckTimer = new Timer(500);
                fullVisCheckTimer.Tick += FullVisCheck;
            }

            if(fullVisCheckTimer.IsRunning())
            {
                fullVisCheckTimer.Stop();
            }

            fullVisCheckTimer.Start();
            FSLogger.InfoC("Start FullVisCheck Timer : %d1", fullVisCheckTimer.Interval);
        }

        private void StopFullVisCheckTimer()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StopFullVisCheckTimer();
                        }), null, FSEventManager.Priority.High);
                return;
            }

            if(fullVisCheckTimer != null && fullVisCheckTimer.IsRunning())
            {
                fullVisCheckTimer.Stop();
            }
            FSLogger.InfoC("Stop FullVisCheck Timer");
        }

        /// <summary>
        /// Releases the Video resource if the PIG lost focus. Otherwise it stops and releases only
        /// when the tile is not fully visible, so a visible tile keeps playing.
        /// </summary>
        private bool FullVisCheck(object source, Timer.TickEventArgs args)
        {
            if(IsPIGFocusOut())
            {
                FSLogger.ErrorC("PIG Focus out !!");
                ReleaseResource(AutoPlayableType.Video, SourceReleaseReason.Others);
                return false;
            }

            bool nowVis = currentFocusedItem.IsFullyVisible();
            AutoPlayableItemState state = currentFocusedItem.GetPlayState();
            FSLogger.ErrorC("[%s1] vis : %s2, state : %s3", currentFocusedItem.TileName(),
                nowVis ? "T" : "F", state.GetEnumName());
            if (!nowVis)
            {
                FSLogger.InfoC("Request Stop");
                RequestStop(currentFocusedItem, StopReason.FocusLost);
                ReleaseResource(AutoPlayableType.Video, SourceReleaseReason.Others, currentFocusedItem);
            }

            return false;
        }

        /// <summary>
        /// The interval is read again from AutoTuneTimeManager on every start, because the
        /// auto-tune time can change between plays.
        /// </summary>
        private void StartAutoTuneTimer()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StartAutoTuneTimer();
                        }), null, FSEventManager.Priority.High);
                return;
            }

            if(autoTuneTimer == null)
            {
                autoTuneTimer = new Timer(Singleton<AutoTuneTimeManager>.GetInstance().GetAutoTuneTime());
                autoTuneTimer.Tick += AutoTune;
            }

            if(autoTuneTimer.IsRunning())
            {
                autoTuneTimer.Stop();
            }

            autoTuneTimer.Interval = Singleton<AutoTuneTimeManager>.GetInstance().GetAutoTuneTime();
            autoTuneTimer.Start();

            FSLogger.InfoC("Start AutoTune Timer : %d1", autoTuneTimer.Interval);
        }

        private void StopAutoTuneTimer()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StopAutoTuneTimer();
                        }), null, FSEventManager.Priority.High);
                return;
            }

            if(autoTuneTimer != null && autoTuneTimer.IsRunning())
            {
                autoTuneTimer.Stop();
            }

            FSLogger.InfoC("Stop AutoTune Timer");
        }
        
        /// <summary>
        /// One-shot. It refuses in NoSignal, with no focused item, or when the PIG is not focused.
        /// Otherwise it stops with the AutoTune reason and asks the item to tune; success marks the
        /// flag, frees both resources and clears the focused item.
        /// </summary>
        private bool AutoTune(object source, Timer.TickEventArgs args)
        {
            if(sourceState == HomeVideoSourceState.NoSignal)
            {
                FSLogger.ErrorC("Source state is not valid for autotune");
                return false;
            }

            if(currentFocusedItem == null)
            {
                FSLogger.ErrorC("currentFocusedItem is null !!");
                return false;
            }

            if(IsPIGFocusOut())
            {
                FSLogger.ErrorC("PIG focus out !!");
                return false;
            }

            RequestStop(currentFocusedItem, StopReason.AutoTune);

            if (currentFocusedItem.AutoTune())
            {
                isTuned = true;
                ReleaseResource(AutoPlayableType.Video, SourceReleaseReason.AutoTune);
                ReleaseResource(AutoPlayableType.App, SourceReleaseReason.AutoTune);

                currentFocusedItem = null;
            }

            return false;
        }

        /// <summary>
        /// The interval passed to the constructor is replaced by the argument before every start,
        /// so only the argument matters.
        /// </summary>
        private void StartAutoPlayTimer(uint interval)
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StartAutoPlayTimer(interval);
                        }), null, FSEventManager.Priority.High);
                return;
            }

            if(autoPlayTimer == null)
            {
                autoPlayTimer = new Timer(HomeVideoUtil.GetAutoPlayTimerForTV());
                autoPlayTimer.Tick += AutoPlay;
            }

            if(autoPlayTimer.IsRunning())
            {
                autoPlayTimer.Stop();
            }

            autoPlayTimer.Interval = interval;

            autoPlayTimer.Start();
            FSLogger.InfoC("Start Auto Play Timer : %d1", autoPlayTimer.Interval);
        }

        private void StopAutoPlayTimer()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StopAutoPlayTimer();
                        }), null, FSEventManager.Priority.High);
                return;
            }

            if(autoPlayTimer != null && autoPlayTimer.IsRunning())
            {
                autoPlayTimer.Stop();
            }

            FSLogger.InfoC("StopAutoPlayTimer");
        }

        /// <summary>
        /// For Video, the player sync mode is set on every call, even when the resource is already
        /// held: GVSync for a recent item with sync support, otherwise default. The connect and
        /// mute steps below run only on the first occupation.
        /// </summary>
        private void OccupyResource(IAutoPlayable item)
        {
            AutoPlayableType type = item.Type();

            if(!resourceState.ContainsKey(type))
            {
                resourceState.Add(type, false);
            }

           if(type == AutoPlayableType.Video)
            {
                if(item.IsRecent() && GVSyncSupport(item))
                {
                    FSLogger.InfoC("Set GVSync Player");
                    TvWindowView.GetInstance().VideoView().SetPlayer(tvwindowControlAPI, VideoSyncMode.GVSync);

                }
                else
                {
                    FSLogger.InfoC("Set Default Player");
                    TvWindowView.GetInstance().VideoView().SetPlayer(tvwindowControlAPI, VideoSyncMode.Default);
                }
            }

            if(resourceState[type] == true)
            {
                //already occupy the resource
                FSLogger.InfoC("already occupy the resource !");
                return;
            }

            if (type == AutoPlayableType.Video)
            {
                // Video: sets the window hint to "1", limits the frame rate and connects the TV
                // service to video.
                CurrentState.WindowHintTvsState = "1";
                CurrentState.SetWindowHintLimitFPS(true);
                FSLogger.InfoC("Connect to video true");
                Singleton<TVServiceController>.GetInstance().ConnectToVideo(true);

                FSLogger.InfoC("OccupyResource Video");
            }
            else
            {
                // App: sets the window hint to "0", mutes and sets the animation hint unless the
                // standalone case applies, and switches the show state to "partial".
                CurrentState.WindowHintTvsState = "0";
                CurrentState.SetWindowHintLimitFPS(true);
                if(IsCurrentRecentTVPlusStandalone() == false)
                {
                    Singleton<TVServiceController>.GetInstance().MuteAV(1);
                    uint prop = (uint)Singleton<Vdb>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
                    Window.Instance.SetAuxiliaryHintValue(prop, "0 0 0 0 0");
                }

                CurrentState.CurrentShowState = "partial";
                FSLogger.InfoC("OccupyResource App");
            }

            resourceState[type] = true;
        }

        /// <summary>
        /// The item's own type, when given, overrides curtype. Nothing is undone unless that type
        /// is marked as held.
        /// </summary>
        private void ReleaseResource(AutoPlayableType curtype, SourceReleaseReason reason, IAutoPlayable item = null)
        {
            AutoPlayableType type = (item != null) ? item.Type() : curtype;
            // A non-Others release of Video clears the window hint even when the resource is not
            // held.
            if (type == AutoPlayableType.Video && CurrentState.WindowHintTvsState == "1" && reason != SourceReleaseReason.Others)
            {
                FSLogger.InfoC("Fast focus move case");
                CurrentState.WindowHintTvsState = "0";
            }

            if(!resourceState.ContainsKey(type) || resourceState[type] == false)
            {
                //Didn't occupy the resource
                FSLogger.ErrorC("%s1 type don't occupy resource before.", type.GetEnumName());
                return;
            }


            if(type == AutoPlayableType.Video)
            {
                if(reason != SourceReleaseReason.Others) {
                    CurrentState.WindowHintTvsState = "0";
                }
                CurrentState.SetWindowHintLimitFPS(false);
                FSLogger.InfoC("Connect to video false");
                Singleton<TVServiceController>.GetInstance().ConnectToVideo(false);

                FSLogger.InfoC("ReleaseResource Video");
            }
            else
            {
                // video is released first, and then app is released
                if (reason != SourceReleaseReason.Others)
                {
                    CurrentState.CurrentShowState = "full";
                }

                CurrentState.SetWindowHintLimitFPS(false);
                FSLogger.InfoC("ReleaseResource App");
            }

            resourceState[type] = false;
        }

        /// <summary>
        /// Main-thread only. It skips items already playing, stopped without focus, or when a tune
        /// happened. An item stopped with focus must pass PrePlay again before Play.
        /// </summary>
        private void PlayItem(IAutoPlayable item, bool audioOnly)
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            PlayItem(item, audioOnly);
                        }));
                return;
            }

            if (item == null)
            {
                FSLogger.ErrorC("item is null !");
                return;
            }

            AutoPlayableItemState state = item.GetPlayState();
            
            if (state == AutoPlayableItemState.StopWithoutFocus || state == AutoPlayableItemState.Playing || isTuned == true)
            {
                FSLogger.ErrorC("can't play item[%s1] because playState[%s2] and isTuned[%s3]", item.TileName(), state.GetEnumName(), isTuned ? "T" : "F");
                return;
            }

            if(state == AutoPlayableItemState.StopWithFocus)
            {
                if(!item.PrePlay())
                {
                    FSLogger.ErrorC("can't play item[%s1] because PrePlay failed", item.TileName());
                    return;
                }
            }

            // On success, the player is updated and, for a recent item with a non-default time,
            // the auto-tune timer starts. On failure, the type's resource is released.
            if (item.Play(audioOnly))
            {
                TvWindowView.GetInstance().AsynchronousPlayerUpdate(true);
                if (item.IsRecent() && Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime() == false)
                {
                    FSLogger.InfoC("AutoTuneTimer start by play");
                    StartAutoTuneTimer();
                }
            }
            else
            {
                ReleaseResource(item.Type(), SourceReleaseReason.Others);
            }
        }

        /// <summary>
        /// Main-thread only. Items stopped without focus are never stopped again. Items stopped
        /// with focus are stopped again only for FocusLost or AutoTune; for example, a
        /// ShowThumbnail stop on them does nothing.
        /// </summary>
        private void StopItem(IAutoPlayable item, StopReason reason)
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            StopItem(item, reason);
                        }));
                return;
            }

            if (item == null)
            {
                FSLogger.ErrorC("item is null");
                return;
            }

            AutoPlayableItemState state = item.GetPlayState();
            if (state == AutoPlayableItemState.StopWithoutFocus || (state == AutoPlayableItemState.StopWithFocus && !(reason == StopReason.FocusLost || reason == StopReason.AutoTune)))
            {
                FSLogger.ErrorC("don't need to stop item[%s1] because playState[%s2] reason[%s3]", item.TileName(), state.GetEnumName(), reason.GetEnumName());
                return;
            }

            item.Stop(reason);
        }
    }
}
