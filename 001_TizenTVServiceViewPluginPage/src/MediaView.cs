/*
 * Shows a multi-layer page: a background frame with a scroll view of grouped tiles on top, fed
 * from a MultiViewModel through an FSScrollViewBridge. CreateViews must run before Start, and it
 * builds the background before the scroll view. Start registers the view as an observer of the
 * view model and as a scroll-view event listener, then rebuilds the data and resets the scroll
 * view. OnNotify turns view-model change events into bridge updates, and OnShow, OnHide, Stop and
 * OnDestroy broadcast commands to every layer and undo what Start set up. A repeating timer
 * retries SetFocus until a loaded layer reports focus.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using System.Diagnostics.Tracing;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW;

using Object = System.Object;
using PageIndexPosition = System.Collections.Generic.IReadOnlyList<int>;
using Tile = Tizen.TV.Service.ViewPlugin.Common.Tile;
using Tizen.Applications;
using System.Threading;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Implements IScrollViewEventListener so that ScrollViewEventHandler can route events to
    /// OnScrollViewEvent between Start and Stop or OnDestroy.
    /// </summary>
    public class MediaView : PageViewBase, IScrollViewEventListener
    {
        /// <summary>
        /// Each instance takes the next value of the static counter, starting at 0, so LogTag can
        /// tell instances apart in the logs.
        /// </summary>
        internal readonly int Serial = lastSerial++;

        protected MultiViewModel vm;
        protected Layout rootLayout;
        protected FSScrollView scrollView;
        protected BackgroundView backgroundView = null;
        private FSScrollViewBridge bridge = null;
        private BottomKnoxLogoView bottomKnoxLogoView = null;

        protected string LogTag;
        private static int lastSerial = 0;
        /// <summary>
        /// True between Start and Stop, so observer and event registration happen once and are
        /// undone only if they were made.
        /// </summary>
        private bool vmStart = false;
        /// <summary>
        /// Set by Stop and read by OnDestroy: when true, OnDestroy skips RemoveViewModel and the
        /// TabDataReset unsubscription, but vm.Destroy still runs.
        /// </summary>
        private bool keepVM = false;
        /// <summary>
        /// Guards OnShow and OnHide against repeated calls, and is passed as the visibility flag to
        /// layers after binding and insertion.
        /// </summary>
        private bool onShow = false;
        /// <summary>
        /// The orientation last applied by OnAngleChanged. OnShow compares it with
        /// CurrentState.PortraitMode to catch a rotation that happened while hidden, and it starts
        /// as false, so a first show in portrait also runs the relayout.
        /// </summary>
        private bool currentPortraitMode = false;

        /// <summary>
        /// Makes sure the "DPI06Finished" view event is sent at most once per instance, whether it
        /// comes from an empty reset or from the scroll view event.
        /// </summary>
        private bool isDPI06Finished = false;

        /// <summary>
        /// currentDefaultFocus and currentFocusedTile hold the last SetFocus arguments so that the
        /// retry timer can replay the same request.
        /// </summary>
        private bool currentDefaultFocus;
        private Tile currentFocusedTile;
        private Tizen.NUI.Timer foundFocusTimer = null;
        /// <summary>
        /// Number of timer-driven SetFocus retries so far. StopFoundFocusTimer resets it to 0.
        /// </summary>
        private int foundFocudRetryCount = 0;


        public MediaView(MultiViewModel vm)
        {
            LogTag = $"[ContentView_{Serial}]";

            FSLogger.DebugC($"{LogTag}1.ctor");

            this.vm = vm;
            this.vm.TabDataReset += OnTabDataReset;

            // Ticks every 5000 ms. The tick handler always returns true, so the timer keeps
            // repeating until StopFoundFocusTimer stops it.
            foundFocusTimer = new Tizen.NUI.Timer(5000);
            foundFocusTimer.Tick += OnFoundFocusTimerTick;
            CurrentState.WindowFocusChanged += this.WindowFocusChanged;
        }

        public MultiLayerViewModel GetLayerViewModel(Tile tile)
        {
            var ret = vm.GetLayerViewModel(tile);

            return ret;
        }

        public int GetSyncRange()
        {
            return vm.GetSyncRange();
        }

        private void ShowKnoxLogo()
        {
            bottomKnoxLogoView?.Show();
        }

        private void HideKnoxLogo()
        {
            bottomKnoxLogoView?.Hide();
        }

        /// <summary>
        /// The BG frame of backgroundView becomes the scroll view's parent, so CreateBackground
        /// must have run first. The Knox logo hooks are wired only when the root element's
        /// UiExtensionObject parses as JSON and its "show_knox_logo" node reads as true.
        /// </summary>
        protected virtual void CreateScrollView()
        {
            FSLogger.InfoC($"CreateScrollView - Start");

            Tizen.TV.FLUX.Component.Layout bgFrame = backgroundView.GetBGFrame();

            scrollView = new FSScrollView(bgFrame, vm.UsingTab);
            scrollView.ScrollTypeChanged += this.ScrollTypeChagned;

            bridge = new FSScrollViewBridge(vm);
            bridge.OnFinishedBindData += OnFinishedBridgeBindData;

            scrollView.SetBridge(bridge);
            ScrollViewUpdateLayout();
            bgFrame.UpdateLayout();

            var jmconfig = new JsonMap();
            if (vm.GetRoot()?.CurrentElement?.UiExtensionObject != null && jmconfig.Parse(vm.GetRoot().CurrentElement.UiExtensionObject))
            {
                // The result is a nullable bool and is compared with == true, so a null result
                // counts the same as false.
                bool? showKnoxLogo = jmconfig.CheckValueBool(jmconfig.GetNode("show_knox_logo"), true);

                if (showKnoxLogo == true)
                {
                    // Reuses an existing logo view instead of creating a second one on the same
                    // frame.
                    if (bottomKnoxLogoView == null)
                    {
                        bottomKnoxLogoView = new BottomKnoxLogoView(bgFrame);
                    }

                    scrollView.ShowKnoxLogo += ShowKnoxLogo;
                    scrollView.HideKnoxLogo += HideKnoxLogo;
                }
            }
            // Disposed on both paths, whether or not the extension object was present or parsed.
            jmconfig.Dispose();

            FSLogger.InfoC($"CreateScrollView - End");
        }

        /// <summary>
        /// Runs when the bridge finishes binding. It reapplies the current shown or hidden state to
        /// every layer, then fixes the layer order, so that freshly bound layers match the page's
        /// visibility.
        /// </summary>
        private void OnFinishedBridgeBindData()
        {
            if (scrollView != null)
            {
                scrollView.ControlAllLayer(Command.CheckVisibility, new CommandArgs(onShow));
                scrollView.UpdateLayerOrder();
            }
        }

        /// <summary>
        /// Any exception from the scroll view is logged and swallowed so it does not reach callers
        /// such as OnAngleChanged. The two parameters are not read.
        /// </summary>
        private void RequestChildOnScreen(bool withAnimation, bool initState = false)
        {
            try
            {
                scrollView.RquestChildOnScreen();
            }
            catch (Exception e)
            {
                FSLogger.Error(e, nameof(RequestChildOnScreen));
            }
        }

        /// <summary>
        /// Update, Insert and Remove go to the bridge, ChangeDataList rebinds the whole list, and
        /// Reset, MoveStart and MoveFinish do nothing. The layer order is refreshed after every
        /// event type.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC($"{LogTag}:[{args}][{FSLogger.GetEnumName(args.Type)}][{args.Parent?.Tile?.ID}][{args.Tile?.Tile?.ID}][{args.GroupIndex}x{args.ItemIndex}]");

            switch (args.Type)
            {
                case PageEventArgs.PageEventType.Update:
                    OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.Insert:
                    OnInsertItem(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.Remove:
                    OnRemoveItem(args.GroupIndex, args.ItemIndex, args.Tile);

                    FSLogger.InfoC($"focused [{(scrollView.Focused ? "T" : "F")}], current focus[{scrollView.CurrentFocusData.GroupIndex}, {scrollView.CurrentFocusData.ItemIndex}]");
                    // The removal has already been applied, so the counts read below reflect the
                    // smaller data. Focus moves only if the removed slot held focus.
                    if (scrollView.Focused &&
                        (scrollView.CurrentFocusData.GroupIndex == args.GroupIndex) &&
                        (scrollView.CurrentFocusData.ItemIndex == args.ItemIndex))
                    {
                        int newGroupIndex = args.GroupIndex;
                        // Example: removing item 3 of group 1 targets [1,2]. Removing item 0 keeps
                        // index 0, which now holds the former item 1.
                        int newItemIndex = (args.ItemIndex > 0) ? args.ItemIndex - 1 : args.ItemIndex;
                        if (newGroupIndex >= (bridge.GetGroupCount()))
                        {
                            // If the group index is now past the end, the last group is used. An
                            // empty group list gives -1.
                            newGroupIndex = bridge.GetGroupCount() - 1;
                        }
                        if (newItemIndex >= (bridge.GetItemCount(newGroupIndex)))
                        {
                            // Clamps to the last remaining item. A group left empty gives 0 - 1 =
                            // -1, which the check below treats as nowhere to move.
                            newItemIndex = bridge.GetItemCount(newGroupIndex) - 1;
                        }

                        FSLogger.InfoC($"focus to [{newGroupIndex}, {newItemIndex}]");
                        if (newGroupIndex != -1 && newItemIndex != -1)
                        {
                            scrollView.TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, newGroupIndex, newItemIndex, null));
                            scrollView.ScrollTo(newGroupIndex, newItemIndex);
                        }
                    }
                    break;
                case PageEventArgs.PageEventType.Reset:
                    break;
                case PageEventArgs.PageEventType.MoveStart:
                    break;
                case PageEventArgs.PageEventType.MoveFinish:
                    break;
                case PageEventArgs.PageEventType.ChangeDataList:
                    this.ResetView();
                    break;
            }
            scrollView.UpdateLayerOrder();
        }

        /// <summary>
        /// When the scroll view is focused, the focus indices are captured before the rebind and
        /// requested again afterwards. The same indices may then point at a different tile, or past
        /// the end of a shorter list.
        /// </summary>
        private void ResetView()
        {
            IReadOnlyList<IReadOnlyList<TileViewModel>> list = vm.GetDataList();

            if (scrollView.Focused == true)
            {
                FocusData fd = scrollView.CurrentFocusData;

                bridge.Reset(list);

                scrollView.TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, fd.GroupIndex, fd.ItemIndex, null));
            }
            else
            {
                bridge.Reset(list);
            }

        }

        private void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            // Passes the view model's tile through to the bridge at the same indices.
            bridge.Update(groupIndex, itemIndex, tile, true);
        }

        private void OnInsertItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            // A new layer has no visibility state yet, so the current onShow value is broadcast
            // right after the insert.
            bridge.InsertItem(groupIndex, itemIndex, tile, false);

            scrollView.ControlAllLayer(Command.CheckVisibility, new CommandArgs(onShow));
        }

        private void OnRemoveItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            bridge.Remove(groupIndex, itemIndex, true, false);
        }

        private void ScrollViewUpdateLayout()
        {
            scrollView.UpdateLayout();
        }

        /// <summary>
        /// Returns false when vm is null, as well as when it has no visible layer.
        /// </summary>
        internal bool IsFocusable()
        {
            if (vm?.HasVisibleLayer() ?? false)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Resets every layer, puts focus and scroll back at the view model's default index, and
        /// relays out. Page-loading completion is reported right away once DPI06 is finished or
        /// when the bridge holds no items. Otherwise it waits for ScrollViewEvent.DPI06Finished in
        /// OnScrollViewEvent.
        /// </summary>
        internal void ResetScrollView(bool withAnimation)
        {
            FSLogger.DebugC($"{LogTag}.Reset");

            // Restores full background opacity, which ScrollTypeChagned lowers to 0.4 for
            // non-normal scroll types.
            backgroundView?.SetBGOpacity(1.0f);

            scrollView.ControlAllLayer(Command.Reset, null);

            scrollView.InitState(vm.GetDefaultFocusIndex(), true);

            scrollView.UpdateLayout();

            if (isDPI06Finished == true)
            {
                CurrentState.PageLoadingCompletedInvoke();
            }
            else
            {
                // With zero items, the DPI06 flag is set and completion is reported here, so the
                // later scroll event finds the flag set and does nothing.
                if (bridge.GetTotalCount() == 0)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SpecificOperation, "DPI06Finished");

                    isDPI06Finished = true;
                    CurrentState.PageLoadingCompletedInvoke();
                }
            }
        }

        /// <summary>
        /// parent is cast with as, so anything other than a Layout leaves rootLayout null. The
        /// background must be created before the scroll view.
        /// </summary>
        public override void CreateViews(Object parent)
        {
            FSLogger.InfoC($"CreateViews");

            this.rootLayout = parent as Layout;

            this.CreateBackground();
            this.CreateScrollView();
        }

        private void CreateBackground()
        {
            FSLogger.InfoC($"CreateBackground - Start");

            BackgroundView.BackgroundExtension bgExtension;
            // Reads the background resource for the view model's root into bgExtension before the
            // view is built from it.
            BackgroundUtil.GetBackgroundResource(vm.GetRoot(), out bgExtension);

            backgroundView = new BackgroundView(rootLayout, bgExtension);

            FSLogger.InfoC($"CreateBackground - End");
        }

        /// <summary>
        /// Tolerates a null vm or background, so it can be called at any point in the lifecycle.
        /// </summary>
        public void UpdateBackGround()
        {
            BackgroundView.BackgroundExtension bgExtension;
            BackgroundUtil.GetBackgroundResource(vm?.GetRoot(), out bgExtension);
            backgroundView?.UpdateBackgroundColor(bgExtension);
        }

        /// <summary>
        /// The onShow flag is set before OnAngleChanged runs, so a rotation caught here skips
        /// OnAngleChanged's hidden-only unit-size branch. After a rotation the visibility check
        /// runs inline. Otherwise it is handed to FSEventManager.Send after OnShow has been
        /// broadcast.
        /// </summary>
        public override void OnShow(bool withAni)
        {
            using var TRKMeasure = new CheckTime($"{LogTag}.ContentView.OnShow, withAni = {withAni}");

            if (onShow) return;

            // Called before onShow is set. A repeated call returns at the guard above without
            // reaching this.
            scrollView.UpdateCurrentScrollView(true);

            onShow = true;

            if (currentPortraitMode != CurrentState.PortraitMode)
            {
                this.OnAngleChanged();
                scrollView.ControlAllLayer(Command.OnShow);
                scrollView.ControlAllLayer(Command.CheckVisibility, new CommandArgs(true));
            }
            else
            {
                scrollView.ControlAllLayer(Command.OnShow);
                FSEventManager.Send(_ =>
                {
                    scrollView.ControlAllLayer(Command.CheckVisibility, new CommandArgs(true));
                });
            }


            scrollView.Opacity = 1.0f;
            scrollView.Show();
            backgroundView.Show();
        }

        /// <summary>
        /// Under LITE_MEMORY_SUPPORT, focus and scroll go back to the default index while hidden.
        /// The background hide flag is true only when the root tile exists and is not the currently
        /// selected page tile. Any pending focus retry is cancelled.
        /// </summary>
        public override void OnHide()
        {
            using var TRKMeasure = new CheckTime(LogTag + ".ContentView.OnHide");

            if (onShow == false) return;

            if (VPGUIConfig.LITE_MEMORY_SUPPORT)
            {
                scrollView.InitState(vm.GetDefaultFocusIndex(), false);
            }
            scrollView.UpdateCurrentScrollView(false);

            onShow = false;
            scrollView.ControlAllLayer(Command.OnHide);
            scrollView.ControlAllLayer(Command.CheckVisibility, new CommandArgs(false));

            scrollView.Opacity = 0.0f;
            scrollView.Hide();
            backgroundView.Hide(vm?.GetRoot() != null && vm.GetRoot() != CurrentStateManager.SelectedPageTile);

            StopFoundFocusTimer();
        }

        /// <summary>
        /// Registrations are undone inline. Teardown of the bridge, then of the view model and
        /// views, is passed to FSEventManager.Send as two callbacks in that order.
        /// </summary>
        public override void OnDestroy()
        {
            using var TRKMeasure = new CheckTime(LogTag + ".ContentView.OnDestroy");

            Recycler.Instance.ClearAll();

            // keepVM comes from the last Stop call, so a destroy without a preceding Stop(true)
            // always removes the view model.
            if (keepVM == false)
            {
                vm.RemoveViewModel();
                this.vm.TabDataReset -= OnTabDataReset;
            }

            // Still true only when Start was not followed by Stop, so the observer and event
            // registration from Start must be undone here.
            if (vmStart)
            {
                ((PageViewModelBase)vm).RemoveObserver(this);
                ScrollViewEventHandler.GetInstance().UnregisterEvent(this);
            }

            if (this.bridge != null)
            {
                // Detached right away, so a bind completion arriving before the callbacks below
                // run no longer calls into the scroll view.
                bridge.OnFinishedBindData -= OnFinishedBridgeBindData;
            }

            FSEventManager.Send(_ =>
            {
                if (this.bridge != null)
                {
                    bridge.Destroy();
                    bridge.Clear();
                    bridge = null;
                }
            });

            FSEventManager.Send(_ =>
            {
                vm.Destroy();
                scrollView.ShowKnoxLogo -= ShowKnoxLogo;
                scrollView.HideKnoxLogo -= HideKnoxLogo;
                scrollView.ScrollTypeChanged -= this.ScrollTypeChagned;
                scrollView.DestroyScrollView();
                scrollView.Dispose();
                scrollView = null;

                backgroundView.Destroy();
                backgroundView = null;
                bottomKnoxLogoView?.Destroy();
                bottomKnoxLogoView = null;

                // The tick handler is detached and the timer stopped before EraseUtil disposes it,
                // taking it by ref.
                if (foundFocusTimer != null)
                {
                    foundFocusTimer.Tick -= OnFoundFocusTimerTick;
                    this.StopFoundFocusTimer();
                    EraseUtil.DisposeAndEraseTimer(ref foundFocusTimer);
                }
                CurrentState.WindowFocusChanged -= this.WindowFocusChanged;
                // Removing a handler that is not attached has no effect, so this holds whether or
                // not a focus retry was pending.
                CurrentState.FocusChanged -= this.FocusChanged;
            });

        }

        /// <summary>
        /// Registration happens only on the first Start after construction or after Stop. Building
        /// and resetting the view model and resetting the scroll view happen on every call, so the
        /// scroll view must already exist from CreateViews.
        /// </summary>
        public override void Start()
        {
            using var TRKMeasure = new CheckTime(LogTag + ".ContentView.start");

            if (vmStart == false)
            {
                ((PageViewModelBase)vm).AddObserver(this);
                vm.Start();
                scrollView.ControlAllLayer(Command.Start, null);

                ScrollViewEventHandler.GetInstance().RegisterEvent(this);
            }
            vmStart = true;

            vm.CreateViewModel();
            vm.Reset();
            ResetScrollView(false);
        }

        /// <summary>
        /// Focus moving to anything other than the page cancels a pending focus retry. Every layer
        /// still receives the transition.
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            if (newFocus.Type != FocusType.Page)
            {
                StopFoundFocusTimer();
            }
            scrollView.ControlAllLayer(Command.OnFocusTransition, new CommandArgs(oldFocus, newFocus, animate));
        }

        /// <summary>
        /// Records keepVM for OnDestroy, and undoes Start's registration only if Start had run.
        /// Calling it twice is harmless because vmStart guards the second call.
        /// </summary>
        public override void Stop(bool keepVM)
        {
            using var TRKMeasure = new CheckTime(LogTag + ".ContentView.Stop");

            this.keepVM = keepVM;

            if (vmStart)
            {
                scrollView.ControlAllLayer(Command.Stop, null);
                ScrollViewEventHandler.GetInstance().UnregisterEvent(this);
                vm.Stop();
                ((PageViewModelBase)vm).RemoveObserver(this);
            }
            vmStart = false;
        }

        /// <summary>
        /// Stores the request for the retry timer and starts the timer, even when the method then
        /// returns false. A null tile focuses [0,0]. A found tile in group g greater than 0 on a
        /// tabbed page first requests tab g - 1, so group 3 maps to tab 2. Returns false only when
        /// the item index is negative.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            FSLogger.InfoC($"defaultFocus : {(defaultFocus ? "T" : "F")}, cur tile ID : {curr?.ID}");
            SetFocusType focusType = defaultFocus ? SetFocusType.InitFocus : SetFocusType.AutoFocus;

            this.currentDefaultFocus = defaultFocus;
            this.currentFocusedTile = curr;

            // Removing before adding keeps exactly one FocusChanged subscription, however many
            // times SetFocus is called.
            CurrentState.FocusChanged -= this.FocusChanged;
            CurrentState.FocusChanged += this.FocusChanged;
            foundFocusTimer?.Start();

            if (curr == null)
            {
                scrollView.TrySetFocus(new FocusData(true, focusType, 0, 0, null));
                return true;
            }

            ListViewModel.Position indexPos;
            bool isHeader;

            indexPos = vm.FindLayerCount(curr, out isHeader);
            FSLogger.DebugC($"FocusIndex[{indexPos.Group}][{indexPos.Item}]");

            if (indexPos.Group > 0 && vm.UsingTab)
            {
                scrollView.ControlAllLayer(Command.RequestTabChange, new CommandArgs(0, indexPos.Group - 1, false));
            }

            if (indexPos.Item >= 0)
            {
                // A header position is focused by index alone, without passing the tile.
                if (isHeader)
                {
                    scrollView.TrySetFocus(new FocusData(false, focusType, indexPos.Group, indexPos.Item));
                }
                else
                {
                    scrollView.TrySetFocus(new FocusData(false, focusType, indexPos.Group, indexPos.Item, curr));
                }

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// If no loaded layer is focused, SetFocus is replayed while the count is at most 5.
        /// Counting from 0, that is six retries, and the seventh unfocused tick sends a ReFocus
        /// view event and stops. Returning true keeps the timer repeating.
        /// </summary>
        private bool OnFoundFocusTimerTick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.InfoC("OnFoundFocusTimerTick");

            if (IsFocused())
            {
                this.StopFoundFocusTimer();
            }
            else
            {
                if (foundFocudRetryCount <= 5)
                {
                    SetFocus(currentDefaultFocus, currentFocusedTile, false);
                    foundFocudRetryCount++;
                }
                else
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ReFocus, null);
                    this.StopFoundFocusTimer();
                }
            }

            return true;
        }

        /// <summary>
        /// Only a loss of window focus cancels the retry. Regaining focus does not restart it.
        /// </summary>
        private void WindowFocusChanged(bool focused)
        {
            FSLogger.InfoC($"Window Focus Change to {(focused ? "T" : "F")}");
            if (focused == false)
            {
                this.StopFoundFocusTimer();
            }
        }

        /// <summary>
        /// Subscribed only by SetFocus. Once any loaded layer holds focus, the retry timer is no
        /// longer needed.
        /// </summary>
        private void FocusChanged()
        {
            FSLogger.InfoC($"Focus Changed");
            if (this.IsFocused() == true)
            {
                this.StopFoundFocusTimer();
            }
        }

        /// <summary>
        /// The retry count is reset every time, but FocusChanged is detached and the timer stopped
        /// only while it is running.
        /// </summary>
        private void StopFoundFocusTimer()
        {
            this.foundFocudRetryCount = 0;
            if (foundFocusTimer != null && true == foundFocusTimer.IsRunning())
            {
                FSLogger.InfoC($"StopFoundFocusTimer");
                foundFocusTimer.Stop();
                CurrentState.FocusChanged -= this.FocusChanged;
            }
        }

        /// <summary>
        /// Walks every group and item the bridge reports, but only views currently loaded are
        /// checked, because GetLoadedItemView returns null for the others. Returns true at the
        /// first focused view. A missing scroll view or bridge counts as not focused.
        /// </summary>
        private bool IsFocused()
        {
            if (scrollView == null || scrollView.GetBridge() == null)
            {
                FSLogger.ErrorC("scrollView is null");
                return false;
            }
            for (int groupIndex = 0; groupIndex < scrollView.GetBridge().GetGroupCount(); groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < scrollView.GetBridge().GetItemCount(groupIndex); itemIndex++)
                {
                    LayerViewWrapper itemView = scrollView.GetLoadedItemView<LayerViewWrapper>(groupIndex, itemIndex);
                    if (itemView != null)
                    {
                        if (itemView.IsFocused() == true)
                        {
                            FSLogger.InfoC($"found focused Tile : {itemView.GetRootTile().ID}");
                            return true;
                        }
                    }
                }
            }
            FSLogger.InfoC($"It is not found focused Tile");
            return false;
        }

        /// <summary>
        /// Records the new orientation, resets the window size and relays out the background and
        /// all layers. The scroll view takes the frame's new unit size only while hidden. It always
        /// ends by asking the scroll view to bring its child on screen.
        /// </summary>
        private void OnAngleChanged()
        {
            currentPortraitMode = CurrentState.PortraitMode;

            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged(onShow);
            UpdateBackGround();

            scrollView.ControlAllLayer(Command.OnRelayout, null);
            bottomKnoxLogoView?.ResetbgLayoutSize();

            if (onShow == false)
            {
                scrollView.UnitSize = backgroundView.GetBGFrame().UnitSize;
                ScrollViewUpdateLayout();
            }
            RequestChildOnScreen(true);
        }

        /// <summary>
        /// Dispatches named state changes from the host. Unknown names and "OnMoveModeChanged" are
        /// ignored.
        /// </summary>
        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
            FSLogger.DebugC($"OnStateChanged {state}");

            switch (state)
            {
                case "OnAngleChanged":
                {
                    // The size value is only used as a type check. A param1 that is not a UnitSize
                    // skips the relayout.
                    if (param1 is UnitSize size)
                    {
                        FSLogger.InfoC($"{LogTag}.OnAngleChanged");
                        this.OnAngleChanged();
                    }
                    break;
                }
                case "OnHighContrastChanged":
                    scrollView.ControlAllLayer(Command.OnHighContrastChanged, null);
                    break;
                case "OnEnlargeChanged":
                    scrollView.ControlAllLayer(Command.OnEnlargeChanged, null);
                    // Layers are told about the enlargement first, so the scroll view's layout
                    // update sees their new sizes.
                    this.ScrollViewUpdateLayout();
                    break;
                case "OnPartialChanged":
                {
                    if (param1 is bool onPartial)
                    {
                        backgroundView.SetTransparent(onPartial);
                    }
                    break;
                }
                case "OnMoveModeChanged":
                    break;
                case "OnDimStateChanged":
                    // param1 must be a bool here, because it is cast directly.
                    scrollView.ControlAllLayer(Command.SetDim, new CommandArgs((bool)param1));
                    break;
                case "InitState":
                {
                    // Animates by default when param1 is not a bool.
                    if (param1 is bool withAni)
                    {
                        scrollView.InitState(vm.GetDefaultFocusIndex(), withAni);
                    }
                    else
                    {
                        scrollView.InitState(vm.GetDefaultFocusIndex(), true);
                    }
                    break;
                }
                case "InitTabIndex":
                    // Requests tab index 0 through the same command that SetFocus uses for tab
                    // changes.
                    scrollView.ControlAllLayer(Command.RequestTabChange, new CommandArgs(0, 0, false, true));
                    break;
                // The click reaches the layer only when its view is currently loaded. Otherwise it
                // is dropped.
                case "OnItemClick":
                {
                    if (param1 is Tile tile)
                    {
                        ListViewModel.Position indexPos;
                        bool isHeader;

                        indexPos = vm.FindLayerCount(tile, out isHeader);
                        LayerViewWrapper itemView = scrollView.GetLoadedItemView<LayerViewWrapper>(indexPos.Group, indexPos.Item);
                        if (itemView != null)
                        {
                            itemView.OnItemClick(tile);
                        }
                    }
                    break;
                }
                case "ShowLauncherToastPopup":
                {
                    if (param1 is PopupToast toast)
                    {
                        // The toast is shown on the layer currently in select mode, if any.
                        LayerViewWrapper layer = scrollView.GetSelectModeLayer();
                        if (layer != null)
                        {
                            layer.ShowToastPopupOnBaseComponent(toast);
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only when the tile is found, its layer view is loaded, and that layer
        /// reports it is ready for move mode. The tab change is requested before those checks, so
        /// it can happen even when the result is false.
        /// </summary>
        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            ListViewModel.Position indexPos;
            bool isHeader;

            indexPos = vm.FindLayerCount(tile, out isHeader);

            if (indexPos.Item != -1)
            {
                if (indexPos.Group > 0 && vm.UsingTab)
                {
                    scrollView.ControlAllLayer(Command.RequestTabChange, new CommandArgs(0, indexPos.Group - 1, false));
                }

                LayerViewWrapper itemView =
                    scrollView.GetLoadedItemView<LayerViewWrapper>(indexPos.Group, indexPos.Item);
                if (itemView != null)
                {
                    if (itemView.IsReadyMoveMode(tile))
                    {
                        scrollView.PrepareForRequest(new RequestModeData(tile, indexPos.Group, indexPos.Item,
                            RequestMode.MoveMode, timeout));
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike RequestMove, this needs no loaded view or readiness check, and returns true
        /// whenever the tile is found.
        /// </summary>
        public override bool RequestMenu(Tile tile)
        {
            ListViewModel.Position indexPos;
            bool isHeader;

            indexPos = vm.FindLayerCount(tile, out isHeader);

            if (indexPos.Item != -1)
            {
                if (indexPos.Group > 0 && vm.UsingTab)
                {
                    scrollView.ControlAllLayer(Command.RequestTabChange, new CommandArgs(0, indexPos.Group - 1, false));
                }
                scrollView.PrepareForRequest(new RequestModeData(tile, indexPos.Group, indexPos.Item,
                    RequestMode.MenuMode, false));

                return true;
            }
            else return false;
        }

        public override bool CancelMoveMode()
        {
            scrollView.ControlAllLayer(Command.CancelMoveMode, null);
            return true;
        }

        /// <summary>
        /// Publishes the scroll type as an int on CurrentState. The background is fully opaque only
        /// for Normal, and Magnify or any other type dims it to 0.4.
        /// </summary>
        private void ScrollTypeChagned(ScrollTypes status)
        {
            FSLogger.DebugC($"ScrollType - {FSLogger.GetEnumName(status)}");
            CurrentState.CurrentScrollType = (int)status;

            switch (status)
            {
                case ScrollTypes.Normal:
                    backgroundView.SetBGOpacity(1.0f);
                    break;
                case ScrollTypes.Magnify:
                default:
                    backgroundView.SetBGOpacity(0.4f);
                    break;
            }
        }

        /// <summary>
        /// Finds the tile by reference equality in the bridge's data. The break exits only the
        /// inner loop, so the first match within a group wins but a later group with a match
        /// overrides it. Returns -1,-1 when there is no match.
        /// </summary>
        private void GetLayerIndex(Tile tile, out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;
            for (int gIndex = 0; gIndex < bridge.GetGroupCount(); gIndex++)
            {
                for (int iIndex = 0; iIndex < bridge.GetItemCount(gIndex); iIndex++)
                {
                    if (tile == bridge.GetDataItem(gIndex, iIndex)?.Tile)
                    {
                        groupIndex = gIndex;
                        itemIndex = iIndex;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only for ReturnFocus and UpdateFocus when the scroll view is already
        /// focused, and for TabFocusChanged on a tabbed page. Every other path returns false.
        /// </summary>
        public bool OnScrollViewEvent(ScrollViewEvent e, ScrollViewEventArgs param)
        {
            switch (e)
            {
                case ScrollViewEvent.ReturnFocus:
                {
                    // An already focused scroll view keeps its focus and returns early.
                    if (scrollView.Focused == true)
                    {
                        return true;
                    }
                    FSLogger.DebugC($"[{LogTag}].ReturnFocus");
                    if ((param?.param1 as Tile) is Tile target)
                    {
                        GetLayerIndex(target, out var groupIndex, out var itemIndex);

                        if (groupIndex != -1 && itemIndex != -1)
                        {
                            scrollView.ReturnFocus(groupIndex, itemIndex);
                        }
                    }
                    break;
                }
                case ScrollViewEvent.UpdateLayout:
                {
                    // A null or non-bool param1 counts as false, so the layout is updated. Only an
                    // explicit true skips it.
                    var enableAutoScroll = (param?.param1 ?? false) is bool arg && arg;

                    if (!enableAutoScroll)
                    {
                        scrollView.UpdateLayout();
                    }
                    break;
                }
                case ScrollViewEvent.UpdateFocus:
                {
                    if (scrollView.Focused == true)
                    {
                        return true;
                    }
                    FSLogger.DebugC($"[{LogTag}].UpdateFocus");
                    if ((param?.param1 as Tile) is Tile target)
                    {
                        GetLayerIndex(target, out var groupIndex, out var itemIndex);

                        if (groupIndex != -1 && itemIndex != -1)
                        {
                            scrollView.TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, groupIndex, itemIndex, null));
                        }
                    }
                    break;
                }
                case ScrollViewEvent.TabFocusChanged:
                {
                    FSLogger.DebugC($"[{LogTag}].TabFocusChanged, TabMode:[{(vm.UsingTab ? "T" : "F")}]");
                    if (vm.UsingTab)
                    {
                        // Expects param1 to be an int and param2 a bool, as both are cast
                        // directly.
                        scrollView.TabFocusChanged((int)param.param1, (bool)param.param2);
                        return true;
                    }
                    break;
                }
                case ScrollViewEvent.SetToTabFocus:
                {
                    FSLogger.DebugC($"[{LogTag}].SetToTabFocus");
                    // Any morphed item is unmorphed before focus moves to group 0, item 1.
                    scrollView.UnMorphFocusedItem();
                    scrollView.TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, 0, 1, null));
                    break;
                }
                case ScrollViewEvent.DPI06Finished:
                {
                    FSLogger.DebugC($"[{LogTag}].ScrollViewOpacity");
                    // Only the first event sends DPI06Finished and reports loading completion.
                    // Later events are ignored.
                    if (isDPI06Finished == false)
                    {
                        FSLogger.DebugC("[DPI06] Send DPI06Finished");
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SpecificOperation, "DPI06Finished");
                        isDPI06Finished = true;

                        CurrentState.PageLoadingCompletedInvoke();
                    }
                    break;
                }
                case ScrollViewEvent.PlayMorphing:
                {
                    FSLogger.DebugC($"[{LogTag}].PlayMorphing");
                    if ((param?.param1 as Tile) is Tile target)
                    {
                        GetLayerIndex(target, out var groupIndex, out var itemIndex);
                        FSLogger.DebugC($"[{LogTag}] groupIndex : {groupIndex}, itemIndex : {itemIndex}");
                        if (groupIndex != -1 && itemIndex != -1)
                        {
                            // Focus is moved to the item before morphing is requested at the same
                            // indices.
                            scrollView.TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, groupIndex, itemIndex, null));
                            scrollView.TryPlayFocusedItemMorphing(groupIndex, itemIndex);
                        }
                    }
                    break;
                }
                case ScrollViewEvent.PlayUnMorphing:
                {
                    FSLogger.DebugC($"[{LogTag}].PlayUnMorphing");
                    scrollView.UnMorphFocusedItem();
                    break;
                }
                case ScrollViewEvent.TopBannerMorphing:
                {
                    FSLogger.DebugC($"[{LogTag}].TopBannerMorpning");
                    scrollView.TopBannerMorphing();
                    break;
                }
                case ScrollViewEvent.TopBannerUnMorphing:
                {
                    FSLogger.DebugC($"[{LogTag}].TopBannerUnMorpning");
                    scrollView.TopBannerUnMorphing();
                    break;
                }
                // Focus is requested with whatever indices GetLayerIndex returns. The menu is then
                // requested for the tile in param2, which RequestMenu locates through the view
                // model.
                case ScrollViewEvent.RequestMenu:
                {
                    FSLogger.DebugC($"[{LogTag}].RequestMenu");
                    if ((param?.param1 as Tile) is Tile target)
                    {
                        GetLayerIndex(target, out var groupIndex, out var itemIndex);
                        FSLogger.InfoC($"groupIndex: {groupIndex}, itemIndex: {itemIndex}");
                        scrollView.TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, groupIndex, itemIndex, null));
                        if ((param?.param2 as Tile) is Tile parentTile)
                        {
                            RequestMenu(parentTile);
                        }
                    }
                    break;
                }
                case ScrollViewEvent.TrySetFocusDirect:
                {
                    FSLogger.DebugC($"[{LogTag}].TrySetFocusDirect");
                    if ((param?.param1 as Tile) is Tile target)
                    {
                        GetLayerIndex(target, out var groupIndex, out var itemIndex);
                        FSLogger.InfoC($"groupIndex: {groupIndex}, itemIndex: {itemIndex}");
                        // The indices from GetLayerIndex are passed on as they are.
                        scrollView.TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, groupIndex, itemIndex, null));
                    }
                    break;
                }
            }
            return false;
        }

        /// <summary>
        /// Raised by the view model. The null check covers calls before CreateScrollView or after
        /// OnDestroy has cleared the scroll view.
        /// </summary>
        private void OnTabDataReset()
        {
            FSLogger.DebugC("");
            scrollView?.InitStateIndex(vm.GetDefaultFocusIndex());
        }

        /// <summary>
        /// Always returns null.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            return null;
        }
    }
}
