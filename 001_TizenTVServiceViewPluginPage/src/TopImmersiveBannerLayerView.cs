/*
 * Shows a horizontally rotating banner of tile views at the top of a page and moves it between a
 * collapsed state and a focused, "spread" state. A flat list of banner entries mirrors the view
 * model's groups and items, and LastFocusItemIndex indexes into it. Two view slots take turns:
 * MoveBanner builds the incoming banner in the idle slot and animates it in while the current one
 * slides out. The old slot is then disposed when the animation finishes, or when the 3 s finish
 * timer ticks. Auto-rotation runs on moveSlotTimer, which is gated by RotationState messages from
 * the plugin view. Remote keys, the mouse wheel, pan gestures and plugin touch messages all drive
 * SpreadBannerView, UnspreadBannerView and MoveBanner, and CreateLayerView must run first because
 * it builds every layout and timer the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tile = Tizen.TV.Service.ViewPlugin.Common.Tile;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// 상단 몰입형 배너 레이어뷰를 표현하기 위한 LayerView 클래스입니다.
    /// </summary>
    class TopImmersiveBannerLayerView : LayerView
    {
        /// <summary>
        /// Static type key exposed next to the Alloc factory.
        /// </summary>
        public static readonly string TYPE = "topimmersivebanner";

        private PanGestureDetector panGestureDetector;
        /// <summary>
        /// One entry per tile across all groups, stored at the flat position from
        /// GetBannerDataListIndex; its Count decides single versus multi banner, and
        /// LastFocusItemIndex is used directly as an index into it.
        /// </summary>
        private List<BannerTileViewData> tileViewList = new List<BannerTileViewData>();
        /// <summary>
        /// Shared by every banner view created here; ViewHeight is overwritten from
        /// StyleData.ContentHeight at creation and again on relayout.
        /// </summary>
        private TileViewAttribute tileViewAttribute = new TileViewAttribute(1.0f, 1.0f, 62);

        private Layout baseTileViewLayout = null;
        private Layout baseLayout = null;
        private Layout basePaginationLayout = null;
        private Layout paginationLayout = null;
        private Pagination pagination = null;

        /// <summary>
        /// Slot in tileViews that holds the visible banner; MoveBanner flips it 0 to 1 to 0 through
        /// GetNextViewIndex.
        /// </summary>
        private int currentViewIndex = 0;
        /// <summary>
        /// Two slots: one shown, the other receives the incoming banner during a move and is
        /// disposed afterwards.
        /// </summary>
        private TileView[] tileViews = new TileView[2];
        private FluxAnimation moveAnimation = null;
        private FluxAnimation spreadAnimation = null;
        /// <summary>
        /// Auto-advance timer; its interval starts at moveSlotDefaultInterval and may be replaced
        /// by a tile's scroll_interval in UpdateMoveSlotInterval.
        /// </summary>
        private Timer moveSlotTimer = null;
        /// <summary>
        /// While this 3000 ms timer runs, disposal of the outgoing slot is postponed: MoveBanner
        /// and OnMoveAniFinished both skip it, and the tick performs it instead.
        /// </summary>
        private Timer moveFinishedTimer = null;

        /// <summary>
        /// Milliseconds; also the fallback when a tile's scroll_interval cannot be parsed.
        /// </summary>
        private uint moveSlotDefaultInterval = 5000;
        private readonly int paginationDotSize = 4;
        private readonly UnitSize paginationSize = new UnitSize(43, 4);
        /// <summary>
        /// Top padding of basePaginationLayout, chosen in UpdatePagination by focus state and
        /// orientation, with the right padding chosen per orientation alongside it.
        /// </summary>
        private readonly int paginationUnfocusedPosY = 49;
        private readonly int paginationFocusedPosY = 119;
        private readonly int pagenationRightPadding = 20;
        private readonly int paginationUnfocusedPosY_Portrait = 33;
        private readonly int paginationFocusedPosY_Portrait = 63;
        private readonly int pagenationRightPadding_Portrait = 3;

        /// <summary>
        /// Negative offsets given as the third Offset value of basePaginationLayout.TouchAreaOffset
        /// while the banner is collapsed; SpreadBannerView swaps in a zero offset and
        /// UnspreadBannerView restores these.
        /// </summary>
        private readonly int Landscape_BottomTouchOffSet = -DisplayMetrics.Instance.UnitToPixel(70);
        private readonly int Portrait_BottomTouchOffSet = -DisplayMetrics.Instance.UnitToPixel(39);
        /// <summary>
        /// Despite their names, the X and Y fields accumulate ScreenDisplacement from gesture
        /// start, while pangestureStartScreenX keeps the screen X at Started for the distance
        /// check.
        /// </summary>
        private float pangestureStartY = 0.0f;
        private float pangestureStartX = 0.0f;
        private float pangestureStartScreenX = 0.0f;
        /// <summary>
        /// Set true by a RotationState Start message and false by Stop; while false, rotation ticks
        /// do nothing except keep the timer alive.
        /// </summary>
        private bool isBannerAdReady = false;
        /// <summary>
        /// Set to the focus state after a successful ItemClick selection; OnFocusGained uses it to
        /// re-spread with morphing on non-remote focus, and focus gain, wheel up and touch clear
        /// it.
        /// </summary>
        private bool isLastFocused = false;

        /// <summary>
        /// BACKWARD picks the previous entry, wrapping to the last; FORWARD picks the next,
        /// wrapping to 0.
        /// </summary>
        private enum Direction
        {
            BACKWARD,
            FORWARD
        }

        public TopImmersiveBannerLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = nameof(TopImmersiveBannerLayerView);
        }

        /// <summary>
        /// The description argument is not used; every call builds a fresh view bound to vm.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC($"Alloc");
            return new TopImmersiveBannerLayerView(vm);
        }

        /// <summary>
        /// Builds layerBg, holding baseTileViewLayout (the key and focus target) and baseLayout,
        /// which carries the pagination. The order matters: CreatePagination adds to layerBg, and
        /// the TabChanged handler uses moveSlotTimer, so both are created first.
        /// </summary>
        protected override void CreateLayerView()
        {
            using (new CheckTime("Create ContentLayerBannerView"))
            {
                base.CreateLayerView();

                layerBg = new Layout(LayoutTypes.FrameLayout)
                {
                    Name = "layerBg", // For debugging
                };
                layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFit;
                layerBg.LayoutParam.Padding.Right = 0;
                layerBg.LayoutParam.Padding.Top = 0;
                layerBg.LayoutParam.Padding.Bottom = 0;
                // Leaves room for the folded sidebar unless the style asks for full-width content.
                layerBg.LayoutParam.Padding.Left = StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH;
                layerBg.LayoutParam.ItemGap = 0;
                parentLayout.Add(layerBg);

                // TileViewLayout
                baseTileViewLayout = new Layout(LayoutTypes.FrameLayout)
                {
                    Name = "baseTileViewLayout", // For debugging
                    UnitSizeHeight = StyleData.ContentHeight,
                    Focusable = true,
                };
                // Focusable is set true here, but every CreateBannerView call overwrites it from
                // the banner view it creates.
                baseTileViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                baseTileViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                baseTileViewLayout.KeyEvent += OnKeyEvent;
                baseTileViewLayout.FocusGained += OnFocusGained;
                baseTileViewLayout.FocusLost += OnFocusLost;
                layerBg.Add(baseTileViewLayout);

                // Set before any banner view exists so that views created later pick up the
                // content height through the shared attribute.
                tileViewAttribute.ViewHeight = StyleData.ContentHeight;

                CreateTimer();
                CreatePagination();

                FSLogger.DebugC($"StyleData.ContentHeight : {StyleData.ContentHeight}");
                UpdateLayerStyleData();

                layerBg.UpdateLayout();
                parentLayout.UpdateLayout();

                // Removed again in OnDestroy.
                CurrentState.TabChanged += CurrentStateTabChanged;
            }
        }

        /// <summary>
        /// Calls Start on a timer that is already running, so the rotation countdown begins afresh
        /// after a tab change; a stopped timer is left stopped.
        /// </summary>
        private void CurrentStateTabChanged()
        {
            if(moveSlotTimer != null && moveSlotTimer.IsRunning())
            {
                FSLogger.DebugC($"Restart");
                moveSlotTimer.Start();
            }
        }

        /// <summary>
        /// Both tick handlers return true, which keeps the timer repeating; moveFinishedTimer stops
        /// itself explicitly to act once.
        /// </summary>
        private void CreateTimer()
        {
            moveSlotTimer = new Timer(moveSlotDefaultInterval);
            moveSlotTimer.Tick += (source, e) =>
            {
                // Rotation is skipped while either the current tab tile or the focused tile has no
                // ID, but the timer keeps running.
                if (CurrentState.CurrentTabTile?.ID != null && CurrentState.FocusedTile?.ID != null)
                {
                    if (isBannerAdReady == false)
                    {
                        FSLogger.InfoC($"isBannerAdReady : {isBannerAdReady}");
                        return true;
                    }
                    //CurrentTab is equal to FocusedTile mean Banner is on top.
                    if (CurrentState.WindowFocused && CurrentState.CurrentTabTile.ID.Equals(CurrentState.FocusedTile.ID))
                    {
                        // scroll
                        MoveBanner(Direction.FORWARD);
                    }
                    else
                    {
                        FSLogger.InfoC($"CurrentState.FocusedTile.ID : {CurrentState.FocusedTile.ID}");
                    }
                }
                return true;
            };

            // After a user-driven move, currentViewIndex already points at the new slot, so
            // GetNextViewIndex names the slot that slid out. For example, with current 0 a move
            // fills slot 1, sets current to 1, and this tick disposes slot 0.
            moveFinishedTimer = new Timer(3000);
            moveFinishedTimer.Tick += (source, e) =>
            {
                FSLogger.InfoC($"moveFinishedTimer.Tick");
                DestroyBannerView(GetNextViewIndex());
                moveFinishedTimer?.Stop();
                return true;
            };
        }

        /// <summary>
        /// basePaginationLayout receives wheel events and pan gestures, and UpdatePagination sizes
        /// it to the full window unit size, so those inputs are caught over that whole area rather
        /// than on the tile view.
        /// </summary>
        private void CreatePagination()
        {
            FSLogger.DebugC($"");
            baseLayout = new Layout(LayoutTypes.LinearLayoutHorizontal)
            {
                Name = "baseFrameLayout", // For debugging
            };
            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layerBg.Add(baseLayout);

            basePaginationLayout = new Layout(LayoutTypes.LinearLayoutHorizontal)
            {
                Name = "basePaginationLayout",
            };
            basePaginationLayout.LayoutParam.Padding.Top = paginationUnfocusedPosY;
            basePaginationLayout.LayoutParam.Padding.Right = pagenationRightPadding;
            basePaginationLayout.LayoutParam.Align = Aligns.BottomRight;
            basePaginationLayout.WheelEvent += OnWheelEvent;
            baseLayout.Add(basePaginationLayout);
            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Attach(basePaginationLayout);
            panGestureDetector.Detected += OnPanGestureDetected;

            // Starts in the collapsed touch area; Spread and Unspread switch it later.
            int value = CurrentState.PortraitMode ? Portrait_BottomTouchOffSet : Landscape_BottomTouchOffSet;
            basePaginationLayout.TouchAreaOffset = new Offset(0, 0, value, 0);

            paginationLayout = new Layout(LayoutTypes.LinearLayoutHorizontal)
            {
                Name = "paginationLayout",
                UnitSize = paginationSize,
            };
            paginationLayout.LayoutParam.Align = Aligns.CenterRight;
            basePaginationLayout.Add(paginationLayout);

            pagination = new Pagination("C_Pagination_01")
            {
                Name = "pagination",
                Focusable = false,
                UnitSize = paginationSize,
                DotSize = new UnitSize(paginationDotSize, paginationDotSize)
            };
            // The dots only display progress: touch and tap input are disabled and the control
            // cannot take focus.
            pagination.InputEnabler["Touch"] = false;
            pagination.InputEnabler["Tap"] = false;
            paginationLayout.Add(pagination);
            UpdatePagination();
        }

        /// <summary>
        /// Example: landscape and focused gives Top 119 and Right 20; portrait and unfocused gives
        /// Top 33 and Right 3.
        /// </summary>
        private void UpdatePagination()
        {
            FSLogger.DebugC($"UpdatePagination - Focused : {Focused}");
            if (CurrentState.PortraitMode)
            {
                basePaginationLayout.LayoutParam.Padding.Top = Focused == true ? paginationFocusedPosY_Portrait : paginationUnfocusedPosY_Portrait;
                basePaginationLayout.LayoutParam.Padding.Right = pagenationRightPadding_Portrait;
            }
            else
            {
                basePaginationLayout.LayoutParam.Padding.Top = Focused == true ? paginationFocusedPosY : paginationUnfocusedPosY;
                basePaginationLayout.LayoutParam.Padding.Right = pagenationRightPadding;
            }
            basePaginationLayout.UnitSize = new UnitSize(VPGUIConfig.WINDOW_UNIT_WIDTH, VPGUIConfig.WINDOW_UNIT_HEIGHT);
            basePaginationLayout.UpdateLayout();
        }

        /// <summary>
        /// The dots appear only with more than one banner and a focusable layer. The count is also
        /// pushed to the current plugin view, in both its string-attribute form and its JObject
        /// form.
        /// </summary>
        private void ResetPagination()
        {
            FSLogger.InfoC("ResetPagination BEGIN");
            if (!(IsMultiBanner() && baseTileViewLayout.Focusable))
            {
                pagination.Hide();
            }
            else
            {
                FSLogger.InfoC("pagination.Show");
                pagination.Show();

                // Resizing happens only when the count changed: width is 2 plus 4 per dot, so 3
                // banners give 14 units, and CurrentStep is resynced to LastFocusItemIndex only in
                // this case.
                if (pagination.TotalStep != tileViewList.Count)
                {
                    int padding = 2;
                    pagination.TotalStep = tileViewList.Count;
                    pagination.UnitSizeWidth = padding + pagination.TotalStep * paginationDotSize;
                    basePaginationLayout.UpdateLayout();
                    pagination.CurrentStep = LastFocusItemIndex;
                }
            }
            FSLogger.InfoC("");
            // Only plugin-backed views receive TileViewCount; an EmptyTileView in the slot gets
            // nothing.
            if(tileViews[currentViewIndex] is ViewPluginWrapper wrapper)
            {
                FSLogger.InfoC($"TileViewCount : {tileViewList.Count}");
                {
                    var json = new JsonMapPair();
                    json.Add("TileViewCount", tileViewList.Count.ToString());
                    wrapper.UpdateAttribute(json.ToJsonString());
                    // The pair is disposed right after it is serialized for UpdateAttribute.
                    json.Dispose();
                }
                {
                    var obj = new JObject();
                    obj.Add("TileViewCount", tileViewList.Count.ToString());
                    wrapper.UpdateViewPlugin(obj);
                }
            }
            FSLogger.InfoC("ResetPagination END");
        }

        /// <summary>
        /// Sends focus back to the tab if the banner was focused. If the focus was past the first
        /// entry, it also rebuilds the visible slot with group 0, item 0 and points focus and the
        /// dots there.
        /// </summary>
        private void ResetBannerView()
        {
            FSLogger.InfoC($"Focused : {Focused}");
            if (Focused)
                SetToTabFocus();
            if (LastFocusItemIndex > 0)
            {
                UpdateBannerView(0, 0);
                SetLastFocusIndex(0, 0, LastFocusOffset);
                pagination.CurrentStep = 0;
            }

            ResetPagination();
        }

        /// <summary>
        /// The tile view layout is the component that takes focus and key input for this layer.
        /// </summary>
        public override ComponentBase BaseComponent() => baseTileViewLayout;

        #region === Event Handler ===
        /// <summary>
        /// Handlers come off before their owners are disposed, so no callback reaches a disposed
        /// object. The list is cleared first, which makes IsMultiBanner false during the rest of
        /// teardown. Both slots go through DestroyBannerView so plugin callbacks are detached, and
        /// the animations and timers go last, before the base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC($"");
            CurrentState.TabChanged -= CurrentStateTabChanged;

            tileViewList.Clear();
            for (int i = 0; i < tileViews.Length; i++)
            {
                DestroyBannerView(i);
            }

            vm.RemoveObserver(this);

            if (baseTileViewLayout != null)
            {
                baseTileViewLayout.KeyEvent -= OnKeyEvent;
                baseTileViewLayout.FocusGained -= OnFocusGained;
                baseTileViewLayout.FocusLost -= OnFocusLost;
                EraseUtil.DisposeAndEraseLayout(ref baseTileViewLayout);
            }

            EraseUtil.DisposeAndEraseLayout(ref baseLayout);

            // Unsubscribes before dropping the detector so OnPanGestureDetected is no longer
            // called.
            if (panGestureDetector != null)
            {
                panGestureDetector.Detected -= OnPanGestureDetected;
                panGestureDetector = null;
            }

            if (basePaginationLayout != null)
            {
                basePaginationLayout.WheelEvent -= OnWheelEvent;

            }
            EraseUtil.DisposeAndEraseLayout(ref basePaginationLayout);

            EraseUtil.DisposeAndEraseLayout(ref paginationLayout);
            EraseUtil.DisposeAndEraseComponent(ref pagination);

            // Only moveAnimation has a Finished subscription to remove; spreadAnimation is
            // disposed directly.
            if (moveAnimation != null)
            {
                moveAnimation.Finished -= OnMoveAniFinished;
                EraseUtil.DisposeAndEraseAni(ref moveAnimation);
            }
            EraseUtil.DisposeAndEraseAni(ref spreadAnimation);

            EraseUtil.DisposeAndEraseTimer(ref moveSlotTimer);
            EraseUtil.DisposeAndEraseTimer(ref moveFinishedTimer);

            base.OnDestroy();
        }

        /// <summary>
        /// Only key-down is acted on; other states return true, so they are reported as handled
        /// too. Left and Right are always consumed, even with a single banner where MoveBanner
        /// returns at once, so horizontal keys never leave the banner from here.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
                return true;

            string key = e.Key.KeyPressedName;
            FSLogger.DebugC($"OnKeyEvent, Pressed Key : {key}");

            // A horizontal layout does not change when the system language direction changes.
            // While the navigator is set to LeftToRight, the button must be changed.
            if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
            {
                if (key == "Left")
                    key = "Right";
                else if (key == "Right")
                    key = "Left";
            }

            switch (key)
            {
                case "Left":
                    {
                        MoveBanner(Direction.BACKWARD, true);
                        return true;
                    }
                case "Right":
                    {
                        MoveBanner(Direction.FORWARD, true);
                        return true;
                    }
                case "Return":
                    {
                        ItemClick();
                        return true;
                    }
            }
            // Any other key is left unhandled for the default navigation.
            return false;
        }

        /// <summary>
        /// Only wheel Type 0 is handled. The return value of Spread or Unspread tells the caller
        /// whether the wheel did anything, for example false when already in that state.
        /// </summary>
        private bool OnWheelEvent(object source, View.WheelEventArgs e)
        {
            FSLogger.InfoC($"WheelEvent : {(e.Wheel.Z == -1 ? "Up" : "Down")}");
            if (e.Wheel.Type != 0)
            {
                return false;
            }

            switch (e.Wheel.Z)
            {
                case -1: // Mouse Click Up
                {
                    isLastFocused = false;
                    return SpreadBannerView(true);
                }
                case 1: // Mouse Click Down
                {
                    return UnspreadBannerView(true);
                }
            }
            return false;
        }

        /// <summary>
        /// Handled only for tertiary-source pans, or for any source when FLICK_ENABLE is "1".
        /// Started resets the accumulators and restarts rotation, Continuing adds displacement, and
        /// Finished picks an action from the dominant axis.
        /// </summary>
        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            FSLogger.InfoC($"stateType : {e.PanGesture.State}");
            var FlixEnable = EnvironmentVariable.GetEnvironmentVariable("FLICK_ENABLE");
            // CompareOrdinal with an unset (null) variable returns nonzero, so such pans are
            // ignored unless they are tertiary.
            if (e.PanGesture.Source == Gesture.SourceType.Tertiary || string.CompareOrdinal(FlixEnable, "1") == 0)
            {
                if (e.PanGesture.State == Gesture.StateType.Started)
                {
                     // Starts or restarts rotation at every gesture start, whether or not the
                     // timer was running.
                     moveSlotTimer.Start();
                     pangestureStartX = 0.0f;
                     pangestureStartY = 0.0f;
                     pangestureStartScreenX = e.PanGesture.ScreenPosition.X;

                }
                else if (e.PanGesture.State == Gesture.StateType.Continuing)
                {
                    pangestureStartX += e.PanGesture.ScreenDisplacement.X;
                    pangestureStartY += e.PanGesture.ScreenDisplacement.Y;
                }
                else if (e.PanGesture.State == Gesture.StateType.Finished)
                {

                    pangestureStartX += e.PanGesture.ScreenDisplacement.X;
                    pangestureStartY += e.PanGesture.ScreenDisplacement.Y;

                    // Ties between the axes go to the horizontal branch; a Y total of exactly zero
                    // does nothing here.
                    if (Math.Abs(pangestureStartY) > Math.Abs(pangestureStartX))
                    {
                        if (pangestureStartY < 0.0f)
                        {
                            UnspreadBannerView(true);
                        }
                        else if (pangestureStartY > 0.0f)
                        {
                            SpreadBannerView(true);
                        }
                    }
                    else
                    {
                        // The threshold uses the real start and end screen positions, while the
                        // direction below uses the sign of the accumulated displacement.
                        float delta = Math.Abs(pangestureStartScreenX - e.PanGesture.ScreenPosition.X);
                        FSLogger.InfoC($"pangestureStartScreenX : {(int)pangestureStartScreenX}, e.PanGesture.ScreenPosition.X : {(int)e.PanGesture.ScreenPosition.X}, Delta: {(int)delta}");
                        FSLogger.Info($"e.PanGesture.ScreenVelocity.X: {e.PanGesture.ScreenVelocity.X}");

                        // Example in left-to-right UI: a drag 60 px to the left ends with an X
                        // total of -60 and a delta of 60, which is over 40, so the banner moves
                        // FORWARD.
                        if (delta > 40)
                        {
                            if (pangestureStartX < 0.0f)
                            {
                                // The mapping is mirrored for right-to-left UI, so a leftward drag
                                // there moves BACKWARD.
                                MoveBanner(SystemProperty.Instance.UIDirection == UIDirection.LeftToRight ? Direction.FORWARD : Direction.BACKWARD);
                            }
                            else if (pangestureStartX > 0.0f)
                            {
                                MoveBanner(SystemProperty.Instance.UIDirection == UIDirection.LeftToRight ? Direction.BACKWARD : Direction.FORWARD);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region === Control with User Inputs ===

        /// <summary>
        /// Banner의 조작을 담당하는 메소드입니다.
        /// </summary>
        /// <param name="direction">Multi Banner일 때 Banner를 이동할 방향을 설정합니다.</param>
        /// <param name="isNeedFinishedTimer">BannerView의 Destroy 조건에 FinishedTimer의 필요 유무</param>
        private void MoveBanner(Direction direction, bool isNeedFinishedTimer = false)
        {
            // Stops video on the current plugin view, prepares the idle slot with the chosen
            // entry, moves focus state and the dots, and animates the swap. Single-banner layers
            // return at once.
            FSLogger.InfoC($"Direction : {direction}");
            // Multi Banner가 아니면 진행하지 않음
            if (!IsMultiBanner())
                return;
            // Only user-driven moves (keys and arrow touches) pass true, which postpones disposal
            // of the outgoing view for 3 s; timer, video-end and pan moves rely on the animation
            // finishing.
            if (isNeedFinishedTimer)
            {
                moveFinishedTimer?.Start();
            }
            // ViewPlugin에 VideoState:Stop 전송
            if (Focused && tileViews[currentViewIndex] != null &&
                tileViews[currentViewIndex] is ViewPluginWrapper wrapper)
            {
                FSLogger.InfoC($"VideoState : Stop");
                var json = new JsonMapPair();
                json.Add("VideoState","Stop");
                wrapper.UpdateAttribute(json.ToJsonString());
                json.Dispose();
                {
                    var obj = new JObject();
                    obj.Add("VideoState", "Stop");
                    wrapper.UpdateViewPlugin(obj);
                }
            }

            // Next Banner를 생성합니다.
            int nextViewIndex = GetNextViewIndex();
            //nextViewIndex 의 View가 현재 사용중일 수 있습니다.
            //`moveFinishedTimer.tick` 이벤트 이전에 destroy를 시키면 view 리소스를 사용하는 다른 코드에 문제가 발생할 수 있습니다.
            if (moveFinishedTimer == null || moveFinishedTimer.IsRunning() == false)
            {
                DestroyBannerView(nextViewIndex);
            }
            // The outgoing tile is reported hidden before the incoming one is reported shown.
            BannerTileViewData prevData = GetBannerTileViewData(LastFocusGroupIndex, LastFocusItemIndex);
            if (prevData != null)
            {
                TileVisibilityChanged(prevData.TileViewModel?.Tile, false);
            }
            // Example with 3 entries: BACKWARD from 0 shows 2, and FORWARD from 2 shows 0.
            int showIndex = (direction == Direction.BACKWARD ? GetPrevIndex() : GetNextIndex());
            BannerTileViewData bannerTile = GetBannerTileViewData(LastFocusGroupIndex, showIndex);
            if (bannerTile != null)
            {
                // The incoming view starts 5 units to the left when going back and 5 to the right
                // going forward, and the move animation slides it to 0.
                int nextPosX = (direction == Direction.BACKWARD ? -5 : 5);

                // The slot can still hold a view when its disposal was postponed, so that view is
                // rebound to the new data instead of being recreated.
                if (tileViews[nextViewIndex] != null && tileViews[nextViewIndex] is TileView tileView)
                {
                    FSLogger.InfoC("BannerView already exist");
                    tileView.Attribute = tileViewAttribute;
                    tileView.BindData(bannerTile.TileViewModel);
                }
                else
                {
                    FSLogger.InfoC("Create BannerView");
                    tileViews[nextViewIndex] = CreateBannerView(bannerTile.TileViewModel);
                    tileViews[nextViewIndex].UnitPositionX = nextPosX;
                    // Placed below the current view in draw order while both animate.
                    tileViews[nextViewIndex].LowerToBottom();
                }

                // The incoming banner gets focus and spoken text only when the layer is spread.
                if (Focused)
                {
                    bannerTile.TileViewModel?.Tile?.InvokeFocused();
                    ttsData.SetTTSData(TtsPlayer.Mode.LastFocusTTS);
                    tileViews[nextViewIndex].OnFocused(bannerTile.TileViewModel, MakeTTS.MakeTtsString(bannerTile.TileViewModel, ttsData));
                }
                pagination.CurrentStep = showIndex;
                SetLastFocusIndex(LastFocusGroupIndex, showIndex, LastFocusOffset);
                TileVisibilityChanged(bannerTile.TileViewModel?.Tile, true);

                // The animation needs both the old slot (still currentViewIndex) and the new one,
                // so the index switches only afterwards.
                PlayMoveAnimation(nextViewIndex, nextPosX);
                currentViewIndex = nextViewIndex;
            }

            // Runs even when no entry was found at showIndex.
            ResetPagination();
        }

        /// <summary>
        /// If the finish timer is running, its tick disposes the outgoing slot instead.
        /// </summary>
        private void OnMoveAniFinished(object sender, EventArgs e)
        {
            FSLogger.DebugC($"");
            if (moveFinishedTimer == null || moveFinishedTimer.IsRunning() == false)
            {
                DestroyBannerView(GetNextViewIndex());
            }
        }

        private int GetPrevIndex()
        {
            // Example with 4 entries: previous of 0 is 3.
            return (LastFocusItemIndex - 1 < 0 ? tileViewList.Count - 1 : LastFocusItemIndex - 1);
        }
        private int GetNextIndex()
        {
            // Example with 4 entries: next of 3 is 0.
            return (LastFocusItemIndex + 1 >= tileViewList.Count ? 0 : LastFocusItemIndex + 1);
        }
        private int GetNextViewIndex()
        {
            // With two slots this simply alternates 0 and 1.
            return (currentViewIndex + 1 >= tileViews.Length ? 0 : currentViewIndex + 1);
        }

        /// <summary>
        /// Banner의 정보가 변경되었을 때 개별 BannerView를 업데이트합니다.
        /// </summary>
        /// <param name="groupIndex">Tile의 GroupIndex</param>
        /// <param name="itemIndex">Tile의 ItemIndex</param>
        private void UpdateBannerView(int groupIndex, int itemIndex)
        {
            // Always rebuilds into the visible slot. A position with no entry is handled as a
            // removal of that item.
            FSLogger.DebugC($"groupIndex : {groupIndex}, itemIndex : {itemIndex}");

            BannerTileViewData data = GetBannerTileViewData(groupIndex, itemIndex);
            if (data == null)
            {
                FSLogger.ErrorC($"data is null");
                OnRemoveItem(groupIndex, itemIndex);
                return;
            }
            DestroyBannerView(currentViewIndex);
            tileViews[currentViewIndex] = CreateBannerView(data.TileViewModel);
        }

        /// <summary>
        /// isLastFocused is cleared after either branch, so it affects only the next focus gain.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs eventArgs)
        {
            FSLogger.InfoC($"CheckInputDeviceRemoteKey : {Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey()}");
            if (Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() == true)
            {
                // Remote Key에 의한 포커스 이동인 경우 포커스를 받으면 바로 stretch 상태로 변경합니다.
                SpreadBannerView();
            }
            else
            {
                // Remote Key가 아닌 포커스 이동의 경우 SpreadBannerView를 진행하지 않으며, 기존 포커싱했던 View의 Morphing BG가 사라지면서
                // 화면에 탭에서 포커싱이 옮겨온 것처럼 보일 수 있으므로, 만약 기존 배너 타일에 포커싱이 되어 있었던 경우에는 Stretch만 진행하고 
                // morphing BG를 띄웁니다.
                if (isLastFocused)                    
                    SpreadBannerView(true);
            }
            isLastFocused = false;
        }

        private void OnFocusLost(object sender, EventArgs eventArgs)
        {
            FSLogger.InfoC($"");
            // OnFocusLost 또한 Remote Key가 아닌 포커스 아웃인 경우에는 Unspread하지 않습니다.
            if (Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() == true)
            {
                // false sends the plain Unspread event rather than UnspreadToTab.
                UnspreadBannerView(false);
            }
            else
            {
                FSLogger.InfoC($"Ignore the focus event when input device is not RemoteKey");
            }
        }

        /// <summary>
        /// Refuses (returns false) when the layer cannot focus, is already spread, or has no valid
        /// entry. With morphing it first moves focus to the base layout and asks the scroll view to
        /// play morphing from the root tile.
        /// </summary>
        private bool SpreadBannerView(bool isNeedPlayMorphing = false)
        {
            FSLogger.InfoC($"LastFocusItemIndex = {LastFocusItemIndex}, tileViewList.Count = {tileViewList.Count}");

            if(baseTileViewLayout.Focusable == false)
            {
                FSLogger.InfoC($"It isn't focusable.");
                return false;
            }

            if (Focused)
            {
                FSLogger.InfoC($"It has already focused.");
                return false;
            }

            if (IsValidItemIndex() == false)
                return false;

            if (isNeedPlayMorphing)
            {
                FocusManager.Instance.SetCurrentFocusView(baseTileViewLayout);
                ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.PlayMorphing, new ScrollViewEventArgs(GetRootTile()));
            }

            LayerFocusGained();
            Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            // Runs after Tile_FocusGained has set Focused, so the focused pagination padding is
            // chosen.
            UpdatePagination();
            PlaySpreadAnimation();

            // When spread, the pagination layout's touch area is not offset.
            basePaginationLayout.TouchAreaOffset = new Offset(0, 0, 0, 0);
            return true;
        }

        /// <summary>
        /// Mirror of SpreadBannerView. An exception inside is only logged, and the method still
        /// returns true.
        /// </summary>
        private bool UnspreadBannerView(bool isNeedTabFocus)
        {
            FSLogger.InfoC($"LastFocusItemIndex = {LastFocusItemIndex}, tileViewList.Count = {tileViewList.Count}");
            try
            {
                if (!Focused)
                {
                    FSLogger.InfoC($"It has already unfocused.");
                    return false;
                }

                if (IsValidItemIndex() == false)
                    return false;

                // UnspreadToTab when focus should go to the tab, plain Unspread otherwise.
                ScrollViewEvent unspreadEvent = isNeedTabFocus ? ScrollViewEvent.UnspreadToTab : ScrollViewEvent.Unspread;
                ScrollViewEventHandler.GetInstance().SendDataEvent(unspreadEvent);

                Tile_FocusLost(tileViewList[LastFocusItemIndex]);
                // Tile_FocusLost has cleared Focused and resumed rotation, so unfocused padding is
                // used and the dots fade in again at their new spot.
                UpdatePagination();
                PlaySpreadAnimation();

                int value = CurrentState.PortraitMode ? Portrait_BottomTouchOffSet : Landscape_BottomTouchOffSet;
                basePaginationLayout.TouchAreaOffset = new Offset(0, 0, value, 0);
            }
            catch
            {
                FSLogger.ErrorC("Exception UnspreadBannerView");
            }

            // SetToTabFocus called from TileView
            return true;
        }

        /// <summary>
        /// A finished video advances a multi banner; a single banner tells its plugin view to play
        /// again.
        /// </summary>
        private void VideoCompletedEvent()
        {
            if (IsMultiBanner())
            {
                MoveBanner(Direction.FORWARD);
            }
            else if (tileViews[currentViewIndex] is ViewPluginWrapper wrapper)
            {
                var json = new JsonMapPair();
                json.Add("VideoState", "Play");
                wrapper.UpdateAttribute(json.ToJsonString());
                json.Dispose();
                {
                    var obj = new JObject();
                    obj.Add("VideoState", "Play");
                    wrapper.UpdateViewPlugin(obj);
                }
            }
        }

        /// <summary>
        /// Toggles: a touch while spread collapses to the tab; otherwise it spreads with morphing
        /// if the layer can take focus.
        /// </summary>
        private void ItemTouchEvent()
        {
            FSLogger.InfoC($"Focused : {Focused}");
            if (Focused)
            {
                UnspreadBannerView(true);
                return;
            }

            isLastFocused = false;
            if (baseTileViewLayout == null || !baseTileViewLayout.Focusable)
            {
                FSLogger.InfoC($"View is not focusable");
                return;
            }

            SpreadBannerView(true);
        }
        #endregion

        #region === Override Function ===

        /// <summary>
        /// Collapses a spread banner before the base scroll handling begins.
        /// </summary>
        public override void ScrollStarted()
        {
            if (Focused)
            {
                UnspreadBannerView(true);
            }
            base.ScrollStarted();
        }

        /// <summary>
        /// When the base reports a change and an entry is focused, forwards show or hide to that
        /// tile, runs rotation only while on screen, and collapses a spread banner that goes off
        /// screen.
        /// </summary>
        internal override bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            var result = base.NotifyVisibilityChange(tile, visible);
            if (result && IsValidItemIndex())
            {
                TileViewModel targetTileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                TileVisibilityChanged(targetTileViewModel?.Tile, DisplayedOnScreen);

                // Pause the banner timer when visibility=false
                if (DisplayedOnScreen)
                {
                    SetMoveSlotTimer(true);
                }
                else
                {
                    SetMoveSlotTimer(false);
                    if (Focused)
                    {
                        UnspreadBannerView(true);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Null-tolerant; a null tile only produces the log line.
        /// </summary>
        private void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            if (tileVisible == true)
            {
                FSLogger.InfoC($"Content Tile.Show: {tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.InfoC($"Content Tile.Hide: {tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeHide();
            }
        }

        /// <summary>
        /// Resets the item focus to 0, keeping the group, then walks every group and creates or
        /// recreates each entry. After each group, entries past that group's item count are
        /// dropped; for example, 5 entries against 3 items gives RemoveRange(3, 2).
        /// </summary>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            FSLogger.InfoC($"{tag}.ResetViews data={TileUtils.Describe(vm.GetDataList())}");
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);

            IReadOnlyList<IReadOnlyList<TileViewModel>> data = vm.GetDataList();
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);

            // 바뀐 데이터에 대한 처리
            for (int i = 0; i < groupList.Count; i++)
            {
                for (int j = 0; j < data[i].Count; j++)
                {
                    TileViewModel model = data[i][j];
                    if (model != null)
                    {
                        UpdateBannerList(i, j, model);
                    }
                }
                // 삭제된 데이터가 있는 경우
                if (tileViewList.Count > data[i].Count)
                {
                    tileViewList.RemoveRange(data[i].Count, tileViewList.Count - data[i].Count);
                    FSLogger.DebugC($"newData : {data[i].Count}, tileViewList : {tileViewList.Count}");
                }
            }
            ResetPagination();

            SetLayerProperty(vm.GetRoot());
            FSLogger.DebugC($"{tag}.ResetViews done lastFocusGroupIndex {LastFocusGroupIndex} lastFocusItemIndex {LastFocusItemIndex}");
        }

        /// <summary>
        /// 신규 tile이 들어오거나 기존 tile이 변경된 경우 Banner를 갱신합니다.
        /// </summary>
        /// <param name="groupIndex">Tile의 GroupIndex</param>
        /// <param name="itemIndex">Tile의 ItemIndex</param>
        /// <param name="tile">Tile의 TileViewModel</param>
        private void UpdateBannerList(int groupIndex, int itemIndex, TileViewModel tile)
        {
            // An entry already at the flat position is replaced; otherwise one is inserted there.
            FSLogger.InfoC($"groupIndex : {groupIndex}, itemIndex : {itemIndex}");

            BannerTileViewData data = GetBannerTileViewData(groupIndex, itemIndex);
            if (data != null)
            {
                FSLogger.DebugC($"Update BannerView");
                UpdateBannerTile(groupIndex, itemIndex, tile);
            }
            else
            {
                FSLogger.DebugC($"Create BannerView");
                CreateBannerTile(groupIndex, itemIndex, tile);
            }
        }

        private BannerTileViewData GetBannerTileViewData(int groupIndex, int itemIndex)
        {
            // Returns null when the flat position is past the end of the list.
            int bannerIndex = GetBannerDataListIndex(groupIndex, itemIndex);
            FSLogger.InfoC($"BannerIndex = {bannerIndex}, tileViewList.Count = {tileViewList.Count}");
            if (bannerIndex < tileViewList.Count)
            {
                return tileViewList[bannerIndex];
            }
            return null;
        }

        /// <summary>
        /// Inserts the entry at its flat position, refreshes the dots, and starts rotation once
        /// there is more than one banner.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            FSLogger.InfoC($"{tag}.OnInsertTile {groupIndex}, {itemIndex}");
            base.OnInsertTile(groupIndex, itemIndex, tile);
            CreateBannerTile(groupIndex, itemIndex, tile);

            baseTileViewLayout.UpdateLayout();

            ResetPagination();

            if (IsMultiBanner())
            {
                SetMoveSlotTimer(true);
            }
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.InfoC($"{tag}.OnUpdateItem {groupIndex}, {itemIndex}");
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            // Does nothing here when no entry exists at that position.
            UpdateBannerTile(groupIndex, itemIndex, tile);
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC($"{tag}.OnRemoveItem {groupIndex}, {itemIndex}");
            base.OnRemoveItem(groupIndex, itemIndex);

            // Removing the focused entry first resets the banner to the first entry.
            if (groupIndex == LastFocusGroupIndex && itemIndex == LastFocusItemIndex)
            {
                ResetBannerView();
            }

            // Removes by the raw itemIndex, guarded by the list length, then stops rotation if at
            // most one banner remains.
            if (tileViewList.Count > itemIndex)
            {
                tileViewList.RemoveAt(itemIndex);
            }
            ResetPagination();
            if (IsMultiBanner() == false)
            {
                SetMoveSlotTimer(false);
            }
        }

        /// <summary>
        /// Rebuilds the visible slot when the item index matches the focused one, then inserts a
        /// new entry at the flat position, shifting later entries. If the rebuilt banner was
        /// spread, focus goes back to the tab.
        /// </summary>
        private void CreateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.InfoC($"");
            TileView newTileView = null;
            if (LastFocusItemIndex == itemIndex)
            {
                DestroyBannerView(currentViewIndex);
                newTileView = CreateBannerView(tile);
                tileViews[currentViewIndex] = newTileView;
            }

            int bannerTileViewListIndex = GetBannerDataListIndex(groupIndex, itemIndex);
            BannerTileViewData data = new BannerTileViewData(groupIndex, itemIndex, null, tile);
            tileViewList.Insert(bannerTileViewListIndex, data);
            FSLogger.DebugC($"CreateBannerTile groupIndex = {groupIndex}, itemIndex = {itemIndex}, tile = {tile.Tile?.ID}, InsertIndex = {bannerTileViewListIndex}");

            if (Focused && LastFocusItemIndex == itemIndex)
            {
                FSLogger.InfoC($"current banner tile is re-create.");
                SetToTabFocus();
            }
        }

        /// <summary>
        /// Creates a plugin wrapper for verified types and an EmptyTileView otherwise. The layer's
        /// focusability is then overwritten: true only when a wrapper reports focusable, so the
        /// most recently created view decides it.
        /// </summary>
        private TileView CreateBannerView(TileViewModel tile)
        {
            FSLogger.InfoC($"Begin - tile : {tile.Tile?.ID}");
            TileView newTileView = null;
            if (Singleton<ViewPluginManager>.GetInstance().Verification(tile.Type))
            {
                newTileView = new ViewPluginWrapper(tileViewAttribute);
            }
            else
            {
                newTileView = new EmptyTileView(tileViewAttribute);
            }            

            newTileView.Attribute = tileViewAttribute;
            newTileView.TileType = tile.Type;
            newTileView.BindData(tile);
            if(newTileView is ViewPluginWrapper wrapperView)
            {
                wrapperView.UpdateDummyResource(false);
                // These subscriptions are removed in DestroyBannerView before disposal.
                wrapperView.WrapperDoAction += DoAction;
                wrapperView.WrapperViewPluginEvent += OnViewPluginEvent;
            }

            // An EmptyTileView always leaves the layer unfocusable.
            baseTileViewLayout.Focusable = (newTileView as ViewPluginWrapper)?.GetFocusable() ?? false;
            FSLogger.InfoC($"Focusable : {baseTileViewLayout.Focusable}");
            
            baseTileViewLayout.Add(newTileView);

            // The rotation interval also follows the most recently created banner's tile.
            UpdateMoveSlotInterval(tile);
            FSLogger.InfoC($"End");
            return newTileView;
        }

        /// <summary>
        /// Parses the message and checks keys in fixed order, acting on the first key whose value
        /// matches, so a mismatched value lets later keys be checked.
        /// </summary>
        private void OnViewPluginEvent( Tizen.TV.FLUX.Component.Component component, string sendData)
        {
            FSLogger.InfoC($"send Data : {sendData}");
            var json = new JsonMap();
            json.Parse(sendData);

            JsonMapNode node;
            node = json.GetNode("VideoState");
            if (json.CheckValueStr(node, "Completed"))
            {
                VideoCompletedEvent();
            }
            else if (json.CheckValueStr(json.GetNode("ViewState"), "Touch"))
            {
                ItemTouchEvent();
            }
            else if (json.CheckValueStr(json.GetNode("ButtonState"), "Touch"))
            {
                ItemClick();
                // After the click the banner collapses without sending focus to the tab.
                UnspreadBannerView(false);
            }
            else if (json.CheckValueStr(json.GetNode("ArrowState"), "LeftTouch"))
            {
                MoveBanner(Direction.BACKWARD, true);
            }
            else if (json.CheckValueStr(json.GetNode("ArrowState"), "RightTouch"))
            {
                MoveBanner(Direction.FORWARD, true);
            }
            else if (json.CheckValueStr(json.GetNode("RotationState"), "Stop"))
            {
                moveSlotTimer.Stop();
                isBannerAdReady = false;
            }
            else if (json.CheckValueStr(json.GetNode("RotationState"), "Start"))
            {
                // Only the transition from not ready to ready starts the timer, so repeated Start
                // messages do not reset the countdown.
                if (isBannerAdReady == false)
                {
                    moveSlotTimer.Start();
                }
                isBannerAdReady = true;
            }
        }

        /*** For ViewPluginWrapper */
        private void DoAction(Tizen.TV.FLUX.Component.Component component, JObject obj)
        {
            // Carries the same messages as OnViewPluginEvent, but the chain branches on key
            // presence, so a present key with another value ends it. For example, VideoState
            // "Playing" with ViewState "Touch" does nothing here.
            FSLogger.InfoC($"");
            if (obj["VideoState"] != null)
            {
                FSLogger.DebugC($"VideoState : {obj["VideoState"]}");
                if (obj["VideoState"].ToString() == "Completed")
                {
                    VideoCompletedEvent();
                }
            }
            else if (obj["ViewState"] != null)
            {
                FSLogger.DebugC($"ViewState : {obj["ViewState"]}");
                if (obj["ViewState"].ToString() == "Touch")
                {
                    ItemTouchEvent();
                }
            }
            else if (obj["ButtonState"] != null)
            {
                FSLogger.DebugC($"ButtonState : {obj["ButtonState"]}");
                if (obj["ButtonState"].ToString() == "Touch")
                {
                    ItemClick();
                    UnspreadBannerView(false);
                }
            }
            else if (obj["ArrowState"] != null)
            {
                FSLogger.DebugC($"ArrowState : {obj["ArrowState"]}");
                // Two separate checks; at most one can match a given value.
                if (obj["ArrowState"].ToString() == "LeftTouch")
                    MoveBanner(Direction.BACKWARD, true);
                if (obj["ArrowState"].ToString() == "RightTouch")
                    MoveBanner(Direction.FORWARD, true);
            }
            else if (obj["RotationState"] != null)
            {
                FSLogger.DebugC($"RotationState : {obj["RotationState"]}");
                if (obj["RotationState"].ToString() == "Stop")
                {
                    moveSlotTimer.Stop();
                    isBannerAdReady = false;
                }
                else if (obj["RotationState"].ToString() == "Start")
                {
                    if (isBannerAdReady == false)
                    {
                        moveSlotTimer.Start();
                    }
                    isBannerAdReady = true;
                }
            }
        }

        private void UpdateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            // Missing entries are ignored; existing ones are removed and inserted again through
            // CreateBannerTile, which also rebuilds the visible view when it is the focused item.
            FSLogger.InfoC($"groupIndex : {groupIndex}, itemIndex : {itemIndex}");
            BannerTileViewData data = GetBannerTileViewData(groupIndex, itemIndex);
            if (data == null)
            {
                return;
            }

            FSLogger.DebugC($"Re-create BannerView");
            DestroyBannerTile(groupIndex, itemIndex);
            CreateBannerTile(groupIndex, itemIndex, tile);


        }

        /// <summary>
        /// Empty slots are skipped; plugin callbacks are detached before the view is disposed and
        /// the slot cleared.
        /// </summary>
        private void DestroyBannerView(int index)
        {
            if (tileViews[index] == null)
            {
                return;
            }
            FSLogger.InfoC($"");
            if(tileViews[index] is ViewPluginWrapper wrapper)
            {
                wrapper.WrapperDoAction -= DoAction;
                wrapper.WrapperViewPluginEvent -= OnViewPluginEvent;
            }
            tileViews[index].Dispose();
            tileViews[index] = null;
        }

        private void DestroyBannerTile(int groupindex, int itemIndex)
        {
            // Callers must make sure the entry exists, since RemoveAt throws for a position past
            // the end.
            int index = GetBannerDataListIndex(groupindex, itemIndex);
            tileViewList.RemoveAt(index);
        }

        /// <summary>
        /// Refreshes heights. If the focused index no longer fits the list, focus and dots go back
        /// to the first entry before the visible view is rebound.
        /// </summary>
        internal override void OnRelayout()
        {
            FSLogger.DebugC($"");
            base.OnRelayout();

            tileViewAttribute.ViewHeight = StyleData.ContentHeight;
            baseTileViewLayout.UnitSizeHeight = StyleData.LayerHeight;

            TileView tileView = tileViews[currentViewIndex];
            if (tileView != null)
            {
                // Hand Grip Mode로 실행중 OnRelayout으로 넘어왔다면 Focus를 초기화합니다.
                if (IsValidItemIndex() == false)
                {
                    SetLastFocusIndex(0,0, LastFocusOffset);
                    pagination.CurrentStep = 0;
                }
                tileView.Attribute = tileViewAttribute;
                if (IsValidItemIndex())
                    tileView.BindData(tileViewList[LastFocusItemIndex].TileViewModel);
            }

            UpdatePagination();
            baseTileViewLayout.UpdateLayout();
        }

        /// <summary>
        /// If the view model lost the tile, every entry is rebuilt into the visible slot in turn,
        /// leaving the last one shown, and the banner is reset. Otherwise the view decides whether
        /// the click goes to the view model.
        /// </summary>
        private void ItemClick()
        {
            if (IsValidItemIndex() == false)
                return;

            var data = tileViewList[LastFocusItemIndex];
            TileViewModel tile = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (tile == null)
            {
                FSLogger.ErrorC($"Tile is null");
                foreach (var item in tileViewList)
                {
                    UpdateBannerView(item.GroupIndex, item.ItemIndex);
                }
                ResetBannerView();
            }
            else if (tileViews[currentViewIndex] == null)
            {
                FSLogger.DebugC($"Tile view is null, maybe out of screen!");
            }
            else
            {
                if (tileViews[currentViewIndex].OnSelected(tile))
                {
                    FSLogger.DebugC($"Invoke OnSelected event here");
                    vm.OnItemClick(data.GroupIndex, data.ItemIndex);
                    // Remembers whether the click happened while spread, for the next non-remote
                    // focus gain.
                    isLastFocused = Focused;
                    FSLogger.InfoC($"isLastFocused : {isLastFocused}");
                }
                else
                    FSLogger.DebugC($"Invoke OnSelected event in tileview");

                var loadingTime = tile?.CurrentElement?.OnSelectLoadingTime;
                // A null loading time becomes 0, so no loading event is sent.
                if (loadingTime.GetValueOrDefault() > 0)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.OnSelectLoading, new ViewEventArgs(tile.Tile, loadingTime));
                }
            }
        }

        /// <summary>
        /// Flat position is the item counts of all earlier groups plus the item index. Example:
        /// groups of 2 and 3 items, group 1 item 1 gives 2 + 1 = 3.
        /// </summary>
        private int GetBannerDataListIndex(int groupindex, int itemIndex)
        {
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            IReadOnlyList<IReadOnlyList<TileViewModel>> data = vm.GetDataList();
            int sumItemIndex = 0;
            for (int i = 0; i < groupindex; i++)
            {
                sumItemIndex += data[i].Count;
            }

            sumItemIndex += itemIndex;
            return sumItemIndex;
        }
        #endregion

        #region === Focus ===
        /// <summary>
        /// An unfocusable layer sends focus to the tab and still reports success. Setting focus on
        /// the base layout here can trigger OnFocusGained. An empty list returns false, and
        /// preFocusPositionX is only logged.
        /// </summary>
        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            FSLogger.InfoC($"focusType : {FSLogger.GetEnumName(focusType)}, preFocusPositionX : {preFocusPositionX}");
            if (baseTileViewLayout == null)
            {
                return false;
            }
            else if (baseTileViewLayout.Focusable == false)
            {
                FSLogger.InfoC($"Banner is not focusable!!");
                SetToTabFocus();
                return true;
            }

            if (baseTileViewLayout.HasFocus())
            {
                return true;
            }
            else if (tileViewList.Count > 0)
            {
                FSLogger.InfoC("FocusGained");
                FocusManager.Instance.SetCurrentFocusView(baseTileViewLayout);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusGained, new FocusState(FocusType.Packed));

                return true;
            }

            return false;
        }

        #endregion

        #region Focus control
        /// <summary>
        /// Called on each focused banner: sets auto-play to Always and the TVS window hint value.
        /// </summary>
        private void UpdateWindowHintTvsState()
        {
            CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.Always;
            CurrentState.WindowHintTvsState = "0";
        }

        /// <summary>
        /// Stops rotation while spread, marks the layer focused, and broadcasts ImmersiveBanner
        /// focus; the visible view then gets focus with spoken text.
        /// </summary>
        private void Tile_FocusGained(BannerTileViewData data)
        {
            FSLogger.InfoC($"");
            SetMoveSlotTimer(false);
            Focused = true;
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusGained, FocusType.ImmersiveBanner);

            var tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if(tileViewModel != null)
            {
                FSLogger.InfoC($"tile={tileViewModel.Tile?.ID}");
                ttsData.SetTTSData(TtsPlayer.Mode.LastFocusTTS);
                tileViews[currentViewIndex].OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, ttsData));

                tileViewModel.Tile?.InvokeFocused();

                UpdateWindowHintTvsState();
            }
        }

        /// <summary>
        /// Resumes rotation if there are several banners, clears focus, and tells the visible view
        /// and tile they lost focus.
        /// </summary>
        private void Tile_FocusLost(BannerTileViewData data)
        {
            FSLogger.InfoC($"");
            SetMoveSlotTimer(true);
            Focused = false;
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusLost, FocusType.ImmersiveBanner);

            var tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if(tileViewModel != null)
            {
                FSLogger.InfoC($"tile={tileViewModel.Tile?.ID}");
                tileViews[currentViewIndex].OnUnfocused(tileViewModel);

                tileViewModel.Tile?.InvokeUnfocused();
            }
        }

        #endregion

        /// <summary>
        /// Built once and reused. Pagination opacity is snapped to 0 and animated back to 1, so the
        /// dots fade in at the position UpdatePagination just set.
        /// </summary>
        private void PlaySpreadAnimation()
        {
            FSLogger.InfoC($"");
            if (spreadAnimation == null)
            {
                spreadAnimation = new FluxAnimation(500);
            }

            // Initialize First Frame 
            paginationLayout.Opacity = 0.0f;

            // Stop and Clear drop any keyframes left from the previous run.
            spreadAnimation.Stop();
            spreadAnimation.Clear();

            spreadAnimation.AnimateTo(paginationLayout, "Opacity", 1.0f, 300, 500);
            spreadAnimation.Play();
        }

        /// <summary>
        /// Built once with the basic curve and the Finished handler. The incoming slot animates to
        /// position 0 and opacity 1, while the outgoing slot animates to position 5 and opacity 0.
        /// </summary>
        private void PlayMoveAnimation(int nextViewIndex, int nextViewPosX)
        {
            FSLogger.InfoC($"");
            if (moveAnimation == null)
            {
                moveAnimation = new FluxAnimation(500);
                moveAnimation.DefaultAlphaFunction = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);
                moveAnimation.Finished += OnMoveAniFinished;
            }

            // A fast second move replaces the keyframes of the first.
            moveAnimation.Stop();
            moveAnimation.Clear();

            moveAnimation.AnimateTo(tileViews[nextViewIndex], "UnitPositionX", 0, nextViewPosX, 500);
            moveAnimation.AnimateTo(tileViews[nextViewIndex], "Opacity", 1.0f, 0, 300);
            moveAnimation.AnimateTo(tileViews[currentViewIndex], "UnitPositionX", 5, 0, 500);
            moveAnimation.AnimateTo(tileViews[currentViewIndex], "Opacity", 0.0f, 0, 200);
            moveAnimation.Play();
        }
        #region === Etc ===

        private bool IsValidItemIndex()
        {
            // False for an empty list or any index outside 0 to Count-1.
            if (tileViewList.Count <= LastFocusItemIndex || LastFocusItemIndex < 0)
            {
                FSLogger.ErrorC($"Index Error. tileViewList.Count : {tileViewList.Count}, index : {LastFocusItemIndex} ");
                return false;
            }
            return true;
        }

        private bool IsMultiBanner()
        {
            // True only with two or more entries.
            if (tileViewList.Count > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starting applies only to multi banners and never resets a running countdown; a single
        /// banner forces the timer off, and false always stops it.
        /// </summary>
        private void SetMoveSlotTimer(bool isStart)
        {
            if (isStart)
            {
                if (IsMultiBanner())
                {
                    if (!moveSlotTimer.IsRunning())
                    {
                        FSLogger.DebugC($"Start");
                        moveSlotTimer.Start();
                    }
                }
                else
                {
                    FSLogger.DebugC($"Stop : Sigle Banner.");
                    moveSlotTimer.Stop();
                }

            }
            else
            {
                FSLogger.DebugC($"Stop");
                moveSlotTimer.Stop();
            }
        }

        /// <summary>
        /// Reads scroll_interval from the tile's UI extension JSON. A false parse keeps the current
        /// interval, any exception falls back to the default, and 0 is never applied.
        /// NumberStyles.Any with invariant culture accepts thousands separators, so "3,000" gives
        /// 3000, and a running timer restarts with it.
        /// </summary>
        private void UpdateMoveSlotInterval(TileViewModel tile)
        {
            FSLogger.DebugC($"");
            if (moveSlotTimer == null)
            {
                return;
            }
            UInt32 interval = moveSlotTimer.Interval;
            try
            {
                if (tile?.CurrentElement?.UiExtensionObject != null)
                {
                    var json = new JsonMap();
                    if (json.Parse(tile.CurrentElement.UiExtensionObject))
                    {
                        interval = UInt32.Parse(json.GetValueStr(json.GetNode("scroll_interval")),
                            NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    json.Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                interval = moveSlotDefaultInterval;
            }
            finally
            {
                if (moveSlotTimer.Interval != interval && interval != 0)
                {
                    FSLogger.InfoC($"interval : {moveSlotTimer.Interval} -> {interval}");
                    moveSlotTimer.Interval = interval;
                    if (moveSlotTimer.IsRunning())
                    {
                        FSLogger.InfoC($"Restart");
                        moveSlotTimer.Start();
                    }
                }

            }
        }

        /// <summary>
        /// With a remote key, asks the scroll view to move focus to the tab; otherwise collapses to
        /// the tab directly.
        /// </summary>
        private void SetToTabFocus()
        {
            FSLogger.InfoC($"");
            if (Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() == true)
            {
                ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.SetToTabFocus);
            }
            else
            {
                // ViewPlugin Event가 아닌 Pan 등으로 변경된 경우에도 unspread 될 수 있도록 변경합니다.
                UnspreadBannerView(true);
            }
        }

        /// <summary>
        /// Morphing starts without a long-press delay for this layer.
        /// </summary>
        public override bool IsNeedDelayMorphingWithLongPress()
        {
            return false;
        }

        /// <summary>
        /// Morphing is reported only when the layer can take focus; the height is a fixed value
        /// chosen by orientation.
        /// </summary>
        public override int GetMorphingHeight(out bool morphing)
        {
            morphing = baseTileViewLayout.Focusable;
            return CurrentState.PortraitMode ? 76 : 135;

        }
        #endregion
    }
}
