/*
 * Builds and runs a horizontal tab bar layer: a stack of layouts (background colour band, bottom
 * gradient, highlighted tab container) with an FSNList of tabs inside it. CreateViews must run
 * first, because every other method here uses the layouts and list it creates. Inserting or
 * removing a tile and resetting the views each recompute the list width from the current item
 * count. Clicks, Execute events and focus changes lead to RequestTabChange, which records the last
 * focus, updates CurrentState.CurrentTabTile and broadcasts the tab change. OnDestroy releases the
 * layouts this class declares before the base class cleans up.
 */
using Newtonsoft.Json.Linq;

using Tizen.TV.Broadcast;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.NUI.BaseComponents.View;
using Key = Tizen.NUI.Key;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class TabNListLayerView : NListBaseLayerView
    {
        /// <summary>
        /// Layer type key that GetLayerType returns for this view.
        /// </summary>
        public static readonly string TYPE = "tablist";

        /// <summary>
        /// Unit size of one tab, used both for the list's starting size and for the width formula
        /// in UpdateListUnitWidth.
        /// </summary>
        private static UnitSize itemSize = new UnitSize(23, 7);

        private Layout baseLayout = null;

        private Layout gradientLayout = null;  // To make the gradient to the tab

        private Layout gradientBaseLayout = null;

        private Layout baseBgLayout = null;

        private Layout bgLayout = null;  // Background for tab area

        private Layout baseTabListLayout = null;  // make emphasizes the specific area in the tab, Container of tabListLayout

        private Layout tabListLayout = null;  // Area that graphically displays a tab that is currently active

        public TabNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "tablist_" + Serial;
        }

        /// <summary>
        /// Factory that builds a tab list layer for the given view model.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new TabNListLayerView(vm);
        }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);

            // Root of this layer's layout tree; its height comes from StyleData.LayerHeight and
            // its width follows its children.
            layerBg = new Layout(LayoutTypes.VBox)
            {
                Name = "layerBg",
                UnitSizeHeight = StyleData.LayerHeight
            };
            layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseUnitSize;
            parentLayout.Add(layerBg);

            baseLayout = new Layout(LayoutTypes.VBox)
            {
                Name = "baseLayout"
            };
            baseLayout.LayoutParam.ItemGap = 0;
            baseLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            baseLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            layerBg.Add(baseLayout);

            baseBgLayout = new Layout(LayoutTypes.FromXY)
            {
                Name = "baseBgLayout"
            };
            baseBgLayout.LayoutParam.Padding.Top = 24;
            baseBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            baseBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            baseLayout.Add(baseBgLayout);

            BackgroundView.BackgroundExtension background = null;
            // The background resource may be null, and then the default colour chip and the
            // default gradient image below are kept.
            BackgroundUtil.GetBackgroundResource(vm.GetRoot(), out background);

            bgLayout = new Layout(LayoutTypes.FromXY)
            {
                Name = "bgLayout",
                ThemeBackgroundColorChip = "CC_BG1298",
                UnitSizeHeight = 92
            };
            // change bg layout resource
            if (background != null)
            {
                // The dim colour chip wins over the plain colour chip, and each is used only if
                // ColorChipTable knows it; otherwise "CC_BG1298" stays.
                if (ColorChipTable.Instance.ExistColorChip(background.bg_dim_colorchip))
                {
                    bgLayout.ThemeBackgroundColorChip = background.bg_dim_colorchip;
                }
                else if (ColorChipTable.Instance.ExistColorChip(background.bg_colorchip))
                {
                    bgLayout.ThemeBackgroundColorChip = background.bg_colorchip;
                }
            }
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseUnitHeightSize;
            bgLayout.LayoutParam.Align = Aligns.Bottom;
            baseBgLayout.Add(bgLayout);

            gradientBaseLayout = new Layout(LayoutTypes.FromXY)
            {
                Name = "tabGradientBaseLayout"
            };
            gradientBaseLayout.LayoutParam.Padding.Top = 1;
            baseLayout.Add(gradientBaseLayout);

            // Uses the background's bottom gradient URL unless it is null, empty or whitespace,
            // and otherwise the config's top-banner gradient.
            gradientLayout = new Layout(LayoutTypes.FromXY)
            {
                Name = "tabGradientLayout",
                BackgroundImage = !string.IsNullOrWhiteSpace(background?.gradient_bottom_url) ?
                                    background.gradient_bottom_url : VPGUIConfig.TOPBANNER_BOTTOM_GRADIENT,
                UnitSizeHeight = 23
            };
            gradientLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            gradientLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseUnitHeightSize;
            gradientBaseLayout.Add(gradientLayout);

            baseTabListLayout = new Layout(LayoutTypes.FromXY)
            {
                Name = "baseTabListLayout"
            };
            baseTabListLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            baseTabListLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            baseTabListLayout.LayoutParam.Padding.Top = StyleData.ListTopPadding;
            baseTabListLayout.LayoutParam.Align = Aligns.BottomBegin;

            // The left padding equals the folded sidebar width, so the tabs start to the right of
            // it.
            baseTabListLayout.LayoutParam.Padding.Left = VPGUIConfig.SIDEBAR_FOLDED_WIDTH;
            layerBg.Add(baseTabListLayout);

            // The 72x8 size is only a start; UpdateListUnitWidth resizes the width to fit the tabs
            // once any exist.
            tabListLayout = new Layout(LayoutTypes.FromXY)
            {
                Name = "tabListLayout",
                UnitSize = new UnitSize(72, 8),
            };
            tabListLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseUnitSize;
            tabListLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseUnitSize;
            tabListLayout.LayoutParam.Align = Aligns.BottomBegin;
            tabListLayout.BackgroundImage = Globals.BASE_PATH + "/shared/res/2k_home_i_bg_tab.9.png";
            baseTabListLayout.Add(tabListLayout);

            // With LoopMode.Stop, focus does not wrap from the last tab to the first; the list
            // starts at the size of one tab.
            baseList = new FSNList(bridge, LoopMode.Stop)
            {
                Name = LogTag + ".tablist",
                UnitSize = new UnitSize(itemSize.Width, itemSize.Height),
                IsItemForFastScroll = true,
                GroupUnitGap = 0,
                ColumnUnitGap = StyleData.ItemGap
            };
            // FixedFocus is turned off on the bridge's list info before the list is used.
            bridge.ListInfo.FixedFocus = false;
            baseList.ItemFocusScaleValue = StyleData.FocusedScale;
            // Widens the clipping area by a fixed 8 units above and below the list, with nothing
            // added on the left or right.
            baseList.ExpandingClippingArea = new ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Tizen.NUI.Extents(0, 0, 8, 8)
            };
            baseList.ItemClickEvent += OnItemClickEvent;
            baseList.ListEvent += OnListEvent;
            baseList.KeyEvent += OnKeyEvent;
            tabListLayout.Add(baseList);
            baseList.CreateListVisibilityTracker();
            // Applies the portrait or landscape adjustments to the views that were just built.
            UpdateLayout();
        }

        /// <summary>
        /// Acts only on key presses whose name is "Down", whose state is Down and whose Time is not
        /// zero; events with Time 0 and all other keys go straight to the base handler.
        /// </summary>
        protected override bool ProcessKeyEvent(object source, KeyEventArgs e)
        {
            FSLogger.InfoC("ProcessKeyEvent State [%s1] , KeyPressedName [%s2]",
                FSLogger.GetEnumName(e.Key.State), e.Key.KeyPressedName);
            if (e.Key.Time != 0 && e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Down")
            {
                int prvGroupIndex;
                int prvItemIndex;
                baseList.GetFocusedItemIndex(out prvGroupIndex, out prvItemIndex);
                FSLogger.InfoC("GetFocusedItemIndex %d1 , %d2", prvGroupIndex, prvItemIndex);
                // Finds the tile of the focused tab; a null tile or missing UiExtension skips the
                // service call.
                TileViewModel tile = vm.GetTileViewModel(prvGroupIndex, prvItemIndex);
                // The service call needs an "auto_play_tab" entry that converts to true, and a
                // ready "VideoPositionChange" service.
                if (tile?.CurrentElement?.UiExtension != null &&
                    tile.CurrentElement.UiExtension.TryGetValue("auto_play_tab", out var auto_play_tab) &&
                    auto_play_tab.ToObject<bool>())
                {
                    if (ServiceManager.GetInstance().IsServiceReady("VideoPositionChange"))
                    {
                        //No delegate is required in this reply case as it deals with launch only.
                        ServiceManager.GetInstance().InvokeService("VideoPositionChange", null, null);
                    }
                }
            }

            // The base handler runs for every key, whether or not the service was invoked.
            return base.ProcessKeyEvent(source, e);
        }

        /// <summary>
        /// The width is recomputed after the base inserts the tile, so the new item is counted.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            base.OnInsertTile(groupIndex, itemIndex, tile, isPrecreation);
            UpdateListUnitWidth();
        }

        /// <summary>
        /// The width is recomputed after the base removes the item, so the count is already
        /// smaller.
        /// </summary>
        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            base.OnRemoveItem(groupIndex, itemIndex);
            UpdateListUnitWidth();
        }

        /// <summary>
        /// "Click" activates the tab and moves home focus to the runner; "Execute" moves list
        /// focus; any other type is ignored.
        /// </summary>
        protected override void OnItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            FSLogger.InfoC("[%s1].%s2 Group = %d1, item = %d2",
                e.GroupIndex, e.ItemIndex, tag, e.Type);

            if (e.Type == "Click")
            {
                ItemClick(e.GroupIndex, e.ItemIndex);
                // If focus moves to a tab, it will be moved to the runner.
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetFocusToHome,
                    new ViewEventArgs(SetFocusToPageType.Runner, true));
            }
            else if (e.Type == "Execute")
            {
                // RemoteType is incorrect when pressing a tab with a mouse or touch.
                // Therefore, it is necessary to set it temporarily.
                KeyChecker.GetInstance().LastInputRemoteType = CoBA.BPI.RemoteType.Normal;

                // The focused index is updated and the last focus is stored before
                // ListFocusChange, which goes on to RequestTabChange with animation.
                UpdateFocusedItemIndex(e.GroupIndex, e.ItemIndex);
                SetLastFocusIndex(e.GroupIndex, e.ItemIndex, LastFocusOffset);
                ListFocusChange(e.GroupIndex, e.ItemIndex);

                ModeChangeByMouseTouch();
            }
        }

        public override void ResetViews(bool needDefaultFocus = true,
                                        TileViewModel defaultFocus = null,
                                        bool withControlBridge = false)
        {
            // After the base rebuilds the views the data count may be different, so the width is
            // recomputed.
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);
            FSLogger.InfoC("%s1.ResetViews data=%s2", tag, TileUtils.Describe(vm.GetDataList()));
            UpdateListUnitWidth();
        }

        internal override void ResetLayerList()
        {
            // After the base reset, last focus is restored to the current tab tile's position; it
            // is left alone if there is no current tab or GetPosition returns null.
            base.ResetLayerList();
            if (CurrentState.CurrentTabTile != null)
            {
                ListViewModel.Position pos = vm.GetPosition(CurrentState.CurrentTabTile);
                if (pos != null)
                {
                    SetLastFocusIndex(pos.Group, pos.Item, LastFocusOffset);
                }
            }
        }

        /// <summary>
        /// Only group 0 is counted. Width = tabs × 23 + gaps between tabs; for example 3 tabs with
        /// an ItemGap of 2 give 69 + 4 = 73, and the container becomes 74. With zero tabs the sizes
        /// are left as they were and only layerBg is laid out again.
        /// </summary>
        private void UpdateListUnitWidth()
        {
            int itemCount = bridge.GetItemCount(0);

            FSLogger.InfoC("tablist ItemCount : %d1", itemCount);
            if (itemCount > 0)
            {
                baseList.UnitSize = new UnitSize(itemSize.Width * itemCount + (StyleData.ItemGap * (itemCount - 1)), itemSize.Height);
                tabListLayout.UnitSizeWidth = baseList.UnitSize.Width + 1;
            }

            layerBg.UpdateLayout();
        }

        /// <summary>
        /// Portrait mode removes the 24-unit top padding and hides the gradient; landscape restores
        /// both. Heights and paddings are then read again from StyleData, and child layouts are
        /// updated before parentLayout.
        /// </summary>
        private void UpdateLayout()
        {
            FSLogger.DebugC();
            // Default layout is landscape
            // If needed UI will be updated if data is portrait
            if (CurrentState.PortraitMode)
            {
                baseBgLayout.LayoutParam.Padding.Top = 0;
                gradientLayout.Hide();
            }
            else
            {
                baseBgLayout.LayoutParam.Padding.Top = 24;
                gradientLayout.Show();
            }
            layerBg.UnitSizeHeight = StyleData.LayerHeight;
            layerBg.UpdateLayout();

            baseTabListLayout.LayoutParam.Padding.Top = StyleData.ListTopPadding;
            baseTabListLayout.UpdateLayout();
            parentLayout.UpdateLayout();
        }

        /// <summary>
        /// With IsInitTabIndex set, last focus is still stored but CurrentTabTile is kept; a null
        /// tile also keeps it.
        /// </summary>
        public void RequestTabChange(int groupIndex, int itemIndex, bool withAni = false, bool IsInitTabIndex = false)
        {
            SetLastFocusIndex(groupIndex, itemIndex, LastFocusOffset);
            Tile targetTile = vm.GetTileViewModel(groupIndex, itemIndex)?.Tile;

            if (targetTile != null)
            {
                if (!IsInitTabIndex)
                {
                    CurrentState.CurrentTabTile = targetTile;
                }
            }

            // Sends "3000" on low- or mid-performance models and "1500" on all others.
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BreakEventManager,
                new ViewEventArgs("BreakEventManager",
                (VPGUIConfig.LOW_PERF_MODEL || VPGUIConfig.MID_PERF_MODEL) ? "3000" : "1500"));

            // Only itemIndex goes into the scroll event; the group index is not passed on.
            ScrollViewEventHandler.GetInstance().SendDataEvent(
                ScrollViewEvent.TabFocusChanged,
                new ScrollViewEventArgs(itemIndex, withAni));
        }

        /// <summary>
        /// Any focus change in the list also requests an animated tab change after the base
        /// handling.
        /// </summary>
        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            base.ListFocusChange(groupIndex, itemIndex);
            RequestTabChange(groupIndex, itemIndex, true);
        }

        internal override string GetLayerType() => TYPE;

        /// <summary>
        /// Runs the base relayout first, then applies this layer's portrait or landscape settings.
        /// </summary>
        internal override void OnRelayout()
        {
            FSLogger.DebugC();
            base.OnRelayout();
            UpdateLayout();
        }

        /// <summary>
        /// The layouts declared here are released before base.OnDestroy runs.
        /// </summary>
        public override void OnDestroy()
        {
            EraseUtil.DisposeAndErase(ref baseLayout);
            EraseUtil.DisposeAndErase(ref baseBgLayout);
            EraseUtil.DisposeAndErase(ref bgLayout);
            EraseUtil.DisposeAndErase(ref gradientBaseLayout);
            EraseUtil.DisposeAndErase(ref gradientLayout);
            EraseUtil.DisposeAndErase(ref baseTabListLayout);
            EraseUtil.DisposeAndErase(ref tabListLayout);
            base.OnDestroy();
        }
    }
}
