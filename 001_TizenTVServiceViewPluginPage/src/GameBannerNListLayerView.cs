/*
 * Builds and runs a TV page layer that shows a horizontal game banner list over a two-part
 * background, with an optional fixed-area tile placed beside the list in the same horizontal row.
 * CreateLayerView assembles the background from JSON settings on the root element, then
 * UpdateContentBGLayout builds the row containers and CheckListStatus creates the list inside
 * them. Events from the view model (subscribed in Start and removed in Stop) and ResetViews add,
 * refresh or remove the fixed area, and they move the list into whichever container is current.
 * Focus moves between the list and the fixed area through key handlers and the one-shot
 * skipResetFirstFocusOnGroup flag. Padding, heights and an optional layer title are matched to
 * StyleData on style, rotation and focus changes, and a show-timer callback is enabled by
 * enableOnShowTimerTick.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Layer view for the "gamebannerlist" layer type; it also receives show-timer ticks through
    /// IOnShowTimerListener.
    /// </summary>
    internal class GameBannerNListLayerView : NListBaseLayerView, IOnShowTimerListener
    {
        /// <summary>
        /// Value returned by GetLayerType for this layer.
        /// </summary>
        public static readonly string TYPE = "gamebannerlist";

        /// <summary>
        /// Container for the list when a fixed area is used; it fills the rest of the flex row. It
        /// exists only while vm.UsingFixedArea is true.
        /// </summary>
        private Layout layerListBackground = null;
        /// <summary>
        /// Container that holds the fixed-area tile and sizes to fit it. It exists only while
        /// vm.UsingFixedArea is true and comes before layerListBackground in the row.
        /// </summary>
        private Layout fixedAreaBGLayout = null;
        /// <summary>
        /// Horizontal flex row inside layerBgTop. It holds the list directly, or the fixed-area
        /// container followed by layerListBackground. BaseComponent returns it.
        /// </summary>
        protected Layout flexHLayout = null;

        /// <summary>
        /// True only while OnRelayout runs, so focus handlers that relayout during that time pass
        /// false to ParentUpdateLayout.
        /// </summary>
        private bool changingAngle = false;

        private FSFixedArea fixedArea = null;

        /// <summary>
        /// One-shot flag, cleared by every call to ResetFirstFocusOnGroup. While it is set and a
        /// fixed area is used, that call skips the base reset.
        /// </summary>
        private bool skipResetFirstFocusOnGroup = false;

        // for native title
        private Layout layerTitleLayout = null;
        /// <summary>
        /// Text box inside layerTitleLayout. It is created only for the "layerwithgroup" title
        /// type.
        /// </summary>
        private TextBox layerTitle = null;

        /// <summary>
        /// Transparent upper band that contains flexHLayout; its height comes from the layer JSON.
        /// </summary>
        private Layout layerBgTop = null;
        /// <summary>
        /// Coloured band below layerBgTop that fills the rest of layerBg. ListFocusLost resets its
        /// opacity to 1.
        /// </summary>
        private Layout layerBgBottom = null;

        /// <summary>
        /// Gate read by OnShowTimerTick. OnShowTimerStart sets it and SwapOut clears it.
        /// </summary>
        private bool enableOnShowTimerTick = false;

        public GameBannerNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            FSLogger.InfoC("GameBannerNListLayerView");

            SyncRow = true;
        }

        /// <summary>
        /// Hides the base factory, so this layer type builds this class; description is not used.
        /// </summary>
        new public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new GameBannerNListLayerView(vm);
        }

        protected override void CreateLayerView()
        {
            using var check = new CheckTime("CreateLayerView");

            base.CreateLayerView();

            layerBg = new Layout(LayoutTypes.Linear)
            {
                Name = "GameBannerNListLayerViewLayerBG",
            };
            layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            layerBg.LayoutParam.Padding.Left = 0;
            layerBg.LayoutParam.Padding.Right = 0;
            layerBg.LayoutParam.Padding.Top = 0;
            layerBg.LayoutParam.Padding.Bottom = 0;
            layerBg.LayoutParam.ItemGap = 0;
            // layerBg is treated as 100 height units, split between the top band and the bottom
            // band below.
            layerBg.UnitSizeHeight = 100;

            // Null-conditional access, so JsonString is null when there is no root or no current
            // element.
            string JsonString = vm.GetRoot() ?.CurrentElement?.UiExtensionObject;

            // The defaults of 34 and 30 apply whenever the parser returns null for the key.
            int height = JsonMap.ParseGetValueInt(JsonString, "layer_height") ?? 34;
            int portraitHeight = JsonMap.ParseGetValueInt(JsonString, "portrait_layer_height") ?? 30;

            // The top band height is chosen by orientation only here, when the band is created.
            // Example: landscape with no "layer_height" gives 34.
            layerBgTop = new Layout()
            {
                Name = "GameBannerNListLayerViewLayerBGTop",
                UnitSizeHeight = CurrentState.PortraitMode ? portraitHeight : height,
                BackgroundColor = Color.Transparent
                
            };
            layerBgTop.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            // The bottom band takes the rest: with a top of 34 it is 100 - 34 = 66 high at Y 34;
            // in portrait with the default 30 it is 70 high at Y 30.
            layerBgBottom = new Layout()
            {
                Name = "GameBannerNListLayerViewLayerBGBottom",
                UnitSizeHeight = layerBg.UnitSizeHeight - layerBgTop.UnitSizeHeight,
                UnitSizeWidth = VPGUIConfig.WINDOW_UNIT_WIDTH,
                UnitPositionX = 0,
                UnitPositionY = layerBgTop.UnitSizeHeight
            };

            // Order of precedence: a named colour chip that exists in the chip table, then a hex
            // colour string, then the fixed fallback colour. Any exception here also falls back to
            // that same colour.
            try
            {
                string bgColorchip = JsonMap.ParseGetValueStr(JsonString, "background_colorchip");
                if (!string.IsNullOrWhiteSpace(bgColorchip) && UIFW.UIConfig.ColorChipTable.Instance.ExistColorChip(bgColorchip))
                {
                    layerBgBottom.ThemeBackgroundColorChip = bgColorchip;
                }
                else
                {
                    var bgColor = JsonMap.ParseGetValueStr(JsonString, "background_color_hex");
                    if (!string.IsNullOrWhiteSpace(bgColor))
                    {
                        layerBgBottom.BackgroundColor = new Color(bgColor);
                    }
                    else
                    {
                        layerBgBottom.BackgroundColor = new Color("#170A19");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                layerBgBottom.BackgroundColor = new Color("#170A19");
            }

            // The top band is added to the linear flow. The bottom band is attached instead and
            // uses the explicit UnitPositionY set above.
            layerBg.Add(layerBgTop);
            layerBg.Attach(layerBgBottom);

            // Order matters: UpdateContentBGLayout needs layerBgTop to exist, and CheckListStatus
            // needs the containers it builds so that GetListBgLayout returns a parent for the new
            // list.
            UpdateContentBGLayout();
            CheckListStatus();

            parentLayout.Add(layerBg);

            // refresh fixed area
            if (vm.UsingFixedArea)
            {
                CreateFixedArea();
            }
            else
            {
                DestroyFixedArea();
            }

            baseList.CreateListVisibilityTracker();

            layerBg.UpdateLayout();
        }

        /// <summary>
        /// Can be called repeatedly. It creates flexHLayout once, creates or disposes the
        /// fixed-area containers to match vm.UsingFixedArea, then adds the list to the current list
        /// container.
        /// </summary>
        private void UpdateContentBGLayout()
        {
            if (flexHLayout == null)
            {
                // create further layout for list
                flexHLayout = new Layout(LayoutTypes.Flex) { Name = "flexHLayout" };
                flexHLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;
                flexHLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                flexHLayout.UnitSizeHeight = StyleData.LayerHeight;
                flexHLayout.LayoutParam.Padding.Left = 0;
                flexHLayout.LayoutParam.Padding.Right = 0;
                flexHLayout.LayoutParam.Padding.Top = 0;
                flexHLayout.LayoutParam.Padding.Bottom = 0;
                flexHLayout.LayoutParam.ItemGap = 0;
                // Requires layerBgTop, which CreateLayerView creates before the first call.
                layerBgTop!.Add(flexHLayout);
            }

            // With a fixed area, the row holds fixedAreaBGLayout (fit to its children) and then
            // layerListBackground (fill to parent), so the list gets the width the fixed tile
            // leaves.
            if (vm.UsingFixedArea)
            {
                if (fixedAreaBGLayout == null)
                {
                    fixedAreaBGLayout = new Layout(LayoutTypes.Linear) { Name = "fixedAreaBGLayout" };
                    fixedAreaBGLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
                    fixedAreaBGLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                    fixedAreaBGLayout.UnitSizeHeight = StyleData.LayerHeight;
                    fixedAreaBGLayout.LayoutParam.Padding.Left = 0;
                    fixedAreaBGLayout.LayoutParam.Padding.Right = 0;
                    fixedAreaBGLayout.LayoutParam.Padding.Top = 0;
                    fixedAreaBGLayout.LayoutParam.Padding.Bottom = 0;
                    fixedAreaBGLayout.LayoutParam.ItemGap = 0;
                    flexHLayout.Add(fixedAreaBGLayout);
                }

                if (layerListBackground == null)
                {
                    layerListBackground = new Layout(LayoutTypes.Linear) { Name = "LayerListBackground" };
                    layerListBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    layerListBackground.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                    layerListBackground.UnitSizeHeight = StyleData.LayerHeight;
                    layerListBackground.LayoutParam.Padding.Left = 0;
                    layerListBackground.LayoutParam.Padding.Right = 0;
                    layerListBackground.LayoutParam.Padding.Top = 0;
                    layerListBackground.LayoutParam.Padding.Bottom = 0;
                    layerListBackground.LayoutParam.ItemGap = 0;
                    layerListBackground.KeyEvent += LayerListBackgroundKeyEvent;
                    flexHLayout.Add(layerListBackground);
                }
            }
            else
            {
                // The key handler is removed before the container is disposed.
                if (layerListBackground != null)
                {
                    layerListBackground.KeyEvent -= LayerListBackgroundKeyEvent;
                }

                EraseUtil.DisposeAndErase(ref layerListBackground);
                EraseUtil.DisposeAndErase(ref fixedAreaBGLayout);
            }

            // Puts the list into flexHLayout or layerListBackground. Nothing is added when the
            // list does not exist yet or no container is available.
            Layout listBGLayout;
            if (baseList != null && (listBGLayout = GetListBgLayout()) != null)
            {
                listBGLayout.Add(baseList);
            }
        }

        /// <summary>
        /// Handles keys on the list container. On key down, Left in left-to-right UI or Right in
        /// right-to-left UI tries to move focus to the fixed area. It consumes the key only when
        /// the fixed area accepts focus; otherwise it returns false and the key goes on. The skip
        /// flag is set even when focus fails, and the next ResetFirstFocusOnGroup clears it.
        /// </summary>
        private bool LayerListBackgroundKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC($"keyname = {e.Key.KeyPressedName}");

                switch (e.Key.KeyPressedName)
                {
                    case "Right":
                    case "Left":

                        if ((SystemProperty.Instance.UIDirection == FLUX.UIDirection.LTR && e.Key.KeyPressedName == "Left") ||
                           (SystemProperty.Instance.UIDirection == FLUX.UIDirection.RTL && e.Key.KeyPressedName == "Right"))
                        {
                            if (vm.UsingFixedArea)
                            {
                                skipResetFirstFocusOnGroup = true;
                                if (fixedArea?.TrySetFocus() == true)
                                {
                                    LastFocusToFixedArea = true;
                                    return true;
                                }
                            }
                        }
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Key-down events for Up with a non-zero time send TopBannerMorphing and are consumed.
        /// Every other key, and events with a zero time, go to the base handler.
        /// </summary>
        protected override bool ProcessKeyEvent(object source, View.KeyEventArgs e)
        {
            FSLogger.InfoC($"ProcessKeyEvent State [{FSLogger.GetEnumName(e.Key.State)}] , KeyPressedName [{e.Key.KeyPressedName}]");

            if (e.Key.Time != 0 && e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.TopBannerMorphing, null);
                        return true;
                }
            }

            return base.ProcessKeyEvent(source, e);
        }

        /// <summary>
        /// The fixed area gets focus first when the layer is in its initial state or last had focus
        /// on the fixed area. If it refuses, or no fixed area is used, the base focus logic runs.
        /// </summary>
        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            if (GetInitState() || LastFocusToFixedArea)
            {
                if (vm.UsingFixedArea)
                {
                    if (fixedArea?.TrySetFocus() == true)
                    {
                        return true;
                    }
                }
            }

            return base.TrySetFocus(focusType, preFocusPositionX );
        }

        /// <summary>
        /// Runs when the fixed area reports its return key. It calls base.TrySetFocus directly,
        /// because the override would send focus straight back to the fixed area while
        /// LastFocusToFixedArea is set. The skip flag stops the fixed area's focus-lost path from
        /// resetting the list's first focus.
        /// </summary>
        private void ReturnKey()
        {
            skipResetFirstFocusOnGroup = true;
            base.TrySetFocus(SetFocusType.AutoFocus);
        }

        /// <summary>
        /// Add and Destroy both detach the list first so it can be re-added to the new container.
        /// On Destroy the tile is disposed before its containers are removed. On Add the containers
        /// are built first, because CreateFixedArea needs fixedAreaBGLayout.
        /// </summary>
        private void ChangedFixedAreaData(MultiLayerViewModel.FixedAreaEvent fixedAreaEvent)
        {
            switch (fixedAreaEvent)
            {
                case MultiLayerViewModel.FixedAreaEvent.Destroy:
                case MultiLayerViewModel.FixedAreaEvent.Add:
                    baseList?.Unparent();

                    if (fixedAreaEvent == MultiLayerViewModel.FixedAreaEvent.Destroy)
                    {
                        DestroyFixedArea();
                        UpdateContentBGLayout();
                    }
                    else
                    {
                        UpdateContentBGLayout();
                        CreateFixedArea();
                    }

                    Layout listBGLayout;
                    if (baseList != null && (listBGLayout = GetListBgLayout()) != null)
                    {
                        listBGLayout.Add(baseList);
                    }
                    break;
                case MultiLayerViewModel.FixedAreaEvent.Update:
                    UpdateFixedArea();
                    break;
                case MultiLayerViewModel.FixedAreaEvent.Relayout:
                    RelayoutFixedArea();
                    break;
            }
        }

        /// <summary>
        /// Pushes the current fixed item and group models into the existing tile; it does nothing
        /// when there is no fixed area.
        /// </summary>
        private void UpdateFixedArea()
        {
            if (fixedArea != null)
            {
                fixedArea.Update(vm.FixedAreaItemTVM, vm.FixedAreaGroupTVM);
            }
        }

        /// <summary>
        /// Re-lays out the tile with the group tile and tileAttr, then lays out layerBg. It does
        /// nothing without a fixed area.
        /// </summary>
        private void RelayoutFixedArea()
        {
            if (fixedArea != null)
            {
                fixedArea.Relayout(vm.FixedAreaGroupTVM?.Tile, tileAttr);

                layerBg.UpdateLayout();
            }
        }

        /// <summary>
        /// Builds the tile only once. It needs fixedAreaBGLayout, which UpdateContentBGLayout
        /// creates while vm.UsingFixedArea is true. The container is shown again here because
        /// DestroyFixedArea hides it.
        /// </summary>
        private void CreateFixedArea()
        {
            if (fixedArea == null)
            {
                fixedAreaBGLayout!.Show();

                fixedArea = new FSFixedArea(fixedAreaBGLayout, vm.FixedAreaGroupTVM?.Tile, tileAttr);
                // These three handlers are removed in DestroyFixedArea before the tile is
                // disposed.
                fixedArea.ReturnKey += ReturnKey;
                fixedArea.FocusGained += FixedAreaTileFocusGained;
                fixedArea.FocusLost += FixedAreaTileFocusLost;

                fixedArea.Update(vm.FixedAreaItemTVM, vm.FixedAreaGroupTVM);
                layerBg.UpdateLayout();
            }
        }

        /// <summary>
        /// Marks the layer focused and reports the fixed tile to the bridge as position 0,0,
        /// together with whether any groups exist and the fixed area's title.
        /// </summary>
        private void FixedAreaTileFocusGained(TileView fixedItemTileView, TileViewModel tvm)
        {
            Focused = true;
            var title = fixedArea?.getTitle();
            bridge.TileViewFocused(fixedItemTileView, 0, 0, tvm, bridge.GetGroupCount() > 0, title);

        }

        /// <summary>
        /// Focus leaving the fixed tile unfocuses the layer and resets the list's first focus,
        /// unless the skip flag was set just before.
        /// </summary>
        private void FixedAreaTileFocusLost(TileView fixedItemTileView, TileViewModel tvm)
        {
            Focused = false;
            bridge.TileViewUnFocused(fixedItemTileView, tvm);
            ResetFirstFocusOnGroup();
        }

        /// <summary>
        /// With a fixed area, a set skip flag suppresses exactly one reset. Without a fixed area
        /// the base reset always runs. The flag is cleared in every case, so it never affects more
        /// than the next call.
        /// </summary>
        protected override void ResetFirstFocusOnGroup()
        {
            if (vm.UsingFixedArea)
            {
                if (skipResetFirstFocusOnGroup == false)
                {
                    base.ResetFirstFocusOnGroup();
                }
            }
            else
            {
                base.ResetFirstFocusOnGroup();
            }

            skipResetFirstFocusOnGroup = false;
        }

        /// <summary>
        /// Unsubscribes, disposes and clears the tile, hides its container and lays out again. It
        /// does nothing when no tile exists.
        /// </summary>
        private void DestroyFixedArea()
        {
            if (fixedArea != null)
            {
                fixedArea.ReturnKey -= ReturnKey;
                fixedArea.FocusGained -= FixedAreaTileFocusGained;
                fixedArea.FocusLost -= FixedAreaTileFocusLost;

                fixedArea.Dispose();
                fixedArea = null;

                fixedAreaBGLayout?.Hide();
                layerBg?.UpdateLayout();
            }
        }

        /// <summary>
        /// Binding the bridge also tries to start the show timer.
        /// </summary>
        public override void ControlBridge(bool bind)
        {
            base.ControlBridge(bind);

            if (bind)
            {
                OnShowTimerStart();
            }
        }

        private void OnShowTimerStart()
        {
            // Registers for ticks when the view model uses the show timer and the list is bound to
            // the bridge, or no list exists yet.
            if ((baseList?.BindingBridge ?? true) && vm?.GetUsingShowTimer == true)
            {
                FSLogger.DebugC($"{tag}.onShowTimer Start");
                OnShowTimerEventHandler.GetInstance().RegisterEvent(this);
                enableOnShowTimerTick = true;
            }

        }

        /// <summary>
        /// The tick flag is cleared before the base swap-out, so OnShowTimerTick returns false from
        /// then on.
        /// </summary>
        internal override void SwapOut()
        {
            enableOnShowTimerTick = false;
            base.SwapOut();
        }

        /// <summary>
        /// After swapping back in, the show timer is restarted and the parent layout refreshed.
        /// </summary>
        internal override void SwapIn()
        {
            base.SwapIn();
            OnShowTimerStart();
            parentLayout.UpdateLayout();
        }

        internal override void LongPressEnd()
        {
            base.LongPressEnd();
        }

        /// <summary>
        /// This layer never morphs: it always reports height 0 with morphing false.
        /// </summary>
        public override int GetMorphingHeight(out bool morphing)
        {
            FSLogger.Error("GetMorphingHeight");
            morphing = false;
            return 0;
        }

        /// <summary>
        /// Width available for text: content width minus list left padding, fixed-area width and,
        /// unless the content is full width, the folded sidebar. Example: 1920 - 40 - 300 - 80 =
        /// 1500.
        /// </summary>
        private int GetDescriptionUnitSizeWidth()
            => VPGUIConfig.CONTENT_WIDTH - StyleData.ListLeftPadding - (fixedAreaBGLayout?.UnitSizeWidth ?? 0) - (StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH);

        /// should not use member variable that rotation status value because it has not updated value
        internal override void OnRelayout()
        {
            // The flag is set around the base relayout and the fixed-area relayout so that focus
            // handlers run during rotation pass false to ParentUpdateLayout.
            changingAngle = true;

            base.OnRelayout();
            RelayoutFixedArea();

            changingAngle = false;
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnUpdateItem(groupIndex, itemIndex, tile);
        }

        public override void PaddingChanged()
        {
            base.PaddingChanged();
            // After the base change, list padding is recomputed for the current focus state and
            // laid out at once.
            UpdateListPadding(Focused);
        }

        /// skipUpdateLayout - flase set when 1. focus changed, 2. rotation changed) for update immediate.
        private void UpdateListPadding(bool focused, bool skipUpdateLayout = false)
        {
            // The list is changed only when the top or start padding differs. Start and end both
            // use ListLeftPadding and bottom is 0. skipUpdateLayout lets callers that lay out
            // later avoid a second pass.
            ushort topPadding = GetTopPadding(focused);

            if (baseList.UnitPadding.Top != topPadding || baseList.UnitPadding.Start != StyleData.ListLeftPadding)
            {
                FSLogger.DebugC($"{tag}.UpdateTopPadding {topPadding}");
                baseList.UnitPadding = new Extents((ushort)StyleData.ListLeftPadding, (ushort)StyleData.ListLeftPadding, topPadding, 0);

                if (!skipUpdateLayout)
                {
                    baseList.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Sums the title-related heights above the list. Example for "layerwithgroup": layer title
        /// 40 + its bottom padding 10 + list top 20 + title gap 8 + title height 30 = 108. The
        /// "...withsub" types add the subtitle height instead.
        /// </summary>
        private ushort GetTopPadding(bool focused)
        {
            int topPadding = 0;

            if (StyleData.TitleData.Type == "layerwithsub" || StyleData.TitleData.Type == "groupwithsub")
            {
                topPadding += StyleData.SubtitleData.Height;
            }

            if (StyleData.TitleData.Type == "layerwithgroup")
            {
                topPadding += StyleData.LayerTitleData.Height + StyleData.LayerTitleData.BottomPadding;
            }

            topPadding += StyleData.ListTopPadding + StyleData.TitleGap + StyleData.TitleData.Height;

            // The sum is cast to ushort, so values above 65535 wrap.
            return (ushort)topPadding;
        }

        /// <summary>
        /// True only with exactly three layers, scroll type 0, landscape mode and a selected page
        /// tile whose ID is "d/media.category".
        /// </summary>
        private bool CheckPaddingChangedLayer()
       => layerCount == 3 && CurrentState.CurrentScrollType == 0 && string.IsNullOrEmpty(CurrentStateManager.SelectedPageTile?.ID) == false && CurrentStateManager.SelectedPageTile?.ID.Equals("d/media.category") == true && !CurrentState.PortraitMode;    

        public override void OnDestroy()
        {
            // The timer is unregistered first, so no tick reaches a layer that is being torn down.
            OnShowTimerEventHandler.GetInstance().UnregisterEvent(this);
            base.OnDestroy();

            DestroyLayerTitle();
            // Teardown is passed to FSEventManager.Send as separate callbacks in this order:
            // fixed-area tile, list background (handler removed first), then fixedAreaBGLayout and
            // flexHLayout, which contain the earlier items.
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                DestroyFixedArea();
            });

            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                if (layerListBackground != null)
                {
                    layerListBackground.KeyEvent -= LayerListBackgroundKeyEvent;
                }
                EraseUtil.DisposeAndEraseLayout(ref layerListBackground);
            });

            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                EraseUtil.DisposeAndEraseLayout(ref fixedAreaBGLayout);
                EraseUtil.DisposeAndEraseLayout(ref flexHLayout);
            });
        }

        /// <summary>
        /// Unbinds the list from the bridge, removes the handlers added in CreateList and disposes
        /// it; it does nothing when there is no list.
        /// </summary>
        private void DerstroyBaseList()
        {
            if (baseList != null)
            {
                baseList.ControlBridge(false);
                baseList.KeyEvent -= OnKeyEvent;
                baseList.ListEvent -= OnListEvent;
                baseList.ItemClickEvent -= OnItemClickEvent;
                EraseUtil.DisposeAndEraseComponent(ref baseList);
            }
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC($"{tag}.OnNotify {args}");

            base.OnNotify(args);

            switch (args.Type)
            {
                case PageEventArgs.PageEventType.PageShown:
                    // Showing the page starts the timer only if it is not already enabled.
                    if (enableOnShowTimerTick == false)
                    {
                        OnShowTimerStart();
                    }
                    break;
                default:
                    break;
            }


        }

        public override void SetLayerProperty(Tile parentTile)
        {
            FSLogger.DebugC($"{tag}.SetBackground data={TileUtils.Describe(vm.GetDataList())}");

            // A null parent tile is ignored before the base property logic runs.
            if (parentTile == null)
            {
                return;
            }

            base.SetLayerProperty(parentTile);
            UpdateProperty(parentTile);

            FSLogger.DebugC($"{tag}.SetBackground done");
        }

        /// Set properties of LayerView based on style data.
        private void UpdateProperty(Tile parentTile)
        {
            // Copies style values onto the list, writing each one only when it differs, then syncs
            // the row height, padding, title and heights, and lays out once at the end.
            if (!(baseList.GroupUnitGap == StyleData.GroupGap))
            {
                baseList.GroupUnitGap = StyleData.GroupGap;
            }

            if (!(baseList.ColumnUnitGap == StyleData.ItemGap))
            {
                baseList.ColumnUnitGap = StyleData.ItemGap;
            }

            if (!(baseList.ItemFocusScaleValue == StyleData.FocusedScale))
            {
                baseList.ItemFocusScaleValue = StyleData.FocusedScale;
            }

            if (!(baseList.ItemEditModeSelectedScale == StyleData.SelectedScale))
            {
                baseList.ItemEditModeSelectedScale = StyleData.SelectedScale;
            }

            if (!(baseList.TitleUnitGap == StyleData.TitleGap))
            {
                baseList.TitleUnitGap = StyleData.TitleGap;
            }

            if (flexHLayout.UnitSizeHeight != StyleData.LayerHeight)
            {
                flexHLayout.UnitSizeHeight = StyleData.LayerHeight;
            }

            // UpdateRotationSize skips the list layout; layerBg.UpdateLayout below covers it.
            UpdateRotationSize(Focused);

            layerBg.UpdateLayout();
        }

        private void DestroyLayerTitle()
        {
            // The title layout is detached from the row before it is disposed.
            if (layerTitleLayout != null)
            {
                flexHLayout?.Detach(layerTitleLayout);
                EraseUtil.DisposeAndErase(ref layerTitleLayout);
            }

            EraseUtil.DisposeAndErase(ref layerTitle);
        }

        private void UpdateLayerTitle()
        {
            // Width adds the left padding back, so the layout spans the description width plus its
            // padding and the text box gets exactly the description width. Example: 40 + 10 + 20
            // gives a total height of 70.
            int width = GetDescriptionUnitSizeWidth() + StyleData.ListLeftPadding;
            int titleHeight = StyleData.LayerTitleData.Height;
            int totalHeight = StyleData.LayerTitleData.Height + StyleData.LayerTitleData.BottomPadding + StyleData.ListTopPadding;

            // Created once, then attached to the row and positioned from its top-left corner
            // rather than placed in the flex flow.
            if (layerTitleLayout == null)
            {
                // create title layout
                layerTitleLayout = new Layout(LayoutTypes.Flex)
                {
                    UnitSize = new UnitSize(width, totalHeight),
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.TopLeft
                };

                layerTitleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

                layerTitleLayout.UpdateLayout();

                if (flexHLayout != null)
                {
                    flexHLayout.Attach(layerTitleLayout);
                    flexHLayout.UpdateLayout();
                }
            }

            // make sure title layout size
            if (layerTitleLayout.UnitSizeWidth != width)
            {
                layerTitleLayout.UnitSizeWidth = width;
            }

            if (layerTitleLayout.UnitSizeHeight != totalHeight)
            {
                layerTitleLayout.UnitSizeHeight = totalHeight;
            }

            if (layerTitleLayout.LayoutParam.Padding.Left != StyleData.ListLeftPadding)
            {
                layerTitleLayout.LayoutParam.Padding.Left = StyleData.ListLeftPadding;
            }

            if (layerTitleLayout.LayoutParam.Padding.Top != StyleData.ListTopPadding)
            {
                layerTitleLayout.LayoutParam.Padding.Top = StyleData.ListTopPadding;
            }

            layerTitleLayout.UpdateLayout();

            if (layerTitle == null)
            {
                // The text box is as wide as the layout minus the left padding and as high as the
                // title alone, without the paddings.
                layerTitle = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(width - StyleData.ListLeftPadding, titleHeight),
                    PointSize = StyleData.LayerTitleData.PointSize,
                    TextWeight = StyleData.LayerTitleData.TextWeight,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center
                };

                layerTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

                layerTitleLayout.Add(layerTitle);
                layerTitleLayout.UpdateLayout();
            }

            // fix title
            if (layerTitle.Text != StyleData.LayerTitleData.Title)
            {
                layerTitle.Text = StyleData.LayerTitleData.Title;
                layerTitle.UpdateLayout();
            }

            if (layerTitle.UnitSizeHeight != titleHeight)
            {
                layerTitle.UnitSizeHeight = titleHeight;
            }

            FSLogger.InfoC($"Title:[{layerTitle.Text}]");
        }

        /// <summary>
        /// Sets list padding without layout, then creates or removes the layer title by title type.
        /// If the list height differs from StyleData.LayerHeight, it copies that height to the row,
        /// both fixed-area containers and the list, and returns true so the caller runs layout.
        /// Otherwise it returns false.
        /// </summary>
        private bool UpdateRotationSize(bool focused)
        {
            UpdateListPadding(focused, true);

            if (StyleData.TitleData?.Type == "layerwithgroup")
            {
                UpdateLayerTitle();
            }
            else
            {
                DestroyLayerTitle();
            }

            if (baseList.UnitSizeHeight != StyleData.LayerHeight)
            {
                FSLogger.DebugC($"UpdateRotationSize = {(focused ? "T" : "F")}");
                flexHLayout.UnitSizeHeight = StyleData.LayerHeight;

                if (layerListBackground != null)
                {
                    layerListBackground.UnitSizeHeight = StyleData.LayerHeight;
                }

                if (fixedAreaBGLayout != null)
                {
                    fixedAreaBGLayout.UnitSizeHeight = StyleData.LayerHeight;
                }

                baseList.UnitSizeHeight = StyleData.LayerHeight;

                return true;
            }
            else
            {
                return false;
            }
        }

        public override ComponentBase BaseComponent()
        {
            // The flex row, not layerBg, is exposed as this layer's component.
            return flexHLayout;
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {

            // Three cases after the base reset. Create: containers before the tile. Refresh:
            // update, then relayout the tile. Destroy: tile before containers. The show timer is
            // then restarted.
            bool rebind = false;
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);

            {
                FSLogger.InfoC($"UsingFixedArea {(vm.UsingFixedArea ? "T" : "F")} , fixedArea {(fixedArea == null ? "is null" : "not null")}");

                if (vm.UsingFixedArea && fixedArea == null)
                {
                    // create
                    UpdateContentBGLayout();
                    CreateFixedArea();
                }
                else if (vm.UsingFixedArea && fixedArea != null)
                {
                    // refresh
                    UpdateFixedArea();
                    RelayoutFixedArea();
                }
                else
                {
                    // destroy
                    DestroyFixedArea();
                    UpdateContentBGLayout();
                }

                OnShowTimerStart();
            }
        }

        /// <summary>
        /// Creates the list only when none exists; later calls do nothing.
        /// </summary>
        private void CheckListStatus()
        {
            if (baseList == null)
            {
                CreateList();
                baseList.CreateListVisibilityTracker();
            }
        }

        internal override string GetLayerType() => TYPE;

        internal override void ListFocusGained()
        {
            FSLogger.InfoC($"FocusGained");

            // Layer and parent layouts run only when focus changed the heights. The parent is told
            // to skip something (false) during rotation.
            if (UpdateRotationSize(true))
            {
                layerBg.UpdateLayout();
                ParentUpdateLayout?.Invoke(changingAngle == false);
            }

            base.ListFocusGained();
        }

        internal override void ListFocusLost(bool byHide = false)
        {
            FSLogger.InfoC($"FocusLost");
            // Non-short-circuit &, so the parent is updated only when heights changed and the loss
            // was not caused by hiding.
            var changed = UpdateRotationSize(false);

            if (changed)
            {
                layerBg.UpdateLayout();
            }

            if (!byHide & changed)
            {
                ParentUpdateLayout?.Invoke(changingAngle == false);
            }

            // Every focus loss ends banner morphing and restores the bottom band to full opacity.
            ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.TopBannerUnMorphing, null);
            layerBgBottom.Opacity = 1.0f;
            layerBgBottom.UpdateLayout();

            base.ListFocusLost(byHide);
        }
        /// <summary>
        /// Lets other code fade the bottom band; the next ListFocusLost sets it back to 1.0.
        /// </summary>
        public void SetLayerBGBottomOpacity(float opacity)
        {
            layerBgBottom.Opacity = opacity;
            layerBgBottom.UpdateLayout();
        }

        private Layout GetListBgLayout()
        {
            // Can return null, for example when a fixed area is used but UpdateContentBGLayout has
            // not built layerListBackground yet.
            if (vm.UsingFixedArea)
            {
                return layerListBackground;
            }
            else
            {
                return flexHLayout;
            }
        }

        private void CreateList()
        {
            FSLogger.InfoC("CreateList");

            // FixedFocus style makes the list clamp at its ends instead of using normal looping.
            baseList = new FSNList(bridge, StyleData.FixedFocus ? LoopMode.Clamp : LoopMode.Normal)
            {
                Name = $"{LogTag}.list",
                UnitSizeHeight = StyleData.LayerHeight,
                GroupUnitGap = StyleData.GroupGap,
                ColumnUnitGap = StyleData.ItemGap,
                TitleUnitGap = StyleData.TitleGap,
                IsItemForFastScroll = true,
            };

            baseList.ExpandingClippingArea = new ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 37, 37)
            };
            // Padding is set without layout because the list is not yet in a container.
            UpdateListPadding(Focused, true);

            baseList.LayoutParam.ExpandWidthToUIArea = true;
            baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;

            // item click event
            baseList.ItemClickEvent += OnItemClickEvent;
            // list event
            baseList.ListEvent += OnListEvent;
            // key event
            baseList.KeyEvent += OnKeyEvent;
            baseList.ItemFocusScaleValue = StyleData.FocusedScale;
            baseList.ItemEditModeSelectedScale = StyleData.SelectedScale;

            Layout listBGLayout;
            if ((listBGLayout = GetListBgLayout()) != null)
            {
                listBGLayout.Add(baseList);
            }

            SetLastFocusIndex(0, 0, 0);
        }

        public override void Start()
        {
            base.Start();

            if (vm != null)
            {
                // Paired with Stop, so fixed-area events reach this layer only between Start and
                // Stop.
                vm.ChangedFixedAreaData += ChangedFixedAreaData;
            }
        }

        public override void Stop(bool keepVM)
        {
            base.Stop(keepVM);
            if (vm != null)
            {
                vm.ChangedFixedAreaData -= ChangedFixedAreaData;
            }
        }

        /// <summary>
        /// Returns false when ticks are disabled or the layer is shown. Returns true when the
        /// window is focused and a key event is pending, when the layer's focused/last-focused
        /// state disagrees with the current state, or when the current state does not match this
        /// layer's focus type. Exceptions are logged and also give true. The loop repeats only when
        /// the window is focused, no key is pending, no return condition matched and the layer is
        /// not shown.
        /// </summary>
        public bool OnShowTimerTick()
        {
            FSLogger.DebugC($"{tag}.onShowTimer");

            try
            {
                if (!enableOnShowTimerTick)
                {
                    return false;
                }
                var keyEvent = true;
                do
                {
                    if (CurrentState.WindowFocused)
                    {
                        keyEvent = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
                        if (keyEvent)
                        {
                            return true;
                        }

                        if (FocusState.Type == FocusType.Focused && CurrentState.IsFocused(FocusType.LastFocused))
                        {
                            return true;
                        }

                        if (FocusState.Type == FocusType.LastFocused && CurrentState.IsFocused(FocusType.Focused))
                        {
                            return true;
                        }
                    }

                    if (vm.LayerShown())
                    {
                        return false;
                    }

                    if (CurrentState.IsFocused(this.FocusState.Type) == false)
                    {
                        FSLogger.DebugC($"CurrentState.IsFocused != {FSLogger.GetEnumName(this.FocusState.Type)}");
                        return true;
                    }
                }
                while (!keyEvent);

                return true;
            }
            catch(Exception e)
            {
                FSLogger.Exception(new Exception($"{e}"));
                return true;
            }
        }
    }
}
