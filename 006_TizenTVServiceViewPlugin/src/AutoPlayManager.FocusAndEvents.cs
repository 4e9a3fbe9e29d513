/*
 * Decides which registered auto-playable tile should play when focus or device state changes, and
 * starts, keeps or stops playback to match. Register and Unregister keep autoPlayableItems up to
 * date. They attach the shared listeners when the list goes from empty to non-empty and detach
 * them when it empties again. Focus, power, input-device, config, angle and wakeup events all end
 * in CurrentFocusedTileChanged, which moves to the main thread, runs the PreCheckCanAutoPlay
 * gates, picks the first item that accepts the focused tile, stops and releases the previous item,
 * then occupies resources and calls RequestPlay for the new one. RequestPlay arms autoPlayTimer,
 * whose AutoPlay tick checks visibility and locks and hands the tune to a worker thread in
 * AutoPlayInThread. Setting isTuned after a tune blocks further auto play until something clears
 * it again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService.Types;
using static Tizen.TV.Service.CoBA.Common.FSPowerManager;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.ViewPlugin
{
    internal partial class AutoPlayManager : IDisposable, IListener
    {
        /// <summary>
        /// True only when AutoTuneTimeManager reports the first entry after a cold boot and the
        /// focused item is recent. With no focused item, the "?. == true" comparison yields false.
        /// </summary>
        private bool IsRecentFirstEntryByColdboot
        {
            get
            {
                return (Singleton<AutoTuneTimeManager>.GetInstance().IsFirstEntryByColdboot() && currentFocusedItem?.IsRecent() == true);
            } 
        }
        
        /// <summary>
        /// Disposes all five timers. Each field is passed by ref so the helper can reset it, and
        /// the Start* methods build a new timer whenever a field is null.
        /// </summary>
        public void Dispose()
        {
            EraseUtil.DisposeAndEraseTimer(ref autoPlayTimer);
            EraseUtil.DisposeAndEraseTimer(ref autoTuneTimer);
            EraseUtil.DisposeAndEraseTimer(ref delayStateHandleTimer);
            EraseUtil.DisposeAndEraseTimer(ref blockMediaTimer);
            EraseUtil.DisposeAndEraseTimer(ref fullVisCheckTimer);
        }

        /// <summary>
        /// Adds the item once. A duplicate is reported through FSLogger.Exception and is not added
        /// again, but the listener and focus steps below still run for it.
        /// </summary>
        public void Register(IAutoPlayable item)
        {
            if (autoPlayableItems.Contains(item) == false)
            {
                FSLogger.InfoC("Add %s1 to the list", item.TileName());
                autoPlayableItems.Add(item);
            }
            else
            {
                FSLogger.Exception(new Exception(item.TileName() + " already added to the map before!"));
            }

            // isEventListening keeps the global listeners from being attached twice. They are
            // attached on the first registration only, and Unregister detaches them when the list
            // empties.
            if (autoPlayableItems.Count > 0 && isEventListening == false)
            {
                FSLogger.InfoC("Add FocusChanged Listener");
                CurrentState.FocusChanged += CurrentFocusedTileChanged;

                CurrentState.WakeupByChannelKey += WakeupByChannelKey;
                CurrentState.AngleChanged += OnAngleChanged;
                Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged += InputDeviceChanged;
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(StrKey.FULL_SCREEN_APP_ID, this);
                DevicePowerUtil.RegisterPowerListener(this, true);

                if (VPGUIDef.IS_ROLLABLE)
                {
                    FSLogger.InfoC("IS_ROLLABLE");
                    // Only rollable devices watch the power-animation vconf key.
                    // OnVconfPowerAnimation stops playback during the animation and blocks auto
                    // play afterwards through blockMediaTimer.
                    Vconf.NotifyKeyChanged(VPGUIDef.VCONF_POWER_ANIMATION, OnVconfPowerAnimation, IntPtr.Zero);
                }
                
                isEventListening = true;
            }

            // When the new item accepts the tile that already has focus, a full focus
            // re-evaluation runs so it can start playing at once without waiting for the next
            // focus event.
            if (item.WantToAutoPlay(CurrentState.FocusedTile))
            {
                CurrentFocusedTileChanged();
            }
            else
            {
                // A recent App item that registers without focus gives up any App resource still
                // held, so the window returns from the partial App state.
                if (item.IsRecent() && item.Type() == AutoPlayableType.App)
                {
                    ReleaseResource(AutoPlayableType.App, SourceReleaseReason.Others);
                }

                // CheckIfPlayPIG compares the recent-item snapshot from before this registration
                // with the new one, and re-runs focus handling when a recent item has just become
                // ready.
                CheckIfPlayPIG();
            }
        }

        /// <summary>
        /// Mirror of Register. A missing item is only logged, and the listeners are detached only
        /// once the last item is removed.
        /// </summary>
        public void Unregister(IAutoPlayable item)
        {
            if (autoPlayableItems.Contains(item))
            {
                autoPlayableItems.Remove(item);
            }
            else
            {
                FSLogger.Exception(new Exception(item.TileName() + " didn't add to the map before!"));
            }

            if (autoPlayableItems.Count == 0 && isEventListening == true)
            {
                FSLogger.InfoC("Remove FocusChanged Listener");
                CurrentState.FocusChanged -= CurrentFocusedTileChanged;
                CurrentState.WakeupByChannelKey -= WakeupByChannelKey;
                CurrentState.AngleChanged -= OnAngleChanged;
                Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged -= InputDeviceChanged;
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(StrKey.FULL_SCREEN_APP_ID, this);
                DevicePowerUtil.UnregisterPowerListener(this, true);
                if (VPGUIDef.IS_ROLLABLE)
                {
                    Vconf.IgnoreKeyChanged(VPGUIDef.VCONF_POWER_ANIMATION, OnVconfPowerAnimation);
                }
                isEventListening = false;
            }

            // When the removed item was the one being played, re-evaluating focus stops it. The
            // Find in _CurrentFocusedTileChanged can no longer return it because it has left the
            // list.
            if (currentFocusedItem == item)
            {
                CurrentFocusedTileChanged();
            }
            else
            {
                CheckIfPlayPIG();
            }
        }

        /// <summary>
        /// A source change on the focused item re-runs the full focus logic. A change on any other
        /// recent item only re-checks whether the recent tile has become ready.
        /// </summary>
        public void NotifySourceDataUpdate(IAutoPlayable item)
        {
            if(currentFocusedItem != null && item == currentFocusedItem)
            {
                FSLogger.ErrorC("current focused item [%s1] source state change", item.TileName());
                CurrentFocusedTileChanged();
            }
            else if(item != null && item.IsRecent())
            {
                FSLogger.InfoC("the recent source data update , check if current focused item can play or not");
                CheckIfPlayPIG();
            }
        }

        /// <summary>
        /// Selection action supplied by the caller. It returns true when it actually tuned, which
        /// makes NotifyOnSelect hand the screen over.
        /// </summary>
        public delegate bool BoolRetAction();

        /// <summary>
        /// Stops auto play and runs the caller's tune action. For Video items the action is skipped
        /// when a tune already happened, or when a real device on remote-key input selects a tile
        /// other than the focused one. When the action reports success, isTuned is set and both
        /// resource types are released. After that, PreCheckCanAutoPlay rejects focus events until
        /// isTuned is cleared, except on the first entry after a cold boot, which skips that check.
        /// </summary>
        public void NotifyOnSelect(IAutoPlayable item, BoolRetAction action)
        {
            if (item.Type() == AutoPlayableType.Video)
            {
                FSLogger.InfoC("Only Video Type will be applied");
                if (isTuned)
                {
                    FSLogger.ErrorC("Already Tuned. %s1", item?.TileName());
                    return;
                }

                if (FSSystemProperty.IsSdkEmulator == false && Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() == true && item != currentFocusedItem)
                {
                    FSLogger.ErrorC("Focused Item[%s1] is not same with Selected Item[%s2]", currentFocusedItem?.TileName(), item?.TileName());
                    return;
                }
            }

            RequestStop(item, StopReason.AutoTune);

            if (action())
            {
                isTuned = true;
                ReleaseResource(AutoPlayableType.Video, SourceReleaseReason.AutoTune);
                ReleaseResource(AutoPlayableType.App, SourceReleaseReason.AutoTune);
                currentFocusedItem = null;
            }
        }

        /// <summary>
        /// Only the focused item's visibility matters. Becoming visible re-runs focus handling so
        /// playback can start. Becoming invisible stops the item with FocusLost but keeps its
        /// resources.
        /// </summary>
        public void NotifyOnVisibilityChange(IAutoPlayable item, bool isVisible)
        {
            FSLogger.DebugC("[%s1] Visibility change to %s2", item?.TileName(), (isVisible?"visible":"invisible"));
            if (item != currentFocusedItem || currentFocusedItem == null)
            {
                // Maybe, never reach this case.
                return;
            }

            if (isVisible)
                CurrentFocusedTileChanged();
            else
                RequestStop(item, StopReason.FocusLost);
        }

        /// <summary>
        /// Returns whole seconds since the last successful auto-play start. For example, 12.7 s
        /// gives 12 because the cast truncates.
        /// </summary>
        public int GetLastFocusTime()
        {
            // A timestamp whose year is before ProductYear counts as unset and yields 0. For
            // example, with TizenYear "9", ProductYear is 2008, so a lastFocusTime in 2007 returns
            // 0.
            double elapsedSeconds = (lastFocusTime.Year < ProductYear) ? 0 : (DateTime.UtcNow - lastFocusTime).TotalSeconds;
            return (int)elapsedSeconds; // cast double to int
        }

        public void ResetTuneFlag()
        {
            isTuned = false;
        }

        /// <summary>
        /// A wakeup by channel key stops the focused item with the AutoTune reason. RequestStop
        /// ignores a null item.
        /// </summary>
        private void WakeupByChannelKey()
        {
            // stop without tune
            RequestStop(currentFocusedItem, StopReason.AutoTune);
        }


        /// <summary>
        /// Focus events can arrive on other threads, so the call is re-posted to the main thread
        /// and this pass returns. lastFocusedTile is updated only after processing, so the logic
        /// can compare the previous tile with the new one.
        /// </summary>
        private void CurrentFocusedTileChanged()
        {
            if(!HomeVideoUtil.IsMainThread())
            {
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (unused) => {
                            CurrentFocusedTileChanged();
                        }));
                return;
            }

            _CurrentFocusedTileChanged();
            lastFocusedTile = CurrentState.FocusedTile;
        }

        private void _CurrentFocusedTileChanged()
        {
            FSLogger.InfoC("Current Focus Tile change : %s1 -> %s2", lastFocusedTile?.ID, CurrentState.FocusedTile?.ID);
            // On a real focus move (not the very first focus of home), a customised auto-tune time
            // is reset to the default and its timer stopped, so the next tile starts from the
            // default delay.
            if (lastFocusedTile != CurrentState.FocusedTile)
            {
                FSLogger.InfoC("Focus Changed");
                if (lastFocusedTile == null && CurrentState.FocusedTile != null)
                {
                    FSLogger.InfoC("First focus home case");
                }
                else
                {
                    if (!Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime())
                    {
                        StopAutoTuneTimer();
                        Singleton<AutoTuneTimeManager>.GetInstance().SetToDefaultTime();
                    }
                }
            }

            // Every later step, including stopping the current item, is skipped when a gate fails,
            // so a rejected event leaves playback as it was.
            if (!PreCheckCanAutoPlay())
            {
                return;
            }

            // Inside the source or setting group, a move that stays under the same grandparent
            // stops and releases the playing item without choosing a new one.
            if (IsPartialMoveCase(lastFocusedTile, CurrentState.FocusedTile))
            {
                FSLogger.InfoC("Partial move case");

                if (currentFocusedItem != null)
                {
                    RequestStop(currentFocusedItem, StopReason.FocusLost);
                    ReleaseResource(currentFocusedItem.Type(), SourceReleaseReason.Others, currentFocusedItem);
                    return;
                }
            }

            // Find returns the first registered item that accepts the tile, so registration order
            // decides ties. With no focused tile there is no candidate.
            IAutoPlayable wantToPlayItem = CurrentState.FocusedTile == null ? null : autoPlayableItems.Find(x => x.WantToAutoPlay(CurrentState.FocusedTile));
            FSLogger.InfoC("Auto Play Item change from %s1 to %s2", currentFocusedItem?.TileName(), wantToPlayItem?.TileName());

            if (wantToPlayItem == null)
            {
                FSLogger.InfoC("Focus move to not playble item and need to check keep autoplay");
                // With no previous item, "?.IsRecent() == false" is false, so the else branch runs
                // and checks the recent item.
                if(currentFocusedItem?.IsRecent() == false)
                {
                    FSLogger.InfoC("last item is not recent");
                    // do nothing
                }
                else
                {
                    var recentItem = autoPlayableItems.Find(x => x.IsRecent());
                    
                    // GV sync playback of a recent item may continue after focus leaves it.
                    // Without sync support, in the partial show state, or with the window holding
                    // focus instead of a tile, the code falls through and stops.
                    if(!GVSyncSupport(recentItem) || CurrentState.CurrentShowState == "partial")
                    {
                         FSLogger.InfoC("Not support GV Sync");
                         // do nothing
                    }
                    else if (CurrentState.FocusedTile == null)
                    {
                        // window-focused case
                        FSLogger.InfoC("Window Focus Changed case");
                        // do nothing
                    }
                    // video is stopped and focus move to non-playable item
                    // need to check if recent is playing or can play
                    else if (recentItem != null)
                    {
                        // Instead of stopping now, a 500 ms check is scheduled. FullVisCheck stops
                        // and releases only if the tile is no longer fully visible.
                        FSLogger.InfoC("Check content need to continuous play");
                        StartFullVisCheckTimer();
                        return;
                    }
                }
            }

            // content is playing and focus stays to the same tile(OR updated)
            else if (currentFocusedItem != null
                && currentFocusedItem == wantToPlayItem
                && currentFocusedItem.GetPlayState() == AutoPlayableItemState.Playing)
            {
                // Same item still playing: a tile change between the ForYou and Recent tiles under
                // GV sync, or an update of the same tile, keeps playback and only re-checks
                // visibility.
                if (lastFocusedTile != CurrentState.FocusedTile)
                {
                    if(GVSyncSupport(currentFocusedItem))
                    {
                        // change ForYou <-> Recent Tile
                        FSLogger.ErrorC("Focus move ForYou <-> Recent, check playing content need to continuous play ");
                        StartFullVisCheckTimer();
                        return;
                    }
                }
                else
                {
                    FSLogger.ErrorC("[Update case] check playing content need to continuous play");
                    StartFullVisCheckTimer();
                    return;
                }
            }

            // focus out , update case can't reach this point
            StopFullVisCheckTimer();

            // stop without tune
            if (currentFocusedItem != null)
            {
                // wantToPlayItem is recent && current type is different with the focused item,
                // App-to-Video or Video-to-App update ==> stop item
                if(currentFocusedItem == wantToPlayItem)
                {
                    // Same item, but not on the playing path above. Without GV sync it is stopped
                    // back to its thumbnail; with GV sync it keeps running.
                    if(!GVSyncSupport(wantToPlayItem))
                    {
                        RequestStop(currentFocusedItem, StopReason.ShowThumbnail);
                    }
                }
                else
                {
                    // A different item now takes over, so the previous one loses focus.
                    RequestStop(currentFocusedItem, StopReason.FocusLost);
                }


                if(wantToPlayItem == null)
                {
                    FSLogger.InfoC("Focus move to not playable item");
                    FSLogger.InfoC("ShownWithRecentApp : %s1, type : %s2", CurrentState.ShownWithRecentApp.GetEnumName(), currentFocusedItem.Type().GetEnumName());
                    // Leaving a recent Video item that was shown together with a recent app forces
                    // the show state back to "full" before its resource is released.
                    if (CurrentState.ShownWithRecentApp == RecentAppSupportType.Video
                        && currentFocusedItem.Type() == AutoPlayableType.Video)
                    {
                        FSLogger.InfoC("App to home case, but virtualscreenview is not created yet");
                        CurrentState.CurrentShowState = "full";
                    }

                    ReleaseResource(currentFocusedItem.Type(), SourceReleaseReason.Others, currentFocusedItem);
                }
                else 
                {
                    // Only a change of type frees the previous type's resource. When both items
                    // are the same type, the resource stays held and OccupyResource later sees it
                    // as already occupied.
                    if (currentFocusedItem.Type() != wantToPlayItem.Type()) //VIDEO --> APP or APP --> VIDEO 
                    {
                        FSLogger.InfoC("Recent type is updated [%s1] -> [%s2]", currentFocusedItem.Type().GetEnumName(), wantToPlayItem.Type().GetEnumName());
                        ReleaseResource(currentFocusedItem.Type(), SourceReleaseReason.Others);
                    }
                }
            }

            // Recorded before any play attempt, so a later skip still leaves this item as the
            // focused one for timers and TVS handling.
            currentFocusedItem = wantToPlayItem;

            if (wantToPlayItem != null)
            {
                if (wantToPlayItem.Type() == AutoPlayableType.Video)
                {
                    // Video auto play is skipped when PIG auto play is off, but the item has
                    // already become currentFocusedItem.
                    if (!CurrentState.PIGAutoplaySupport)
                    {
                        FSLogger.DebugC("Skip AutoPlay [%s1] !!!!!", wantToPlayItem?.TileName());
                        return;
                    }

                    // Issue: Changing SourceView is not always working in non-recent coldboot
                    // Workaround: auto-play as much as possible so that sourceview reside on the same state with PIG.(Auto Play Wait 7 s for recent) 
                    // Unfortunately, home video data is resetted and not sure if home video app check status on time all the time.
                    // In this case just auto play a video
                    if (Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime() && wantToPlayItem.GetSourceData().source == Source.Disable)
                    {
                        // Without source data and with the default auto-tune time, play waits for
                        // a later NotifySourceDataUpdate. The one exception is the recent tile on
                        // first cold-boot entry, which continues.
                        FSLogger.ErrorC("home video data is not updated yet");
                        if (IsRecentFirstEntryByColdboot)
                        {
                            // sourceview -> pig sync problem on the recent first coldboot.
                            // so just play without delay
                            FSLogger.ErrorC("Recent + Coldboot >> Force AutoPlay");
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                // PrePlay must succeed before resources are taken. On failure, the type's resource
                // is released so nothing stays connected for an item that will not play.
                if (wantToPlayItem.PrePlay())
                {
                    OccupyResource(wantToPlayItem);
                    lastFocusTime = DateTime.UtcNow;
                    RequestPlay(wantToPlayItem);
                }
                else
                {
                    ReleaseResource(wantToPlayItem.Type(), SourceReleaseReason.Others);
                }

                // A recent item with a non-default auto-tune time also arms the auto-tune timer,
                // which later tunes the item fully when it fires.
                if (wantToPlayItem.IsRecent() && !Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime())
                {
                    FSLogger.InfoC("AutoTuneTimer Start");
                    StartAutoTuneTimer();
                }
            }
        }
        /// <summary>
        /// Gates run in order: power, input device, full-screen app, tune flag, roll-up animation,
        /// emulator. The first failure returns false. On the first cold-boot entry with a recent
        /// tile, the power check is skipped. On any first cold-boot entry, the full-screen app and
        /// isTuned checks are skipped.
        /// </summary>
        private bool PreCheckCanAutoPlay()
        {
            if(IsRecentFirstEntryByColdboot == false)
            {
                State powerState = DevicePowerUtil.GetPowerState();
                if (powerState != State.Active)
                {
                    FSLogger.ErrorC("Current Power State is %s1 , Ignore!", powerState.GetEnumName());
                    return false;
                }
            }
            else
            {
                FSLogger.InfoC("This is FirstEntryByColdboot , don't check power state");
            }

            if (Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() == false)
            {
                FSLogger.ErrorC("Input Device is not RemoteKey , Ignore!");
                return false;
            }

            if (Singleton<AutoTuneTimeManager>.GetInstance().IsFirstEntryByColdboot() == false)
            {
                string fsAppId;
                // Blocks only when the config read succeeds and returns a different app id. A
                // failed read lets auto play continue.
                if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FULL_SCREEN_APP_ID, out fsAppId) &&
                    fsAppId != DB.PACKAGE_NAME)
                {
                    FSLogger.ErrorC("FullScreen is %s1 , not csfs , Ignore!", fsAppId);
                    return false;
                }

                if (isTuned)
                {
                    //Programmatically tuned
                    FSLogger.ErrorC("already tuned , ignore the focused tile change event");
                    return false;
                }
            }

            // blockMediaTimer runs after the power animation ends. While it runs, every focus
            // event is rejected here, and its tick re-runs focus handling.
            if (blockMediaTimer != null && blockMediaTimer.IsRunning())
            {
                // Since the rollable screen still in roll-up animation 
                FSLogger.ErrorC("blockMediaTimer is running which means rollable screen still in roll-up animation");
                return false;
            }

            if (FSSystemProperty.IsSdkEmulator)
            {
                FSLogger.ErrorC("Current Device is SdkEmulator , Skip .");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the focused tile's ancestor two levels up. For example, previous tile "s/source"
        /// and new grandparent "s/source" gives true; "s/source" to "s/setting" gives false.
        /// </summary>
        private bool IsPartialMoveCase(Tile previousFocusedTile, Tile currentFocusedTile)
        {
            var parentID = NewPageModel.GetInstance().GetParent(currentFocusedTile, 2)?.ID;
            FSLogger.InfoC("parentID Change prev : %s1, cur : %s2", previousFocusedTile?.ID, parentID);
            if ((previousFocusedTile?.ID == "s/source" && parentID == "s/source")
                || (previousFocusedTile?.ID == "s/setting" && parentID == "s/setting"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// GV sync applies only when the platform flag is set and the item exists, is recent, is
        /// not an App, and is not ATSC 3.0.
        /// </summary>
        private bool GVSyncSupport(IAutoPlayable item)
        {
            return  VPGUIDef.GVSYNC_SUPPORT 
                && item != null
                && item.IsRecent() 
                && item?.Type() != AutoPlayableType.App 
                && item?.IsAtsc30() == false;
        }

        /// <summary>
        /// A null item is ignored. The pending auto-play timer is always cancelled first, so a
        /// queued start cannot fire after the stop.
        /// </summary>
        private void RequestStop(IAutoPlayable item, StopReason reason)
        {
            if (item == null)
                return;

            StopAutoPlayTimer();

            if (item.Type() == AutoPlayableType.Video)
            {
                // For Video, moving the PIG state to None normally stops currentFocusedItem. That
                // update returns false when the state is already None or no item has focus, and
                // then the given item is stopped directly.
                if (!UpdatePIGSourceState(HomeVideoSourceState.None, reason))
                {
                    StopItem(item, reason);
                }
                StopDelayStateHandleTimer();

                if (item.IsRecent())
                {
                    Singleton<TVSSignalSubscriber>.GetInstance().Unsubscribe(SignalType.InternalError, this);
                }

                // TVS subscriptions made in AutoPlayInThread are undone so later signals do not
                // act on a stopped item.
                UnregisterTVSListener();
            }
            else
            {
                StopItem(item, reason);
            }
        }

        /// <summary>
        /// Chooses when playback starts. App items and most Video items arm autoPlayTimer, while
        /// the recent Video item on the first auto-tune time may start at once.
        /// </summary>
        private void RequestPlay(IAutoPlayable item)
        {
            if (item.Type() == AutoPlayableType.App)
            {
                uint tunePlayDelayTime = HomeVideoUtil.GetAutoPlayTimerForTV();
                StartAutoPlayTimer(tunePlayDelayTime);
                CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.TIV;
            }
            else
            {
                HomeVideoSourceData video = item.GetSourceData();

                // On the first auto-tune time, a recent Video item plays immediately. When the
                // wakeup reason is HDMI CEC, no timer is armed here, so playback depends on later
                // events.
                if (item.IsRecent() && Singleton<AutoTuneTimeManager>.GetInstance().IsFirstAutoTuneTime())
                {
                    //Hdmi CEC wakeup issue
                    //when cec wakeup case, get default first auto play time first.
                    //And, get from video or home video data later
                    //Because the uicontroller was not ready to get right event from video for cec wakeup
                    PowerWakeupReason wakeupReason;
                    wakeupReason = Deviced.DevicePowerGetWakeupReason();
                    if (wakeupReason != PowerWakeupReason.HDMI_CEC)
                    {
                        FSLogger.InfoC("firstAutoTune Time");

                        // Calls the timer handler directly; its arguments are unused.
                        AutoPlay(null, null);
                    }
                    else
                    {
                        FSLogger.InfoC("Hdmi CEC case");
                    }
                }
                else
                {
                    // For example, a non-recent item with a non-Tuner source waits
                    // STB_AUTO_PLAY_DELAY_TIME, while a recent item or a Tuner source waits the TV
                    // delay.
                    uint autoPlayDelayTime = (!item.IsRecent() && video.source != Source.Tuner) ?
                        HomeVideoUtil.STB_AUTO_PLAY_DELAY_TIME : HomeVideoUtil.GetAutoPlayTimerForTV();
                    StartAutoPlayTimer(autoPlayDelayTime);
                    CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.TIV;
                }
            }
        }

        /// <summary>
        /// Timer tick handler. It always returns false, which stops the timer after one tick, so
        /// every play attempt needs a new StartAutoPlayTimer.
        /// </summary>
        private bool AutoPlay(object source, Timer.TickEventArgs args)
        {
            if (currentFocusedItem == null)
            {
                FSLogger.ErrorC("currentFocusedItem is null !");
                return false;
            }

            // A tile that is not fully visible at tick time is not played, and nothing retries
            // here.
            if(!currentFocusedItem.IsFullyVisible())
            {
                FSLogger.ErrorC("currentFocusedItem.IsFullyVisible is false !");
                return false;
            }

            if (currentFocusedItem.Type() == AutoPlayableType.App)
            {
                PlayItem(currentFocusedItem, false);
            }
            else
            {
                HomeVideoSourceData video = currentFocusedItem.GetSourceData();

                if (video.LockState)
                {
                    FSLogger.InfoC("[%s1] is locked. Do not auto play.", currentFocusedItem.TileName());
                    return false;
                }

                // While the home screen is shown with a recent app, the recent tile does not auto
                // play.
                if (currentFocusedItem.IsRecent() && CurrentState.ShownWithRecentApp != RecentAppSupportType.None)
                {
                    FSLogger.InfoC("ShownWithRecentApp is %s1, Do not auto play for recent.", CurrentState.ShownWithRecentApp.GetEnumName());
                    return false;
                }

                // The tune runs on a worker thread with a 5000 ms timeout. The item is passed as
                // an argument so the worker can detect a focus change made meanwhile.
                FSParallelThread.Task(AutoPlayInThread, (object)currentFocusedItem, false, 5000);
            }
            return false;
        }

        /// <summary>
        /// Runs off the main thread. It bails out when focus moved to another item, when the PIG no
        /// longer has focus, or when IsExceptCaseOfAutoPlay rejects the source.
        /// </summary>
        private object AutoPlayInThread(object obj)
        {
            if (!(obj != null && obj is IAutoPlayable)
                || obj != (object)currentFocusedItem)
            {
                FSLogger.ErrorC("current focused item already changed , ignore");
                return null;
            }

            if (IsPIGFocusOut())
                return null;

            HomeVideoSourceData video = currentFocusedItem.GetSourceData();
            if (IsExceptCaseOfAutoPlay(video))
                return null;
            
            // The InternalError subscription for recent items is removed again in RequestStop.
            if(currentFocusedItem.IsRecent() == true)
            {
                Singleton<TVSSignalSubscriber>.GetInstance().Subscribe(SignalType.InternalError, this);
            }

            RegisterTVSListener();

            // CheckTime wraps the blocking PlayContent call so its duration is measured for this
            // tile.
            using (new CheckTime("Auto Play: " + currentFocusedItem.TileName()))
            {
                Singleton<TuneManager>.GetInstance().PlayContent(video.action_type, video.source, video.action_play_url);
            } // using

            // The rating lock is read before the tune and refreshed after it, so a lock that
            // appears with the new content can be detected.
            bool prevRatingLockedState;
            prevRatingLockedState = video.ratingLock;

            IAutoPlayable item = obj as IAutoPlayable;
            if(item != null)
            {
                if(item.IsRecent())
                {
                    video.UpdateRatingLockState();
                    FSLogger.InfoC("RatingLockState prev : %s1, cur : %s2",
                        prevRatingLockedState ? "T" : "F",
                        video.ratingLock ? "T" : "F");

                    // When the item just became locked and the source is playing, it is stopped to
                    // its thumbnail and played again, so it restarts in the locked state.
                    if(!prevRatingLockedState && video.ratingLock 
                        && HomeVideoUtil.GetSourceState(true) == SourceState.Playing)
                    {
                        // rating locked
                        FSLogger.InfoC("replay lock item");

                        StopItem(item, StopReason.ShowThumbnail);
                        PlayItem(item, false);
                    }
                }
            }

            // Issue: AutoPlay(Source tune) success result is returned too slow before receiving TVS signal.
            //        So, tvs signal arrived first. And blocked to process it. (IsPIGFocusOut is true by 5000ms Paralleltask timeout)
            //  
            // Workaround: check source state when tvs signal arrived. call checksourcestate after 5000ms completely.
            if(IsRecentFirstEntryByColdboot && !TuneManager.CheckTargetSourceIsTVPlus(video)) // tvplus issue
            {
                // On first cold-boot entry, the source state is read again after the tune and
                // applied on the main thread. This path is skipped for TVPlus targets.
                SourceState curSourceState = HomeVideoUtil.GetSourceState(true);
                FSLogger.InfoC("curSourceState : %d1 , priority is high", (int)curSourceState);
                if(curSourceState == SourceState.Playing)
                {
                    Source curSource = HomeVideoUtil.GetCurrentSource();
                    FSEventManager.Send(
                        new FSEventManager.FunctionCallback<FSEventManager.Object>(
                            (unused) => {
                                CheckSourceState(curSource, curSourceState); 
                            }), null);

                }
                else if(curSourceState == SourceState.NoSignal)
                {
                    ProcessNoSignal();
                }
            }

            return null;
        }

        /// <summary>
        /// Only the Stand_By to Active transition re-runs focus handling. PreCheckCanAutoPlay
        /// rejects focus events in any non-Active state.
        /// </summary>
        public void OnPowerChange(State current, State previous)
        {
            FSLogger.ErrorC("OnPowerChange %s1 -> %s2", previous.GetEnumName(), current.GetEnumName());
            if(current == State.Active && previous == State.Stand_By)
            {
                CurrentFocusedTileChanged();
            }
        }
        
        /// <summary>
        /// Subscribed in the constructor, not in Register, so it fires even with no registered
        /// items. Both focus gain and loss re-run focus handling.
        /// </summary>
        private void WindowFocusChanged(bool focused)
        {
            FSLogger.InfoC("Window Focus Change to %s1", focused ? "Focused" : "Unfocused");
            // if previous app is tvplusstandalone, do not release video
            if(focused && CurrentState.GetShowModeState(CurrentState.CurrentMode) == ShowModeState.PIG)
            {
                if(IsCurrentRecentTVPlusStandalone())
                {
                    FSLogger.InfoC("Skip MuteVideo because previous app is tvplusstandalone");
                }
            }

            CurrentFocusedTileChanged();
        }

        /// <summary>
        /// Leaving remote-key input stops the focused item and releases both resource types.
        /// Returning to remote input starts nothing here; the next focus event does.
        /// </summary>
        private void InputDeviceChanged()
        {
            FSLogger.InfoC("Input Device Change to %s1 , CurrentFocusTile[%s2]",
                Singleton<FSInputDeviceManager>.GetInstance().CurrentInputDevice.GetEnumName(),
                CurrentState.FocusedTile?.ID);
            if (!Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
            {
                RequestStop(currentFocusedItem, StopReason.FocusLost);
                ReleaseResource(AutoPlayableType.Video, SourceReleaseReason.Others);
                ReleaseResource(AutoPlayableType.App, SourceReleaseReason.Others);
            }
        }

        /// <summary>
        /// When the full-screen app becomes this package, the tune flag is cleared and focus
        /// re-evaluated. The fixed viewer id stops playback without releasing resources. Any other
        /// app stops playback and releases the Video resource.
        /// </summary>
        public void OnChange(StrKey key, string changedValue)
        {
            if (key == StrKey.FULL_SCREEN_APP_ID)
            {
                FSLogger.InfoC("the fullscreen app id change to %s1", changedValue);
                if (changedValue == DB.PACKAGE_NAME)
                {
                    isTuned = false;
                    CurrentFocusedTileChanged();
                }
                else if (changedValue == "org.tizen.tv-viewer")
                {
                    RequestStop(currentFocusedItem, StopReason.AutoTune);
                }
                else
                {
                    RequestStop(currentFocusedItem, StopReason.FocusLost);
                    ReleaseResource(AutoPlayableType.Video, SourceReleaseReason.Others);
                }
            }
        }

        /// <summary>
        /// Value 1 for the first-screen state clears the tune flag, so focus events are accepted
        /// again.
        /// </summary>
        public void OnChange(IntKey key, int changedValue)
        {
            if (key == IntKey.FIRST_SCREEN_STATE)
            {
                FSLogger.InfoC("FirstScreenState is change to %d1", changedValue);
                if (changedValue == 1)
                {
                    isTuned = false;
                }
            }
        }

        private void OnAngleChanged()
        {
            CurrentFocusedTileChanged();
        }

        /// <summary>
        /// Acts only while the focused item is playing. IsPIGFocusOut is true when no item has
        /// focus, so the later branches always have one.
        /// </summary>
        private void OnVconfPowerAnimation(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            FSLogger.InfoC("power animation status : %d1", keyNode.intValue);

            if (IsPIGFocusOut())
            {
                FSLogger.InfoC("IsPIGFocusOut");
            }
            else if (currentFocusedItem.GetPlayState() != AutoPlayableItemState.Playing)
            {
                FSLogger.InfoC("[%s1] Play State : %s2", currentFocusedItem.TileName(), currentFocusedItem.GetPlayState().GetEnumName());
            }
            else if (keyNode.intValue == 1)
            {
                // Value 1 stops playback for the duration of the animation.
                RequestStop(currentFocusedItem, StopReason.FocusLost);
            }
            else if (keyNode.intValue == 0)
            {
                // Built once. The interval comes from the custom rendering time times 100 (for
                // example, 8 gives 800) and is not re-read on later calls.
                if (blockMediaTimer == null)
                {
                    int renderingTime = Tizen.TV.System.Config.system_info.GetCustomInt(VPGUIDef.VDFMS_UPWARD_RENDERING_TIME);
                    blockMediaTimer = new Timer((uint)(renderingTime * 100));
                    // A one-shot tick that re-runs focus handling after the delay, so playback can
                    // resume once the roll-up ends.
                    blockMediaTimer.Tick += (source, e) =>
                    {
                        CurrentFocusedTileChanged();
                        return false;
                    };
                }

                // Stopping and then starting restarts the delay from now, even when the timer is
                // already running.
                blockMediaTimer.Stop();
                blockMediaTimer.Start();
                RequestStop(currentFocusedItem, StopReason.FocusLost);
            }
        }
    }
}
