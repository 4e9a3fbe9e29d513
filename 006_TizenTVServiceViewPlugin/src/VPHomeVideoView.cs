/*
 * Drives a home-screen video preview tile. It wraps the inherited media view in a rounded image
 * tile, overlays a badge or a progress and time-left strip, and takes part in auto-play through
 * AutoPlayManager. Create and Update rebuild a HomeVideoSourceData snapshot from the extension,
 * and the manager is notified when Compare reports a full update. The manager then calls PrePlay,
 * Play, Stop and AutoTune; PrePlay and a one-shot 300 ms morphing timer widen the media and show
 * the info overlay, and Stop shrinks it back. The info overlay, its progress bar, timer and
 * progress data are static, so every instance shares one overlay that is re-added to whichever
 * media view shows it.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.TVService.Types;
using HybridTypes = Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.Application.Window;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.ViewPlugin {
    /// <summary>
    /// Implements IAutoPlayable so AutoPlayManager can choose it for auto-play, and
    /// IAdditionalConfigIntListener so OnChange receives changes of the activate-status config key
    /// while it is registered.
    /// </summary>
    internal class VPHomeVideoView : VPVideoView, IAutoPlayable, IAdditionalConfigIntListener {

        /// <summary>
        /// Passed by Alloc to the base constructor as the class id of every instance.
        /// </summary>
        public static readonly string CLASS_ID = "HomeVideoPreview";
        /// <summary>
        /// Text returned by Doxygen().
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display current broadcast with detail information.";

        /// <summary>
        /// Config key watched only while the snapshot is a recent source; OnChange clears the
        /// recent data when its value becomes 0.
        /// </summary>
        private const string EDEN_ACTIVATE_STATUS = "memory/eden/activate_status";

        /// <summary>
        /// UpdateSourceData assigns a new object here instead of mutating this one, so Update can
        /// keep the old reference and compare the two snapshots.
        /// </summary>
        private HomeVideoSourceData sourceData = new HomeVideoSourceData();
        /// <summary>
        /// Created lazily by ShowWithMorphing; its tick returns false, so each Start fires it once.
        /// </summary>
        private Timer showMorphingTimer = null;
        /// <summary>
        /// Set by the morphing tick after the media is widened to the focused width; while true,
        /// UpdateView does not reset sizes to viewSize. Stop clears it.
        /// </summary>
        private bool applyMorphing = false;
        /// <summary>
        /// Tracks the config listener so UpdateSourceData and Destroy register and unregister it
        /// exactly once per transition.
        /// </summary>
        private bool activateStatusRegistered = false;
        /// <summary>
        /// Set by Stop when an ATSC 3.0 source was deactivated on focus loss; OnSelected then sets
        /// the source again before tuning, and Play clears it.
        /// </summary>
        private bool needToActivateSource = false;
        /// <summary>
        /// Hosts the media view and receives focus; touch and tap input are disabled on it.
        /// </summary>
        private ImageTileBasic wrapperComponent;
        /// <summary>
        /// Badge layouts exist only between CreateBadge and DestroyBadge; all three stay null
        /// otherwise.
        /// </summary>
        private Layout badgeLayout = null;
        private Layout badgeBGLayout = null;
        private TextBox badge = null;

        // Info layout
        static private Layout infoBaseLayout = null;
        /// <summary>
        /// Static and shared by all instances; CreateInfoLayout builds the tree once and moves it
        /// to the calling instance's media view.
        /// </summary>
        static private Layout infoLayout = null;
        // Left time
        static private Layout leftTimeLayout = null;
        static private TextBox leftTimeTextBox = null;
        // Progress
        static private Layout progressLayout = null;
        /// <summary>
        /// Created on the first StartProgressBarTimer call that has progress data;
        /// StopProgressBarTimer only stops it, so later starts reuse the same timer.
        /// </summary>
        static private Timer progressUpdateTimer = null;
        /// <summary>
        /// Range is fixed at 0 to 100, and its value comes from progressData.GetProgress().
        /// </summary>
        static protected ProgressBarStack progressBar = null;
        /// <summary>
        /// Holds the display window passed by StartProgressBarTimer and yields the progress value
        /// and left time read by UpdateProgressInfo.
        /// </summary>
        static protected ProgressBarData progressData = null;

        /// <summary>
        /// Prefixes the base label with "Home", so a label "X" becomes "HomeX"; this label is used
        /// in logs and returned by TileName.
        /// </summary>
        public VPHomeVideoView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId) {
            label = "Home" + label;
            FSLogger.DebugC($"[{label}]");
        }

        /// <summary>
        /// Factory that creates an instance under the fixed CLASS_ID with the given instance id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId) {
            FSLogger.DebugC($"Alloc : {instanceId} {CLASS_ID}");
            return new VPHomeVideoView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen() {
            return DOXYGEN;
        }

        /// <summary>
        /// base.Create runs first so media and viewSize exist before the wrapper is sized and the
        /// media is placed inside it. UpdateSourceData runs before UpdateView because UpdateView
        /// reads the lock state from sourceData through GetLockState. Registration with
        /// AutoPlayManager comes last, so the manager only sees a fully built tile.
        /// </summary>
        public override void Create(FluxView myView, Entity entity) {
            FSLogger.DebugC($"[{label}] Create: {this.ClassID} - {this.InstanceID}");

            using (var checkTime = new CheckTime($"[{label}] Create")) {
                base.Create(myView, entity);
                checkTime.Check("textTile creation start");
                wrapperComponent = new ImageTileBasic("C_ImageTileBasic_01");
                wrapperComponent.UnitSize = viewSize;
                wrapperComponent.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.TileWithGap12;
                wrapperComponent.RoundCornerEnabled = true;
                wrapperComponent.RoundCornerStrokeEnabled = true;
                // Input Disable 
                wrapperComponent.InputEnabler["Touch"] = false;
                wrapperComponent.InputEnabler["Tap"] = false;
                // Pins the scale to 1 in every state, so the wrapper does not change scale between
                // states such as focused and normal.
                wrapperComponent.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
                myView.Add(wrapperComponent);

                wrapperComponent.Add(media);
                checkTime.Check("textTile creation end");
                UpdateSourceData();
                UpdateView(entity);

                AutoPlayManager.GetInstance().Register(this);
            }
        }

        /// <summary>
        /// Unregisters from AutoPlayManager first so no auto-play callbacks reach a half-destroyed
        /// view, then drops the config listener if one is registered. Badge parts and the wrapper
        /// are disposed before base.Destroy.
        /// </summary>
        public override void Destroy() {
            FSLogger.DebugC($"[{label}] Destroy");
             
            AutoPlayManager.GetInstance().Unregister(this);

            if (activateStatusRegistered) {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(EDEN_ACTIVATE_STATUS, this);
                activateStatusRegistered = false;
            }

            // The morphing timer is disposed inside an event sent through FSEventManager rather
            // than inline, and its Tick handler is detached before disposal.
            FSEventManager.Send(o => {
                using (new CheckTime("Dispose")) {
                    if (showMorphingTimer != null) {
                        showMorphingTimer.Tick -= ShowMorphingTimerTick;
                    }
                    EraseUtil.DisposeAndEraseTimer(ref showMorphingTimer);
                }
            });

            EraseUtil.DisposeAndEraseLayout(ref badgeLayout);
            EraseUtil.DisposeAndEraseLayout(ref badgeBGLayout);
            EraseUtil.DisposeAndErase(ref badge);
            EraseUtil.DisposeAndErase(ref wrapperComponent);

            base.Destroy();
        }

        /// <summary>
        /// When the current input device is a mouse wheel or mouse move, the manager's tune flag is
        /// reset before the visibility change is passed on.
        /// </summary>
        public override void VisibilityChanged(bool isVisible, bool isEntirely) {
            if(FSInputDeviceManager.GetInstance().CurrentInputDevice == CursorMgrUtilExtension.DevClass.MouseWheel || FSInputDeviceManager.GetInstance().CurrentInputDevice == CursorMgrUtilExtension.DevClass.MouseMove){
                AutoPlayManager.GetInstance().ResetTuneFlag();
            }
            base.VisibilityChanged(isVisible, isEntirely);
            AutoPlayManager.GetInstance().NotifyOnVisibilityChange(this, isVisible);
        }

        /// <summary>
        /// Hands the selection to AutoPlayManager with a callback that does the actual work and
        /// returns whether the selection succeeded.
        /// </summary>
        public override void OnSelected() {
            FSLogger.InfoC($"[{label}] OnSelected {this.ClassID} - {this.InstanceID} ");

            base.OnSelected();

            // Captured before NotifyOnSelect, so the callback sees the play state at the moment of
            // selection.
            var isPlayed = PlayState == AutoPlayableItemState.Playing ? true : false;

            AutoPlayManager.GetInstance().NotifyOnSelect(this, () => {
                // After Stop deactivated an ATSC 3.0 source, the source is set again before
                // anything else. An undefined source is only logged, and the flag is cleared even
                // when SetSource throws.
                if (needToActivateSource) {
                    try {
                        using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Types.Profile.One, 0)) {
                            if (sourceData.source == Tizen.TV.Broadcast.TVService.Types.Source.TVUndefined) {
                                FSLogger.ErrorC("Source data is undefined");
                            }
                            else {
                                int setRet = sourceControl.SetSource(sourceData.source, "com.quavilor.tv.csfs");
                                FSLogger.InfoC($"SetSource[{FSLogger.GetEnumName(sourceData.source)}], ret[{setRet}]");
                            }

                        }
                    } catch(Exception e) {
                        FSLogger.Error(e);
                    }

                    needToActivateSource = false;
                }
                bool res = true;
                // Three cases: a locked non-recent tile returns false without tuning; a recent
                // tile shown with a recent app launches the app id read from the config key with
                // Entry=recent; anything else tunes through TuneManager.
                if (!IsRecent() && isLock) {
                    FSLogger.ErrorC($"Locked Content be handled by BP (pin or launch) [{label}]");
                    res = false;
                } else if (IsRecent() && CurrentState.ShownWithRecentApp != RecentAppSupportType.None) {
                    FSLogger.InfoC($"Need to app launch [VirtualScreenView is not ready yet]");
                    // No launch happens if the key returns null, and res stays true in that case.
                    string recentPackageId = Vconf.GetString("memory/eden/recent_app_id");
                    if (recentPackageId != null){
                        Dictionary<string, string> bundle = new Dictionary<string, string> { 
                            { "Entry", "recent" } 
                        };
                        // USB-related apps start through LaunchApp; other ids go through
                        // LaunchDownloadApps.
                        if(HomeVideoUtil.IsUSBRelatedApp(recentPackageId)){
                            AppLauncher.LaunchApp(recentPackageId, bundle, false);
                        }
                        else {
                            AppLauncher.LaunchDownloadApps(recentPackageId, bundle);
                        }
                    }
                } else {
                    // The second argument tells TuneManager whether this tile was already playing;
                    // false as the third argument marks a user click, whereas AutoTune passes
                    // true.
                    res = TuneManager.GetInstance().SelectContent(sourceData, isPlayed, false);
                    if (res) {
                        SetTVPlusClickKPI();
                    }
                }

                // Sent in every branch, including failures, with the last focus time from
                // AutoPlayManager.
                HomeVideoUtil.SendSelectKPI((MyEntity as CompCSFS)?.BPID, MyEntity?.ID, "click", AutoPlayManager.GetInstance().GetLastFocusTime().ToString());
                return res;
            });
        }

        /// <summary>
        /// The manager learns of the hide before the base hides the view.
        /// </summary>
        public override void Hide() {
            FSLogger.DebugC($"[{label}] Hide");
            AutoPlayManager.GetInstance().NotifyOnVisibilityChange(this, false);
            base.Hide();
        }

        /// <summary>
        /// Rebuilds the extension and snapshot, updates base and view, and notifies AutoPlayManager
        /// only when Compare reports FullUpdated.
        /// </summary>
        public override void Update(Entity entity) {
            FSLogger.DebugC($"[{label}] {this.ClassID} - {this.InstanceID}");
            // Stays the old snapshot because UpdateSourceData replaces sourceData; if the
            // extension is null nothing is replaced and both references point to the same object.
            HomeVideoSourceData previousSourceData = sourceData;
            UpdateUIJson(entity);
            UpdateSourceData();  

            base.Update(entity);

            UpdateView(entity);

            var dataUpdateType = sourceData.Compare(previousSourceData);
            if (dataUpdateType == HomeVideoSourceData.HomeVideoDataUpdateType.FullUpdated) {
                sourceData.Print(TileName());                
                AutoPlayManager.GetInstance().NotifySourceDataUpdate(this);
            }
            // Runs on FSParallelThread: when this is a recent tile, the recent app is USB-related
            // and ShownWithRecentApp is not None, it resets ShownWithRecentApp to None.
            FSParallelThread.Task((o) => {
                string recentPackageId = HomeVideoUtil.GetRecentAppID();
                FSLogger.InfoC($"recent app is {recentPackageId} and ShownWithRecentApp [{FSLogger.GetEnumName(CurrentState.ShownWithRecentApp)}] , isRecent[{(isRecent ? "T" : "F")}]");
                if(isRecent && HomeVideoUtil.IsUSBRelatedApp(recentPackageId) && CurrentState.ShownWithRecentApp != RecentAppSupportType.None){
                    CurrentState.ShownWithRecentApp = RecentAppSupportType.None;
                }
                return null;
            },null,false);
            FSLogger.InfoC($"IsRecent prev : {(previousSourceData.isRecent ? "T" : "F")}, cur : {(sourceData.isRecent ? "T" : "F")}, else : {(isRecent ? "T" : "F")}");
        }

        #region Badge

        /// <summary>
        /// Does nothing once built. Builds badgeLayout pinned top-right with 2 units of padding, a
        /// badgeBGLayout that fits its children with 1 unit of side padding, and a 9x5 single-line
        /// text box with a minimum width of 9.
        /// </summary>
        void CreateBadge() {
            if (badgeLayout == null) {
                // badge 
                badgeLayout = new Layout(LayoutTypes.Absolute);
                badgeLayout.Name = "BadgeLayout";
                badgeLayout.UnitSize = viewSize;
                badgeLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToParent;
                badgeLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                badgeLayout.LayoutParam.Padding.Top = 2;
                badgeLayout.LayoutParam.Padding.Right = 2;
                badgeLayout.LayoutParam.Align = Aligns.TopRight;
                badgeLayout.LayoutParam.ItemGap = 0;
                // If media is null the badge tree is still built but not attached anywhere.
                media?.Add(badgeLayout);

                badgeBGLayout = new Layout(LayoutTypes.Absolute);
                badgeBGLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                badgeBGLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                badgeBGLayout.LayoutParam.Padding.Left = 1;
                badgeBGLayout.LayoutParam.Padding.Right = 1;
                badgeBGLayout.LayoutParam.Align = Aligns.Center;
                badgeBGLayout.LayoutParam.ItemGap = 0;
                badgeLayout.Add(badgeBGLayout);

                badge = new TextBox("C_TextBoxSingleLine_01") {
                    ThemeTextColorChip = "CC_Basic1100",
                    PointSize = Constant.T22,
                    TextWeight = "QuavilorOneUI_700",
                    UnitSize = new UnitSize(9, 5),
                };
                badge.HorizontalAlign = HorizontalAlignment.Center;
                badge.VerticalAlign = VerticalAlignment.Center;
                badge.OverflowOption = 3;
                badge.MinimumUnitSize.Width = 9;
                badgeBGLayout.Add(badge);
            }
        }

        /// <summary>
        /// Does nothing until CreateBadge has run. A null extension gives empty text.
        /// </summary>
        void UpdateBadge(VideoViewExtension extension) {
            if(badge != null) {
                badge.Text = extension?.badge_text ?? "";
                // Null URLs are treated as "" for the comparison, so the background is only
                // reassigned when the URL really changes.
                if(badgeBGLayout.BackgroundImage != (extension?.badge_bg_url ?? "")) {
                    badgeBGLayout.BackgroundImage = extension?.badge_bg_url;
                }
            }
        }

        /// <summary>
        /// Disposes children before parents; UpdateView calls this whenever badge conditions fail,
        /// including when no badge exists.
        /// </summary>
        void DestroyBadge() {
            EraseUtil.DisposeAndErase(ref badge);
            EraseUtil.DisposeAndErase(ref badgeBGLayout);
            EraseUtil.DisposeAndErase(ref badgeLayout);
        }

        #endregion

        #region Info

        /// <summary>
        /// Builds the shared tree once: infoBaseLayout at bottom-center, then a 15-unit gradient
        /// infoLayout holding a 5-unit left-time row and a 1-unit progress row, plus a new
        /// ProgressBarData. Every call then adds infoBaseLayout to this instance's media view.
        /// </summary>
        void CreateInfoLayout(int infoLayoutWidth) {
            if (infoBaseLayout == null) {
                // infoLayoutWidth matters only on the first build; ShowInfoLayout resizes the
                // shared layout on each call.
                var parentInfoLayout = new Layout(LayoutTypes.Absolute) { UnitSize = new UnitSize(infoLayoutWidth, viewSize.Height) };
                parentInfoLayout.Name = "VideoInfoBaseLayout";
                infoBaseLayout = parentInfoLayout;
                infoBaseLayout.LayoutParam.Align = Aligns.BottomCenter;

                var childInfoLayout = new Layout(LayoutTypes.Absolute);
                childInfoLayout.Name = "VideoInfoLayout";
                infoLayout = childInfoLayout;
                infoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                infoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                infoLayout.LayoutParam.ItemGap = 0;
                infoLayout.LayoutParam.Align = Aligns.TopCenter;
                infoLayout.LayoutParam.Padding.Top = 5;
                infoLayout.UnitSizeHeight = 15;
                infoLayout.BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_bg_thumbnail_dim_gradient.9.webp");
                infoBaseLayout.Add(infoLayout);

                leftTimeLayout = new Layout(LayoutTypes.Absolute);
                leftTimeLayout.UnitSizeHeight = 5;
                leftTimeLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                leftTimeLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                leftTimeLayout.LayoutParam.Align = Aligns.BottomRight;
                leftTimeLayout.LayoutParam.Padding.Right = 2;
                infoLayout.Add(leftTimeLayout);

                leftTimeTextBox = new TextBox("C_TextBoxSingleLine_01") {
                    ThemeTextColorChip = "CC_Basic1100",
                    PointSize = Constant.T16,
                    TextWeight = "QuavilorOneUI_600",
                    HorizontalAlign = HorizontalAlignment.End,
                    UnitSizeHeight = 4,
                    OverflowOption = 5
                };
                leftTimeTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                leftTimeTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                leftTimeTextBox.InputEnabler["Touch"] = false;
                leftTimeTextBox.InputEnabler["Tap"] = false;
                leftTimeLayout.Add(leftTimeTextBox);

                progressLayout = new Layout(LayoutTypes.Relative);
                progressLayout.Name = "VideoProgressLayout";
                progressLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                progressLayout.LayoutParam.Align = Aligns.TopCenter;
                progressLayout.UnitSizeHeight = 1;
                infoLayout.Add(progressLayout);

                progressBar = new ProgressBarStack("C_ProgressBarStack_01") {
                    UnitSizeHeight = 1,
                    MinValue = 0,
                    MaxValue = 100
                };
                progressBar.InputEnabler["Touch"] = false;
                progressBar.InputEnabler["Tap"] = false;
                progressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                progressLayout.Add(progressBar);

                progressData = new ProgressBarData();
            }

            media?.Add(infoBaseLayout);
        }

        /// <summary>
        /// Only an explicit info_display of false hides the overlay; a null extension or any other
        /// value shows it.
        /// </summary>
        void ShowInfoLayout(int infoLayoutWidth) {
            if (extension?.info_display == false) {
                HideInfoLayout();
            }
            else {
                CreateInfoLayout(infoLayoutWidth);
                // Resized on every call because the shared overlay is shown at viewSize width from
                // PrePlay and at the focused width from the morphing tick.
                infoBaseLayout.UnitSize = new UnitSize(infoLayoutWidth, viewSize.Height);
                progressBar.UnitSizeWidth = infoLayoutWidth;

                UpdateBadge(extension);

                // Refreshes progress at once and starts the 10 s timer when the extension has a
                // progress window.
                StartProgressBarTimer(this);

                infoBaseLayout.UpdateLayout();
                progressBar.UpdateLayout();
            }
        }

        /// <summary>
        /// Acts only once the overlay exists: it detaches the overlay from this media view, stops
        /// the shared timer and hides the bar.
        /// </summary>
        void HideInfoLayout() {
            if (infoBaseLayout != null) {
                FSLogger.InfoC("HideInfoLayout");
                media?.Remove(infoBaseLayout);
                StopProgressBarTimer();
            }
        }

        /// <summary>
        /// Recomputes progress and, when ShowProgress is set, shows the bar and the left-time text;
        /// otherwise both are hidden. Null left time or a null left_time_info clears the text.
        /// </summary>
        private static void UpdateProgressInfo(VideoViewExtension extension) {
            progressData.UpdateProgress();

            if (progressData.ShowProgress) {
                progressBar.Show();
                progressBar.CurrentValue = progressData.GetProgress();

                leftTimeTextBox.Show();
                if (progressData.GetLeftTime() == null || extension?.left_time_info == null) {
                    leftTimeTextBox.Text = null;
                }
                else {
                    // int.Parse throws FormatException on a non-numeric string. Example: "135"
                    // gives left_hour_min_info formatted with 2 and 15, while "45" gives
                    // left_time_info formatted with 45.
                    int leftTime = int.Parse(progressData.GetLeftTime(), global::System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture);
                    if (leftTime >= 60) {
                        leftTimeTextBox.Text = String.Format(extension.left_hour_min_info, leftTime / 60, leftTime % 60);
                    }
                    else {
                        leftTimeTextBox.Text = String.Format(extension.left_time_info, leftTime);
                    }
                }
                leftTimeLayout.UpdateLayout();
            }
            else {
                progressBar.Hide();
                leftTimeTextBox.Hide();
            }
        }

        /// <summary>
        /// Progress needs is_progress "1" and non-empty display_from and display_until.
        /// progressData and the UI are refreshed before that check, so a tile without progress
        /// still hides a bar left showing by a previous tile.
        /// </summary>
        private static void StartProgressBarTimer(VPHomeVideoView videoView) {
            bool isProgress = (videoView.extension?.is_progress == "1") && (!String.IsNullOrEmpty(videoView.extension?.display_from)) && (!String.IsNullOrEmpty(videoView.extension?.display_until));

            FSLogger.DebugC($"[{videoView.label}] isProgress={(isProgress ? "T" : "F" )}");
            progressData.UpdateData(isProgress, videoView.extension?.display_from, videoView.extension?.display_until, videoView.extension?.display_current);
            UpdateProgressInfo(videoView.extension);

            if (!isProgress) {
                FSLogger.InfoC($"[{videoView.TileName()}] isProgress is false , don't start timer");
                return;
            }

            // Start timer
            if (progressUpdateTimer == null) {
                // Interval is in milliseconds; the tick returns true, so the timer keeps repeating
                // until StopProgressBarTimer.
                progressUpdateTimer = new Timer(10000); // Update every 10 sec
                progressUpdateTimer.Tick += (object source, global::Tizen.NUI.Timer.TickEventArgs e) => {
                    UpdateProgressInfo(videoView.extension);
                    return true;
                };
            }
            progressUpdateTimer.Start();
        }

        /// <summary>
        /// Only stops and hides; the left-time text is hidden separately by Stop.
        /// </summary>
        private static void StopProgressBarTimer() {
            // Stop timer
            progressUpdateTimer?.Stop();
            progressBar?.Hide();
        }

        #endregion

        // VPVideoView -> IAutoPlayable
        public bool IsAtsc30() {
            return isAtsc30;
        }

        // VPVideoView -> IAutoPlayable
        public string TileName() {
            // Returns the "Home"-prefixed label, used by the manager and in logs.
            return label;
        }

        // VPVideoView -> IAutoPlayable
        public bool IsRecent() {
            return isRecent;
        }

        // VPVideoView -> IAutoPlayable
        public HomeVideoSourceData GetSourceData() {
            return sourceData;
        }

        // VPVideoView -> IAutoPlayable
        public bool WantToAutoPlay(Tile tile) {
            // Always true for the tile that owns this view. A recent view also wants to play when
            // the focused tile's home extension sets auto_play_tab or the app area has focus.
            if(tile?.ID == MyEntity?.ID) {
                return true;
            }

            if(isRecent) {
                if( ((GetHomeExtension(CurrentState.FocusedTile?.ViewPluginEntity)?.auto_play_tab ?? false) ||
                    CurrentState.IsFocused(FocusType.App))) {
                    return true;
                }
            }

            return false;
        }

        // IAutoPlayable
        public bool PrePlay() {
            // Checks run in order: destroyed view, not visible, locked, recent while a recent app
            // is shown, then base.PrePlay. Every failure except the destroyed case sets
            // StopWithFocus.
            FSLogger.InfoC($"PrePlay [{this.TileName()}]");
            if (MyFluxView == null) {
                FSLogger.ErrorC("The ViewPlugin already destroy !");
                return false;
            }

            if (!isVisible) {
                FSLogger.InfoC($"Recent is not visible.");
                PlayState = AutoPlayableItemState.StopWithFocus;
                return false;
            }

            if (isLock) {
                FSLogger.InfoC("channel is locked");
                PlayState = AutoPlayableItemState.StopWithFocus;
                return false;
            }

            if(CurrentState.ShownWithRecentApp != RecentAppSupportType.None && isRecent){
                FSLogger.InfoC($"current item is recent but ShownWithRecentApp is {FSLogger.GetEnumName(CurrentState.ShownWithRecentApp)}");
                PlayState = AutoPlayableItemState.StopWithFocus;
                return false;
            }

            if (!base.PrePlay()) {
                PlayState = AutoPlayableItemState.StopWithFocus;
                return false;
            }

            // The overlay is shown now only when the focused width is not larger; for example
            // viewSize width 20 and focused width 30 skip this, and the morphing tick shows it at
            // 30.
            if(!(viewSize.Width < GetFocusedWidth())){
                ShowInfoLayout(viewSize.Width);
            }

            // The badge is hidden while the preview plays; Stop shows it again.
            badgeLayout?.Hide();
            badgeLayout?.UpdateLayout();
            return true;
        }

        // IAutoPlayable
        public bool Play(bool audioOnly) {
            FSLogger.InfoC($"Play [{this.TileName()}]");

            if (MyFluxView == null) {
                FSLogger.ErrorC("The ViewPlugin already destroy !");
                return false;
            }

            // Starting playback clears any pending source reactivation from an earlier Stop.
            needToActivateSource = false;

            // For a recent tile, except on Android TV builds, playback needs a visible view with a
            // non-negative screen position; a view with no body keeps the -1 defaults and is
            // rejected.
            if (isRecent && !VPGUIDef.ANDROID_TV_FLAG) {
                float fx = -1;
                float fy = -1;
                if (MyFluxView?.HasBody() == true) {
                    fx = MyFluxView?.ScreenPosition?.X ?? -1;
                    fy = MyFluxView?.ScreenPosition?.Y ?? -1;
                }
                FSLogger.InfoC($"isVisible {(isVisible ? "T" : "F")} , screen position x : {(long)fx} ; y : {(long)fy}");

                if ((!isVisible) || fx < 0 || fy < 0) {
                    FSLogger.ErrorC($"Ignore ShowMedia when recent video view is inVisible or partially visible");
                    PlayState = AutoPlayableItemState.StopWithFocus;
                    return false;
                }
            }

            // A locked source or a refusal from base.Play ends as StopWithFocus without a media
            // command.
            if (sourceData.LockState || !base.Play(audioOnly)) {
                this.PlayState = AutoPlayableItemState.StopWithFocus;
                return false;
            }
            var jobParam = new Dictionary<string, string>();
            jobParam.Add("control", "setMedia");
            // The non-audio case sends an empty string, not "0".
            jobParam.Add("audio_only", audioOnly ? "1" : "");
            Singleton<Vdb>.GetInstance().SetCustomKey("media_control", jobParam);
            return true;
        }

        // IAutoPlayable
        public bool Stop(StopReason reason) {
            FSLogger.InfoC($"Stop [{this.TileName()}]");

            if (MyFluxView == null) {
                FSLogger.ErrorC("The ViewPlugin already destroy !");
                return false;
            }

            if (!base.Stop(reason)) {
                return false;
            }

            showMorphingTimer?.Stop();
            applyMorphing = false;

            HideInfoLayout();
            leftTimeTextBox?.Hide();

            badgeLayout?.Show();
            badgeLayout?.UpdateLayout();
            if (media != null) {
                media.UnitSizeWidth = viewSize.Width;
                media.UpdateLayout();
            }
            
            // On focus loss while the window is focused, ATSC 3.0 and PC144 sources are
            // deactivated; only ATSC 3.0 is marked for reactivation in OnSelected.
            if (reason == StopReason.FocusLost && (isAtsc30 || isPC144) && CurrentState.WindowFocused) {
                TVServiceController.GetInstance().DeactivateSource();
                if (isAtsc30) {
                    this.needToActivateSource = true;
                }
            }
            // A temporary unlock of a recent tile ends on focus loss, and the view is redrawn so
            // the lock visuals return.
            if (reason == StopReason.FocusLost && isRecent && sourceData.GetTempUnlockState()) {
                sourceData.ResetTempUnlockState();
                FSLogger.ErrorC($"recent pig temp lock state change to false , update view .");
                this.UpdateView(MyEntity);
            }
            return true;
        }

        // IAutoPlayable
        public bool AutoTune() {
            FSLogger.InfoC($"AutoTune [{this.TileName()}]");
            if (IsExceptionCaseOfAutoTune()) {
                return false;
            }

            if (TuneManager.GetInstance().SelectContent(sourceData, (PlayState == AutoPlayableItemState.Playing) ? true : false, true)) {
                SetTVPlusAutoTuneKPI();
                HomeVideoUtil.SendSelectKPI((this.MyEntity as CompCSFS)?.BPID, this.MyEntity?.ID, "autotune", AutoPlayManager.GetInstance().GetLastFocusTime().ToString());
                return true;
            }        
            return false;
        }

        /// <summary>
        /// False when invisible, when the view has no body, or when either screen coordinate is
        /// negative, with -1 when the position is missing.
        /// </summary>
        public bool IsFullyVisible() {
            if (isVisible == false || MyFluxView?.HasBody() == false) {
                return false;
            }

            var screenPositionX = MyFluxView?.ScreenPosition?.X ?? -1;
            var screenPositionY = MyFluxView?.ScreenPosition?.Y ?? -1;
            FSLogger.InfoC($"screen position x : {(long)screenPositionX} , y : {(long)screenPositionY}");
            if (screenPositionX < 0 || screenPositionY < 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Equal states are ignored. Setting is stored without a redraw, and the view is redrawn on
        /// the main thread, or posted at high priority when called from another thread.
        /// </summary>
        public void OnSourceStateChange(HomeVideoSourceState updatedSourceState) {
            FSLogger.ErrorC($"{FSLogger.GetEnumName(sourceState)} -> {FSLogger.GetEnumName(updatedSourceState)}");
            if(sourceState == updatedSourceState) {
                return;
            }

            // Update keeps the current state but still redraws; for example NoSignal followed by
            // Update stays NoSignal and redraws.
            sourceState = updatedSourceState == HomeVideoSourceState.Update ? sourceState : updatedSourceState;
            if(sourceState == HomeVideoSourceState.Setting) {
                return;
            }

            if (HomeVideoUtil.IsMainThread()) {
                UpdateView(MyEntity);
            }
            else {
                FSEventManager.Send(obj => {
                    UpdateView(MyEntity);
                }, new FSEventManager.Object(null), FSEventManager.Priority.High);
            }
        }

        public AutoPlayableItemState GetPlayState() {
            return PlayState;
        }

        public AutoPlayableType Type() {
            return AutoPlayableType.Video;
        }

        #region Focused

        /// <summary>
        /// Focus is forwarded to the wrapper so its focus visuals follow the plugin.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true) {
            base.OnFocused(notifyEvent);
            wrapperComponent?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true) {
            base.OnUnfocused(selected, notifyEvent);
            wrapperComponent?.KillFocus();
        }

        #endregion

        #region Morphing

        /// <summary>
        /// Starts the media morph to the focused width, then restarts the 300 ms one-shot timer;
        /// Stop before Start restarts the countdown when this is called again.
        /// </summary>
        protected override void ShowWithMorphing() {
            FSLogger.InfoC($"[{label}]-w[{GetFocusedWidth()}]");
            media?.ShowMainContentWithMorphing(GetFocusedWidth());

            if (showMorphingTimer == null) {
                showMorphingTimer = new Timer(300);
                showMorphingTimer.Tick += ShowMorphingTimerTick;
            }
            showMorphingTimer.Stop();
            showMorphingTimer.Start();
        }

        /// <summary>
        /// When the tile is still in PrePlay or Playing, it widens the media to the focused width,
        /// shows the overlay at that width and sets applyMorphing; otherwise it hides the overlay.
        /// Returning false makes each Start fire only once.
        /// </summary>
        private bool ShowMorphingTimerTick(object source, global::Tizen.NUI.Timer.TickEventArgs e) {
            FSLogger.DebugC($"[{label}]");
            if (media != null && (PlayState == AutoPlayableItemState.PrePlay || PlayState == AutoPlayableItemState.Playing)) {
                FSLogger.InfoC($"[{label}]-w[{GetFocusedWidth()}]");
                media.UnitSize = new UnitSize(GetFocusedWidth(), viewSize.Height);
                media.UpdateLayout();
                ShowInfoLayout(GetFocusedWidth());
                applyMorphing = true;
            } else {
                HideInfoLayout();
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Skipped when the view has no body. base.UpdateView runs first, then sizes are synced to
        /// viewSize unless morphing is applied, and then the badge and media name are refreshed.
        /// </summary>
        void UpdateView(Entity entity) {
            using (new CheckTime($"[{label}] UpdateView")) {
                if (MyFluxView == null || MyFluxView.HasBody() == false) {
                    FSLogger.ErrorC($"MyFluxView was already disposed , Ignore UpdateView");
                    return;
                }

                base.UpdateView(entity);
                if (!applyMorphing && MyFluxView != null && MyFluxView.UnitSize != viewSize) {
                    // Notifies only when a non-zero width changes; for example 0 to 20 does not
                    // notify, 20 to 30 does, and a height-only change does not.
                    bool isNotifyContentSizeChanged = MyFluxView.UnitSize.Width != 0 && (MyFluxView.UnitSize.Width != viewSize.Width);
                    MyFluxView.UnitSize = viewSize;
                    if (media != null) {
                        media.UnitSize = viewSize;
                        media.UpdateLayout();
                    }
                    if(wrapperComponent != null) {
                        wrapperComponent.UnitSize = viewSize;
                        wrapperComponent.UpdateLayout();
                    }
                    if (isNotifyContentSizeChanged) {
                        NotifySizeChanged();
                    }
                }

                // The badge appears only on non-recent tiles with info_display true and non-empty
                // badge_text; every other case disposes it.
                if (!isRecent && extension?.info_display == true && !String.IsNullOrEmpty(extension?.badge_text)) {
                    CreateBadge();
                    UpdateBadge(extension);
                    badgeLayout.UnitSize = viewSize;
                    badgeLayout.UpdateLayout();
                } else {
                    DestroyBadge();
                }

                if(media != null) {
                    // The media name reflects the lock state as resolved by GetLockState.
                    media.Name = GetLockState(extension) ? "Media_Lock" : "Media_Unlock";
                }
                FSLogger.DebugC($"[{label}] Done - [{viewSize.Width}x{viewSize.Height}]");
            }
        }

        /// <summary>
        /// A locked state overrides the source state and shows the lock icon with no message. Error
        /// states use their icon for both focused and unfocused and give their title. Loading, None
        /// and SignalOk give only the default focused icon.
        /// </summary>
        protected override void GetViewDataForSourceState(VPVideoView.VideoViewExtension extension, out string focusedIcon, out string unfocusedIcon, out string errorMsg) {
            if (GetLockState(extension)) {
                focusedIcon = extension?.lock_focused_icon;
                unfocusedIcon = extension?.lock_focused_icon;
                errorMsg = null;
            } else {
                switch (sourceState) {
                case HomeVideoSourceState.NoSignal:
                    focusedIcon = extension?.no_signal_focused_icon;
                    unfocusedIcon = extension?.no_signal_focused_icon;
                    errorMsg = extension?.no_signal_title;
                    break;
                case HomeVideoSourceState.NotSupport:
                    focusedIcon = extension?.not_supported_focused_icon;
                    unfocusedIcon = extension?.not_supported_focused_icon;
                    errorMsg = extension?.not_supported_title;
                    break;
                case HomeVideoSourceState.AudioChannel:
                    focusedIcon = extension?.audio_only_focused_icon;
                    unfocusedIcon = extension?.audio_only_focused_icon;
                    errorMsg = extension?.audio_only_title;
                    break;
                case HomeVideoSourceState.NoSignalWithLoading:
                    focusedIcon = extension?.default_focused_icon;
                    unfocusedIcon = null;
                    errorMsg = null;
                    break;
                case HomeVideoSourceState.None:
                case HomeVideoSourceState.SignalOk:
                default:
                    focusedIcon = extension?.default_focused_icon;
                    unfocusedIcon = null;
                    errorMsg = null;
                    break;
                }
            }
        }

        /// <summary>
        /// With a null extension the previous snapshot stays. Otherwise a new snapshot is filled
        /// from the extension, and the config listener is registered or unregistered as isRecent
        /// changes.
        /// </summary>
        void UpdateSourceData() {
            using (new CheckTime($"[{label}] UpdateVideoController")) {
                if (extension == null) {
                    FSLogger.InfoC("extension is null");
                    return;
                }

                sourceData = new HomeVideoSourceData();
                sourceData.source = (Types.Source)extension.source_type;
                sourceData.isTVPlus = extension.is_tvplus;
                sourceData.mbrIndex = (SourceMbrActivityIndex)extension.mbr_index;
                sourceData.action_play_url = extension.action_play_url;
                // Antenna and service modes are parsed case-insensitively only for TV Plus
                // sources; other sources and unparseable text give Undefined.
                sourceData.TVPlusAntennaMode = sourceData.isTVPlus ? (Enum.TryParse(extension.tvplus_antenna_mode, true, out HybridTypes.AntennaMode antennaMode) ? antennaMode : HybridTypes.AntennaMode.Undefined) : HybridTypes.AntennaMode.Undefined;
                sourceData.TVPlusServiceMode = sourceData.isTVPlus ? (Enum.TryParse(extension.tvplus_service_mode, true, out HybridTypes.ServiceMode serviceMode) ? serviceMode : HybridTypes.ServiceMode.Undefined) : HybridTypes.ServiceMode.Undefined;
                // An unparseable action_type leaves the snapshot's default value.
                if (Enum.TryParse(extension.action_type, true, out ActionType action_type)) {
                    sourceData.action_type = action_type;
                }

                sourceData.sourceName = extension.source_name;
                sourceData.sourceIcon = extension.source_icon_path;
                sourceData.isRecent = extension.is_recent;
                sourceData.isLock = extension.is_lock;
                // Only a recent and locked source updates its temporary unlock state.
                if(sourceData.isRecent && sourceData.isLock) {
                    sourceData.UpdateTempUnlockState();
                }

                if (!activateStatusRegistered && sourceData.isRecent) {
                    FSLogger.ErrorC($"[{label}] Register");
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(EDEN_ACTIVATE_STATUS, this);
                    activateStatusRegistered = true;
                }
                else if (activateStatusRegistered && !sourceData.isRecent) {
                    FSLogger.ErrorC($"[{label}] Unregister");
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(EDEN_ACTIVATE_STATUS, this);
                    activateStatusRegistered = false;
                }
            }
        }

        /// <summary>
        /// Returns true, meaning skip autotune, for a non-recent tile, NoSignal, a locked source,
        /// or a non-zero edge-blending mode on devices that support it.
        /// </summary>
        private bool IsExceptionCaseOfAutoTune() {
            if (!IsRecent()) {
                return true;
            }

            if (sourceState == HomeVideoSourceState.NoSignal) {
                FSLogger.InfoC($"{label} is NoSignal. Do not support autoTune");
                return true;
            }

            if (sourceData.LockState) {
                FSLogger.InfoC($"[{label}] is locked. Do not support autoTune.");
                return true;
            }

            // If the edge-blending mode cannot be read, autotune is not skipped for that reason.
            if (VPGUIDef.IS_EDGE_BLENDING_SPPORT && FSConfigAdapter.GetInstance().GetConfigInt("memory/edgeblending/mode", out int edgeblend_mode) && (edgeblend_mode != 0)) {
                FSLogger.ErrorC($"Edgeblending mode is running ({edgeblend_mode}). Skip autotune {label}");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prefers the snapshot's LockState and uses the base rule only when GetSourceData returns
        /// null.
        /// </summary>
        protected override bool GetLockState(VideoViewExtension extension) {
            return (GetSourceData()?.LockState ?? base.GetLockState(extension));
        }

        /// <summary>
        /// Acts only on the activate-status key with value 0 while the snapshot is recent. It
        /// clears the title, replaces the snapshot with an empty one still marked recent, and
        /// notifies the manager.
        /// </summary>
        public void OnChange(string key, int changedValue) {
            FSLogger.InfoC($"[{label}] OnChange");
            if (key == EDEN_ACTIVATE_STATUS && changedValue == 0) {
                FSLogger.InfoC($"EDEN_ACTIVATE_STATUS value 0");
                if (sourceData.isRecent) {
                    // Clear recent data
                    FSLogger.InfoC("Clear Recent (memory/eden/activate_status is 0)");
                    ClearTitle();
                    sourceData = new HomeVideoSourceData();
                    sourceData.isRecent = true;
                    AutoPlayManager.GetInstance().NotifySourceDataUpdate(this);
                }
            }
        }

        /// <summary>
        /// Only TV Plus sources set a caller value: recent tiles use RecentClick, and non-recent
        /// tiles use RecommendationClick only when IsUGSupported is false.
        /// </summary>
        public void SetTVPlusClickKPI() {
            if (!sourceData.isTVPlus) return;

            if (IsRecent()) {
                HomeVideoUtil.SetTVPlusCallerValue(HomeVideoUtil.TVPlusCallerType.RecentClick);
            }
            else if (!HomeVideoUtil.IsUGSupported()) {
                HomeVideoUtil.SetTVPlusCallerValue(HomeVideoUtil.TVPlusCallerType.RecommendationClick);
            }
        }

        /// <summary>
        /// Only TV Plus sources on a recent tile set RecentAuto.
        /// </summary>
        public void SetTVPlusAutoTuneKPI() {
            if (!sourceData.isTVPlus) return;
            if (!IsRecent()) return;
            HomeVideoUtil.SetTVPlusCallerValue(HomeVideoUtil.TVPlusCallerType.RecentAuto);
        }
    }
}
