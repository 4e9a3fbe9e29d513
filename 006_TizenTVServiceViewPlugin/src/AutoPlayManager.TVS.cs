/*
 * Tracks TVS signal subscriptions and a small state machine that drives PIG playback from the TV
 * source state. RegisterTVSListener picks either no-delay or normal subscriptions, depending on
 * the first cold-boot entry for a recent tile. Two flags remember which set was made so
 * UnregisterTVSListener can undo exactly that set. CheckSourceState maps a reported source state
 * to a HomeVideoSourceState. UpdatePIGSourceState is the single place that plays or stops
 * currentFocusedItem for a state and tells the item about it. sourceState holds the last applied
 * state, so a repeated state is ignored.
 */
using System;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.ViewPlugin
{
    internal partial class AutoPlayManager : IDisposable ,ITvsSignalEventListener, ITvsSignalListener
    {
        /// <summary>
        /// Last state pushed through UpdatePIGSourceState; starts at None. AutoTune also reads it
        /// to refuse tuning while in NoSignal.
        /// </summary>
        private HomeVideoSourceState sourceState = HomeVideoSourceState.None;
        /// <summary>
        /// True while the normal-delay subscriptions made by RegisterTVSListener are active.
        /// </summary>
        private bool tvsListened = false;
        /// <summary>
        /// True while the no-delay subscriptions are active. This set also includes ChannelChanged.
        /// </summary>
        private bool tvsNoDelayListened = false;

        /// <summary>
        /// On the first cold-boot entry with a recent tile, signals are delivered without delay so
        /// the PIG can follow the real source quickly. Otherwise the normal delayed subscriptions
        /// are used.
        /// </summary>
        private void RegisterTVSListener()
        {
            if (IsRecentFirstEntryByColdboot)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(SignalType.CurrentSourceType, this);
                Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(SignalType.CurrentSourceState, this);
                Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(SignalType.VideoResolution, this);
                Singleton<TVSSignalSubscriber>.GetInstance().SubscribeForNoDelayedNotification(SignalType.ChannelChanged, this);
                tvsNoDelayListened = true;
            }
            else
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.CurrentSourceType, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.VideoResolution, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.CurrentSourceState, this);
                tvsListened = true;
            }
        }

        /// <summary>
        /// Each flag is checked on its own, so calling this twice, or with nothing registered,
        /// unsubscribes nothing.
        /// </summary>
        private void UnregisterTVSListener()
        {
            if (tvsNoDelayListened)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.CurrentSourceType, this);
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.VideoResolution, this);
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.CurrentSourceState, this);
                Singleton<TVSSignalSubscriber>.GetInstance().UnsubscribeForNoDelayedNotification(SignalType.ChannelChanged, this);
                tvsNoDelayListened = false;
            }

            if (tvsListened)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.CurrentSourceType, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.VideoResolution, this);
                Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.CurrentSourceState, this);
                tvsListened = false;
            }
        }

        //Interface
        //ITvsSignalListener
        public void OnTvsSignalReceived(SignalType signal)
        {
            
        }
        
        /// <summary>
        /// Runs on the main thread, posted from AutoPlayInThread. It first confirms the PIG still
        /// has focus and the reported source matches the item, then applies the mapped state.
        /// </summary>
        private void CheckSourceState(Source curSource, SourceState curSourceState)
        {
            
            Resolution curResolution = Resolution.HD480P;
            
            if(IsPIGFocusOut())
            {
                return;
            }
            FSLogger.InfoC("%s1 shown:%s2", currentFocusedItem.TileName(), CurrentState.Shown ? "T" : "F");

            HomeVideoSourceData video = currentFocusedItem.GetSourceData();

            // Issue: Sourceview-PIG sync problem happens on the recent first coldboot(=Delay between real source status and home video data)
            // Workaround: Use TVS signal's current source as a baseline instead of home video data.
            //             if current source is different video's source, just ignore it, because home video's data is more acurate than this signal. 
            if (IsRecentFirstEntryByColdboot)
            {
                // On the first cold-boot entry, the source type check is skipped entirely and the
                // reported state is applied regardless of source.
                FSLogger.ErrorC("[%s1] Do not check source type. (cur: %s2, homevideo: %s3)", currentFocusedItem.TileName(), curSource.GetEnumName(), video.source.GetEnumName());

            }
            else if (curSource != Source.Disable && curSource != video.source)
            {
                // Otherwise, a reported source that differs from the item's source is ignored. A
                // reported Disable still passes.
                FSLogger.ErrorC("[%s1] current source is %s2. Not home video source %s3", currentFocusedItem.TileName(), curSource.GetEnumName(), video.source.GetEnumName());
                return;
            }

            // Any pending delayed re-check is cancelled before the new state is applied, so the
            // old timer cannot overwrite it.
            StopDelayStateHandleTimer();
            using (new CheckTime("[" + currentFocusedItem.TileName() + "] Check source state"))
            {
                FSLogger.InfoC("GetSourceState:%s1, (%s2)", curSourceState.GetEnumName(), currentFocusedItem.TileName());
                // States not listed here change nothing.
                switch (curSourceState)
                {
                    case SourceState.NoSignal:
                        ProcessNoSignal();
                        break;
                    case SourceState.InStandby:
                        // Standby maps to NotSupport, which stops the item.
                        UpdatePIGSourceState(HomeVideoSourceState.NotSupport, StopReason.SourceStateChange);
                        break;
                    case SourceState.GuideMatrix:
                        // GuideMatrix maps to Setting. UpdatePIGSourceState neither plays nor
                        // stops for Setting; it only records and reports it.
                        UpdatePIGSourceState(HomeVideoSourceState.Setting, StopReason.SourceStateChange);
                        break;
                    case SourceState.Initializing:
                    {
                        // Initializing is not applied yet. After 2000 ms, DelayStateHandle reads
                        // the state again.
                        StartDelayStateHandleTimer();
                        break;
                    }
                    case SourceState.Playing:
                    {
                        if (curSource == Source.Tuner)
                        {
                            // ch viewing
                            if (HomeVideoUtil.CheckIsATSC3InsecureChannel()
                                && !HomeVideoUtil.CheckATSC3ServiceCertWatchStatus())
                            {
                                FSLogger.InfoC("ATSC 3.0 Channel. Insecrue Channel");
                                UpdatePIGSourceState(HomeVideoSourceState.NotSupport, StopReason.SourceStateChange);
                            }
                            else
                            {
                                // The rating lock and resolution are checked on a worker thread
                                // with a 5000 ms timeout, while SignalOk is applied at once below.
                                // The worker can later switch the state to a lock, AudioChannel or
                                // NotSupport.
                                FSParallelThread.Task(o =>
                                {
                                    FSLogger.InfoC("IsRecentFirstEntryByColdboot %s1 , curSource %s2", IsRecentFirstEntryByColdboot ? "T" : "F", curSource.GetEnumName());
                                    if(IsRecentFirstEntryByColdboot && curSource == Source.Tuner)
                                    {
                                        bool ratinglocked;
                                        // The rating lock is checked only when TV rating support
                                        // is on. The V-chip lock counts only when that support is
                                        // also on, while the TV rating lock state counts by
                                        // itself.
                                        FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_TV_RATING_SUPPORT, out ratinglocked);
                                        if(ratinglocked)
                                        {
                                            bool vchiplock;
                                            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_V_CHIP_RATING_SUPPORT, out vchiplock);
                                            if((vchiplock && HomeVideoUtil.IsCurrentChannelLocked()) ||
                                                    HomeVideoUtil.GetCurrentTVRatingLockedState())
                                            {
                                                // The lock is applied on the main thread at high
                                                // priority. forceLock together with the None state
                                                // stops the item so it can show as locked.
                                                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(
                                                    (_) => {
                                                        if(!IsPIGFocusOut() && currentFocusedItem.IsRecent())
                                                        {
                                                            FSLogger.InfoC("Channel is locked");
                                                            
                                                            currentFocusedItem.GetSourceData().forceLock = true;
                                                            UpdatePIGSourceState(HomeVideoSourceState.None, StopReason.SourceStateChange);
                                                        }
                                                    }), null, FSEventManager.Priority.High);
                                            }
                                        }
                                    }
                                    
                                    curResolution = HomeVideoUtil.GetResolutionState();
                                    FSLogger.InfoC("GetResolutionState:%s1 (%s2)", curResolution.GetEnumName(), currentFocusedItem?.TileName());
                                    if (IsPIGFocusOut())
                                    {
                                        FSLogger.InfoC("skip. %s1", currentFocusedItem?.TileName());
                                        return null;
                                    }
                                    
                                    // An audio-only channel plays audio only, but only when the CI
                                    // check passes. Otherwise the current state is left unchanged.
                                    if (curResolution == Resolution.AudioChannel)
                                    {
                                        bool CIStatus = HomeVideoUtil.CheckCIValid();
                                        if (!CIStatus)
                                        {
                                            FSLogger.ErrorC("ci status is false");
                                            return null;//no need to release pi
                                        }

                                        UpdatePIGSourceState(HomeVideoSourceState.AudioChannel, StopReason.SourceStateChange);
                                    }
                                    else if (curResolution == Resolution.OTHER)
                                    {
                                        UpdatePIGSourceState(HomeVideoSourceState.NotSupport, StopReason.SourceStateChange);
                                    }

                                    return null;


                                }, null, false, 5000);
                                // Applied right away, while the worker above is still running.
                                UpdatePIGSourceState(HomeVideoSourceState.SignalOk, StopReason.SourceStateChange);
                            }
                        }
                        else
                        {
                            //stb viewing
                            UpdatePIGSourceState(HomeVideoSourceState.SignalOk, StopReason.SourceStateChange);
                        }

                        break;
                    }
                }
            } // class CheckTime(ADD_PERF_TIME_SCOPE)

            FSLogger.InfoC("[%s1] Source: %s2, source state:%s3, GetSourceState:%s4, GetResolutionState:%s5",
                currentFocusedItem?.TileName(),
                currentFocusedItem?.GetSourceData()?.source.GetEnumName(),
                sourceState.GetEnumName(),
                curSourceState.GetEnumName(),
                curResolution.GetEnumName());
        }

        /// <summary>
        /// A Tuner source with the loading flag set shows loading at once. Any other no-signal case
        /// waits 2000 ms, and DelayStateHandle applies NoSignal only if it persists.
        /// </summary>
        private void ProcessNoSignal()
        {
            HomeVideoSourceData video = currentFocusedItem.GetSourceData();
            if (IsNoSignalReplacedWithLoading(video.source, HomeVideoSourceState.NoSignal))
            {
                FSLogger.ErrorC("[%s1] No signal with loading case.", currentFocusedItem.TileName());
                UpdatePIGSourceState(HomeVideoSourceState.NoSignalWithLoading, StopReason.SourceStateChange);
            }
            else
            {
                StartDelayStateHandleTimer();
            }
        }


        /// <summary>
        /// Returns false without doing anything for a repeated state or when no item has focus;
        /// otherwise true. SignalOk and AudioChannel play; None, NoSignal, NotSupport and
        /// NoSignalWithLoading stop. Other states are only stored and reported.
        /// </summary>
        private bool UpdatePIGSourceState(HomeVideoSourceState curState, StopReason reason)
        {
            // 1. Duplicated
            if (sourceState == curState)
            {
                return false;
            }

            if (currentFocusedItem == null)
            {
                return false;
            }

            // 2. Update Event

            FSLogger.ErrorC("[%s1] %s2 -> %s3", currentFocusedItem.TileName(),
                sourceState.GetEnumName(),
                curState.GetEnumName());

            // Going from SignalOk to AudioChannel stops the video to its thumbnail first, so the
            // audio-only play below starts from a stopped item.
            if (sourceState == HomeVideoSourceState.SignalOk && curState == HomeVideoSourceState.AudioChannel)
            {
                FSLogger.InfoC("[AudioChannel] Stop with ShowThumbnail");
                StopItem(currentFocusedItem, StopReason.ShowThumbnail);
            }

            // Stored before the play or stop, so a reentrant call with the same state returns
            // early as a duplicate.
            sourceState = curState;

            if (sourceState == HomeVideoSourceState.SignalOk || sourceState == HomeVideoSourceState.AudioChannel)
            {
                PlayItem(currentFocusedItem, sourceState == HomeVideoSourceState.AudioChannel);
            }
            else if (sourceState == HomeVideoSourceState.None ||
                    sourceState == HomeVideoSourceState.NoSignal ||
                    sourceState == HomeVideoSourceState.NotSupport || sourceState == HomeVideoSourceState.NoSignalWithLoading)
            {
                StopItem(currentFocusedItem, reason);
            }

            // The item is notified on the main thread. The posted lambda reads the fields when it
            // runs, so it reports the state current at that moment.
            if (!HomeVideoUtil.IsMainThread())
            {
                // cross thread case

                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {

                            currentFocusedItem?.OnSourceStateChange(sourceState);
                        }));
            }
            else
            {
                currentFocusedItem?.OnSourceStateChange(sourceState);

            }
            return true;
        }
    }
}
