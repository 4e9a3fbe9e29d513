/*
 * Shows the view model's tiles as pages of one full-width banner and keeps tileViewList in the
 * same order as the banner's items, so that a flat index points to the same tile in both. Model
 * events (reset, insert, update, remove) go through helpers that turn a group and item index into
 * that flat index, then create, rebind or destroy a tile view in the banner and the list together.
 * Banner focus and index-change events become tile focus, visibility and TTS calls, and Enter or a
 * tile button runs the item click. A repeating show timer checks window focus and key state, ticks
 * faster while this layer's focus type is current, and stops once the view model reports the layer
 * shown. SwapIn, SwapOut, OnNotify and OnDestroy start, stop or tear down that timer and the event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class TopFullBannerLayerView : LayerView
    {
        /// <summary>
        /// Returned by GetLayerType as this layer's kind.
        /// </summary>
        public static readonly string TYPE = "topfullbanner";

        /// <summary>
        /// Created in CreateLayerView, so it is null before that; TrySetFocus and HasFocus check
        /// for null.
        /// </summary>
        FullBanner banner = null;
        TextBox moniker = null;
        /// <summary>
        /// Flat list of per-tile data in banner order: the entry for (group, item) sits at the item
        /// counts of all earlier groups plus the item index. With groups of 3 and 2 items, group 1
        /// item 1 is at 3 + 1 = 4.
        /// </summary>
        List<BannerTileViewData> tileViewList = new List<BannerTileViewData>();
        /// <summary>
        /// Show-timer interval used while this layer's focus type is not the current focus; NUI
        /// timer intervals are in milliseconds.
        /// </summary>
        private static readonly uint invisibleOnShowInterval = 1500;
        /// <summary>
        /// Show-timer interval used while this layer's focus type is the current focus.
        /// </summary>
        private static readonly uint visibleOnShowInterval = 100;
        /// <summary>
        /// True until the first tile focus after the banner gains focus; Tile_FocusGained uses it
        /// to choose the TTS mode, and it is set back to true on focus loss and SwapOut.
        /// </summary>
        bool isFirst = true;

        /// <summary>
        /// Shared by every tile view created here; its ViewHeight is refreshed from StyleData in
        /// CreateLayerView and OnRelayout.
        /// </summary>
        TileViewAttribute tileViewAttribute = new TileViewAttribute(1, 1, 62);
        /// <summary>
        /// Starts with the slow interval and is only started through OnShowTimerStart.
        /// </summary>
        Timer onShowTimer = new Timer(invisibleOnShowInterval);

        public TopFullBannerLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "TopFullBannerLayerView";
            // Returning true from the tick keeps the timer running, and returning false stops it.
            onShowTimer.Tick += (source, args) =>
            {
                FSLogger.DebugC("%s1.onShowTimer", tag);
                try
                {
                    // Starts as true so that, when the window is not focused, the loop body runs
                    // only once.
                    bool continueKey = true;
                    do
                    {
                        // Sets the interval again on each pass, so the timer speed follows the
                        // current focus state.
                        SetOnShowTimerInterval();
                        if (CurrentState.WindowFocused)
                        {
                            // A true result from the key checker ends the tick right away and
                            // keeps the timer alive.
                            continueKey = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
                            if (continueKey)
                            {
                                return true;
                            }
                            // Keeps the timer alive when this layer's focus type is List but the
                            // current focus is CategoryList, or the other way round.
                            if (this.FocusState.Type == FocusType.List && CurrentState.IsFocused(FocusType.CategoryList))
                            {
                                return true;
                            }
                            else if (this.FocusState.Type == FocusType.CategoryList && CurrentState.IsFocused(FocusType.List))
                            {
                                return true;
                            }
                        }
                        // Once the view model reports the layer as shown, returning false stops
                        // the timer.
                        if (vm.LayerShown())
                        {
                            return false;
                        }
                        // While another focus type is current, the timer keeps ticking and checks
                        // again later.
                        if (!CurrentState.IsFocused(this.FocusState.Type))
                        {
                            FSLogger.DebugC("CurrentState.IsFocused != " + FSLogger.GetEnumName(this.FocusState.Type));
                            return true;
                        }
                    }
                    while (!continueKey);

                    // The loop repeats only when the window is focused and the key checker
                    // returned false; in every other case the timer keeps running.
                    return true;
                }
                catch (Exception e)
                {
                    // The exception is logged and the code falls through to return true, so the
                    // timer keeps ticking after a failure.
                    FSLogger.Exception(new Exception($"{e}"));
                }
                return true;
            };
        }

        /// <summary>
        /// Uses the fast interval while this layer's focus type is the current focus and the slow
        /// one otherwise, and writes Interval only when it differs.
        /// </summary>
        private void SetOnShowTimerInterval()
        {
            if (CurrentState.IsFocused(this.FocusState.Type))
            {
                // visible
                if (onShowTimer.Interval != visibleOnShowInterval)
                {
                    onShowTimer.Interval = visibleOnShowInterval;
                }
            }
            else
            {
                // invisible
                if (onShowTimer.Interval != invisibleOnShowInterval)
                {
                    onShowTimer.Interval = invisibleOnShowInterval;
                }
            }
        }

        /// <summary>
        /// Starts the timer only when the view model asks for a show timer; a null view model
        /// counts as false.
        /// </summary>
        private void OnShowTimerStart()
        {
            if (vm?.GetUsingShowTimer ?? false)
            {
                SetOnShowTimerInterval();
                onShowTimer.Start();
            }
        }

        /// <summary>
        /// Factory used to create this layer; the description is not used.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new TopFullBannerLayerView(vm);
        }

        /// <summary>
        /// Builds a horizontal layer background that holds the banner and an optional moniker, then
        /// sizes both from StyleData.
        /// </summary>
        protected override void CreateLayerView()
        {
            using (new CheckTime("Create ContentLayerBannerView"))
            {
                base.CreateLayerView();
                // main layout
                layerBg = new Layout(LayoutTypes.HorizLayout)
                {
                    Name = "layerBg"
                };

                layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
                layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                layerBg.LayoutParam.Padding.Right = 0;
                layerBg.LayoutParam.Padding.Top = 0;
                layerBg.LayoutParam.Padding.Bottom = 0;
                // The left padding equals the folded sidebar width unless the style uses full
                // content, in which case it is 0.
                layerBg.LayoutParam.Padding.Left = StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH;
                layerBg.LayoutParam.ItemGap = 0;
                parentLayout.Add(layerBg);

                // The StyleData heights and title data read below are taken after this call.
                UpdateLayerStyleData();

                banner = new FullBanner(false, style:"P_FullBanner_01")
                {
                    Name = "BannerComponent",
                    Focusable = true
                };
                banner.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
                layerBg.Add(banner);

                ((Component)banner).KeyEvent += OnKeyEvent;
                banner.FocusChangedEvent += OnBannerFocusChangedEvent;
                ((Component)banner).FocusGained += OnBannerFocusGained;
                ((Component)banner).FocusLost += OnBannerFocusLost;
                // Arrows are hidden while the remote-key input device is in use;
                // InputDeviceChanged keeps this in step later.
                banner.ArrowEnabled = Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() ? false : true;

                // The pagination area gets bottom padding only when GetElement finds it and it is
                // a Layout.
                Layout paginationLayout = ((Component)banner).GetElement("PaginationArea") as Layout;
                if (paginationLayout != null)
                {
                    paginationLayout.LayoutParam.Padding.Bottom = StyleData.BottomPadding;
                }

                tileViewAttribute.ViewHeight = StyleData.ContentHeight;
                banner.UnitSizeHeight = StyleData.LayerHeight;
                banner.UpdateLayout();

                // The moniker is added after the banner, so it follows the banner in the
                // horizontal layout.
                CreateaMoniker(StyleData.TitleData);

                layerBg.UpdateLayout();
                parentLayout.UpdateLayout();
                Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged += InputDeviceChanged;
            }
        }

        /// <summary>
        /// Same rule as in CreateLayerView: arrows off for the remote-key device and on otherwise,
        /// followed by a relayout.
        /// </summary>
        protected void InputDeviceChanged()
        {
            if (Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
            {
                banner.ArrowEnabled = false;
                banner.UpdateLayout();
            }
            else
            {
                banner.ArrowEnabled = true;
                banner.UpdateLayout();
            }
        }

        /// <summary>
        /// Passes focus on to the remembered tile; with an empty list or a stale index beyond its
        /// end, nothing happens.
        /// </summary>
        private void OnBannerFocusGained(object sender, EventArgs eventArgs)
        {
            if (LastFocusItemIndex < tileViewList.Count)
            {
                LayerFocusGained();
                Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            }
        }

        /// <summary>
        /// Resetting isFirst makes the next focus gain speak the full list announcement again.
        /// </summary>
        private void OnBannerFocusLost(object sender, EventArgs eventArgs)
        {
            if (LastFocusItemIndex < tileViewList.Count)
            {
                Tile_FocusLost(tileViewList[LastFocusItemIndex]);
            }
            isFirst = true;
        }

        /// <summary>
        /// Only a key-down of Return or KP_Enter acts, clicking the banner's focused item; it
        /// always returns false, so the key is never consumed here.
        /// </summary>
        bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC("keyname = " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                    case "KP_Enter":
                        // FocusedItemIndex is unsigned and cast to int, so the bounds check below
                        // covers both ends.
                        int index = (int)banner.FocusedItemIndex;
                        if (tileViewList.Count > index && index >= 0)
                        {
                            ItemClick(tileViewList[index]);
                        }
                        else
                        {
                            FSLogger.ErrorC($"Index Error. tileViewList.Count : {tileViewList.Count}, index : {index} ");
                        }
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs a tile selection: the tile view decides whether the view model gets the click, and
        /// a positive select loading time starts a loading event.
        /// </summary>
        void ItemClick(BannerTileViewData data)
        {
            // The model lookup may return null; the null-safe reads below then give a loading time
            // of 0.
            TileViewModel tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);

            if (data.TileView == null)
            {
                FSLogger.DebugC("Tile view is null, maybe out of screen!");
                return;
            }

            // When OnSelected returns true, the view model handles the click; otherwise the tile
            // view handles it itself.
            if (data.TileView.OnSelected(tileViewModel))
            {
                FSLogger.DebugC("Invoke OnSelected event here");
                vm.OnItemClick(data.GroupIndex, data.ItemIndex);
            }
            else
            {
                FSLogger.DebugC("Invoke OnSelected event in tileview");
            }

            int loadingTime = tileViewModel?.CurrentElement?.OnSelectLoadingTime ?? 0;
            if (loadingTime > 0)
            {
                // Reached only with a loading time above 0, which means tileViewModel was not
                // null.
                ViewEventHandler.GetInstance().SendViewEvent(
                    ViewEvent.OnCoBASelectLoadingEvent,
                    new ViewEventArgs(tileViewModel.Tile, loadingTime));
            }
        }
        /// <summary>
        /// Moves tile focus and visibility from the old banner index to the new one. Going from 0
        /// to 1, tile 0 gets focus loss only if the banner holds focus and is hidden only if it is
        /// on screen, then the stored index becomes 1 and tile 1 gets the same checks for gain and
        /// show.
        /// </summary>
        void OnBannerFocusChangedEvent(object sender, int focusItemIndex)
        {
            FSLogger.DebugC(" focusItemIndex = " + focusItemIndex);
            if (LastFocusItemIndex != focusItemIndex)
            {
                if (LastFocusItemIndex < tileViewList.Count)
                {
                    if (banner.HasFocus())
                    {
                        Tile_FocusLost(tileViewList[LastFocusItemIndex]);
                    }
                    if (DisplayedOnScreen)
                    {
                        TileViewModel tileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                        TileVisibilityChanged(tileViewModel?.Tile, false);
                    }
                }

                // The group index and offset stay as they are; only the item index changes to the
                // banner's.
                SetLastFocusIndex(LastFocusGroupIndex, focusItemIndex, LastFocusOffset);

                if (LastFocusItemIndex < tileViewList.Count)
                {
                    if (banner.HasFocus())
                    {
                        Tile_FocusGained(tileViewList[LastFocusItemIndex]);
                    }
                    if (DisplayedOnScreen)
                    {
                        TileViewModel tileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                        TileVisibilityChanged(tileViewModel?.Tile, true);
                    }
                }
            }
        }

        /// <summary>
        /// Calls InvokeShow or InvokeHide on the tile; a null tile is only logged.
        /// </summary>
        private void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.DebugC("Content Tile.Show: %s1 (%s2)", tile?.ID, tile?.CurrentElement?.Title);
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.DebugC("Content Tile.Hide: %s1 (%s2)", tile?.ID, tile?.CurrentElement?.Title);
                tile?.InvokeHide();
            }
        }

        /// <summary>
        /// Applies the new content height to every tile view by giving each one the attribute again
        /// and rebinding its model; tile views that are null are skipped.
        /// </summary>
        internal override void OnRelayout()
        {
            base.OnRelayout();

            tileViewAttribute.ViewHeight = StyleData.ContentHeight;

            banner.UnitSizeHeight = StyleData.LayerHeight;
            foreach (var data in tileViewList)
            {
                TileView tileView = data.TileView;
                if (tileView != null)
                {
                    tileView.Attribute = tileViewAttribute;
                    tileView.BindData(data.TileViewModel);
                }
            }

            banner.UpdateLayout();

        }
        /// <summary>
        /// Passes the lookup through to the view model.
        /// </summary>
        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        /// <summary>
        /// Unsubscribes first, then disposes the tile views while the banner still exists, then the
        /// banner, moniker and timer, and runs the base teardown last.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC("OnDestroy");
            vm.RemoveObserver(this);

            banner.KeyEvent -= OnKeyEvent;
            banner.FocusChangedEvent -= OnBannerFocusChangedEvent;
            banner.FocusGained -= OnBannerFocusGained;
            banner.FocusLost -= OnBannerFocusLost;
            Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged -= InputDeviceChanged;

            // Must run before the banner is erased, because it removes each tile view from the
            // banner.
            DisposeItems();

            EraseUtil.DisposeAndEraseComponent(ref banner);
            EraseUtil.DisposeAndEraseComponent(ref moniker);
            EraseUtil.DisposeAndEraseTimer(ref onShowTimer);

            base.OnDestroy();
        }

        /// <summary>
        /// Removes each tile view from the banner and disposes it, then empties the list.
        /// </summary>
        void DisposeItems()
        {
            foreach (BannerTileViewData viewData in tileViewList)
            {
                banner.RemoveItem(viewData.TileView);
                viewData.TileView.DisposeItem();
            }
            tileViewList.Clear();
        }

        /// <summary>
        /// Picks update or create from whether the flat index is already inside the list;
        /// UpdateBannerTile then checks whether the entry found really matches.
        /// </summary>
        void UpdateBannerList(int groupIndex, int itemIndex, TileViewModel tile)
        {
            BannerTileViewData bannerTileViewData = GetBannerTileViewData(groupIndex, itemIndex);
            if (bannerTileViewData != null)
            {
                FSLogger.DebugC("Update BannerView");
                UpdateBannerTile(groupIndex, itemIndex, tile);
            }
            else
            {
                FSLogger.DebugC("Create BannerView");
                CreateBannerTile(groupIndex, itemIndex, tile);

            }
        }

        /// <summary>
        /// Resets the stored focus to the first group and item with offset 0, and moves the banner
        /// to item 0.
        /// </summary>
        internal override void ResetLayerList()
        {
            base.ResetLayerList();
            SetLastFocusIndex(0, 0, 0);
            FSLogger.DebugC(tag + ".ScrollTo");
            banner.FocusedItemIndex = 0;
        }

        /// <summary>
        /// Rebuilds or rebinds a tile view for every model tile in the view model's data list, in
        /// flat order.
        /// </summary>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            FSLogger.DebugC(tag + ".ResetViews" + " data=" + TileUtils.Describe(vm.GetDataList()));

            bool needUpdateOnShowTimer = false;
            // A running show timer is stopped during the rebuild and started again at the end; a
            // stopped one stays stopped.
            if (onShowTimer.IsRunning())
            {
                needUpdateOnShowTimer = true;
                onShowTimer.Stop();
            }

            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);
            IReadOnlyList<IReadOnlyList<TileViewModel>> itemList = vm.GetDataList();
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();

            // The item focus goes back to 0, while the group index and offset are kept.
            SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);


            for (int groupIndex = 0; groupIndex < groupList.Count; groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < itemList[groupIndex].Count; itemIndex++)
                {
                    TileViewModel tile = itemList[groupIndex][itemIndex];

                    // Null tiles are skipped, so no tile view is created for them.
                    if (tile != null)
                    {
                        UpdateBannerList(groupIndex, itemIndex, tile);
                    }
                }
            }
            SetLayerProperty(vm.GetRoot());

            ((Component)banner).UpdateLayout();

            if (needUpdateOnShowTimer)
            {
                OnShowTimerStart();
            }

            FSLogger.DebugC(tag + ".ResetViews done lastFocusGroupIndex " + LastFocusGroupIndex + " lastFocusItemIndex " + LastFocusItemIndex + "");
        }

        /// <summary>
        /// Removes the tile view at the flat index from the banner, unhooks its button handler,
        /// disposes it and drops its list entry; a missing entry does nothing.
        /// </summary>
        void DestroyBannerTile(int groupindex, int itemIndex)
        {
            BannerTileViewData bannerTileViewData = GetBannerTileViewData(groupindex, itemIndex);

            if (bannerTileViewData != null)
            {
                banner.RemoveItem(bannerTileViewData.TileView);

                ViewPluginWrapper viewPluginWrapper = bannerTileViewData.TileView as ViewPluginWrapper;
                if (viewPluginWrapper?.GetButton() != null)
                {
                    viewPluginWrapper.Execute -= ButtonExecute;
                }
                bannerTileViewData.TileView.Dispose();
                bannerTileViewData.TileView = null;
                // The flat index comes from the view model's current counts, so it must be taken
                // while those counts still match tileViewList.
                int bannerDataListIndex = GetBannerDataListIndex(groupindex, itemIndex);

                tileViewList.RemoveAt(bannerDataListIndex);
            }
        }

        /// <summary>
        /// Turns (group, item) into a flat index by adding up the item counts of the earlier groups
        /// and then the item index. With counts 2 and 4, (1, 3) gives 2 + 3 = 5.
        /// </summary>
        private int GetBannerDataListIndex(int groupindex, int itemIndex)
        {
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            IReadOnlyList<IReadOnlyList<TileViewModel>> itemList = vm.GetDataList();
            int index = 0;
            for (int i = 0; i < groupindex; i++)
            {
                index += itemList[i].Count;
            }

            index += itemIndex;
            return index;
        }

        /// <summary>
        /// Builds a ViewPluginWrapper for tile types the plugin manager accepts and an
        /// EmptyTileView for the rest, binds the model, and inserts the view into the banner and
        /// the list at the same flat index so both stay in order.
        /// </summary>
        private void CreateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            TileView tileView = null;
            if (Singleton<ViewPluginManager>.GetInstance().Verification(tile.Type))
            {
                FSLogger.DebugC("Create View");
                tileView = new ViewPluginWrapper(tileViewAttribute);
            }
            else
            {
                tileView = new EmptyTileView(tileViewAttribute);
            }
            tileView.Attribute = tileViewAttribute;
            tileView.TileType = tile.Type;
            tileView.BindData(tile);
            (tileView as ViewPluginWrapper)?.UpdateDummyResource(false);

            // Only wrappers that have a button get ButtonExecute; DestroyBannerTile removes it
            // with the same check.
            if ((tileView as ViewPluginWrapper)?.GetButton() != null)
            {
                (tileView as ViewPluginWrapper).Execute += ButtonExecute;
            }

            int insertIndex = GetBannerDataListIndex(groupIndex, itemIndex);
            banner.InsertItem(insertIndex, tileView);

            BannerTileViewData viewData = new BannerTileViewData(groupIndex, itemIndex, tileView, tile);
            tileViewList.Insert(insertIndex, viewData);

            FSLogger.DebugC("CreateBannerTile groupIndex = %d1, itemIndex = %d2, tile = %s1, InsertIndex = %d3", groupIndex, itemIndex, tile.Tile?.ID, insertIndex);
        }

        /// <summary>
        /// Creates the moniker text only when the title type is "moniker" and its height is above
        /// 0; otherwise moniker stays null.
        /// </summary>
        private void CreateaMoniker(LayerViewStyleData.TitleStyleData titleData)
        {
            if (titleData.Type != "moniker" || titleData.Height <= 0)
            {
                return;
            }

            moniker = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "moniker",
                Text = titleData.Title,
                UnitSizeHeight = titleData.Height,
                PointSize = Constant.T16,
                TextWeight = "QuavilorOneUI_600",
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Bottom,
                Padding = new Extents(0, 30, 0, 0)
            };

            moniker.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToContentSize;
            moniker.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
            layerBg.Add(moniker);
        }

        /// <summary>
        /// A tile button acts like Enter: it clicks the banner's focused item if that index is
        /// inside the list.
        /// </summary>
        void ButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            int index = (int)banner.FocusedItemIndex;
            if (tileViewList.Count > index && index >= 0)
            {
                ItemClick(tileViewList[index]);
            }
            else
            {
                FSLogger.ErrorC($"Index Error. tileViewList.Count : {tileViewList.Count}, index : {index} ");
            }
        }

        /// <summary>
        /// Stops the timer, lets the base swap out, marks the next focus as first again, and
        /// detaches the layer background.
        /// </summary>
        internal override void SwapOut()
        {
            using (new CheckTime("ContentLayerView SwapOut"))
            {
                onShowTimer.Stop();
                base.SwapOut();
                isFirst = true;
                layerBg.Unparent();
            }
        }

        /// <summary>
        /// When the base accepts the change, the focused tile is shown or hidden to match
        /// DisplayedOnScreen.
        /// </summary>
        internal override bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            bool result = base.NotifyVisibilityChange(tile, visible);

            if (result && tileViewList.Count > LastFocusItemIndex)
            {
                TileViewModel tileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                TileVisibilityChanged(tileViewModel?.Tile, DisplayedOnScreen);
            }

            return result;
        }

        /// <summary>
        /// Starts the show timer again from a stopped state, then gives the banner the stored focus
        /// index, or sets the stored item index to 0 if it is now past the end of the list.
        /// </summary>
        internal override void SwapIn()
        {
            using (new CheckTime("ContentLayerView SwapIn"))
            {
                base.SwapIn();
                if (onShowTimer.IsRunning())
                {
                    onShowTimer.Stop();
                }
                OnShowTimerStart();

                if (tileViewList.Count > LastFocusItemIndex)
                {
                    banner.FocusedItemIndex = (uint)LastFocusItemIndex;
                }
                else
                {
                    SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);
                }
            }
        }

        /// <summary>
        /// Reports the stored group, item and offset as the list position.
        /// </summary>
        public override ListViewModel.Position GetListPosition()
        {
            return new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }

        /// <summary>
        /// Always passes false for isPrecreation to the base, then adds the tile view and relays
        /// out the banner.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            FSLogger.DebugC(tag + ".OnInsertTile " + groupIndex + ", " + itemIndex);
            base.OnInsertTile(groupIndex, itemIndex, tile, false);
            CreateBannerTile(groupIndex, itemIndex, tile);
            banner.UpdateLayout();
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void SetLayerProperty(Tile parentTile)
        {
            base.SetLayerProperty(parentTile);
        }

        /// <summary>
        /// Returns the entry at the flat index, or null when that index is past the end of the
        /// list; it does not check that the entry's indexes match.
        /// </summary>
        private BannerTileViewData GetBannerTileViewData(int groupIndex, int itemIndex)
        {
            int bannerIndex = GetBannerDataListIndex(groupIndex, itemIndex);

            FSLogger.DebugC("BannerIndex = %d1, tileViewList.Count = %d2", bannerIndex, tileViewList.Count);
            if (bannerIndex < tileViewList.Count)
            {
                return tileViewList[bannerIndex];
            }
            return null;
        }

        /// <summary>
        /// Creates the tile view again when the entry at the flat index has other indexes or
        /// another tile type; otherwise it rebinds the new model in place.
        /// </summary>
        private void UpdateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            BannerTileViewData bannerTileViewData = GetBannerTileViewData(groupIndex, itemIndex);

            if (bannerTileViewData == null)
            {
                return;
            }

            if (bannerTileViewData.GroupIndex != groupIndex ||
                bannerTileViewData.ItemIndex != itemIndex ||
                bannerTileViewData.TileViewModel?.Type != tile.Type)
            {
                FSLogger.DebugC("Re-create BannerView");

                DestroyBannerTile(groupIndex, itemIndex);
                CreateBannerTile(groupIndex, itemIndex, tile);

                banner.UpdateLayout();
            }
            else
            {
                FSLogger.DebugC("Update BannerView");
                if (bannerTileViewData.TileView != null)
                {
                    bannerTileViewData.TileView.BindData(tile);
                    bannerTileViewData.TileView.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// A Refresh event starts the show timer if it is not already running.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC(tag + ".OnNotify " + args.ToString());
            base.OnNotify(args);
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.Refresh:
                    if (!onShowTimer.IsRunning())
                    {
                        OnShowTimerStart();
                    }
                    break;
            }
        }
        /// <summary>
        /// After the base update, the banner tile is rebound or created again to match.
        /// </summary>
        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC(tag + ".OnUpdateItem " + groupIndex + ", " + itemIndex + "");
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            UpdateBannerTile(groupIndex, itemIndex, tile);
        }

        /// <summary>
        /// After the base removal, the banner tile is destroyed and the banner is laid out again.
        /// </summary>
        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC(tag + ".OnRemoveItem " + groupIndex + ", " + itemIndex + "");
            base.OnRemoveItem(groupIndex, itemIndex);
            DestroyBannerTile(groupIndex, itemIndex);
            banner.UpdateLayout();
        }

        /// <summary>
        /// Returns true if the banner already has focus; otherwise it focuses the banner only when
        /// there are tiles and announces List as the focus state. It returns false when the banner
        /// is missing or empty.
        /// </summary>
        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            FSLogger.DebugC(" TrySetFocus");
            if (banner == null)
            {
                return false;
            }

            if (banner.HasFocus())
            {
                return true;
            }

            if (tileViewList.Count > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(banner);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusStateChangeEvent, new FocusState(FocusType.List));
                return true;
            }

            return false;
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        /// <summary>
        /// Returns -1, meaning this layer gives no horizontal focus position.
        /// </summary>
        internal override int GetFocusedItemPositionX()
        {
            return -1;
        }

        public override ComponentBase BaseComponent()
        {
            return banner;
        }

        /// <summary>
        /// A banner that is not yet created counts as not focused.
        /// </summary>
        internal override bool HasFocus()
        {
            return banner?.HasFocus() ?? false;
        }

        /// <summary>
        /// Looks up the tile at the stored group and item index; it is null if the model has none
        /// there.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            return vm.GetTileViewModel(LastFocusGroupIndex, LastFocusItemIndex)?.Tile;
        }

        /// <summary>
        /// Clears the layer's Focused flag and tells both the tile view and the tile that focus was
        /// lost; it does nothing if the model lookup returns null.
        /// </summary>
        private void Tile_FocusLost(BannerTileViewData data)
        {
            TileViewModel tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (tileViewModel != null)
            {
                FSLogger.InfoC("tile=%s1", tileViewModel.Tile?.ID);
                Focused = false;
                data.TileView.OnUnfocused(tileViewModel, false);
                tileViewModel.Tile?.InvokeUnfocused();
            }
        }

        /// <summary>
        /// Sets the TTS text for the tile view's focus. On the first focus after the banner gained
        /// focus, a single tile uses the GETTING_LIST mode and more tiles use the LIST mode with
        /// the total count; later focus moves always use GETTING_LIST.
        /// </summary>
        private void Tile_FocusGained(BannerTileViewData data)
        {
            TileViewModel tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (tileViewModel != null)
            {
                FSLogger.InfoC("tile=%s1", tileViewModel.Tile?.ID);
                if (isFirst)
                {
                    int totalCount = vm.GetTotalCount();
                    if (totalCount == 1)
                    {
                        ttsData.SetTTSData(TtsPlayer.Mode.GETTING_LIST);
                        data.TileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, ttsData));
                    }
                    else
                    {
                        TTSItemData itemData = new TTSItemData(false, totalCount);
                        ttsData.SetTTSData(TtsPlayer.Mode.LIST, itemData);
                        data.TileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, ttsData));
                    }
                    isFirst = false;
                }
                else
                {
                    ttsData.SetTTSData(TtsPlayer.Mode.GETTING_LIST);
                    data.TileView.OnFocused(tileViewModel, MakeTTS.MakeTtsString(tileViewModel, ttsData));
                }
                Focused = true;
                tileViewModel.Tile?.InvokeFocused();
            }
        }
    }
}
